// Written from its callers: the iCalendar ENCODING parameter (RFC 5545 3.2.7), declared in no copy. Attachment2 (ATTACH)
// adds EncodingValues.Base64 to binary content (with VALUE=BINARY) and its SetValue tests for an ENCODING parameter; the
// AttachmentProperty twin names the same instance CommonParameters.Base64. In the form of the VALUE parameter (IcalValueType).
internal class EncodingValues : ParameterBase
{
	public static readonly EncodingValues Base64 = new EncodingValues("BASE64");

	private string value;

	public EncodingValues(string value)
		: base("ENCODING")
	{
		this.value = ValueEscaper.Unquote(value);
	}

	protected internal override string GetValue()
	{
		return this.value;
	}
}
