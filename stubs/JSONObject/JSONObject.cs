// Stand-in for the JSONObject library (global namespace): builds the server request bodies and reads the SDK price answer;
// parsing and printing are handed to Newtonsoft.Json, the tree of JSONObjects is the game's view of the JSON.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public bool b;

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(string str)
        : this(JToken.Parse(str))
    {
    }

    JSONObject(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT;
                foreach (JProperty p in ((JObject)token).Properties())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JTokenType.Array:
                type = Type.ARRAY;
                foreach (JToken t in (JArray)token)
                {
                    list.Add(new JSONObject(t));
                }
                break;
            case JTokenType.Integer:
            case JTokenType.Float:
                type = Type.NUMBER;
                str = token.ToString(Formatting.None);
                break;
            case JTokenType.Boolean:
                type = Type.BOOL;
                b = token.Value<bool>();
                break;
            case JTokenType.Null:
                type = Type.NULL;
                break;
            default:
                type = Type.STRING;
                str = token.Value<string>();
                break;
        }
    }

    public void Add(JSONObject obj)
    {
        list.Add(obj);
    }

    public void Add(int val)
    {
        list.Add(new JSONObject(new JValue(val)));
    }

    public void AddField(string name, JSONObject obj)
    {
        keys.Add(name);
        list.Add(obj);
    }

    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject(new JValue(val)));
    }

    // Also takes the game's int values.
    public void AddField(string name, long val)
    {
        AddField(name, new JSONObject(new JValue(val)));
    }

    public void AddField(string name, string val)
    {
        AddField(name, new JSONObject(new JValue(val)));
    }

    // The child named `name` of an object, or null when there is none.
    public JSONObject GetField(string name)
    {
        int index = keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    // A flat object as key -> value text (strings unquoted, numbers and booleans as printed).
    public Dictionary<string, string> ToDictionary()
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        for (int n = 0; n < keys.Count; n++)
        {
            JSONObject v = list[n];
            switch (v.type)
            {
                case Type.STRING:
                case Type.NUMBER: result[keys[n]] = v.str; break;
                case Type.BOOL: result[keys[n]] = v.b ? "true" : "false"; break;
            }
        }
        return result;
    }

    JToken ToToken()
    {
        switch (type)
        {
            case Type.OBJECT:
                JObject o = new JObject();
                for (int n = 0; n < keys.Count; n++)
                {
                    o[keys[n]] = list[n].ToToken();
                }
                return o;
            case Type.ARRAY:
                JArray a = new JArray();
                foreach (JSONObject item in list)
                {
                    a.Add(item.ToToken());
                }
                return a;
            case Type.NUMBER: return JToken.Parse(str);
            case Type.BOOL: return new JValue(b);
            case Type.STRING: return new JValue(str);
            default: return JValue.CreateNull();
        }
    }

    // Compact JSON ({"key":value,...} in insertion order); the game asks only for that (pretty = false).
    public string Print(bool pretty)
    {
        return ToToken().ToString(Formatting.None);
    }
}
