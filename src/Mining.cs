/*
 * Turns a trigger into a mining spot. While the player stays inside, progress rises by 2 on each
 * timed tick and fills a bar. At 100 it pays countAward of the configured component and starts
 * over. Entering or leaving resets progress and swaps the box mesh for the progress canvas and
 * sound. A saved counter of finished runs opens a first-time window on the first payout.
 */
using UnityEngine;
using UnityEngine.UI;


public class Mining : MonoBehaviour
{
    private float timerUpdate = 0.0f;
    private int progress;
    [SerializeField]
    private int countAward = 1;
    [SerializeField]
    private PrefabManager.TypeComponent typeComponent;
    [SerializeField]
    private GameObject winCanvas;
    [SerializeField]
    private MeshRenderer renderBox;
    [SerializeField]
    private Image imageProgress;
    [SerializeField]
    private Image imgAward;
    [SerializeField]
    private AudioSource audioSource;
    /// <summary>
    /// The tick interval is 100 minus this value. The default 99.7 gives 0.3 s, so 50 ticks make a
    /// payout in 15 s; the range bounds give 0.1 s to 5 s.
    /// </summary>
    [SerializeField][Range(95,99.9f)]
    private float speedSec = 99.7f;

    private Sprite cacheSpriteResource;
    private Sprite spriteResource
    {
        get
        {
            // ReferenceEquals checks the plain reference, bypassing Unity's overloaded null test.
            // If no component matches, the cache stays null and the search reruns on the next
            // read.
            if (System.Object.ReferenceEquals(cacheSpriteResource, null))
            {
                PrefabManager.Components[] components = SingletonBehaviour<PrefabManager>.instance.componentsInfo;
                for (int i = 0; i < components.Length; i++)
                {
                    if (components[i].typeComponent == typeComponent)
                    {
                        cacheSpriteResource = components[i].icon;
                        break;
                    }
                }
            }
            return cacheSpriteResource;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            progress = 0;
            winCanvas.SetActive(true);
            renderBox.enabled = false;
            audioSource.gameObject.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            progress = 0;
            winCanvas.SetActive(false);
            renderBox.enabled = true;
            audioSource.gameObject.SetActive(false);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (Time.time > timerUpdate)
            {
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
                timerUpdate = Time.time + (100.0f - speedSec);
                progress += 2;
                // For example, progress 50 fills half the bar.
                imageProgress.fillAmount = (float)progress / 100;
                if (progress >= 100)
                {
                    progress = 0;
                    DB.Inventory.Add((int)typeComponent, countAward);
                    // An inventory that is already open is opened again so it shows the new count.
                    if(GameObject.Find("MAIN").GetComponent<Inventory>().isOpen)
                        GameObject.Find("MAIN").GetComponent<Inventory>().Open();

                    // A stored count at or below zero means this is the first payout.
                    if (PrefsJSON.GetInt("others", "count_mining") <= 0)
                    {
                        GameObject.Find("MAIN").GetComponent<MainScript>().firstMiningWin.EnableWin();
                    }

                    PrefsJSON.Set("others", "count_mining", (PrefsJSON.GetInt("others", "count_mining") + 1).ToString());
                }
            }
        }
    }
}
