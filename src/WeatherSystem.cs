/*
 * Toggles a snow effect at random and turns it on in the GameWinter scene: every 360 seconds of
 * game time a coin flip shows or hides the snow object, which is created from snowPrefab on first
 * access and then cached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeatherSystem : MonoBehaviour
{
    [SerializeField]
    private bool isSnow;

    float timerSnow;

    [SerializeField]
    GameObject snowPrefab;

    GameObject snowObjectCache;

    GameObject snowObject
    {
        get
        {
            if (snowObjectCache == null)
            {
                snowObjectCache = Instantiate(snowPrefab);
            }
            return snowObjectCache;
        }
    }

    void Start()
    {
        ResetVal();

        if (SceneManager.GetActiveScene().name == "GameWinter")
        {
            isSnow = true;
        }
    }

    /// <summary>
    /// Sets the time of the next toggle; the default of 360 puts it six minutes after the call.
    /// </summary>
    void ResetVal(int cooldown = 360)
    {
        timerSnow = Time.time + cooldown;
    }

    void Update()
    {
        if (isSnow)
        {
            if (Time.time > timerSnow)
            {
                if (Random.Range(0, 2) == 0)
                {
                    snowObject.SetActive(false);
                }
                else
                {
                    snowObject.SetActive(true);
                }

                ResetVal();
            }
        }
    }
}
