/*
 * Draws one preset shape onto a canvas through GDI+. The constructor first mirrors the canvas
 * according to the shape's flip value, so every later drawing call lands in the flipped space.
 * DrawShape then builds a PresetGeometry from up to three adjustment values, a formula table,
 * handles, adjust handles and three path definitions. It turns that geometry into GraphicsPaths
 * sized to the shape's frame, strokes one of them with antialiasing when the line format allows,
 * draws the label and restores the canvas's earlier smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class FlipTransformStep : ShapeRenderer7 {
    internal FlipTransformStep(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape) {
        // Picks a mirror matrix from the flip value, and the chosen matrix is combined with the
        // canvas's current transform. Only the values 2, 3 and 4 change anything; any other value
        // leaves the canvas as it is.
        switch (Shape.Flip) {
        case 3:
            // With matrix elements (m11, m12, m21, m22, dx, dy), a point maps as x' = -x + W and
            // y' = -y + H, which mirrors on both axes. For example, with bounds 200 wide and 100
            // tall, (50, 10) maps to (150, 90).
            System.Drawing.Drawing2D.Matrix bothFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, Shape.GetBounds().Width, Shape.GetBounds().Height);
            Canvas.MultiplyTransform(bothFlip);
            bothFlip.Dispose();
            break;
        case 2:
            System.Drawing.RectangleF bounds = Shape.GetBounds();
            // Maps (x, y) to (x, H - y), so only the vertical direction is mirrored. The bounds
            // are read once into a local here, while the other two cases call GetBounds inline.
            System.Drawing.Drawing2D.Matrix verticalFlip = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, bounds.Height);
            Canvas.MultiplyTransform(verticalFlip);
            verticalFlip.Dispose();
            break;
        case 4:
            // Maps (x, y) to (W - x, y), so only the horizontal direction is mirrored. For
            // example, with a width of 200, x = 50 maps to 150 and y is unchanged.
            System.Drawing.Drawing2D.Matrix horizontalFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, Shape.GetBounds().Width, 0f);
            Canvas.MultiplyTransform(horizontalFlip);
            horizontalFlip.Dispose();
            break;
        }
    }

    /// <summary>
    /// Builds the full geometry description on every call, then renders it into the frame at the
    /// stored original position.
    /// </summary>
    internal override void DrawShape() {
        long adjust1, adjust2, adjust3;
        int key = 5;
        // Falls back to all three defaults when the adjustment list is null or empty. When only
        // some values are present, each missing slot gets its own default. For example, Values =
        // [30000] gives 30000, 50000 and 12500.
        if (Shape.Adjustments == null || Shape.Adjustments.Values.Count <= 0) {
            adjust1 = 25000L;
            adjust2 = 50000L;
            adjust3 = 12500L;
        } else {
            // Convert.ToInt64 accepts any convertible value, so a double stored here is rounded to
            // the nearest integer, and a value that cannot be converted throws.
            adjust1 = System.Convert.ToInt64(Shape.Adjustments.Values[0]);
            adjust2 = Shape.Adjustments.Values.Count > 1 ? System.Convert.ToInt64(Shape.Adjustments.Values[1]) : 50000L;
            adjust3 = Shape.Adjustments.Values.Count > 2 ? System.Convert.ToInt64(Shape.Adjustments.Values[2]) : 12500L;
        }

        // The three adjustment values are paired with names produced by DecodeString using the key
        // above. The first is read as adjust1, so their order must match the adjustment list.
        NamedValue[] adjustValues = new NamedValue[] {
            new NamedValue(RecordTableEnumerator.DecodeString("", key), adjust1),
            new NamedValue(RecordTableEnumerator.DecodeString("", key), adjust2),
            new NamedValue(RecordTableEnumerator.DecodeString("", key), adjust3)
        };

        // Each formula entry holds a decoded name, an operation kind and three long operands.
        // Operands are plain literals such as 100000 or 2, or large coded values that
        // PresetGeometry resolves. The last four entries pass true as the final argument, while
        // every earlier one passes false.
        FormulaToken5[] formulas = new FormulaToken5[] {
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.Pin, 0L, 27273042316901L, 100000L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.Pin, 25000L, 27273042316902L, 75000L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, 100000L, 0L, -27273042329612L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329614L, 1L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329612L, 0L, -27273042329615L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.Max, 0L, -27273042329616L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.Pin, -27273042329617L, 27273042316903L, -27273042329612L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329619L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329620L, -27273042329655L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329655L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329603L, -27273042329618L, 100000L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, 4L, -27273042329625L, -27273042329602L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329621L, -27273042329621L, -27273042329602L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329621L, 0L, -27273042329627L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329626L, -27273042329628L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329621L, 1L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329626L, -27273042329630L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329630L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329627L, 0L, -27273042329625L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329620L, -27273042329620L, -27273042329602L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329620L, 0L, -27273042329635L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329626L, -27273042329636L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329637L, -27273042329634L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329625L, -27273042329634L, -27273042329638L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329639L, -27273042329625L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329640L, -27273042329634L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329627L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329625L, 14L, 16L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddDivide, -27273042329643L, -27273042329642L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329637L, -27273042329642L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329638L, -27273042329642L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329620L, 1L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329626L, -27273042329647L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329648L, -27273042329642L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329647L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329641L, -27273042329642L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329629L, -27273042329634L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329627L, -27273042329627L, -27273042329652L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329625L, false),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329602L, 1L, 8L, true),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaToken5(RecordTableEnumerator.DecodeString("", key), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };

        // Each handle entry carries three coded values. The fourth passes 0 as its third value,
        // unlike the other three.
        ArchiveEntry2[] handles = new ArchiveEntry2[] {
            new ArchiveEntry2(-27273042329606L, -27273042329627L, -27273042329656L),
            new ArchiveEntry2(-27273042329655L, -27273042329644L, -27273042329657L),
            new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329658L),
            new ArchiveEntry2(-27273042329624L, -27273042329644L, 0L)
        };

        // Each adjust-handle entry fills one of two three-value groups and puts long.MaxValue in
        // all three slots of the other group. The first and third entries fill the second group,
        // and the second entry fills the first group. The bounds 0 to 100000 and 25000 to 75000
        // match the bounds used by the first two formulas.
        FontMetricsData[] adjustHandles = new FontMetricsData[] {
            new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329627L),
            new FontMetricsData(false, 27273042316902L, 25000L, 75000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329611L),
            new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329654L)
        };

        // With one point for each MoveTo or LineTo, two for each QuadraticBezierTo and none for
        // Close, these 15 commands use 20 points. That is the 40 x,y values in the first path's
        // coordinate array.
        PathPointType[] bodyCommands = new PathPointType[] {
            PathPointType.MoveTo, PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.QuadraticBezierTo,
            PathPointType.LineTo, PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.LineTo,
            PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.QuadraticBezierTo, PathPointType.LineTo,
            PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.Close
        };
        // These commands use 9 points, matching the 18 values of the second path's coordinate
        // array.
        PathPointType[] foldCommands = new PathPointType[] {
            PathPointType.MoveTo, PathPointType.LineTo, PathPointType.LineTo, PathPointType.QuadraticBezierTo,
            PathPointType.LineTo, PathPointType.LineTo, PathPointType.QuadraticBezierTo, PathPointType.Close
        };
        // Repeats the body command list and then adds four MoveTo/LineTo pairs. That makes 28
        // points, which matches the 56 values of the third path.
        PathPointType[] outlineCommands = new PathPointType[] {
            PathPointType.MoveTo, PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.QuadraticBezierTo,
            PathPointType.LineTo, PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.LineTo,
            PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.QuadraticBezierTo, PathPointType.LineTo,
            PathPointType.QuadraticBezierTo, PathPointType.LineTo, PathPointType.Close,
            PathPointType.MoveTo, PathPointType.LineTo, PathPointType.MoveTo, PathPointType.LineTo,
            PathPointType.MoveTo, PathPointType.LineTo, PathPointType.MoveTo, PathPointType.LineTo
        };

        // The three paths differ in fill mode: Normal for the body, DarkenLess for the second path
        // and None for the outline. Only the outline passes true for the first flag.
        PathGeometry[] paths = new PathGeometry[] {
            new PathGeometry(bodyCommands, new long[]{-27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L, -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L, -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L}, 0L, 0L, FillMode2.Normal, false, false),
            new PathGeometry(foldCommands, new long[]{-27273042329621L, -27273042329652L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329622L, -27273042329652L, -27273042329606L, -27273042329653L, -27273042329621L, -27273042329652L}, 0L, 0L, FillMode2.DarkenLess, false, false),
            new PathGeometry(outlineCommands, new long[]{-27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L, -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L, -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L, -27273042329620L, -27273042329645L, -27273042329620L, -27273042329638L, -27273042329623L, -27273042329638L, -27273042329623L, -27273042329645L, -27273042329621L, -27273042329629L, -27273042329621L, -27273042329652L, -27273042329622L, -27273042329652L, -27273042329622L, -27273042329629L}, 0L, 0L, FillMode2.None, true, false)
        };

        // The two SegmentBounds each take a pair of coded values, and PresetGeometry receives
        // every table built above in this order.
        PresetGeometry geometry = new PresetGeometry(adjustValues, formulas, handles, adjustHandles, paths, new SegmentBounds(-27273042329620L, -27273042329627L), new SegmentBounds(-27273042329623L, -27273042329646L));
        geometry.Kind(RenderFlags.None);

        // The frame is placed at OriginalLeft/OriginalTop, so the paths are built in the same
        // space the constructor's flip matrix was set up for.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(OriginalLeft, OriginalTop, Shape.Frame.Width, Shape.Frame.Height);
        // The current smoothing mode is saved so that it can be put back once the label has been
        // drawn.
        System.Drawing.Drawing2D.SmoothingMode previousMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.GetLineFormat());
        // The built paths are sized from the frame rectangle's position, width and height.
        System.Drawing.Drawing2D.GraphicsPath[] shapePaths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // With no paths built, nothing further is drawn, including the label.
        if (shapePaths.Length == 0) {
            return;
        }
        // When the line format is None, the stroke is skipped but the label is still drawn below.
        if (!Shape.GetLineFormat().IsNone()) {
            // Strokes the second built path with the pen created from the shape's line format.
            Canvas.DrawPath(pen, shapePaths[1]);
        }
        // The label is drawn while antialiasing is still on, because the earlier mode is restored
        // only after this call.
        base.DrawLabel();
        Canvas.SetSmoothingMode(previousMode);
    }
}
