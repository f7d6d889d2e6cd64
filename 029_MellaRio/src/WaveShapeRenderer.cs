/*
 * Builds a wave shape: a closed figure whose top and bottom edges are cubic Bezier curves joined
 * by straight sides. The base renderer's fill and outline get this path through the CreateBasePath
 * override, which uses the shape's own X, Y, Width and Height and ignores the bounds passed in.
 * Adjustment values set the wave height and horizontal shift.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

internal class WaveShapeRenderer : ShapeRenderer7
{
    internal WaveShapeRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {

    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        float left = Shape.X();
        float top = Shape.Y();
        float width = Shape.Width();
        float height = Shape.Height();
        return this.CreateWavePath(left, top, width, height);
    }

    private GraphicsPath CreateWavePath(float x, float y, float width, float height)
    {
        GraphicsPath path = new GraphicsPath();

        float amplitude = 0, shift = 0;
        // With no adjustments or an empty list, the amplitude defaults to 12500/100000 of the
        // height (10 for height 80) and the shift to zero.
        if (Shape.Adjustments != null)
        {
            if (Shape.Adjustments.Values.Count > 0)
            {
                // Adjustment 0 scales the amplitude by height and adjustment 1 scales the shift by
                // width. A missing second value gives the default zero shift.
                amplitude = Convert.ToSingle(Shape.Adjustments.Values[0]) * height / AdjustmentUnit;
                shift = Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) * width / AdjustmentUnit : 0f;
            }
            else
            {
                amplitude = 12500 * height / AdjustmentUnit;
                shift = 0 * width / AdjustmentUnit;
            }
        }
        else
        {
            amplitude = 12500 * height / AdjustmentUnit;
            shift = 0 * width / AdjustmentUnit;
        }

        // The curves span the width less twice the shift's size, so width 200 with shift 10 gives
        // waveWidth 180.
        float waveWidth = width - 2.0f * Math.Abs(shift);
        // With equal flip flags the top edge starts at x + 2|shift| and the bottom edge runs from
        // x + waveWidth back to x. A single flip mirrors this, starting the top edge at x and
        // ending the bottom edge at x + 2|shift|.
        if (Shape.IsFlipVertical() == Shape.IsFlipHorizontal())
        {
            // Control points at y - 2a and y + 4a around endpoints at y + a bend each edge into
            // one S-shaped wave.
            path.AddBezier(x + 2.0f * Math.Abs(shift), y + amplitude, x + 2.0f * Math.Abs(shift) + waveWidth / 2.0f, y - 2.0f * amplitude, x + 2.0f * Math.Abs(shift) + waveWidth / 2.0f, y + 4.0f * amplitude, x + width, y + amplitude);
            path.AddBezier(x + waveWidth, y + height - amplitude, x + waveWidth / 2.0f, y + height + 2.0f * amplitude, x + waveWidth / 2.0f, y + height - 4.0f * amplitude, x, y + height - amplitude);
            path.CloseFigure();
        }
        else
        {
            path.AddBezier(x, y + amplitude, x + waveWidth / 2.0f, y - 2.0f * amplitude, x + 1.0f * waveWidth / 2.0f, y + 4.0f * amplitude, x + waveWidth, y + amplitude);
            path.AddBezier(x + width, y + height - amplitude, x + 2.0f * Math.Abs(shift) + 1.0f * waveWidth / 2.0f, y + height + 2.0f * amplitude, x + 2.0f * Math.Abs(shift) + waveWidth / 2.0f, y + height - 4.0f * amplitude, x + 2.0f * Math.Abs(shift), y + height - amplitude);
            path.CloseFigure();
        }

        return path;
    }
}
