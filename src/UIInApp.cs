/*
 * A store product's tile: the product it sells and the labels showing its name, description and
 * price, filled in from the store's answer.
 */
using UnityEngine;
using Galnovo;

public class UIInApp : MonoBehaviour
{
	public InAppElement m_inApp;
	public UILabel m_name;
	public UILabel m_description;
	public UILabel m_price;

	string m_priceText = string.Empty;

	public InAppElement inApp { get { return m_inApp; } }

	public void UpdateInfos(string price, string name, string description)
	{
		m_priceText = price ?? string.Empty;
		if (m_price != null)
			m_price.text = m_priceText;
		if (m_name != null)
			m_name.text = name;
		if (m_description != null)
			m_description.text = description;
	}

	public string GetPrice()
	{
		return m_priceText;
	}
}
