/*
 * Builds the outline of a horizontal double-headed arrow whose shaft is crossed in the middle by a
 * full-height vertical bar. Four insets set the bar, the arrowhead height, the arrowhead length
 * and the shaft thickness, each a fraction of the bounds given by a value out of 21600. CreatePath
 * takes those values from the canvas adjustment tokens with codes 327 to 330 and falls back to
 * fixed defaults. When the tokens are not in one of the ascending combinations it checks, it uses
 * ApplyAdjustmentsByCode, which does not depend on order. The insets then become an 18-point
 * polygon that runs from the left tip across the top to the right tip and back along the bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class CompositeArrowShape : ShapeRenderer4
{
    internal CompositeArrowShape(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    /// <summary>
    /// The eight floats start at zero. The switch sets only the four insets, and the other four are
    /// derived from them afterwards.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float shaftHeight = 0f;
        float headHalfHeight = 0f;
        float headLength = 0f;
        float barWidth = 0f;
        float barInset = 0f;
        float headInset = 0f;
        float headDepth = 0f;
        float shaftInset = 0f;
        PointF[] points = new PointF[18];
        // The number of tokens, not their codes, picks the branch. In the one-, two- and
        // three-token cases the codes are then checked; in the four-token case they are not.
        int count = this.Shape.canvas.adjustments.Count;
        switch (count)
        {
        // A single token sets the one inset its code selects, and the other three keep their
        // defaults. Any code other than 327, 328 or 329 reaches the final branch and sets
        // shaftInset.
        case 1:
        {
            if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 327)
            {
                // Worked example: a value of 5400 on a box 200 wide gives barInset 200 * 0.25 =
                // 50, so the bar runs from X+50 to X+150.
                barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                shaftInset = bounds.Height * 8193f / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 328)
            {
                barInset = bounds.Width * 0.25462964f;
                // In every branch, headInset scales with the height and headDepth scales with the
                // width.
                headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                shaftInset = bounds.Height * 8193f / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 329)
            {
                barInset = bounds.Width * 0.25462964f;
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                shaftInset = bounds.Height * 8193f / 21600f;
            }
            else
            {
                barInset = bounds.Width * 0.25462964f;
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
            }
            break;
        }
        case 2:
        {
            // Ascending pairs of codes are matched directly. Any other pair is read by code, and
            // values not found keep their defaults.
            if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 328)
            {
                barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                shaftInset = bounds.Height * 8193f / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 329)
            {
                barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                shaftInset = bounds.Height * 8193f / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 330)
            {
                barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 328 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 329)
            {
                barInset = bounds.Width * 0.25462964f;
                headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                shaftInset = bounds.Height * 8193f / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 328 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 330)
            {
                barInset = bounds.Width * 0.25462964f;
                headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 329 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 330)
            {
                barInset = bounds.Width * 0.25462964f;
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
            }
            else
            {
                // Reached for descending or repeated pairs, such as 330 then 327, and for codes
                // outside 327 to 330.
                this.ApplyAdjustmentsByCode(bounds, ref barInset, ref headInset, ref headDepth, ref shaftInset);
            }
            break;
        }
        case 3:
        {
            // The four ascending triples are matched directly. Any other order or mix is read by
            // code, and values not found keep their defaults.
            if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 328 && ((PathToken)this.Shape.canvas.adjustments[2]).Code == 329)
            {
                barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[2]).Value) / 21600f;
                shaftInset = bounds.Height * 8193f / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 329 && ((PathToken)this.Shape.canvas.adjustments[2]).Code == 330)
            {
                barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[2]).Value) / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 328 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 329 && ((PathToken)this.Shape.canvas.adjustments[2]).Code == 330)
            {
                barInset = bounds.Width * 0.25462964f;
                headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[2]).Value) / 21600f;
            }
            else if (((PathToken)this.Shape.canvas.adjustments[0]).Code == 327 && ((PathToken)this.Shape.canvas.adjustments[1]).Code == 328 && ((PathToken)this.Shape.canvas.adjustments[2]).Code == 330)
            {
                barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[2]).Value) / 21600f;
            }
            else
            {
                // Also reached when a code repeats, such as 327, 327, 329.
                this.ApplyAdjustmentsByCode(bounds, ref barInset, ref headInset, ref headDepth, ref shaftInset);
            }
            break;
        }
        // Values are read by position only: indexes 0 to 3 set barInset, headInset, headDepth and
        // shaftInset in that order, whatever their codes.
        case 4:
        {
            barInset = bounds.Width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
            headInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
            headDepth = bounds.Width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[2]).Value) / 21600f;
            shaftInset = bounds.Height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[3]).Value) / 21600f;
            break;
        }
        // With no tokens, or with more than four, all defaults are used, so more than four tokens
        // are all ignored.
        default:
        {
            // For a 216 by 216 box the defaults give barInset about 55, headInset 52, headDepth
            // about 26.3 and shaftInset about 81.9.
            barInset = bounds.Width * 0.25462964f;
            headInset = bounds.Height * 5200f / 21600f;
            headDepth = bounds.Width * 2630f / 21600f;
            shaftInset = bounds.Height * 8193f / 21600f;
            break;
        }
        }
        // The shaft height is what remains after the inset is taken from both top and bottom: 216
        // - 2 * 81.9 ≈ 52.1 in the default example. An inset above half the height makes it
        // negative, and the shaft edges swap.
        shaftHeight = bounds.Height - shaftInset * 2f;
        // The arrowheads reach from Y+headInset to Y+Height-headInset. With the defaults that is
        // 108 - 52 = 56 above and below the centre line.
        headHalfHeight = bounds.Height / 2f - headInset;
        headLength = headDepth;
        // The bar's left edge, X+(Width-barWidth)/2, equals X+barInset. In the default example the
        // bar is 216 - 2 * 55 ≈ 106 wide and starts at about X+55.
        barWidth = bounds.Width - barInset * 2f;
        // Points 0 to 9 run from the left tip along the upper edge, up and over the bar, to the
        // right tip. Points 10 to 17 mirror them below the centre line, back towards the left.
        points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
        points[1] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headHalfHeight);
        points[2] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftHeight / 2f);
        points[3] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftHeight / 2f);
        points[4] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f, bounds.Y);
        points[5] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f + barWidth, bounds.Y);
        points[6] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f + barWidth, bounds.Y + bounds.Height / 2f - shaftHeight / 2f);
        points[7] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftHeight / 2f);
        points[8] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headHalfHeight);
        points[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        points[10] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headHalfHeight);
        points[11] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
        points[12] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f + barWidth, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
        points[13] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f + barWidth, bounds.Y + bounds.Height);
        points[14] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f, bounds.Y + bounds.Height);
        points[15] = new PointF(bounds.X + (bounds.Width - barWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
        points[16] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
        points[17] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headHalfHeight);
        // AddPolygon closes the figure, so point 17 joins back to point 0.
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
    /// <summary>
    /// Resets all four insets to their defaults, then walks every token in list order so that each
    /// recognised code overrides its inset. Unknown codes are skipped and a repeated code keeps its
    /// last value, so the result is the same whatever order the tokens arrive in.
    /// </summary>
    private void ApplyAdjustmentsByCode(RectangleF bounds, ref float barInset, ref float headInset, ref float headDepth, ref float shaftInset)
    {
        barInset = bounds.Width * 0.25462964f;
        headInset = bounds.Height * 5200f / 21600f;
        headDepth = bounds.Width * 2630f / 21600f;
        shaftInset = bounds.Height * 8193f / 21600f;
        for (int i = 0; i < this.Shape.canvas.adjustments.Count; i++)
        {
            PathToken token = (PathToken)this.Shape.canvas.adjustments[i];
            if (token.Code == 327)
            {
                barInset = bounds.Width * (Convert.ToSingle(token.Value) / 21600f);
            }
            else if (token.Code == 328)
            {
                headInset = bounds.Height * Convert.ToSingle(token.Value) / 21600f;
            }
            else if (token.Code == 329)
            {
                headDepth = bounds.Width * Convert.ToSingle(token.Value) / 21600f;
            }
            else if (token.Code == 330)
            {
                shaftInset = bounds.Height * Convert.ToSingle(token.Value) / 21600f;
            }
        }
    }
}
