/// <summary>
/// Header or footer field that holds its field type, an owning NamedStyle and its field code as
/// plain settable properties with no checks.
/// </summary>
internal class HeaderFooterField : FieldBase
{
	private MellaRio.Conversion.Element.HeaderFooter.HFFieldType fieldType;

	private NamedStyle owner;

	private string fieldCode;

	internal MellaRio.Conversion.Element.HeaderFooter.HFFieldType FieldType
	{
		get
		{
			return fieldType;
		}
		set
		{
			fieldType = value;
		}
	}

	internal NamedStyle Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	internal string FieldCode
	{
		get
		{
			return fieldCode;
		}
		set
		{
			fieldCode = value;
		}
	}
}
