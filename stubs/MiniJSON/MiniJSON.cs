// Stand-in for MiniJSON: Json.Deserialize into Dictionary<string, object>, List<object>, long, double, string, bool and null (Newtonsoft.Json underneath).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON {
	public static class Json {
		// Like MiniJSON: null for null or malformed text.
		public static object Deserialize(string json) {
			if (json == null)
				return null;
			try {
				return Plain(JToken.Parse(json));
			} catch (JsonException) {
				return null;
			}
		}

		static object Plain(JToken token) {
			switch (token.Type) {
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
						dict[p.Name] = Plain(p.Value);
					return dict;
				case JTokenType.Array:
					return token.Select(Plain).ToList();
				case JTokenType.Integer:
					return token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.ToString();
			}
		}
	}
}
