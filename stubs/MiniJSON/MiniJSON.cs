// Stand-in for MiniJSON (the third-party JSON helper the game ships, not available here); hands on to System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON
{
    /// <summary>Hashtable/IDictionary → object, IList → array, string, number, bool, null.</summary>
    public static string jsonEncode(object json)
    {
        MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            Write(writer, json);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    /// <summary>Object → Hashtable, array → ArrayList, string, number → double, bool, null; null when the text is not JSON.</summary>
    public static object jsonDecode(string json)
    {
        if (json == null)
            return null;
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                return Read(document.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static void Write(Utf8JsonWriter writer, object value)
    {
        if (value == null)
            writer.WriteNullValue();
        else if (value is string || value is char)
            writer.WriteStringValue(value.ToString());
        else if (value is bool)
            writer.WriteBooleanValue((bool)value);
        else if (value is IDictionary)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WritePropertyName(entry.Key.ToString());
                Write(writer, entry.Value);
            }
            writer.WriteEndObject();
        }
        else if (value is IList)
        {
            writer.WriteStartArray();
            foreach (object item in (IList)value)
                Write(writer, item);
            writer.WriteEndArray();
        }
        else
            writer.WriteNumberValue(Convert.ToDouble(value));
    }

    private static object Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                    table[property.Name] = Read(property.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                    list.Add(Read(item));
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
