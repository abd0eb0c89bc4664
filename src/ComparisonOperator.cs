/*
 * How quest conditions compare an entry with the quest state.
 */
public enum ComparisonOperator
{
	EQUAL,
	NOT_EQUAL
}
