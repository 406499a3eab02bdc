/*
 * Lets the player leave only while holding a note item: entering then fires onEnter, otherwise a
 * popup with a text key appears.
 */
using UnityEngine;
using UnityEngine.Events;

public class ExitPoint : MonoBehaviour
{
    [Header("Вызов функций при успешности")]
    public MyEvent onEnter;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The note is only counted here, not consumed.
            if (DB.Inventory.Count(PrefabManager.TypeComponent.note) > 0)
            {
                onEnter.Invoke();
            }
            else
            {
                SingletonBehaviour<GameMessage>.instance.ShowPopUp(new GameMessage.PopUp() { title = "", text = "needed_note_exitbase" });
            }
        }
    }
    [System.Serializable]
    public class MyEvent : UnityEvent { }
}
