/*
 * Places a shape's text box and lays its text out into a drawing group that is added to a
 * container. ComputeShapeBounds maps the shape's text rectangle from coordinate-size units into
 * the area left inside the margins, runs the corners through the shape geometry, and swaps width
 * and height when the rotations call for it. BuildShapeLayout and AppendLayoutGeometry each go
 * through the same steps: check that the layouter accepts the shape, compute bounds, give the
 * layouter width, height and an auto-width flag, align vertically, then wrap the group in a
 * rotate-and-translate transform and a clip. The textBounds field carries the rectangle from step
 * to step, so later steps depend on what earlier ones left in it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapeLayoutEngine
{
    /// <summary>
    /// May be null. Every entry point checks for null and calls ᜇ on the shape before using it.
    /// </summary>
    private readonly spr䞺 textLayouter;

    /// <summary>
    /// Working rectangle that each pass overwrites and that alignment, transform and clip building
    /// then read. The instance therefore holds state between calls.
    /// </summary>
    private RectangleF textBounds = RectangleF.Empty;

    internal ShapeLayoutEngine(spr䞺 textLayouter)
    {
        this.textLayouter = textLayouter;
    }

    /// <summary>
    /// Computes the bounds, passes them through context.method_35() when that check succeeds, and
    /// stores them on the context with method_42 before measuring. Returns null when there is no
    /// layouter or the layouter rejects the shape.
    /// </summary>
    private object LayoutText(RenderContext context)
    {
        if (this.textLayouter != null && this.textLayouter.ᜇ(context.method_28()))
        {
            float rotation = GetTextRotation(context.method_28());
            this.textBounds = ComputeShapeBounds(context, rotation);
            if (spr䎮.ᜀ(context.method_35(), null))
            {
                this.textBounds = context.method_35().ᜀ(this.textBounds);
            }
            context.method_42(this.textBounds);
            return this.MeasureText(context);
        }
        return null;
    }

    /// <summary>
    /// Gives the auto-height flag for MeasureText. It is true only for fit-to-text shapes while the
    /// layouter reports no active layout.
    /// </summary>
    internal bool CanFitTextToShape(ShapeObject shape)
    {
        return shape.IsFitTextboxToText && !this.IsLayoutActive;
    }

    /// <summary>
    /// Gives the auto-width flag for MeasureText. It is true only when the text box's method_12 is
    /// Value2 and no layout is active.
    /// </summary>
    internal bool IsTextboxAutoSized(ShapeObject shape)
    {
        return shape.TextBox.method_12() == Choice42.Value2 && !this.IsLayoutActive;
    }

    /// <summary>
    /// XOR: the size swaps when exactly one of two conditions holds, a nonzero text rotation or
    /// smethod_2(rotation). For example, text at 90 with smethod_2 false swaps, and both true
    /// leaves the size as it is.
    /// </summary>
    private static bool IsSizeSwapped(float rotation, float textRotation)
    {
        return textRotation != 0f ^ ShapeGeometryHelper.smethod_2(rotation);
    }

    /// <summary>
    /// Clamps the width to at least 1 and the height to at least 0, so a 0 x -5 box is measured as
    /// 1 x 0. Runs the layouter, then replaces the size with the measured values on the auto axes
    /// only. The location is left as alignment set it.
    /// </summary>
    private object MeasureText(RenderContext context)
    {
        ShapeObject shape = context.method_28();
        float width = Math.Max(1f, this.textBounds.Width);
        float height = Math.Max(0f, this.textBounds.Height);
        bool autoWidth = this.IsTextboxAutoSized(shape);
        bool autoHeight = this.CanFitTextToShape(shape);
        this.textLayouter.ᜁ(width);
        this.textLayouter.ᜀ(height);
        this.textLayouter.ᜀ(autoWidth);
        object layout = this.textLayouter.ᜅ(shape);
        // Records the top before AlignVertically can move textBounds.Y.
        context.method_38(this.textBounds.Y);
        // Vertical alignment is skipped entirely when the document setting's method_127 is true.
        if (!context.method_28().Document.Settings.method_10().method_127())
        {
            this.AlignVertically(context.method_28().TextBox.method_14());
        }
        // A non-auto axis keeps the box size even if the text measured larger or smaller.
        float resultWidth = autoWidth ? this.textLayouter.ᜁ() : this.textBounds.Width;
        float resultHeight = autoHeight ? this.textLayouter.ᜀ() : this.textBounds.Height;
        this.textBounds = new RectangleF(this.textBounds.Location, new SizeF(resultWidth, resultHeight));
        return layout;
    }

    /// <summary>
    /// Differs from BuildShapeLayout in three ways: bounds are not mapped through method_35 or
    /// stored on the context, LayoutTextGroup does the layout, and the clip is built from the inset
    /// sides and the width from before layout.
    /// </summary>
    internal void AppendLayoutGeometry(RenderContext context, spr䟎 container)
    {
        if (this.textLayouter != null && this.textLayouter.ᜇ(context.method_28()))
        {
            ShapeObject shape = context.method_28();
            float rotation = GetTextRotation(shape);
            this.textBounds = ComputeShapeBounds(context, rotation);
            // Captured before LayoutTextGroup can widen textBounds, so the clip below uses the
            // original box width.
            float width = this.textBounds.Width;
            spr䟎 textGroup = this.LayoutTextGroup(context);
            if (textGroup == null)
            {
                return;
            }
            // Must follow LayoutTextGroup, because the transform reads the final textBounds
            // location and size.
            textGroup.ᜀ(this.CreateTextTransform(rotation));
            Class1666 insets = this.GetInsets(shape);
            // The clip starts the left inset to the left of the origin and spans both insets plus
            // the width. For example, insets of 8 and 8 with width 100 give x = -8 and width 116.
            textGroup.ᜀ(spr䟞.ᜂ(new RectangleF(0f - insets.method_0(), 0f, insets.method_0() + insets.method_1() + width, this.textBounds.Height)));
            ((spr䟑)container).ᜀ(textGroup);
        }
    }

    internal void BuildShapeLayout(RenderContext context, spr䟎 container, ShapeEffectsApplier effects)
    {
        if (this.textLayouter != null && this.textLayouter.ᜇ(context.method_28()))
        {
            object layout = this.LayoutText(context);
            spr䟎 textGroup = this.CreateTextGroup(context, layout);
            if (textGroup == null)
            {
                return;
            }
            ShapeObject shape = context.method_28();
            float rotation = GetTextRotation(shape);
            textGroup.ᜀ(this.CreateTextTransform(rotation));
            Class1666 insets = this.GetInsets(shape);
            // The clip comes from GetClipBounds, which uses the context's method_41 width rather
            // than textBounds.
            textGroup.ᜀ(spr䟞.ᜂ(this.GetClipBounds(shape, context)));
            // Effect bounds are set from the finished group before the group is added to the
            // container.
            ApplyEffectBounds(context, effects, textGroup, insets);
            ((spr䟑)container).ᜀ(textGroup);
        }
    }

    /// <summary>
    /// The background is the shape's fill color only when the shape is filled with fill type 0.
    /// Otherwise it is Color.Empty and no background is passed. The third argument is box height
    /// minus top plus context.method_37().
    /// </summary>
    private spr䟎 CreateTextGroup(RenderContext context, object layout)
    {
        ShapeObject shape = context.method_28();
        Color background = (!shape.Filled || shape.Fill.FillType != 0) ? Color.Empty : shape.FillColor;
        return this.textLayouter.ᜀ(layout, new SizeF(this.textLayouter.ᜁ(), this.textLayouter.ᜀ()), this.textBounds.Height - this.textBounds.Y + context.method_37(), background);
    }

    /// <summary>
    /// Half the stroke is added around the clip only for strokes of weight 1 or less, the case
    /// ComputeShapeBounds ignores. A stroke of 1 grows each side by 0.5 and each dimension by 1.
    /// </summary>
    private RectangleF GetClipBounds(ShapeObject shape, RenderContext context)
    {
        Class1666 insets = this.GetInsets(shape);
        float halfStroke = (shape.StrokeWeight <= 1.0) ? ((float)shape.StrokeWeight / 2f) : 0f;
        return new RectangleF(-insets.method_0() - halfStroke, 0f - halfStroke, insets.method_0() + insets.method_1() + context.method_41().Width + 2f * halfStroke, this.textBounds.Height + 2f * halfStroke);
    }

    /// <summary>
    /// Runs only when effects exist but report no content. The measured group bounds are widened to
    /// at least the method_32 width minus both insets. When the text box's method_8 is false, the
    /// bounds are replaced by an origin-based rectangle of the method_32 size.
    /// </summary>
    private static void ApplyEffectBounds(RenderContext context, ShapeEffectsApplier effects, spr䟎 textGroup, Class1666 insets)
    {
        if (effects != null && !effects.HasContent())
        {
            RectangleF bounds = new spr䟌().ᜀ(textGroup);
            float minWidth = context.method_32().Width - insets.method_1() - insets.method_0();
            if (bounds.Width < minWidth)
            {
                bounds = new RectangleF(bounds.X, bounds.Y, minWidth, bounds.Height);
            }
            if (!context.method_28().TextBox.method_8())
            {
                context.method_32();
                bounds = new RectangleF(PointF.Empty, context.method_32());
            }
            effects.SetBounds(bounds);
        }
    }

    /// <summary>
    /// Chooses which text box margins end up at the rotated text's left and right. BottomToTop uses
    /// method_6 and method_4, vertical flows use method_4 and method_6, and others use method_0 and
    /// method_2. Each side then gets 5 plus the stroke weight, so margin 7.2 with stroke 0.75 gives
    /// 12.95.
    /// </summary>
    private Class1666 GetInsets(ShapeObject shape)
    {
        Class1582 textBox = shape.TextBox;
        float left;
        float right;
        switch (textBox.method_10())
        {
            case LayoutFlow.BottomToTop:
                left = (float)textBox.method_6();
                right = (float)textBox.method_4();
                break;
            case LayoutFlow.TopToBottomIdeographic:
            case LayoutFlow.Vertical:
                left = (float)textBox.method_4();
                right = (float)textBox.method_6();
                break;
            default:
                left = (float)textBox.method_0();
                right = (float)textBox.method_2();
                break;
        }
        float extraPadding = (float)(5.0 + shape.StrokeWeight);
        return new Class1666(left + extraPadding, right + extraPadding);
    }

    /// <summary>
    /// False when there is no layouter.
    /// </summary>
    internal bool IsLayoutActive
    {
        get
        {
            return this.textLayouter != null && this.textLayouter.ᜆ();
        }
    }

    /// <summary>
    /// Width 0 is passed when method_12 is Value2 and method_8 is true. Unlike MeasureText, this
    /// always aligns vertically. The box then takes the measured size for fit-to-text shapes, and
    /// otherwise only widens when the text measured wider.
    /// </summary>
    private spr䟎 LayoutTextGroup(RenderContext context)
    {
        ShapeObject shape = context.method_28();
        float width = Math.Max(0f, this.textBounds.Width);
        float height = Math.Max(0f, this.textBounds.Height);
        this.textLayouter.ᜁ((shape.TextBox.method_12() != Choice42.Value2 || !shape.TextBox.method_8()) ? width : 0f);
        this.textLayouter.ᜀ(height);
        this.textLayouter.ᜀ(shape.TextBox.method_12() == Choice42.Value2 && !this.IsLayoutActive);
        object layout = this.textLayouter.ᜅ(shape);
        // Top before alignment, used in the height passed to the layouter below.
        float top = this.textBounds.Y;
        this.AlignVertically(context.method_28().TextBox.method_14());
        Color background = (!shape.Filled || shape.Fill.FillType != 0) ? Color.Empty : shape.FillColor;
        if (shape.IsFitTextboxToText && !this.IsLayoutActive)
        {
            this.textBounds = new RectangleF(this.textBounds.Location, new SizeF(this.textLayouter.ᜁ(), this.textLayouter.ᜀ()));
        }
        else if (this.textLayouter.ᜁ() > this.textBounds.Width)
        {
            this.textBounds = new RectangleF(this.textBounds.Location, new SizeF(this.textLayouter.ᜁ(), this.textBounds.Height));
        }
        // Height minus the current Y plus the old top equals the height minus the alignment shift.
        // For example, height 100 with top 10 moved to 30 gives 80.
        return this.textLayouter.ᜀ(layout, new SizeF(this.textLayouter.ᜁ(), this.textLayouter.ᜀ()), this.textBounds.Height - this.textBounds.Y + top, background);
    }

    /// <summary>
    /// Moves only the location. The size stays as it was.
    /// </summary>
    private void AlignVertically(TextAnchor anchor)
    {
        PointF location = GetAnchoredLocation(this.textBounds, new SizeF(this.textLayouter.ᜁ(), this.textLayouter.ᜀ()), anchor);
        this.textBounds = new RectangleF(location, this.textBounds.Size);
    }

    /// <summary>
    /// Margins are offset by half the stroke. The text rectangle, given in coordinate-size units,
    /// is turned into fractions of the effective coordinate size, placed inside the inner area
    /// measured in points, and converted back to coordinate units. Also used by ShapeSizeCalculator
    /// with a context built for measurement alone.
    /// </summary>
    internal static RectangleF ComputeShapeBounds(RenderContext context, float textRotation)
    {
        RectangleF textRect = context.method_30();
        ShapeGeometryHelper geometry = context.method_9();
        ShapeObject shape = context.method_28();
        float strokeWeight = (float)shape.StrokeWeight;
        // Stroke width counts only for stroked shapes heavier than 1. Thinner strokes contribute
        // nothing here.
        if (strokeWeight <= 1f || !shape.Stroked)
        {
            strokeWeight = 0f;
        }
        float halfStroke = strokeWeight * 0.5f;
        float left = textRect.X;
        float top = textRect.Y;
        float width = textRect.Width;
        float height = textRect.Height;
        float right = left + width;
        float bottom = top + height;
        float scaleX = 1f;
        float scaleY = 1f;
        // When method_35 passes the check, its ᜊ and ᜍ values scale the shape size used below.
        if (spr䎮.ᜀ(context.method_35(), null))
        {
            scaleX = context.method_35().ᜊ();
            scaleY = context.method_35().ᜍ();
        }
        float shapeWidth = context.method_33().Width * scaleX;
        float shapeHeight = context.method_33().Height * scaleY;
        float bLeft = (float)shape.TextBox.method_0() + halfStroke;
        float bTop = (float)shape.TextBox.method_4() + halfStroke;
        float bRight = (float)shape.TextBox.method_2() + halfStroke;
        float bBottom = (float)shape.TextBox.method_6() + halfStroke;
        float effectiveCoordSizeWidth = shape.EffectiveCoordSizeWidth;
        float effectiveCoordSizeHeight = shape.EffectiveCoordSizeHeight;
        // const_1 and const_3 swap the left and right margins, and const_2 and const_3 swap the
        // top and bottom margins.
        if (shape.FlipOrientation == FlipMode.const_1 || shape.FlipOrientation == FlipMode.const_3)
        {
            float swappedLeft = bLeft;
            bLeft = bRight;
            bRight = swappedLeft;
        }
        if (shape.FlipOrientation == FlipMode.const_2 || shape.FlipOrientation == FlipMode.const_3)
        {
            float swappedTop = bTop;
            bTop = bBottom;
            bBottom = swappedTop;
        }
        // Margins larger than the shape would make the inner size negative, so it is clamped to 0.
        float innerWidth = shapeWidth - bLeft - bRight;
        float innerHeight = shapeHeight - bTop - bBottom;
        innerWidth = ((innerWidth < 0f) ? 0f : innerWidth);
        innerHeight = ((innerHeight < 0f) ? 0f : innerHeight);
        // Worked example: coord width 1000, shape width 200, margins 10 and 10, left 250. Relative
        // 0.25 times inner 180, plus 10, gives 55 points, and 55 times 5 gives 275 coordinate
        // units.
        float relativeLeft = left / effectiveCoordSizeWidth;
        float relativeRight = right / effectiveCoordSizeWidth;
        float relativeTop = top / effectiveCoordSizeHeight;
        float relativeBottom = bottom / effectiveCoordSizeHeight;
        float pointLeft = innerWidth * relativeLeft + bLeft;
        float pointRight = innerWidth * relativeRight + bLeft;
        float pointTop = innerHeight * relativeTop + bTop;
        float pointBottom = innerHeight * relativeBottom + bTop;
        // A zero-size shape uses a factor of 1 instead of dividing by zero.
        float toCoordX = (shapeWidth == 0f) ? 1f : (effectiveCoordSizeWidth / shapeWidth);
        float toCoordY = (shapeHeight == 0f) ? 1f : (effectiveCoordSizeHeight / shapeHeight);
        left = pointLeft * toCoordX;
        right = pointRight * toCoordX;
        top = pointTop * toCoordY;
        bottom = pointBottom * toCoordY;
        PointF[] corners = new PointF[]
        {
            new PointF(left, top),
            new PointF(right, bottom)
        };
        // method_1 rewrites both corners in place. The width and height come from the rewritten
        // corners and are stored on the context before any swap.
        geometry.method_1(corners, true);
        width = corners[1].X - corners[0].X;
        height = corners[1].Y - corners[0].Y;
        context.method_8(new RectangleF(corners[0], new SizeF(width, height)));
        float totalRotation = (float)shape.TotalRotation;
        SizeF size = GetRotatedSize(width, height, totalRotation, textRotation);
        PointF location = corners[0];
        // When smethod_1 is true, the location moves by half of height minus width. For 100 wide
        // by 40 high it moves +30 in x and -30 in y, which keeps the center fixed if the size was
        // also swapped to 40 x 100.
        if (ShapeGeometryHelper.smethod_1(shape))
        {
            float offset = (height - width) * 0.5f;
            location = new PointF(location.X - offset, location.Y + offset);
        }
        return new RectangleF(location, size);
    }

    /// <summary>
    /// No shift happens when the text is at least as tall as the box. const_1 centres the text and
    /// const_2 puts it at the bottom: a 100-high box with 40-high text moves down 30 or 60. const_0
    /// and const_3 through const_9 stay at the top, and any other value throws.
    /// </summary>
    private static PointF GetAnchoredLocation(RectangleF bounds, SizeF textSize, TextAnchor anchor)
    {
        SizeF size = bounds.Size;
        PointF location = bounds.Location;
        if (size.Height <= textSize.Height)
        {
            return location;
        }
        switch (anchor)
        {
            case TextAnchor.const_0:
                break;
            case TextAnchor.const_1:
                location = new PointF(location.X, location.Y + (float)((size.Height - textSize.Height) * 0.5f));
                break;
            case TextAnchor.const_2:
                location = new PointF(location.X, location.Y + (float)(size.Height - textSize.Height));
                break;
            case TextAnchor.const_3:
            case TextAnchor.const_4:
            case TextAnchor.const_5:
            case TextAnchor.const_6:
            case TextAnchor.const_7:
            case TextAnchor.const_8:
            case TextAnchor.const_9:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return location;
    }

    /// <summary>
    /// -90 for BottomToTop, 90 for the two vertical flows, and 0 for every other flow.
    /// </summary>
    internal static float GetTextRotation(ShapeObject shape)
    {
        switch (shape.TextBox.method_10())
        {
            case LayoutFlow.BottomToTop:
                return -90f;
            case LayoutFlow.TopToBottomIdeographic:
            case LayoutFlow.Vertical:
                return 90f;
            default:
                return 0f;
        }
    }

    private static SizeF GetRotatedSize(float width, float height, float rotation, float textRotation)
    {
        float resultWidth = width;
        float resultHeight = height;
        if (IsSizeSwapped(rotation, textRotation))
        {
            resultWidth = height;
            resultHeight = width;
        }
        return new SizeF(resultWidth, resultHeight);
    }

    /// <summary>
    /// Rotates first, then shifts the rotated box by the box height (for 90) or by its width (for
    /// -90), then moves it to the textBounds location. The order of these Append steps matters.
    /// </summary>
    private spr䎮 CreateTextTransform(float rotation)
    {
        spr䎮 transform = new spr䎮();
        transform.ᜀ(rotation, MatrixOrder.Append);
        if (rotation == 90f)
        {
            transform.ᜁ(this.textBounds.Height, 0f, MatrixOrder.Append);
        }
        else if (rotation == -90f)
        {
            transform.ᜁ(0f, this.textBounds.Width, MatrixOrder.Append);
        }
        transform.ᜁ(this.textBounds.X, this.textBounds.Y, MatrixOrder.Append);
        return transform;
    }
}
