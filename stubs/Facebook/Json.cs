// Stand-in for Facebook's MiniJSON: reads JSON into dictionaries, lists and values, and writes them back, through Newtonsoft.Json.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			// Malformed JSON throws a JsonReaderException here, unlike MiniJSON, which gives null
			// instead of throwing.
			return ToObject(JToken.ReadFrom(reader));
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		private static object ToObject(JToken token)
		{
			if (token is JObject)
			{
				return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
			}
			if (token is JArray)
			{
				return token.Select(ToObject).ToList();
			}
			return ((JValue)token).Value;
		}
	}
}
