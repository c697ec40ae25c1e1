using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour {

    [SerializeField]
    private string key;

    // Use this for initialization
    void Start() {
        gameObject.GetComponent<Text>().text = LocalizationManager.GetInstance().GetString(key);
    }

    // Update is called once per frame
    void Update() {

    }
}
