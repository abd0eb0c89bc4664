using UnityEngine;
using Galnovo;

public class PopupReconnectPad : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
