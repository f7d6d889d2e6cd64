// Written from its caller: where the page layout placed the shape of a floating picture. The picture layouter
// sets it from the block it lays the picture out in (PictureLayouter.LayoutPicture); its twins set the same value as StartPoint
// (FloatingPictureLayout.11.2:474, BookmarkTextFitter.10:668, InlineItemLayouter.4:883), as the text box keeps its own
// (TextBoxFormat.StartPoint).
using System.Drawing;

namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		/// <summary>
		/// Where the layout placed the shape, in points.
		/// </summary>
		internal PointF StartPoint { get; set; }
	}
}
