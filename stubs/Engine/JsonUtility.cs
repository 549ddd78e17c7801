// Stand-in for UnityEngine.JsonUtility: FromJson only. Parsing is handed on to Newtonsoft.Json;
// the fields are filled the way Unity does: public fields and [SerializeField] ones, never
// properties, key names with exact case, and a missing key leaves the field as it was.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)ReadObject(JObject.Parse(json), typeof(T));
        }

        static object ReadObject(JObject obj, Type type)
        {
            // Unity refuses to build a new MonoBehaviour or ScriptableObject from JSON and throws,
            // while this stub makes one with Activator and fills its fields.
            object target = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                JProperty property = obj.Property(field.Name, StringComparison.Ordinal);
                if (property != null && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                {
                    field.SetValue(target, ReadValue(property.Value, field.FieldType));
                }
            }
            return target;
        }

        static object ReadValue(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (JToken item in (JArray)token)
                {
                    items.Add(ReadValue(item, element));
                }
                IList result = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        result[i] = items[i];
                    }
                    else
                    {
                        result.Add(items[i]);
                    }
                }
                return result;
            }
            // A nested object whose type lacks [Serializable] goes to Newtonsoft, which fills its
            // properties as well. Unity leaves such a field unserialized.
            if (token is JObject obj && type.IsDefined(typeof(SerializableAttribute), false))
            {
                return ReadObject(obj, type);
            }
            return token.ToObject(type);
        }
    }
}
