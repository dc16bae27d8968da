/*
 * On each enable, writes the next cat-rescue progress number (progress plus one) or the selected
 * level's number into the Text on this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentLevel : MonoBehaviour {
	void OnEnable() {
		if (CatRescue.Instance.catRescueMode)
		{
			this.GetComponent<Text>().text = (CatRescue.Instance.currentProgress + 1).ToString();
		}
		else
		{
			this.GetComponent<Text>().text = LevelDesign.selected.number.ToString();
		}
	}
}
