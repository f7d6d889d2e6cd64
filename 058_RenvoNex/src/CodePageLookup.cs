/*
 * Describes one code page and loads its .NET Encoding on first use, then keeps it. Static lookups
 * find an entry by code page number or by name in EncodingRegistry tables. A name not in the table
 * but written as "cp" plus digits falls back to a lookup by number. The Get methods throw where
 * the Try methods return false, except GetByName, which falls back to the UTF-8 entry. The
 * registry fills in the provider, names and flags through the internal setters.
 */
using System;
using System.Text;

internal class CodePageLookup
{
	/// <summary>
	/// Starts true and is cleared after the first failed load, so TryGetEncoding never tries that
	/// code page again.
	/// </summary>
	private bool canLoad;

	private int codePage;

	private EncodingProvider provider;

	private string displayName;

	private bool isBrowserDisplay;

	/// <summary>
	/// Holds the loaded Encoding; it stays null until TryGetEncoding succeeds.
	/// </summary>
	private Encoding encoding;

	private string name;

	/// <summary>
	/// Set only by MarkRegistered and never cleared in this class.
	/// </summary>
	private bool isRegistered;

	internal CodePageLookup(int codePage, string name)
	{
		this.codePage = codePage;
		this.name = name;
		provider = null;
		isBrowserDisplay = false;
		canLoad = true;
	}

	internal bool TryLoadEncoding()
	{
		Encoding result;
		return TryGetEncoding(out result);
	}

	public static CodePageLookup GetByCodePage(int codePage)
	{
		CodePageLookup lookup;
		if (!TryGetByCodePage(codePage, out lookup))
		{
			throw new CodePageNotFoundException(codePage);
		}
		return lookup;
	}

	public static CodePageLookup GetByName(string name)
	{
		CodePageLookup lookup;
		if (TryGetByName(name, out lookup))
		{
			return lookup;
		}
		// A null or unknown name gives the UTF-8 entry instead of an error, so GetEncodingByName
		// only throws if code page 65001 is missing or cannot load.
		return Utf8;
	}

	public Encoding GetEncoding()
	{
		Encoding result;
		if (!TryGetEncoding(out result))
		{
			throw new EncodingNotFoundException(codePage, name);
		}
		return result;
	}

	public static Encoding GetEncodingByCodePage(int codePage)
	{
		return GetByCodePage(codePage).GetEncoding();
	}

	public static Encoding GetEncodingByName(string name)
	{
		return GetByName(name).GetEncoding();
	}

	internal void SetProvider(EncodingProvider provider)
	{
		this.provider = provider;
	}

	internal void SetName(string name)
	{
		this.name = name;
	}

	internal void SetDisplayName(string displayName)
	{
		this.displayName = displayName;
	}

	internal void SetBrowserDisplay(bool isBrowserDisplay)
	{
		this.isBrowserDisplay = isBrowserDisplay;
	}

	internal void MarkRegistered()
	{
		isRegistered = true;
	}

	public static bool TryGetByCodePage(int codePage, out CodePageLookup lookup)
	{
		// Looks up by exact number only; there is no fallback, so an unregistered page returns
		// false with a null lookup.
		return EncodingRegistry.cdz.cfi.TryGetValue(codePage, out lookup);
	}

	public static bool TryGetByName(string name, out CodePageLookup lookup)
	{
		if (name == null)
		{
			lookup = null;
			return false;
		}
		// Registered names are tried first; the "cp" number form is only a fallback for names
		// missing from that table.
		if (EncodingRegistry.cdz.cfk.TryGetValue(name, out lookup))
		{
			return true;
		}
		if (!name.StartsWith("cp", StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}
		// Any non-digit after "cp" fails. For example, "cp1252" gives 1, 12, 125, 1252 and then
		// looks up code page 1252.
		int number = 0;
		for (int i = 2; i < name.Length; i++)
		{
			if (name[i] < '0' || name[i] > '9')
			{
				return false;
			}
			number = number * 10 + (name[i] - 48);
			// Stops before the running number can overflow. For example, "cp70000" reaches 70000
			// at its fifth digit and fails.
			if (number >= 65536)
			{
				return false;
			}
		}
		// "cp" alone or "cp0" gives zero and is rejected.
		if (number == 0)
		{
			return false;
		}
		return TryGetByCodePage(number, out lookup);
	}

	public bool TryGetEncoding(out Encoding result)
	{
		// Loads only once. After a failure, canLoad is false and the cached null is returned
		// without another attempt.
		if (encoding == null && canLoad)
		{
			try
			{
				if (codePage == 20127)
				{
					// Code page 20127, which the Ascii property also uses, is built with
					// CustomEncoderFallback for encoding and the replacement fallback for
					// decoding.
					encoding = Encoding.GetEncoding(codePage, new CustomEncoderFallback(), DecoderFallback.ReplacementFallback);
				}
				else if (codePage == 28591 || codePage == 28599)
				{
					encoding = Encoding.GetEncoding(codePage);
				}
				else
				{
					encoding = Encoding.GetEncoding(codePage);
				}
			}
			catch (ArgumentException)
			{
				// An unknown or unsupported code page leaves encoding null, and the check below
				// then turns off later attempts.
				encoding = null;
			}
			catch (NotSupportedException)
			{
				encoding = null;
			}
			if (encoding == null)
			{
				canLoad = false;
			}
		}
		result = encoding;
		return result != null;
	}

	public static bool TryGetEncodingByCodePage(int codePage, out Encoding result)
	{
		CodePageLookup lookup;
		if (!TryGetByCodePage(codePage, out lookup))
		{
			result = null;
			return false;
		}
		return lookup.TryGetEncoding(out result);
	}

	public static bool TryGetEncodingByName(string name, out Encoding result)
	{
		CodePageLookup lookup;
		if (!TryGetByName(name, out lookup))
		{
			result = null;
			return false;
		}
		return lookup.TryGetEncoding(out result);
	}

	public static CodePageLookup Ascii
	{
		get { return GetByCodePage(20127); }
	}

	public int CodePage
	{
		get { return codePage; }
	}

	public EncodingProvider Provider
	{
		get { return provider; }
	}

	public static CodePageLookup SystemDefault
	{
		get { return EncodingProvider.DefaultCharset.Codec; }
	}

	public static CodePageLookup Current
	{
		get { return EncodingProvider.DefaultCharset.HeaderCodec; }
	}

	public static CodePageLookup Oem
	{
		get { return EncodingProvider.DefaultCharset.BodyCodec; }
	}

	public string DisplayName
	{
		get { return displayName; }
	}

	/// <summary>
	/// Answers from the flags when it can. It loads only when nothing has been tried yet, which
	/// fills the cache as a side effect.
	/// </summary>
	public bool CanUseEncoding()
	{
		if (!canLoad)
		{
			return false;
		}
		if (encoding != null)
		{
			return true;
		}
		return TryLoadEncoding();
	}

	public bool IsBrowserDisplay
	{
		get { return isBrowserDisplay; }
	}

	public bool IsRegistered
	{
		get { return isRegistered; }
	}

	public string Name
	{
		get { return name; }
	}

	public static CodePageLookup Unicode
	{
		get { return GetByCodePage(1200); }
	}

	public static CodePageLookup Utf8
	{
		get { return GetByCodePage(65001); }
	}
}
