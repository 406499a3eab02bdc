/*
 * Draws, on a receiving client, the rope that another player's car announced through ShowRope.
 * Show attaches or hides it. For a car link it finds the other car by its Player# name and repeats
 * the four-way nearest rope-point choice; for a tree it picks this car's nearer rope point and
 * stores the fixed position. Update then redraws the line each frame from this car's rope point to
 * either the moving other point or the stored tree position.
 */
using UnityEngine;

public class RopeMP : MonoBehaviour
{
    /// <summary>
    /// Created from MainScript's prefab on first show and reused afterwards; hiding only collapses
    /// it.
    /// </summary>
    LineRenderer lineRenderer;

    Transform carPoint;
    Transform carPointTwo;
    /// <summary>
    /// Far end of the line: the tree position, or copied from carPointTwo every frame for a car
    /// link.
    /// </summary>
    Vector3 twoPoint;

    bool isActive;

    public void Show(bool active, int toPlayerID = -1, Vector3 tree = new Vector3())
    {
        isActive = active;

        if (isActive)
        {
            // ReferenceEquals tests for a plain null reference, bypassing Unity's overloaded null
            // check, so the instance is made only once.
            if (ReferenceEquals(lineRenderer, null))
                lineRenderer = Instantiate(GameObject.Find("MAIN").GetComponent<MainScript>().prefabLineRenderer).GetComponent<LineRenderer>();

            // -1 means a tree link, as in the ShowRope arguments.
            if (toPlayerID != -1)
            {
                // Relies on each player's car object being named Player# followed by its actor
                // number.
                GameObject twoCar = GameObject.Find("Player#" + toPlayerID);
                carPointTwo = twoCar.transform;

                float[] dist = new float[4];

                dist[0] = Vector3.Distance(GetComponent<CarInfo>().ropePointForward.position, twoCar.GetComponent<CarInfo>().ropePointForward.position);
                dist[1] = Vector3.Distance(GetComponent<CarInfo>().ropePointForward.position, twoCar.GetComponent<CarInfo>().ropePointBackward.position);
                dist[2] = Vector3.Distance(GetComponent<CarInfo>().ropePointBackward.position, twoCar.GetComponent<CarInfo>().ropePointForward.position);
                dist[3] = Vector3.Distance(GetComponent<CarInfo>().ropePointBackward.position, twoCar.GetComponent<CarInfo>().ropePointBackward.position);

                float min = 999999;

                for (int i = 0; i < 4; i++)
                {
                    if (dist[i] < min)
                        min = dist[i];
                }


                // Same nearest pairing as on the sending side, but computed from local positions;
                // the first index equal to the minimum wins.
                for (int i = 0; i < 4; i++)
                {
                    if (dist[i] == min)
                    {
                        switch (i)
                        {
                            case 0: //вперед // вперед
                                carPoint = GetComponent<CarInfo>().ropePointForward;
                                carPointTwo = twoCar.GetComponent<CarInfo>().ropePointForward;
                                break;
                            case 1: //вперед // назад
                                carPoint = GetComponent<CarInfo>().ropePointForward;
                                carPointTwo = twoCar.GetComponent<CarInfo>().ropePointBackward;
                                break;
                            case 2: //назад // вперед
                                carPoint = GetComponent<CarInfo>().ropePointBackward;
                                carPointTwo = twoCar.GetComponent<CarInfo>().ropePointForward;
                                break;
                            case 3: //назад // назад
                                carPoint = GetComponent<CarInfo>().ropePointBackward;
                                carPointTwo = twoCar.GetComponent<CarInfo>().ropePointBackward;
                                break;
                        }
                        break;
                    }
                }
            } else
            {
                // The front point wins only if strictly nearer; on a tie the rear point is used.
                if (Vector3.Distance(GetComponent<CarInfo>().ropePointForward.position, tree) < Vector3.Distance(GetComponent<CarInfo>().ropePointBackward.position, tree))
                    carPoint = GetComponent<CarInfo>().ropePointForward;
                else
                    carPoint = GetComponent<CarInfo>().ropePointBackward;

                // Cleared so Update keeps the stored tree position instead of reading a transform.
                carPointTwo = null;
                twoPoint = tree;
            }

            // Hands this car's rope point to the line's RopeLineRenderer and switches it on.
            lineRenderer.GetComponent<RopeLineRenderer>().target = carPoint.gameObject;
            lineRenderer.GetComponent<RopeLineRenderer>().isActive = true;
        } else
        {
            // Unity's bool check skips this if no line was ever created.
            if (lineRenderer)
            {
                lineRenderer.SetPosition(0, new Vector3(0, 0, 0));
                lineRenderer.SetPosition(1, new Vector3(0, 0, 0));
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isActive)
        {
            // A car link follows the other car's rope point as it moves.
            if (carPointTwo != null)
                twoPoint = carPointTwo.transform.position;
            lineRenderer.SetPosition(0, carPoint.position);
            lineRenderer.SetPosition(1, twoPoint);
        }
    }
}
