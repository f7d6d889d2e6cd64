/// <summary>
/// Keeps a list format identifier, read once from the list format at construction, and hands it
/// with the value of hjn() to a drawing command sink. It also tests whether another attribute set
/// agrees with hjn() on font style, list number and text positions, tab position and list number
/// format.
/// </summary>
internal class ParagraphStyleChange : LayoutNode2
{
	private readonly int listFormatId;

	internal ParagraphStyleChange(AttributeSet attributes, IListFormat listFormat)
		: base(attributes)
	{
		// anlh() is read only here, so later changes to listFormat are not reflected in this node.
		listFormatId = listFormat.anlh();
	}

	internal override void __n5feceb66ffc86f38d952786c(IDrawingCommands commands)
	{
		commands.__n5feceb66ffc86f38d952786c(listFormatId, hjn());
	}

	/// <summary>
	/// Returns true without comparing anything when compare is false.
	/// </summary>
	internal bool __n5feceb66ffc86f38d952786c(AttributeSet attributes, bool compare)
	{
		bool result = true;
		if (!compare)
		{
			return result;
		}
		// A key is compared only when both hjn() and attributes pass ajkr for it; a key missing on
		// either side leaves result unchanged and so counts as a match.
		if (hjn().ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle) && attributes.ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle))
		{
			result = ((LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)hjn()[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle] == (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)attributes[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle]);
		}
		// Each later check is guarded by result, so the first mismatch skips every remaining key.
		if (result && hjn().ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition) && attributes.ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition))
		{
			// Positions are cast to float and compared with FloatComparer.ajix rather than ==.
			result = FloatComparer.ajix((float)hjn()[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition], (float)attributes[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition]);
		}
		if (result && hjn().ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition) && attributes.ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition))
		{
			result = FloatComparer.ajix((float)hjn()[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition], (float)attributes[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition]);
		}
		if (result && hjn().ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition) && attributes.ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))
		{
			result = FloatComparer.ajix((float)hjn()[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition], (float)attributes[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition]);
		}
		if (result && hjn().ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat) && attributes.ajkr(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat))
		{
			// String == compares by value, so two null formats count as equal.
			result = (string)hjn()[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat] == (string)attributes[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat];
		}
		return result;
	}
}
