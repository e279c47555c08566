/*
 * Wraps Newtonsoft.Json with fixed settings: indented output and TypeNameHandling.Auto, which
 * writes a $type entry whenever a value's runtime type differs from its declared type. Reading
 * honours those entries but resolves them only through KnownTypesBinder, which throws for any type
 * outside its allowed set.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// simple public interface to newtonsoft to insultate from namespace changes etc
/// </summary>
public static class JsonWrapper
{
    private static readonly KnownTypesBinder s_knownTypesBinder = new KnownTypesBinder();

    public static T Deserialise<T>(string value)
    {
        var settings = new JsonSerializerSettings();
        settings.TypeNameHandling = TypeNameHandling.Auto;
        settings.Binder = s_knownTypesBinder;
        var t = JsonConvert.DeserializeObject<T>(value, settings);
        return t;
    }

    /// <summary>
    /// resolves type names only to the game's own types, primitives, strings and generic collections of those
    /// </summary>
    private sealed class KnownTypesBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            string fullName = string.IsNullOrEmpty(assemblyName) ? typeName : typeName + ", " + assemblyName;
            System.Type type = System.Type.GetType(fullName);
            if (type == null || !IsAllowed(type))
            {
                throw new JsonSerializationException("Type not allowed in json data: " + typeName);
            }

            return type;
        }

        /// <summary>
        /// Admits arrays of admitted types, primitives, enums, strings and every type in the
        /// assembly that holds JsonWrapper. It also admits types in System.Collections.Generic
        /// whose generic arguments are all admitted, and a non-generic type in that namespace
        /// passes as well.
        /// </summary>
        private static bool IsAllowed(System.Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Assembly == typeof(JsonWrapper).Assembly)
            {
                return true;
            }

            if (type.Namespace != "System.Collections.Generic")
            {
                return false;
            }

            if (type.IsGenericType)
            {
                foreach (System.Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// No binder is set when writing; the type names written here are the ones Deserialise later
    /// checks.
    /// </summary>
    public static string Serialise(object obj)
    {
        var settings = new JsonSerializerSettings();
        settings.TypeNameHandling = TypeNameHandling.Auto;
        return JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
    }

    public static string Serialise(Object obj)
    {
        var settings = new JsonSerializerSettings();
        settings.TypeNameHandling = TypeNameHandling.Auto;
        return JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
    }
}
