// Stand-in for UnityEngine.JsonUtility (Unity engine), handed on to Newtonsoft.Json with Unity's rules:
// only fields are written and read (public instance fields, and private/protected ones marked
// [SerializeField]; not properties), not [NonSerialized], static, readonly or UnityEngine.Object fields,
// by their exact (case-sensitive) field names, with no JSON.NET attributes or converters applied; lists and
// arrays are replaced, not appended to, by FromJsonOverwrite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            Culture = CultureInfo.InvariantCulture,
            FloatParseHandling = FloatParseHandling.Double,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Converters = new List<JsonConverter>()
        };

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            var serializer = JsonSerializer.Create(s_Settings);
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            using (var json = new JsonTextWriter(writer))
            {
                json.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                json.Indentation = 4;
                serializer.Serialize(json, obj);
                json.Flush();
                return writer.ToString();
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            var token = JToken.Parse(json);
            if (!(token is JObject))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            Prune(token, objectToOverwrite.GetType());
            using (var reader = token.CreateReader())
            {
                JsonSerializer.Create(s_Settings).Populate(reader, objectToOverwrite);
            }
        }

        /// <summary>
        /// Removes the JSON properties that match no serialized field exactly, so that Newtonsoft's
        /// case-insensitive fallback can't fill a field from a differently cased key (Unity matches exactly).
        /// </summary>
        private static void Prune(JToken token, Type type)
        {
            if (token == null || type == null)
            {
                return;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
            }
            if (token is JArray array)
            {
                Type elementType = null;
                if (type.IsArray)
                {
                    elementType = type.GetElementType();
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    elementType = type.GetGenericArguments()[0];
                }
                if (elementType != null)
                {
                    foreach (var item in array)
                    {
                        Prune(item, elementType);
                    }
                }
                return;
            }
            var obj = token as JObject;
            if (obj == null || type.IsPrimitive || type == typeof(string) || type == typeof(object)
                || typeof(System.Collections.IDictionary).IsAssignableFrom(type)
                || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                return;
            }
            var fields = new Dictionary<string, FieldInfo>(StringComparer.Ordinal);
            foreach (var member in UnityContractResolver.SerializedFields(type))
            {
                fields[UnityContractResolver.SerializedName(member)] = (FieldInfo)member;
            }
            foreach (var property in new List<JProperty>(obj.Properties()))
            {
                if (fields.TryGetValue(property.Name, out var field))
                {
                    Prune(property.Value, field.FieldType);
                }
                else
                {
                    property.Remove();
                }
            }
        }

        /// <summary>Unity's serialization rules expressed as a Newtonsoft contract resolver.</summary>
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType);
            }

            /// <summary>The fields Unity serializes, base class fields first.</summary>
            internal static List<MemberInfo> SerializedFields(Type objectType)
            {
                var members = new List<MemberInfo>();
                var seen = new HashSet<string>();
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object)
                    && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                    && t != typeof(Component); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                foreach (var type in chain)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(field) && seen.Add(SerializedName(field)))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                // Unity ignores [JsonConverter] on types, too: serialize field by field.
                contract.Converter = null;
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = SerializedName(member);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                property.Converter = null;
                property.ItemConverter = null;
                property.NullValueHandling = NullValueHandling.Include;
                property.DefaultValueHandling = DefaultValueHandling.Include;
                return property;
            }

            private static bool IsSerialized(FieldInfo field)
            {
                if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    return false;
                }
                if (field.Name.Contains("<"))
                {
                    // compiler-generated backing field of an auto-property
                    return false;
                }
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true) && EngineFieldName(field) == null)
                {
                    return false;
                }
                // The field's type gets no [Serializable] check and dictionaries are not excluded,
                // so this stub writes and reads dictionary fields, nested lists and custom classes
                // or structs without [Serializable]. Unity's JsonUtility skips all of these.
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) || IsUnityObjectType(field.FieldType))
                {
                    return false;
                }
                return true;
            }

            /// <summary>The JSON name: the field name, or the name an engine value type (Rect, Bounds…) gives its private field.</summary>
            internal static string SerializedName(MemberInfo member)
            {
                return (member as FieldInfo != null ? EngineFieldName((FieldInfo)member) : null) ?? member.Name;
            }

            /// <summary>Engine value types of this stand-in assembly name their private fields with [JsonProperty].</summary>
            private static string EngineFieldName(FieldInfo field)
            {
                if (field.DeclaringType == null || field.DeclaringType.Assembly != typeof(Object).Assembly || !field.DeclaringType.IsValueType)
                {
                    return null;
                }
                var attribute = field.GetCustomAttribute<JsonPropertyAttribute>();
                return attribute != null ? (attribute.PropertyName ?? field.Name) : null;
            }

            private static bool IsUnityObjectType(Type type)
            {
                if (typeof(Object).IsAssignableFrom(type))
                {
                    return true;
                }
                if (type.IsArray)
                {
                    return IsUnityObjectType(type.GetElementType());
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return IsUnityObjectType(type.GetGenericArguments()[0]);
                }
                return false;
            }
        }
    }
}
