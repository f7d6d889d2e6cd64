/*
 * Paints spreadsheet shapes onto a Canvas, each routine reading its geometry, fill, line, font and
 * text from a ShapeStyle5 and drawing with GDI+ pens, brushes and paths. Text-bearing shapes first
 * paint fill and border through DrawBorderAndFill, then work out a text rectangle and hand it to
 * CapRenderer.DrawRotatedText. The connector routines write their shortened end points back into
 * the style's aori and endPoint fields, and DrawArrowLine later reads aori to aim its arrow.
 * Several routines set the line caps on aosk() to None while they build a pen, and most of them
 * put the old caps back afterwards. The long tail of RenderShape methods only constructs a
 * specific shape renderer at the style's origin and calls its DrawShape.
 */
using System;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// A struct with no instance fields; every member is static, so callers use it only as a namespace
/// for drawing routines and never need an instance.
/// </summary>
internal struct PointGeometry
{
    #region Methods

    /// <summary>
    /// Draws the border and fill of the shape, then its text inside the bounds.
    /// </summary>
    internal static void DrawTextFitted(Canvas canvas, ShapeStyle5 style)
    {
        // Fill and border go down first, so the text drawn at the end of the method lands on top
        // of them.
        DrawBorderAndFill(canvas, style);
        // RectangleF is a value type, so the adjustments below change only this local copy and
        // leave the style's own rectangle as it was.
        System.Drawing.RectangleF clientRectangle = style.aosi();
        // A border is only drawn when aihl() is false (see DrawBorderAndFill), so only then is the
        // text area pulled in by half the line width on every side. With a 4-unit line,
        // Inflate(-2, -2) moves X and Y in by 2 and shrinks width and height by 4, which keeps
        // text off the stroke.
        if (!style.aosk().aihl())
        {
            clientRectangle.Inflate(-(style.aosk().aihs() / 2f), -(style.aosk().aihs() / 2f));
        }
        // The font padding is applied on the side the text is anchored to: Left and Distributed
        // move the left edge right, General and Right pull the right edge in by narrowing the
        // width. Any other alignment, such as Center, leaves the rectangle's horizontal extent
        // alone.
        float padding = CapRenderer.MeasureFontPadding(style.aosl());
        if (style.aosn() == ShapeStyleKind.Left || style.aosn() == ShapeStyleKind.Distributed)
        {
            clientRectangle.X += padding;
        }
        else if (style.aosn() == ShapeStyleKind.General || style.aosn() == ShapeStyleKind.Right)
        {
            clientRectangle.Width -= padding;
        }
        // The aorv() offsets are added after padding; they only move the rectangle and never
        // change its size.
        clientRectangle.X += (float)style.aorv().absj();
        clientRectangle.Y += (float)style.aorv().absl();
        // If the rectangle is shorter than one line of the font, it is grown to the font height
        // and moved up by half the difference, so its vertical centre stays put. Example: height
        // 10 and font height 16 give heightDelta 3, so Y drops by 3 and the height becomes 16.
        if (clientRectangle.Height < style.aosl().Height)
        {
            float heightDelta = (style.aosl().Height - clientRectangle.Height) / 2f;
            clientRectangle = new System.Drawing.RectangleF(clientRectangle.X, clientRectangle.Y - heightDelta, clientRectangle.Width, style.aosl().Height);
        }
        // aosw() supplies the string, aosr() the text direction, aosl() the font, aosm() the
        // colour, and aosn()/aoso() the horizontal and vertical alignment that DrawRotatedText
        // uses inside the finished rectangle.
        CapRenderer.DrawRotatedText(canvas, style, clientRectangle, style.aosw(), style.aosr(), style.aosl(), style.aosm(), style.aosn(), style.aoso());
    }

    /// <summary>
    /// Draws a straight line between opposite corners of the bounds, shortened at arrow-headed ends.
    /// </summary>
    internal static void DrawBentConnectorA(Canvas canvas, ShapeStyle5 style)
    {
        // A style whose aihl() is true gets no line at all, and aori and endPoint keep whatever
        // values they already had.
        if (style.aosk().aihl())
        {
            return;
        }
        // The pen comes from the style's line settings; lineWidth is also what the arrow setback
        // below scales with.
        System.Drawing.Pen pen = CapRenderer.CreatePen(style.aosk());
        float lineWidth = style.aosk().aihs();
        // Only an Arrow cap at the start pulls that end of the line back, by 0.6 times the line
        // width; Flat, Round, Square and Diamond keep 0, and so does any StateKind with no case
        // here, such as None. A 5-unit line with an arrow start is shortened by 3 units at that
        // end.
        double startOffset = 0.0;
        StateKind startCap = style.aosk().aiht();
        switch (startCap)
        {
            case StateKind.Flat:
            case StateKind.Round:
                startOffset = 0.0;
                break;
            case StateKind.Square:
                startOffset = 0.0;
                break;
            case StateKind.Diamond:
                startOffset = 0.0;
                break;
            case StateKind.Arrow:
                startOffset = lineWidth * 0.60000002384185791;
                break;
        }
        // The end cap, read from aihw(), is handled exactly like the start cap, giving an
        // independent setback for the far end.
        double endOffset = 0.0;
        StateKind endCap = style.aosk().aihw();
        switch (endCap)
        {
            case StateKind.Flat:
            case StateKind.Round:
                endOffset = 0.0;
                break;
            case StateKind.Square:
                endOffset = 0.0;
                break;
            case StateKind.Diamond:
                endOffset = 0.0;
                break;
            case StateKind.Arrow:
                endOffset = lineWidth * 0.60000002384185791;
                break;
        }
        // When both aosb() and aosd() are nonzero the line runs along a diagonal of the box. Each
        // setback is split into x and y parts by multiplying it with the side length and dividing
        // by the diagonal length, which moves the end point along the line itself. Example: sides
        // 30 and 40 give a diagonal of 50, so a setback of 3 becomes dx 1.8 and dy 2.4.
        if (style.aosb() != 0f && style.aosd() != 0f)
        {
            double diagonal = Math.Sqrt(Math.Pow(style.aosb(), 2.0) + Math.Pow(style.aosd(), 2.0));
            double startDx = style.aosb() * startOffset / diagonal;
            double startDy = style.aosd() * startOffset / diagonal;
            double endDx = style.aosb() * endOffset / diagonal;
            double endDy = style.aosd() * endOffset / diagonal;
            // All four corners come from the origin aosf()/aosg() and the extents aosb()/aosd();
            // only the two corners that the chosen direction uses are moved and drawn.
            System.Drawing.PointF topLeft = new System.Drawing.PointF(style.aosf(), style.aosg());
            System.Drawing.PointF bottomLeft = new System.Drawing.PointF(style.aosf(), style.aosg() + style.aosd());
            System.Drawing.PointF bottomRight = new System.Drawing.PointF(style.aosf() + style.aosb(), style.aosg() + style.aosd());
            System.Drawing.PointF topRight = new System.Drawing.PointF(style.aosf() + style.aosb(), style.aosg());
            // aora chooses diagonal and direction: 1 runs top-left to bottom-right, 2 bottom-left
            // to top-right, 3 bottom-right to top-left, and any other value top-right to
            // bottom-left. In every case the start corner moves toward the end by the start
            // setback and the end corner moves back toward the start by the end setback.
            if (style.aora == 1)
            {
                topLeft.X += (float)startDx;
                topLeft.Y += (float)startDy;
                bottomRight.X -= (float)endDx;
                bottomRight.Y -= (float)endDy;
                canvas.DrawLine(pen, topLeft, bottomRight);
                // The shortened end points are stored on the style. DrawArrowLine reads aori, and
                // only these diagonal branches write the two fields; the straight-line cases
                // further down leave them unchanged.
                style.aori = topLeft;
                style.endPoint = bottomRight;
                return;
            }
            if (style.aora == 2)
            {
                bottomLeft.X += (float)startDx;
                bottomLeft.Y -= (float)startDy;
                topRight.X -= (float)endDx;
                topRight.Y += (float)endDy;
                canvas.DrawLine(pen, bottomLeft, topRight);
                style.aori = bottomLeft;
                style.endPoint = topRight;
                return;
            }
            if (style.aora == 3)
            {
                bottomRight.X -= (float)startDx;
                bottomRight.Y -= (float)startDy;
                topLeft.X += (float)endDx;
                topLeft.Y += (float)endDy;
                canvas.DrawLine(pen, bottomRight, topLeft);
                style.aori = bottomRight;
                style.endPoint = topLeft;
                return;
            }
            // This fallthrough covers aora values other than 1, 2 and 3, including 4 and any value
            // outside that range.
            topRight.X -= (float)startDx;
            topRight.Y += (float)startDy;
            bottomLeft.X += (float)endDx;
            bottomLeft.Y -= (float)endDy;
            canvas.DrawLine(pen, topRight, bottomLeft);
            style.aori = topRight;
            style.endPoint = bottomLeft;
            return;
        }
        // Reached when aosb() or aosd() is zero. A zero aosb() takes priority, so a box with both
        // extents zero is treated as a vertical line.
        System.Drawing.PointF start;
        System.Drawing.PointF end;
        if (style.aosb() == 0f)
        {
            start = new System.Drawing.PointF(style.aosf(), style.aosg());
            // The bottom end of the vertical line comes from aosi().Bottom rather than from aosg()
            // plus aosd().
            end = new System.Drawing.PointF(style.aosf(), style.aosi().Bottom);
            // With aora 1 or 4 the line runs downward, starting at the top; any other value draws
            // it upward from the bottom.
            if (style.aora == 1 || style.aora == 4)
            {
                start.Y += (float)startOffset;
                end.Y -= (float)endOffset;
                canvas.DrawLine(pen, start, end);
                return;
            }
            // For the upward direction the start cap sits at the bottom point, so the start
            // setback lifts the bottom and the end setback lowers the top before the line is drawn
            // from end to start.
            end.Y -= (float)startOffset;
            start.Y += (float)endOffset;
            canvas.DrawLine(pen, end, start);
            return;
        }
        // Here aosd() is zero and aosb() is not, so the line is horizontal at aosg(), running from
        // aosf() to aosf() plus aosb().
        start = new System.Drawing.PointF(style.aosf(), style.aosg());
        end = new System.Drawing.PointF(style.aosf() + style.aosb(), style.aosg());
        // With aora 1 or 2 the line runs left to right; any other value draws it right to left,
        // and the setbacks are swapped between the two points to match.
        if (style.aora == 1 || style.aora == 2)
        {
            start.X += (float)startOffset;
            end.X -= (float)endOffset;
            canvas.DrawLine(pen, start, end);
            return;
        }
        end.X -= (float)startOffset;
        start.X += (float)endOffset;
        canvas.DrawLine(pen, end, start);
    }

    /// <summary>
    /// Draws a straight line between opposite corners of the bounds, shortened at arrow-headed ends.
    /// </summary>
    internal static void DrawBentConnectorB(Canvas canvas, ShapeStyle5 style)
    {
        // Same steps and the same outcome as DrawBentConnectorA for the same style, including the
        // early exit when aihl() is true.
        if (style.aosk().aihl())
        {
            return;
        }
        System.Drawing.Pen pen = CapRenderer.CreatePen(style.aosk());
        float lineWidth = style.aosk().aihs();
        double startOffset = 0.0;
        StateKind startCap = style.aosk().aiht();
        // Start setback is 0.6 times the line width for an Arrow start and 0 for every other cap
        // value.
        switch (startCap)
        {
            case StateKind.Flat:
            case StateKind.Round:
                startOffset = 0.0;
                break;
            case StateKind.Square:
                startOffset = 0.0;
                break;
            case StateKind.Diamond:
                startOffset = 0.0;
                break;
            case StateKind.Arrow:
                startOffset = lineWidth * 0.60000002384185791;
                break;
        }
        double endOffset = 0.0;
        StateKind endCap = style.aosk().aihw();
        switch (endCap)
        {
            case StateKind.Flat:
            case StateKind.Round:
                endOffset = 0.0;
                break;
            case StateKind.Square:
                endOffset = 0.0;
                break;
            case StateKind.Diamond:
                endOffset = 0.0;
                break;
            case StateKind.Arrow:
                endOffset = lineWidth * 0.60000002384185791;
                break;
        }
        // With both extents nonzero, the setbacks are scaled by each side over the diagonal length
        // so that the ends move along the line's direction.
        if (style.aosb() != 0f && style.aosd() != 0f)
        {
            double diagonal = Math.Sqrt(Math.Pow(style.aosb(), 2.0) + Math.Pow(style.aosd(), 2.0));
            double startDx = style.aosb() * startOffset / diagonal;
            double startDy = style.aosd() * startOffset / diagonal;
            double endDx = style.aosb() * endOffset / diagonal;
            double endDy = style.aosd() * endOffset / diagonal;
            System.Drawing.PointF topLeft = new System.Drawing.PointF(style.aosf(), style.aosg());
            System.Drawing.PointF bottomLeft = new System.Drawing.PointF(style.aosf(), style.aosg() + style.aosd());
            System.Drawing.PointF bottomRight = new System.Drawing.PointF(style.aosf() + style.aosb(), style.aosg() + style.aosd());
            System.Drawing.PointF topRight = new System.Drawing.PointF(style.aosf() + style.aosb(), style.aosg());
            if (style.aora == 1)
            {
                topLeft.X += (float)startDx;
                topLeft.Y += (float)startDy;
                bottomRight.X -= (float)endDx;
                bottomRight.Y -= (float)endDy;
                canvas.DrawLine(pen, topLeft, bottomRight);
                // As in DrawBentConnectorA, only the diagonal branches record the drawn end points
                // in aori and endPoint.
                style.aori = topLeft;
                style.endPoint = bottomRight;
                return;
            }
            if (style.aora == 2)
            {
                bottomLeft.X += (float)startDx;
                bottomLeft.Y -= (float)startDy;
                topRight.X -= (float)endDx;
                topRight.Y += (float)endDy;
                canvas.DrawLine(pen, bottomLeft, topRight);
                style.aori = bottomLeft;
                style.endPoint = topRight;
                return;
            }
            if (style.aora == 3)
            {
                bottomRight.X -= (float)startDx;
                bottomRight.Y -= (float)startDy;
                topLeft.X += (float)endDx;
                topLeft.Y += (float)endDy;
                canvas.DrawLine(pen, bottomRight, topLeft);
                style.aori = bottomRight;
                style.endPoint = topLeft;
                return;
            }
            topRight.X -= (float)startDx;
            topRight.Y += (float)startDy;
            bottomLeft.X += (float)endDx;
            bottomLeft.Y -= (float)endDy;
            canvas.DrawLine(pen, topRight, bottomLeft);
            style.aori = topRight;
            style.endPoint = bottomLeft;
            return;
        }
        System.Drawing.PointF start;
        System.Drawing.PointF end;
        // A zero aosb() makes the line vertical, a nonzero aosb() with zero aosd() makes it
        // horizontal; direction again follows aora.
        if (style.aosb() == 0f)
        {
            start = new System.Drawing.PointF(style.aosf(), style.aosg());
            end = new System.Drawing.PointF(style.aosf(), style.aosi().Bottom);
            if (style.aora == 1 || style.aora == 4)
            {
                start.Y += (float)startOffset;
                end.Y -= (float)endOffset;
                canvas.DrawLine(pen, start, end);
                return;
            }
            end.Y -= (float)startOffset;
            start.Y += (float)endOffset;
            canvas.DrawLine(pen, end, start);
            return;
        }
        start = new System.Drawing.PointF(style.aosf(), style.aosg());
        end = new System.Drawing.PointF(style.aosf() + style.aosb(), style.aosg());
        if (style.aora == 1 || style.aora == 2)
        {
            start.X += (float)startOffset;
            end.X -= (float)endOffset;
            canvas.DrawLine(pen, start, end);
            return;
        }
        end.X -= (float)startOffset;
        start.X += (float)endOffset;
        canvas.DrawLine(pen, end, start);
    }

    /// <summary>
    /// Draws the border and fill of the shape, then its text vertically centered on the font height.
    /// </summary>
    internal static void DrawTextCentered(Canvas canvas, ShapeStyle5 style)
    {
        // Fill and border come first, so the text is painted over them.
        DrawBorderAndFill(canvas, style);
        System.Drawing.RectangleF clientRectangle = style.aosi();
        // The text area shrinks by half the line width on each side only when a border is actually
        // drawn, that is when aihl() is false.
        if (!style.aosk().aihl())
        {
            clientRectangle.Inflate(-(style.aosk().aihs() / 2f), -(style.aosk().aihs() / 2f));
        }
        // The font-height growth is done before padding and offsets here; since it changes only Y
        // and height while the padding changes only X and width, and the offsets add to X and Y,
        // the order does not change the final rectangle.
        if (clientRectangle.Height < style.aosl().Height)
        {
            float heightDelta = (style.aosl().Height - clientRectangle.Height) / 2f;
            clientRectangle = new System.Drawing.RectangleF(clientRectangle.X, clientRectangle.Y - heightDelta, clientRectangle.Width, style.aosl().Height);
        }
        // Padding is applied on the anchored side: the left edge for Left and Distributed
        // alignment, the width for General and Right.
        float padding = CapRenderer.MeasureFontPadding(style.aosl());
        if (style.aosn() == ShapeStyleKind.Left || style.aosn() == ShapeStyleKind.Distributed)
        {
            clientRectangle.X += padding;
        }
        else if (style.aosn() == ShapeStyleKind.General || style.aosn() == ShapeStyleKind.Right)
        {
            clientRectangle.Width -= padding;
        }
        clientRectangle.X += (float)style.aorv().absj();
        clientRectangle.Y += (float)style.aorv().absl();
        CapRenderer.DrawRotatedText(canvas, style, clientRectangle, style.aosw(), style.aosr(), style.aosl(), style.aosm(), style.aosn(), style.aoso());
    }

    /// <summary>
    /// Rotates the canvas for the shape, then draws its fill, border and text.
    /// </summary>
    internal static void DrawRotatedShape(Canvas canvas, ShapeStyle5 style)
    {
        // This copy of the bounds is used for the fill and, after being shrunk, for the outline;
        // the text rectangle is taken again from aosi() further down.
        System.Drawing.RectangleF bounds = style.aosi();
        // With no rotation set, a tiny rotation of 0.01 degrees is applied instead of leaving the
        // transform untouched.
        if (style.Rotation() == 0)
        {
            canvas.RotateTransform(0.01f);
        }
        else if (canvas is EmfExporter)
        {
            EmfExporter exporter = (EmfExporter)(object)canvas;
            int height = exporter.auge;
            int width = exporter.augd;
            float centerX = width / 2;
            float centerY = height / 2;
            float halfWidth = bounds.Width / 2f;
            float halfHeight = bounds.Height / 2f;
            // The `as` cast yields null when augh is not a ShapeStyle5, and in that case no
            // transform is applied at all, so the shape is drawn unrotated.
            ShapeStyle5 owner = (object)exporter.augh as ShapeStyle5;
            if (owner != null)
            {
                // When owner.aorz() is 0, rotation happens about the shape's own centre: move to
                // the bounds origin, then to the middle of the bounds, rotate, and undo both
                // moves. Any other aorz() value rotates about the centre of the exporter's area
                // instead.
                if (owner.aorz() == 0)
                {
                    canvas.TranslateTransform(bounds.X, bounds.Y);
                    canvas.TranslateTransform(halfWidth, halfHeight);
                    canvas.RotateTransform(style.Rotation());
                    canvas.TranslateTransform(-halfWidth, -halfHeight);
                    canvas.TranslateTransform(-bounds.X, -bounds.Y);
                }
                else
                {
                    // In this branch the shape's own position is not subtracted, so only a shape
                    // whose bounds start at (0, 0) ends up centred on the area's centre; other
                    // positions are offset from it.
                    canvas.TranslateTransform(centerX, centerY);
                    canvas.RotateTransform(style.Rotation());
                    canvas.TranslateTransform(-halfWidth, -halfHeight);
                }
            }
        }
        else if (canvas is EmfImageExporter)
        {
            EmfImageExporter imageExporter = (EmfImageExporter)(object)canvas;
            float clipHeight = imageExporter.VisibleClipBounds().Height;
            float clipWidth = imageExporter.VisibleClipBounds().Width;
            float centerX = clipWidth / 2f;
            float centerY = clipHeight / 2f;
            float halfWidth = bounds.Width / 2f;
            float halfHeight = bounds.Height / 2f;
            ShapeStyle5 owner = (object)imageExporter.aofm as ShapeStyle5;
            if (owner != null)
            {
                if (owner.aorz() == 0)
                {
                    canvas.TranslateTransform(bounds.X, bounds.Y);
                    canvas.TranslateTransform(halfWidth, halfHeight);
                    canvas.RotateTransform(style.Rotation());
                    canvas.TranslateTransform(-halfWidth, -halfHeight);
                    canvas.TranslateTransform(-bounds.X, -bounds.Y);
                }
                else
                {
                    canvas.TranslateTransform(centerX, centerY);
                    canvas.RotateTransform(style.Rotation());
                    canvas.TranslateTransform(-halfWidth, -halfHeight);
                }
            }
        }
        else
        {
            // Any other canvas rotates about its current origin, not about the shape's centre.
            canvas.RotateTransform(style.Rotation());
        }
        // The fill covers the full, unshrunk bounds, so the outline drawn next sits on its edge.
        if (!style.aosj().absu())
        {
            System.Drawing.Brush brush = CapRenderer.CreateFillBrush(style.aosj(), style.aosi());
            canvas.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
        // The outline ellipse is pulled in by half the line width on every side, so the stroke,
        // which is centred on the path, stays inside aosi(). A 4-unit line moves X and Y by 2 and
        // reduces width and height by 4.
        if (!style.aosk().aihl())
        {
            bounds.X += style.aosk().aihs() / 2f;
            bounds.Y += style.aosk().aihs() / 2f;
            bounds.Width -= style.aosk().aihs();
            bounds.Height -= style.aosk().aihs();
            // Both caps are set to None before the pen is created. Unlike DrawBorderAndFill, this
            // method does not put the old caps back, so the style keeps None caps after it
            // returns.
            style.aosk().aihm(StateKind.None);
            style.aosk().aihp(StateKind.None);
            System.Drawing.Pen pen = CapRenderer.CreatePen(style.aosk());
            canvas.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
        // The text rectangle starts again from aosi(), not from the shrunken outline bounds, and
        // then gets its own half-width inset.
        System.Drawing.RectangleF textRectangle = style.aosi();
        if (!style.aosk().aihl())
        {
            textRectangle.Inflate(-(style.aosk().aihs() / 2f), -(style.aosk().aihs() / 2f));
        }
        // GetInscribedRect reduces the rectangle to one that fits inside the ellipse, so text does
        // not spill over the curved edge.
        textRectangle = GetInscribedRect(textRectangle);
        // The canvas transform set at the top is still active and is not saved or restored here,
        // so the text is drawn with the same rotation as the ellipse.
        if (textRectangle.Height < style.aosl().Height)
        {
            float heightDelta = (style.aosl().Height - textRectangle.Height) / 2f;
            textRectangle = new System.Drawing.RectangleF(textRectangle.X, textRectangle.Y - heightDelta, textRectangle.Width, style.aosl().Height);
        }
        // No aorv() offsets are applied in this method, only the font padding on the anchored
        // side.
        float padding = CapRenderer.MeasureFontPadding(style.aosl());
        if (style.aosn() == ShapeStyleKind.Left || style.aosn() == ShapeStyleKind.Distributed)
        {
            textRectangle.X += padding;
        }
        else if (style.aosn() == ShapeStyleKind.General || style.aosn() == ShapeStyleKind.Right)
        {
            textRectangle.Width -= padding;
        }
        CapRenderer.DrawRotatedText(canvas, style, textRectangle, style.aosw(), style.aosr(), style.aosl(), style.aosm(), style.aosn(), style.aoso());
    }

    /// <summary>
    /// Draws the text of the shape in black, without border or fill.
    /// </summary>
    internal static void DrawCenteredLabel(Canvas canvas, ShapeStyle5 style)
    {
        // No border inset is taken, because this method draws no border.
        System.Drawing.RectangleF clientRectangle = style.aosi();
        // A rectangle shorter than the font is grown to the font height and centred on its old
        // middle, as in the other text routines.
        if (clientRectangle.Height < style.aosl().Height)
        {
            float heightDelta = (style.aosl().Height - clientRectangle.Height) / 2f;
            clientRectangle = new System.Drawing.RectangleF(clientRectangle.X, clientRectangle.Y - heightDelta, clientRectangle.Width, style.aosl().Height);
        }
        // Direction, colour and alignment from the style are ignored: the label is always
        // horizontal, black, and anchored left and top.
        CapRenderer.DrawRotatedText(canvas, style, clientRectangle, style.aosw(), ValueKind7.Horizontal, style.aosl(), System.Drawing.Color.Black, ShapeStyleKind.Left, ShapeStyleKind.Top);
    }

    /// <summary>
    /// Renders a group box frame with its caption in the top edge.
    /// </summary>
    internal static void DrawFoldedTab(Canvas canvas, ShapeStyle5 style)
    {
        // Eight units of frame line run on each side of the caption before the gap for the text
        // begins.
        float leftGap = 8f;
        float rightGap = 8f;
        System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black);
        // The caption is measured in the style's font so the gap in the top edge can match its
        // width.
        System.Drawing.SizeF textSize = canvas.MeasureString(style.aosw(), style.aosl());
        System.Drawing.RectangleF frame = new System.Drawing.RectangleF(style.aosf(), style.aosg(), style.aosb(), style.aosd());
        // If the caption plus both gaps is wider than the frame, the caption width is cut so that
        // both 8-unit gaps still fit. Otherwise rightGap grows to cover everything right of the
        // caption. Example: frame width 100 and text width 40 give rightGap 52, so the right stub
        // ends at X + 48, which is exactly where the text ends.
        if (textSize.Width + leftGap + rightGap > style.aosb())
        {
            textSize.Width = style.aosb() - leftGap - rightGap;
        }
        else
        {
            rightGap = style.aosb() - leftGap - textSize.Width;
        }
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // The path runs as a short top-left stub, the left side, the bottom, the right side and a
        // top-right stub, leaving the top open where the caption goes. The bottom is placed at
        // Bottom - 1 so it stays inside the frame's height.
        graphicsPath.AddLine(frame.X, frame.Y, frame.X + leftGap, frame.Y);
        graphicsPath.AddLine(frame.X, frame.Y, frame.X, frame.Bottom - 1f);
        graphicsPath.AddLine(frame.X, frame.Bottom - 1f, frame.Right, frame.Bottom - 1f);
        graphicsPath.AddLine(frame.Right, frame.Bottom - 1f, frame.Right, frame.Y);
        graphicsPath.AddLine(frame.Right, frame.Y, frame.Right - rightGap, frame.Y);
        canvas.DrawPath(pen, graphicsPath);
        // The caption box is centred on the top edge, at Y minus half the text height, so the open
        // top line would pass through the middle of the text.
        System.Drawing.RectangleF captionRectangle = new System.Drawing.RectangleF(frame.X + leftGap, frame.Y - textSize.Height / 2f, textSize.Width, textSize.Height);
        canvas.DrawString(style.aosw(), style.aosl(), new System.Drawing.SolidBrush(System.Drawing.Color.Black), captionRectangle);
    }

    /// <summary>
    /// Draws a push button.
    /// </summary>
    internal static void DrawRaisedFrame(Canvas canvas, ShapeStyle5 style)
    {
        // The face and shadow colours come from the system's Control and ControlDark colours, so
        // the result follows the current system colour settings.
        System.Drawing.Color color = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
        System.Drawing.Color color2 = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);
        System.Drawing.Color white = System.Drawing.Color.White;
        System.Drawing.Color black = System.Drawing.Color.Black;
        System.Drawing.RectangleF bounds = style.aosi();
        // The face is filled first; the three edge paths below are stroked over it.
        canvas.FillRectangle(new System.Drawing.SolidBrush(color), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // A dark inner line one unit inside the bottom and right edges forms the inner shadow.
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        graphicsPath.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        canvas.DrawPath(new System.Drawing.Pen(color2), graphicsPath);
        // White along the top and left edges makes the button look raised.
        System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath2.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
        graphicsPath2.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
        canvas.DrawPath(new System.Drawing.Pen(white), graphicsPath2);
        // The outer bottom and right edges are drawn black last, so they cover anything drawn
        // there before.
        System.Drawing.Drawing2D.GraphicsPath graphicsPath3 = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath3.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
        graphicsPath3.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        canvas.DrawPath(new System.Drawing.Pen(black), graphicsPath3);
        // The canvas state is saved and the clip set to the shape bounds, so text that overflows
        // is cut off. Restore then brings back the previous clip and transform for later drawing.
        System.Drawing.Drawing2D.GraphicsState gstate = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(style.aosi());
        CapRenderer.DrawRotatedText(canvas, style, style.aosi(), style.aosw(), style.aosr(), style.aosl(), style.aosm(), style.aosn(), style.aoso());
        canvas.Restore(gstate);
    }

    /// <summary>
    /// Renders a check box.
    /// </summary>
    internal static void DrawCheckBoxItem(Canvas canvas, ShapeStyle5 style)
    {
        // The layout here uses aosf(), aosg(), aosb() and aosd() directly instead of aosi().
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.aosf(), style.aosg(), style.aosb(), style.aosd());
        DrawBorderAndFill(canvas, style);
        // The box is 12 units square, 5 units in from the left, and centred vertically. With a
        // bounds height of 20 the box top is at Y + 4.
        float margin = 5f;
        float boxSize = 12f;
        System.Drawing.RectangleF box = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);
        // A Mixed state fills the box with a 50 percent black-on-white hatch; any other state
        // fills it plain white.
        if (style.Formatting == SelectionMode.Mixed)
        {
            System.Drawing.Brush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, System.Drawing.Color.Black, System.Drawing.Color.White);
            canvas.FillRectangle(brush, box.X, box.Y, box.Width, box.Height);
        }
        else
        {
            System.Drawing.Brush brush2 = new System.Drawing.SolidBrush(System.Drawing.Color.White);
            canvas.FillRectangle(brush2, box.X, box.Y, box.Width, box.Height);
        }
        // Only the Checked state adds the tick, two strokes through the box-relative points (3,
        // 6), (5, 8) and (7, 4).
        if (style.Formatting == SelectionMode.Checked)
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
            graphicsPath.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
            canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black, 0.5f), graphicsPath);
        }
        // The box outline is drawn after the fill and the tick, so it stays on top of both.
        canvas.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black, 0.5f), box.X, box.Y, box.Width, box.Height);
        System.Drawing.SizeF textSize = canvas.MeasureString(style.aosw(), style.aosl());
        // The label area starts one unit right of the box, reaches the right edge of the bounds,
        // and is one text line high, centred vertically.
        System.Drawing.RectangleF clientRectangle = new System.Drawing.RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
        System.Drawing.Drawing2D.GraphicsState gstate = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(clientRectangle);
        // Drawing at a point does not wrap the text; the clip set above cuts off whatever runs
        // past the label area, and Restore then removes that clip.
        canvas.DrawString(style.aosw(), style.aosl(), new System.Drawing.SolidBrush(style.aosm()), clientRectangle.Location);
        canvas.Restore(gstate);
    }

    /// <summary>
    /// Renders a round button.
    /// </summary>
    internal static void DrawRadioItem(Canvas canvas, ShapeStyle5 style)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.aosf(), style.aosg(), style.aosb(), style.aosd());
        DrawBorderAndFill(canvas, style);
        // The circle is 10 units across, 5 units in from the left, and vertically centred like the
        // check box.
        float margin = 5f;
        float circleSize = 10f;
        System.Drawing.RectangleF circle = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - circleSize) / 2f, circleSize, circleSize);
        // A black outline is drawn first; the white interior inset by one unit on each side leaves
        // that outline visible around it.
        canvas.DrawArc(new System.Drawing.Pen(System.Drawing.Color.Black), circle.X, circle.Y, circle.Width, circle.Height, 0f, 360f);
        System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
        canvas.FillPie(brush, circle.X + 1f, circle.Y + 1f, circle.Width - 2f, circle.Height - 2f, -90f, 450f);
        // The Checked dot is 5 units across and offset by 2.5, so its centre matches the 10-unit
        // circle's centre at 5 units in.
        if (style.Formatting == SelectionMode.Checked)
        {
            canvas.FillPie(new System.Drawing.SolidBrush(System.Drawing.Color.Black), circle.X + 2.5f, circle.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);
        }
        System.Drawing.SizeF textSize = canvas.MeasureString(style.aosw(), style.aosl());
        // The label is laid out, clipped and drawn as in DrawCheckBoxItem, starting one unit right
        // of the circle.
        System.Drawing.RectangleF clientRectangle = new System.Drawing.RectangleF(circle.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - circle.Right - 1f, textSize.Height);
        System.Drawing.Drawing2D.GraphicsState gstate = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(clientRectangle);
        canvas.DrawString(style.aosw(), style.aosl(), new System.Drawing.SolidBrush(style.aosm()), clientRectangle.Location);
        canvas.Restore(gstate);
    }

    /// <summary>
    /// Renders a list box with its vertical scroll bar.
    /// </summary>
    internal static void DrawGridCells(Canvas canvas, ShapeStyle5 style)
    {
        System.Drawing.RectangleF bounds = style.aosi();
        // A 14-unit strip on the right is kept for the scroll bar, and the list area takes the
        // rest of the width.
        float scrollWidth = 14f;
        System.Drawing.RectangleF listRectangle = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - scrollWidth, bounds.Height);
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), listRectangle.X, listRectangle.Y, listRectangle.Width, listRectangle.Height);
        // Only the top, left and bottom edges of the list are stroked; the scroll bar forms the
        // right side.
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddLine(listRectangle.X, listRectangle.Y, listRectangle.Right, listRectangle.Y);
        graphicsPath.AddLine(listRectangle.X, listRectangle.Y, listRectangle.X, listRectangle.Bottom);
        graphicsPath.AddLine(listRectangle.X, listRectangle.Bottom, listRectangle.Right, listRectangle.Bottom);
        canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), graphicsPath);
        // The row height is the height MeasureString reports for an empty string in the style's
        // font.
        System.Drawing.SizeF sizeF = canvas.MeasureString("", style.aosl());
        float itemHeight = sizeF.Height;
        float itemTop = bounds.Y + 1f;
        // style.Tag is the index of the first item shown. The loop draws items from it until the
        // items run out or the next row's top reaches one unit above the bottom. Example: bounds
        // height 60 and row height 15 give rows at Y + 1, 16, 31 and 46; the next top, 61, stops
        // the loop after four rows.
        int index = style.Tag;
        while (style.Items != null && index < style.Items.Count && itemTop < bounds.Bottom - 1f)
        {
            // Each item is turned into text with Convert.ToString, so the Items list can hold any
            // object type.
            string text = Convert.ToString(style.Items[index]);
            System.Drawing.RectangleF itemRectangle = new System.Drawing.RectangleF(bounds.X + 1f, itemTop, listRectangle.Width - 2f, itemHeight);
            canvas.DrawString(text, style.aosl(), new System.Drawing.SolidBrush(style.aosm()), itemRectangle);
            // Siblings holds the selected indices; each one is converted with Convert.ToInt16 and
            // compared with the current index, and a match puts a black box around that row.
            if (style.Siblings != null)
            {
                foreach (object selected in style.Siblings)
                {
                    if (Convert.ToInt16(selected) == index)
                    {
                        canvas.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black), itemRectangle.X, itemRectangle.Y, itemRectangle.Width, itemRectangle.Height);
                    }
                }
            }
            itemTop += itemHeight;
            index++;
        }
        // lastIndex is the last item drawn; when no row is drawn it equals Tag - 1.
        int lastIndex = index - 1;
        System.Drawing.RectangleF scrollRectangle = new System.Drawing.RectangleF(listRectangle.Right + 1f, listRectangle.Y, scrollWidth, bounds.Height);
        // The scroll track is filled with a fixed RGB colour and is one unit taller than the
        // bounds.
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(212, 208, 200)), scrollRectangle.X, scrollRectangle.Y, scrollRectangle.Width, scrollRectangle.Height + 1f);
        // The up button is 11 units high at the top of the track and is drawn with the same bevel
        // lines as DrawScrollButton, but its black path stops at the button's own bottom.
        System.Drawing.RectangleF upButton = new System.Drawing.RectangleF(scrollRectangle.X, scrollRectangle.Y, scrollWidth, 11f);
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath2.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
        graphicsPath2.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
        canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), graphicsPath2);
        // A 2-by-2 black square at (5, 5) inside each button marks it.
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
        System.Drawing.RectangleF downButton = new System.Drawing.RectangleF(scrollRectangle.X, scrollRectangle.Bottom - 11f, scrollWidth, 11f);
        DrawScrollButton(canvas, downButton);
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
        // The thumb is drawn only when fewer items are shown than exist, which is what lastIndex -
        // Tag < Count - 1 works out to. Its height and offset are fractions of the track between
        // the buttons. Example: 20 items, Tag 0, four rows shown (lastIndex 3) and bounds height
        // 62 give a track of 40, a thumb height of 4/20 × 40 = 8 and an offset of 1/20 × 40 = 2.
        if (style.Items != null && lastIndex - style.Tag < style.Items.Count - 1)
        {
            float thumbHeight = (float)(lastIndex + 1) / style.Items.Count * (bounds.Height - upButton.Height - downButton.Height);
            float thumbOffset = (float)(style.Tag + 1) / style.Items.Count * (bounds.Height - upButton.Height - downButton.Height);
            System.Drawing.RectangleF thumb = new System.Drawing.RectangleF(scrollRectangle.X, scrollRectangle.Y + upButton.Height + thumbOffset, scrollWidth, thumbHeight);
            DrawScrollButton(canvas, thumb);
        }
    }

    /// <summary>
    /// RenderDropDownList
    /// </summary>
    internal static void DrawScrollBarH(Canvas canvas, ShapeStyle5 style)
    {
        System.Drawing.RectangleF bounds = style.aosi();
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // The button is square, with a side equal to the shorter of the width and height.
        float buttonSize = 0f;
        if (bounds.Width > bounds.Height)
        {
            buttonSize = bounds.Height;
        }
        else
        {
            buttonSize = bounds.Width;
        }
        // Only a box wider than it is tall gets a text area and caption; otherwise the button
        // fills the whole box.
        if (bounds.Width > bounds.Height)
        {
            System.Drawing.RectangleF textArea = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - buttonSize, bounds.Height);
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
            graphicsPath.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
            graphicsPath.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
            canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), graphicsPath);
            if (style.Caption != null && style.Caption != "")
            {
                // The caption rectangle spans the full shape, 5 units in from the left, but the
                // button is painted afterwards and covers any caption text that runs into it.
                System.Drawing.RectangleF clientRectangle = new System.Drawing.RectangleF(style.aosf(), style.aosg(), style.aosb(), style.aosd());
                clientRectangle.X += 5f;
                CapRenderer.DrawRotatedText(canvas, style, clientRectangle, style.Caption, style.aosr(), style.aosl(), style.aosm(), ShapeStyleKind.Left, ShapeStyleKind.Center);
            }
        }
        // The button sits at the right edge, full height and buttonSize wide, with a white left
        // highlight, dark inner bottom and right lines, and a black outer edge.
        System.Drawing.RectangleF button = new System.Drawing.RectangleF(bounds.Right - buttonSize, bounds.Y, buttonSize, bounds.Height);
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath2.AddLine(button.Right, button.Y, button.Right, button.Bottom);
        graphicsPath2.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
        canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), graphicsPath2);
        // The arrow is a downward triangle scaled in 25ths of the button. Example: a 25-unit
        // button puts the corners at (7, 10), (19, 10) and (13, 16) relative to the button's left
        // edge and the bounds top.
        System.Drawing.PointF location = new System.Drawing.PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
        float arrowSize = 6f * buttonSize / 25f;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath3 = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath3.AddLine(location, new System.Drawing.PointF(location.X + 2f * arrowSize, location.Y));
        graphicsPath3.AddLine(new System.Drawing.PointF(location.X + 2f * arrowSize, location.Y), new System.Drawing.PointF(location.X + arrowSize, location.Y + arrowSize));
        graphicsPath3.AddLine(new System.Drawing.PointF(location.X + arrowSize, location.Y + arrowSize), location);
        canvas.FillPath(new System.Drawing.SolidBrush(System.Drawing.Color.Black), graphicsPath3);
    }

    /// <summary>
    /// Rotates a point by the given angle in degrees around the center point.
    /// </summary>
    internal static System.Drawing.PointF RotatePoint(float angle, System.Drawing.PointF point, System.Drawing.PointF center)
    {
        // The angle arrives in degrees and is converted to radians for Math.Cos and Math.Sin.
        angle = angle * (float)Math.PI / 180f;
        // This is the standard 2D rotation of the offset from the centre, with the centre added
        // back. On a y-down canvas a positive angle turns clockwise on screen. Example: point (10,
        // 0) about (0, 0) at 90 degrees gives roughly (0, 10).
        float x = (point.X - center.X) * (float)Math.Cos(angle) - (point.Y - center.Y) * (float)Math.Sin(angle) + center.X;
        float y = (point.X - center.X) * (float)Math.Sin(angle) + (point.Y - center.Y) * (float)Math.Cos(angle) + center.Y;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// Returns the topmost point of the array; of equally high points the first one.
    /// </summary>
    internal static System.Drawing.PointF GetTopmostPoint(System.Drawing.PointF[] points)
    {
        // An empty array returns the default point (0, 0).
        System.Drawing.PointF result = default(System.Drawing.PointF);
        for (int i = 0; i < points.Length; i++)
        {
            // The first point seeds the result. The strict comparison keeps the earlier point when
            // Y values tie, and the smallest Y is the highest point on a y-down canvas.
            if (i == 0 || points[i].Y < result.Y)
            {
                result = points[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the top-left corner of the bounding box of the points.
    /// </summary>
    internal static System.Drawing.PointF GetTopLeftCorner(System.Drawing.PointF[] points)
    {
        // An empty array returns (0, 0).
        float minX = 0f;
        float minY = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            if (i == 0)
            {
                minX = points[i].X;
                minY = points[i].Y;
                continue;
            }
            // X and Y minimums are tracked separately, so the result need not be one of the
            // points: (5, 1) and (2, 7) give (2, 1).
            if (points[i].X < minX)
            {
                minX = points[i].X;
            }
            if (points[i].Y < minY)
            {
                minY = points[i].Y;
            }
        }
        return new System.Drawing.PointF(minX, minY);
    }

    /// <summary>
    /// Returns the bottom-right corner of the bounding box of the points.
    /// </summary>
    internal static System.Drawing.PointF GetBottomRightCorner(System.Drawing.PointF[] points)
    {
        // An empty array returns (0, 0).
        float maxX = 0f;
        float maxY = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            if (i == 0)
            {
                maxX = points[i].X;
                maxY = points[i].Y;
                continue;
            }
            // X and Y maximums are tracked separately, so (5, 1) and (2, 7) give (5, 7), a corner
            // that is not in the array.
            if (points[i].X > maxX)
            {
                maxX = points[i].X;
            }
            if (points[i].Y > maxY)
            {
                maxY = points[i].Y;
            }
        }
        return new System.Drawing.PointF(maxX, maxY);
    }

    /// <summary>
    /// Draws the shape text and, if a start point is set, an arrow from it to a corner of the bounds.
    /// </summary>
    internal static void DrawArrowLine(Canvas canvas, ShapeStyle5 style)
    {
        // Border and fill are drawn first, so the text and the optional arrow lie on top of them.
        DrawBorderAndFill(canvas, style);
        System.Drawing.RectangleF textRectangle = style.aosi();
        // The text area is pulled in 3 units horizontally and 1 unit vertically, and the text is
        // always horizontal, black, and anchored left and top.
        textRectangle.Inflate(-3f, -1f);
        CapRenderer.DrawRotatedText(canvas, style, textRectangle, style.aosw(), ValueKind7.Horizontal, style.aosl(), System.Drawing.Color.Black, ShapeStyleKind.Left, ShapeStyleKind.Top);
        // PointF.Empty is (0, 0), so a start point exactly at the origin counts as unset and no
        // arrow is drawn.
        if (!(style.aori != System.Drawing.PointF.Empty))
        {
            return;
        }
        System.Drawing.RectangleF bounds = style.aosi();
        System.Drawing.PointF topLeft = new System.Drawing.PointF(bounds.X, bounds.Y);
        System.Drawing.PointF topRight = new System.Drawing.PointF(bounds.Right, bounds.Y);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
        System.Drawing.Pen pen = CapRenderer.CreatePen(style.aosk());
        // StartCap puts the arrow head at the first point passed to DrawLine, which is aori, so
        // the head sits at the stored start point and the line runs to a corner of the bounds.
        pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
        System.Drawing.PointF target;
        // The target corner depends on where aori lies: left of the bounds gives the top-left
        // corner, otherwise below the bottom gives the bottom-right corner, and anything else
        // gives the top-right corner. Example with bounds (10, 10, 50, 20): aori (0, 5) picks
        // top-left, (30, 40) picks bottom-right, and (80, 0) picks top-right.
        if (topLeft.X > style.aori.X)
        {
            target = topLeft;
        }
        else if (bottomRight.Y < style.aori.Y)
        {
            target = bottomRight;
        }
        else
        {
            target = topRight;
        }
        canvas.DrawLine(pen, style.aori, target);
    }

    /// <summary>
    /// Draws a picture with its crop, flip and rotation settings, then its border.
    /// </summary>
    internal static void DrawImageRotated(Canvas canvas, ShapeStyle5 style)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.aosf(), style.aosg(), style.aosb(), style.aosd());
        // The fill is painted behind the picture and shows only where the image does not cover it.
        if (!style.aosj().absu())
        {
            System.Drawing.Brush brush = CapRenderer.CreateFillBrush(style.aosj(), bounds);
            canvas.FillRectangle(brush, bounds);
        }
        // The formatter is cast straight to PictureShape. A null formatter gives a null picture,
        // LoadPicture then returns null, and the method stops after the fill without a border.
        PictureShape picture = (PictureShape)(object)style.formatter;
        System.Drawing.Image image = LoadPicture(picture);
        if (image == null)
        {
            return;
        }
        // The four crop values are fractions of the image size, read as left, right, top and
        // bottom from the Handle() members used here.
        double cropLeft = style.formatter.Handle().Bottom();
        double cropRight = style.formatter.Handle().Hanging();
        double cropTop = style.formatter.Handle().Leading();
        double cropBottom = style.formatter.Handle().Trailing();
        // Example: a 200-by-100 image with left crop 0.1 and right crop 0.2 gives a source X of 20
        // and a source width of 200 × 0.7 = 140.
        float sourceX = (float)(image.Size.Width * cropLeft);
        float sourceY = (float)(image.Size.Height * cropTop);
        float sourceWidth = (float)(image.Size.Width * (1.0 - cropLeft - cropRight));
        float sourceHeight = (float)(image.Size.Height * (1.0 - cropTop - cropBottom));
        // The source rectangle is widened by half a pixel on each side, so the 140-wide region
        // above becomes 141 wide starting at 19.5.
        System.Drawing.RectangleF sourceRectangle = new System.Drawing.RectangleF(sourceX - 0.5f, sourceY - 0.5f, sourceWidth + 1f, sourceHeight + 1f);
        // Rotation is applied only when Rotation() is nonzero and aord is true, turning about the
        // shape's centre; the forward half-size move is truncated to whole units. The transform is
        // not restored afterwards, so the border at the end is drawn rotated as well.
        if (style.Rotation() != 0 && style.aord)
        {
            int halfWidth = (int)(style.aosb() / 2f);
            int halfHeight = (int)(style.aosd() / 2f);
            canvas.TranslateTransform(style.aosf(), style.aosg());
            canvas.TranslateTransform((float)halfWidth, (float)halfHeight);
            canvas.RotateTransform(style.Rotation());
            canvas.TranslateTransform(-style.aosb() / 2f, -style.aosd() / 2f);
            canvas.TranslateTransform(-style.aosf(), -style.aosg());
        }
        // With no cropping, the loaded image is flipped in place and drawn scaled into the shape.
        // Rotate180FlipX gives the same result as a vertical flip, so both flags together flip the
        // image on both axes.
        if (cropLeft + cropRight + cropTop + cropBottom == 0.0)
        {
            // Flips are applied only when aord is true; otherwise the flip flags are ignored in
            // every branch.
            if (style.aord)
            {
                if (style.IsFlipHorizontal())
                {
                    image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                }
                if (style.IsFlipVertical())
                {
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                }
            }
            canvas.DrawImage(image, style.aosf(), style.aosg(), style.aosb(), style.aosd());
        }
        else if (style.aord && (style.IsFlipHorizontal() || style.IsFlipVertical()))
        {
            // Cropped and flipped: the cropped region is first copied into a new bitmap whose size
            // is the source size truncated to ints. That copy is flipped and then stretched into
            // the shape bounds.
            System.Drawing.Bitmap cropped = new System.Drawing.Bitmap((int)sourceRectangle.Width, (int)sourceRectangle.Height);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(cropped);
            graphics.DrawImage(image, new System.Drawing.RectangleF(0f, 0f, sourceRectangle.Width, sourceRectangle.Height), sourceRectangle, System.Drawing.GraphicsUnit.Pixel);
            if (style.IsFlipHorizontal())
            {
                cropped.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
            }
            if (style.IsFlipVertical())
            {
                cropped.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
            }
            canvas.DrawImage(cropped, bounds, new System.Drawing.RectangleF(0f, 0f, sourceRectangle.Width, sourceRectangle.Height), System.Drawing.GraphicsUnit.Pixel);
        }
        else
        {
            // Cropped without flipping: the source rectangle is drawn straight into the shape
            // bounds, scaling as needed.
            canvas.DrawImage(image, bounds, sourceRectangle, System.Drawing.GraphicsUnit.Pixel);
        }
        // Every branch that drew something reaches this point, so the loaded image is disposed
        // once after use.
        image.Dispose();
        // The border rectangle is pushed outward by half the line width, so the stroke lies
        // outside the picture. A 2-unit line moves X and Y out by 1 and adds 2 to width and
        // height. The caps are set to None only while the pen is created and are then put back.
        if (!style.aosk().aihl())
        {
            StateKind startCap = style.aosk().aiht();
            StateKind endCap = style.aosk().aihw();
            style.aosk().aihm(StateKind.None);
            style.aosk().aihp(StateKind.None);
            System.Drawing.Pen pen = CapRenderer.CreatePen(style.aosk());
            bounds.Inflate(style.aosk().aihs() / 2f, style.aosk().aihs() / 2f);
            canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            style.aosk().aihm(startCap);
            style.aosk().aihp(endCap);
        }
    }

    /// <summary>
    /// Draws the image data of an embedded object (JPG, PNG, GIF ...) and its border.
    /// </summary>
    internal static void DrawStreamImage(Canvas canvas, ShapeStyle5 style)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(style.aosf(), style.aosg(), style.aosb(), style.aosd());
        // The formatter is cast to EmbeddedObject and its stored bytes are read. With no bytes,
        // only the border is drawn.
        byte[] data = ((EmbeddedObject)(object)style.formatter).GetEntryBytes();
        if (data != null)
        {
            System.IO.Stream stream = new System.IO.MemoryStream(data);
            // An empty byte array draws no image. Bytes that Image.FromStream cannot decode make
            // it throw, and nothing in this method catches that.
            if (stream != null && stream.Length != 0L)
            {
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                // The image is stretched to the full shape rectangle with no crop or flip
                // handling, and is disposed right after drawing.
                canvas.DrawImage(image, style.aosf(), style.aosg(), style.aosb(), style.aosd());
                image.Dispose();
            }
            stream.Close();
        }
        // The border is drawn outside the image by half the line width, with caps cleared while
        // the pen is created and put back afterwards, as in DrawImageRotated.
        if (!style.aosk().aihl())
        {
            System.Drawing.RectangleF rect = bounds;
            rect.Inflate(style.aosk().aihs() / 2f, style.aosk().aihs() / 2f);
            StateKind startCap = style.aosk().aiht();
            StateKind endCap = style.aosk().aihw();
            style.aosk().aihm(StateKind.None);
            style.aosk().aihp(StateKind.None);
            System.Drawing.Pen pen = CapRenderer.CreatePen(style.aosk());
            canvas.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            style.aosk().aihm(startCap);
            style.aosk().aihp(endCap);
        }
    }

    /// <summary>
    /// Gets an Image object from the given picture.
    /// </summary>
    internal static System.Drawing.Image LoadPicture(PictureShape picture)
    {
        // A null picture gives null, and callers then draw no image.
        if (picture == null)
        {
            return null;
        }
        // Embedded image bytes take priority over any path. An empty array returns null. The
        // stream is not closed here; an Image built with Image.FromStream keeps reading from its
        // stream for as long as the image exists.
        if (picture.ImageData() != null)
        {
            System.IO.Stream stream = new System.IO.MemoryStream(picture.ImageData());
            if (stream != null && stream.Length != 0L)
            {
                return System.Drawing.Image.FromStream(stream);
            }
            return null;
        }
        // With no embedded bytes, a path is used only when IsHidden4() is true; otherwise there is
        // no image.
        if (!picture.IsHidden4())
        {
            return null;
        }
        // A path without a colon is read as a local file and loaded only if it exists.
        // Image.FromFile keeps the file locked until the image is disposed, and its exceptions are
        // not caught here.
        string path = picture.AlternativeText2();
        if (path.IndexOf(":") < 0)
        {
            if (System.IO.File.Exists(path))
            {
                return System.Drawing.Image.FromFile(path);
            }
            return null;
        }
        // Any path containing a colon, including a drive-letter path, goes through
        // WebClient.OpenRead. Any exception during download or decoding returns null.
        System.Drawing.Image image = null;
        try
        {
            System.IO.Stream stream = new System.Net.WebClient().OpenRead(path);
            if (stream != null)
            {
                image = System.Drawing.Image.FromStream(stream);
            }
        }
        catch
        {
            return null;
        }
        return image;
    }

    /// <summary>
    /// Builds the rectangle centred in the ellipse that fills the bounds, with its corners on the
    /// ellipse at the 45-degree points. Each axis is scaled by cos 45 degrees, about 0.7071.
    /// Example: bounds (0, 0, 100, 40) give (14.64, 5.86, 70.71, 28.28), still centred at (50, 20),
    /// and its corner offsets (35.36, 14.14) satisfy (35.36/50)² + (14.14/20)² = 1.
    /// </summary>
    private static System.Drawing.RectangleF GetInscribedRect(System.Drawing.RectangleF bounds)
    {
        float shortRadius = 0f;
        float longRadius = 0f;
        bool isWide = true;
        if (bounds.Width > bounds.Height)
        {
            isWide = true;
            shortRadius = bounds.Height / 2f;
            longRadius = bounds.Width / 2f;
        }
        else
        {
            isWide = false;
            shortRadius = bounds.Width / 2f;
            longRadius = bounds.Height / 2f;
        }
        // Both squares are anchored at the same top-left point, so the long-side square supplies
        // the position and size on the long axis and the short-side square does the same on the
        // short axis.
        System.Drawing.RectangleF shortSquare = GetInscribedSquare(shortRadius, bounds.Location);
        System.Drawing.RectangleF longSquare = GetInscribedSquare(longRadius, bounds.Location);
        if (isWide)
        {
            // For a wide box, the horizontal extent comes from the square built on half the width
            // and the vertical extent from the square built on half the height; for a tall box the
            // roles are swapped.
            return new System.Drawing.RectangleF(longSquare.Left, shortSquare.Top, longSquare.Width, shortSquare.Height);
        }
        return new System.Drawing.RectangleF(shortSquare.Left, longSquare.Top, shortSquare.Width, longSquare.Height);
    }

    /// <summary>
    /// Returns the square inscribed in a circle of the given radius whose bounding square starts at
    /// location; its side is 2r·cos 45 degrees, which is r√2. Example: radius 10 at (0, 0) gives
    /// the square (2.93, 2.93, 14.14, 14.14).
    /// </summary>
    private static System.Drawing.RectangleF GetInscribedSquare(float radius, System.Drawing.PointF location)
    {
        float centerX = location.X + radius;
        float centerY = location.Y + radius;
        double angle = System.Math.PI / 4.0;
        float x = (float)((double)centerX - (double)radius * Math.Cos(angle));
        float y = (float)((double)centerY - (double)radius * Math.Sin(angle));
        float side = (float)(2.0 * (double)radius * Math.Cos(angle));
        return new System.Drawing.RectangleF(x, y, side, side);
    }

    /// <summary>
    /// Draws the fill and the border of the shape according to its settings.
    /// </summary>
    private static void DrawBorderAndFill(Canvas canvas, ShapeStyle5 style)
    {
        // The fill is drawn only when absu() is false. A rectangle path is built so the brush can
        // be fitted to the shape's area.
        if (!style.aosj().absu())
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(style.aosi());
            System.Drawing.Brush brush = CapRenderer.CreatePathBrush(style.aosj(), path);
            canvas.FillRectangle(brush, style.aosi());
            // Brushes other than TextureBrush and HatchBrush are disposed after filling; those two
            // kinds are not disposed here. The path is always disposed.
            if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
            {
                brush.Dispose();
            }
            path.Dispose();
        }
        if (!style.aosk().aihl())
        {
            // The current caps are saved and both set to None while the pen is created, then put
            // back at the end, so later drawing that uses this style still sees the original caps.
            StateKind startCap = style.aosk().aiht();
            StateKind endCap = style.aosk().aihw();
            style.aosk().aihm(StateKind.None);
            style.aosk().aihp(StateKind.None);
            System.Drawing.Pen pen = CapRenderer.CreatePen(style.aosk());
            // For lines one unit wide or thinner, the rectangle's position comes from aotf()
            // instead of aosf()/aosg(); the size is the same in both cases.
            if (style.aosk().aihs() <= 1f)
            {
                float x = style.aotf().X;
                float y = style.aotf().Y;
                canvas.DrawRectangle(pen, x, y, style.aosb(), style.aosd());
            }
            else
            {
                canvas.DrawRectangle(pen, style.aosf(), style.aosg(), style.aosb(), style.aosd());
            }
            pen.Dispose();
            style.aosk().aihm(startCap);
            style.aosk().aihp(endCap);
        }
    }

    /// <summary>
    /// Draws a bevelled button face: a Control-coloured fill, a white left highlight, dark inner
    /// bottom and right lines, and a black outer edge. The bottom part of the black path sits at
    /// Bottom + 1, one unit below the rectangle passed in.
    /// </summary>
    private static void DrawScrollButton(Canvas canvas, System.Drawing.RectangleF bounds)
    {
        canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), bounds.X, bounds.Y, bounds.Width, bounds.Height);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White), bounds.X + 1f, bounds.Y + 1f, bounds.X + 1f, bounds.Bottom - 1f);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), bounds.X + 1f, bounds.Bottom, bounds.Right - 2f, bounds.Bottom);
        canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
        graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right, bounds.Bottom);
        graphicsPath.AddLine(bounds.Right - 1f, bounds.Bottom, bounds.Right - 1f, bounds.Bottom + 1f);
        graphicsPath.AddLine(bounds.X, bounds.Bottom + 1f, bounds.Right - 1f, bounds.Bottom + 1f);
        canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), graphicsPath);
    }

    internal static void RenderShapeA(Canvas canvas, ShapeStyle5 style)
    {
        // Each wrapper from here down passes the style's origin, aosf() and aosg(), as separate
        // arguments alongside the style itself, and the renderer it creates is used for a single
        // DrawShape call.
        ShapeRenderer5 shape = new ShapeRenderer5(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeB(Canvas canvas, ShapeStyle5 style)
    {
        ContentArranger shape = new ContentArranger(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeC(Canvas canvas, ShapeStyle5 style)
    {
        ArcWedgeShape shape = new ArcWedgeShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeD(Canvas canvas, ShapeStyle5 style)
    {
        RoundedRectShape shape = new RoundedRectShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeE(Canvas canvas, ShapeStyle5 style)
    {
        CutCornerPathShape shape = new CutCornerPathShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeF(Canvas canvas, ShapeStyle5 style)
    {
        TriangleShape2 shape = new TriangleShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeG(Canvas canvas, ShapeStyle5 style)
    {
        TriangleCutShape shape = new TriangleCutShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeH(Canvas canvas, ShapeStyle5 style)
    {
        CutCornerShape3 shape = new CutCornerShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeI(Canvas canvas, ShapeStyle5 style)
    {
        TrapezoidShape2 shape = new TrapezoidShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeJ(Canvas canvas, ShapeStyle5 style)
    {
        DiamondShape shape = new DiamondShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void DrawTextAligned(Canvas canvas, ShapeStyle5 style)
    {
        // Despite the name, this method builds a PentagonShape2 and draws it, the same two-step
        // pattern as the RenderShape wrappers.
        PentagonShape2 shape = new PentagonShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeK(Canvas canvas, ShapeStyle5 style)
    {
        HexagonShape shape = new HexagonShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeL(Canvas canvas, ShapeStyle5 style)
    {
        ChamferedShapeRenderer shape = new ChamferedShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeM(Canvas canvas, ShapeStyle5 style)
    {
        BeveledShape shape = new BeveledShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeN(Canvas canvas, ShapeStyle5 style)
    {
        ChamferedShapeGeometry shape = new ChamferedShapeGeometry(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeO(Canvas canvas, ShapeStyle5 style)
    {
        RoundedCornerShape2 shape = new RoundedCornerShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeP(Canvas canvas, ShapeStyle5 style)
    {
        CutCornerShape2 shape = new CutCornerShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeQ(Canvas canvas, ShapeStyle5 style)
    {
        RoundedCornerShape shape = new RoundedCornerShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeR(Canvas canvas, ShapeStyle5 style)
    {
        RoundedRadiusPathShape shape = new RoundedRadiusPathShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void DrawShapeWithLabel(Canvas canvas, ShapeStyle5 style)
    {
        // The OutlineShape2 is constructed before the width check, so its constructor runs even
        // when the wider-line route is taken.
        OutlineShape2 shape = new OutlineShape2(canvas, style.aosf(), style.aosg(), style);
        // Lines one unit wide or thinner are drawn by the outline renderer; wider lines go through
        // DrawBentConnectorA, which can also record aori and endPoint on the style.
        if (style.aosk().aihs() <= 1f)
        {
            shape.DrawShape();
        }
        else
        {
            DrawBentConnectorA(canvas, style);
        }
    }

    internal static void RenderShapeS(Canvas canvas, ShapeStyle5 style)
    {
        OrientedShape shape = new OrientedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeT(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShape3 shape = new FlippedShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeU(Canvas canvas, ShapeStyle5 style)
    {
        ArrowShape shape = new ArrowShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeV(Canvas canvas, ShapeStyle5 style)
    {
        ShapeGeometry2 shape = new ShapeGeometry2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeW(Canvas canvas, ShapeStyle5 style)
    {
        CalloutShape4 shape = new CalloutShape4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeX(Canvas canvas, ShapeStyle5 style)
    {
        StepShape shape = new StepShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeY(Canvas canvas, ShapeStyle5 style)
    {
        BlockArrowShape shape = new BlockArrowShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeZ(Canvas canvas, ShapeStyle5 style)
    {
        StarShape6 shape = new StarShape6(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAa(Canvas canvas, ShapeStyle5 style)
    {
        SegmentedBadgePainter shape = new SegmentedBadgePainter(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAb(Canvas canvas, ShapeStyle5 style)
    {
        ArcOutlineShape shape = new ArcOutlineShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAc(Canvas canvas, ShapeStyle5 style)
    {
        DiamondShape2 shape = new DiamondShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAd(Canvas canvas, ShapeStyle5 style)
    {
        CrossShape5 shape = new CrossShape5(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAe(Canvas canvas, ShapeStyle5 style)
    {
        CutCornerShape shape = new CutCornerShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAf(Canvas canvas, ShapeStyle5 style)
    {
        FramedRectangleShape shape = new FramedRectangleShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAg(Canvas canvas, ShapeStyle5 style)
    {
        RoundedRectangleShape shape = new RoundedRectangleShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAh(Canvas canvas, ShapeStyle5 style)
    {
        ArrowShape6 shape = new ArrowShape6(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAi(Canvas canvas, ShapeStyle5 style)
    {
        ShapeRenderer13 shape = new ShapeRenderer13(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAj(Canvas canvas, ShapeStyle5 style)
    {
        GaugeShape shape = new GaugeShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAk(Canvas canvas, ShapeStyle5 style)
    {
        ArcIndicator shape = new ArcIndicator(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAl(Canvas canvas, ShapeStyle5 style)
    {
        NotchedShape2 shape = new NotchedShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAm(Canvas canvas, ShapeStyle5 style)
    {
        HexagonShape2 shape = new HexagonShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAn(Canvas canvas, ShapeStyle5 style)
    {
        SpreadsheetShapeRenderer shape = new SpreadsheetShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAo(Canvas canvas, ShapeStyle5 style)
    {
        SimpleShapeRenderer shape = new SimpleShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAp(Canvas canvas, ShapeStyle5 style)
    {
        ChartSeriesShape shape = new ChartSeriesShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAq(Canvas canvas, ShapeStyle5 style)
    {
        GaugeRenderer shape = new GaugeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAr(Canvas canvas, ShapeStyle5 style)
    {
        FramedShape shape = new FramedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAs(Canvas canvas, ShapeStyle5 style)
    {
        ArcCornerShape2 shape = new ArcCornerShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAt(Canvas canvas, ShapeStyle5 style)
    {
        CrossShape4 shape = new CrossShape4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAu(Canvas canvas, ShapeStyle5 style)
    {
        NotchedShape shape = new NotchedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAv(Canvas canvas, ShapeStyle5 style)
    {
        CrossShape7 shape = new CrossShape7(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAw(Canvas canvas, ShapeStyle5 style)
    {
        EqualsShape shape = new EqualsShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAx(Canvas canvas, ShapeStyle5 style)
    {
        TripleBarRenderer shape = new TripleBarRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAy(Canvas canvas, ShapeStyle5 style)
    {
        ScrollShapeRenderer shape = new ScrollShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeAz(Canvas canvas, ShapeStyle5 style)
    {
        BracketShape shape = new BracketShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBa(Canvas canvas, ShapeStyle5 style)
    {
        BadgeShape shape = new BadgeShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBb(Canvas canvas, ShapeStyle5 style)
    {
        StarShape4 shape = new StarShape4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBc(Canvas canvas, ShapeStyle5 style)
    {
        ChamferedShape shape = new ChamferedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBd(Canvas canvas, ShapeStyle5 style)
    {
        PieShape shape = new PieShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBe(Canvas canvas, ShapeStyle5 style)
    {
        ArcGaugeShape shape = new ArcGaugeShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBf(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShapeRenderer2 shape = new FlippedShapeRenderer2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBg(Canvas canvas, ShapeStyle5 style)
    {
        ShapePainter2 shape = new ShapePainter2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBh(Canvas canvas, ShapeStyle5 style)
    {
        FreeformShape shape = new FreeformShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBi(Canvas canvas, ShapeStyle5 style)
    {
        ArrowShape3 shape = new ArrowShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBj(Canvas canvas, ShapeStyle5 style)
    {
        EllipseShape shape = new EllipseShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBk(Canvas canvas, ShapeStyle5 style)
    {
        SunRenderer shape = new SunRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBl(Canvas canvas, ShapeStyle5 style)
    {
        ShapeOutlineDrawer shape = new ShapeOutlineDrawer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBm(Canvas canvas, ShapeStyle5 style)
    {
        RectangleShape shape = new RectangleShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBn(Canvas canvas, ShapeStyle5 style)
    {
        FramedRectangle shape = new FramedRectangle(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBo(Canvas canvas, ShapeStyle5 style)
    {
        GridFrameShape shape = new GridFrameShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBp(Canvas canvas, ShapeStyle5 style)
    {
        SlantedShape3 shape = new SlantedShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBq(Canvas canvas, ShapeStyle5 style)
    {
        CornerCutShape shape = new CornerCutShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBr(Canvas canvas, ShapeStyle5 style)
    {
        TrapezoidShape shape = new TrapezoidShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBs(Canvas canvas, ShapeStyle5 style)
    {
        PentagonShape shape = new PentagonShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBt(Canvas canvas, ShapeStyle5 style)
    {
        CutCornerShape4 shape = new CutCornerShape4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBu(Canvas canvas, ShapeStyle5 style)
    {
        CylinderShape2 shape = new CylinderShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBv(Canvas canvas, ShapeStyle5 style)
    {
        OutlinedRectangleRenderer shape = new OutlinedRectangleRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBw(Canvas canvas, ShapeStyle5 style)
    {
        QuadShape shape = new QuadShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBx(Canvas canvas, ShapeStyle5 style)
    {
        DiamondShape3 shape = new DiamondShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBy(Canvas canvas, ShapeStyle5 style)
    {
        TriangleShape3 shape = new TriangleShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeBz(Canvas canvas, ShapeStyle5 style)
    {
        ScrollShape3 shape = new ScrollShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCa(Canvas canvas, ShapeStyle5 style)
    {
        SlantedShape2 shape = new SlantedShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCb(Canvas canvas, ShapeStyle5 style)
    {
        ArcFrameShape2 shape = new ArcFrameShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCc(Canvas canvas, ShapeStyle5 style)
    {
        CylinderShape shape = new CylinderShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCd(Canvas canvas, ShapeStyle5 style)
    {
        CylinderShape4 shape = new CylinderShape4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCe(Canvas canvas, ShapeStyle5 style)
    {
        ArcEndedShape shape = new ArcEndedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCf(Canvas canvas, ShapeStyle5 style)
    {
        KiteRenderer shape = new KiteRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCg(Canvas canvas, ShapeStyle5 style)
    {
        IrregularPolygonShape shape = new IrregularPolygonShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCh(Canvas canvas, ShapeStyle5 style)
    {
        CrossShape2 shape = new CrossShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCi(Canvas canvas, ShapeStyle5 style)
    {
        CloudShape shape = new CloudShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCj(Canvas canvas, ShapeStyle5 style)
    {
        ShapeDrawer shape = new ShapeDrawer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCk(Canvas canvas, ShapeStyle5 style)
    {
        CrossShape6 shape = new CrossShape6(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCl(Canvas canvas, ShapeStyle5 style)
    {
        SnipRoundedRectangle shape = new SnipRoundedRectangle(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCm(Canvas canvas, ShapeStyle5 style)
    {
        CornerTabShape shape = new CornerTabShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCn(Canvas canvas, ShapeStyle5 style)
    {
        PolygonShape shape = new PolygonShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCo(Canvas canvas, ShapeStyle5 style)
    {
        BeveledFrameShape shape = new BeveledFrameShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCp(Canvas canvas, ShapeStyle5 style)
    {
        CurvedShape2 shape = new CurvedShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCq(Canvas canvas, ShapeStyle5 style)
    {
        CalloutShape5 shape = new CalloutShape5(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCr(Canvas canvas, ShapeStyle5 style)
    {
        ChevronShape2 shape = new ChevronShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCs(Canvas canvas, ShapeStyle5 style)
    {
        ArrowTabShape shape = new ArrowTabShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCt(Canvas canvas, ShapeStyle5 style)
    {
        RightArrowShape2 shape = new RightArrowShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCu(Canvas canvas, ShapeStyle5 style)
    {
        ArrowShape4 shape = new ArrowShape4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCv(Canvas canvas, ShapeStyle5 style)
    {
        ChartRenderer shape = new ChartRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCw(Canvas canvas, ShapeStyle5 style)
    {
        // The same renderer type with the same arguments is also created by RenderShapeEp.
        PathRenderer shape = new PathRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCx(Canvas canvas, ShapeStyle5 style)
    {
        ArcLinesShape shape = new ArcLinesShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCy(Canvas canvas, ShapeStyle5 style)
    {
        ArcShape shape = new ArcShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeCz(Canvas canvas, ShapeStyle5 style)
    {
        SixPointBadgeShape shape = new SixPointBadgeShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDa(Canvas canvas, ShapeStyle5 style)
    {
        SevenPointBadgeShape shape = new SevenPointBadgeShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDb(Canvas canvas, ShapeStyle5 style)
    {
        ArcBlockShape shape = new ArcBlockShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDc(Canvas canvas, ShapeStyle5 style)
    {
        StarShape shape = new StarShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDd(Canvas canvas, ShapeStyle5 style)
    {
        DialShape shape = new DialShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDe(Canvas canvas, ShapeStyle5 style)
    {
        SpokeStarShape shape = new SpokeStarShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDf(Canvas canvas, ShapeStyle5 style)
    {
        StarShape2 shape = new StarShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDg(Canvas canvas, ShapeStyle5 style)
    {
        SpokedWheelShape shape = new SpokedWheelShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDh(Canvas canvas, ShapeStyle5 style)
    {
        CalloutShape2 shape = new CalloutShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDi(Canvas canvas, ShapeStyle5 style)
    {
        CurvedTabShape shape = new CurvedTabShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDj(Canvas canvas, ShapeStyle5 style)
    {
        CartIcon shape = new CartIcon(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDk(Canvas canvas, ShapeStyle5 style)
    {
        SlantedShape shape = new SlantedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDl(Canvas canvas, ShapeStyle5 style)
    {
        ShapeRenderer shape = new ShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDm(Canvas canvas, ShapeStyle5 style)
    {
        FlippedTagShape shape = new FlippedTagShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDn(Canvas canvas, ShapeStyle5 style)
    {
        ArrowShape10 shape = new ArrowShape10(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDo(Canvas canvas, ShapeStyle5 style)
    {
        DownArrowShape shape = new DownArrowShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDp(Canvas canvas, ShapeStyle5 style)
    {
        BarShape shape = new BarShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDq(Canvas canvas, ShapeStyle5 style)
    {
        CrossShape3 shape = new CrossShape3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDr(Canvas canvas, ShapeStyle5 style)
    {
        TwinBarSymbol shape = new TwinBarSymbol(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDs(Canvas canvas, ShapeStyle5 style)
    {
        FlipLayer shape = new FlipLayer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDt(Canvas canvas, ShapeStyle5 style)
    {
        MirrorTransformShape shape = new MirrorTransformShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDu(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShape5 shape = new FlippedShape5(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDv(Canvas canvas, ShapeStyle5 style)
    {
        FlippedSymbol shape = new FlippedSymbol(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDw(Canvas canvas, ShapeStyle5 style)
    {
        ArrowShape7 shape = new ArrowShape7(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDx(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShape4 shape = new FlippedShape4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDy(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShape6 shape = new FlippedShape6(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeDz(Canvas canvas, ShapeStyle5 style)
    {
        MirroredShapeRenderer shape = new MirroredShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEa(Canvas canvas, ShapeStyle5 style)
    {
        OrientedRectangleShape shape = new OrientedRectangleShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEb(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShapeRenderer4 shape = new FlippedShapeRenderer4(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEc(Canvas canvas, ShapeStyle5 style)
    {
        FlipTransformedShape shape = new FlipTransformedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEd(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShapeRenderer shape = new FlippedShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEe(Canvas canvas, ShapeStyle5 style)
    {
        OrientedPageRenderer shape = new OrientedPageRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEf(Canvas canvas, ShapeStyle5 style)
    {
        RoundedRectangleRenderer2 shape = new RoundedRectangleRenderer2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEg(Canvas canvas, ShapeStyle5 style)
    {
        FramePainter shape = new FramePainter(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEh(Canvas canvas, ShapeStyle5 style)
    {
        NotchedFrameShape shape = new NotchedFrameShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEi(Canvas canvas, ShapeStyle5 style)
    {
        ArcBorderShape shape = new ArcBorderShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEj(Canvas canvas, ShapeStyle5 style)
    {
        WaveShapeRenderer shape = new WaveShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEk(Canvas canvas, ShapeStyle5 style)
    {
        RoundedBorderShape shape = new RoundedBorderShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEl(Canvas canvas, ShapeStyle5 style)
    {
        ChartShape shape = new ChartShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEm(Canvas canvas, ShapeStyle5 style)
    {
        ChartDrawer shape = new ChartDrawer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEn(Canvas canvas, ShapeStyle5 style)
    {
        ChartShapeRenderer shape = new ChartShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEo(Canvas canvas, ShapeStyle5 style)
    {
        SeriesShapeRenderer shape = new SeriesShapeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEp(Canvas canvas, ShapeStyle5 style)
    {
        // Creates the same PathRenderer with the same arguments as RenderShapeCw.
        PathRenderer shape = new PathRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEq(Canvas canvas, ShapeStyle5 style)
    {
        MergeRenderer shape = new MergeRenderer(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEr(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShape2 shape = new FlippedShape2(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEs(Canvas canvas, ShapeStyle5 style)
    {
        FlippedShapeRenderer3 shape = new FlippedShapeRenderer3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEt(Canvas canvas, ShapeStyle5 style)
    {
        FlipTransformStep shape = new FlipTransformStep(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEu(Canvas canvas, ShapeStyle5 style)
    {
        TransformedShape shape = new TransformedShape(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    internal static void RenderShapeEv(Canvas canvas, ShapeStyle5 style)
    {
        // Like the other wrappers, this one sets up no canvas transform or clip of its own;
        // whatever rotation or flipping the shape needs happens inside its DrawShape.
        ShapePainter3 shape = new ShapePainter3(canvas, style.aosf(), style.aosg(), style);
        shape.DrawShape();
    }

    #endregion
}
