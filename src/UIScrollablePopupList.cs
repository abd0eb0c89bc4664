using UnityEngine;

/*
 * A popup list whose drop-down is a scroll view of labels that drag it; pressing a label (a
 * click, or a pad's OnPress) picks it as the value and closes the drop-down.
 */
public class UIScrollablePopupList : UIPopupList
{
	private GameObject m_dropDown;

	public override void Show()
	{
		if (!enabled || m_dropDown != null || items.Count == 0)
		{
			return;
		}
		m_dropDown = NGUITools.AddChild(gameObject);
		m_dropDown.name = "Drop-down List";
		m_dropDown.AddComponent<UIPanel>();
		m_dropDown.AddComponent<UIScrollView>();
		foreach (string item in items)
		{
			GameObject go = NGUITools.AddChild(m_dropDown);
			go.name = item;
			go.AddComponent<UILabel>().text = item;
			go.AddComponent<UIDragScrollView>();
			go.AddComponent<Item>().list = this;
		}
	}

	protected override void OnClick()
	{
		if (!handleEvents)
		{
			return;
		}
		if (m_dropDown != null)
		{
			Pick(value);
		}
		else
		{
			Show();
		}
	}

	private void Pick(string item)
	{
		NGUITools.Destroy(m_dropDown);
		m_dropDown = null;
		value = item;
	}

	private class Item : MonoBehaviour
	{
		public UIScrollablePopupList list;

		void OnPress(bool pressed)
		{
			if (pressed)
			{
				list.Pick(name);
			}
		}
	}
}
