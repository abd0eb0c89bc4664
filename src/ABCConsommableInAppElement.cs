/*
 * Store element that adds a serialized hint count and price, both exposed as plain read-write
 * properties without validation.
 */
using UnityEngine;
using Galnovo;

public class ABCConsommableInAppElement : InAppElement
{
	[SerializeField]
	protected int cluesNumber;

	[SerializeField]
	protected float price;
	
	public int CluesNumber 
	{
		get 
		{
			return cluesNumber;
		}
		set 
		{
			cluesNumber = value;
		}
	}

	public float Price 
	{
		get 
		{
			return price;
		}
		set 
		{
			price = value;
		}
	}
}
