/// <summary>
/// Wraps one CellItem as a positioned shape. The constructor measures it so that layout can use its
/// size. Later, ApplyOffset draws it as a TextSegment on a layer at the offset it is given.
/// Measuring and drawing both build the font from the cell's ExcelFont through CreateFont.
/// </summary>
internal class TextRunLayout : PositionedShape
{
	private CellItem cell;

	public TextRunLayout(CellItem item)
	{
		System.Drawing.SizeF size;
		cell = item;
		// Text equal to this string is measured, then cleared and given zero width, so the shape
		// keeps a line height but takes up no horizontal space.
		if (cell.anjl == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6))
		{
			cell.anjl = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6);
			size = MeasureText(cell);
			cell.anjl = "";
			size.Width = 0f;
		}
		else
		{
			size = MeasureText(item);
		}
		X = size.Height;
		Y = size.Width;
	}

	public override void ApplyOffset(ref BarLayer layer, System.Drawing.PointF offset)
	{
		float x = offset.X;
		float y = offset.Y;
		RenderText(ref layer, cell, new System.Drawing.PointF(x, y));
	}

	private System.Drawing.SizeF MeasureText(CellItem item)
	{
		CachedFont font = CreateFont(item);
		TextSegment segment = new TextSegment(font.ToSnapshot(), System.Drawing.Color.Black, new System.Drawing.PointF(0f, 0f), item.anjl, item.anjm.HasPositiveOffset(), item.anjm.HasNegativeOffset());
		System.Drawing.SizeF size = segment.__n9f1f9dce319c4700ef28ec8c();
		float width = size.Width;
		// The height comes from measuring a fixed sample string in this font, not the cell's own
		// text, so every run in the same font gets the same line height; the font size is
		// truncated to an int for this call.
		System.Drawing.Size lineSize = CellFormat6.avty(font.Name(), (int)font.Size(), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15), font.Style());
		System.Drawing.SizeF result = new System.Drawing.SizeF(width, lineSize.Height);
		return result;
	}

	private void RenderText(ref BarLayer layer, CellItem item, System.Drawing.PointF origin)
	{
		CachedFont font = CreateFont(item);
		// Empty text draws nothing.
		if (item.anjl.Length <= 0)
		{
			return;
		}
		// The alpha channel is always set to 255, so the font color is drawn fully opaque.
		System.Drawing.Color color = System.Drawing.Color.FromArgb(255, item.anjm.GetColor().R, item.anjm.GetColor().G, item.anjm.GetColor().B);
		// This overwrites the cell's own text, so the carriage returns are gone for anything that
		// reads the cell afterwards.
		item.anjl = item.anjl.Replace('\r', ' ');
		// The origin is moved up by the font's MinorHeight before drawing.
		TextSegment segment = new TextSegment(font.ToSnapshot(), color, new System.Drawing.PointF(origin.X, origin.Y - font.MinorHeight()), item.anjl, item.anjm.HasPositiveOffset(), item.anjm.HasNegativeOffset());
		((IElementContainer)layer).__n7b1a278f5abe8e9da907fc9c(segment);
	}

	private CachedFont CreateFont(CellItem item)
	{
		// Sizes below 1, including 0 or negative values, are raised to 1.
		float size = System.Math.Max(1f, (float)item.anjm.GetWholeSize());
		System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
		if (item.anjm.IsBold())
		{
			style |= System.Drawing.FontStyle.Bold;
		}
		if (item.anjm.IsStrikeout())
		{
			style |= System.Drawing.FontStyle.Italic;
		}
		if (item.anjm.HasNoScript())
		{
			style |= System.Drawing.FontStyle.Strikeout;
		}
		if (item.anjm.GetFamilyType() != 0)
		{
			style |= System.Drawing.FontStyle.Underline;
		}
		return CachedFont.GetOrCreate(item.anjm.GetFontName(), size, style);
	}
}
