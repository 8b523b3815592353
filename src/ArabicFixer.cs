using UnityEngine;
using ArabicSupport;
using UnityEngine.UI;

/// <summary>
/// Also runs in the editor, so an enabled update flag rewrites the stored text.
/// </summary>
[ExecuteInEditMode]
public class ArabicFixer : MonoBehaviour {

	public bool update;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (update) {
			// Reshapes the text again every frame while update is set.
			this.GetComponent<Text>().text = ArabicSupport.ArabicFixer.Fix (this.GetComponent<Text>().text);
		}
	}
}
