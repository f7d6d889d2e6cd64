/*
 * Glyph run exposing origin, per-glyph advances, paths and visibility, overall bounds and outline,
 * start and end points, and glyph-to-character index mapping.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal interface IGlyphRun
{
	[SpecialName]
	PointF Origin();

	[SpecialName]
	float[] Advances();

	/// <summary>
	/// Per-glyph members take a glyph index within Count.
	/// </summary>
	GlyphInfo GetGlyph(int index);

	GraphicsPath GetGlyphPath(int index);

	[SpecialName]
	RectangleF Bounds();

	[SpecialName]
	RectangleF LayoutBounds();

	[SpecialName]
	GraphicsPath Outline();

	[SpecialName]
	PointF StartPoint();

	[SpecialName]
	PointF EndPoint();

	[SpecialName]
	void Origin(PointF value);

	/// <summary>
	/// Offset moves the run by dx and dy, with a flag choosing relative movement.
	/// </summary>
	void Offset(float dx, float dy, bool relative);

	bool IsVisible(int index);

	[SpecialName]
	GlyphFont Font();

	float GetAdvance(int index);

	/// <summary>
	/// Range methods take a start glyph and a count, returning a combined path or the number of
	/// characters covered.
	/// </summary>
	GraphicsPath GetRangePath(int start, int count);

	int GetCharIndex(int glyphIndex);

	[SpecialName]
	int Count();

	int GetCharCount(int start, int count);
}
