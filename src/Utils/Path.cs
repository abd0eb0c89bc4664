/*
 * A file path built from parts, usable wherever a string path is.
 */
namespace Utils
{
	public class Path
	{
		readonly string m_path;

		public Path(string first, string second)
		{
			m_path = System.IO.Path.Combine(first, second);
		}

		public Path(string first, string second, string third)
		{
			m_path = System.IO.Path.Combine(first, second, third);
		}

		public Path(Path folder, string name)
			: this((string)folder, name)
		{
		}

		public static implicit operator string(Path path)
		{
			return path != null ? path.m_path : null;
		}

		public override string ToString()
		{
			return m_path;
		}
	}
}
