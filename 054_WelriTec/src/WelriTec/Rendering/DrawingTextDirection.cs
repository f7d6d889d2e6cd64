// Written from its callers (DocumentPainter, ParagraphLayouter, the shape text drawers): the direction the layout draws a text block in. Nothing stores or casts it; Horizontal is the default.
namespace WelriTec.Rendering
{
	internal enum DrawingTextDirection
	{
		Horizontal,
		Vertical,
		TopToBottom,
		BottomToTop,
		HorizontalEastAsiaRotation,
		RightToLeft
	}
}
