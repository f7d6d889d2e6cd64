/// <summary>
/// Reads attributes from context.syy() while ecn() is true, skipping any that syr accepts or that
/// have a null name, and sets plm or plo on properties from the converted ecf() value.
/// </summary>
internal class ParagraphStyleWriter
{
	private ParagraphStyleWriter()
	{
	}

	internal static void WriteParagraphStyle(DocumentContext3 context, TextPropertyMap properties, bool isDefault)
	{
		AttributeReader reader = context.syy();
		while (reader.ecn())
		{
			if (DocumentContext3.syr(reader, properties.pln()))
			{
				continue;
			}
			string name = reader.ecd();
			if (name == null)
			{
				continue;
			}
			if (name == " ")
			{
				properties.plm(ValueConverter3.aebn(reader.ecf()));
			}
			else if (name == " ")
			{
				properties.plo(ValueConverter3.aebn(reader.ecf()));
			}
		}
	}
}
