using UnityEngine;

public class PedalButtons : MonoBehaviour {

	// The pedals sit in the bottom-right corner; each flag is true only while a touch is on its button.
	void OnGUI () {
		CarControlScript.OnForwardClick = GUI.RepeatButton(new Rect(Screen.width - 170, Screen.height - 250, 160, 240), "Forward");
		CarControlScript.OnBreakClick = GUI.RepeatButton(new Rect(Screen.width - 340, Screen.height - 170, 160, 160), "Brake");
		CarControlScript.OnBackwardClick = GUI.RepeatButton(new Rect(Screen.width - 510, Screen.height - 170, 160, 160), "Reverse");
	}
}
