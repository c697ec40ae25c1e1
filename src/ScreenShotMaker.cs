/*
 * Pressing C saves two PNG shots of the camera, at the sizes of two render textures, into
 * persistent storage. A counter kept in PlayerPrefs numbers each run, so a stored 3 produces
 * iPhonePlus_4.png and iPadPro_4.png.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShotMaker : MonoBehaviour
{

    [SerializeField]
    private Camera camera;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private RenderTexture iPhonePlus;
    [SerializeField]
    private RenderTexture iPadPro;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            StartCoroutine(MakeScreenShots());
        }
    }

    IEnumerator MakeScreenShots()
    {
        int counter = 0;
        if (PlayerPrefs.HasKey("ScreenShotNumber"))
        {
            counter = PlayerPrefs.GetInt("ScreenShotNumber");
        }
        counter++;
        // Targeting the texture before the frame ends and then rendering explicitly fills it at
        // its own resolution.
        camera.targetTexture = iPhonePlus;
        yield return new WaitForEndOfFrame();
        Texture2D screenShot = new Texture2D(iPhonePlus.width, iPhonePlus.height, TextureFormat.RGB24, false);
        RenderTexture.active = iPhonePlus;
        camera.Render();
        screenShot.ReadPixels(new Rect(0, 0, iPhonePlus.width, iPhonePlus.height), 0, 0);
        screenShot.Apply();
        byte[] imageBytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        string filePath = Application.persistentDataPath + "/iPhonePlus_" + counter + ".png";
        File.WriteAllBytes(filePath, imageBytes);
        camera.targetTexture = null;

        yield return new WaitForEndOfFrame();
        camera.targetTexture = iPadPro;
        // Calls Awake and Start on the components of the canvas object, so its layout can be set
        // up again for the new texture size.
        canvas.SendMessage("Awake");
        canvas.SendMessage("Start");

        yield return new WaitForEndOfFrame();
        screenShot = new Texture2D(iPadPro.width, iPadPro.height, TextureFormat.RGB24, false);
        // There is no explicit Render here; the pixels come from what the camera drew into iPadPro
        // during the frame just waited for.
        RenderTexture.active = iPadPro;
        screenShot.ReadPixels(new Rect(0, 0, iPadPro.width, iPadPro.height), 0, 0);
        screenShot.Apply();
        imageBytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        filePath = Application.persistentDataPath + "/iPadPro_" + counter + ".png";
        File.WriteAllBytes(filePath, imageBytes);
        // The counter is saved only after both files are written.
        PlayerPrefs.SetInt("ScreenShotNumber", counter);
        camera.targetTexture = null;
    }
}
