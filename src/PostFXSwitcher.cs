/*
 * Gamepad debug tool that steps through, toggles or switches off the other MonoBehaviours on its
 * own GameObject. Buttons are read each frame while the attached camera is enabled or not yet
 * found, and Select suspends every other button. The list is rebuilt only when Up is pressed, so
 * until then it holds whatever was set in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostFXSwitcher : MonoBehaviour {
	public List<MonoBehaviour> components = new List<MonoBehaviour>();
	public int currentIndex = 0;
	Camera cameraAttachedTo = null;
	bool displayFXInfo = false;

	bool disableInput = false;

	void Start () {
	}

	bool allFXDisable = false;
	
	void Update () {
		if( cameraAttachedTo == null || cameraAttachedTo.enabled) {
			GetInputs();
			if(displayFXInfo && !disableInput)
				DisplayPostFXInfo();
		}
	}

	void GetInputs() {
		// Select is checked before the early return so it can always turn input back on.
		if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonSelect))
			disableInput = !disableInput;

		if(disableInput) return;

		if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonTriggerLU)) {
			Previous();
		}
		else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonTriggerRU)) {
			Next();
		}
		else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonUp)) {
			GetCameraComponents();
		}
		else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonLeftStickPress)) {
			ToggleCurrent();
		}
		else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRightStickPress)) {
			// Passes the inverted flag and then flips it, so presses alternate between disabling
			// and re-enabling every listed script, whatever their individual states were.
			DisableAllCameraComponents(!allFXDisable);
			allFXDisable = !allFXDisable;
		}
	}

	void Next() {
		if(components.Count == 0) return;
		currentIndex ++; 
		// Wraps to zero after the last entry, e.g. index 3 of 4 becomes 0.
		currentIndex = currentIndex % components.Count;
		Debug.LogError("CurrentComponentName: " + components[currentIndex].GetType().ToString() + " /" + (components[currentIndex].enabled ? "enabled" : "disabled")); 
	}
	
	void Previous() {
		if(components.Count == 0) return;
		currentIndex--;
		if(currentIndex < 0 ) currentIndex = components.Count-1;
		Debug.LogError("CurrentComponentName: " + components[currentIndex].GetType().ToString() + " /" + (components[currentIndex].enabled ? "enabled" : "disabled")); 
	}
	
	void GetCameraComponents() {
		components.Clear();

		MonoBehaviour[] monoBehaviours = this.gameObject.GetComponents<MonoBehaviour>();

		cameraAttachedTo = this.gameObject.GetComponent<Camera>();
		
		for(int index = 0; index < monoBehaviours.Length; index ++) {
			if(index != 0 && monoBehaviours[index] != this) { // Skip the first one and this component
				// Matches on the runtime type name string, so only a class named exactly
				// depthOfFieldHandler is left out.
				if (monoBehaviours[index].GetType().ToString() == "depthOfFieldHandler")
				{
					continue;
				}
				components.Add(monoBehaviours[index] as MonoBehaviour);
			}
		}
		if(currentIndex >= components.Count) currentIndex = 0;
	}
	
	void DisableAllCameraComponents(bool disable) {
		foreach(MonoBehaviour script in components) {
			script.enabled = !disable;
		}
	}
	
	void ToggleCurrent() {
		if(components.Count == 0) return;
		components[currentIndex].enabled = !components[currentIndex].enabled;
	}
	
	void DisplayPostFXInfo() {
		foreach(MonoBehaviour script in components) {
		}
	}
}
