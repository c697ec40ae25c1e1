/*
 * While the object is enabled, the Escape key quits the app. Each enable also starts a two-second
 * timer that hides the object again, which stops its Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PressBack : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(CloseIn2Sec());
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    IEnumerator CloseIn2Sec()
    {
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
    }
}
