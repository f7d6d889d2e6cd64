/*
 * Supplies geometry for each int glyph id: bounds, single and batch advances, origin, transform,
 * outline path and a presence check, plus a scaler and a path built at a given position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal interface IGlyphSource
{
	RectangleF GetBounds2(int glyph);

	[System.Runtime.CompilerServices.SpecialName]
	IScalableLabel GetScaler();

	int GetAdvance(int glyph);

	int[] GetAdvances(int start, int count, int[] glyphs);

	PointF GetOrigin(int glyph);

	Matrix GetTransform(int glyph);

	GraphicsPath GetPath(int glyph);

	bool HasGlyph(int glyph);

	GraphicsPath CreatePath(float x, float y);
}
