// Stand-in for the LitJson library: JsonMapper and JsonData, handing on to System.Text.Json.
using System.Text.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return new JsonData(doc.RootElement.Clone());
			}
		}

		public static T ToObject<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json);
		}

		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}
	}

	public class JsonData
	{
		private readonly JsonElement _element;

		public JsonData(JsonElement element)
		{
			_element = element;
		}

		public int Count
		{
			get { return _element.ValueKind == JsonValueKind.Array ? _element.GetArrayLength() : System.Linq.Enumerable.Count(_element.EnumerateObject()); }
		}

		public JsonData this[int index]
		{
			get { return new JsonData(_element[index]); }
		}

		public JsonData this[string key]
		{
			get { return new JsonData(_element.GetProperty(key)); }
		}

		/// <summary>
		/// For an array or object this stub returns the raw JSON text, while LitJson's JsonData
		/// returns a fixed placeholder string.
		/// </summary>
		public override string ToString()
		{
			return _element.ValueKind == JsonValueKind.String ? _element.GetString() : _element.GetRawText();
		}
	}
}
