/*
 * Static helpers that resolve a file path, pull a number or string out of a PDF object that may be
 * a direct value or a reference, and decode #-escaped names, with no shared state.
 */
using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Static class with helpers for names, file paths and referenced objects.
/// </summary>
internal class NameUtil
{
    private const int EscapeWidth = 4;

    // prevent instantiation
    private NameUtil()
    {
    }

    /// <summary>
    /// Resolves a relative path against the current directory and throws FileNotFoundException
    /// unless the file exists.
    /// </summary>
    public static string ResolveFilePath(string path)
    {
        if (path == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
        string fullPath = Path.GetFullPath(path);
        if (!File.Exists(fullPath))
            throw new FileNotFoundException(PdfNamedAction.DecryptString("", 3));
        return fullPath;
    }

    /// <summary>
    /// A direct PdfNumber is returned as is. A reference yields its target, or null if the target
    /// is not a number. Any other type gives a new PdfNumber(0).
    /// </summary>
    public static PdfNumber ToNode(PdfObject obj)
    {
        PdfNumber result = new PdfNumber(0);
        if (obj is PdfNumber)
        {
            result = obj as PdfNumber;
        }
        else if (obj is PdfReferenceHolder)
        {
            result = (obj as PdfReferenceHolder).GetObject() as PdfNumber;
        }
        return result;
    }

    /// <summary>
    /// Each #XX hex escape below 0x80 becomes its char and higher escapes stay as written, so
    /// "A#20B" becomes "A B" while "#E9" is kept. A '#' without two hex digits after it throws.
    /// </summary>
    public static string DecodeName(string name)
    {
        if (name == null)
            return name;
        if (!name.Contains(PdfNamedAction.DecryptString("", 16)))
            return name;
        string result = "";
        int index = 0;
        while (index < name.Length)
        {
            // Convert pdf encoding
            if (name[index] == '#')
            {
                byte code = System.Convert.ToByte(name.Substring(index + 1, 2), 16);
                if (code <= 127)
                {
                    result = string.Concat(result, (char)code);
                }
                else
                {
                    result += name.Substring(index, 3);
                }
                index += 3;
            }
            else
            {
                result = string.Concat(result, name[index]);
                index++;
            }
        }
        return result;
    }

    /// <summary>
    /// Works like ToNode for strings: an empty PdfString by default, or null for a reference to a
    /// non-string.
    /// </summary>
    public static PdfString ToTextNode(PdfObject obj)
    {
        PdfString result = new PdfString(string.Empty);
        if (obj is PdfString)
        {
            result = obj as PdfString;
        }
        else if (obj is PdfReferenceHolder)
        {
            result = (obj as PdfReferenceHolder).GetObject() as PdfString;
        }
        return result;
    }
}
