// Stand-in for JsonFx.Json: JsonWriter.Serialize and JsonReader.Deserialize<T>, handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json {
	public class JsonWriter {
		public static string Serialize(object value) {
			return JsonConvert.SerializeObject(value);
		}
	}

	public class JsonReader {
		public static T Deserialize<T>(string value) {
			return string.IsNullOrEmpty(value) ? default : JsonConvert.DeserializeObject<T>(value);
		}
	}
}
