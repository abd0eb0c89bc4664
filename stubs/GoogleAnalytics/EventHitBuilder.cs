// Stand-in for Google Analytics v4: an event hit's category, action, label and value.
public class EventHitBuilder
{
	private string m_category = string.Empty;
	private string m_action = string.Empty;
	private string m_label = string.Empty;
	private long m_value;

	public EventHitBuilder SetEventCategory(string category)
	{
		m_category = category;
		return this;
	}

	public EventHitBuilder SetEventAction(string action)
	{
		m_action = action;
		return this;
	}

	public EventHitBuilder SetEventLabel(string label)
	{
		m_label = label;
		return this;
	}

	public EventHitBuilder SetEventValue(long value)
	{
		m_value = value;
		return this;
	}

	public override string ToString()
	{
		return m_category + " / " + m_action + " / " + m_label + " / " + m_value;
	}
}
