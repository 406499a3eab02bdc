using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The inventory window on MAIN: shows the components of DB.Inventory (icon and count).
/// Mining refreshes the window while it is open.
/// </summary>
public class Inventory : MonoBehaviour
{
    [SerializeField] WindowPage inventoryWin;
    [SerializeField] Transform content;
    // A line of the list, with the children "Icon" (Image) and "Count" (Text).
    [SerializeField] GameObject prefabItem;

    // Open while it is shown (its button closes it through MainScript.ClosePage).
    public bool isOpen
    {
        get
        {
            return inventoryWin.gameObject.activeInHierarchy;
        }
    }

    public void Open()
    {
        // The old lines go and the list is built again.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }

        // Only the components the player has are shown.
        PrefabManager.Components[] components = SingletonBehaviour<PrefabManager>.instance.componentsInfo;
        for (int i = 0; i < components.Length; i++)
        {
            int count = DB.Inventory.Count(components[i].typeComponent);
            if (count > 0)
            {
                GameObject item = Instantiate(prefabItem);
                item.transform.SetParent(content, false);
                item.transform.Find("Icon").GetComponent<Image>().sprite = components[i].icon;
                item.transform.Find("Count").GetComponent<Text>().text = count.ToString();
            }
        }

        inventoryWin.EnableWin();
    }
}
