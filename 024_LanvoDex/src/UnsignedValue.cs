/*
 * Wraps a single unsigned integer property, formats it through a fixed format string, and exposes
 * it as a one-item value list.
 */
using LanvoDex.Actions;

internal class UnsignedValue : PropertyBase2, IPropertyValue
{
	private uint rawValue;

	public uint RawValue()
	{
		return rawValue;
	}

	public void SetRawValue(uint value)
	{
		rawValue = value;
	}

	internal UnsignedValue()
	{
	}

	internal UnsignedValue(uint val)
	{
		rawValue = val;
	}

	public string FormatValue()
	{
		int num = 16;
		return string.Format(PdfNamedAction.b("?¨\u0080ٻ\u00155箶-", num), rawValue);
	}

	/// <summary>
	/// Always returns exactly one entry, whose value is the FormatValue text.
	/// </summary>
	public ActionInfo[] GetValueEntries()
	{
		int num = 17;
		return new ActionInfo[1]
		{
			new ActionInfo(PdfNamedAction.b("\u001f­Ê4\u0090àH3½,\u008c", num), FormatValue())
		};
	}

	public ActionEntry[] GetNoPropertyEntries()
	{
		return new ActionEntry[0];
	}
}
