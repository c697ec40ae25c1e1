/*
 * Acts as a splash scene. Awake picks a splash sprite for the screen height, requests the ads,
 * score and save manager instances, and sets the quality level from system memory. A coroutine
 * then loads the Main scene after 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class EmptyStart : MonoBehaviour
{
    [SerializeField]
    Sprite splash_750_1334;
    [SerializeField]
    Sprite splash_1536_2048;
    [SerializeField]
    Sprite splash_640_1136;
    [SerializeField]
    Sprite splash_320_480;
    [SerializeField]
    Sprite splash_640_960;
    [SerializeField]
    Sprite splash_1080_1920;
    [SerializeField]
    Sprite splash_768_1024;

    [SerializeField]
    Image splashScreen;

    private void Awake()
    {
        // Heights must match exactly; for example, 1334 selects the 750x1334 sprite. Any height
        // not listed leaves the sprite the Image already has.
        switch (Screen.height)
        {
            case 1334:
                splashScreen.sprite = splash_750_1334;
                break;
            case 2048:
                splashScreen.sprite = splash_1536_2048;
                break;
            case 1136:
                splashScreen.sprite = splash_640_1136;
                break;
            case 480:
                splashScreen.sprite = splash_320_480;
                break;
            case 960:
                splashScreen.sprite = splash_640_960;
                break;
            case 1920:
                splashScreen.sprite = splash_1080_1920;
                break;
            case 1024:
                splashScreen.sprite = splash_768_1024;
                break;
        }

        BaseGameManager<AdsManager>.GetInstance();
        BaseGameManager<ScoreManager>.GetInstance();
        BaseGameManager<SaveManager>.GetInstance();

        // Quality starts at level 0 and is raised to level 1 only when SystemInfo reports at least
        // 4000 MB of memory.
        QualitySettings.SetQualityLevel(0);
        if (SystemInfo.systemMemorySize >= 4000)
        {
            QualitySettings.SetQualityLevel(1);
        }

        StartCoroutine(WaitCoroutine());

    }

    IEnumerator WaitCoroutine()
    {
        // The splash stays up for 1.5 seconds of game time before Main replaces this scene.
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("Main");
    }
}
