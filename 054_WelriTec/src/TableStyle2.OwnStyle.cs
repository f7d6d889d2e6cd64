/// <summary>
/// The constructor the style readers and the RTF reader call: a table style of its own, not one of its conditional parts.
/// The holders the other half creates: the style's paragraph format, its cell format (w:tcPr), the numbering of its
/// paragraphs (the list format the paragraph property readers and the package writer take from the style) and its
/// table format (w:tblPr and w:trPr: the row format holds the table- and row-level keys, as a table's own format does).
/// </summary>
internal partial class TableStyle2
{
	private WelriTec.Formatting.ParagraphFormat m_ParaPr;

	private ExtendedCellFormat m_cellFormat;

	private WelriTec.Formatting.ListFormat m_listFormat;

	private WelriTec.Formatting.RowFormat m_tableFormat;

	private WelriTec.Documents.ConditionalFormattingCode m_conditionalCode;

	internal TableStyle2(WelriTec.Interface.IDocument document)
		: this(WelriTec.Documents.ConditionalFormattingCode.None, document)
	{
	}

	internal ExtendedCellFormat GetCellFormat()
	{
		return this.m_cellFormat;
	}

	internal WelriTec.Formatting.RowFormat GetRowFormat()
	{
		return this.m_tableFormat;
	}

	// The list format as the package writer calls it (GetListFormat).
	internal WelriTec.Formatting.ListFormat ListFormat()
	{
		return this.GetListFormat();
	}

	// The names the built-in table styles (WelriTec/Documents/Style*.cs, TableFormatHandler) give the same holders.
	internal ExtendedCellFormat method_53()
	{
		return this.m_cellFormat;
	}

	internal WelriTec.Documents.Borders TableBorders
	{
		get { return this.m_tableFormat.Borders; }
	}

	internal WelriTec.Formatting.Paddings TableCellMargins
	{
		get { return this.m_tableFormat.Paddings; }
	}

	private System.Collections.Generic.Dictionary<WelriTec.Documents.ConditionalFormattingCode, TableStyle2> m_conditionalStyles;

	/// <summary>
	/// The style's conditional parts (first row, banded rows, ...), each a TableStyle2 of its code.
	/// </summary>
	internal System.Collections.Generic.Dictionary<WelriTec.Documents.ConditionalFormattingCode, TableStyle2> GetConditionalStyles()
	{
		if (this.m_conditionalStyles == null)
		{
			this.m_conditionalStyles = new System.Collections.Generic.Dictionary<WelriTec.Documents.ConditionalFormattingCode, TableStyle2>();
		}
		return this.m_conditionalStyles;
	}

	/// <summary>
	/// The conditional part of that code, made on first use (the styles reader fills it from w:tblStylePr); the
	/// built-in table styles call it GetConditionalStyle.
	/// </summary>
	internal TableStyle2 GetConditionalStyle(WelriTec.Documents.ConditionalFormattingCode code)
	{
		return this.GetConditionalFormat(code);
	}

	/// <summary>
	/// The conditional part of that code, made on first use (the styles reader fills it from w:tblStylePr).
	/// </summary>
	internal TableStyle2 GetConditionalFormat(WelriTec.Documents.ConditionalFormattingCode code)
	{
		TableStyle2 part;
		if (!this.GetConditionalStyles().TryGetValue(code, out part))
		{
			part = new TableStyle2(code, this.Document);
			this.m_conditionalStyles.Add(code, part);
		}
		return part;
	}
}
