/*
 * Draws three stacked layers inside the shape's bounds, then lays out the label over the front
 * layer. The front layer is a rectangle with a curved bottom edge, and the two layers behind it
 * are L-shaped strips, each stepped up and to the right. Render sets offsetX and offsetY from the
 * bounds and RenderContent reads them, so text placement matches the current size only after
 * Render has run. Fill and outline are each drawn only under their own flag, and the previous
 * smoothing mode is restored after the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape3 : ShapeRenderer4
{
    private float offsetX;
    private float offsetY;

    internal CalloutShape3(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        // For a 200 by 100 shape this gives an offsetX of 14.8 and an offsetY of 9.2.
        offsetX = 0.074f * Shape.getBoundsRect().Width;
        offsetY = 0.092f * Shape.getBoundsRect().Height;
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The front layer starts two vertical steps down and is two horizontal steps narrower. In
        // the 200 by 100 example, it is 170.4 wide and 81.6 tall and starts 18.4 below StartY.
        float frontLeft = StartX;
        float frontTop = StartY + 2 * offsetY;
        RectangleF bounds = Shape.getBoundsRect();
        float frontWidth = bounds.Width - 2 * offsetX;
        bounds = Shape.getBoundsRect();
        RectangleF front = new RectangleF(frontLeft, frontTop, frontWidth, bounds.Height - 2 * offsetY);
        Pen pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(Shape.getBoundsRect());
        // One brush, created for the full bounds path, fills all three layers.
        Brush brush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), boundsPath);
        // Fill happens only when IsVisible is false. IsVisible returns true when neither an
        // outline color nor a fill is set, so such a shape gets no fill.
        if (!Shape.getSelectionHandler().IsVisible)
        {
            GraphicsPath frontFill = new GraphicsPath();
            PointF[] frontFillPoints = new PointF[4];
            frontFillPoints[0] = new PointF(front.X, front.Y);
            frontFillPoints[1] = new PointF(front.X + front.Width, front.Y);
            // The right side ends at 80% of the front height and the left side at 93%. The Bezier
            // between them, with controls at mid-width at 80% and 113%, sags below a straight line
            // to form the curved bottom.
            frontFillPoints[2] = new PointF(front.X + front.Width, front.Y + 0.8f * front.Height);
            frontFillPoints[3] = new PointF(front.X, front.Y + 0.93f * front.Height);
            PointF frontFillControl2 = new PointF(front.X + front.Width / 2, front.Y + front.Height * 1.13f);
            PointF frontFillControl1 = new PointF(front.X + front.Width / 2, front.Y + 0.8f * front.Height);
            frontFill.AddLine(frontFillPoints[0], frontFillPoints[1]);
            frontFill.AddLine(frontFillPoints[1], frontFillPoints[2]);
            frontFill.AddBezier(frontFillPoints[2], frontFillControl1, frontFillControl2, frontFillPoints[3]);
            frontFill.AddLine(frontFillPoints[3], frontFillPoints[0]);
            frontFill.CloseFigure();
            Canvas.FillPath(brush, frontFill);
            GraphicsPath middleFill = new GraphicsPath();
            PointF[] middleFillPoints = new PointF[6];
            // The middle layer is a band one step tall above the front layer plus a band one step
            // wide to its right, reaching down to 66% of the shape height plus one step. It only
            // shares edges with the front layer, so fill order does not change the result.
            middleFillPoints[0] = new PointF(StartX + offsetX, StartY + 2 * offsetY);
            middleFillPoints[1] = new PointF(StartX + offsetX, StartY + offsetY);
            middleFillPoints[2] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + offsetY);
            middleFillPoints[3] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + offsetY + 0.66f * Shape.getHeight());
            middleFillPoints[4] = new PointF(StartX + Shape.getWidth() - 2 * offsetX, StartY + offsetY + 0.66f * Shape.getHeight());
            middleFillPoints[5] = new PointF(StartX + Shape.getWidth() - 2 * offsetX, StartY + 2 * offsetY);
            middleFill.AddPolygon(middleFillPoints);
            Canvas.FillPath(brush, middleFill);
            GraphicsPath backFill = new GraphicsPath();
            PointF[] backFillPoints = new PointF[6];
            // The back layer repeats that strip one more step up and right, with its top at StartY
            // and its right edge at the full width.
            backFillPoints[0] = new PointF(StartX + 2 * offsetX, StartY + offsetY);
            backFillPoints[1] = new PointF(StartX + 2 * offsetX, StartY);
            backFillPoints[2] = new PointF(StartX + Shape.getWidth(), StartY);
            backFillPoints[3] = new PointF(StartX + Shape.getWidth(), StartY + 0.66f * Shape.getHeight());
            backFillPoints[4] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + 0.66f * Shape.getHeight());
            backFillPoints[5] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + offsetY);
            backFill.AddPolygon(backFillPoints);
            Canvas.FillPath(brush, backFill);
            frontFill.Dispose();
            middleFill.Dispose();
            backFill.Dispose();
        }

        // Outlines use the same point formulas as the fills, so stroked edges line up with filled
        // ones.
        if (!Shape.getHandleStyle().IsActive())
        {
            GraphicsPath frontOutline = new GraphicsPath();
            PointF[] frontOutlinePoints = new PointF[4];
            frontOutlinePoints[0] = new PointF(front.X, front.Y);
            frontOutlinePoints[1] = new PointF(front.X + front.Width, front.Y);
            frontOutlinePoints[2] = new PointF(front.X + front.Width, front.Y + 0.8f * front.Height);
            frontOutlinePoints[3] = new PointF(front.X, front.Y + 0.93f * front.Height);
            PointF frontOutlineControl2 = new PointF(front.X + front.Width / 2, front.Y + front.Height * 1.13f);
            PointF frontOutlineControl1 = new PointF(front.X + front.Width / 2, front.Y + 0.8f * front.Height);
            frontOutline.AddLine(frontOutlinePoints[0], frontOutlinePoints[1]);
            frontOutline.AddLine(frontOutlinePoints[1], frontOutlinePoints[2]);
            frontOutline.AddBezier(frontOutlinePoints[2], frontOutlineControl1, frontOutlineControl2, frontOutlinePoints[3]);
            frontOutline.AddLine(frontOutlinePoints[3], frontOutlinePoints[0]);
            frontOutline.CloseFigure();
            Canvas.DrawPath(pen, frontOutline);
            GraphicsPath middleOutline = new GraphicsPath();
            PointF[] middleOutlinePoints = new PointF[6];
            middleOutlinePoints[0] = new PointF(StartX + offsetX, StartY + 2 * offsetY);
            middleOutlinePoints[1] = new PointF(StartX + offsetX, StartY + offsetY);
            middleOutlinePoints[2] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + offsetY);
            middleOutlinePoints[3] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + offsetY + 0.66f * Shape.getHeight());
            middleOutlinePoints[4] = new PointF(StartX + Shape.getWidth() - 2 * offsetX, StartY + offsetY + 0.66f * Shape.getHeight());
            middleOutlinePoints[5] = new PointF(StartX + Shape.getWidth() - 2 * offsetX, StartY + 2 * offsetY);
            middleOutline.AddPolygon(middleOutlinePoints);
            Canvas.DrawPath(pen, middleOutline);
            GraphicsPath backOutline = new GraphicsPath();
            PointF[] backOutlinePoints = new PointF[6];
            backOutlinePoints[0] = new PointF(StartX + 2 * offsetX, StartY + offsetY);
            backOutlinePoints[1] = new PointF(StartX + 2 * offsetX, StartY);
            backOutlinePoints[2] = new PointF(StartX + Shape.getWidth(), StartY);
            backOutlinePoints[3] = new PointF(StartX + Shape.getWidth(), StartY + 0.66f * Shape.getHeight());
            backOutlinePoints[4] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + 0.66f * Shape.getHeight());
            backOutlinePoints[5] = new PointF(StartX + Shape.getWidth() - offsetX, StartY + offsetY);
            backOutline.AddPolygon(backOutlinePoints);
            Canvas.DrawPath(pen, backOutline);
            frontOutline.Dispose();
            middleOutline.Dispose();
            backOutline.Dispose();
        }

        pen.Dispose();
        boundsPath.Dispose();
        // This must come after offsetX and offsetY are set at the top of Render, because
        // RenderContent reads them.
        RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    internal override void RenderContent()
    {
        // Resetting drops any canvas transform, so the text rectangle is placed in untransformed
        // coordinates.
        Canvas.ResetTransform();
        RectangleF textRect = Shape.getBoundsRect();
        // When an outline is drawn, the rectangle shrinks by half the border width on every side,
        // keeping the text inside the stroke.
        if (!Shape.getHandleStyle().IsActive())
        {
            textRect.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2), -(Shape.getHandleStyle().BorderWidth() / 2));
        }

        // Left and Distributed shift the rectangle right by the font scale, while Right and
        // General narrow it by that amount. Other values leave it unchanged.
        if (Shape.getStartCap() == ShapeStyleKind.Left)
        {
            float leftScale = GraphicsHelper.GetFontScale(Shape.getFont());
            textRect.X = textRect.X + leftScale;
        }
        else if (Shape.getStartCap() == ShapeStyleKind.Right || Shape.getStartCap() == ShapeStyleKind.General)
        {
            float rightScale = GraphicsHelper.GetFontScale(Shape.getFont());
            textRect.Width = textRect.Width - rightScale;
        }
        else if (Shape.getStartCap() == ShapeStyleKind.Distributed)
        {
            float distributedScale = GraphicsHelper.GetFontScale(Shape.getFont());
            textRect.X = textRect.X + distributedScale;
        }

        textRect.X += (float)Shape.getShadow().GetLeft();
        // The text area skips the two steps above the front layer and loses three steps of width,
        // one more than the front layer loses.
        textRect.Y += (float)Shape.getShadow().GetTop() + offsetY * 2;
        textRect.Height -= offsetY * 2;
        textRect.Width -= offsetX * 3;
        // A rectangle shorter than one line grows to the font height around its center. For
        // example, with height 10 and font height 16 it moves up 3 and becomes 16 tall.
        if (textRect.Height < Shape.getFont().Height)
        {
            float heightDifference = (Shape.getFont().Height - textRect.Height) / 2;
            textRect = new RectangleF(textRect.X, textRect.Y - heightDifference, textRect.Width, Shape.getFont().Height);
        }

        GraphicsHelper.DrawTextInBounds(Canvas, Shape, textRect, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
    }
}
