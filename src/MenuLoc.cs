/*
 * Attaches a localization binding to a UI label. Create accepts either the label or its GameObject
 * and derives the other one. It then reuses or adds a MenuLoc on that object and sets the key and
 * label on its Loc, creating the Loc if needed. A target of any other type, or a GameObject with
 * no UILabel, is left unchanged.
 */
using UnityEngine;

[System.Serializable]
public class MenuLoc : MonoBehaviour 
{
	[SerializeField]
	Loc m_loc;

	public static void Create (object target, string key) {
		GameObject go = (target != null && target is GameObject) ? target as GameObject : null;
		UILabel label = (target != null && target is UILabel) ? target as UILabel : null;
		
		if (go == null && label != null) {
			go = label.gameObject;
		} else if (go != null && label == null) {
			label = go.GetComponent<UILabel> ();
		}
		
		if (go != null && label != null) {
			MenuLoc menuloc = go.GetComponent<MenuLoc> ();
			if (menuloc == null) {
				menuloc = go.AddComponent<MenuLoc> ();
			}
			if (menuloc != null) {
				if (menuloc.m_loc == null) {
					menuloc.m_loc = new Loc (key, label);
				} else {
					menuloc.m_loc.key = key;
					menuloc.m_loc.uiLabel = label;
				}
			}
		}
	}
}
