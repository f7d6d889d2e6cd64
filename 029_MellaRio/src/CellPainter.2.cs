/*
 * Paints spreadsheet shapes, cell text boxes, form controls and pictures onto a Canvas, with the
 * painting methods each taking a Canvas and the ShapeNode that supplies geometry and style. Text
 * painters derive a text rectangle from the node box and pass it to PaintFactory.auev: they inset
 * it by half the line width, shift it by an alignment indent and grow it to the font height.
 * Control painters build fixed pixel layouts from system colors, and picture painters load, crop
 * or gray an image before framing it. Several border painters clear the node.apvf() arrow styles
 * before building a pen, and PaintArrowConnector stores endpoints on the node that PaintArrowLine
 * reads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial struct CellPainter {

    /// <summary>
    /// Lays out and draws a cell text box anchored on node.OuterBounds. PaintBackground first fills
    /// and frames the node. The text rectangle is then shrunk, shifted for alignment, offset by
    /// node.Marker and stretched to the font height, and PaintFactory.auev draws the text into it.
    /// The order matters: the border inset works on the unshifted box, and the height fix runs last
    /// so it sees the final Y.
    /// </summary>
    internal static void PaintHeaderCell(Canvas context, ShapeNode node) {
        PaintBackground(context, node);
        RectangleF bounds = node.OuterBounds;

        // Pulls each edge in by half the border width so the text stays off the stroke. This only
        // happens when afuo() is false, the same test that lets PaintBackground draw the border. A
        // width of 2 shrinks a 100 by 20 box to 98 by 18.
        if (!node.apvf().afuo())
            bounds.Inflate(-(node.apvf().afuv() / 2f), -(node.apvf().afuv() / 2f));

        // The indent comes from PaintFactory.auev for the node font and is applied on one side
        // only, chosen by StartKind.
        float indent = PaintFactory.auev(node.apvn());

        // Left and Center move the box right by the indent while keeping its width, so both edges
        // shift. General and Right keep X and trim the width, so only the right edge moves in. Any
        // other StartKind leaves the box as it is.
        if (node.StartKind == ShapeKind2.Left || node.StartKind == ShapeKind2.Center)
            bounds.X += indent;
        else if (node.StartKind == ShapeKind2.General || node.StartKind == ShapeKind2.Right)
            bounds.Width -= indent;

        // The node.Marker offsets are added after alignment, moving the whole box without changing
        // its size.
        bounds.X += (float)node.Marker.GetLeft();
        bounds.Y += (float)node.Marker.GetTop();

        // A box shorter than the font is grown to exactly the font height around its original
        // center. Height 10 with a 16-high font gives shift 3, so Y moves up 3 and the height
        // becomes 16, keeping the middle where it was.
        if (bounds.Height < node.apvn().Height) {
            float shift = (node.apvn().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)node.apvn().Height);
        }

        // Text, resize mode, font, color and both alignment kinds all come from the node, so this
        // painter only supplies the rectangle.
        PaintFactory.auev(context, node, bounds, node.apvy(), node.ResizeMode, node.apvn(), node.apvo(), node.StartKind, node.EndKind);
    }

    /// <summary>
    /// Draws a straight line across the node box. Whether apve() or apvg() is zero picks a
    /// vertical, horizontal or diagonal line, and node.Level picks its direction. Nothing is drawn
    /// when node.apvf().afuo() is true. Ends styled PaintSource.Open are pulled in along the line
    /// by 0.6 of the line width, so a width of 5 shortens that end by 3. Only the diagonal branch
    /// writes node.StartPoint and node.EndPoint.
    /// </summary>
    internal static void PaintArrowConnector(Canvas context, ShapeNode node) {
        if (node.apvf().afuo())
            return;

        Pen pen = PaintFactory.auev(node.apvf());
        double lineWidth = node.apvf().afuv();

        PaintSource beginStyle = node.apvf().afuw();
        // The begin and end offsets are kept separate because Level decides which geometric end of
        // the line gets which one.
        double beginOffset = beginStyle == PaintSource.Open ? lineWidth * 0.6f : 0d;

        PaintSource endStyle = node.apvf().afuz();
        double endOffset = endStyle == PaintSource.Open ? lineWidth * 0.6f : 0d;

        // Zero apve() means a vertical line at OuterBounds.X, running from OuterBounds.Y down to
        // Bounds.Bottom; the top and bottom come from different rectangles.
        if (node.apve() == 0f) {
            PointF start = new PointF(node.OuterBounds.X, node.OuterBounds.Y);
            PointF end = new PointF(node.OuterBounds.X, node.Bounds.Bottom);

            // Levels 1 and 4 draw top to bottom with the begin offset at the top. Every other
            // Level swaps the roles, putting the begin offset at the bottom and drawing upward.
            if (node.Level == 1 || node.Level == 4) {
                start.Y += (float)beginOffset;
                end.Y -= (float)endOffset;
                context.DrawLine(pen, start, end);
                return;
            }

            end.Y -= (float)beginOffset;
            start.Y += (float)endOffset;
            context.DrawLine(pen, end, start);
            return;
        }

        // Zero apvg() means a horizontal line at apvj() from apvh() to apvh() + apve(); this line
        // is positioned from apvh and apvj rather than from OuterBounds.
        if (node.apvg() == 0f) {
            PointF start = new PointF(node.apvh(), node.apvj());
            PointF end = new PointF(node.apvh() + node.apve(), node.apvj());

            // Levels 1 and 2 run left to right with the begin offset on the left; other levels
            // begin at the right end and draw leftward.
            if (node.Level == 1 || node.Level == 2) {
                start.X += (float)beginOffset;
                end.X -= (float)endOffset;
                context.DrawLine(pen, start, end);
                return;
            }

            end.X -= (float)beginOffset;
            start.X += (float)endOffset;
            context.DrawLine(pen, end, start);
            return;
        }

        // For a diagonal, the offsets are projected onto the line's direction so the trimmed ends
        // stay on the line. apve 3 and apvg 4 give length 5, and a begin offset of 3 becomes
        // beginX 1.8 and beginY 2.4.
        double length = Math.Sqrt(Math.Pow((double)node.apve(), 2d) + Math.Pow((double)node.apvg(), 2d));
        double beginX = node.apve() * beginOffset / length;
        double beginY = node.apvg() * beginOffset / length;
        double endX = node.apve() * endOffset / length;
        double endY = node.apvg() * endOffset / length;

        // These are the four corners of the apve by apvg box, measured from the OuterBounds
        // origin; each Level picks one diagonal and one direction across them.
        PointF topLeft = new PointF(node.OuterBounds.X, node.OuterBounds.Y);
        PointF bottomLeft = new PointF(node.OuterBounds.X, node.OuterBounds.Y + node.apvg());
        PointF bottomRight = new PointF(node.OuterBounds.X + node.apve(), node.OuterBounds.Y + node.apvg());
        PointF topRight = new PointF(node.OuterBounds.X + node.apve(), node.OuterBounds.Y);

        // Level 1 runs top-left to bottom-right, moving each end inward toward the other; the
        // trimmed endpoints are saved on the node for PaintArrowLine.
        if (node.Level == 1) {
            topLeft.X += (float)beginX;
            topLeft.Y += (float)beginY;
            bottomRight.X -= (float)endX;
            bottomRight.Y -= (float)endY;
            context.DrawLine(pen, topLeft, bottomRight);
            node.StartPoint = topLeft;
            node.EndPoint = bottomRight;
            return;
        }

        // Level 2 runs bottom-left to top-right, so the Y adjustments are reversed: the start
        // moves up and the end moves down.
        if (node.Level == 2) {
            bottomLeft.X += (float)beginX;
            bottomLeft.Y -= (float)beginY;
            topRight.X -= (float)endX;
            topRight.Y += (float)endY;
            context.DrawLine(pen, bottomLeft, topRight);
            node.StartPoint = bottomLeft;
            node.EndPoint = topRight;
            return;
        }

        // Level 3 is the Level 1 diagonal drawn backward, starting at bottom-right.
        if (node.Level == 3) {
            bottomRight.X -= (float)beginX;
            bottomRight.Y -= (float)beginY;
            topLeft.X += (float)endX;
            topLeft.Y += (float)endY;
            context.DrawLine(pen, bottomRight, topLeft);
            node.StartPoint = bottomRight;
            node.EndPoint = topLeft;
            return;
        }

        // Level 4, and any Level value not handled above, runs top-right to bottom-left.
        topRight.X -= (float)beginX;
        topRight.Y += (float)beginY;
        bottomLeft.X += (float)endX;
        bottomLeft.Y -= (float)endY;
        context.DrawLine(pen, topRight, bottomLeft);
        node.StartPoint = topRight;
        node.EndPoint = bottomLeft;
    }

    /// <summary>
    /// Uses the same layout as PaintHeaderCell with two differences. The box starts from
    /// node.Bounds instead of OuterBounds. General or Right alignment trims an extra 5 from the
    /// width, so an indent of 4 narrows the box by 9.
    /// </summary>
    internal static void PaintFooterCell(Canvas context, ShapeNode node) {
        PaintBackground(context, node);
        RectangleF bounds = node.Bounds;

        if (!node.apvf().afuo())
            bounds.Inflate(-(node.apvf().afuv() / 2f), -(node.apvf().afuv() / 2f));

        float indent = PaintFactory.auev(node.apvn());

        if (node.StartKind == ShapeKind2.Left || node.StartKind == ShapeKind2.Center)
            bounds.X += indent;
        else if (node.StartKind == ShapeKind2.General || node.StartKind == ShapeKind2.Right)
            bounds.Width -= indent + 5f;

        bounds.X += (float)node.Marker.GetLeft();
        bounds.Y += (float)node.Marker.GetTop();

        if (bounds.Height < node.apvn().Height) {
            float shift = (node.apvn().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)node.apvn().Height);
        }

        PaintFactory.auev(context, node, bounds, node.apvy(), node.ResizeMode, node.apvn(), node.apvo(), node.StartKind, node.EndKind);
    }

    /// <summary>
    /// Paints an ellipse-shaped text cell. It fills and outlines the ellipse that fits node.Bounds,
    /// then places the text in the largest axis-aligned rectangle that fits inside that ellipse.
    /// Unlike the header and footer painters, it does not call PaintBackground and applies no
    /// Marker offset.
    /// </summary>
    internal static void PaintLabelCell(Canvas context, ShapeNode node) {
        RectangleF bounds = node.Bounds;

        if (!node.Fill.IsNone()) {
            Brush brush = PaintFactory.auev(node.Fill, node.Bounds);
            context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        // Both arrow styles are set to PaintSource.None before PaintFactory.auev builds the pen
        // for the ellipse outline.
        if (!node.apvf().afuo()) {
            node.apvf().afup(PaintSource.None);
            node.apvf().afus(PaintSource.None);
            Pen pen = PaintFactory.auev(node.apvf());
            context.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        // The text box starts again from node.Bounds. It gets the same half-line-width inset as
        // the border before it is reduced to the ellipse's inscribed rectangle.
        RectangleF textBounds = node.Bounds;

        if (!node.apvf().afuo())
            textBounds.Inflate(-(node.apvf().afuv() / 2f), -(node.apvf().afuv() / 2f));

        // GetInscribedRectangle scales each axis by about 0.707 around the center, so the text
        // corners touch the ellipse at its 45-degree points. The alignment indent and the
        // font-height fix then act on that smaller box.
        textBounds = GetInscribedRectangle(textBounds, node.apvn().Height);
        float indent = PaintFactory.auev(node.apvn());

        if (node.StartKind == ShapeKind2.Left || node.StartKind == ShapeKind2.Center)
            textBounds.X += indent;
        else if (node.StartKind == ShapeKind2.General || node.StartKind == ShapeKind2.Right)
            textBounds.Width -= indent;

        if (textBounds.Height < node.apvn().Height) {
            float shift = (node.apvn().Height - textBounds.Height) / 2f;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, (float)node.apvn().Height);
        }

        PaintFactory.auev(context, node, textBounds, node.apvy(), node.ResizeMode, node.apvn(), node.apvo(), node.StartKind, node.EndKind);
    }

    /// <summary>
    /// Draws the node text with fixed settings instead of the node's own: clip resizing, black,
    /// Left start and Center end alignment. Only the text, the font and the font-height stretch of
    /// the box come from the node.
    /// </summary>
    internal static void PaintPlainCell(Canvas context, ShapeNode node) {
        RectangleF bounds = node.Bounds;

        if (bounds.Height < node.apvn().Height) {
            float shift = (node.apvn().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, (float)node.apvn().Height);
        }

        PaintFactory.auev(context, node, bounds, node.apvy(), ResizeMode.Clip, node.apvn(), Color.Black, ShapeKind2.Left, ShapeKind2.Center);
    }

    /// <summary>
    /// Draws a frame with an opening in its top edge and writes the node text centered on that
    /// edge. The gaps on either side of the text are 8 units each, unless the text is short, in
    /// which case the right gap grows to fill the rest of the top edge.
    /// </summary>
    internal static void PaintDimensionLine(Canvas context, ShapeNode node) {
        float leftGap = 8f;
        float rightGap = 8f;
        Pen pen = new Pen(Color.Black);
        SizeF textSize = context.MeasureString(node.apvy(), node.apvn());
        RectangleF frame = new RectangleF(node.apvh(), node.apvj(), node.apve(), node.apvg());

        // Text wider than the frame minus both gaps is cut to fit: width 40 with text 30 leaves a
        // text width of 24 and both gaps at 8. Otherwise rightGap takes up the slack: width 100
        // with text 30 gives rightGap 62, so the top-right stroke stops at X + 38, exactly where
        // the text ends.
        if (textSize.Width + leftGap + rightGap > node.apve())
            textSize.Width = node.apve() - leftGap - rightGap;
        else
            rightGap = node.apve() - leftGap - textSize.Width;

        // The path runs left stub, left side, bottom, right side, right stub. GraphicsPath joins
        // consecutive AddLine calls, so the join from the stub end back to the corner retraces the
        // stub. The bottom and side lines sit at Bottom - 1 to keep the stroke inside the frame
        // height.
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(frame.X, frame.Y, frame.X + leftGap, frame.Y);
        graphicsPath.AddLine(frame.X, frame.Y, frame.X, frame.Bottom - 1f);
        graphicsPath.AddLine(frame.X, frame.Bottom - 1f, frame.Right, frame.Bottom - 1f);
        graphicsPath.AddLine(frame.Right, frame.Bottom - 1f, frame.Right, frame.Y);
        graphicsPath.AddLine(frame.Right, frame.Y, frame.Right - rightGap, frame.Y);
        context.DrawPath(pen, graphicsPath);

        // The text rectangle starts after the left gap and is centered vertically on the top edge,
        // half above it and half below.
        RectangleF textRect = new RectangleF(frame.X + leftGap, frame.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
        context.DrawString(node.apvy(), node.apvn(), (Brush)new SolidBrush(Color.Black), textRect);
    }

    /// <summary>
    /// Paints a raised button face. A Control-colored fill comes first, then three edge passes
    /// whose order decides which line wins where they overlap, then the node text clipped to the
    /// node bounds.
    /// </summary>
    internal static void PaintBevelFrame(Canvas context, ShapeNode node) {
        Color face = Color.FromKnownColor(KnownColor.Control);
        Color shadow = Color.FromKnownColor(KnownColor.ControlDark);
        Color highlight = Color.White;
        Color dark = Color.Black;
        RectangleF bounds = node.Bounds;

        context.FillRectangle((Brush)new SolidBrush(face), bounds.X, bounds.Y, bounds.Width, bounds.Height);

        // The inner shadow runs one unit inside the bottom and right edges, just within the black
        // outer edge drawn later.
        GraphicsPath shadowPath = new GraphicsPath();
        shadowPath.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        shadowPath.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        context.DrawPath(new Pen(shadow), shadowPath);

        // A white highlight runs along the full top and left edges.
        GraphicsPath highlightPath = new GraphicsPath();
        highlightPath.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
        highlightPath.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
        context.DrawPath(new Pen(highlight), highlightPath);

        // The black outer edge on the bottom and right is drawn last, so it covers the ends of the
        // highlight at the bottom-left and top-right corners.
        GraphicsPath darkPath = new GraphicsPath();
        darkPath.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
        darkPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        context.DrawPath(new Pen(dark), darkPath);

        // The current clip is saved and put back after the text is drawn. Text longer than the
        // button therefore stops at its edge, and later painters see the original clip.
        RectangleF previousClip = context.ClipBounds();
        context.SetClip(node.Bounds);
        PaintFactory.auev(context, node, node.Bounds, node.apvy(), node.ResizeMode, node.apvn(), node.apvo(), node.StartKind, node.EndKind);
        context.SetClip(previousClip);
    }

    /// <summary>
    /// Paints a check box control. It draws the node background, then a 10 by 10 box set 5 units in
    /// from the left and centered vertically, with a mark chosen by node.Hyperlink. The caption
    /// goes to the right of the box, clipped to the remaining width.
    /// </summary>
    internal static void PaintCheckBox(Canvas context, ShapeNode node) {
        RectangleF bounds = new RectangleF(node.apvh(), node.apvj(), node.apve(), node.apvg());
        PaintBackground(context, node);

        float margin = 5f;
        float boxSize = 10f;
        // For a 20-high control, the box top is Y + 5, leaving 5 units above it and 5 below.
        RectangleF box = new RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);

        // Checked draws a two-stroke tick inside the box, and Mixed fills the box with a 50
        // percent black and white hatch. Any other value leaves the box empty.
        if (node.Hyperlink == Hyperlink.Checked) {
            GraphicsPath checkMark = new GraphicsPath();
            checkMark.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
            checkMark.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
            context.DrawPath(new Pen(Color.Black), checkMark);
        } else if (node.Hyperlink == Hyperlink.Mixed) {
            Brush hatch = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
            context.FillRectangle(hatch, box.X, box.Y, box.Width, box.Height);
        }

        // The outline is drawn after the mark so the hatch fill cannot cover it.
        context.DrawRectangle(new Pen(Color.Black), box.X, box.Y, box.Width, box.Height);

        SizeF textSize = context.MeasureString(node.apvy(), node.apvn());
        // The caption rectangle starts one unit right of the box, spans to the control's right
        // edge and is centered vertically on the measured text height.
        RectangleF textRect = new RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);

        // DrawString is given only a location, so the text is not wrapped. The temporary clip is
        // what stops long text at the control edge, and the previous clip is restored afterwards.
        RectangleF previousClip = context.ClipBounds();
        context.SetClip(textRect);
        context.DrawString(node.apvy(), node.apvn(), (Brush)new SolidBrush(node.apvo()), textRect.Location);
        context.SetClip(previousClip);
    }

    /// <summary>
    /// Paints a radio button the same way PaintCheckBox paints a check box. A 10 by 10 circle takes
    /// the place of the box, and a filled dot is drawn when node.Hyperlink is Checked; Mixed gets
    /// no special look here.
    /// </summary>
    internal static void PaintRadioButton(Canvas context, ShapeNode node) {
        RectangleF bounds = new RectangleF(node.apvh(), node.apvj(), node.apve(), node.apvg());
        PaintBackground(context, node);

        float margin = 5f;
        float circleSize = 10f;
        RectangleF circle = new RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - circleSize) / 2f, circleSize, circleSize);

        // The outline is drawn first and the white pie is filled one unit inside it, so the
        // interior is cleared without covering the ring. A sweep of 450 degrees still fills the
        // whole circle.
        context.DrawArc(new Pen(Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);

        Brush background = new SolidBrush(Color.White);
        context.FillPie(background, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);

        // The dot is half the circle's size and offset by 2.5, which puts its center at the
        // circle's center, 5 units in from each side.
        if (node.Hyperlink == Hyperlink.Checked)
            context.FillPie((Brush)new SolidBrush(Color.Black), circle.X + 2.5f, circle.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);

        SizeF textSize = context.MeasureString(node.apvy(), node.apvn());
        RectangleF textRect = new RectangleF(circle.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - circle.Right - 1f, textSize.Height);

        RectangleF previousClip = context.ClipBounds();
        context.SetClip(textRect);
        context.DrawString(node.apvy(), node.apvn(), (Brush)new SolidBrush(node.apvo()), textRect.Location);
        context.SetClip(previousClip);
    }

    /// <summary>
    /// Paints a list box. The list area shows rows from node.PrimaryList starting at node.Index and
    /// outlines rows whose index appears in node.SecondaryList. A scroll bar strip to its right
    /// shows two arrow buttons and, when not all remaining items fit, a thumb.
    /// </summary>
    internal static void PaintListGrid(Canvas context, ShapeNode node) {
        int num2 = 10;

        RectangleF rectangleF = node.Bounds;
        // Width of the scroll bar strip. The list area is the node width minus this value, and the
        // buttons and thumb use it as their width.
        float num3 = 14f;

        RectangleF layoutRectangle = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - num3, rectangleF.Height);

        context.FillRectangle((Brush)new SolidBrush(Color.White), layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height);

        GraphicsPath graphicsPath = new GraphicsPath();
        // The frame has top, left and bottom edges only; its right side is where the scroll bar
        // begins.
        graphicsPath.AddLine(layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Right, layoutRectangle.Y);
        graphicsPath.AddLine(layoutRectangle.X, layoutRectangle.Y, layoutRectangle.X, layoutRectangle.Bottom);
        graphicsPath.AddLine(layoutRectangle.X, layoutRectangle.Bottom, layoutRectangle.Right, layoutRectangle.Bottom);
        context.DrawPath(new Pen(Color.Black), graphicsPath);

        // Row height is the measured height, in the node font, of the string CellsColor.b returns
        // for these arguments; every row uses that one height.
        SizeF sizeF = context.MeasureString(CellsColor.b("_", num2), node.apvn());
        float rowHeight = sizeF.Height;

        // The first row starts one unit below the top edge. Index starts at node.Index, so rows
        // before it are scrolled out of view.
        float num7 = rectangleF.Y + 1f;
        int index = node.Index;

        // Rows stop when the list is null, when items run out, or when the next row would start at
        // or below Bottom - 1. The last drawn row may still extend below the box, because rows are
        // not shortened.
        while (node.PrimaryList != null && index < node.PrimaryList.Count && num7 < rectangleF.Bottom - 1f) {
            string text = Convert.ToString(node.PrimaryList[index]);

            RectangleF layoutRectangle2 = new RectangleF(rectangleF.X + 1f, num7, layoutRectangle.Width - 2f, rowHeight);

            context.DrawString(text, node.apvn(), (Brush)new SolidBrush(node.apvo()), layoutRectangle2);

            if (node.SecondaryList != null) {
                // Each entry of SecondaryList is converted with Convert.ToInt16 and compared with
                // the row index. A value outside the Int16 range throws OverflowException, and a
                // duplicate entry redraws the same outline.
                foreach (object selected in node.SecondaryList) {
                    if (Convert.ToInt16(selected) == index)
                        context.DrawRectangle(new Pen(Color.Black), layoutRectangle2.X, layoutRectangle2.Y, layoutRectangle2.Width, layoutRectangle2.Height);
                }
            }

            num7 += rowHeight;
            index++;
        }

        // num13 is the index of the last drawn row; when no row fits, it is node.Index - 1.
        int num13 = index - 1;
        // The strip sits one unit right of the list area and spans the node height; the fill below
        // it is one unit taller than the strip.
        RectangleF scrollBar = new RectangleF(layoutRectangle.Right + 1f, layoutRectangle.Y, num3, rectangleF.Height);

        context.FillRectangle((Brush)new SolidBrush(Color.FromArgb(212, 208, 200)), scrollBar.X, scrollBar.Y, scrollBar.Width, scrollBar.Height + 1f);

        // The up button is 11 units high. It is drawn in place with the same face as
        // DrawButtonFace but a shorter black edge, and the 2 by 2 black square at offset 5 is its
        // glyph.
        RectangleF arrowUp = new RectangleF(scrollBar.X, scrollBar.Y, num3, 11f);

        context.FillRectangle((Brush)new SolidBrush(Color.FromKnownColor(KnownColor.Control)), arrowUp.X, arrowUp.Y, arrowUp.Width, arrowUp.Height);
        context.DrawLine(new Pen(Color.White), arrowUp.X + 1f, arrowUp.Y + 1f, arrowUp.X + 1f, arrowUp.Bottom - 1f);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), arrowUp.X + 1f, arrowUp.Bottom, arrowUp.Right - 2f, arrowUp.Bottom);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), arrowUp.Right - 1f, arrowUp.Y + 1f, arrowUp.Right - 1f, arrowUp.Bottom - 1f);

        GraphicsPath graphicsPath2 = new GraphicsPath();
        graphicsPath2.AddLine(arrowUp.Right, arrowUp.Y, arrowUp.Right, arrowUp.Bottom);
        graphicsPath2.AddLine(arrowUp.Right - 1f, arrowUp.Bottom, arrowUp.Right, arrowUp.Bottom);
        context.DrawPath(new Pen(Color.Black), graphicsPath2);
        context.FillRectangle((Brush)new SolidBrush(Color.Black), arrowUp.X + 5f, arrowUp.Y + 5f, 2f, 2f);

        // The down button is the same 11-unit square anchored to the strip bottom, drawn by
        // DrawButtonFace.
        RectangleF rectangleF2 = new RectangleF(scrollBar.X, scrollBar.Bottom - 11f, num3, 11f);

        DrawButtonFace(context, rectangleF2);
        context.FillRectangle((Brush)new SolidBrush(Color.Black), rectangleF2.X + 5f, rectangleF2.Y + 5f, 2f, 2f);

        // With no list, only the empty strip and the two buttons are drawn, and no thumb.
        if (node.PrimaryList == null)
            return;

        // The thumb is skipped when every item from node.Index on was drawn. Index 0, Count 5 and
        // five rows drawn give num13 4, and 4 - 0 >= 4 returns here.
        if (num13 - node.Index >= node.PrimaryList.Count - 1)
            return;

        // The thumb's size and position are fractions of the track between the two buttons. With
        // Count 20, Index 0, five rows drawn and a height of 122, the track is 100, so the thumb
        // is 25 high and starts 5 below the up button.
        float thumbHeight = (float)(num13 + 1) / node.PrimaryList.Count * (rectangleF.Height - arrowUp.Height - rectangleF2.Height);
        float thumbOffset = (float)(node.Index + 1) / node.PrimaryList.Count * (rectangleF.Height - arrowUp.Height - rectangleF2.Height);

        RectangleF thumb = new RectangleF(scrollBar.X, scrollBar.Y + arrowUp.Height + thumbOffset, num3, thumbHeight);

        DrawButtonFace(context, thumb);
    }

    /// <summary>
    /// Draws a raised button face inside the given rectangle: a Control fill, a white inner left
    /// line, dark gray inner bottom and right lines, and a black outer right and bottom edge. The
    /// black edge's last segment runs at Bottom + 1, one unit below the rectangle.
    /// </summary>
    private static void DrawButtonFace(Canvas context, RectangleF bounds) {
        context.FillRectangle((Brush)new SolidBrush(Color.FromKnownColor(KnownColor.Control)), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        context.DrawLine(new Pen(Color.White), bounds.X + 1f, bounds.Y + 1f,
            bounds.X + 1f, bounds.Bottom - 1f);
        context.DrawLine(
            new Pen(Color.FromKnownColor(KnownColor.ControlDark)),
            bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), bounds.Right - 1f,
            bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);

        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
        graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
        graphicsPath.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
        context.DrawPath(new Pen(Color.Black), graphicsPath);
    }

    /// <summary>
    /// Paints a combo box. It draws a white background and a square drop-down button on the right
    /// whose side is the smaller of width and height. Only when the box is wider than it is tall
    /// does it add a framed text area with the caption. A box as tall as or taller than it is wide
    /// shows only the button, which then fills its whole width.
    /// </summary>
    internal static void PaintComboBox(Canvas context, ShapeNode node) {
        RectangleF bounds = node.Bounds;
        context.FillRectangle((Brush)new SolidBrush(Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);

        float buttonSize = 0f;

        if (bounds.Width > bounds.Height)
            buttonSize = bounds.Height;
        else
            buttonSize = bounds.Width;

        if (bounds.Width > bounds.Height) {
            RectangleF textArea = new RectangleF(bounds.X, bounds.Y, bounds.Width - buttonSize, bounds.Height);

            // The text area frame has top, left and bottom edges; its right side is the button.
            GraphicsPath framePath = new GraphicsPath();
            framePath.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
            framePath.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
            framePath.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
            context.DrawPath(new Pen(Color.Black), framePath);

            // The caption is drawn only when it is neither null nor empty, at Left and Top
            // alignment and 5 units in from the left. Its rectangle is the whole node rectangle,
            // not the text area.
            if (node.Caption != null && node.Caption != "") {
                RectangleF textRect = new RectangleF(node.apvh(), node.apvj(), node.apve(), node.apvg());
                textRect.X += 5f;
                PaintFactory.auev(context, node, textRect, node.Caption, node.ResizeMode, node.apvn(), node.apvo(), ShapeKind2.Left, ShapeKind2.Top);
            }
        }

        // The button fills the right buttonSize units of the box at full height. It gets white and
        // dark gray inner lines and a black edge along its right side and full bottom.
        RectangleF button = new RectangleF(bounds.Right - buttonSize, bounds.Y, buttonSize, bounds.Height);
        context.FillRectangle((Brush)new SolidBrush(Color.FromKnownColor(KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
        context.DrawLine(new Pen(Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
        context.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);

        GraphicsPath edgePath = new GraphicsPath();
        edgePath.AddLine(button.Right, button.Y, button.Right, button.Bottom);
        edgePath.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
        context.DrawPath(new Pen(Color.Black), edgePath);

        // The arrow is laid out on a 25-unit grid scaled to the button. A button of side 25 puts
        // the origin at (X + 7, Y + 10) and arrowSize at 6, giving a triangle 12 wide with its tip
        // 6 below, at X + 13.
        PointF arrowOrigin = new PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
        float arrowSize = 6f * buttonSize / 25f;

        GraphicsPath arrowPath = new GraphicsPath();
        arrowPath.AddLine(arrowOrigin, new PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y));
        arrowPath.AddLine(new PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y), new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize));
        arrowPath.AddLine(new PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize), arrowOrigin);
        context.FillPath((Brush)new SolidBrush(Color.Black), arrowPath);
    }

    /// <summary>
    /// Paints a text box with the node background. When node.StartPoint is set, it also draws a
    /// pointer line from that point to a corner of the box, with an arrow anchor at the StartPoint
    /// end. The text is inset 3 horizontally and 1 vertically, and drawn black with clip resizing
    /// at Left and Center alignment.
    /// </summary>
    internal static void PaintArrowLine(Canvas context, ShapeNode node) {
        PaintBackground(context, node);

        RectangleF textBounds = node.Bounds;
        textBounds.Inflate(-3f, -1f);
        PaintFactory.auev(context, node, textBounds, node.apvy(), ResizeMode.Clip, node.apvn(), Color.Black, ShapeKind2.Left, ShapeKind2.Center);

        // PointF.Empty is (0, 0), so a start point at the origin counts as not set. Among these
        // painters, only PaintArrowConnector's diagonal branch assigns StartPoint.
        if (node.StartPoint != PointF.Empty) {
            RectangleF bounds = node.Bounds;
            PointF point = new PointF(bounds.X, bounds.Y);
            PointF point2 = new PointF(bounds.Right, bounds.Y);
            PointF point3 = new PointF(bounds.Right, bounds.Bottom);

            Pen pen = PaintFactory.auev(node.apvf());
            pen.StartCap = LineCap.ArrowAnchor;

            PointF target;

            // The corner is chosen by where the start point lies. Take a box spanning X 100 to 200
            // and Y 50 to 80. A start of (50, 60) takes top-left, because it lies left of the box.
            // (150, 60) takes top-right, because the bottom at 80 is not above 60. (150, 100)
            // takes bottom-right.
            if (!(point.X <= node.StartPoint.X))
                target = point;
            else if (!(point3.Y < node.StartPoint.Y))
                target = point2;
            else
                target = point3;

            context.DrawLine(pen, node.StartPoint, target);
        }
    }

    /// <summary>
    /// Paints a picture: an optional fill over the node rectangle, then the image loaded from
    /// node.apup, drawn whole, grayed or cropped, and finally an outer border. When no image loads,
    /// the fill is drawn but the border is not, because the method returns before reaching it.
    /// </summary>
    internal static void PaintPicture(Canvas context, ShapeNode node) {
        RectangleF bounds = new RectangleF(node.apvh(), node.apvj(), node.apve(), node.apvg());

        if (!node.Fill.IsNone()) {
            Brush brush = PaintFactory.auev(node.Fill, bounds);
            context.FillRectangle(brush, bounds);
        }

        // The cast fails with InvalidCastException when node.apup holds another type; a null
        // passes through, and LoadImage returns null for it.
        ColorItem source = (ColorItem)node.apup;
        Image image = LoadImage(source);

        if (image == null)
            return;

        // The crop values are fractions of the image size. A 200-wide image with cropLeft 0.1 and
        // cropRight 0.2 gives a source X of 20 and a source width of 140.
        PageMargins crop = source.fml();
        double cropLeft = crop.acjq();
        double cropRight = crop.acjr();
        double cropTop = crop.acjo();
        double cropBottom = crop.acjp();
        float sourceX = (float)(image.Size.Width * cropLeft);
        float sourceY = (float)(image.Size.Height * cropTop);
        float sourceWidth = (float)(image.Size.Width * (1d - cropLeft - cropRight));
        float sourceHeight = (float)(image.Size.Height * (1d - cropTop - cropBottom));

        // Only an image with all four crop values zero reaches the acjs/acjw test that can gray
        // it. A cropped image is drawn from its source rectangle into a destination rectangle
        // whose position and size are truncated to integers.
        if (cropLeft + cropRight + cropTop + cropBottom == 0d) {
            if (crop.acjs() || crop.acjw()) {
                image = ToGrayscale(image, node);
                context.DrawImage(image, node.apvh(), node.apvj(), node.apve(), node.apvg());
            } else {
                context.DrawImage(image, node.apvh(), node.apvj(), node.apve(), node.apvg());
            }
        } else {
            context.DrawImage(image, new Rectangle((int)node.apvh(), (int)node.apvj(), (int)node.apve(), (int)node.apvg()), sourceX, sourceY, sourceWidth, sourceHeight, GraphicsUnit.Pixel);
        }

        // The drawn image is disposed before the border is drawn; this is the grayscale copy when
        // one was made.
        image.Dispose();

        // The arrow styles are saved, cleared for the pen and restored, so the node's line
        // settings are unchanged afterwards. The rectangle grows by half the line width on each
        // side: with width 4 it grows 2 each way, so the stroke lies outside the picture.
        if (!node.apvf().afuo()) {
            PaintSource beginStyle = node.apvf().afuw();
            PaintSource endStyle = node.apvf().afuz();
            node.apvf().afup(PaintSource.None);
            node.apvf().afus(PaintSource.None);
            Pen pen = PaintFactory.auev(node.apvf());
            bounds.Inflate(node.apvf().afuv() / 2f, node.apvf().afuv() / 2f);
            context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            node.apvf().afup(beginStyle);
            node.apvf().afus(endStyle);
        }
    }

    /// <summary>
    /// Returns a new bitmap scaled to the node's apve by apvg size, truncated to integers, in which
    /// every pixel with nonzero alpha becomes an opaque gray. Each pixel depends only on itself, so
    /// the reverse scan order has no effect on the result.
    /// </summary>
    private static Bitmap ToGrayscale(Image source, ShapeNode node) {
        Bitmap bitmap = new Bitmap(source, (int)node.apve(), (int)node.apvg());

        float factor = 0.8f;

        for (int i = bitmap.Width - 1; i >= 0; i--) {
            for (int j = bitmap.Height - 1; j >= 0; j--) {
                Color pixel = bitmap.GetPixel(i, j);
                int alpha = pixel.A;
                int red = pixel.R;
                int green = pixel.G;
                int blue = pixel.B;

                // Fully transparent pixels keep their scaled color and alpha.
                if (alpha == 0)
                    continue;

                // Pure black is turned into white before graying, so it ends up as the lightest
                // gray rather than the darkest.
                if (red + blue + green == 0) {
                    red = 255;
                    green = 255;
                    blue = 255;
                }

                // Each channel is scaled by 0.8 and truncated before averaging. (100, 150, 200)
                // gives (80 + 160 + 120) / 3 = 120, and white gives 204, the highest value this
                // can produce.
                int value = ((int)(red * factor) + (int)(blue * factor) + (int)(green * factor)) / 3;

                bitmap.SetPixel(i, j, Color.FromArgb(255, value, value, value));
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Paints an image held as bytes in node.apup, scaled into the node rectangle, then draws the
    /// border the same way PaintPicture does. The border is drawn even when the bytes are null or
    /// empty, since only the image step is skipped.
    /// </summary>
    internal static void PaintEmbeddedImage(Canvas context, ShapeNode node) {
        RectangleF bounds = new RectangleF(node.apvh(), node.apvj(), node.apve(), node.apvg());
        byte[] bytes = ((Descriptor)node.apup).ajrz();

        if (bytes != null) {
            Stream stream = new MemoryStream(bytes);

            // The image is disposed before the stream is closed, because GDI+ needs the source
            // stream open for as long as an image read from it is in use.
            if (stream.Length != 0L) {
                Image image = Image.FromStream(stream);
                context.DrawImage(image, node.apvh(), node.apvj(), node.apve(), node.apvg());

                if (image != null)
                    image.Dispose();
            }

            stream.Close();
        }

        if (node.apvf().afuo())
            return;

        PaintSource beginStyle = node.apvf().afuw();
        PaintSource endStyle = node.apvf().afuz();
        node.apvf().afup(PaintSource.None);
        node.apvf().afus(PaintSource.None);
        Pen pen = PaintFactory.auev(node.apvf());
        bounds.Inflate(node.apvf().afuv() / 2f, node.apvf().afuv() / 2f);
        context.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        node.apvf().afup(beginStyle);
        node.apvf().afus(endStyle);
    }

    /// <summary>
    /// Returns an image for the item, trying sources in order. First come the bytes from wgp().
    /// Then, only when wgg() is true, the string from wgq() is either fetched through spr2558.akks
    /// or opened as a file path. A null item, wgg() being false, a fetch that returns null or
    /// throws, and a missing file all give null.
    /// </summary>
    internal static Image LoadImage(ColorItem item) {
        if (item == null)
            return null;

        byte[] bytes = item.wgp();

        // The memory stream is left open because the returned image reads from it for its whole
        // life.
        if (bytes != null && bytes.Length > 0) {
            MemoryStream memoryStream = new MemoryStream(bytes);
            return Image.FromStream(memoryStream);
        }

        if (!item.wgg())
            return null;

        string str = item.wgq();

        // Strings containing the value CellsColor.b returns for these arguments are fetched as a
        // stream through spr2558.akks. Any exception there, including one from Image.FromStream,
        // yields null.
        if (str.IndexOf(CellsColor.b("", 4)) >= 0) {
            try {
                Stream stream = spr2558.akks(str);

                if (stream == null)
                    return null;

                return Image.FromStream(stream);
            }
            catch {
                return null;
            }
        }

        // Any other string is treated as a file path and read with Image.FromFile.
        if (!File.Exists(str))
            return null;

        return Image.FromFile(str);
    }

    /// <summary>
    /// Returns the rectangle inscribed in the ellipse that fills bounds, touching it at its
    /// 45-degree points. One inscribed square is built for half the short side and one for half the
    /// long side, both from the bounds corner. The result takes its short-axis extent from the
    /// first square and its long-axis extent from the second. For bounds (0, 0, 100, 40) this gives
    /// about (14.64, 5.86, 70.71, 28.28), centered at (50, 20) like the ellipse.
    /// </summary>
    private static RectangleF GetInscribedRectangle(RectangleF bounds, int fontHeight) {
        float firstRadius = 0f;
        float secondRadius = 0f;
        bool wide = true;

        if (bounds.Width > bounds.Height) {
            wide = true;
            firstRadius = bounds.Height / 2f;
            secondRadius = bounds.Width / 2f;
        } else {
            wide = false;
            firstRadius = bounds.Width / 2f;
            secondRadius = bounds.Height / 2f;
        }

        RectangleF first = GetInscribedSquare(firstRadius, bounds.Location);
        RectangleF second = GetInscribedSquare(secondRadius, bounds.Location);
        PointF location = default(PointF);
        SizeF size = default(SizeF);

        if (wide) {
            location.X = second.Left;
            location.Y = first.Top;
            size.Width = second.Width;
            size.Height = first.Height;
        } else {
            location.X = first.Left;
            location.Y = second.Top;
            size.Width = first.Width;
            size.Height = second.Height;
        }

        return new RectangleF(location, size);
    }

    /// <summary>
    /// Returns the square inscribed in the circle of the given radius whose bounding square starts
    /// at origin. At 45 degrees (pi / 4) the side is the radius times the square root of 2. Radius
    /// 20 gives a side of about 28.28, starting about 5.86 in from origin on each axis.
    /// </summary>
    private static RectangleF GetInscribedSquare(float radius, PointF origin) {
        float centerX = origin.X + radius;
        float centerY = origin.Y + radius;
        double angle = 0.7853981633974483;
        float left = (float)(centerX - radius * Math.Cos(angle));
        float top = (float)(centerY - radius * Math.Sin(angle));
        float side = (float)(2f * radius * Math.Cos(angle));
        return new RectangleF(left, top, side, side);
    }

    /// <summary>
    /// Fills node.Bounds with a brush that PaintFactory.auev builds from node.Fill and a path of
    /// those bounds. Then, unless node.apvf().afuo() is true, it strokes a border on the apvh,
    /// apvj, apve, apvg rectangle. A fill for which IsNone is true skips only the fill step.
    /// </summary>
    private static void PaintBackground(Canvas context, ShapeNode node) {
        if (!node.Fill.IsNone()) {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddRectangle(node.Bounds);
            Brush brush = PaintFactory.auev(node.Fill, graphicsPath);
            context.FillRectangle(brush, node.Bounds);
            // Texture and hatch brushes are not disposed here; every other brush is disposed right
            // after the fill.
            if (!(brush is TextureBrush) && !(brush is HatchBrush)) {
                brush.Dispose();
            }
            graphicsPath.Dispose();
        }

        // The arrow styles are cleared before PaintFactory.auev builds the pen and restored after
        // the pen is disposed, so the node's line settings are the same after this call as before
        // it.
        if (!node.apvf().afuo()) {
            PaintSource beginStyle = node.apvf().afuw();
            PaintSource endStyle = node.apvf().afuz();
            node.apvf().afup(PaintSource.None);
            node.apvf().afus(PaintSource.None);
            Pen pen = PaintFactory.auev(node.apvf());
            context.DrawRectangle(pen, node.apvh(), node.apvj(), node.apve(), node.apvg());
            pen.Dispose();
            node.apvf().afup(beginStyle);
            node.apvf().afus(endStyle);
        }
    }

    /// <summary>
    /// When the line width is 1 or less, the node is drawn by FramePathShape; a wider line is drawn
    /// as a straight line by PaintArrowConnector instead. So width 1 takes the first path and width
    /// 2 the second. The FramePathShape object is constructed in both cases.
    /// </summary>
    internal static void PaintShapeA(Canvas context, ShapeNode node) {
        FramePathShape shape = new FramePathShape(context, node.apvh(), node.apvj(), node);

        if (node.apvf().afuv() <= 1f) {
            shape.__n5feceb66ffc86f38d952786c();
            return;
        }

        PaintArrowConnector(context, node);
    }

    /// <summary>
    /// Every painter from here to the end follows one pattern. It constructs a shape object from
    /// the canvas, the node position apvh and apvj, and the node, then calls that object's
    /// __n5feceb66ffc86f38d952786c method. None of these methods reads anything else from the node
    /// or checks it before that call.
    /// </summary>
    internal static void PaintAutoShape1(Canvas context, ShapeNode node) {
        spr1569 shape = new spr1569(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape2(Canvas context, ShapeNode node) {
        spr3552 shape = new spr3552(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape3(Canvas context, ShapeNode node) {
        spr518 shape = new spr518(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape4(Canvas context, ShapeNode node) {
        spr1863 shape = new spr1863(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintTriangle(Canvas context, ShapeNode node) {
        TriangleShape shape = new TriangleShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintArc(Canvas context, ShapeNode node) {
        ArcShape shape = new ArcShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape5(Canvas context, ShapeNode node) {
        spr655 shape = new spr655(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape6(Canvas context, ShapeNode node) {
        spr1732 shape = new spr1732(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape7(Canvas context, ShapeNode node) {
        spr2286 shape = new spr2286(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape8(Canvas context, ShapeNode node) {
        spr57 shape = new spr57(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape9(Canvas context, ShapeNode node) {
        spr4134 shape = new spr4134(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintMultiPath(Canvas context, ShapeNode node) {
        MultiPathShape2 shape = new MultiPathShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintArrowTab(Canvas context, ShapeNode node) {
        ArrowTabShape shape = new ArrowTabShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape10(Canvas context, ShapeNode node) {
        spr3936 shape = new spr3936(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape11(Canvas context, ShapeNode node) {
        spr1414 shape = new spr1414(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape12(Canvas context, ShapeNode node) {
        belsarel70 shape = new belsarel70(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCallout(Canvas context, ShapeNode node) {
        CalloutShape shape = new CalloutShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape13(Canvas context, ShapeNode node) {
        spr901 shape = new spr901(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape14(Canvas context, ShapeNode node) {
        spr1412 shape = new spr1412(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintArrowGeometry(Canvas context, ShapeNode node) {
        ArrowShapeGeometry shape = new ArrowShapeGeometry(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape15(Canvas context, ShapeNode node) {
        spr1542 shape = new spr1542(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintChevron(Canvas context, ShapeNode node) {
        ChevronShape2 shape = new ChevronShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape16(Canvas context, ShapeNode node) {
        spr141 shape = new spr141(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape17(Canvas context, ShapeNode node) {
        spr3466 shape = new spr3466(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape18(Canvas context, ShapeNode node) {
        spr721 shape = new spr721(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape19(Canvas context, ShapeNode node) {
        spr1769 shape = new spr1769(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape20(Canvas context, ShapeNode node) {
        spr841 shape = new spr841(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape21(Canvas context, ShapeNode node) {
        spr1316 shape = new spr1316(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintPolygon(Canvas context, ShapeNode node) {
        PolygonShape2 shape = new PolygonShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape22(Canvas context, ShapeNode node) {
        spr474 shape = new spr474(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape23(Canvas context, ShapeNode node) {
        spr3776 shape = new spr3776(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintRectangle(Canvas context, ShapeNode node) {
        RectangleShape2 shape = new RectangleShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCutCornerPath(Canvas context, ShapeNode node) {
        CutCornerPathBuilder shape = new CutCornerPathBuilder(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape24(Canvas context, ShapeNode node) {
        spr532 shape = new spr532(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape25(Canvas context, ShapeNode node) {
        spr3790 shape = new spr3790(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape26(Canvas context, ShapeNode node) {
        spr765 shape = new spr765(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintScroll2(Canvas context, ShapeNode node) {
        ScrollShape2 shape = new ScrollShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape27(Canvas context, ShapeNode node) {
        spr2589 shape = new spr2589(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintBanner(Canvas context, ShapeNode node) {
        BannerShape shape = new BannerShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape28(Canvas context, ShapeNode node) {
        spr3184 shape = new spr3184(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCylinder(Canvas context, ShapeNode node) {
        CylinderShape shape = new CylinderShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCutCorner2(Canvas context, ShapeNode node) {
        CutCornerShape2 shape = new CutCornerShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape29(Canvas context, ShapeNode node) {
        spr4466 shape = new spr4466(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape30(Canvas context, ShapeNode node) {
        spr1674 shape = new spr1674(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintThumbIcon(Canvas context, ShapeNode node) {
        ThumbIcon shape = new ThumbIcon(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape31(Canvas context, ShapeNode node) {
        spr718 shape = new spr718(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintSegmentedBar(Canvas context, ShapeNode node) {
        SegmentedBar shape = new SegmentedBar(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintRoundedTab(Canvas context, ShapeNode node) {
        RoundedTabPathBuilder shape = new RoundedTabPathBuilder(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape32(Canvas context, ShapeNode node) {
        spr2355 shape = new spr2355(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape33(Canvas context, ShapeNode node) {
        spr113 shape = new spr113(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintScroll(Canvas context, ShapeNode node) {
        ScrollShape shape = new ScrollShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape34(Canvas context, ShapeNode node) {
        spr2446 shape = new spr2446(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape35(Canvas context, ShapeNode node) {
        spr887 shape = new spr887(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape36(Canvas context, ShapeNode node) {
        spr1062 shape = new spr1062(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintDiamond(Canvas context, ShapeNode node) {
        DiamondShape shape = new DiamondShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape37(Canvas context, ShapeNode node) {
        spr5348 shape = new spr5348(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape38(Canvas context, ShapeNode node) {
        spr2226 shape = new spr2226(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape39(Canvas context, ShapeNode node) {
        spr3914 shape = new spr3914(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintEllipse(Canvas context, ShapeNode node) {
        EllipseShape shape = new EllipseShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintClipShape(Canvas context, ShapeNode node) {
        ClipShapeRenderer shape = new ClipShapeRenderer(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape40(Canvas context, ShapeNode node) {
        spr651 shape = new spr651(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape41(Canvas context, ShapeNode node) {
        spr136 shape = new spr136(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape42(Canvas context, ShapeNode node) {
        spr493 shape = new spr493(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintRoundRect(Canvas context, ShapeNode node) {
        RoundRectShape shape = new RoundRectShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape43(Canvas context, ShapeNode node) {
        spr2705 shape = new spr2705(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape44(Canvas context, ShapeNode node) {
        spr3332 shape = new spr3332(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintTriangle2(Canvas context, ShapeNode node) {
        TriangleShape2 shape = new TriangleShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape45(Canvas context, ShapeNode node) {
        spr4609 shape = new spr4609(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape46(Canvas context, ShapeNode node) {
        spr5110 shape = new spr5110(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCutCorner(Canvas context, ShapeNode node) {
        CutCornerShape shape = new CutCornerShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape47(Canvas context, ShapeNode node) {
        spr4828 shape = new spr4828(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape48(Canvas context, ShapeNode node) {
        spr3688 shape = new spr3688(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape49(Canvas context, ShapeNode node) {
        spr4479 shape = new spr4479(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape50(Canvas context, ShapeNode node) {
        spr3309 shape = new spr3309(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape51(Canvas context, ShapeNode node) {
        spr703 shape = new spr703(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintDial(Canvas context, ShapeNode node) {
        DialRenderer shape = new DialRenderer(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintRing(Canvas context, ShapeNode node) {
        RingShape shape = new RingShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape52(Canvas context, ShapeNode node) {
        spr268 shape = new spr268(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape53(Canvas context, ShapeNode node) {
        spr3891 shape = new spr3891(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape54(Canvas context, ShapeNode node) {
        spr5232 shape = new spr5232(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape55(Canvas context, ShapeNode node) {
        spr4544 shape = new spr4544(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape56(Canvas context, ShapeNode node) {
        spr1919 shape = new spr1919(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape57(Canvas context, ShapeNode node) {
        spr1762 shape = new spr1762(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintConnector(Canvas context, ShapeNode node) {
        ConnectorShape shape = new ConnectorShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape58(Canvas context, ShapeNode node) {
        spr4020 shape = new spr4020(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape59(Canvas context, ShapeNode node) {
        spr2742 shape = new spr2742(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape60(Canvas context, ShapeNode node) {
        spr4972 shape = new spr4972(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintPresetGeometry(Canvas context, ShapeNode node) {
        PresetGeometryShape shape = new PresetGeometryShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape61(Canvas context, ShapeNode node) {
        spr5103 shape = new spr5103(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCloud(Canvas context, ShapeNode node) {
        CloudShape shape = new CloudShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape62(Canvas context, ShapeNode node) {
        spr2702 shape = new spr2702(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintPreset(Canvas context, ShapeNode node) {
        PresetShape shape = new PresetShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape63(Canvas context, ShapeNode node) {
        spr552 shape = new spr552(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintGauge(Canvas context, ShapeNode node) {
        GaugeDisplay shape = new GaugeDisplay(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape64(Canvas context, ShapeNode node) {
        spr4813 shape = new spr4813(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape65(Canvas context, ShapeNode node) {
        spr628 shape = new spr628(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintPresetGeometry2(Canvas context, ShapeNode node) {
        PresetGeometryShape2 shape = new PresetGeometryShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape66(Canvas context, ShapeNode node) {
        spr2234 shape = new spr2234(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape67(Canvas context, ShapeNode node) {
        spr4928 shape = new spr4928(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape68(Canvas context, ShapeNode node) {
        spr2583 shape = new spr2583(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintRadialSegment(Canvas context, ShapeNode node) {
        RadialSegmentPathBuilder shape = new RadialSegmentPathBuilder(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape69(Canvas context, ShapeNode node) {
        spr5022 shape = new spr5022(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape70(Canvas context, ShapeNode node) {
        spr4205 shape = new spr4205(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintDialShape(Canvas context, ShapeNode node) {
        DialShape shape = new DialShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape71(Canvas context, ShapeNode node) {
        spr2504 shape = new spr2504(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape72(Canvas context, ShapeNode node) {
        spr5250 shape = new spr5250(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape73(Canvas context, ShapeNode node) {
        spr3938 shape = new spr3938(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape74(Canvas context, ShapeNode node) {
        spr3380 shape = new spr3380(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape75(Canvas context, ShapeNode node) {
        spr2508 shape = new spr2508(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape76(Canvas context, ShapeNode node) {
        spr3322 shape = new spr3322(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape77(Canvas context, ShapeNode node) {
        spr3129 shape = new spr3129(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAdjustable(Canvas context, ShapeNode node) {
        AdjustableShape shape = new AdjustableShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape78(Canvas context, ShapeNode node) {
        spr5185 shape = new spr5185(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape79(Canvas context, ShapeNode node) {
        spr3028 shape = new spr3028(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape80(Canvas context, ShapeNode node) {
        spr1926 shape = new spr1926(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape81(Canvas context, ShapeNode node) {
        belsarel94 shape = new belsarel94(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape82(Canvas context, ShapeNode node) {
        spr2510 shape = new spr2510(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape83(Canvas context, ShapeNode node) {
        spr2564 shape = new spr2564(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintPreset3(Canvas context, ShapeNode node) {
        PresetShape3 shape = new PresetShape3(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape84(Canvas context, ShapeNode node) {
        spr2085 shape = new spr2085(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape85(Canvas context, ShapeNode node) {
        spr1323 shape = new spr1323(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape86(Canvas context, ShapeNode node) {
        spr2625 shape = new spr2625(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape87(Canvas context, ShapeNode node) {
        belsarel31 shape = new belsarel31(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape88(Canvas context, ShapeNode node) {
        spr2723 shape = new spr2723(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape89(Canvas context, ShapeNode node) {
        spr170 shape = new spr170(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCustomGeometry(Canvas context, ShapeNode node) {
        CustomGeometryShape shape = new CustomGeometryShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape90(Canvas context, ShapeNode node) {
        spr2424 shape = new spr2424(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape91(Canvas context, ShapeNode node) {
        spr1048 shape = new spr1048(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintPreset4(Canvas context, ShapeNode node) {
        PresetShape4 shape = new PresetShape4(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintPreset2(Canvas context, ShapeNode node) {
        PresetShape2 shape = new PresetShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintBorder(Canvas context, ShapeNode node) {
        BorderShape shape = new BorderShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintGuidedPreset(Canvas context, ShapeNode node) {
        GuidedPresetShape shape = new GuidedPresetShape(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintCustomGeometry2(Canvas context, ShapeNode node) {
        CustomGeometryShape2 shape = new CustomGeometryShape2(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }

    internal static void PaintAutoShape92(Canvas context, ShapeNode node) {
        spr1991 shape = new spr1991(context, node.apvh(), node.apvj(), node);
        shape.__n5feceb66ffc86f38d952786c();
    }
}
