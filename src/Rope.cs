/*
 * Lets the local player's car winch itself toward a tapped anchor or another player's car, and
 * mirrors the rope to other clients. Activate toggles the mode from the button. While the mode is
 * on but nothing is attached, Update waits for a touch release, raycasts into the scene and picks
 * the closest pair of rope points. Once attached, each frame pulls and steers the car until it is
 * within minDistance, and releases the rope through Activate when the gap reaches maxDistance plus
 * ten. Attaching and releasing each send one ShowRope RPC, guarded by isSendMP.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{

    [SerializeField] private ScriptBtn btnRope;
    [SerializeField] private Transform target;
    /// <summary>
    /// Far rope end: the other car's chosen front or rear rope point, or the tapped anchor
    /// transform itself.
    /// </summary>
    private Transform twoCar;
    /// <summary>
    /// Own car's chosen rope point; isReverse is true exactly when this is the rear one.
    /// </summary>
    private Transform myCar;

    private GameObject car;
    private Rigidbody carRb;

    /// <summary>
    /// Pulling stops once the two rope points are this close.
    /// </summary>
    [SerializeField] private float minDistance;
    /// <summary>
    /// Reach allowed when attaching; while attached the rope breaks at this plus ten.
    /// </summary>
    [SerializeField] private float maxDistance;
    /// <summary>
    /// Force added each pulling frame; it also sets the turning rate, power / 40000 per second.
    /// </summary>
    [SerializeField] private float power;

    [SerializeField] private LineRenderer lineRenderer;

    /// <summary>
    /// Winch mode flag, flipped only by Activate.
    /// </summary>
    private bool isActive = false;
    /// <summary>
    /// True after a valid attach; Update then pulls instead of waiting for a tap.
    /// </summary>
    private bool isFixed = false;
    private bool isReverse = false;
    /// <summary>
    /// Set when the attach RPC goes out, so Hide is sent once on release and attach is not
    /// re-announced.
    /// </summary>
    private bool isSendMP = false;

    void Start()
    {
        // Read once at Start, so MainScript.car must already be set when this component starts.
        car = MainScript.car;
        carRb = MainScript.car.GetComponent<Rigidbody>();
    }

    public void Activate()
    {
        // Each call flips the mode; the break path in Update calls this while isActive is true, so
        // from there it only turns the rope off.
        isActive = !isActive;

        // Collapsing both ends to the origin hides any rope drawn before.
        lineRenderer.SetPosition(0, new Vector3(0, 0, 0));
        lineRenderer.SetPosition(1, new Vector3(0, 0, 0));

        if (isActive)
        {
            btnRope.ChangeIcon(1, false);
        }
        else
        {
            btnRope.ChangeIcon(0, false);
            // Dropping isFixed makes the next activation wait for a new tap.
            isFixed = false;

            // Other clients are told to hide only if an attach was announced.
            if (isSendMP)
            {
                isSendMP = false;
                DataSend.photonView.RPC("ShowRope", Photon.Pun.RpcTarget.Others, (int)Winch.TypeConnection.Hide, Photon.Pun.PhotonNetwork.LocalPlayer.ActorNumber, -1, (int)Winch.SideJoint.Forward, (int)Winch.SideJoint.Forward, new Vector3());
            }
        }
    }

    void Update()
    {
        if (isActive)
        {
            if (!isFixed)
            {
                Ray ray = new Ray();
                RaycastHit hit = new RaycastHit();

                // Only the first touch is read, and only on the frame it lifts, so one tap selects
                // once.
                if (Input.touchCount > 0)
                {

                    Touch touch = Input.GetTouch(0);


                    if (touch.phase == TouchPhase.Ended)
                    {

                        ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                        // Range of 10000 units; a miss does nothing and the mode keeps waiting.
                        if (Physics.Raycast(ray, out hit, 10000))
                        {

                            // Any collider carrying the own car's tag is rejected, not only the
                            // car root.
                            if (hit.transform.tag != MainScript.car.tag)
                            {

                                if (hit.transform.tag == "RopeJoint" || hit.transform.tag == "PlayerMP")
                                {
                                    // target stays the hit root and is used for steering, while
                                    // twoCar may be a child rope point.
                                    target = hit.transform;

                                    bool mp = false;

                                    if (hit.transform.tag == "PlayerMP")
                                        mp = true;

                                    if (mp)
                                    {
                                        // Four pairings of own and other rope points: 0
                                        // front-front, 1 front-rear, 2 rear-front, 3 rear-rear;
                                        // pairings 2 and 3 use the own rear and so set isReverse.
                                        float[] dist = new float[4];

                                        dist[0] = Vector3.Distance(MainScript.car.GetComponent<CarInfo>().ropePointForward.position, hit.transform.GetComponent<CarInfo>().ropePointForward.position);
                                        dist[1] = Vector3.Distance(MainScript.car.GetComponent<CarInfo>().ropePointForward.position, hit.transform.GetComponent<CarInfo>().ropePointBackward.position);
                                        dist[2] = Vector3.Distance(MainScript.car.GetComponent<CarInfo>().ropePointBackward.position, hit.transform.GetComponent<CarInfo>().ropePointForward.position);
                                        dist[3] = Vector3.Distance(MainScript.car.GetComponent<CarInfo>().ropePointBackward.position, hit.transform.GetComponent<CarInfo>().ropePointBackward.position);

                                        // Example: distances 6, 4, 9, 4 give min 4; the next loop
                                        // takes index 1 as the first entry equal to it, so ties go
                                        // to the lower index.
                                        float min = 999999;

                                        for (int i = 0; i < 4; i++)
                                        {
                                            if (dist[i] < min)
                                                min = dist[i];
                                        }

                                        for (int i = 0; i < 4; i++)
                                        {
                                            if (dist[i] == min)
                                            {
                                                switch (i)
                                                {
                                                    case 0: //вперед // вперед
                                                        isReverse = false;
                                                        twoCar = hit.transform.GetComponent<CarInfo>().ropePointForward;
                                                        myCar = MainScript.car.GetComponent<CarInfo>().ropePointForward;
                                                        lineRenderer.SetPosition(1, twoCar.position);
                                                        break;
                                                    case 1: //вперед // назад
                                                        isReverse = false;
                                                        twoCar = hit.transform.GetComponent<CarInfo>().ropePointBackward;
                                                        myCar = MainScript.car.GetComponent<CarInfo>().ropePointForward;
                                                        lineRenderer.SetPosition(1, twoCar.position);
                                                        break;
                                                    case 2: //назад // вперед
                                                        isReverse = true;
                                                        twoCar = hit.transform.GetComponent<CarInfo>().ropePointForward;
                                                        myCar = MainScript.car.GetComponent<CarInfo>().ropePointBackward;
                                                        lineRenderer.SetPosition(1, twoCar.position);
                                                        break;
                                                    case 3: //назад // назад
                                                        isReverse = true;
                                                        twoCar = hit.transform.GetComponent<CarInfo>().ropePointBackward;
                                                        myCar = MainScript.car.GetComponent<CarInfo>().ropePointBackward;
                                                        lineRenderer.SetPosition(1, twoCar.position);
                                                        break;
                                                }
                                                // Leaves after the first match so a tie selects a
                                                // single pairing.
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {

                                        twoCar = hit.transform;

                                        // The front point wins only if strictly closer; on a tie
                                        // the rear is used and the car pulls in reverse.
                                        if(Vector3.Distance(MainScript.car.GetComponent<CarInfo>().ropePointForward.position, twoCar.position) < Vector3.Distance(MainScript.car.GetComponent<CarInfo>().ropePointBackward.position, twoCar.position))
                                        {
                                            isReverse = false;
                                            myCar = MainScript.car.GetComponent<CarInfo>().ropePointForward;
                                        } else
                                        {
                                            isReverse = true;
                                            myCar = MainScript.car.GetComponent<CarInfo>().ropePointBackward;
                                        }
                                    }

                                    // Example with maxDistance 30: a target origin 25 away from
                                    // the chosen point attaches, while one 35 away shows the
                                    // too-long toast and the mode keeps waiting for another tap.
                                    if (Vector3.Distance(myCar.position, hit.transform.position) < maxDistance)
                                    {
                                        isFixed = true;
                                        Debug.Log("Цепляемся");

                                        if (!isSendMP)
                                        {
                                            isSendMP = true;
                                            // In ShowRope's form: for a car the peer's actor number and
                                            // the rope points used; for a tree -1 and its position.
                                            if (mp)
                                                DataSend.photonView.RPC("ShowRope", Photon.Pun.RpcTarget.Others, (int)Winch.TypeConnection.CarCar, Photon.Pun.PhotonNetwork.LocalPlayer.ActorNumber, hit.transform.GetComponent<Photon.Pun.PhotonView>().Owner.ActorNumber, isReverse ? (int)Winch.SideJoint.Backward : (int)Winch.SideJoint.Forward, twoCar == hit.transform.GetComponent<CarInfo>().ropePointForward ? (int)Winch.SideJoint.Forward : (int)Winch.SideJoint.Backward, new Vector3());
                                            else
                                                DataSend.photonView.RPC("ShowRope", Photon.Pun.RpcTarget.Others, (int)Winch.TypeConnection.CarTree, Photon.Pun.PhotonNetwork.LocalPlayer.ActorNumber, -1, isReverse ? (int)Winch.SideJoint.Backward : (int)Winch.SideJoint.Forward, (int)Winch.SideJoint.Forward, hit.transform.position);
                                        }
                                    }
                                    else
                                    {
                                        GameToast.showToast(Lang.mess["long_rope"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                                        Debug.Log("Не хватает длины лебедки");
                                    }
                                }
                                else
                                {
                                    GameToast.showToast(Lang.mess["dontpick_rope"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                                    Debug.Log("нельзя выбрать этот обьект");
                                }
                            }
                            else
                            {
                                Debug.Log("нельзя выбрать самого себя");
                            }
                        }
                    }

                }
            }
            else
            {
                
                // Measured between the chosen rope points, unlike the reach check at attach time.
                // A car destroyed when its player left is out of reach, so the rope breaks.
                float dstWinch = twoCar != null ? Vector3.Distance(myCar.position, twoCar.position) : Mathf.Infinity;


                // With maxDistance 30 the rope holds below 40 and breaks at 40 or more.
                if (dstWinch < maxDistance + 10)
                {

                    // At or below minDistance the car stops pulling and the line is not refreshed,
                    // but the rope stays attached.
                    if (dstWinch > minDistance)
                    {

                        // Forward pull: the car turns to face the target and is pushed along its
                        // forward axis.
                        if (!isReverse)
                        {
                            //Rotation
                            Vector3 targObj = target.transform.position - car.transform.position;
                            Quaternion q = Quaternion.LookRotation(targObj);

                            // Force and turning apply only while the car moves slower than 1.5
                            // units per second, so pulling adds nothing once the car is already
                            // moving faster.
                            if (carRb.velocity.magnitude < 1.5f)
                            {
                                carRb.AddForce(car.transform.forward * power);
                                // The lerp factor each frame is deltaTime * power / 40000; with
                                // power 20000 at 0.02 s per frame that is 0.02 * 0.5 = 0.01 of the
                                // remaining turn.
                                car.transform.rotation = Quaternion.Lerp(car.transform.rotation, q, Time.deltaTime * (power / 40000));
                            }
                        } else
                        {
                            //Rotation
                            Vector3 targObj = target.transform.position - car.transform.position;
                            // Reverse pull: the car looks away from the target so its rear faces
                            // it, and is pushed along -forward.
                            Quaternion q = Quaternion.LookRotation(targObj * -1);

                            if (carRb.velocity.magnitude < 1.5f)
                            {
                                carRb.AddForce(-car.transform.forward * power);
                                car.transform.rotation = Quaternion.Lerp(car.transform.rotation, q, Time.deltaTime * (power / 40000));
                            }
                        }

                        // Both line ends track the rope points every pulling frame.
                        lineRenderer.SetPosition(0, myCar.position);
                        lineRenderer.SetPosition(1, twoCar.position);
                    } else
                    {
                        Debug.Log("Приехали");
                    }
                }
                else
                {
                    GameToast.showToast(Lang.mess["crope_rope"], (int)MessageAndroid.TOAST_DURATION.SHORT);
                    // Turns the mode off, resets the button icon and sends Hide to others.
                    Activate();
                    Debug.Log("Лебедка оборвалась");
                }
                    
            }
        }
    }
}
