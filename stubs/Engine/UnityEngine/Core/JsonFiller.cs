// Stand-in for Unity's asset deserialization: fills an object's serialized fields from JSON; UnityEngine.Object fields hold Resources paths.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Parses JSON that may contain comments and trailing commas, then sets each serialized field
    /// that has a matching property, trying an exact name first and then a case-insensitive one.
    /// Values are converted recursively. UnityEngine.Object fields are loaded from Resources by
    /// path. A conversion error on one field is logged as a warning, and the remaining fields are
    /// still filled.
    /// </summary>
    internal static class JsonFiller
    {
        private const int MaxDepth = 16;

        internal static void Fill(object target, string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            FillObject(target, doc.RootElement, 0);
        }

        private static void FillObject(object target, JsonElement obj, int depth)
        {
            if (obj.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields.Of(target.GetType(), false))
            {
                if (!TryGetProperty(obj, field.Name, out JsonElement value))
                {
                    continue;
                }
                try
                {
                    field.SetValue(target, Convert(value, field.FieldType, depth));
                }
                catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException || e is ArgumentException)
                {
                    Debug.LogWarning($"Settings field {field.Name}: {e.Message}");
                }
            }
        }

        private static bool TryGetProperty(JsonElement obj, string name, out JsonElement value)
        {
            if (obj.TryGetProperty(name, out value))
            {
                return true;
            }
            foreach (JsonProperty p in obj.EnumerateObject())
            {
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = p.Value;
                    return true;
                }
            }
            return false;
        }

        private static object Convert(JsonElement el, Type type, int depth)
        {
            if (el.ValueKind == JsonValueKind.Null || el.ValueKind == JsonValueKind.Undefined)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            }
            if (type == typeof(bool))
            {
                return el.ValueKind switch
                {
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Number => el.GetDouble() != 0,
                    _ => bool.Parse(el.GetString()),
                };
            }
            if (type.IsEnum)
            {
                return el.ValueKind == JsonValueKind.Number
                    ? Enum.ToObject(type, el.GetInt64())
                    : Enum.Parse(type, el.GetString(), true);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                string text = el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
                return System.Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = el.ValueKind == JsonValueKind.String ? el.GetString() : null;
                return string.IsNullOrWhiteSpace(path) ? null : Resources.Load(path, type);
            }
            // Past 16 levels of nesting this gives null, whereas Unity's serializer stops at a
            // depth of 10.
            if (depth > MaxDepth)
            {
                return null;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                object[] items = el.ValueKind == JsonValueKind.Array ? el.EnumerateArray().Select(e => Convert(e, element, depth + 1)).ToArray() : new object[0];
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (SerializedFields.IsListType(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (el.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement e in el.EnumerateArray())
                    {
                        list.Add(Convert(e, element, depth + 1));
                    }
                }
                return list;
            }
            if (el.ValueKind != JsonValueKind.Object || type.IsInterface || type.IsAbstract)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object result = type.IsValueType ? Activator.CreateInstance(type) : Cloner.CreateInstance(type);
            FillObject(result, el, depth + 1);
            return result;
        }
    }
}
