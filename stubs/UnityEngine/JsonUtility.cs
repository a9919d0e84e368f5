// Stand-in for UnityEngine.JsonUtility, and the serialization rules shared with Resources and Instantiate:
// public and [SerializeField] fields (of base classes too; every field of a stand-in type), not [NonSerialized],
// of serializable types (primitives, strings, enums, structs, UnityEngine.Object references, [Serializable]
// classes, arrays and List<T> of these).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityStandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                Serial.Write(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument document = JsonDocument.Parse(json);
            Serial.Fill(objectToOverwrite, document.RootElement, null);
        }
    }
}

namespace UnityStandIn
{
    internal static class Serial
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static bool IsStub(Type _type) => _type.Assembly == typeof(Serial).Assembly;

        private static bool IsList(Type _type) => _type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>);

        private static Type Element(Type _type) => _type.IsArray ? _type.GetElementType() : _type.GetGenericArguments()[0];

        private static bool IsData(Type _type) => _type.IsClass && !_type.IsAbstract && _type.IsDefined(typeof(SerializableAttribute), false) && _type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(_type) && !typeof(UnityEngine.Object).IsAssignableFrom(_type);

        private static bool Serializable(Type _type) => _type.IsPrimitive || _type.IsEnum || _type == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(_type)
            || (_type.IsValueType ? _type.Assembly != typeof(object).Assembly : _type.IsArray || IsList(_type) ? Serializable(Element(_type)) : IsData(_type));

        // The engine's own bookkeeping (object, component, transform, behaviour state) is not serialized.
        internal static FieldInfo[] Fields(Type _type)
        {
            if (!fields.TryGetValue(_type, out FieldInfo[] found))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = _type; t != null; t = t.BaseType)
                {
                    if (t != typeof(UnityEngine.Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Transform))
                    {
                        list.AddRange(t.GetFields(Members).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType) && (IsStub(t) || f.IsPublic || f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField"))));
                    }
                }
                fields[_type] = found = list.ToArray();
            }
            return found;
        }

        internal static Type FindType(string _name)
        {
            if (!types.TryGetValue(_name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(_name) ?? a.GetType("UnityEngine." + _name)).FirstOrDefault(t => t != null) ?? throw new TypeLoadException("No type " + _name);
                types[_name] = type;
            }
            return type;
        }

        // Unity never leaves a serialized string, array, list or [Serializable] object of a project class null.
        internal static void Defaults(object _target, int _depth)
        {
            if (!(_target is UnityEngine.Object) && _depth == 0 || IsStub(_target.GetType()))
            {
                return;
            }
            foreach (FieldInfo f in Fields(_target.GetType()).Where(f => f.GetValue(_target) == null))
            {
                Type t = f.FieldType;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(Element(t), 0) : IsList(t) ? Activator.CreateInstance(t) : IsData(t) && _depth < 7 ? Engine.New(t) : null;
                if (value != null)
                {
                    Defaults(value, _depth + 1);
                    f.SetValue(_target, value);
                }
            }
        }

        internal static void CopyFields(object _source, object _target, Dictionary<UnityEngine.Object, UnityEngine.Object> _map)
        {
            foreach (FieldInfo f in Fields(_source.GetType()))
            {
                f.SetValue(_target, Copy(f.GetValue(_source), _map));
            }
        }

        private static object Copy(object _value, Dictionary<UnityEngine.Object, UnityEngine.Object> _map)
        {
            switch (_value)
            {
                case null:
                case string _:
                    return _value;
                case UnityEngine.Object o:
                    return _map.TryGetValue(o, out UnityEngine.Object copy) ? copy : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(Copy(a.GetValue(i), _map), i);
                    }
                    return array;
                case IList l when IsList(l.GetType()):
                    IList list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l)
                    {
                        list.Add(Copy(item, _map));
                    }
                    return list;
            }
            if (_value.GetType().IsValueType)
            {
                return _value;
            }
            object data = Engine.New(_value.GetType());
            CopyFields(_value, data, _map);
            return data;
        }

        internal static object Read(JsonElement _json, Type _type, Prefab _prefab)
        {
            if (_json.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (_type == typeof(string))
            {
                return _json.GetString();
            }
            if (_type == typeof(bool))
            {
                return _json.GetBoolean();
            }
            if (_type.IsEnum)
            {
                return _json.ValueKind == JsonValueKind.String ? Enum.Parse(_type, _json.GetString()) : Enum.ToObject(_type, _json.GetInt64());
            }
            if (_type.IsPrimitive)
            {
                return Convert.ChangeType(_json.GetDouble(), _type, CultureInfo.InvariantCulture);
            }
            if (_type.IsArray || IsList(_type))
            {
                object[] items = _json.EnumerateArray().Select(j => Read(j, Element(_type), _prefab)).ToArray();
                IList list = _type.IsArray ? Array.CreateInstance(Element(_type), items.Length) : (IList)Activator.CreateInstance(_type);
                for (int i = 0; i < items.Length; i++)
                {
                    if (_type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(_type))
            {
                // References are read here from "$ref" (a Resources path) or "$local" (a path
                // within the prefab) properties. Unity's FromJsonOverwrite has no such properties
                // and resolves references by instance ID.
                UnityEngine.Object o = _json.TryGetProperty("$ref", out JsonElement path) ? Resources.Load(path.GetString()) : _json.TryGetProperty("$local", out path) ? _prefab.Find(path.GetString()) : null;
                return o is GameObject g && _type != typeof(GameObject) && _type != typeof(UnityEngine.Object) ? g.GetComponent(_type) : o;
            }
            object value = _type.IsValueType ? Activator.CreateInstance(_type) : Engine.New(_type);
            Fill(value, _json, _prefab);
            return value;
        }

        // Sets the fields (or else settable properties) named in the JSON object.
        internal static void Fill(object _target, JsonElement _json, Prefab _prefab)
        {
            foreach (JsonProperty p in _json.EnumerateObject().Where(p => p.Name != "$type"))
            {
                FieldInfo f = null;
                for (Type t = _target.GetType(); f == null && t != null; t = t.BaseType)
                {
                    // Any field with a matching name is set, including private fields without
                    // [SerializeField] and [NonSerialized] fields. Unity only fills fields that it
                    // would serialize.
                    f = t.GetField(p.Name, Members);
                }
                PropertyInfo property = f == null ? _target.GetType().GetProperty(p.Name) : null;
                if (f != null)
                {
                    f.SetValue(_target, Read(p.Value, f.FieldType, _prefab));
                }
                else if (property?.CanWrite == true)
                {
                    property.SetValue(_target, Read(p.Value, property.PropertyType, _prefab));
                }
                else
                {
                    // A JSON name that matches nothing is printed to the console here, while
                    // Unity's FromJsonOverwrite ignores such names without output.
                    Console.WriteLine("JSON: no field " + p.Name + " in " + _target.GetType());
                }
            }
        }

        internal static void Write(Utf8JsonWriter _writer, object _value)
        {
            switch (_value)
            {
                case null:
                // Object references are written as null here, whereas Unity's JsonUtility.ToJson
                // writes a reference to a UnityEngine.Object as an object holding its instance ID.
                case UnityEngine.Object _:
                    _writer.WriteNullValue();
                    break;
                case string s:
                    _writer.WriteStringValue(s);
                    break;
                case bool b:
                    _writer.WriteBooleanValue(b);
                    break;
                case float f:
                    _writer.WriteNumberValue(f);
                    break;
                case double d:
                    _writer.WriteNumberValue(d);
                    break;
                case Enum e:
                    _writer.WriteNumberValue(Convert.ToInt64(e));
                    break;
                case IList l:
                    _writer.WriteStartArray();
                    foreach (object item in l)
                    {
                        Write(_writer, item);
                    }
                    _writer.WriteEndArray();
                    break;
                case IConvertible n:
                    _writer.WriteNumberValue(n.ToDecimal(CultureInfo.InvariantCulture));
                    break;
                default:
                    _writer.WriteStartObject();
                    foreach (FieldInfo f in Fields(_value.GetType()))
                    {
                        _writer.WritePropertyName(f.Name);
                        Write(_writer, f.GetValue(_value));
                    }
                    _writer.WriteEndObject();
                    break;
            }
        }
    }
}
