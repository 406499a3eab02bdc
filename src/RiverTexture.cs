/*
 * Scrolls the texture of its mesh every frame to animate water, and tells MainScript when the main
 * camera enters, stays in or leaves the trigger.
 */
using UnityEngine;

public class RiverTexture : MonoBehaviour {
    public int speed = 1;
    public bool left = true;

    //Делаем текстуру динамичной
    Material mat;
    float offset = 0f;
    MainScript mainScriptCache;

    void Start()
    {
        // Reading .material gives this renderer its own material instance, so the scrolling does
        // not touch other objects that share the material.
        mat = GetComponent<MeshRenderer>().material;
    }

    void Update()
    {
        // At speed 1 the offset grows by 0.01 per second, so it passes 100 and resets after about
        // 10000 seconds.
        offset += Time.deltaTime * 0.01f * speed;  //Плавное увеличение значения
        if (offset > 100f) offset = 0;    //При значении #, обнуляем атрибут

        // With left set, the texture scrolls along its V axis; otherwise it scrolls along U.
        if (left) mat.mainTextureOffset = new Vector2(0f, offset);
        else mat.mainTextureOffset = new Vector2(offset, 0f);
    }

    /// <summary>
    /// Finds "MAIN" on first use and caches its MainScript.
    /// </summary>
    MainScript mainScript
    {

        get
        {
            if (mainScriptCache == null)
            {

                mainScriptCache = GameObject.Find("MAIN").GetComponent<MainScript>();

            }



            return mainScriptCache;

        }

    }


    // ВОДА
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "MainCamera")
        {
            mainScript.InWater("Camera", true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "MainCamera")
        {
            mainScript.InWater("Camera", false);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // While the camera stays inside, true is sent again only when MainScript.inWater is
        // already set.
        if (MainScript.inWater && other.tag == "MainCamera")
        {
            mainScript.InWater("Camera", true);

        }
    }


}
