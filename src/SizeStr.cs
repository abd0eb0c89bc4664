/*
 * Turns a byte count into a short string in the largest unit it reaches. The cached text is
 * recomputed only when val changes, and implicit conversions go to string and from int.
 */
using UnityEngine;

public class SizeStr
{
	private int m_val;
	private string m_str;
	/// <summary>
	/// The preset text covers size 0, where the setter sees no change and skips UpdateStr.
	/// </summary>
	public SizeStr(int size)
	{
		this.m_str = "0 Bytes";
		this.val = size;
	}
	/// <summary>
	/// Shifts truncate the value: 5,000,000 &gt;&gt; 20 is 4, giving "4 Mo", and 1536 gives "1 Ko".
	/// </summary>
	private void UpdateStr()
	{
		if (this.m_val >> 30 != 0)
		{
			this.m_str = (this.m_val >> 30) + " Go";
			return;
		}
		if (this.m_val >> 20 != 0)
		{
			this.m_str = (this.m_val >> 20) + " Mo";
			return;
		}
		if (this.m_val >> 10 != 0)
		{
			this.m_str = (this.m_val >> 10) + " Ko";
			return;
		}
		this.m_str = this.m_val + " Bytes";
	}
	public int val
	{
		get
		{
			return this.m_val;
		}
		set
		{
			if (this.m_val != value)
			{
				this.m_val = value;
				this.UpdateStr();
			}
		}
	}
	public string str
	{
		get
		{
			return this.m_str;
		}
	}
	public override string ToString()
	{
		return this.m_str;
	}
	public static implicit operator string(SizeStr sizeStr)
	{
		return sizeStr.str;
	}
	public static implicit operator SizeStr(int size)
	{
		return new SizeStr(size);
	}
}
