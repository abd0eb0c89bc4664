/*
 * Something the automatic help can hand over to: it starts solving when made active and stops
 * when resigned.
 */
public interface IAutomaticHelp
{
	void StartAutomaticHelp();
	void ResignAutomaticHelp();
}
