/*
 * Fills a table cell's bounds with a background made either of a solid color or of a hatch pattern
 * chosen from the cell's texture style. PaintTextureFill first settles the back color, then sends
 * solid styles to PaintSolidFill and draws hatch styles itself on elw(). PaintSolidFill either
 * hands the fill to elf().hfb, when UsePsCoversion() is true, or fills with a brush from
 * CreateBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal partial class FontResolver : PageLayouter, IDisposable
{
	#region Methods
	/// <summary>
	/// Draws the Table Cell Background Texture in the current position.
	/// </summary>
	/// <param name="cell">Table cell.</param>
	/// <param name="BackColor">The Back Color.</param>
	/// <param name="foreColor">The fore Color.</param>
	/// <param name="CellBounds">The CellBounds.</param> 
	private void PaintTextureFill(TableCell cell, Color BackColor, Color foreColor, RectangleF CellBounds)
	{
		// An empty back color is replaced so the hatch brush gets two real colors: white when
		// colorRangeChecker.esw accepts the fore color, otherwise black.
		if (BackColor.IsEmpty)
		{
			if (colorRangeChecker.esw(foreColor))
				BackColor = Color.White;
			else
				BackColor = Color.Black;
		}
		TextureStyle textureStyle = cell.TextureStyle;
		// The solid style is handled before the switch and uses only the back color, so the fore
		// color plays no part in it.
		if (textureStyle == TextureStyle.TextureSolid)
		{
			PaintSolidFill(BackColor, CellBounds);
			return;
		}
		// The switch has no default, so any texture style not listed here paints nothing.
		switch (textureStyle)
		{
			case TextureStyle.TextureDarkHorizontal:
				using (HatchBrush brush = new HatchBrush(HatchStyle.DarkHorizontal, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDarkVertical:
				using (HatchBrush brush = new HatchBrush(HatchStyle.DarkVertical, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDarkDiagonalDown:
				using (HatchBrush brush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDarkDiagonalUp:
				using (HatchBrush brush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDarkCross:
				// TextureDarkCross and TextureCross both map to HatchStyle.Cross, so they look the
				// same; the two diagonal-cross styles likewise share DiagonalCross.
				using (HatchBrush brush = new HatchBrush(HatchStyle.Cross, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDarkDiagonalCross:
				using (HatchBrush brush = new HatchBrush(HatchStyle.DiagonalCross, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureHorizontal:
				// The non-dark variants use the Light hatch styles, which draw thinner lines than
				// the Dark ones.
				using (HatchBrush brush = new HatchBrush(HatchStyle.LightHorizontal, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureVertical:
				using (HatchBrush brush = new HatchBrush(HatchStyle.LightVertical, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDiagonalDown:
				using (HatchBrush brush = new HatchBrush(HatchStyle.LightDownwardDiagonal, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDiagonalUp:
				using (HatchBrush brush = new HatchBrush(HatchStyle.LightUpwardDiagonal, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureCross:
				using (HatchBrush brush = new HatchBrush(HatchStyle.Cross, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
			case TextureStyle.TextureDiagonalCross:
				using (HatchBrush brush = new HatchBrush(HatchStyle.DiagonalCross, BackColor, foreColor)) elw().FillRectangle(brush, CellBounds);
				break;
		}
	}

	/// <summary>
	/// Fills the given bounds with a solid color.
	/// </summary>
	/// <param name="colorBrush">The color.</param>
	/// <param name="CellBounds">The CellBounds.</param>
	private void PaintSolidFill(Color colorBrush, RectangleF CellBounds)
	{
		// Empty bounds return before either fill path, so neither hfb nor CreateBrush is reached.
		if (CellBounds.IsEmpty)
			return;
		// This branch passes the raw color and bounds to hfb and creates no brush.
		if (UsePsCoversion())
		{
			elf().hfb(colorBrush, CellBounds);
			return;
		}
		// The brush from CreateBrush is disposed right after its single fill.
		using (SolidBrush brush = CreateBrush(colorBrush))
			elw().FillRectangle(brush, CellBounds);
	}
	#endregion
}
