using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно инвентаря на MAIN: показывает компоненты из DB.Inventory (иконка и количество).
/// Mining обновляет окно, если оно открыто.
/// </summary>
public class Inventory : MonoBehaviour
{
    [SerializeField] WindowPage inventoryWin;
    [SerializeField] Transform content;
    // Строка инвентаря, с дочерними "Icon" (Image) и "Count" (Text)
    [SerializeField] GameObject prefabItem;

    // Окно открыто, пока оно видно (закрывается кнопкой через MainScript.ClosePage)
    public bool isOpen
    {
        get
        {
            return inventoryWin.gameObject.activeInHierarchy;
        }
    }

    public void Open()
    {
        // Старые строки удаляются, список собирается заново
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }

        // Показываются только компоненты, которые есть у игрока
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
