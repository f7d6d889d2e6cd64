// TableStyle2 accessors under the hashed names the built-in table style loaders (WelriTec/Documents/Style*.cs),
// StyleImporter and StyleWriter call: the table (row) format, the paragraph format and the cell shading.
internal partial class TableStyle2
{
	// The table format (StyleWriter hands it to WriteRowFormat; Style.3 reads it as GetRowFormat()).
	internal WelriTec.Formatting.RowFormat __n542f5297b1ec01093eed4c35()
	{
		return this.GetRowFormat();
	}

	// The style's paragraph format (Style.3 reads it as ParagraphFormat).
	internal WelriTec.Formatting.ParagraphFormat __nf2b2dfce10f0d756c40d288d()
	{
		return this.GetParagraphFormat();
	}

	// The style's own cell shading: its cell format (Style.3 calls it TableCellShadingSetting and sets the same
	// back colour, foreground and texture on it as on each conditional part's cell format, method_53()).
	internal ExtendedCellFormat TableCellShadingSetting
	{
		get { return this.GetCellFormat(); }
	}

	internal ExtendedCellFormat __nc1417bd12785c833a8368555()
	{
		return this.GetCellFormat();
	}

	// The conditional part's paragraph format under the loaders' other name (BeforeSpacing, AfterSpacing, LineSpacing).
	internal WelriTec.Formatting.ParagraphFormat method_52()
	{
		return this.GetParagraphFormat();
	}

	// The band sizes as Style.4 sets them (the row format's SetRowBandSize / SetColumnBandSize).
	internal long RowStripe
	{
		set { this.GetRowFormat().SetRowBandSize(value); }
	}

	internal long ColumnStripe
	{
		set { this.GetRowFormat().SetColumnBandSize(value); }
	}
}
