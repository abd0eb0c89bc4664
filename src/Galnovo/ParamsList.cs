/*
 * Both overloads go through the second, which checks the index and the type before it casts.
 */
namespace Galnovo
{
	/*
	 * Reads a typed parameter from a listener's params object[].
	 */
	public static class ParamsList
	{
		public static bool GetParam<T>(out T value, int index, object[] paramsList)
		{
			return GetParam(out value, default(T), index, paramsList);
		}

		public static bool GetParam<T>(out T value, T defaultValue, int index, object[] paramsList)
		{
			// A null entry or one of the wrong type fails the is test, so the default is returned.
			bool found = paramsList != null && index >= 0 && index < paramsList.Length && paramsList[index] is T;
			value = found ? (T)paramsList[index] : defaultValue;
			return found;
		}
	}
}
