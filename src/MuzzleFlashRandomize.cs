/*
 * Shows a muzzle flash by enabling child mesh renderers and a child light, then hides them 0.05
 * seconds later. It can randomly scale the flash from its original scale and spin it around its
 * local Z axis. Awake collects the renderers and records the default scale, so later scaling never
 * compounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class MuzzleFlashRandomize : MonoBehaviour
{
    private Vector3 defaultScale;
    [Space]
    public bool RandomScale;
    public bool RandomRotation;
    [Space]
    public float MinScale;
    public float MaxScale;
    [Space]
    public float MinRotation;
    public float MaxRotaion;
    [Space]
    public bool FlashShown;
    [Space]
    public float OffTime = 0.05f;
    public List<MeshRenderer> meshRenderer = new List<MeshRenderer>();
    private Light lightFlash;

    void Awake()
    {
        FlashShown = false;
        for (int i = 0; i < GetComponentsInChildren<MeshRenderer>().Length; i++)
        {
            meshRenderer.Add(GetComponentsInChildren<MeshRenderer>()[i]);
            GetComponentsInChildren<MeshRenderer>()[i].enabled = false;

        }
        lightFlash = GetComponentInChildren<Light>();
        defaultScale = transform.localScale;
        HideFlash();
    }

    public void ShowFlash()
    {
        if (RandomScale)
        {
            // Scaling always starts from defaultScale, so with MinScale 0.8 and MaxScale 1.2 the
            // size stays within that range of the original across shots.
            transform.localScale = defaultScale * Random.Range(MinScale, MaxScale);
        }
        if (RandomRotation)
        {
            // This rotation multiplies onto the current one, so the spin adds up across shots
            // instead of resetting.
            transform.rotation *= Quaternion.Euler(0, 0, Random.Range(MinRotation, MaxRotaion));
        }

        for (int i = 0; i < meshRenderer.Count; i++)
        {
            meshRenderer[i].enabled = true;
        }

        // The light is looked up again if it is missing, and the lookup must find a child light or
        // the next line fails.
        if(lightFlash == null)
        {
            lightFlash = GetComponentInChildren<Light>();
        }
        lightFlash.enabled = true;
        FlashShown = true;
        // The flash is hidden 0.05 seconds later.
        Invoke("HideFlash", 0.05f);
    }


    public void HideFlash()
    {
        for (int i = 0; i < meshRenderer.Count; i++)
        {
            meshRenderer[i].enabled = false;
        }
        FlashShown = false;
        OffTime = 0.05f;
        if (lightFlash == null)
        {
            lightFlash = GetComponentInChildren<Light>();
        }
        lightFlash.enabled = false;
    }
}
