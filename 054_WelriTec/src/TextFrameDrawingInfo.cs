/*
 * Plain data holder for drawing a text frame: direction, bounds, alignments, page setup, paddings,
 * offset, marker items and scale, with Scale starting at 1.
 */
using System.Collections.Generic;
using System.Drawing;

internal class TextFrameDrawingInfo
{
	public WelriTec.Rendering.DrawingTextDirection TextDirection;
	public RectangleF Bounds;
	public WelriTec.Documents.VerticalAlignment VerticalAlignment;
	public WelriTec.Documents.HorizontalAlignment HorizontalAlignment;
	public WelriTec.PageSetup PageSetup;
	public bool IsEnabled;
	public float Offset;
	public WelriTec.Formatting.Paddings Paddings;
	public List<MarkerState> Items;
	public float Scale = 1f;
}
