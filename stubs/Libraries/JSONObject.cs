// Stand-in for the JSONObject library (global JSONObject): builds a JSON tree and prints it through System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public long i;
    public bool b;

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(long value)
    {
        type = Type.NUMBER;
        i = value;
    }

    /// <summary>
    /// Appends an element; a NULL object becomes an array.
    /// </summary>
    public void Add(JSONObject obj)
    {
        // Only NULL becomes an array here, and a null obj is still added; the JSONObject library
        // converts any non-array type and ignores a null obj.
        if (type == Type.NULL)
        {
            type = Type.ARRAY;
        }
        list.Add(obj);
    }

    public void Add(int value)
    {
        Add(new JSONObject(value));
    }

    /// <summary>
    /// Adds a named field; a NULL object becomes an object.
    /// </summary>
    public void AddField(string name, JSONObject obj)
    {
        // Only NULL becomes an object here; the library also converts an array, keying its
        // elements by index.
        if (type == Type.NULL)
        {
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    /// <summary>
    /// The JSON text: compact, or indented when pretty.
    /// </summary>
    public string Print(bool pretty = false)
    {
        var options = new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        using (var stream = new MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream, options))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    public override string ToString()
    {
        return Print();
    }

    private void Write(Utf8JsonWriter writer)
    {
        switch (type)
        {
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int k = 0; k < list.Count; k++)
                {
                    writer.WritePropertyName(keys[k]);
                    list[k].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                {
                    item.Write(writer);
                }
                writer.WriteEndArray();
                break;
            case Type.STRING:
                writer.WriteStringValue(str);
                break;
            case Type.NUMBER:
                writer.WriteNumberValue(i);
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(b);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }
}
