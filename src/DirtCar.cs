/*
 * Gradually lowers the car's dirt shader value while it drives through dirt. Other code calls
 * EnterDirt and ExitDirt. While the car is inside and gas is pressed, Update lowers the level in
 * steps and writes it to the first skinned and the first plain mesh renderer.
 */
using UnityEngine;

public class DirtCar : MonoBehaviour
{
    private float dirtLevel = 0.5f;
    private bool inDirt = false;
    private float timer = 0;
    private SkinnedMeshRenderer[] skinnedMeshRendererCache;
    private MeshRenderer[] meshRendererCache;

    /// <summary>
    /// Fetched from CarInfo on first use and cached; a null array from CarInfo is fetched again on
    /// each access.
    /// </summary>
    private SkinnedMeshRenderer[] skinnedMeshRenderer {
        get {
            if(skinnedMeshRendererCache == null){
                skinnedMeshRendererCache = GetComponent<CarInfo>().skinnedMeshRenderer;
            }
            return skinnedMeshRendererCache;
        }
    }

    private MeshRenderer[] meshRenderer {
        get {
            if(meshRendererCache == null){
                meshRendererCache = GetComponent<CarInfo>().meshRenderer;
            }
            return meshRendererCache;
        }
    }

    public void EnterDirt(){
        inDirt = true;
    }

    public void ExitDirt(){
        inDirt = false;
    }

    private void Update() {
        if(inDirt && ControlUI.isGas){
            // timer is not reset on leaving the dirt or releasing the gas, so partial progress
            // carries over to the next pass.
            timer += Time.deltaTime;
            if(timer >= 1.5f){
                timer = 0f;
                // Steps of 0.02 from 0.5 reach 0 after 25 steps, about 37.5 seconds of throttle in
                // dirt; the clamp then holds the level at 0.
                dirtLevel = Mathf.Clamp(dirtLevel - 0.02f, 0f, 0.5f);
                skinnedMeshRenderer[0].material.SetFloat("_DirtContrast", dirtLevel);
                meshRenderer[0].material.SetFloat("_DirtContrast", dirtLevel);
            }
        }        
    }
}
