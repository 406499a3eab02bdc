/*
 * Offers a trailer pop-up while the player's car is inside this trigger, but only when the car's
 * type equals trailerType, passing this spot's id and the shadow object's position and rotation;
 * leaving always hides the pop-up with an empty Info.
 */
using UnityEngine;

public class TrailerTrigger : MonoBehaviour
{
    /// <summary>
    /// Payload for showTrailerPopUp; this trigger fills in the id, position and rotation only.
    /// </summary>
    public class Info
    {
        public int id;
        public GameObject currGO;
        public Vector3 position;
        public Quaternion rotation;
    }

    [SerializeField]
    private int id;

    [SerializeField]
    private GameObject trailerShadow;

    [SerializeField]
    private CarInfo.CarType trailerType = CarInfo.CarType.normal;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && trailerType == MainScript.car.GetComponent<CarInfo>().carType)
        {
            Info currInfo = new Info();
            currInfo.id = id;
            currInfo.position = trailerShadow.transform.position;
            currInfo.rotation = trailerShadow.transform.rotation;
            GameObject.Find("MAIN").GetComponent<MainScript>().showTrailerPopUp(true, currInfo);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
            GameObject.Find("MAIN").GetComponent<MainScript>().showTrailerPopUp(false, new Info());
    }
}
