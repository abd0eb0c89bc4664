/*
 * Opening shows the conversation menu and hands this conversation to its view; closing hides that
 * menu again.
 */
namespace AC
{
	public partial class Conversation
	{
		// The options are shown in the game's conversation menu.
		partial void OnOpened()
		{
			uint menu = UIGameDesc.Menu.CONVERSATION.Val();
			Galnovo.UIManager ui = Galnovo.Singleton<Galnovo.UIManager>.Instance;
			ui.ShowMenu(menu, true);
			ConversationUI view = ui.GetMenu<ConversationUI>(menu);
			// Show is skipped when no ConversationUI is found for the menu id.
			if (view != null)
			{
				view.Show(this);
			}
		}

		partial void OnClosed()
		{
			Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDesc.Menu.CONVERSATION.Val(), false);
		}
	}
}
