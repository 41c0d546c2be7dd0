/*
 * Reflection-based JSON mapping over System.Text.Json nodes. Only fields tagged with
 * JSONFieldAttribute take part, public or not, under the attribute's name. ToNode walks an object
 * into a node tree, and FromNode and Fill walk it back, creating arrays, lists and nested objects
 * as they go. Primitives, enums, strings and decimals go straight through JsonSerializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SOLLETRO.Utils
{
	/// <summary>
	/// The attribute can only be placed on fields; Fields reads its Name as the JSON key.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class JSONFieldAttribute : Attribute
	{
		public string Name { get; private set; }

		public JSONFieldAttribute(string name)
		{
			Name = name;
		}
	}

	// Writes and reads the fields marked [JSONField(name)], through arrays, lists and nested models.
	public static class JSONCoder
	{
		public static string Serialize(object obj)
		{
			JsonNode node = ToNode(obj);
			// A null root writes the literal text null.
			return node == null ? "null" : node.ToJsonString();
		}

		// Fills the given object from the JSON text and returns it; fields missing in the text keep their value.
		public static object Deserialize(string json, object obj)
		{
			// A root that is not an object, such as an array or a literal null, leaves obj
			// untouched. Text that is not valid JSON makes JsonNode.Parse throw.
			JsonObject node = JsonNode.Parse(json) as JsonObject;
			if (node != null)
			{
				Fill(obj, node);
			}
			return obj;
		}

		static IEnumerable<KeyValuePair<string, FieldInfo>> Fields(Type type)
		{
			// With these flags, private fields declared on base classes are not returned, so their
			// tags are ignored.
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				JSONFieldAttribute attribute = field.GetCustomAttribute<JSONFieldAttribute>();
				if (attribute != null)
				{
					yield return new KeyValuePair<string, FieldInfo>(attribute.Name, field);
				}
			}
		}

		static bool IsValue(Type type)
		{
			// With default options, enums serialize as their underlying number.
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
		}

		static JsonNode ToNode(object value)
		{
			if (value == null)
			{
				return null;
			}
			Type type = value.GetType();
			if (IsValue(type))
			{
				return JsonSerializer.SerializeToNode(value, type);
			}
			// Arrays and List<T> both implement IList, so either one becomes a JSON array.
			if (value is IList list)
			{
				JsonArray array = new JsonArray();
				foreach (object item in list)
				{
					array.Add(ToNode(item));
				}
				return array;
			}
			JsonObject obj = new JsonObject();
			foreach (KeyValuePair<string, FieldInfo> field in Fields(type))
			{
				// A null field value is kept as an explicit JSON null entry, not dropped.
				obj[field.Key] = ToNode(field.Value.GetValue(value));
			}
			return obj;
		}

		static object FromNode(JsonNode node, Type type)
		{
			if (node == null)
			{
				// A JSON null gives a value type its default (for example 0 for int) and a
				// reference type null.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (IsValue(type))
			{
				return node.Deserialize(type);
			}
			if (type.IsArray)
			{
				JsonArray array = node.AsArray();
				// For an int[] field, GetElementType is int; a JSON array of 3 items gives an
				// int[3] filled element by element.
				Array result = Array.CreateInstance(type.GetElementType(), array.Count);
				for (int i = 0; i < array.Count; i++)
				{
					result.SetValue(FromNode(array[i], type.GetElementType()), i);
				}
				return result;
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				IList result = (IList)Activator.CreateInstance(type);
				// A List<T> reads its items as T; a non-generic list reads them as object.
				Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				foreach (JsonNode item in node.AsArray())
				{
					result.Add(FromNode(item, itemType));
				}
				return result;
			}
			// The true argument lets Activator use a non-public parameterless constructor.
			return Fill(Activator.CreateInstance(type, true), node.AsObject());
		}

		static object Fill(object obj, JsonObject node)
		{
			foreach (KeyValuePair<string, FieldInfo> field in Fields(obj.GetType()))
			{
				JsonNode value;
				// Keys absent from the JSON leave the field as it is, so values set by the
				// constructor survive.
				if (node.TryGetPropertyValue(field.Key, out value))
				{
					field.Value.SetValue(obj, FromNode(value, field.Value.FieldType));
				}
			}
			return obj;
		}
	}
}
