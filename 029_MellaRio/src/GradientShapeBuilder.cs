/*
 * Draws a data bar inside a cell's rectangle. It resolves the minimum and maximum from the
 * format's rules, turns the cell's number into a fraction of that range, then rescales that
 * fraction into the format's minimum and maximum length percentages. The bar is built as
 * horizontal outline shapes in a group clipped to the bar rectangle. Any exception along the way
 * yields null instead of a group, and HasContent reports the format's ShowValue setting.
 */
using System.Collections;
using System.Drawing;

internal class GradientShapeBuilder : CellContent
{
    internal DataBarFormat Gradient;

    internal StorageProxy2 Context;

    internal Cell ValueSource;

    internal RangeBounds Formatter;

    public GradientShapeBuilder(DataBarFormat gradient, StorageProxy2 context, Cell valueSource, RangeBounds formatter)
    {
        this.Gradient = gradient;
        this.Context = context;
        this.ValueSource = valueSource;
        this.Formatter = formatter;
    }

    public override ShapeGroup CreateShapes(System.Drawing.RectangleF bounds, double[] values, ItemKind kind)
    {
        ShapeGroup result;
        try
        {
            // Both bounds are resolved against the same cell, formatter and context, and are
            // unboxed straight to double.
            double maximum = (double)CellContent.ResolveValue(this.ValueSource, this.Gradient.MaximumRule(), this.Formatter, this.Context);
            double minimum = (double)CellContent.ResolveValue(this.ValueSource, this.Gradient.MinimumRule(), this.Formatter, this.Context);
            float ratio = 0f;
            // With distinct bounds the fraction is linear: min 0, max 200, value 50 gives 0.25,
            // and values outside the range give fractions below 0 or above 1. With equal bounds it
            // is 0.5 on a match, 1 above and 0 below.
            if (maximum != minimum)
            {
                ratio = (float)((this.ValueSource.ToDouble() - minimum) / (maximum - minimum));
            }
            else if (this.ValueSource.ToDouble() == maximum)
            {
                ratio = 0.5f;
            }
            else if (this.ValueSource.ToDouble() > maximum)
            {
                ratio = 1f;
            }
            else
            {
                ratio = 0f;
            }

            // Maps the fraction onto the length percentages: with lengths 10 and 90, 0.25 becomes
            // (0.25*80+10)/100 = 0.3 of the cell width.
            ratio = (ratio * (this.Gradient.MaximumLength() - this.Gradient.MinimumLength()) + this.Gradient.MinimumLength()) / 100f;
            // Out-of-range values are clamped here, so the width always stays between the minimum
            // and maximum length.
            if (ratio > this.Gradient.MaximumLength() / 100f)
            {
                ratio = this.Gradient.MaximumLength() / 100f;
            }
            if (ratio < this.Gradient.MinimumLength() / 100f)
            {
                ratio = this.Gradient.MinimumLength() / 100f;
            }

            System.Drawing.Color startColor = System.Drawing.Color.FromArgb(255, this.Gradient.FillColor());
            System.Drawing.Color endColor;
            // A gradient fill fades from the fill colour to opaque white; any other fill type uses
            // the fill colour at both ends.
            if (this.Gradient.FillType() == LinkMode.Gradient)
            {
                endColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            }
            else
            {
                endColor = System.Drawing.Color.FromArgb(255, this.Gradient.FillColor());
            }

            // A zero ratio becomes 1% so the bar still has some width.
            if (ratio == 0f)
            {
                ratio = 0.01f;
            }

            System.Drawing.PointF location = bounds.Location;
            // The bar is inset by one unit at the top and bottom.
            System.Drawing.RectangleF barBounds = new System.Drawing.RectangleF(
                new PointF(location.X, location.Y + 1f),
                new SizeF(bounds.Width * ratio, bounds.Height - 2f));

            System.Collections.ArrayList outlines = OutlineBuilder.BuildOutline(
                startColor,
                endColor,
                barBounds,
                Orientation3.Horizontal,
                1
                );

            ShapeGroup group = new ShapeGroup();
            group.SetClip(ClipPath.CreateClip(barBounds));

            foreach (ClipPath outline in outlines)
            {
                group.Add(outline);
            }
            result = group;
        }
        catch
        {
            // A failure in resolving, converting or building returns null rather than throwing.
            result = null;
        }
        return result;
    }

    public override bool HasContent()
    {
        return this.Gradient.ShowValue();
    }
}
