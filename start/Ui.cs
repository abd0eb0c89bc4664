using System;
using System.Globalization;
using System.Text;
using UnityEngine;

// The start's `click`, `type`, `screen` and `answer` commands: a player's click through UICamera, typing into the
// selected UIInput, a listing of the active UI, and what the next native dialog returns.
public static class Ui
{
	// An active object by its path from a root object ("UI Root/Menu/Button_Play"), or by the end of its path
	// ("Button_Play", "Menu/Button_Play") when only one object has it; "<path>#N" takes the Nth active object with
	// that path or end of path, in the order `screen` lists them.
	public static GameObject Find(string path)
	{
		int n = 0;
		int hash = path.LastIndexOf('#');
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n))
			path = path.Substring(0, hash);
		GameObject found = null;
		int count = 0;
		foreach (GameObject root in Engine.RootObjects())
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				string full = Path(t);
				if (full == path && n == 0)
					return t.gameObject;
				if (full == path || full.EndsWith("/" + path))
				{
					found = t.gameObject;
					if (++count == n)
						return found;
				}
			}
		}
		return count == 1 && n == 0 ? found : null;
	}

	// A click outside the last shown modal popup lands on the ModalMask that Menu.CreateModalMask puts behind it.
	static bool Masked(GameObject go)
	{
		for (int i = UIRoot.list.Count - 1; i >= 0; --i)
		{
			Transform mask = UIRoot.list[i].transform.Find("ModalMask");
			if (mask != null && mask.gameObject.activeInHierarchy)
				return !go.transform.IsChildOf(mask.parent);
		}
		return false;
	}

	static string Path(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}

	public static bool Click(string path)
	{
		GameObject go = Find(path);
		if (go == null || Masked(go))
			return false;
		UICamera.current = UICamera.list.Count > 0 ? UICamera.list[0] : null;
		UICamera.currentCamera = UICamera.current != null ? UICamera.current.cachedCamera : null;
		UICamera.currentTouchID = -1;
		UICamera.currentTouch = new UICamera.MouseOrTouch { current = go, pressed = go, pressTime = Time.realtimeSinceStartup, clickCount = 1 };
		if (UICamera.hoveredObject != go)
		{
			UICamera.Notify(UICamera.hoveredObject, "OnHover", false);
			UICamera.hoveredObject = go;
			UICamera.Notify(go, "OnHover", true);
		}
		UICamera.Notify(go, "OnPress", true);
		UICamera.selectedObject = go;
		UICamera.Notify(go, "OnPress", false);
		UICamera.Notify(go, "OnClick", null);
		UICamera.currentTouch = null;
		return true;
	}

	public static bool Type(string text)
	{
		UIInput input = UIInput.selection;
		if (input == null || !input.gameObject.activeInHierarchy)
			return false;
		input.Insert(text);
		return true;
	}

	public static void Answer(string result)
	{
		MobileNativeRateUs.SetAnswer((MNDialogResult)Enum.Parse(typeof(MNDialogResult), result, true));
	}

	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Engine.RootObjects())
			List(root.transform, sb);
		return sb.ToString();
	}

	static void List(Transform t, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		string path = Path(t);
		foreach (MonoBehaviour c in t.GetComponents<MonoBehaviour>())
		{
			string line = null;
			if (c is UIWidget w && (!w.enabled || w.finalAlpha <= 0f))
				continue;
			if (c is UILabel l)
				line = "label \"" + l.text.Replace("\n", "\\n") + "\"";
			else if (c is UISprite s)
				line = "sprite " + s.spriteName;
			else if (c is UIButton b)
				line = "button " + (b.isEnabled ? "enabled" : "disabled");
			else if (c is UIToggle tg)
				line = "toggle " + (tg.value ? "on" : "off");
			else if (c is UISlider sl)
				line = "slider " + sl.value.ToString("0.00", CultureInfo.InvariantCulture);
			else if (c is UIInput i)
				line = "input \"" + i.value + "\"" + (i.isSelected ? " selected" : "");
			if (line != null)
				sb.Append(path).Append(": ").Append(line).Append('\n');
		}
		for (int i = 0; i < t.childCount; ++i)
			List(t.GetChild(i), sb);
	}
}
