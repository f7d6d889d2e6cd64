/*
 * Draws one preset shape onto a Canvas. The constructor multiplies a mirror matrix into the canvas
 * transform according to the shape's flip mode, so the flip is in place before DrawShape and
 * DrawLabel run. DrawShape then draws either a plain filled and outlined rectangle or the paths
 * built from a PresetGeometry, choosing by two adjustment values scaled by 100000. DrawShape calls
 * DrawLabel itself, and DrawLabel places the text inside fixed fractions of the shape bounds.
 */
using System;
using System.Drawing;

internal class FlippedShape3 : ShapeRenderer7 {
	/// <summary>
	/// Picks a mirror matrix by Shape.FlipMode; any value other than 2, 3 or 4 leaves the transform
	/// unchanged. The frame width and height are used as offsets so the mirrored range 0..W or 0..H
	/// maps back onto itself.
	/// </summary>
	internal FlippedShape3(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3)
		: base(A_0, A_1, A_2, A_3)
	{
		switch (Shape.FlipMode)
		{
		case 3:
		{
			// x' = W - x and y' = H - y mirror both axes; with a 100 by 40 frame, point (10, 5)
			// goes to (90, 35).
			System.Drawing.Drawing2D.Matrix flipBoth = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, Shape.GetFrame().Width, Shape.GetFrame().Height);
			Canvas.MultiplyTransform(flipBoth);
			flipBoth.Dispose();
			break;
		}
		case 2:
		{
			// Matrix (1, 0, 0, -1, 0, H) keeps x and sends y to H - y, which flips the shape
			// upside down within the frame height.
			float m11 = 1f;
			float m12 = 0f;
			float m21 = 0f;
			float m22 = -1f;
			float dx = 0f;
			System.Drawing.RectangleF flipBounds = Shape.GetFrame();
			System.Drawing.Drawing2D.Matrix flipVertical = new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, flipBounds.Height);
			Canvas.MultiplyTransform(flipVertical);
			flipVertical.Dispose();
			break;
		}
		case 4:
		{
			// x' = W - x with y unchanged, a left-right mirror within the frame width.
			System.Drawing.Drawing2D.Matrix flipHorizontal = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, Shape.GetFrame().Width, 0f);
			Canvas.MultiplyTransform(flipHorizontal);
			flipHorizontal.Dispose();
			break;
		}
		}
	}

	/// <summary>
	/// Reads up to two adjustment values, filling missing ones with -20833 and 62500, and uses them
	/// to choose between a plain rectangle and the preset path.
	/// </summary>
	internal override void DrawShape()
	{
		long adjustX;
		long adjustY;
		if (Shape.Adjustments != null)
		{
			if (Shape.Adjustments.Values.Count > 0)
			{
				adjustX = Convert.ToInt64(Shape.Adjustments.Values[0]);
				// When only one adjustment value is present, the second keeps its default of
				// 62500.
				adjustY = Shape.Adjustments.Values.Count > 1 ? Convert.ToInt64(Shape.Adjustments.Values[1]) : 62500L;
			}
			else
			{
				adjustX = -20833L;
				adjustY = 62500L;
			}
			// Adjustments are in units of 1/100000, and only their magnitude counts. Values 10000
			// and 20000 give tailX = 0.6W and tailY = 0.7H, both inside the shape, so the
			// rectangle branch runs. The defaults give tailY = 0.5H + 0.625H = 1.125H, which
			// exceeds H and falls through to the preset path.
			float tailX = Shape.Width() / 2f + Shape.Width() * Math.Abs(adjustX / 100000f);
			float tailY = Shape.Height() / 2f + Shape.Height() * Math.Abs(adjustY / 100000f);
			// The rectangle branch draws the fill, then the outline, then the label. It returns
			// before the preset geometry is built or the smoothing mode is changed.
			if (tailX <= Shape.Width() && tailY <= Shape.Height())
			{
				if (!Shape.GetFill().IsNone())
				{
					System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
					// The path only gives the brush its extent; the fill itself is drawn with
					// FillRectangle over the same rectangle.
					graphicsPath.AddRectangle(new System.Drawing.RectangleF(Shape.X(), Shape.Y(), Shape.Width(), Shape.Height()));
					System.Drawing.Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPath);
					Canvas.FillRectangle(brush, Shape.X(), Shape.Y(), Shape.Width(), Shape.Height());
				}
				if (!Shape.Line().IsNone())
				{
					System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.Line());
					Canvas.DrawRectangle(pen, Shape.X(), Shape.Y(), Shape.Width(), Shape.Height());
				}
				DrawLabel();
				return;
			}
		}
		else
		{
			// With no Adjustments object, the size check is skipped and the preset path is always
			// drawn.
			adjustX = -20833L;
			adjustY = 62500L;
		}
		// Builds the geometry from the two adjustment values, 32 formula tokens, 8 ArchiveEntry2
		// records, one FontMetricsData record and one path. That path's commands are MoveTo,
		// LineTo, ArcTo and Close, with eight long operands.
		PresetGeometry geometry = new PresetGeometry(new NamedValue[2]
		{
			new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), adjustX),
			new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), adjustY)
		}, new FormulaToken5[32]
		{
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329612L, -27273042329603L, 1L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329613L, -27273042329602L, 1L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.ArcTan2, -27273042329616L, -27273042329617L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329618L, 660000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329618L, 0L, 660000L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.Cosine, -27273042329640L, -27273042329619L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.Sine, -27273042329641L, -27273042329619L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.Cosine, -27273042329640L, -27273042329620L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.Sine, -27273042329641L, -27273042329620L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.ArcTan2, -27273042329621L, -27273042329622L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.ArcTan2, -27273042329625L, -27273042329626L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329630L, 0L, -27273042329629L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329631L, 21600000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.IfElse, -27273042329631L, -27273042329631L, -27273042329632L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.Cosine, -27273042329640L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.Sine, -27273042329641L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329634L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329606L, -27273042329634L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329635L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.AddSubtract, -27273042329607L, -27273042329635L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		}, new ArchiveEntry2[8]
		{
			new ArchiveEntry2(-27273042329606L, -27273042329609L, -27273042329642L),
			new ArchiveEntry2(-27273042329636L, -27273042329638L, -27273042329642L),
			new ArchiveEntry2(-27273042329636L, -27273042329639L, -27273042329643L),
			new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329643L),
			new ArchiveEntry2(-27273042329637L, -27273042329639L, -27273042329643L),
			new ArchiveEntry2(-27273042329610L, -27273042329607L, 0L),
			new ArchiveEntry2(-27273042329637L, -27273042329638L, -27273042329642L),
			new ArchiveEntry2(-27273042329614L, -27273042329615L, -27273042329618L)
		}, new FontMetricsData[1]
		{
			new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
		}, new PathGeometry[1]
		{
			new PathGeometry(new PathPointType[4]
			{
				PathPointType.MoveTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.Close
			}, new long[8]
			{
				-27273042329614L,
				-27273042329615L,
				-27273042329623L,
				-27273042329624L,
				-27273042329640L,
				-27273042329641L,
				-27273042329629L,
				-27273042329633L
			}, 0L, 0L, FillMode2.Normal, true, true)
		}, new SegmentBounds(-27273042329636L, -27273042329638L), new SegmentBounds(-27273042329637L, -27273042329639L));
		geometry.Kind(RenderFlags.None);
		// The path rectangle takes OriginalLeft and OriginalTop with the size from GetBounds. The
		// rectangle branch instead uses X(), Y(), Width() and Height().
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = Shape.GetBounds().Width;
		System.Drawing.RectangleF bounds = Shape.GetBounds();
		System.Drawing.RectangleF r = new System.Drawing.RectangleF(x, y, width, bounds.Height);
		// The current smoothing mode is saved here so it can be put back after the antialiased
		// drawing.
		System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		// One pen is created up front and shared by every path outline.
		System.Drawing.Pen pen2 = CapRenderer.CreatePen(Shape.Line());
		// BuildPaths lays the geometry out in rectangle r; when it yields no paths, the method
		// returns without drawing the label.
		System.Drawing.Drawing2D.GraphicsPath[] paths = geometry.BuildPaths(r.X, r.Y, r.Width, r.Height);
		int pathCount = paths.Length;
		if (pathCount == 0)
		{
			return;
		}
		// Each path is filled before it is stroked, so the outline lands on top of the fill. A new
		// brush is created for each path, sized from that path.
		for (int i = 0; i < pathCount; i++)
		{
			if (!Shape.GetFill().IsNone())
			{
				System.Drawing.Brush brush2 = CapRenderer.CreatePathBrush(Shape.GetFill(), paths[i]);
				Canvas.FillPath(brush2, paths[i]);
			}
			if (!Shape.Line().IsNone())
			{
				Canvas.DrawPath(pen2, paths[i]);
			}
		}
		// The label is drawn while antialiasing is still on, and only then is the saved smoothing
		// mode restored.
		DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Places the text in a box starting 17% from the left and 21% from the top, 65% wide and 60%
	/// tall. For bounds of 100 by 50 at the origin, the box is (17, 10.5, 65, 30).
	/// </summary>
	internal override void DrawLabel()
	{
		float left = Shape.GetBounds().X + Shape.GetBounds().Width * 0.17f;
		float top = Shape.GetBounds().Y + Shape.GetBounds().Height * 0.21f;
		float width = Shape.GetBounds().Width * 0.65f;
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, width, Shape.GetBounds().Height * 0.6f);
		if (!Shape.Line().IsNone())
		{
			// Shrinks the box by half the line width on each side, so a 2-unit line turns 65 by 30
			// into 63 by 28.
			rect.Inflate((float)(0f - Shape.Line().Width()) / 2f, (float)(0f - Shape.Line().Width()) / 2f);
		}
		// Left-aligned text is pushed right by the font padding, and right-aligned text loses that
		// much width. Any other alignment keeps the box as it is.
		float padding = CapRenderer.MeasureFontPadding(Shape.Font());
		if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || Shape.GetHorizontalAlignment() == ShapeStyleKind.LeftIndent)
		{
			rect.X += padding;
		}
		else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || Shape.GetHorizontalAlignment() == ShapeStyleKind.RightIndent)
		{
			rect.Width -= padding;
		}
		// The margins shift the box's left and top edges without changing its size.
		rect.X += (float)Shape.GetMargins().GetLeft();
		rect.Y += (float)Shape.GetMargins().GetTop();
		// The finished box, text, format, font, colour and both alignments go to CapRenderer,
		// which draws the text.
		CapRenderer.DrawRotatedText(Canvas, Shape, rect, Shape.Text(), Shape.GetTextFormat(), Shape.Font(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}
