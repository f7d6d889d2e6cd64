/*
 * Describes one code page: its number, name, web name, provider and flags, plus a cached
 * System.Text.Encoding. Static lookups find instances in the CodePageCatalog.bmm tables, bnv keyed
 * by number and bnx keyed by name, and a name such as "cp1252" falls back to the numeric lookup.
 * The Encoding is built on the first TryGetEncoding call and reused afterwards; a failed build
 * clears loadable so later calls fail at once without retrying. The throwing Get methods wrap the
 * Try methods, except GetByName, which falls back to UTF-8.
 */
using System;
using System.Text;

class CodePageInfo
{
    bool loadable;
    int codePage;
    Charset2 provider;
    string webName;
    bool readOnly;
    Encoding encoding;
    string name;
    bool locked;

    /// <summary>
    /// A new instance starts loadable, with no provider, not read-only and not locked; webName
    /// stays null until SetWebName.
    /// </summary>
    internal CodePageInfo(int codePage, string name)
    {
        this.codePage = codePage;
		this.name = name;
		provider = null;
        readOnly = false;
        loadable = true;
    }

	internal bool HasEncoding()
	{
		Encoding encoding;
		// Called for its side effect of attempting the lazy load; the Encoding itself is
		// discarded.
		return TryGetEncoding(out encoding);
	}

    public static CodePageInfo GetByCodePage(int codePage)
    {
        CodePageInfo result;
        if (!TryGetByCodePage(codePage, out result))
            throw new UnknownCodePageException(codePage);
        return result;
    }

    public static
	CodePageInfo GetByName(string name)
	{
		CodePageInfo info;

		// Unknown or null names resolve to UTF-8 (65001) instead of throwing; Utf8 still throws
		// UnknownCodePageException if 65001 is absent from the catalog.
		if (!TryGetByName(name, out info))
			return Utf8;
		return info;
	}

	// Converts the current instance into its System.Text.Encoding equivalent.
	public
	Encoding GetEncoding()
	{
		Encoding result;

		if (!TryGetEncoding(out result))
			throw new CodePageLoadException(codePage, name);
		return result;
	}

    public static
	Encoding GetEncoding(int codePage)
	{
		// Throws UnknownCodePageException for a number not in the catalog, and
		// CodePageLoadException when the entry exists but no Encoding can be built.
		return GetByCodePage(codePage).GetEncoding();
	}

    public static
	Encoding GetEncoding(string name)
	{
		return GetByName(name).GetEncoding();
	}

    internal void SetProvider(Charset2 provider)
    {
        this.provider = provider;
    }

	internal void SetName(string name)
	{
		this.name = name;
	}

	internal void SetWebName(string webName)
	{
		this.webName = webName;
	}

	internal void SetReadOnly(bool readOnly)
	{
		this.readOnly = readOnly;
	}

	internal void Freeze()
	{
		// Only IsLocked reads this flag; the Set methods in this class do not check it.
		locked = true;
	}

    public static bool TryGetByCodePage(int codePage, out CodePageInfo info)
    {
        return CodePageCatalog.bmm.bnv.TryGetValue(codePage, out info);
    }

	public static bool TryGetByName(string charsetName, out CodePageInfo info)
	{
		if (charsetName == null)
		{
            info = null;
            return false;
        }
        if (CodePageCatalog.bmm.bnx.TryGetValue(charsetName, out info))
            return true;
        // Parses the digits after "cp": "CP1252" gives 1252 and a numeric lookup. Any non-digit
        // fails, a value reaching 65536 stops the loop early so the int cannot overflow, and "cp"
        // or "cp0" give 0 and fail.
        if (charsetName.StartsWith("cp", StringComparison.OrdinalIgnoreCase))
        {
            int name = 0;
            for (int i = 2; i < charsetName.Length; i++)
            {
                if (charsetName[i] < '0' || charsetName[i] > '9')
                    return false;

                name = name * 10 + (charsetName[i] - '0');

                if (name >= 65536)
                    return false;
            }

            if (name != 0)
                return TryGetByCodePage(name, out info);
        }
        return false;
	}

	//Converts the current instance into its native .NET framework System.Text.Encoding equivalent.
	//If the encoding could not be found the Return value is false,otherwise is true.
	public bool TryGetEncoding(out Encoding result)
	{
	    // A cached Encoding is returned directly, and once loadable is false no further attempt is
	    // made.
	    if (encoding == null && loadable)
        {

            try
            {
                switch (codePage)
                {
                    // 28599 and 28591 are wrapped in ProxyEncoding rather than taken from
                    // Encoding.GetEncoding.
                    case 28599:
                        encoding = new ProxyEncoding(codePage);
                        break;

                    case 28591:
                        encoding = new ProxyEncoding(codePage);
                        break;

                    case 20127:
                        // US-ASCII gets SubstituteEncoderFallback for encoding and the standard
                        // replacement fallback for decoding.
                        encoding = Encoding.GetEncoding(codePage, new SubstituteEncoderFallback(), DecoderFallback.ReplacementFallback);
                        break;

                    default:
                        encoding = Encoding.GetEncoding(codePage);
                        break;
                }
            }
            catch (ArgumentException)
            {
                encoding = null;
            }
            catch (NotSupportedException)
            {
                encoding = null;
            }

            if (encoding == null)
                loadable = false;
        }

        result = encoding;
        return (result != null);
	}

	//Return an instance of an System.Text.Encoding class to the numeric identifier.
	public static bool TryGetEncoding(int codePage, out Encoding result)
	{
        CodePageInfo info;

        if (TryGetByCodePage(codePage, out info))
            return info.TryGetEncoding(out result);

        result = null;
        return false;
	}

    //Return an instance of an System.Text.Encoding class to the given name.
    public static bool TryGetEncoding(string name, out Encoding result)
    {
        CodePageInfo info;

        if (TryGetByName(name, out info))
            return info.TryGetEncoding(out result);

        result = null;
        return false;
    }

	//Gets the US-ASCII character encoding.
	public static CodePageInfo Ascii
	{
		get
		{
			return GetByCodePage(20127);
		}
	}

	//Gets the specified code page's identifier.
	public int CodePage
	{
		get
		{
			return codePage;
		}
	}

	//Gets the Charset2 instance for this encoding
	public Charset2 Provider
	{
		get
		{
			return provider;
		}
	}

	public static CodePageInfo Default
	{
		get
		{
			// Default, Ansi and Oem each delegate to a member of Charset2.DefaultCharset:
			// FallbackMapping, Encoder and Decoder.
			return Charset2.DefaultCharset.FallbackMapping;
		}
	}

	public static CodePageInfo Ansi
	{
		get { return Charset2.DefaultCharset.Encoder; }
	}

	public static CodePageInfo Oem
	{
		get { return Charset2.DefaultCharset.Decoder; }
	}

	public string WebName
	{
		get
		{
			return webName;
		}
	}

	public bool IsLoaded
	{
		get
		{
            // Reading this property can trigger the load through HasEncoding; it is false without
            // an attempt once loading has failed.
            return loadable && (encoding != null || HasEncoding());
		}
	}

    public bool IsReadOnly
    {
        get { return readOnly; }
    }

    public bool IsLocked
    {
        get { return locked; }
    }

	// 返回编码的名称。
	public string Name
	{
		get
		{
			return name;
		}
	}

	public static
	CodePageInfo Unicode
	{
		get
		{
			return GetByCodePage(1200);
		}
	}

	public static CodePageInfo Utf8
	{
		get
		{
			return GetByCodePage(65001);
		}
	}
}
