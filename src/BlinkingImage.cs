/*
 * Makes the attached Image fully transparent when disabled, keeping its RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingImage : MonoBehaviour {

	void OnDisable () {
        GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, 0f);
    }
}
