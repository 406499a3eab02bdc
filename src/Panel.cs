using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using VacuumShaders.TerrainToMesh;

public class Panel : MonoBehaviour
{

    Toggle toggle;

    public GameObject windZone;
    public GameObject SliderRot;
    public GameObject ScrollbarForce;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a Toggle on this GameObject, or Update throws.
        toggle = GetComponent<Toggle>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame, so other code changing these objects' active state is overridden.
        if (toggle.isOn)// if the toggle is switched on
        {
            windZone.SetActive(true);// set windzone active
            SliderRot.SetActive(true);
            ScrollbarForce.SetActive(true);
        }
        else
        {
            windZone.SetActive(false);//shutdown Windzone
            SliderRot.SetActive(false);
            ScrollbarForce.SetActive(false);

        }
    }
}
