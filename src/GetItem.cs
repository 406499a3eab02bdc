/*
 * Hands out each listed item on player contact, skipping any item whose held count already reaches
 * its maxCount.
 */
using UnityEngine;

public class GetItem : MonoBehaviour {

    [SerializeField]
    private PrefabManager.Types[] getItems;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            for (int i = 0; i < getItems.Length; i++)
            {
                // The cap is checked before adding: 4 held, maxCount 5 and count 3 leaves 7.
                if (DB.Inventory.Count(getItems[i].typeComponent) < getItems[i].maxCount)
                {
                    DB.Inventory.Add(getItems[i].typeComponent, getItems[i].count);
                }
            }
        }
    }
}
