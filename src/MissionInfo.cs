/*
 * Defines one mission offer. Its Params are registered at start and handed to Mission on trigger
 * enter and exit, which opens and closes the offer window. The same Params instance is passed each
 * time, so missionStarted reaches Mission.
 */
using UnityEngine;

public class MissionInfo : MonoBehaviour 
{
    [SerializeField]
    private Params prms = new Params();

    [System.Serializable]
    public class Params
    {
        public int missionId;
        [SerializeField]
        public CargoType cargoType = CargoType.light;
        public int award;
        public PrefabManager.Types[] awardComponents;
        public int awardTrailer;
        public PrefabManager.Types[] awardTrailerComponents;
        public int awardExp;
        public int weight;
        /// <summary>
        /// 0 means no time limit; a positive value is the countdown in seconds.
        /// </summary>
        public int timer = 0;
        public CargoInfo.CargoName cargoName;
        [HideInInspector]
        public Transform missionStarted;
        public GameObject completeTrigger;
        public GameObject[] otherCheckpoints;
        [SerializeField]
        public PrefabManager.Types[] itemDeleted;
        public GameMessage.PopUp popUp;
    }

    private void Start()
    {
        // Respawn moves the car back to this transform.
        prms.missionStarted = gameObject.transform;
        CrashTest.addMissionId(prms.missionId, gameObject.name);

        // Registers this trigger so DisableAllMissions can hide it during a running mission; an
        // object named MAIN with a Mission component must exist.
        GameObject.Find("MAIN").GetComponent<Mission>().MissionsTrigger.Add(gameObject);
    }
    private void OnTriggerEnter(Collider other) // тригер вызова меню миссии
    {
        if (other.CompareTag("Player"))
        {
            GameObject.Find("MAIN").GetComponent<Mission>().ShowWin(prms, true);
        }
    }

    private void OnTriggerExit(Collider other) // тригер закрытия меню миссии
    {
        if (other.CompareTag("Player"))
        {
            GameObject.Find("MAIN").GetComponent<Mission>().ShowWin(prms, false);
        }
    }

    /// <summary>
    /// The declared order matters, because Mission compares these values with &lt;=.
    /// </summary>
    public enum CargoType
    {
        none,
        light,
        normal,
        heavy
    }
}
