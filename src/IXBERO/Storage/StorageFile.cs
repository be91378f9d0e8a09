/*
 * Turns a section's tree of dictionaries into UTF-8 JSON bytes and back. Write walks the tree
 * through WriteDictionary and WriteValue, which call each other for nested dictionaries and lists.
 * Read parses the bytes and rebuilds the tree through ReadDictionary and ReadValue in the same
 * way. Each value is wrapped in its one-member type object, so Read returns the same .NET types
 * that Write was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace IXBERO.Storage
{
	/// <summary>
	/// The file form of a section: JSON in which every value is an object whose one member names
	/// its type ({"int": 3}, {"long": 3}, {"dict": {...}}, {"list": [...]}), so that a value reads
	/// back with the type it was stored with; null is written as null.
	/// </summary>
	internal static class StorageFile
	{
		public static byte[] Write(Dictionary<string, object> root)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				{
					WriteDictionary(writer, root);
				}
				// Taken after the writer's using block ends, since disposing the writer flushes
				// its buffered output into the stream.
				return stream.ToArray();
			}
		}

		public static Dictionary<string, object> Read(byte[] data)
		{
			using (JsonDocument document = JsonDocument.Parse(data))
			{
				// The tree is fully copied into plain dictionaries before the document is
				// disposed, as its elements cannot be read afterwards.
				return ReadDictionary(document.RootElement);
			}
		}

		private static void WriteDictionary(Utf8JsonWriter writer, Dictionary<string, object> dictionary)
		{
			writer.WriteStartObject();
			foreach (KeyValuePair<string, object> pair in dictionary)
			{
				writer.WritePropertyName(pair.Key);
				WriteValue(writer, pair.Value);
			}
			writer.WriteEndObject();
		}

		private static void WriteValue(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartObject();
			// A boxed 3 is written as {"int": 3} and 3L as {"long": 3}; any other type stops the
			// write with NotSupportedException.
			if (value is int) { writer.WriteNumber("int", (int)value); }
			else if (value is long) { writer.WriteNumber("long", (long)value); }
			else if (value is float) { writer.WriteNumber("float", (float)value); }
			else if (value is double) { writer.WriteNumber("double", (double)value); }
			else if (value is bool) { writer.WriteBoolean("bool", (bool)value); }
			else if (value is string) { writer.WriteString("string", (string)value); }
			else if (value is Dictionary<string, object>)
			{
				writer.WritePropertyName("dict");
				WriteDictionary(writer, (Dictionary<string, object>)value);
			}
			else if (value is List<object>)
			{
				writer.WriteStartArray("list");
				foreach (object item in (List<object>)value)
				{
					WriteValue(writer, item);
				}
				writer.WriteEndArray();
			}
			else
			{
				throw new NotSupportedException("Storage cannot keep a value of type " + value.GetType());
			}
			writer.WriteEndObject();
		}

		private static Dictionary<string, object> ReadDictionary(JsonElement element)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				// With a repeated key, the later value replaces the earlier one.
				dictionary[property.Name] = ReadValue(property.Value);
			}
			return dictionary;
		}

		private static object ReadValue(JsonElement element)
		{
			if (element.ValueKind == JsonValueKind.Null)
			{
				return null;
			}

			// Only the first member counts: every case returns or throws on it, and an empty
			// object falls through to the error below.
			foreach (JsonProperty tagged in element.EnumerateObject())
			{
				JsonElement value = tagged.Value;
				switch (tagged.Name)
				{
					case "int": return value.GetInt32();
					case "long": return value.GetInt64();
					case "float": return value.GetSingle();
					case "double": return value.GetDouble();
					case "bool": return value.GetBoolean();
					case "string": return value.GetString();
					case "dict": return ReadDictionary(value);
					case "list":
						List<object> list = new List<object>();
						foreach (JsonElement item in value.EnumerateArray())
						{
							list.Add(ReadValue(item));
						}
						return list;
				}
				// Storage's constructor catches this, keeps the section empty and records
				// ReadFailed.
				throw new FormatException("Unknown stored type " + tagged.Name);
			}
			throw new FormatException("A stored value has no type");
		}
	}
}
