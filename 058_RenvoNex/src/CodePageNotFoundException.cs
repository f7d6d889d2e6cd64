// Written from its callers (CodePageLookup throws it for a code page it cannot map; EncodingNotFoundException, the
// "charset not installed" case, derives from it with the constructors below): an invalid or unknown code page or charset
// name, in the form of its twin CultureException (the invalid culture of the same lookups).
using System;
using System.Runtime.Serialization;

internal class CodePageNotFoundException : Exception
{
	private string charsetName;

	private int codePage;

	public CodePageNotFoundException(int codePage)
		: base(string.Concat("Invalid CodePage: ", codePage))
	{
		this.codePage = codePage;
	}

	public CodePageNotFoundException(string charsetName)
		: base(string.Concat("Invalid CharsetName: ", charsetName))
	{
		this.charsetName = charsetName;
	}

	public CodePageNotFoundException(int codePage, string message)
		: base(message)
	{
		this.codePage = codePage;
	}

	protected CodePageNotFoundException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	internal CodePageNotFoundException(string charsetName, int codePage, string message)
		: base(message)
	{
		this.charsetName = charsetName;
		this.codePage = codePage;
	}

	public CodePageNotFoundException(string charsetName, string message)
		: base(message)
	{
		this.charsetName = charsetName;
	}

	public CodePageNotFoundException(int codePage, string message, Exception innerException)
		: base(message, innerException)
	{
		this.codePage = codePage;
	}

	public CodePageNotFoundException(string charsetName, string message, Exception innerException)
		: base(message, innerException)
	{
		this.charsetName = charsetName;
	}
}
