using System.Collections.Generic;

namespace AC
{
	public partial class ActionListAsset
	{
		// Gives the asset's parameters the values of those with the same ID; adds the missing ones when asked.
		public void SendParameters(List<ActionParameter> values, bool addMissing)
		{
			if (values == null)
			{
				return;
			}
			foreach (ActionParameter value in values)
			{
				ActionParameter own = parameters.Find(p => p.ID == value.ID);
				if (own == null && addMissing)
				{
					own = new ActionParameter(value.ID);
					own.label = value.label;
					parameters.Add(own);
				}
				if (own != null)
				{
					own.CopyValues(value);
				}
			}
			useParameters |= parameters.Count > 0;
		}

		public bool IsRunning()
		{
			ActionListManager manager = ActionListManager.instance;
			return manager != null && manager.GetRunning(this) != null;
		}
	}
}
