/*
 * Mutable field bag describing a text frame's direction, bounds, alignment, page setup, paddings
 * and children; Scale starts at 1, and Children stays null until assigned.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Rendering;

internal class TextFrameLayout
{
	public DrawingTextDirection TextDirection;

	public RectangleF Bounds;

	public VerticalAlignment VerticalAlignment;

	public HorizontalAlignment HorizontalAlignment;

	public PageSetup PageSetup;

	public bool IsFixed;

	public float Offset;

	public float Scale = 1f;

	public Paddings Paddings;

	public List<cw> Children;
}
