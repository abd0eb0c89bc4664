/*
 * String splitting helpers used by AnimEvents to parse animation-event parameters.
 * GetDelimitedFields splits on any of several separator characters. GetDelimitedField extracts the
 * text between an opening and a closing character, and can resume from a position.
 */
using System.Collections.Generic;

namespace SOLMEREN
{
	public static class StringUtils
	{
		private static bool IsSeparator(char c, char[] separators)
		{
			if (separators == null) return false;
			if (separators.Length <= 0) return false;

			for (int i = 0; i < separators.Length; ++i)
			{
				if (separators[i] == c) return true;
			}

			return false;
		}

		/// <summary>
		/// Runs of separators produce no empty fields, every field is trimmed, and the separator
		/// defaults to a space. For example, "a,, bc" split on ',' gives "a" and "bc".
		/// </summary>
		public static List<string> GetDelimitedFields(string text, params char[] paramSeparators)
		{
			var fields = new List<string>();

			if (string.IsNullOrEmpty(text)) return fields;

			char[] separators = paramSeparators != null && paramSeparators.Length > 0 ? paramSeparators : new char[] { ' ' };

			int begin = -1;
			int end = -1;

			int length = text.Length - 1;

			for (int index = 0; index < text.Length; ++index)
			{
				if (IsSeparator(text[index], separators) || index >= length)
				{
					if (begin == -1 && !IsSeparator(text[index], separators))
					{
						begin = index;
					}
					if (begin != -1)
					{

						// A field closes before its separator, or inclusively at a last character that is not one.
						end = IsSeparator(text[index], separators) ? index - 1 : index;

						fields.Add(text.Substring(begin, end - begin + 1).Trim());
					}

					begin = -1;
				}

				else if (begin == -1)
				{
					begin = index;
				}
			}

			return fields;
		}

		// field = field opened by delimiters[0] and closed by delimiters[1]

		public static string GetDelimitedField(string text, ref int pos, params char[] delimiters)
		{
			if (string.IsNullOrEmpty(text)) return null;
			if (delimiters == null) return null;
			if (delimiters.Length < 2) return null;

			int start = -1;
			int end = -1;

			int length = text.Length - 1;

			for (int index = pos; index < text.Length; ++index)
			{
				if (text[index] == delimiters[0] || text[index] == delimiters[1])
				{
					if (text[index] == delimiters[0])
					{
						if (start == -1)
						{
							start = index + 1;
						}
					}

					else if (text[index] == delimiters[1])
					{
						if (start != -1)
						{
							end = index - 1;
						}
					}

					if (start != -1 && end != -1 && start < length && end <= length)
					{
						string field = text.Substring(start, end - start + 1);
						field = field.Trim();

						pos = end + 1;

						return field;
					}
				}
			}

			// When no field is found, pos is moved past the end of the text and null is returned.
			pos += text.Length;

			return null;
		}

		public static string GetDelimitedField(string text, params char[] delimiters)
		{
			int pos = 0;

			return GetDelimitedField(text, ref pos, delimiters);
		}
	}
}
