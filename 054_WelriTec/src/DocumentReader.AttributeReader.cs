// AttributeReader: the attribute reader DocumentReader (DocumentReader.cs) under the name its docx shape, settings, section and paragraph readers use.
// Those callers name its members with short names; each maps to the DocumentReader member the DocumentReader-typed twin of the
// same code calls (in that twin file: ReadValue, ReadBool, ReadShadowBorder, ReadSpacingPoints, ReadShadowFlag,
// ReadRightMarginRaw, Document; ReadInt, ReadShadingProperties and ReadScaledValue by the value each caller stores).
global using AttributeReader = DocumentReader;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class DocumentReader
{
	internal string jjd()
	{
		return this.ReadValue();
	}

	internal int jje()
	{
		return this.ReadInt();
	}

	internal bool jjg()
	{
		return this.ReadBool();
	}

#if WELRITEC_DOCUMENTREADER_SYMBOL_BORDER_SHADING_UNUSED // jji/jjj: called by no built file (their callers ParagraphFormatReader.2 and the other docx readers are out); the members they name are under the same #if in DocumentReader.cs
	internal Border jji(Border A_0)
	{
		return this.ReadShadowBorder(A_0);
	}

	internal ShadingInfo jjj()
	{
		return this.ReadShadingProperties();
	}
#endif

#if WELRITEC_DOCUMENTREADER_MEASURE_UNUSED // jjz: called by no built file (its callers, the docx readers, are out); ReadRightMarginRaw is under the same #if in DocumentReader.cs
	internal int jjz()
	{
		return this.ReadRightMarginRaw();
	}
#endif

	internal float jka()
	{
		return this.ReadSpacingPoints();
	}

	internal bool jkb()
	{
		return this.ReadShadowFlag();
	}

	internal Document jkd()
	{
		return this.Document;
	}

	internal float __n5feceb66ffc86f38d952786c(float A_0)
	{
		return this.ReadScaledValue(A_0);
	}

	internal int jgr(string A_0, int A_1)
	{
		return this.GetIntAttribute(A_0, A_1);
	}
}
