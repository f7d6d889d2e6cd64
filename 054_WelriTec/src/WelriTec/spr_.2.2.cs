/*
 * Fills a table cell's background rectangle, either with a solid color or with one of the GDI+
 * hatch patterns chosen by the cell's TextureStyle. The cell method first settles an empty
 * background color. It then sends solid styles to the rectangle-fill overload and paints hatched
 * styles itself through the object returned by ᜐ(). The solid overload skips empty rectangles, and
 * when bya() is true it passes the fill to ᜍ() instead of drawing with a brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

    internal partial class spr᪺ : RendererBase, System.IDisposable
    {
        /// <summary>
        /// Draws background of table cell.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="cellbkColor"></param>
        /// <param name="foreColor"></param>
        /// <param name="rect"></param>
        private void ᜀ(TableCell cell, System.Drawing.Color cellbkColor, System.Drawing.Color foreColor, System.Drawing.RectangleF rect)
		{
			// An empty background color is replaced so that the solid fill and both hatch colors
			// are always defined; white or black is picked from the result of ᜦ.ᜀ on the
			// foreground color.
			if (cellbkColor.IsEmpty)
			{
				if (ᜦ.ᜀ(foreColor))
				{
					cellbkColor = System.Drawing.Color.White;
				}
				else
				{
					cellbkColor = System.Drawing.Color.Black;
				}
			}

			WelriTec.TextureStyle textureStyle = cell.TextureStyle;

			// Solid cells are handled before the switch and return early, so no hatch brush is
			// made for them.
			if (textureStyle == TextureStyle.TextureSolid)
            {
				ᜀ(cellbkColor, rect);
				return;
            }

			// Each case builds a HatchBrush whose first color is the cell background and whose
			// second is foreColor, so the pattern lines use the background color and the gaps use
			// the foreground color. Styles not listed in the switch draw nothing.
			switch (textureStyle)
			{
				case TextureStyle.TextureDarkHorizontal:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkHorizontal, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureDarkVertical:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkVertical, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureDarkDiagonalDown:
						using (HatchBrush hatchBrush = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureDarkDiagonalUp:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureDarkDiagonalCross:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;


				case TextureStyle.TextureHorizontal:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightHorizontal, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureVertical:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightVertical, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureDiagonalDown:
						using (HatchBrush hatchBrush = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureDiagonalUp:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightUpwardDiagonal, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureCross:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Cross, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
				case TextureStyle.TextureDiagonalCross:
						using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, cellbkColor, foreColor)) ᜐ().FillRectangle(hatchBrush, rect);
					break;
			}
		}

        /// <summary>
        /// Draws rectangle.
        /// </summary>
        /// <param name="color">Brush color.</param>
        /// <param name="rect">Rectangle area.</param>
        private void ᜀ(System.Drawing.Color color, System.Drawing.RectangleF rect)
        {
            // RectangleF.IsEmpty is true when width or height is zero or negative, so such areas
            // are never filled.
            if (!rect.IsEmpty)
            {
                if (bya())
                {
                    ᜍ().ᜀ(color, rect);
                    return;
                }

                // The brush from ᜀ(color) is disposed when this block ends.
                using (SolidBrush solidBrush = ᜀ(color))
                {
                    ᜐ().FillRectangle(solidBrush, rect);
                }
            }
        }
    }
