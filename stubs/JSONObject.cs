// Stand-in for the JSONObject Unity asset: ordered objects, arrays, numbers and strings; Print()
// writes compact JSON (the network wire format) and the string constructor parses it.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public bool b;

    public JSONObject() { }

    public JSONObject(Type t) { type = t; }

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement) { }

    JSONObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject()) AddField(p.Name, new JSONObject(p.Value));
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement i in e.EnumerateArray()) list.Add(new JSONObject(i));
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; n = e.GetSingle(); break;
            case JsonValueKind.True:
            case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
        }
    }

    public void Add(int value)
    {
        type = Type.ARRAY;
        list.Add(new JSONObject(Type.NUMBER) { n = value });
    }

    public void AddField(string name, string value) { AddField(name, new JSONObject(Type.STRING) { str = value }); }

    public void AddField(string name, int value) { AddField(name, new JSONObject(Type.NUMBER) { n = value }); }

    public void AddField(string name, JSONObject obj)
    {
        type = Type.OBJECT;
        keys.Add(name);
        list.Add(obj);
    }

    public bool HasField(string name) { return keys.Contains(name); }

    public JSONObject GetField(string name)
    {
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    // Sets field only when the key is there.
    public bool GetField(ref int field, string name)
    {
        JSONObject f = GetField(name);
        if (f == null) return false;
        field = (int)f.n;
        return true;
    }

    public bool GetField(ref string field, string name)
    {
        JSONObject f = GetField(name);
        if (f == null) return false;
        field = f.str;
        return true;
    }

    public string Print()
    {
        StringBuilder s = new StringBuilder();
        Print(s);
        return s.ToString();
    }

    void Print(StringBuilder s)
    {
        switch (type)
        {
            case Type.STRING: Quote(s, str); break;
            case Type.NUMBER: s.Append(n.ToString(CultureInfo.InvariantCulture)); break;
            case Type.BOOL: s.Append(b ? "true" : "false"); break;
            case Type.NULL: s.Append("null"); break;
            default:
                bool obj = type == Type.OBJECT;
                s.Append(obj ? '{' : '[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) s.Append(',');
                    if (obj) { Quote(s, keys[i]); s.Append(':'); }
                    list[i].Print(s);
                }
                s.Append(obj ? '}' : ']');
                break;
        }
    }

    static void Quote(StringBuilder s, string text)
    {
        s.Append('"');
        foreach (char c in text)
        {
            if (c == '"' || c == '\\') s.Append('\\').Append(c);
            else if (c < ' ') s.Append("\\u").Append(((int)c).ToString("x4"));
            else s.Append(c);
        }
        s.Append('"');
    }
}
