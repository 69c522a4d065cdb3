// Stand-in for Facebook.MiniJSON (the JSON helper shipped with the Facebook SDK): really parses and writes JSON,
// handing the parsing on to Newtonsoft.Json. Deserialize gives Dictionary<string,object> / List<object> / long /
// double / string / bool / null as MiniJSON does (null for bad JSON); Serialize writes dictionaries, lists,
// strings, numbers, bools and null, and any other value as its ToString() string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
					return ToPlain(JToken.ReadFrom(reader));
			}
			catch (JsonException) { return null; }
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> table = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = ToPlain(p.Value);
					return table;
				case JTokenType.Array:
					List<object> array = new List<object>();
					foreach (JToken t in token) array.Add(ToPlain(t));
					return array;
				case JTokenType.Integer:
					object v = ((JValue)token).Value;
					return v is long ? v : (object)(double)token;
				case JTokenType.Float: return (double)token;
				case JTokenType.String: return (string)token;
				case JTokenType.Boolean: return (bool)token;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			if (value is string || value is char) { sb.Append(JsonConvert.ToString(value.ToString())); return; }
			if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
			IDictionary dict = value as IDictionary;
			if (dict != null)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(',');
					first = false;
					sb.Append(JsonConvert.ToString(e.Key.ToString())).Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
				return;
			}
			IList list = value as IList;
			if (list != null)
			{
				sb.Append('[');
				for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); Write(sb, list[i]); }
				sb.Append(']');
				return;
			}
			if (value is float) { sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (value is double || value is decimal) { sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (value is int || value is uint || value is long || value is ulong || value is short || value is ushort || value is byte || value is sbyte)
			{
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				return;
			}
			sb.Append(JsonConvert.ToString(value.ToString()));
		}
	}
}
