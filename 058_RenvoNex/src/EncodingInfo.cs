/*
 * Pairs a text encoding with a source flag, either resolving the Encoding from a charset name or
 * deriving the name from an Encoding's code page. It also caches a shared default encoding,
 * falling back to UTF-8 when the system default cannot be resolved.
 */
using System.Text;

internal struct EncodingInfo
{
    private static Encoding defaultEncoding;

    internal static readonly EncodingInfo Empty;

    internal static readonly EncodingInfo Invalid;

    private AccessFlags2 source;

    private Encoding encoding;

    private string encodingName;

    static EncodingInfo()
    {
        Empty = default(EncodingInfo);
        // Invalid differs from Empty only in its source value, since a null name leaves both name
        // and encoding null.
        Invalid = new EncodingInfo((AccessFlags2)65535);
    }

    internal EncodingInfo(AccessFlags2 source)
        : this(source, (string)null)
    {
    }

    internal EncodingInfo(AccessFlags2 source, Encoding encoding)
    {
        this.source = source;
        encodingName = ((encoding != null) ? CodePageLookup.GetByCodePage(encoding.CodePage).Name : null);
        this.encoding = encoding;
    }

    internal EncodingInfo(AccessFlags2 source, string name)
    {
        this.source = source;
        encodingName = name;
        // An unresolvable name is still kept, so EncodingName can be non-null while TextEncoding
        // returns null.
        if (name == null || !CharsetResolver.TryGetEncoding(name, out encoding))
        {
            encoding = null;
        }
    }

    internal static Encoding DefaultEncoding()
    {
        if (defaultEncoding != null)
        {
            return defaultEncoding;
        }
        Encoding resolved;
        if (!CodePageLookup.SystemDefault.TryGetEncoding(out resolved))
        {
            resolved = Encoding.UTF8;
        }
        // Caching means the system default is looked up once and reused on later calls.
        defaultEncoding = resolved;
        return defaultEncoding;
    }

    internal AccessFlags2 Source()
    {
        return source;
    }

    internal string EncodingName()
    {
        return encodingName;
    }

    internal Encoding TextEncoding()
    {
        return encoding;
    }
}
