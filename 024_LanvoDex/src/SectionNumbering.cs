/// <summary>
/// Collects a section's page-numbering settings from binary property modifiers and exposes them as
/// four named properties with no child elements. ApplySprm is called once per modifier, and each
/// recognised code overwrites one field, so a later modifier for the same setting replaces an
/// earlier one. BuildProperties reports whatever the fields hold when it is called, in the fixed
/// order format, start, heading level, separator.
/// </summary>
internal class SectionNumbering : ElementBase
{
	internal enum WchapterSepValue
	{
		[System.ComponentModel.Description("hyphen")]
		Hyphen,
		[System.ComponentModel.Description("period")]
		Period,
		[System.ComponentModel.Description("colon")]
		Colon,
		[System.ComponentModel.Description("em-dash")]
		Em_dash,
		[System.ComponentModel.Description("en-dash")]
		En_dash,
		[System.ComponentModel.Description("null value")]
		NullValue
	}

	private MergeSpan pageStart;

	private MergeSpan headingLevel;

	/// <summary>
	/// NullValue marks a format that no modifier has supplied; the separator field uses the same
	/// convention.
	/// </summary>
	private LanvoDex.General.Paper.Word.Docx.OmlnumberFormatValue numberFormat = LanvoDex.General.Paper.Word.Docx.OmlnumberFormatValue.NullValue;

	private WchapterSepValue chapterSeparator = WchapterSepValue.NullValue;

	internal bool ApplySprm(sprᵽ sprm)
	{
		bool result = true;
		// The modifier's code is read through two accessor steps and cast to SprmEnum to choose
		// the handler.
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.ᜀ().ᜀ();
		switch (sprmEnum)
		{
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmScnsPgn:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSiHeadingPgn:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSPgnStart:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSNfcPgn:
		{
			switch (sprmEnum)
			{
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmScnsPgn:
				// The first operand byte is cast directly, so byte 0 gives Hyphen, 1 gives Period,
				// and so on in declaration order.
				chapterSeparator = (WchapterSepValue)sprm.ᜃ()[0];
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSiHeadingPgn:
				headingLevel = new MergeSpan(sprm.ᜃ()[0]);
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSPgnStart:
				// Page start is the only setting read from two operand bytes, as a 16-bit signed
				// number; the others use only the first byte.
				pageStart = new MergeSpan(System.BitConverter.ToInt16(sprm.ᜃ(), 0));
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSNfcPgn:
				numberFormat = sprↄ.ᜀ(sprm.ᜃ()[0]);
				break;
			}
			break;
		}
		default:
			// False tells the caller this modifier was not consumed and no field changed.
			result = false;
			break;
		}
		return result;
	}

	public sprṀ[] BuildProperties()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		// The list always has these four entries in this order, including fields that no modifier
		// has set.
		arrayList.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9), numberFormat));
		arrayList.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9), pageStart));
		arrayList.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9), headingLevel));
		arrayList.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9), chapterSeparator));
		return (sprṀ[])arrayList.ToArray(typeof(sprṀ));
	}

	sprṀ[] ElementBase.ᜀ()
	{
		return this.BuildProperties();
	}

	public spr᷏[] GetChildren()
	{
		// Section numbering has no nested elements, so an empty array is returned rather than
		// null.
		return new spr᷏[0];
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return this.GetChildren();
	}
}
