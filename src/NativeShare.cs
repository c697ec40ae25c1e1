/*
 * Captures a frame from a dedicated camera, saves it as a PNG in persistent storage, and hands it
 * with a text to the Android share sheet. Start sizes the render texture to the screen once.
 * ShareScreenshotWithText then renders, reads that texture back, writes the file and calls Share,
 * which builds the send intent through the Java bridge. Share works only on Android, since it goes
 * through AndroidJavaObject.
 */
using UnityEngine;
using System;
using System.IO;

public class NativeShare : MonoBehaviour
{

    [SerializeField]
    private RenderTexture screenShotMaker;
    [SerializeField]
    private Camera captureScreen;
    private string screenShotName = "tower_screenshot.png";

    void Start()
    {
        int width = Screen.width;
        int height = Screen.height;
        // Matching the screen size means the full-screen Rect read later covers the texture
        // exactly.
        screenShotMaker.width = width;
        screenShotMaker.height = height;
    }

    public void ShareScreenshotWithText(string text)
    {
        int width = Screen.width;
        int height = Screen.height;
        // The camera is active only around the manual Render call, so it does not draw on its own
        // every frame.
        captureScreen.gameObject.SetActive(true);
        captureScreen.Render();
        captureScreen.gameObject.SetActive(false);
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render target, so that target must point at the filled
        // texture before the read.
        RenderTexture.active = screenShotMaker;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenShot.Apply();
        byte[] imageBytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        // The file name is fixed, so each share overwrites the previous image.
        string filePath = Application.persistentDataPath + "/" + screenShotName;
        System.IO.File.WriteAllBytes(filePath, imageBytes);
        Share(text, filePath, "https://play.google.com/store/apps/details?id=com.telbetor.kubik");
    }

    void Share(string shareText, string imagePath, string url, string subject = "")
    {
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", new AndroidJavaClass("android.content.Intent").GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", new AndroidJavaClass("android.content.Intent").GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        intentObject.Call<AndroidJavaObject>("putExtra", new AndroidJavaClass("android.content.Intent").GetStatic<string>("EXTRA_TEXT"), shareText);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // subject becomes the chooser title; by default it is an empty string.
        AndroidJavaObject chooser = new AndroidJavaClass("android.content.Intent").CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", chooser);
    }

}
