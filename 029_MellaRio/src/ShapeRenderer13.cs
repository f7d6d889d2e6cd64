/*
 * Draws a shape from a fixed preset geometry. The geometry is built inline from two formula
 * tokens, two entries and a single path of two point types, and is then asked for paths within a
 * rectangle sized from the shape. The returned paths are stroked with anti-aliasing, after which
 * the label is drawn and the previous smoothing mode restored.
 */
using MellaRio.Core;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer13 : ShapeRenderer7
{
	internal ShapeRenderer13(Canvas canvas, float originalLeft, float originalTop, ShapeStyle5 shape) : base(canvas, originalLeft, originalTop, shape)
	{
	}

	internal override void DrawShape()
	{
		PresetGeometry geometry = new PresetGeometry(new NamedValue[0], new FormulaToken5[]
		{
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (SegmentKind)0, -27273042329601L, 1L, 4L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (SegmentKind)0, -27273042329601L, 3L, 4L, true)
		}, new ArchiveEntry2[]
		{
			new ArchiveEntry2(-27273042329608L, -27273042329609L, -27273042329612L),
			new ArchiveEntry2(-27273042329610L, -27273042329611L, -27273042329613L)
		}, null, new PathGeometry[]
		{
			new PathGeometry(new PathPointType[]
			{
				(PathPointType)1,
				(PathPointType)2
			}, new long[]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, (FillMode2)1, true, true)
		}, null, null);
		geometry.Kind(0);
		float left = 0f;
		float top = 0f;
		// When aord is set, the origin is the renderer's original left and top. Otherwise it is
		// the negated position of aorw, so X 30 and Y 12 give an origin of (-30, -12).
		if (Shape.aord)
		{
			left = OriginalLeft;
			top = OriginalTop;
		}
		else
		{
			RectangleF bounds = Shape.aorw();
			left = -bounds.X;
			RectangleF bounds2 = Shape.aorw();
			top = -bounds2.Y;
		}
		RectangleF size = Shape.aosi();
		float width = size.Width;
		RectangleF size2 = Shape.aosi();
		RectangleF rectangle = new RectangleF(left, top, width, size2.Height);
		SmoothingMode previousMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangle);
		CapRenderer.CreatePathBrush(Shape.aosj(), graphicsPath);
		Pen pen = CapRenderer.CreatePen(Shape.aosk());
		// The geometry maps its stored coordinates into this rectangle, whose width and height
		// come from aosi and whose origin comes from the choice above.
		GraphicsPath[] array = geometry.BuildPaths(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		int count = array.Length;
		if (count == 0)
		{
			return;
		}
		for (int index = 0; index < count; index++)
		{
			if (!Shape.aosk().aihl())
			{
				Canvas.DrawPath(pen, array[index]);
			}
		}
		base.DrawLabel();
		Canvas.SetSmoothingMode(previousMode);
	}
}
