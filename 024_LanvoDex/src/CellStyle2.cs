/// <summary>
/// Reads table-level sprms into position, overlap, spacing and band settings, and writes part of
/// them as items on a content node. ReadFrom first hands the whole list to the base type. It then
/// offers each sprm to a fresh TablePositionProperties before the switch, so position sprms are
/// consumed there and not tested again. GetAttributes reports the local fields together with values
/// from base accessors. WriteTable emits the position, a formatted width and two base-held values.
/// ReadFrom must run first, or these calls see only defaults.
/// </summary>
internal class CellStyle2 : sprᶨ, ElementBase
{
	internal enum WtableOverlapType
	{
		[System.ComponentModel.Description("Never")]
		Never = 0,
		[System.ComponentModel.Description("null value")]
		NullValue = 1
	}

	private FontIndex tableStyle;

	private TablePositionProperties tablePosition;

	/// <summary>
	/// Stays NullValue unless a sprmTFNoAllowOverlap arrives whose first operand byte is 1. Any
	/// other value leaves the setting unchanged.
	/// </summary>
	private WtableOverlapType overlap = WtableOverlapType.NullValue;

	private CellMargin cellMargin;

	private CellMargin cellSpacing;

	private MergeSpan horizontalBands;

	private MergeSpan verticalBands;

	public FontIndex TableStyle
	{
		get
		{
			return tableStyle;
		}
		set
		{
			tableStyle = value;
		}
	}

	internal void ReadFrom(WordDocument document, System.Collections.ArrayList sprms)
	{
		base.ᜀ(document, sprms);
		tablePosition = new TablePositionProperties();
		foreach (sprᵽ sprm in sprms)
		{
			// A true result means the position object took the sprm, so the switch below is
			// skipped for it.
			if (tablePosition.ApplySprm(sprm))
			{
				continue;
			}
			LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.ᜀ().ᜀ();
			switch (sprmEnum)
			{
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFBiDi:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFBiDi90:
				// Builds the value from a 16-bit unsigned number read from the start of the
				// operand bytes.
				cellSpacing = new CellMargin(System.BitConverter.ToUInt16(sprm.ᜃ(), 0));
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFNoAllowOverlap:
				if (sprm.ᜃ()[0] == 1)
				{
					overlap = WtableOverlapType.Never;
				}
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCHorzBands:
				// Only the first operand byte is used for the band size.
				horizontalBands = new MergeSpan(sprm.ᜃ()[0]);
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCVertBands:
				verticalBands = new MergeSpan(sprm.ᜃ()[0]);
				break;
			}
		}
		// When the static helper returns 0 for the position object, the object is dropped.
		// WriteTable then skips position output, and GetAttributes passes null in its place.
		if (spr᷏.ᜀ((ElementBase)tablePosition) == 0)
		{
			tablePosition = null;
		}
	}

	public sprṀ[] EmptySprms()
	{
		return new sprṀ[0];
	}

	sprṀ[] ElementBase.ᜀ()
	{
		return EmptySprms();
	}

	public spr᷏[] GetAttributes()
	{
		// Attribute names are decoded with key 1. The first seven entries are local fields; the
		// rest come from base accessors, in this fixed order.
		int key = 1;
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), tableStyle));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), tablePosition));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), overlap));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), cellMargin));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), cellSpacing));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), horizontalBands));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), verticalBands));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜉ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜅ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜊ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜇ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜃ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜋ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜆ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜈ()));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), ᜄ()));
		return (spr᷏[])list.ToArray(typeof(spr᷏));
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return GetAttributes();
	}

	/// <summary>
	/// Converts a stored width to text by its type. With Dxa or Nil, 1440 becomes 1440 / 20 = 72
	/// before formatting. With Pct, 5000 becomes 5000 / 50 = 100, followed by a decoded suffix. Any
	/// other type yields a decoded string with key 14, not a number.
	/// </summary>
	internal static string FormatWidth(PreferredWidth.OmltableWidthPropertyType widthType, int width)
	{
		int key = 14;
		switch (widthType)
		{
		case PreferredWidth.OmltableWidthPropertyType.Nil:
		case PreferredWidth.OmltableWidthPropertyType.Dxa:
			return FormatUtil.ᜁ((float)width / 20f);
		case PreferredWidth.OmltableWidthPropertyType.Pct:
			return (float)width / 50f + LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
		default:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
		}
	}

	internal void WriteTable(ContentNode node, sprṮ styles, string name)
	{
		int key = 12;
		// A non-empty name makes the method return before writing anything.
		if (name != null && name.Length > 0)
		{
			return;
		}
		if (tablePosition != null)
		{
			tablePosition.WriteProperties(node, styles);
		}
		// A width item is written only when the base holds a width. Its type and value are passed
		// through FormatWidth.
		if (ᜇ() != null)
		{
			node.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), FormatWidth(ᜇ().WidthType, ᜇ().ᜀ().ᜂ())));
		}
		if (ᜅ() != null)
		{
			ᜅ().ᜀ(node);
		}
		if (ᜋ() != null)
		{
			ᜋ().ᜀ(node);
		}
	}
}
