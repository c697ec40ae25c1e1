/*
 * Applies a randomly chosen color theme at scene start. One index picks matching entries from
 * mainColor and fogColor; the background material and fog fade to them over half a second, while
 * the text gradient switches at once. The script also copies colors from the setting materials
 * onto the original materials, and gives the TetrisGenerator its cell prefab and cube materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomColors : MonoBehaviour
{
    [SerializeField]
    GameObject CellPrefab;
    [SerializeField]
    GameObject CellPrefabLight;
    [SerializeField]
    Material BackGroundMat;
    [SerializeField]
    Material TextGrad;
    [SerializeField]
    List<Color> mainColor;
    [SerializeField]
    List<Color> fogColor;

    [SerializeField]
    Material PlatoColorOrig;
    [SerializeField]
    Material PlatoColorSetting;

    [SerializeField]
    Material ParticlesMaterialOriginal;
    [SerializeField]
    Material ParticlesMaterialSetting;

    [SerializeField]
    Material ParticlesMaterialDestructOriginal;
    [SerializeField]
    Material ParticlesMaterialDestructSetting;

    [SerializeField]
    List<Material> cubeMaterials;

    void Start()
    {
        // fogColor is read with the same index, so it needs at least as many entries as mainColor.
        int rndIndex = Random.Range(0, mainColor.Count);
        StartCoroutine(BGColorLerp(mainColor[rndIndex], 0.5f, rndIndex));
        TextGrad.SetColor("_MidColor", mainColor[rndIndex]);
        TextGrad.SetColor("_SpecColor", mainColor[rndIndex]);
        TextGrad.SetColor("_ColorMain", mainColor[rndIndex]);
        ChangeColors(ref ParticlesMaterialOriginal, ref ParticlesMaterialSetting);
        ChangeColors(ref ParticlesMaterialDestructOriginal, ref ParticlesMaterialDestructSetting);
        ChangeColors(ref PlatoColorOrig, ref PlatoColorSetting);
        TetrisGenerator tg = FindObjectOfType<TetrisGenerator>();
        // When both prefabs are set, CellPrefabLight wins because it is assigned last.
        if (CellPrefab != null)
        {
            tg.cell = CellPrefab;
        }
        if (CellPrefabLight != null)
        {
            tg.cell = CellPrefabLight;
        }
        // The generator's material list is replaced, not extended.
        tg.materials.Clear();
        tg.materials.AddRange(cubeMaterials);
    }
    IEnumerator BGColorLerp(Color toColor, float time, int i)
    {
        Color fromColor = BackGroundMat.GetColor("_ColorMain");
        Color fromFogColor = RenderSettings.fogColor;
        float t = 0;
        // Clamping lets the last frame land exactly on the target color; with 0.5 seconds at 0.02
        // seconds per frame the fade takes 25 frames.
        while (t < time)
        {
            t += Time.deltaTime;
            BackGroundMat.SetColor("_ColorMain", Color.Lerp(fromColor, toColor, Mathf.Clamp01(t / time)));
            RenderSettings.fogColor = Color.Lerp(fromFogColor, fogColor[i], Mathf.Clamp01(t / time));
            yield return 0;
        }

    }

    /// <summary>
    /// Copies the main, mid and spec colors and the transparency float from matfrom onto matorig;
    /// both materials need these shader properties.
    /// </summary>
    public void ChangeColors(ref Material matorig, ref Material matfrom)
    {
        matorig.SetColor("_ColorMain", matfrom.GetColor("_ColorMain"));
        matorig.SetColor("_MidColor", matfrom.GetColor("_MidColor"));
        matorig.SetColor("_SpecColor", matfrom.GetColor("_SpecColor"));
        matorig.SetFloat("_Transparency", matfrom.GetFloat("_Transparency"));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
