/*
 * Turns objects into Base64 text of their UTF-8 JSON and back, for storing class instances as
 * Redis string values. StringToObject reverses ObjectToString when given the target type.
 */
using System;
using System.Text;
using Newtonsoft.Json;
namespace Cyvatra.Libraries.CSharp.Db.Redis.Implementations.Tools;

internal static class Converter
{
    internal static string ObjectToString(object instance)
    {
        byte[] byteArray = ToBytes(instance);
        // Example: an object whose only property is Id = 1 serializes to {"Id":1}, whose UTF-8
        // bytes encode to eyJJZCI6MX0=.
        return Convert.ToBase64String(byteArray);
    }

    private static byte[] ToBytes(object? obj)
    {
        if (obj == null)
        {
            return null;
        }

        string json = JsonConvert.SerializeObject(obj);
        return Encoding.UTF8.GetBytes(json);
    }

    internal static object StringToObject(string value, Type type)
    {
        // Text that isn't valid Base64 makes FromBase64String throw a FormatException before any
        // JSON is parsed.
        byte[] byteArray = Convert.FromBase64String(value);
        return ToObject(byteArray, type);
    }
    private static object? ToObject(byte[] byteArray, Type type)
    {
        if (byteArray == null)
        {
            return null;
        }

        string json = Encoding.UTF8.GetString(byteArray);
        return JsonConvert.DeserializeObject(json, type);
    }
}
