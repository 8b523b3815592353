using UnityEngine;
using UnityEngine.UI;

public class FixText : MonoBehaviour {

    Text  text;
    string fixedText;

    void Start()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        // Only text set since the last fix is fixed, so Fix never runs on its own output.
        if (text.text != fixedText)
            fixedText = text.text = ArabicSupport.ArabicFixer.Fix(text.text);
    }
}
