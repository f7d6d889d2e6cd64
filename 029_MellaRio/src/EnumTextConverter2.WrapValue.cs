/*
 * Builds a wrapped string around a number and resolves part paths against a base folder. The
 * static constructor sets two flags and four string fields once, when the type is first used.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Returns the number's decimal text with one fixed prefix and two fixed suffixes, each taken
    /// from RecordTableEnumerator.b.
    /// </summary>
    internal static string WrapValue(int value)
    {
        int key = 10;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(RecordTableEnumerator.b("", key));
        stringBuilder.Append(value);
        stringBuilder.Append(RecordTableEnumerator.b("", key));
        stringBuilder.Append(RecordTableEnumerator.b("", key));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// A path starting with a slash or backslash is returned as absolute. A name not starting with
    /// a dot is appended directly, so basePath should end with a separator. An empty relativePath
    /// throws on the first index.
    /// </summary>
    internal static string ResolveRelativePath(string basePath, string relativePath)
    {
        char first = relativePath[0];
        if (first == '/' || first == '\\')
        {
            return relativePath;
        }

        if (first != '.')
        {
            return basePath + relativePath;
        }

        int levels = 0;
        int index = 0;
        // Counts leading ../ or ..\ segments. The strict < test means a segment only counts if at
        // least one more character follows it.
        while (index + 3 < relativePath.Length
            && relativePath[index] == '.'
            && relativePath[index + 1] == '.'
            && (relativePath[index + 2] == '/' || relativePath[index + 2] == '\\'))
        {
            index += 3;
            levels++;
        }

        // Walks basePath backwards and consumes one separator per level, plus one for the folder
        // itself. For example, base "a/b/c/" with "../x.png" gives levels 1: the '/' at 5 brings
        // it to 0, the '/' at 3 to -1, and the result is "a/b/" + "x.png".
        for (int position = basePath.Length - 1; position >= 0; position--)
        {
            if (basePath[position] == '/' || basePath[position] == '\\')
            {
                levels--;
                if (levels < 0)
                {
                    return basePath.Substring(0, position + 1) + relativePath.Substring(index);
                }
            }
        }

        // If basePath has too few separators for the levels asked, the relative path is returned
        // unchanged, still with its ../ segments.
        return relativePath;
    }

    static EnumTextConverter2()
    {
        int key = 17;
        IsFirstRun = true;
        IsLegacyMode = true;
        akpl = RecordTableEnumerator.b("", key);
        ResolvedSuffix = RecordTableEnumerator.b("", key);
        LeadingText = RecordTableEnumerator.b("", key);
        akpo = RecordTableEnumerator.b("", key);
    }
}
