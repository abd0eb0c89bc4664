// Stand-in for the Facebook SDK: a successful local result whose dictionary is read from its raw JSON.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
	public class Result : ILoginResult, IShareResult, IGraphResult
	{
		private string m_raw;

		public Result(object data)
		{
			m_raw = Json.Serialize(data);
		}

		public string Error
		{
			get { return null; }
		}

		public bool Cancelled
		{
			get { return false; }
		}

		public string RawResult
		{
			get { return m_raw; }
		}

		public IDictionary<string, object> ResultDictionary
		{
			get { return Json.Deserialize(m_raw) as IDictionary<string, object>; }
		}
	}
}
