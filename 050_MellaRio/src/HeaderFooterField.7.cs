/*
 * Holds one header or footer field as a plain record of its field type, named style and code
 * string, each exposed through unchecked properties.
 */
#region  HeaderFooterField
internal class HeaderFooterField : RecordBase
{
	private MellaRio.Conversion.Element.HeaderFooter.HFFieldType fieldType;
	private NamedStyle format;
	private string code;

	internal MellaRio.Conversion.Element.HeaderFooter.HFFieldType FieldType
	{
		get { return fieldType; }
		set { fieldType = value; }
	}

	internal NamedStyle Format
	{
		get { return format; }
		set { format = value; }
	}

	internal string Code
	{
		get { return code; }
		set { code = value; }
	}

	public HeaderFooterField()
	{
	}
}
#endregion
