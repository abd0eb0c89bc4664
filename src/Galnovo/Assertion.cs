namespace Galnovo
{
	/*
	 * Checks that log an error when they fail; the code goes on.
	 */
	public static class Assertion
	{
		public static bool Check(bool condition, string message)
		{
			if (!condition)
				Log.Error("Assertion failed: " + message);
			return condition;
		}

		public static void UnreachableCode()
		{
			Log.Error("Assertion failed: unreachable code reached");
		}
	}
}
