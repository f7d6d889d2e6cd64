/*
 * Computes padded bounding rectangles for a shape and builds the brushes that paint it. The bounds
 * methods share one pattern: they read the shape's width, height, position, rotation, adjustment
 * values and line format through `ShapeStyle5`, add padding or overhang, and return a rectangle
 * anchored at `X()`, `Y()`. `GetShapeBounds2` pads by the line's end kinds through
 * `AdjustEdgeOffsets`, and the three rotated variants use the axis-aligned box of a rotated
 * rectangle. The brush methods all try a custom style first, then a border brush, then a solid
 * tint.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing;

internal partial struct CapRenderer
{
    /// <summary>
    /// Pads the frame by line width, end-kind offsets and the overhang produced by the first
    /// adjustment value, adding along the shape's shorter axis and, if the shift overhangs, along
    /// its longer axis.
    /// </summary>
    internal static RectangleF GetShapeBounds2(ShapeStyle5 slot)
    {
        float endOffset = 0f;
        float startOffset = 0f;
        float endOffset2 = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float shift = 0f;
        // The line width from `Scale()` feeds both axes.
        float lineWidth = slot.line_format().Scale();

        if (slot.adjustments == null)
        {
            float size = slot.shape_width() > slot.shape_height() ? slot.shape_width() : slot.shape_height();
            // Without adjustments the shift is half the larger side, e.g. 200×50 gives 100.
            shift = size * 50000f / 100000f;
        }
        else
        {
            float size = slot.shape_width() > slot.shape_height() ? slot.shape_width() : slot.shape_height();
            // The adjustment is centred on 50000, so a value of 75000 on a 200-wide shape gives
            // (75000 − 50000) / 100000 × 200 = 50, and values below 50000 give a negative shift.
            shift = size * (Convert.ToSingle(slot.adjustments.values[0]) - 50000f) / 100000f;
        }

        if (slot.line_format().Fill() != 0)
        {
            // The first end kind writes into `endOffset` and the second into `endOffset2`, so both
            // pads add up below; `startOffset` is shared by both calls.
            AdjustEdgeOffsets(slot.line_format().Fill(), slot.line_format().Border(), slot.line_format().Style(), slot.line_format(), ref startOffset, ref endOffset);
        }

        if (slot.line_format().Highlight() != 0)
        {
            AdjustEdgeOffsets(slot.line_format().Highlight(), slot.line_format().Frame(), slot.line_format().Shadow(), slot.line_format(), ref startOffset, ref endOffset2);
        }

        // A wide shape grows in height by the line and both end pads; a tall or square one grows
        // in width instead.
        if (slot.shape_width() > slot.shape_height())
        {
            extraHeight += lineWidth + endOffset + endOffset2;
            if (Math.Abs(shift) >= slot.shape_width() / 2f)
            {
                // Only a shift reaching half the width overhangs; for 200×50 with no adjustments,
                // shift 100 equals 100, so the width grows by half the line width only.
                extraWidth += lineWidth / 2f + Math.Abs(shift) - slot.shape_width() / 2f;
            }
        }
        else
        {
            extraWidth = lineWidth + endOffset + endOffset2;
            if (Math.Abs(shift) >= slot.shape_height() / 2f)
            {
                extraHeight += lineWidth / 2f + Math.Abs(shift) - slot.shape_height() / 2f;
            }
        }

        float position_X = slot.X();
        float position_Y = slot.Y();
        // The base size comes from `Frame`, not from `shape_width()`/`shape_height()`, and the
        // origin is not moved for the extra size.
        RectangleF extent = slot.Frame;
        float width = extent.Width + extraWidth;
        RectangleF extent2 = slot.Frame;
        RectangleF rect = new RectangleF(position_X, position_Y, width, extent2.Height + extraHeight);

        return rect;
    }

    /// <summary>
    /// Sets padding for one line end. With `Scale()` at most 1 the kind matters: Triangle, Stealth,
    /// Diamond and Oval give 4 or 6, Open gives 8 or 10, and any other kind leaves the ref values
    /// untouched. With a larger scale the kind is ignored and fixed 3 or 5 values are used.
    /// </summary>
    private static void AdjustEdgeOffsets(StateKind kind, AlignmentMode length, ArrowStyle2 width, ShapeStyle2 line, ref float startOffset, ref float endOffset)
    {
        if (line.Scale() <= 1f)
        {
            // A Short or Medium length sets `startOffset`; any other length sets `endOffset`,
            // which the width switch below then overwrites for the listed kinds.
            switch (length)
            {
                case AlignmentMode.Short:
                case AlignmentMode.Medium:
                    switch (kind)
                    {
                        case StateKind.Triangle:
                        case StateKind.Stealth:
                        case StateKind.Diamond:
                        case StateKind.Oval:
                            startOffset = 4f;
                            break;
                        case StateKind.Open:
                            startOffset = 8f;
                            break;
                    }

                    break;
                default:
                    switch (kind)
                    {
                        case StateKind.Triangle:
                        case StateKind.Stealth:
                        case StateKind.Diamond:
                        case StateKind.Oval:
                            endOffset = 4f;
                            break;
                        case StateKind.Open:
                            endOffset = 8f;
                            break;
                    }

                    break;
            }

            // Example: a Long Triangle end with Medium width first sets `endOffset` to 4, then to
            // 6.
            switch (width)
            {
                case ArrowStyle2.Narrow:
                    switch (kind)
                    {
                        case StateKind.Triangle:
                        case StateKind.Stealth:
                        case StateKind.Diamond:
                        case StateKind.Oval:
                            endOffset = 4f;
                            break;
                        case StateKind.Open:
                            endOffset = 8f;
                            break;
                    }

                    break;
                case ArrowStyle2.Medium:
                    switch (kind)
                    {
                        case StateKind.Triangle:
                            endOffset = 6f;
                            break;
                        case StateKind.Stealth:
                        case StateKind.Diamond:
                        case StateKind.Oval:
                            endOffset = 4f;
                            break;
                        case StateKind.Open:
                            endOffset = 10f;
                            break;
                    }

                    break;
                default:
                    switch (kind)
                    {
                        case StateKind.Triangle:
                        case StateKind.Stealth:
                        case StateKind.Diamond:
                        case StateKind.Oval:
                            endOffset = 6f;
                            break;
                        case StateKind.Open:
                            endOffset = 10f;
                            break;
                    }

                    break;
            }
        }
        else
        {
            // Both offsets are set in this branch for every kind, including ones the switches
            // above skip.
            if (length == AlignmentMode.Short || length == AlignmentMode.Medium)
            {
                startOffset = 3f;
            }
            else
            {
                startOffset = 5f;
            }

            if (width == ArrowStyle2.Narrow || width == ArrowStyle2.Medium)
            {
                endOffset = 3f;
            }
            else
            {
                endOffset = 5f;
            }
        }
    }

    /// <summary>
    /// Extends each side to half the shape plus the absolute adjustment fraction of it, then uses
    /// whichever is larger than the frame.
    /// </summary>
    internal static RectangleF GetInnerBounds(ShapeStyle5 slot)
    {
        float num = 0f;
        float num2 = 0f;

        // Fewer than two adjustment values fall back to the fixed fractions, so one lone value is
        // ignored.
        if (slot.adjustments == null || slot.adjustments.values.Count <= 1)
        {
            num = slot.shape_width() / 2f + Math.Abs(slot.shape_width() * -0.20473f);
            num2 = slot.shape_height() / 2f + Math.Abs(slot.shape_height() * 0.61957f);
        }
        else
        {
            num = slot.shape_width() / 2f + Math.Abs(slot.shape_width() * (Convert.ToSingle(slot.adjustments.values[0]) / 100000f));
            num2 = slot.shape_height() / 2f + Math.Abs(slot.shape_height() * (Convert.ToSingle(slot.adjustments.values[1]) / 100000f));
        }

        RectangleF rect = default(RectangleF);
        // Example: 100×100 with defaults gives about 70.47 wide (kept at `Frame.Width`) and about
        // 111.96 tall (used), so only the height grows.
        if (num > slot.shape_width() && num2 > slot.shape_height())
        {
            rect = new RectangleF(slot.X(), slot.Y(), num, num2);
        }
        else if (num > slot.shape_width() && num2 < slot.shape_height())
        {
            rect = new RectangleF(slot.X(), slot.Y(), num, slot.Frame.Height);
        }
        else if (num < slot.shape_width() && num2 > slot.shape_height())
        {
            rect = new RectangleF(slot.X(), slot.Y(), slot.Frame.Width, num2);
        }
        else if (num < slot.shape_width() && num2 < slot.shape_height())
        {
            rect = new RectangleF(slot.X(), slot.Y(), slot.Frame.Width, slot.Frame.Height);
        }

        // Inflating by half the line width on each side adds the full line width to each dimension
        // and moves the origin up and left by half of it.
        rect.Inflate(slot.line_format().Scale() / 2f, slot.line_format().Scale() / 2f);
        return rect;
    }

    /// <summary>
    /// Returns the axis-aligned box of the shape rotated by `Rotation()`, treated as degrees since
    /// the complement is taken as 90 minus it.
    /// </summary>
    internal static RectangleF GetRotatedBounds2(ShapeStyle5 slot)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        double angle = AngleConverter3.ToRadians(slot.Rotation());
        double angle2 = AngleConverter3.ToRadians(90 - slot.Rotation());
        num = (float)(slot.shape_width() * Math.Sin(angle));
        num2 = (float)(slot.shape_width() * Math.Cos(angle));
        num3 = (float)(slot.shape_height() * Math.Cos(angle2));
        num4 = (float)(slot.shape_height() * Math.Sin(angle2));
        float width = 0f;
        float height = 0f;
        // cos(90 − θ) equals sin θ, so width = |w cos θ| + |h sin θ| and height = |w sin θ| + |h
        // cos θ|; a 100×50 shape at 90 gives 50×100.
        width = Math.Abs(num2) + Math.Abs(num3);
        height = Math.Abs(num) + Math.Abs(num4);
        RectangleF rect = new RectangleF(slot.X(), slot.Y(), width, height);
        // Inflating by the full line width on each side adds twice the line width to each
        // dimension.
        rect.Inflate(slot.line_format().Scale(), slot.line_format().Scale());
        return rect;
    }

    /// <summary>
    /// The same rotated box as `GetRotatedBounds2`, plus a 4-unit margin when the line has either
    /// end kind set.
    /// </summary>
    internal static RectangleF GetRotatedBoundsWithMargin(ShapeStyle5 slot)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        double angle = AngleConverter3.ToRadians(slot.Rotation());
        double angle2 = AngleConverter3.ToRadians(90 - slot.Rotation());
        num = (float)(slot.shape_width() * Math.Sin(angle));
        num2 = (float)(slot.shape_width() * Math.Cos(angle));
        num3 = (float)(slot.shape_height() * Math.Cos(angle2));
        num4 = (float)(slot.shape_height() * Math.Sin(angle2));
        float width = 0f;
        float height = 0f;
        width = Math.Abs(num2) + Math.Abs(num3);
        height = Math.Abs(num) + Math.Abs(num4);
        RectangleF rect = new RectangleF(slot.X(), slot.Y(), width, height);
        rect.Inflate(slot.line_format().Scale(), slot.line_format().Scale());

        if (slot.line_format().Fill() != 0 || slot.line_format().Highlight() != 0)
        {
            // The margin goes to the shorter side; when the sides are equal, the height receives
            // it.
            if (rect.Width < rect.Height)
            {
                rect.Width += 4f;
            }
            else
            {
                rect.Height += 4f;
            }
        }

        return rect;
    }

    /// <summary>
    /// Performs the same computation as `GetRotatedBounds2` and gives the same result.
    /// </summary>
    internal static RectangleF GetRotatedBoundsInflated(ShapeStyle5 slot)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        double angle = AngleConverter3.ToRadians(slot.Rotation());
        double angle2 = AngleConverter3.ToRadians(90 - slot.Rotation());
        num = (float)(slot.shape_width() * Math.Sin(angle));
        num2 = (float)(slot.shape_width() * Math.Cos(angle));
        num3 = (float)(slot.shape_height() * Math.Cos(angle2));
        num4 = (float)(slot.shape_height() * Math.Sin(angle2));
        float width = 0f;
        float height = 0f;
        width = Math.Abs(num2) + Math.Abs(num3);
        height = Math.Abs(num) + Math.Abs(num4);
        RectangleF result = new RectangleF(slot.X(), slot.Y(), width, height);
        result.Inflate(slot.line_format().Scale(), slot.line_format().Scale());
        return result;
    }

    /// <summary>
    /// Shifts each colour channel by the truncated tint, clamps it to 0–255, then scales it,
    /// leaving alpha as it is.
    /// </summary>
    private static Color ScaleColor(ElementStyle2 style, float scale, float bwtint)
    {
        Color rawColor = style.GetTint();
        float a = rawColor.A;
        float R = rawColor.R + (int)bwtint;
        // Example: red 200 with tint 70.9 becomes 270, is clamped to 255, and at scale 0.5 gives
        // 127.5, which truncates to 127. Since scaling follows the clamp, a scale outside 0 to 1
        // can leave a channel outside 0–255, which `Color.FromArgb` rejects with an
        // `ArgumentException`.
        R = Math.Max(0f, Math.Min(R, 255f)) * scale;
        float G = rawColor.G + (int)bwtint;
        G = Math.Max(0f, Math.Min(G, 255f)) * scale;
        float B = rawColor.B + (int)bwtint;
        B = Math.Max(0f, Math.Min(B, 255f)) * scale;
        return Color.FromArgb((int)a, (int)R, (int)G, (int)B);
    }

    /// <summary>
    /// The caller owns the returned `Brush` and must dispose it. A custom style yields a fully
    /// transparent `Color.Empty` brush and skips the other checks.
    /// </summary>
    internal static Brush CreateGradientBrush(ElementStyle2 style, RectangleF rect, float scale, float bwtint)
    {
        Brush brush;
        // The border brush is checked before the tint, so a style with both paints with the border
        // brush over `rect`.
        if (style.HasCustomStyle())
            return new SolidBrush(Color.Empty);
        else if (style.HasBorder())
            brush = style.GetBorder().CreateBrush(rect);
        else
            brush = new SolidBrush(ScaleColor(style, scale, bwtint));
        return brush;
    }

    /// <summary>
    /// Follows the same order as `CreateGradientBrush`, but the solid case uses the raw tint with
    /// no shift or scale.
    /// </summary>
    internal static Brush CreateFillBrush(ElementStyle2 cf, RectangleF r)
    {
        Brush brush;
        if (cf.HasCustomStyle())
            return new SolidBrush(Color.Empty);
        else if (cf.HasBorder())
            brush = cf.GetBorder().CreateBrush(r);
        else
            brush = new SolidBrush(cf.GetTint());
        return brush;
    }

    /// <summary>
    /// Follows the same precedence, but the border brush is built from the path instead of a
    /// rectangle.
    /// </summary>
    internal static Brush CreatePathBrush(ElementStyle2 style, GraphicsPath path)
    {
        Brush brush;
        if (style.HasCustomStyle())
            return new SolidBrush(Color.Empty);
        else if (style.HasBorder())
            brush = style.GetBorder().CreatePathBrush(path, null, false, 1f);
        else
            brush = new SolidBrush(style.GetTint());
        return brush;
    }

    /// <summary>
    /// Treats adjustment values 0 and 2 as vertical positions and 1 and 3 as horizontal ones, each
    /// a fraction of 100000 of the side, and grows the box to cover any that fall outside the
    /// shape.
    /// </summary>
    internal static RectangleF GetLabelBounds(ShapeStyle5 slot)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;

        if (slot.adjustments == null || slot.adjustments.values.Count <= 0)
        {
            num = 0.1875f * slot.shape_height();
            num2 = -0.08333f * slot.shape_width();
            num3 = 1.125f * slot.shape_height();
            num4 = -0.38333f * slot.shape_width();
        }
        else
        {
            // With adjustments present, values missing after the first take the fixed fractions.
            num = Convert.ToSingle(slot.adjustments.values[0]) / 100000f * slot.shape_height();
            num2 = (slot.adjustments.values.Count > 1 ? Convert.ToSingle(slot.adjustments.values[1]) : -8333f) / 100000f * slot.shape_width();
            num3 = (slot.adjustments.values.Count > 2 ? Convert.ToSingle(slot.adjustments.values[2]) : 112500f) / 100000f * slot.shape_height();
            num4 = (slot.adjustments.values.Count > 3 ? Convert.ToSingle(slot.adjustments.values[3]) : -38333f) / 100000f * slot.shape_width();
        }

        float extraWidth = 0f;
        // Only the horizontal span matters: a left overhang past zero and a right one past the
        // width both add to the width, while the origin stays at `X()`.
        float minX = num2 > num4 ? num4 : num2;
        float maxX = num2 < num4 ? num4 : num2;
        if (minX < 0f)
        {
            extraWidth += -minX;
        }

        if (maxX > slot.shape_width())
        {
            extraWidth += maxX - slot.shape_width();
        }

        float extraHeight = 0f;
        // Example with defaults on 120×80: vertical 15 and 90 overhang by 10, and horizontal about
        // −10 and −46 overhang by about 46, giving about 166×90 before inflation.
        float minY = num > num3 ? num3 : num;
        float maxY = num < num3 ? num3 : num;
        if (minY < 0f)
        {
            extraHeight += -minY;
        }

        if (maxY > slot.shape_height())
        {
            extraHeight += maxY - slot.shape_height();
        }

        // Inflating by half the line width per side adds the full line width to each dimension.
        RectangleF result = new RectangleF(slot.X(), slot.Y(), slot.shape_width() + extraWidth, slot.shape_height() + extraHeight);
        result.Inflate(slot.line_format().Scale() / 2f, slot.line_format().Scale() / 2f);
        return result;
    }
}
