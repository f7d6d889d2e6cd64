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
		// An empty back colour is resolved before any branch, so solid and hatched fills both get
		// a concrete colour, chosen only from the fore colour.
		if (BackColor.IsEmpty)
		{
			if (colorRangeChecker.esw(foreColor))
				BackColor = Color.White;
			else
				BackColor = Color.Black;
		}
		TextureStyle textureStyle = cell.TextureStyle;
		// Only the solid style goes through PaintSolidFill and its alternative output; hatched
		// styles always draw to elw().
		if (textureStyle == TextureStyle.TextureSolid)
		{
			PaintSolidFill(BackColor, CellBounds);
			return;
		}
		// Styles without a case here leave the cell unpainted.
		switch (textureStyle)
		{
			case TextureStyle.TextureDarkHorizontal:
				// HatchBrush takes the line colour first, so the hatch lines are drawn in
				// BackColor over a foreColor ground.
				elw().FillRectangle(new HatchBrush(HatchStyle.Horizontal, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureDarkVertical:
				elw().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureDarkDiagonalDown:
				elw().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureDarkDiagonalUp:
				elw().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureDarkCross:
				break;
			case TextureStyle.TextureDarkDiagonalCross:
				elw().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureHorizontal:
				elw().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureVertical:
				elw().FillRectangle(new HatchBrush(HatchStyle.LightVertical, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureDiagonalDown:
				elw().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureDiagonalUp:
				elw().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureCross:
				elw().FillRectangle(new HatchBrush(HatchStyle.Cross, BackColor, foreColor), CellBounds);
				break;
			case TextureStyle.TextureDiagonalCross:
				elw().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, BackColor, foreColor), CellBounds);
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
		// Empty bounds return before either output receives a fill.
		if (CellBounds.IsEmpty)
			return;
		// When this holds, the fill goes to elf() and no brush is created.
		if (UsePsCoversion())
		{
			elf().hfb(colorBrush, CellBounds);
			return;
		}
		using (SolidBrush brush = CreateBrush(colorBrush))
			elw().FillRectangle(brush, CellBounds);
	}
	#endregion
}
