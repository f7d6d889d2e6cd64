using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class TextBoxLayout
{

    private readonly LayoutContext context;

    /// <summary>
    /// The final bounds of the text of the shape box.
    /// </summary>
    private RectangleF textBounds = RectangleF.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBoxLayout" /> class.
    /// </summary>
    /// <param name="context">The layout context.</param>
    internal TextBoxLayout(LayoutContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Gets whether the content can wrap.
    /// </summary>
    internal bool CanWrap
    {
        get
        {
            if (context != null)
            {
                return context.IsWrapping;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets the size of the shape after fitting to text.
    /// </summary>
    /// <param name="shapeStyle">The Source Shape.</param>
    /// <returns> Return size of the shape box if match the text.</returns>
    internal SizeF MeasureShape(ShapeStyleBuilder shapeStyle)
    {
        DrawingElement shapeRunEntity = new DrawingElement();
        ArrangeShape(shapeStyle, shapeRunEntity);
        TextBoxOptions textBox = shapeStyle.Shape.TextBox;
        SizeF tboxSize = textBounds.Size;
        float degree = GetRotation(shapeStyle.Shape);
        if (degree == 90f || degree == -90f)
        {
            tboxSize = new SizeF(tboxSize.Height, tboxSize.Width);
        }

        float width = (float)(tboxSize.Width + textBox.InternalMarginLeft + textBox.InternalMarginRight);
        float height = (float)(tboxSize.Height + textBox.InternalMarginTop + textBox.InternalMarginBottom);
        double num2;
        if (width > shapeStyle.Shape.Width)
        {
            num2 = width;
        }
        else
        {
            num2 = shapeStyle.Shape.Width;
        }

        return new SizeF((float)num2, height);
    }

    /// <summary>
    /// Lays out the text of the shape and adds it to the container.
    /// </summary>
    /// <param name="shapeStyle">The source shape.</param>
    /// <param name="container">The shape content container.</param>
    internal void ArrangeShape(ShapeStyleBuilder shapeStyle, DrawingElement container)
    {
        if (context == null)
        {
            return;
        }

        if (!context.CanLayout(shapeStyle.Shape))
        {
            return;
        }

        ShapeObject shape = shapeStyle.Shape;
        float num = GetRotation(shape);
        textBounds = ComputeShapeBounds(shapeStyle, num);
        float width = textBounds.Width;
        DrawingElement element = CreateContent(shapeStyle);
        if (element != null)
        {
            element.Transform = CreateTransform(num);
            Dimensions offset = GetTextOffset(shape);
            element.Clip = ShapeNode.FromRectangle(new RectangleF(-offset.Width, 0f, offset.Width + offset.Height + width, textBounds.Height));
            container.Add(element);
        }
    }

    /// <summary>
    /// Gets the offsets before and after the text, including the stroke.
    /// </summary>
    /// <param name="shape">Shape object.</param>
    /// <returns>Leading and trailing offset.</returns>
    private Dimensions GetTextOffset(ShapeObject shape)
    {
        TextBoxOptions textBox = shape.TextBox;
        LayoutFlow textFlow = textBox.LayoutFlow;
        float num6;
        float num7;
        switch (textFlow)
        {
            case LayoutFlow.TopToBottomIdeographic:
            case LayoutFlow.TopToBottom:
                num6 = (float)textBox.InternalMarginTop;
                num7 = (float)textBox.InternalMarginBottom;
                break;
            case LayoutFlow.BottomToTop:
                num6 = (float)textBox.InternalMarginBottom;
                num7 = (float)textBox.InternalMarginTop;
                break;
            default:
                num6 = (float)textBox.InternalMarginLeft;
                num7 = (float)textBox.InternalMarginRight;
                break;
        }

        float num2 = (float)(5d + shape.StrokeWeight);
        return new Dimensions(num6 + num2, num7 + num2);
    }

    /// <summary>
    /// Prepares the content of the shape.
    /// </summary>
    /// <param name="shapeStyle">The source shape.</param>
    /// <returns>The laid out content.</returns>
    private DrawingElement CreateContent(ShapeStyleBuilder shapeStyle)
    {
        ShapeObject shape = shapeStyle.Shape;
        float width = Math.Max(0f, textBounds.Width);
        float height = Math.Max(0f, textBounds.Height);
        float layoutWidth;
        if (shape.TextBox.WrapMode != TextBoxWrapMode.None)
        {
            layoutWidth = width;
        }
        else if (!shape.TextBox.AutoWidth)
        {
            layoutWidth = width;
        }
        else
        {
            layoutWidth = 0f;
        }

        context.Width = layoutWidth;
        context.Height = height;
        object obj = context.Layout(shape, new LayoutOptions());
        float num = textBounds.Y;
        AlignContent(shapeStyle.Shape.TextBox.Anchor);
        Color fillColor;
        if (shape.Filled && (int)shape.Fill.FillType == 0)
        {
            fillColor = shape.FillColor;
        }
        else
        {
            fillColor = Color.Empty;
        }

        if (shape.IsFitTextboxToText && !CanWrap)
        {
            textBounds = new RectangleF(textBounds.Location, new SizeF(context.Width, context.Height));
        }
        else if (context.Width > textBounds.Width)
        {
            textBounds = new RectangleF(textBounds.Location, new SizeF(context.Width, textBounds.Height));
        }

        return context.CreateElement(obj, new SizeF(context.Width, context.Height), textBounds.Height - textBounds.Y + num, fillColor);
    }

    /// <summary>
    /// Aligns the content with the specified alignment.
    /// </summary>
    /// <param name="anchor">The alignment.</param>
    private void AlignContent(TextBoxAnchor anchor)
    {
        PointF pointF = Align(textBounds, new SizeF(context.Width, context.Height), anchor);
        textBounds = new RectangleF(pointF, textBounds.Size);
    }

    /// <summary>
    /// Gets the boundary of the text inside the shape.
    /// </summary>
    /// <param name="shapeStyle">The source shape.</param>
    /// <param name="rotation">The rotation implied by the text flow.</param>
    /// <returns>The text boundary.</returns>
    internal static RectangleF ComputeShapeBounds(ShapeStyleBuilder shapeStyle, float rotation)
    {
        RectangleF bounds = shapeStyle.Bounds;
        ShapeGeometry2 geometry = shapeStyle.PrimaryGeometry;
        ShapeObject shapeObject = shapeStyle.Shape;
        float num2 = (float)shapeObject.StrokeWeight;
        if (num2 <= 1f || !shapeObject.Stroked)
        {
            num2 = 0f;
        }

        float num3 = num2 * 0.5f;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float num4 = x + width;
        float num5 = y + height;
        SizeF size = shapeStyle.SizeInPoints;
        float width2 = size.Width;
        SizeF size2 = shapeStyle.SizeInPoints;
        float height2 = size2.Height;
        float left = (float)shapeObject.TextBox.InternalMarginLeft + num3;
        float num6 = (float)shapeObject.TextBox.InternalMarginTop + num3;
        float right = (float)shapeObject.TextBox.InternalMarginRight + num3;
        float num7 = (float)shapeObject.TextBox.InternalMarginBottom + num3;
        float coordSizeWidth = shapeObject.CoordSizeWidth;
        float coordSizeHeight = shapeObject.CoordSizeHeight;
        float num8 = width2 - left - right;
        float num9 = height2 - num6 - num7;
        float num10 = x / coordSizeWidth;
        float num11 = num4 / coordSizeWidth;
        float num12 = y / coordSizeHeight;
        float num13 = num5 / coordSizeHeight;
        float num14 = num8 * num10 + left;
        float num15 = num8 * num11 + left;
        float num16 = num9 * num12 + num6;
        float num17 = num9 * num13 + num6;
        float num18;
        if (width2 == 0f)
        {
            num18 = 1f;
        }
        else
        {
            num18 = coordSizeWidth / width2;
        }

        float num19;
        if (height2 == 0f)
        {
            num19 = 1f;
        }
        else
        {
            num19 = coordSizeHeight / height2;
        }

        x = num14 * num18 + num3;
        num4 = num15 * num18 + num3;
        y = num16 * num19 - num3;
        num5 = num17 * num19 - num3;
        PointF[] points = new PointF[2]
        {
            new PointF(x, y),
            new PointF(num4, num5)
        };
        geometry.TransformPoints(points, true);
        width = points[1].X - points[0].X;
        height = points[1].Y - points[0].Y;
        SizeF resultSize = GetOrientedSize(shapeObject, width, height, rotation);
        PointF location = points[0];
        if (ShapeGeometry2.IsWordArt(shapeObject))
        {
            float num20 = (height - width) * 0.5f;
            location = new PointF(location.X - num20, location.Y + num20);
        }

        return new RectangleF(location, resultSize);
    }

    /// <summary>
    /// Aligns the specified SRC.
    /// </summary>
    /// <param name="source">Source rectangle.</param>
    /// <param name="size">Size.</param>
    /// <param name="textBoxAnchor">Textbox anchor.</param>
    /// <returns>Aligned location.</returns>
    private static PointF Align(RectangleF source, SizeF size, TextBoxAnchor textBoxAnchor)
    {
        SizeF sourceSize = source.Size;
        PointF location = source.Location;
        if (sourceSize.Height <= size.Height)
        {
            return location;
        }

        switch (textBoxAnchor)
        {
            case TextBoxAnchor.Top:
            case TextBoxAnchor.TopCentered:
            case TextBoxAnchor.MiddleCentered:
            case TextBoxAnchor.BottomCentered:
            case TextBoxAnchor.TopBaseline:
            case TextBoxAnchor.BottomBaseline:
            case TextBoxAnchor.TopCenteredBaseline:
            case TextBoxAnchor.BottomCenteredBaseline:
                return location;
            case TextBoxAnchor.Middle:
                location = new PointF(location.X, location.Y + (sourceSize.Height - size.Height) * 0.5f);
                return location;
            case TextBoxAnchor.Bottom:
                location = new PointF(location.X, location.Y + (sourceSize.Height - size.Height));
                return location;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Gets the rotation angle implied by the text flow.
    /// </summary>
    /// <param name="shape">Shape object.</param>
    /// <returns>Angle value.</returns>
    internal static float GetRotation(ShapeObject shape)
    {
        LayoutFlow flow = shape.TextBox.LayoutFlow;
        switch (flow)
        {
            case LayoutFlow.TopToBottomIdeographic:
            case LayoutFlow.TopToBottom:
                return 90f;
            case LayoutFlow.BottomToTop:
                return -90f;
        }

        return 0f;
    }

    /// <summary>
    /// Exchange width and height if the shape is rotated or is word art, but not both.
    /// </summary>
    /// <param name="shape">Current shape.</param>
    /// <param name="width">Source width.</param>
    /// <param name="height">Source height.</param>
    /// <param name="rotation">Rotation of the text.</param>
    /// <returns>Size after possible interchange between width and height of shape.</returns>
    private static SizeF GetOrientedSize(ShapeObject shape, float width, float height, float rotation)
    {
        float num3 = width;
        float num2 = height;
        if ((rotation != 0f) ^ ShapeGeometry2.IsWordArt(shape))
        {
            num3 = height;
            num2 = width;
        }

        return new SizeF(num3, num2);
    }

    /// <summary>
    /// Gets the matrix contains the degree.
    /// </summary>
    /// <param name="degree">The original Shape rotate degree.</param>
    private TransformBuilder CreateTransform(float degree)
    {
        TransformBuilder transform = new TransformBuilder();
        transform.Rotate(degree, MatrixOrder.Append);
        if (degree == 90f)
        {
            transform.Translate(textBounds.Height, 0f, MatrixOrder.Append);
        }
        else if (degree == -90f)
        {
            transform.Translate(0f, textBounds.Width, MatrixOrder.Append);
        }

        transform.Translate(textBounds.X, textBounds.Y, MatrixOrder.Append);
        return transform;
    }
}
