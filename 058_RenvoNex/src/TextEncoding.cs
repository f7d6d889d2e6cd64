/*
 * Holds an encoding kind with a charset name and, when one resolves, an Encoding object. Each
 * constructor derives the missing half through CodePageLookup: the name from an Encoding's code
 * page, or the Encoding from a name. DefaultEncoding looks up the system default once and caches
 * it.
 */
using System.Text;

internal struct TextEncoding
{
    /// <summary>
    /// Filled by the first DefaultEncoding call and returned on later calls.
    /// </summary>
    private static Encoding systemDefault;
    internal static readonly TextEncoding Empty;
    internal static readonly TextEncoding Unspecified;
    private EncodingKind kind;
    private Encoding encoding;
    private string charsetName;

    internal TextEncoding(EncodingKind encodingKind) : this(encodingKind, (string)null)
    {
    }

    internal TextEncoding(EncodingKind encodingKind, Encoding baseEncoding)
    {
        kind = encodingKind;
        // A null encoding leaves the name null as well.
        this.charsetName = baseEncoding != null ? CodePageLookup.GetByCodePage(baseEncoding.CodePage).Name : null;
        encoding = baseEncoding;
    }

    internal TextEncoding(EncodingKind encodingKind, string charset)
    {
        kind = encodingKind;
        charsetName = charset;

        // A null or unknown charset still keeps its name but leaves encoding null.
        if (charset == null || !CodePageLookup.TryGetEncodingByName(charset, out encoding))
        {
            encoding = null;
        }
    }

    internal static Encoding DefaultEncoding()
    {
        Encoding found;

        if (systemDefault != null)
        {
            return systemDefault;
        }

        if (CodePageLookup.SystemDefault.TryGetEncoding(out found))
        {
            systemDefault = found;
        }
        else
        {
            // UTF-8 is the fallback when the system default has no Encoding.
            systemDefault = System.Text.Encoding.UTF8;
        }

        return systemDefault;
    }

    internal EncodingKind Kind()
    {
        return kind;
    }

    internal string EncodingName()
    {
        return charsetName;
    }

    internal Encoding Encoding()
    {
        return encoding;
    }

    static TextEncoding()
    {
        // Empty keeps the default kind with null name and encoding; Unspecified differs only in
        // kind.
        Empty = default(TextEncoding);
        Unspecified = new TextEncoding(EncodingKind.Unspecified);
    }
}
