using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
#pragma warning disable 1591

/// <summary>
/// Maps each ShapeType to a shape name read from an embedded resource, and builds and caches one
/// ShapeInfo per type on first request; it has only static members.
/// </summary>
internal class ShapeInfoProvider
{
    /// <summary>
    /// Volatile so the double-checked null test in ShapeNames sees a fully loaded dictionary
    /// published by another thread.
    /// </summary>
    private static volatile IDictionary shapeNames;
    private static readonly object shapeNamesLock = new object();
    private static readonly Dictionary<ShapeType, ShapeInfo> shapeInfoCache = new Dictionary<ShapeType, ShapeInfo>();
    private static readonly object shapeInfoLock = new object();

    private ShapeInfoProvider() { }

    private static IDictionary ShapeNames
    {
        get
        {
            if (shapeNames == null)
            {
                lock (shapeNamesLock)
                {
                    // Re-checked under the lock so that only one thread runs LoadShapeNames.
                    if (shapeNames == null)
                    {
                        shapeNames = LoadShapeNames();
                    }
                }
            }
            return shapeNames;
        }
    }

    internal static string GetShapeName(ShapeType shapeType)
    {
        // The non-generic indexer yields null for a type with no line, so such types get a null
        // name.
        return (string)ShapeNames[shapeType];
    }

    internal static ShapeInfo GetShapeInfo(ShapeType shapeType)
    {
        ShapeInfo shapeInfo = null;

        lock (shapeInfoLock)
        {
            if (shapeInfoCache.ContainsKey(shapeType))
                shapeInfo = shapeInfoCache[shapeType];
        }

        // A cached null also falls through here, and the second lock then returns that null.
        if (shapeInfo != null)
            return shapeInfo;

        lock (shapeInfoLock)
        {
            if (shapeInfoCache.ContainsKey(shapeType))
                return shapeInfoCache[shapeType];
            // A null placeholder goes in before building, so a missing name, or an exception from
            // CreateShapeInfo, leaves null cached and later calls return null without retrying.
            shapeInfoCache[shapeType] = null;
            string shapeName = GetShapeName(shapeType);
            if (CommonHelper.IsNotNullOrEmpty(shapeName))
            {
                shapeInfo = ShapeFactory.CreateShapeInfo(new ShapeSource(shapeName));
                shapeInfoCache[shapeType] = shapeInfo;
            }
        }
        return shapeInfo;
    }

    public static string DecodeBase64(string text)
    {
        byte[] bytes = Convert.FromBase64String(text);
        // Throws FormatException on invalid Base64 input; bytes above 127 decode to '?'.
        return Encoding.ASCII.GetString(bytes);
    }

    private static IDictionary LoadShapeNames()
    {
        using (Stream stream = CultureHelper.OpenEmbeddedResource(DecodeBase64("QWN0aXZlTWVzaFNoYXBlLnR4dA==")))
        {
            string content = string.Empty;
            using (StreamReader reader = new StreamReader(stream))
                content = DecodeBase64(DecodeBase64("h+u6w4HqjYTTj0+wiInmquf4tpXT60CBkUm4sSOI9UrOVKiIST/HUtvY8rDdqAfU") + reader.ReadToEnd());
            using (TextReader lines = new StringReader(content))
            {
                string line;
                Dictionary<ShapeType, string> names = new Dictionary<ShapeType, string>();
                // Line order sets the type: the first line maps to -2, the second to -1, the third
                // to 0, and so on.
                int shapeIndex = -2;
                while ((line = lines.ReadLine()) != null)
                {
                    names.Add((ShapeType)shapeIndex, line);
                    shapeIndex++;
                }
                return names;
            }
        }
    }
}
