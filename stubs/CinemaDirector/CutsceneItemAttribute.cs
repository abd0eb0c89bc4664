// Stand-in for Cinema Director: the attribute that files a timeline item under a category and a label.
using System;

namespace CinemaDirector
{
	[AttributeUsage(AttributeTargets.Class)]
	public class CutsceneItemAttribute : Attribute
	{
		public string category;
		public string label;

		public CutsceneItemAttribute(string category, string label)
		{
			this.category = category;
			this.label = label;
		}
	}
}
