/*
 * Advances a mission route on player contact. It shows a popup, turns on the next checkpoints and
 * turns off the listed ones, optionally deactivates itself, then adds itemAdded and consumes
 * itemDeleted.
 */
using UnityEngine;

public class MissionCheckpoint : MonoBehaviour {

    [SerializeField]
    private GameObject[] checkpointsEnabled;
    [SerializeField]
    private GameObject[] checkpointsDisabled;
    [SerializeField]
    public PrefabManager.Types[] itemAdded;
    [SerializeField]
    public PrefabManager.Types[] itemDeleted;
    [SerializeField]
    private GameMessage.PopUp popUpMessage;
    /// <summary>
    /// When false, the checkpoint stays active and fires again on each entry.
    /// </summary>
    [SerializeField]
    private bool isDisableInTriggered = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {

            SingletonBehaviour<GameMessage>.instance.ShowPopUp(popUpMessage);
            for (int i = 0; i < checkpointsEnabled.Length; i++)
            {
                checkpointsEnabled[i].SetActive(true);
            }
            for (int i = 0; i < checkpointsDisabled.Length; i++)
            {
                checkpointsDisabled[i].SetActive(false);
            }
            
            // Deactivating the object doesn't stop this method, so the inventory changes below
            // still run.
            if(isDisableInTriggered)
            {
                gameObject.SetActive(false);
            }

            foreach (var item in itemAdded)
            {
                DB.Inventory.Add((int)item.typeComponent, item.count);
            }

            foreach (var item in itemDeleted)
            {
                DB.Inventory.Consume((int)item.typeComponent, item.count);
            }
        }
    }
}
