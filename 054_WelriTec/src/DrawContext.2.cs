/*
 * A plain bag of drawing state: bounds, both alignments, page setup, a floating flag, offset,
 * margins, a scale defaulting to 1, and an item list that starts null.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal class DrawContext
{
	public RenderMode Section;

	public RectangleF Bounds;

	public WelriTec.Documents.VerticalAlignment VerticalPlacement;

	public WelriTec.Documents.HorizontalAlignment HorizontalPlacement;

	public PageSetup PageLayout;

	public bool IsFloating;

	public float Offset;

	public Paddings Margins;

	public float Scale = 1f;

	public List<MatchPosition> Items;
}
