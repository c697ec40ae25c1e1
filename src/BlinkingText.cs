/*
 * Makes the attached Text fully transparent when disabled, keeping its RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingText : MonoBehaviour {

	void OnDisable () {
        GetComponent<Text>().color = new Color(GetComponent<Text>().color.r, GetComponent<Text>().color.g, GetComponent<Text>().color.b, 0f);
    }
}
