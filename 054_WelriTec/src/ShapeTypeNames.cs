/*
 * Maps preset shape types to text lines loaded from an embedded resource, then builds, caches and
 * hands out RtfListTable objects made from those lines. LoadShapeTable base64-decodes the resource
 * as ASCII and numbers its lines. GetShapeTypeName looks a type up in that table, and
 * GetCachedValue builds a shape only when the cache has no entry for its type.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

/// <summary>
/// Provides utilities to retrieve Official Preset Shapes.
/// </summary>
/// <remarks>
/// Used to retrieve Official Preset Shapes from a packed string.
/// </remarks>
internal partial class ShapeTypeNames
{
    private static volatile Hashtable s_shapeTable;
    private static readonly object s_shapeTableLock = new object();
    private static readonly Hashtable s_shapeCache = new Hashtable();
    private static readonly object s_shapeCacheLock = new object();

    private ShapeTypeNames()
    { }

    #region Retrieval

    internal static string GetShapeTypeName(WelriTec.Fields.Shape.ShapeType shapeType)
    {
        return GetShapeTable()[shapeType] as string;
    }

    internal static RtfListTable GetCachedValue(WelriTec.Fields.Shape.ShapeType shapeType)
    {
        RtfListTable shape;

        lock (s_shapeCacheLock)
        {
            shape = (RtfListTable)s_shapeCache[shapeType];
        }

        if (shape != null)
            return shape;

        // The null placeholder stays in place if there is no data or ShapeFactory.Create throws,
        // and ContainsKey then returns null without retrying. Building runs inside the lock, so
        // other callers wait.
        lock (s_shapeCacheLock)
        {
            if (s_shapeCache.ContainsKey(shapeType))
                shape = (RtfListTable)s_shapeCache[shapeType];
            else
            {
                s_shapeCache[shapeType] = null;
                string shapeData = GetShapeTypeName(shapeType);
                if (StringUtil.IsNotNullOrEmpty(shapeData))
                {
                    IShapeContext context = new ShapeImporter(shapeData);
                    shape = ShapeFactory.Create(context);
                    s_shapeCache[shapeType] = shape;
                }
            }
        }

        return shape;
    }

    #endregion

    public static string DecodeBase64(string s)
    {
        byte[] bytes = Convert.FromBase64String(s);
        // ASCII decoding turns any byte above 127 into '?'.
        string original = System.Text.ASCIIEncoding.ASCII.GetString(bytes);

        return original;
    }

    private static Hashtable LoadShapeTable()
    {
        Hashtable hashtable;
        using (Stream stream = ResourceStreams.GetStream("WelriTec.Documents.ShapePreset.shapes"))
        {
            string base64String = string.Empty;
            using (StreamReader text = new StreamReader(stream))
            {
                base64String = DecodeBase64("Base64-" + text.ReadToEnd());
            }

            using (TextReader shapes = new StringReader(base64String))
            {
                hashtable = new Hashtable(220);
                // Lines map to consecutive shape type values starting at -2: the first line is -2
                // and the third is 0. The rising counter keeps Add from meeting a duplicate key.
                int iTyp = -2;

                string line;
                while ((line = shapes.ReadLine()) != null)
                {
                    hashtable.Add((WelriTec.Fields.Shape.ShapeType)iTyp, line);
                    iTyp++;
                }
            }
        }

        return hashtable;
    }
}
