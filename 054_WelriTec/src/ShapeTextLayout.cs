/// <summary>
/// Lays out a shape's text frame and attaches it to a composite shape. ComputeTextBounds maps the
/// shape's coordinate rectangle into a text rectangle, inset by the TextBox values and half the
/// stroke, and swaps width and height for vertical flows. AttachTextFrame stores that rectangle in
/// textBounds, has BuildTextShape measure the text through the style and realign or grow
/// textBounds, then adds a transform and a rectangle-based element before appending the result to
/// the target. textBounds is shared mutable state, so CreateRotationTransform and
/// GetRotatedTextSize see whatever the last AttachTextFrame pass left in it.
/// </summary>
internal class ShapeTextLayout {
    private readonly IShapeStyle textStyle;
    private System.Drawing.RectangleF textBounds = System.Drawing.RectangleF.Empty;

    internal ShapeTextLayout(IShapeStyle style) {
        textStyle = style;
    }

    /// <summary>
    /// Runs a full layout pass and then reads the size it left in textBounds. Example: at rotation
    /// 90 a 40x100 textBounds becomes 100x40, its width grows by aeiz+aejb and its height by
    /// aejc+aeje, and the width is never reported smaller than the shape's Width.
    /// </summary>
    internal System.Drawing.SizeF GetRotatedTextSize(IShapeContext context) {
        CompositeShape composite = new CompositeShape();
        // The composite is thrown away; the call matters only because it sets textBounds. If the
        // style is null or its check fails, textBounds keeps its earlier value, which is Empty on
        // the first call.
        AttachTextFrame(context, composite);
        TextBoxInfo textBox = context.qic().TextBox;
        System.Drawing.SizeF size = textBounds.Size;
        float rotation = GetTextRotation(context.qic());
        // Exact float equality is reliable here because GetTextRotation only returns the literals
        // 0, 90 and -90.
        if (rotation == 90.0f || rotation == -90.0f) {
            size = new System.Drawing.SizeF(size.Height, size.Width);
        }
        float width = (float) (size.Width + textBox.aeiz() + textBox.aejb());
        float height = (float) (size.Height + textBox.aejc() + textBox.aeje());
        double resultWidth;
        // Only the width is clamped to the shape width; the height is used as computed.
        if (width > context.qic().Width) {
            resultWidth = width;
        }
        else {
            resultWidth = context.qic().Width;
        }
        return new System.Drawing.SizeF((float) (resultWidth), height);
    }

    internal void AttachTextFrame(IShapeContext context, CompositeShape target) {
        if (textStyle != null) {
            // Nothing is attached unless the style's check on the shape object returns true.
            if (textStyle.__n5feceb66ffc86f38d952786c(context.qic()))
            {
                WelriTec.Fields.ShapeObject shapeObject = context.qic();
                float rotation = GetTextRotation(shapeObject);
                // textBounds must be set before BuildTextShape and CreateRotationTransform run,
                // since both read it and BuildTextShape may move or widen it.
                textBounds = ComputeTextBounds(context, rotation);
                // The width is captured before BuildTextShape can widen textBounds, so the
                // rectangle two steps below uses this earlier width together with the later
                // height.
                float width = textBounds.Width;
                CompositeShape transformation = this.BuildTextShape(context);
                if (transformation == null)
                    return;
                // The transform is built from textBounds as BuildTextShape left it, not from the
                // rectangle computed above.
                transformation.__n454f63ac30c8322997ef025e(this.CreateRotationTransform(rotation));
                Dimensions margins = GetInternalMargins(shapeObject);
                // The rectangle starts one margin to the left of the origin and spans both margin
                // values plus the earlier text width.
                transformation.__n454f63ac30c8322997ef025e(GeometryHelper3.__n1253e9373e781b7500266caa(new System.Drawing.RectangleF(-margins.Width(), 0.0f, margins.Width() + margins.Height() + width, textBounds.Height)));
                ((BrushSettings) target).__n454f63ac30c8322997ef025e((IShapeElement) transformation);
            }
        }
    }

    /// <summary>
    /// Picks the TextBox values that pad the text along its flow. Vertical flows use aejc and aeje,
    /// in reverse order for BottomToTop; other flows use aeiz and aejb, and each value gets 5 plus
    /// StrokeWeight added. Example: aejc 3, aeje 7 and StrokeWeight 2 give (10, 14) for TopToBottom
    /// and (14, 10) for BottomToTop.
    /// </summary>
    private Dimensions GetInternalMargins(WelriTec.Fields.ShapeObject shapeObject) {
        float leading;
        float trailing;
        switch (shapeObject.TextBox.aejd()) {
        case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
        case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
            leading = (float) shapeObject.TextBox.aejc();
            trailing = (float) shapeObject.TextBox.aeje();
            break;
        case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
            leading = (float) shapeObject.TextBox.aeje();
            trailing = (float) shapeObject.TextBox.aejc();
            break;
        default:
            leading = (float) shapeObject.TextBox.aeiz();
            trailing = (float) shapeObject.TextBox.aejb();
            break;
        }
        float extra = (float) (5.0 + shapeObject.StrokeWeight);
        return new Dimensions(leading + extra, trailing + extra);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsMeasurerReady() {
        if (textStyle != null)
            return textStyle.__n4e07408562bedb8b60ce05c1();
        return false;
    }

    /// <summary>
    /// Gives the style a wrap width and a height taken from textBounds and gets a text model from
    /// it. It then aligns textBounds vertically, may resize it to the measured size, and returns
    /// the shape the style builds.
    /// </summary>
    private CompositeShape BuildTextShape(IShapeContext context) {
        WelriTec.Fields.ShapeObject shapeObject = context.qic();
        // Negative bounds are clamped to zero before they reach the style.
        float width = System.Math.Max(0f, textBounds.Width);
        float height = System.Math.Max(0f, textBounds.Height);
        IShapeStyle style = textStyle;
        float wrapWidth;
        // The wrap width is 0 only when aeja equals 2 and aejf is true; otherwise the text wraps
        // at the bounds width.
        if (shapeObject.TextBox.aeja() == (ContentPosition) 2 && shapeObject.TextBox.aejf()) {
            wrapWidth = 0.0f;
        }
        else {
            wrapWidth = width;
        }
        style.__n6b86b273ff34fce19d6b804e(wrapWidth);
        textStyle.__n5feceb66ffc86f38d952786c(height);
        var textModel = textStyle.__n5feceb66ffc86f38d952786c(shapeObject, (IShapeMeasurer) new FormatContext());
        // The top is saved before AlignTextArea moves it, because verticalOffset needs both the
        // old and the new top.
        float y = textBounds.Y;
        this.AlignTextArea(context.qic().TextBox.aejg());
        System.Drawing.Color fillColor;
        // Only a filled, solid-fill shape passes its FillColor on; every other shape passes
        // Color.Empty.
        if (shapeObject.Filled && shapeObject.Fill.FillType == WelriTec.Fields.Shape.FillType.Solid)
        {
            fillColor = shapeObject.FillColor;
        }
        else
        {
            fillColor = System.Drawing.Color.Empty;
        }
        // With fit-to-text and a measurer that is not ready, textBounds takes the measured size
        // outright and can shrink. Otherwise it is only widened when the measured width exceeds
        // it, and its height is kept.
        if (shapeObject.IsFitTextboxToText && !this.IsMeasurerReady())
        {
            textBounds = new System.Drawing.RectangleF(textBounds.Location, new System.Drawing.SizeF(textStyle.__nd4735e3a265e16eee03f5971(), textStyle.__n5feceb66ffc86f38d952786c()));
        }
        else if (textStyle.__nd4735e3a265e16eee03f5971() > textBounds.Width)
        {
            textBounds = new System.Drawing.RectangleF(textBounds.Location, new System.Drawing.SizeF(textStyle.__nd4735e3a265e16eee03f5971(), textBounds.Height));
        }
        System.Drawing.SizeF proposedSize = new System.Drawing.SizeF(textStyle.__nd4735e3a265e16eee03f5971(), textStyle.__n5feceb66ffc86f38d952786c());
        // This equals Height minus how far alignment moved the top. Example: with Height 100 and
        // the top moved from 20 to 50, the offset is 100 - 50 + 20 = 70.
        float verticalOffset = textBounds.Height - textBounds.Y + y;
        return textStyle.__n5feceb66ffc86f38d952786c(textModel, proposedSize, verticalOffset, fillColor);
    }

    /// <summary>
    /// Only the location of textBounds changes; its size stays as it was.
    /// </summary>
    private void AlignTextArea(Kind anchor) {
        System.Drawing.PointF point = GetAlignedLocation(textBounds, new System.Drawing.SizeF(textStyle.__nd4735e3a265e16eee03f5971(), textStyle.__n5feceb66ffc86f38d952786c()), anchor);
        textBounds = new System.Drawing.RectangleF(point, textBounds.Size);
    }

    /// <summary>
    /// Each edge of the qid rectangle becomes a fraction of CoordSize, is scaled into the inner
    /// size (qif minus the margins) and offset by the leading margin. It is then scaled back by
    /// CoordSize over the shape size and shifted by half the stroke. Example: CoordSize 1000, shape
    /// width 200, margins 10, no stroke and x from 0 to 1000 give edges 10 and 190, and with scale
    /// 5 these become 50 and 950.
    /// </summary>
    internal static System.Drawing.RectangleF ComputeTextBounds(IShapeContext context, float rotation) {
        System.Drawing.RectangleF rectangleF = context.qid();
        ImageFillMapper fillMapper = context.qhp();
        WelriTec.Fields.ShapeObject shapeObject = context.qic();
        float strokeWeight = (float) shapeObject.StrokeWeight;
        // A stroke weight of 1 or less, or an unstroked shape, adds no inset.
        if (strokeWeight <= 1.0 || !shapeObject.Stroked)
        {
            strokeWeight = 0.0f;
        }
        float halfStroke = strokeWeight * 0.5f;
        float x = rectangleF.X;
        float y = rectangleF.Y;
        float width = rectangleF.Width;
        float height = rectangleF.Height;
        float right = x + width;
        float bottom = y + height;
        System.Drawing.SizeF size = context.qif();
        float shapeWidth = size.Width;
        size = context.qif();
        float shapeHeight = size.Height;
        float leftMargin = (float) (shapeObject.TextBox.aeiz()) + halfStroke;
        float topMargin = (float) (shapeObject.TextBox.aejc()) + halfStroke;
        float rightMargin = (float) (shapeObject.TextBox.aejb()) + halfStroke;
        float bottomMargin = (float) (shapeObject.TextBox.aeje()) + halfStroke;
        float coordSizeWidth = shapeObject.CoordSizeWidth;
        float coordSizeHeight = shapeObject.CoordSizeHeight;
        float innerWidth = (float) ((shapeWidth - leftMargin - rightMargin));
        float innerHeight = (float) ((shapeHeight - topMargin - bottomMargin));
        float leftRatio = x / coordSizeWidth;
        float rightRatio = right / coordSizeWidth;
        float topRatio = y / coordSizeHeight;
        float bottomRatio = bottom / coordSizeHeight;
        float leftEdge = (float) ((innerWidth * leftRatio) + leftMargin);
        float rightEdge = (float) ((innerWidth * rightRatio) + leftMargin);
        float topEdge = (float) ((innerHeight * topRatio) + topMargin);
        float bottomEdge = (float) ((innerHeight * bottomRatio) + topMargin);
        float scaleX;
        // A zero-size shape uses a scale of 1 instead of dividing by zero.
        if (shapeWidth == 0f) {
            scaleX = 1.0f;
        }
        else {
            scaleX = coordSizeWidth / shapeWidth;
        }
        float scaleY;
        if (shapeHeight == 0f) {
            scaleY = 1.0f;
        }
        else {
            scaleY = coordSizeHeight / shapeHeight;
        }
        float left = leftEdge * scaleX + halfStroke;
        float rightPoint = rightEdge * scaleX + halfStroke;
        // Vertical edges move up by half the stroke, while horizontal edges move right by it.
        float top = topEdge * scaleY - halfStroke;
        float bottomPoint = bottomEdge * scaleY - halfStroke;
        System.Drawing.PointF[] pointFArray = {
            new System.Drawing.PointF(left, top),
            new System.Drawing.PointF(rightPoint, bottomPoint)
        };
        // The two corner points are mapped in place, so width and height are read from the mapped
        // points.
        fillMapper.hke(pointFArray, true);
        width = pointFArray[1].X - pointFArray[0].X;
        height = pointFArray[1].Y - pointFArray[0].Y;
        System.Drawing.SizeF sizeF = GetRotatedSize(shapeObject, width, height, rotation);
        System.Drawing.PointF location = pointFArray[0];
        // When the shape check holds, the box moves by half the difference between its sides,
        // which keeps the centre of a swapped box where it was. Example: a 40x100 box gives an
        // offset of 30, so the location moves by (-30, +30).
        if (ImageFillMapper.hke((WelriTec.Fields.Shape.ShapeBase)shapeObject)) {
            float offset = (height - width) * 0.5f;
            location = new System.Drawing.PointF(location.X - offset, location.Y + offset);
        }
        return new System.Drawing.RectangleF(location, sizeF);
    }

    /// <summary>
    /// Only Y changes. Middle adds half the spare height and Bottom adds all of it, so an area 100
    /// tall with content 60 tall moves by 20 or by 40. The other listed kinds keep the top, and any
    /// unlisted kind throws.
    /// </summary>
    private static System.Drawing.PointF GetAlignedLocation(System.Drawing.RectangleF area, 
                                                            System.Drawing.SizeF contentSize, 
                                                            Kind anchor) {
        System.Drawing.SizeF sizeF = area.Size;
        System.Drawing.PointF location = area.Location;
        // This early return also skips the anchor switch, so an unlisted anchor does not throw
        // when the content fills the area.
        if (sizeF.Height <= contentSize.Height)
            return location;
        switch (anchor)
        {
            case Kind.Middle:
                location = new System.Drawing.PointF(location.X, location.Y + (sizeF.Height - contentSize.Height) * 0.5f);
                break;
            case Kind.Bottom:
                location = new System.Drawing.PointF(location.X, location.Y + (sizeF.Height - contentSize.Height));
                break;
            case Kind.Top:
            case Kind.TopCentered:
            case Kind.MiddleCentered:
            case Kind.BottomCentered:
            case Kind.TopBaseline:
            case Kind.BottomBaseline:
            case Kind.TopCenteredBaseline:
            case Kind.BottomCenteredBaseline:
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        return location;
    }

    /// <summary>
    /// Both top-to-bottom flows give 90, BottomToTop gives -90, and every other flow gives 0.
    /// </summary>
    internal static float GetTextRotation(WelriTec.Fields.ShapeObject shapeObject) {
        switch (shapeObject.TextBox.aejd()) {
        case WelriTec.Fields.Shape.LayoutFlow.TopToBottomIdeographic:
        case WelriTec.Fields.Shape.LayoutFlow.TopToBottom:
            return 90.0f;
        case WelriTec.Fields.Shape.LayoutFlow.BottomToTop:
            return -90f;
        }
        return 0.0f;
    }

    private static System.Drawing.SizeF GetRotatedSize(WelriTec.Fields.ShapeObject shapeObject, 
                                                       float width, 
                                                       float height, 
                                                       float rotation) {
        float width2;
        float height2;
        // The sides swap when exactly one of the two holds, either a nonzero rotation or the shape
        // check; when both hold, they cancel out.
        if ((rotation != 0f) ^ ImageFillMapper.hke((WelriTec.Fields.Shape.ShapeBase)shapeObject)) {
            width2 = height;
            height2 = width;
        } else {
            width2 = width;
            height2 = height;
        }
        return new System.Drawing.SizeF(width2, height2);
    }

    /// <summary>
    /// The first call receives the rotation and the later calls receive offsets, all with
    /// MatrixOrder.Append so they apply in this order. At 90 the extra offset is the bounds height
    /// along X, at -90 it is the bounds width along Y, and the bounds location is applied last.
    /// </summary>
    private TransformMatrix CreateRotationTransform(float rotation) {
        TransformMatrix matrix = new TransformMatrix();
        matrix.__n2c624232cdd221771294dfbb(rotation, System.Drawing.Drawing2D.MatrixOrder.Append);
        if (rotation == 90.0f)
        {
            matrix.__n2c624232cdd221771294dfbb(textBounds.Height, 0.0f, System.Drawing.Drawing2D.MatrixOrder.Append);
        } else
            if (rotation == -90.0f)
        {
            matrix.__n2c624232cdd221771294dfbb(0.0f, textBounds.Width, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        matrix.__n2c624232cdd221771294dfbb(textBounds.X, textBounds.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        return matrix;
    }
}
