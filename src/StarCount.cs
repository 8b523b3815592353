/*
 * Shows the saved star total in this object's Text as at least two digits, for example 7 as "07".
 */
using UnityEngine;
using UnityEngine.UI;

public class StarCount : MonoBehaviour
{
	Text text;
	public float[] levelCount = new float[]{1,1};
	void Start()
	{
		text = GetComponent<Text>();
		int current = PlayerPrefs.GetInt("Stars");
		text.text = current.ToString("00");

	}
}
