// Stand-in for Mobile Native: the answers a native dialog can give.
public enum MNDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
}
