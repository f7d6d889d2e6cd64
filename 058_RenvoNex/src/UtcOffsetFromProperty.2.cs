/*
 * Stores the TZOFFSETFROM calendar property as a UtcOffset. Constructors taking text hand it to
 * Parse, which replaces the offset with a new UtcOffset; the others store the given offset, or
 * leave it unset. Serialize writes the offset's text, or an empty string when no offset is set.
 */
using System.Security.Cryptography.X509Certificates;

class UtcOffsetFromProperty : CalendarProperty2
{
	private UtcOffset _offset;

	public virtual UtcOffset Offset
	{
		get { return _offset; }
		set { _offset = value; }
	}

	public UtcOffsetFromProperty()
		: base("TZOFFSETFROM")
	{
	}

	public UtcOffsetFromProperty(string value)
		: base("TZOFFSETFROM")
	{
		Parse(value);
	}

	public UtcOffsetFromProperty(OptionList options, string value)
		: base("TZOFFSETFROM", options)
	{
		Parse(value);
	}

	public UtcOffsetFromProperty(UtcOffset offset)
		: base("TZOFFSETFROM")
	{
		_offset = offset;
	}

	public UtcOffsetFromProperty(OptionList options, UtcOffset offset)
		: base("TZOFFSETFROM", options)
	{
		_offset = offset;
	}

	protected internal override void Parse(string value)
	{
		_offset = new UtcOffset(value);
	}

	protected internal override string Serialize()
	{
		if (_offset != null)
			return _offset.ToString();
		return "";
	}
}
