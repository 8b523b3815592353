using UnityEngine;
using UnityEngine.UI;

public class FixText : MonoBehaviour {

    Text  text;

    void Start()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        // Runs every frame on text that has already been fixed, so Fix is applied to its own
        // output again.
        text.text = ArabicSupport.ArabicFixer.Fix(text.text);
    }
}
