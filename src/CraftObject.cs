/*
 * Marks a spot where the Player-tagged collider can open a crafting window. On entry, if progress
 * is below neededCount and originalObj is not active in the hierarchy, it shows winCanvas with a
 * "progress/neededCount" counter, hides renderBox and calls MainScript.CraftWin with true. On exit
 * it hides the canvas and calls CraftWin with false. RefreshData rewrites the counter and calls
 * CraftWin with its last argument true.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftObject : MonoBehaviour
{
    public GameObject winCanvas;
    public MeshRenderer renderBox;
    [SerializeField]
    public GameObject shadowObj;
    [SerializeField]
    public GameObject originalObj;

    public int idObject;

    public PrefabManager.TypeComponent typeComponent;
    public int neededCount;
    public int progress;

    public void RefreshData()
    {
        // Reaches the counter text through a fixed chain of child names, so renaming any level in
        // the prefab makes this line throw.
        winCanvas.transform.Find("CanvasResource").Find("Image").Find("Image").Find("Image").Find("Text").GetComponent<Text>().text = progress + "/" + neededCount;

        GameObject.Find("MAIN").GetComponent<MainScript>().CraftWin(true, GetComponent<CraftObject>(), true);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // For example, progress 3 of 5 with the original hidden opens the window; at 5 of 5,
            // or once originalObj is active, CraftWin is only told false.
            if (progress < neededCount && !originalObj.activeInHierarchy)
            {
                winCanvas.SetActive(true);
                winCanvas.transform.Find("CanvasResource").Find("Image").Find("Image").Find("Image").Find("Text").GetComponent<Text>().text = (progress) + "/" + (neededCount);

                renderBox.enabled = false;
                GameObject.Find("MAIN").GetComponent<MainScript>().CraftWin(true, GetComponent<CraftObject>(), false);
            }
            else
            {
                GameObject.Find("MAIN").GetComponent<MainScript>().CraftWin(false, GetComponent<CraftObject>(), false);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (progress < neededCount && !originalObj.activeInHierarchy)
            {
                winCanvas.SetActive(false);
                renderBox.enabled = true;
                GameObject.Find("MAIN").GetComponent<MainScript>().CraftWin(false, GetComponent<CraftObject>(), false);
            }
            else
            {
                GameObject.Find("MAIN").GetComponent<MainScript>().CraftWin(false, GetComponent<CraftObject>(), false);
            }
        }
    }
}
