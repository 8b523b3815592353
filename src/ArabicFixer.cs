using UnityEngine;
using ArabicSupport;
using UnityEngine.UI;

/// <summary>
/// Also runs in the editor, so an enabled update flag rewrites the stored text.
/// </summary>
[ExecuteInEditMode]
public class ArabicFixer : MonoBehaviour {

	public bool update;
	string fixedText;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (update) {
			// Reshapes the text each time it is set while update is set, never its own output.
			if (this.GetComponent<Text>().text != fixedText)
				fixedText = this.GetComponent<Text>().text = ArabicSupport.ArabicFixer.Fix (this.GetComponent<Text>().text);
		}
	}
}
