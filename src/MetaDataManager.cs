/*
 * Parses comma-separated key:value pairs into a dictionary, returning null for null or empty
 * input.
 */
using System;
using System.Collections.Generic;

public class MetaDataManager
{
    public static IDictionary<string, string> StringToMetaData(string metaDataStr)
    {
        if (string.IsNullOrEmpty(metaDataStr))
        {
            return null;
        }

        var properties = metaDataStr.Split(',');
        if (properties.Length == 0)
        {
            return null;
        }

        IDictionary<string, string> result = new Dictionary<string, string>();

        foreach (var property in properties)
        {
            // A pair without exactly one colon, such as "a:b:c" or "a", is skipped. A repeated key
            // keeps its last value, and newlines are stripped from keys only.
            var keyValuePair = property.Split(':');
            if (keyValuePair.Length != 2)
            {
                continue;
            }

            result[keyValuePair[0].Replace(Environment.NewLine, string.Empty)] = keyValuePair[1];
        }

        return result;
    }
}
