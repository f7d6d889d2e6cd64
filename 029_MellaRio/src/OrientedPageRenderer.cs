/*
 * Renders a preset shape and its text onto a canvas. The constructor first multiplies a mirror or
 * half-turn matrix into the canvas transform according to the shape's flip mode, so every later
 * fill, stroke and text call on that canvas is drawn in the flipped space. DrawShape builds a
 * preset geometry from the shape's two adjustment values, 48 formula tokens, five connection
 * entries, one handle and five path definitions. It turns that geometry into GDI+ paths sized to
 * the shape's frame, fills and strokes them with anti-aliasing on, and then calls DrawLabel.
 * DrawLabel places the text in an inner rectangle of the frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Shape renderer whose constructor sets up the flipped canvas space and whose DrawShape and
/// DrawLabel overrides do the drawing for this preset geometry.
/// </summary>
internal class OrientedPageRenderer : ShapeRenderer7
{
	/// <summary>
	/// The transform is applied here rather than in DrawShape, so it covers everything later drawn
	/// on this canvas. Flip mode 1 and any value other than 2, 3 or 4 leave the canvas untouched.
	/// </summary>
	internal OrientedPageRenderer(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
	{
		switch (Shape.FlipMode)
		{
			case 1:
				break;
			case 2:
				{
					// The matrix maps (x, y) to (x, H - y), which mirrors the shape top to bottom
					// within its own height. With H = 100, the point (30, 10) becomes (30, 90),
					// and the edges y = 0 and y = 100 swap places.
					Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.GetBounds().Height);
					Canvas.MultiplyTransform(matrix);
					// The matrix is disposed right after use because it only exists to be
					// multiplied into the canvas transform.
					matrix.Dispose();
					break;
				}
			case 3:
				{
					// The matrix maps (x, y) to (W - x, H - y), which is a half turn about the
					// centre of the bounds. With W = 200 and H = 100, the point (30, 10) becomes
					// (170, 90).
					Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.GetBounds().Width, Shape.GetBounds().Height);
					Canvas.MultiplyTransform(matrix);
					matrix.Dispose();
					break;
				}
			case 4:
				{
					// The matrix maps (x, y) to (W - x, y), which mirrors the shape left to right.
					// With W = 200, the point (30, 10) becomes (170, 10).
					Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.GetBounds().Width, 0f);
					Canvas.MultiplyTransform(matrix);
					matrix.Dispose();
					break;
				}
		}
	}

	/// <summary>
	/// Assembles the preset geometry and draws it in four stages: adjustments, formulas and path
	/// data, then path building, then fill and stroke, then the label. The canvas smoothing mode is
	/// switched to anti-aliasing and put back after the label is drawn.
	/// </summary>
	internal override void DrawShape()
	{
		long adjust1;
		long adjust2;
		// A missing adjustment list and an empty one both fall back to the same pair of defaults,
		// -20833 and 62500.
		if (Shape.Adjustments == null)
		{
			adjust1 = -20833L;
			adjust2 = 62500L;
		}
		else if (Shape.Adjustments.Values.Count <= 0)
		{
			adjust1 = -20833L;
			adjust2 = 62500L;
		}
		else
		{
			// Convert.ToInt64 rounds a fractional value to the nearest even integer, so 2.5
			// becomes 2. It throws if the stored value cannot be converted. When only one value is
			// present, the second adjustment keeps its default of 62500.
			adjust1 = Convert.ToInt64(Shape.Adjustments.Values[0]);
			adjust2 = Shape.Adjustments.Values.Count > 1 ? Convert.ToInt64(Shape.Adjustments.Values[1]) : 62500L;
		}

		int stringKey = 6;
		// The two adjustment values go into the geometry as named values. The formula tokens below
		// can refer to them alongside earlier token results.
		NamedValue[] adjustValues = new NamedValue[2];
		adjustValues[0] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), adjust1);
		adjustValues[1] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), adjust2);

		// Each token pairs a name with an operation kind and up to three operands. The operands
		// mix literal numbers with the large negative codes that also appear in the connection,
		// handle and path data. Tokens 43 to 47 are the only ones built with the last flag set to
		// true.
		FormulaToken5[] formulas = new FormulaToken5[48];
		formulas[0] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
		formulas[1] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
		formulas[2] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false);
		formulas[3] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false);
		formulas[4] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.Cat2, -27273042329655L, -27273042329612L, -27273042329613L, false);
		formulas[5] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.Sat2, -27273042329656L, -27273042329612L, -27273042329613L, false);
		formulas[6] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.Cat2, -27273042329656L, -27273042329616L, -27273042329617L, false);
		formulas[7] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.Sat2, -27273042329655L, -27273042329616L, -27273042329617L, false);
		formulas[8] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false);
		formulas[9] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329607L, -27273042329619L, 0L, false);
		formulas[10] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329620L, 0L, -27273042329614L, false);
		formulas[11] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329621L, 0L, -27273042329615L, false);
		formulas[12] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.Mod, -27273042329622L, -27273042329623L, 0L, false);
		formulas[13] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329604L, 6600L, 21600L, false);
		formulas[14] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329624L, 0L, -27273042329625L, false);
		formulas[15] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329626L, 1L, 3L, false);
		formulas[16] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329604L, 1800L, 21600L, false);
		formulas[17] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329627L, -27273042329628L, 0L, false);
		formulas[18] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329629L, -27273042329622L, -27273042329624L, false);
		formulas[19] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329629L, -27273042329623L, -27273042329624L, false);
		formulas[20] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329630L, -27273042329614L, 0L, false);
		formulas[21] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329631L, -27273042329615L, 0L, false);
		formulas[22] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329604L, 4800L, 21600L, false);
		formulas[23] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329627L, 2L, 1L, false);
		formulas[24] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329634L, -27273042329635L, 0L, false);
		formulas[25] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329636L, -27273042329622L, -27273042329624L, false);
		formulas[26] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329636L, -27273042329623L, -27273042329624L, false);
		formulas[27] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329637L, -27273042329614L, 0L, false);
		formulas[28] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329638L, -27273042329615L, 0L, false);
		formulas[29] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329604L, 1200L, 21600L, false);
		formulas[30] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329604L, 600L, 21600L, false);
		formulas[31] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329614L, -27273042329642L, 0L, false);
		formulas[32] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329632L, -27273042329641L, 0L, false);
		formulas[33] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddSubtract, -27273042329639L, -27273042329628L, 0L, false);
		formulas[34] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 2977L, 21600L, false);
		formulas[35] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 3262L, 21600L, false);
		formulas[36] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 17087L, 21600L, false);
		formulas[37] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 17337L, 21600L, false);
		formulas[38] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 67L, 21600L, false);
		formulas[39] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 21577L, 21600L, false);
		formulas[40] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 21582L, 21600L, false);
		formulas[41] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 1235L, 21600L, false);
		formulas[42] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.At2, -27273042329612L, -27273042329613L, 0L, false);
		formulas[43] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true);
		formulas[44] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true);
		formulas[45] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		formulas[46] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		formulas[47] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);

		// Five connection entries, each with three operands. Entry 2 is the only one whose third
		// operand is 0.
		ArchiveEntry2[] connections = new ArchiveEntry2[5];
		connections[0] = new ArchiveEntry2(-27273042329650L, -27273042329607L, -27273042329657L);
		connections[1] = new ArchiveEntry2(-27273042329606L, -27273042329651L, -27273042329658L);
		connections[2] = new ArchiveEntry2(-27273042329652L, -27273042329607L, 0L);
		connections[3] = new ArchiveEntry2(-27273042329606L, -27273042329653L, -27273042329659L);
		connections[4] = new ArchiveEntry2(-27273042329614L, -27273042329615L, -27273042329654L);

		FontMetricsData[] handles = new FontMetricsData[1];
		// The single handle has two range pairs, each spanning -2147483647 to 2147483647, that is,
		// plus and minus int.MaxValue. It is built with false as its first argument.
		handles[0] = new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L);

		PathGeometry[] pathDefinitions = new PathGeometry[5];
		PathPointType[] cloudPoints = new PathPointType[13];
		cloudPoints[0] = PathPointType.MoveTo;
		cloudPoints[1] = PathPointType.ArcTo;
		cloudPoints[2] = PathPointType.ArcTo;
		cloudPoints[3] = PathPointType.ArcTo;
		cloudPoints[4] = PathPointType.ArcTo;
		cloudPoints[5] = PathPointType.ArcTo;
		cloudPoints[6] = PathPointType.ArcTo;
		cloudPoints[7] = PathPointType.ArcTo;
		cloudPoints[8] = PathPointType.ArcTo;
		cloudPoints[9] = PathPointType.ArcTo;
		cloudPoints[10] = PathPointType.ArcTo;
		cloudPoints[11] = PathPointType.ArcTo;
		// The outline starts with a MoveTo that takes two values, 3900 and 14370. Each of the
		// eleven ArcTo steps then takes four values, which accounts for all 46 numbers. The path
		// is defined on a 43200 by 43200 grid, has normal fill and sets both trailing flags.
		pathDefinitions[0] = new PathGeometry(cloudPoints, new long[] { 3900L, 14370L, 6753L, 9190L, -11429249L, 7426832L, 5333L, 7267L, -8646143L, 5396714L, 4365L, 5945L, -8748475L, 5983381L, 4857L, 6595L, -7859164L, 7034504L, 5333L, 7273L, -4722533L, 6541615L, 6775L, 9220L, -2776035L, 7816140L, 5785L, 7867L, 37501L, 6842000L, 6752L, 9215L, 1347096L, 6910353L, 7720L, 10543L, 3974558L, 4542661L, 4360L, 5918L, -16496525L, 8804134L, 4345L, 5945L, -14809710L, 9151131L }, 43200L, 43200L, FillMode2.Normal, true, true);

		PathPointType[] firstBubblePoints = new PathPointType[3];
		firstBubblePoints[0] = PathPointType.MoveTo;
		firstBubblePoints[1] = PathPointType.ArcTo;
		// Each of the three small paths is one MoveTo taking two values followed by one ArcTo
		// taking four, six values in all. The radius operand is repeated in both size slots of the
		// arc, and the final operand is 21600000 for each of them. Width and height are given as 0
		// here, unlike the 43200 grid used by paths 0 and 4.
		pathDefinitions[1] = new PathGeometry(firstBubblePoints, new long[] { -27273042329643L, -27273042329615L, -27273042329642L, -27273042329642L, 0L, 21600000L }, 0L, 0L, FillMode2.Normal, true, true);

		PathPointType[] secondBubblePoints = new PathPointType[3];
		secondBubblePoints[0] = PathPointType.MoveTo;
		secondBubblePoints[1] = PathPointType.ArcTo;
		pathDefinitions[2] = new PathGeometry(secondBubblePoints, new long[] { -27273042329644L, -27273042329633L, -27273042329641L, -27273042329641L, 0L, 21600000L }, 0L, 0L, FillMode2.Normal, true, true);

		PathPointType[] thirdBubblePoints = new PathPointType[3];
		thirdBubblePoints[0] = PathPointType.MoveTo;
		thirdBubblePoints[1] = PathPointType.ArcTo;
		pathDefinitions[3] = new PathGeometry(thirdBubblePoints, new long[] { -27273042329645L, -27273042329640L, -27273042329628L, -27273042329628L, 0L, 21600000L }, 0L, 0L, FillMode2.Normal, true, true);

		PathPointType[] arcPoints = new PathPointType[22];
		arcPoints[0] = PathPointType.MoveTo;
		arcPoints[1] = PathPointType.ArcTo;
		arcPoints[2] = PathPointType.MoveTo;
		arcPoints[3] = PathPointType.ArcTo;
		arcPoints[4] = PathPointType.MoveTo;
		arcPoints[5] = PathPointType.ArcTo;
		arcPoints[6] = PathPointType.MoveTo;
		arcPoints[7] = PathPointType.ArcTo;
		arcPoints[8] = PathPointType.MoveTo;
		arcPoints[9] = PathPointType.ArcTo;
		arcPoints[10] = PathPointType.MoveTo;
		arcPoints[11] = PathPointType.ArcTo;
		arcPoints[12] = PathPointType.MoveTo;
		arcPoints[13] = PathPointType.ArcTo;
		arcPoints[14] = PathPointType.MoveTo;
		arcPoints[15] = PathPointType.ArcTo;
		arcPoints[16] = PathPointType.MoveTo;
		arcPoints[17] = PathPointType.ArcTo;
		arcPoints[18] = PathPointType.MoveTo;
		arcPoints[19] = PathPointType.ArcTo;
		arcPoints[20] = PathPointType.MoveTo;
		arcPoints[21] = PathPointType.ArcTo;
		// Eleven separate MoveTo and ArcTo pairs give 66 values, six for each pair. This path uses
		// FillMode2.None and false for its last flag, so it differs from the other four paths,
		// which use Normal fill and true.
		pathDefinitions[4] = new PathGeometry(arcPoints, new long[] { 4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L, 6928L, 34899L, 4360L, 5918L, 4416628L, 686848L, 16478L, 39090L, 6752L, 9215L, 8257449L, 844866L, 28827L, 34751L, 6752L, 9215L, 387196L, 959901L, 34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L, 41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L, 38324L, 5426L, 4857L, 6595L, -824660L, 891534L, 29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L, 22141L, 4720L, 4365L, 5945L, -9809656L, 1061181L, 14000L, 5192L, 6753L, 9190L, -4002417L, 739161L, 4127L, 15789L, 6753L, 9190L, 9459261L, 711490L }, 43200L, 43200L, FillMode2.None, true, false);

		// The two SegmentBounds arguments pair further codes that the geometry resolves when it is
		// built.
		PresetGeometry geometry = new PresetGeometry(adjustValues, formulas, connections, handles, pathDefinitions, new SegmentBounds(-27273042329646L, -27273042329647L), new SegmentBounds(-27273042329648L, -27273042329649L));
		geometry.Kind(RenderFlags.None);

		// The bounds take their position from OriginalLeft and OriginalTop, but their size from
		// the shape's frame.
		float left = OriginalLeft;
		float top = OriginalTop;
		RectangleF widthRect = Shape.GetFrame();
		float width = widthRect.Width;
		RectangleF heightRect = Shape.GetFrame();
		float height = heightRect.Height;
		RectangleF bounds = new RectangleF(left, top, width, height);

		// The current smoothing mode is kept so it can be restored after the label has been drawn
		// with anti-aliasing.
		SmoothingMode previousMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The pen is created from the line settings before checking whether the line is drawn at
		// all.
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		// BuildPaths evaluates the geometry against these bounds and returns the GDI+ paths to
		// paint. If it returns none, the method stops here and draws no label.
		GraphicsPath[] paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int pathCount = paths.Length;
		if (pathCount == 0)
		{
			return;
		}
		for (int index = 0; index < pathCount - 1; index++)
		{
			if (!Shape.GetFill().IsNone())
			{
				// The brush is built for each path separately, because CreatePathBrush receives
				// the specific path it will fill.
				Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), paths[index]);
				Canvas.FillPath(brush, paths[index]);
			}
			// Fill and stroke are each skipped on their own when the shape's fill or line is None.
			// A shape with neither still reaches DrawLabel.
			if (!Shape.GetLine().IsNone())
			{
				Canvas.DrawPath(pen, paths[index]);
			}
		}
		// The label is drawn while anti-aliasing is still active, and only after that is the
		// earlier smoothing mode restored.
		DrawLabel();
		Canvas.SetSmoothingMode(previousMode);
	}

	/// <summary>
	/// Places the text in a rectangle that starts 16% in from the left of the frame and 23% down
	/// from the top, and covers 60% of the frame's width and height. The rectangle is then shrunk
	/// by the line width, shifted or narrowed by the font padding and moved by the margins, and
	/// finally drawn with the shape's rotation-aware text routine.
	/// </summary>
	internal override void DrawLabel()
	{
		// The insets stay zero unless the parent check below fills them in.
		float insetX = 0f;
		float insetY = 0f;
		RectangleF xRect = Shape.GetFrame();
		float x = xRect.X;
		RectangleF xWidthRect = Shape.GetFrame();
		float x0 = x + xWidthRect.Width * 0.16f;
		RectangleF yRect = Shape.GetFrame();
		float y = yRect.Y;
		RectangleF yHeightRect = Shape.GetFrame();
		float y0 = y + yHeightRect.Height * 0.23f;
		RectangleF widthRect = Shape.GetFrame();
		float width = widthRect.Width * 0.6f;
		RectangleF heightRect = Shape.GetFrame();
		// Example: a frame of (10, 20, 200, 100) gives x0 = 10 + 32 = 42, y0 = 20 + 23 = 43, width
		// 120 and height 60.
		RectangleF textRect = new RectangleF(x0, y0, width, heightRect.Height * 0.6f);
		if (!Shape.GetLine().IsNone())
		{
			// A negative Inflate pulls every side in by half the line weight. With weight 4, the
			// rectangle (42, 43, 120, 60) becomes (44, 45, 116, 56), so the text stays inside the
			// stroke.
			textRect.Inflate(-(Shape.GetLine().GetWeight() / 2f), -(Shape.GetLine().GetWeight() / 2f));
		}
		float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
		// Right and Distributed alignment move the text start right by the padding. Left and
		// Justify trim the width instead. Any other alignment leaves the rectangle unchanged.
		if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Right)
		{
			textRect.X += padding;
		}
		else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Distributed)
		{
			textRect.X += padding;
		}
		else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left)
		{
			textRect.Width -= padding;
		}
		else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Justify)
		{
			textRect.Width -= padding;
		}
		// The left and top margins only move the rectangle. Its width and height stay as they are.
		textRect.X += (float)Shape.GetMargins().GetLeft();
		textRect.Y += (float)Shape.GetMargins().GetTop();
		// The text inset is only looked up when the shape has a parent whose Kind is 0. Otherwise
		// the zero insets leave the rectangle where it is.
		if (Shape.parent != null && Shape.parent.Kind == 0)
		{
			ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
		}
		// The insets are subtracted, so positive insets move the text up and to the left.
		textRect.X -= insetX;
		textRect.Y -= insetY;
		// The final rectangle, together with the shape's text, format, font, colour and both
		// alignments, is handed to DrawRotatedText. The canvas transform set in the constructor
		// applies to it as well.
		CapRenderer.DrawRotatedText(Canvas, Shape, textRect, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}
