using UnityEngine;

public class InGame : MonoBehaviour {

	public static bool RunOnce = false;
	bool QuickRepairShown;
	int LifesShown;

	void Start () {
		// Shows the lives from the first Update on, once every Start has run.
		RunOnce = true;
	}

	void Update () {
		// Set after a crash: the lives shown are refreshed once.
		if (RunOnce) {
			RunOnce = false;
			LifesShown = HealthScript.Lifes;
		}
	}

	public void ShowQuickRepair () {
		QuickRepairShown = true;
	}

	void OnGUI () {
		GUI.Label(new Rect(Screen.width - 170, 10, 160, 40), "Lives: " + LifesShown);
		if (QuickRepairShown && GUI.Button(new Rect(Screen.width - 170, 60, 160, 60), "Quick Repair")) {
			HealthScript.QuickRepairCar = true;
			QuickRepairShown = false;
		}
	}
}
