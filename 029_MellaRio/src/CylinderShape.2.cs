/*
 * Draws a curved bracket outline made of two vertical runs, joined by quarter arcs to its two ends
 * and to a middle point, and then draws the element's text. Draw turns up to two parameter tokens
 * into an arc height num and a middle-point offset num2. It picks the facing direction from
 * SubShapeIndex, fills the outline as one closed path, and strokes the same arcs and lines
 * separately. Smoothing is anti-aliased for the pass and restored after RenderShape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape : ElementRenderer
{
    internal CylinderShape(Canvas context, float x, float y, DiagramShape shape)
    : base(context, x, y, shape)
    {
    }

    internal override void Draw()
    {
        float x = originX;
        float y = originY;
        float width = element.Bounds().Width;
        float height = element.Bounds().Height;

        SmoothingMode smoothingMode = canvas.SmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        RectangleF rect = new RectangleF(x, y, width, height);

        Brush brush = ChartPainter3.CreateRectBrush(element.Handles(), rect);
        Pen pen = ChartPainter3.CreateLinePen(element.Spacing());

        float num = 0.0f;
        float num2 = 0.0f;

        // Token values are fractions of 21600 of the height: with height 120, a value of 5400
        // gives 30. Two tokens are taken in order without checking their codes.
        if (element.Parameters.Items.Count == 2)
        {
            num = height * Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f;
            num2 = height * Convert.ToSingle(((PathToken)element.Parameters.Items[1]).Value) / 21600f;
        }
        else if (element.Parameters.Items.Count == 1)
        {
            // A single token sets num when its code is 327, or num2 when it is 328. The other
            // value keeps its default of a tenth or a half of the height, so height 120 gives 12
            // and 60.
            if (((PathToken)element.Parameters.Items[0]).Code == 327)
            {
                num = height * Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f;
            }
            else
            {
                num = height / 10.0f;
            }

            if (((PathToken)element.Parameters.Items[0]).Code == 328)
            {
                num2 = height * Convert.ToSingle(((PathToken)element.Parameters.Items[0]).Value) / 21600f;
            }
            else
            {
                num2 = (float)(3 * height / 6);
            }
        }
        else
        {
            num = height / 10.0f;
            num2 = (float)(3 * height / 6);
        }

        // Styles 1 and 2 run from (x, y) out to a point at (x + width, y + num2) and back to (x, y
        // + height). Styles 3 and 4 mirror this, with the ends at x + width and the point at x.
        // Any other value draws no outline, only the text.
        int style = element.SubShapeIndex;

        switch (style)
        {
            case 1:
            case 2:
                {
                    if (!element.Handles().IsTransparent())
                    {
                        GraphicsPath graphicsPath = new GraphicsPath();
                        // Each arc uses an ellipse one width wide and 2·num tall, so it covers
                        // half the width and num of height; the lines at x + width/2 join the
                        // arcs' ends.
                        graphicsPath.AddArc(x - width / 2, y, width, 2f * num, 270f, 90f);
                        graphicsPath.AddLine(x + width / 2, y + num, x + width / 2, y + num2 - num);
                        graphicsPath.AddArc(x + width / 2, y + num2 - 2f * num, width, 2f * num, 180f, -90f);
                        graphicsPath.AddArc(x + width / 2, y + num2, width, 2f * num, 270f, -90f);
                        graphicsPath.AddLine(x + width / 2, y + num2 + num, x + width / 2, y + height - num);
                        graphicsPath.AddArc(x - width / 2, y + height - 2f * num, width, 2f * num, 0.0f, 90f);
                        // Closing joins the bottom end straight back to the top end, so the fill
                        // covers the region between that edge and the curve.
                        graphicsPath.CloseFigure();
                        canvas.FillPath(brush, graphicsPath);
                    }

                    // Only the four arcs and two lines are stroked, so the straight closing side
                    // stays unlined.
                    if (!element.Spacing().IsHidden())
                    {
                        canvas.DrawArc(pen, x - width / 2, y, width, 2 * num, 270, 90f);
                        canvas.DrawArc(pen, x + width / 2, y + num2 - 2 * num, width, 2 * num, 180, -90f);
                        canvas.DrawArc(pen, x + width / 2, y + num2, width, 2 * num, 270, -90f);
                        canvas.DrawArc(pen, x - width / 2, y + height - 2 * num, width, 2 * num, 0, 90f);

                        canvas.DrawLine(pen, x + width / 2, y + num, x + width / 2, y + num2 - num);
                        canvas.DrawLine(pen, x + width / 2, y + num2 + num, x + width / 2, y + height - num);
                    }
                    break;
                }
            case 3:
            case 4:
                {
                    if (!element.Handles().IsTransparent())
                    {
                        GraphicsPath graphicsPath3 = new GraphicsPath();
                        graphicsPath3.AddArc(x + width / 2f, y, width, 2 * num, 270f, -90f);
                        graphicsPath3.AddLine(x + width / 2, y + num, x + width / 2, y + num2 - num);
                        graphicsPath3.AddArc(x - width / 2, y + num2 - 2 * num, width, 2 * num, 0, 90f);
                        graphicsPath3.AddArc(x - width / 2, y + num2, width, 2 * num, 270, 90f);
                        graphicsPath3.AddLine(x + width / 2, y + num2 + num, x + width / 2, y + height - num);
                        graphicsPath3.AddArc(x + width / 2, y + height - 2 * num, width, 2 * num, 180, -90f);
                        graphicsPath3.CloseFigure();
                        canvas.FillPath(brush, graphicsPath3);
                    }

                    if (!element.Spacing().IsHidden())
                    {
                        canvas.DrawArc(pen, x + width / 2, y, width, 2f * num, 270f, -90f);
                        canvas.DrawArc(pen, x - width / 2, y + num2 - 2f * num, width, 2f * num, 0f, 90f);
                        canvas.DrawArc(pen, x - width / 2, y + num2, width, 2f * num, 270f, 90f);
                        canvas.DrawArc(pen, x + width / 2, y + height - 2f * num, width, 2f * num, 180f, -90f);

                        canvas.DrawLine(pen, x + width / 2, y + num, x + width / 2, y + num2 - num);
                        canvas.DrawLine(pen, x + width / 2, y + num2 + num, x + width / 2, y + height - num);
                    }
                    break;
                }
        }

        RenderShape();
        canvas.SetSmoothingMode(smoothingMode);
    }
}
