using UnityEngine;

namespace AC
{
	public partial class InvItem
	{
		// Run by the item view's modify button.
		public ActionListAsset modifyActionList;
		// Translation keys of the item's comment and description.
		public string offCommentID = "";
		public string descriptionID = "";
		// The sprite of the item in the inventory atlas.
		public string atlasTexture = "";
		// The close-up the item view opens.
		public MonoBehaviour controller;
		// The item is needed from the first quest step until the second is completed.
		public string questStepIdStart = "";
		public string questStepIdEnd = "";

		partial void CopyGameFields(InvItem other)
		{
			modifyActionList = other.modifyActionList;
			offCommentID = other.offCommentID;
			descriptionID = other.descriptionID;
			atlasTexture = other.atlasTexture;
			controller = other.controller;
			questStepIdStart = other.questStepIdStart;
			questStepIdEnd = other.questStepIdEnd;
		}
	}
}
