/*
 * Gates a door on a required inventory item. When the player touches the trigger and holds the
 * first needed item, it fires onEnter and uses one of that item. It then turns off both this entry
 * trigger and the exit trigger for 30 seconds. Without the item it shows the configured popup, and
 * every attempt starts a 10-second lockout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnterPoint : MonoBehaviour
{
    /// <summary>
    /// Only the first entry is read, so the array needs at least one element.
    /// </summary>
    [SerializeField]
    private PrefabManager.Types[] neededComponents;
    [Header("Вызов функций при успешности")]
    public MyEvent onEnter;
    [SerializeField]
    private GameObject exitTrigger;
    [SerializeField]
    private GameMessage.PopUp popUp;
    private float timerBlock = 0;

    private void OnTriggerEnter(Collider other)
    {
        // запрет нажатия больше чем на 10 секунд
        if (other.CompareTag("Player") && Time.time > timerBlock)
        {
            // timerBlock is set before the inventory check, so a refused attempt also starts the
            // lockout.
            timerBlock = Time.time + 10.0f;
            if (DB.Inventory.Count(neededComponents[0].typeComponent) > 0)
            {
                onEnter.Invoke();
                DB.Inventory.Consume(neededComponents[0].typeComponent, 1);

                StartCoroutine(EnableExitTrigger());

                WaitDisableCheckpoint();

                GameToast.showToast(Lang.mess["enter_door"]);
            }
            else
            {
                SingletonBehaviour<GameMessage>.instance.ShowPopUp(popUp);
            }
        }
    }

    /// <summary>
    /// Callable from outside with any duration; the default matches the exit trigger's 30-second
    /// pause.
    /// </summary>
    public void WaitDisableCheckpoint(float timer = 30.0f)
    {
        StartCoroutine(DisableEnterTrigger(timer));
    }

    /// <summary>
    /// The BoxCollider must exist on this object; it and the first child, if any, are restored
    /// after the wait.
    /// </summary>
    IEnumerator DisableEnterTrigger(float timer)
    {
        gameObject.GetComponent<BoxCollider>().enabled = false;
        if (transform.childCount > 0)
            transform.GetChild(0).gameObject.SetActive(false);
        yield return new WaitForSeconds(timer);
        if (transform.childCount > 0)
            transform.GetChild(0).gameObject.SetActive(true);
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// A missing exit trigger is skipped on both sides of the wait.
    /// </summary>
    IEnumerator EnableExitTrigger()
    {
        if (exitTrigger)
        {
            exitTrigger.SetActive(false);
        }
        yield return new WaitForSeconds(30.0f);
        if (exitTrigger)
        {
            exitTrigger.SetActive(true);
        }
    }

    [System.Serializable]
    public class MyEvent : UnityEvent { }
}
