/*
 * Turns annotation dictionaries into drawing elements on a ContentStream. DrawAnnotation looks up
 * entries in elementIndex by an attribute value and passes them to ProcessNode and IndexChildren.
 * RenderAppearance wraps the outline from BuildAppearance in a ShapePath and styles it. That
 * outline is made of straight segments and, when radii are given, Bezier corners built by
 * CreateQuad. RenderFormField does the same for BuildPathGeometry output, and DrawTextAnnotation
 * places an image using the fit from CalculateTransform. The four drawing methods that take a
 * ContentStream catch and drop any exception, so bad input leaves nothing, or only what was added
 * so far, on the stream.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;

partial class PdfAnnotationCreator
{
    /// <summary>
    /// Reads the attribute keyed by PdfNamedAction.b("", 5) twice. First its cleaned value selects
    /// an elementIndex entry that goes through ProcessNode, then the value passed through
    /// CleanFontName selects an entry whose Value feeds IndexChildren.
    /// </summary>
    internal void DrawAnnotation(PdfDictionary dic,
        ContentStream graphics,
        SizeF pageSize,
        bool isFlattened)
    {
        // Any exception from the lookups or casts is swallowed, so later steps are skipped and the
        // caller is not told.
        try
        {
            // Without the attribute the key stays empty, and ProcessNode runs only if elementIndex
            // holds an entry under that empty key.
            string key = "";

            if (dic.Attributes.ContainsKey(PdfNamedAction.b("", 5)))
                key = dic.Attributes[PdfNamedAction.b("", 5)].ToString().Replace(PdfNamedAction.b("", 5), "");
            if (this.elementIndex.ContainsKey(key))
            {
                PdfDictionary item = (PdfDictionary)this.elementIndex[key];
                this.ProcessNode(item, graphics, pageSize, false, true);
            }
            if (dic.Attributes.ContainsKey(PdfNamedAction.b("", 5)))
            {
                string str2 = this.CleanFontName(dic.Attributes[PdfNamedAction.b("", 5)].ToString());
                // Here the stored value must be a boxed DictionaryEntry, unlike the PdfDictionary
                // cast above; any other stored type makes this cast throw into the catch.
                DictionaryEntry entry = (DictionaryEntry)this.elementIndex[str2];
                IndexChildren((PdfDictionary)entry.Value, graphics, pageSize);
            }
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Reads the array as four x,y pairs: start, first control, second control, end. Fewer than
    /// eight elements makes the indexing throw.
    /// </summary>
    private BezierCurve CreateQuad(float[] floatColor)
    {
        BezierCurve curve = default(BezierCurve);
        curve.SetStart(new PointF(floatColor[0], floatColor[1]));
        curve.SetFirstControl(new PointF(floatColor[2], floatColor[3]));
        curve.SetSecondControl(new PointF(floatColor[4], floatColor[5]));
        curve.SetEnd(new PointF(floatColor[6], floatColor[7]));
        return curve;
    }

    /// <summary>
    /// Builds a closed outline from the primitive's attributes, with corner (x, y) and far edges
    /// right and bottom, each a resolved length plus offsetX or offsetY. Corners are square unless
    /// a radius attribute is present, and missing required attributes give an empty figure.
    /// </summary>
    private PathFigure2 BuildAppearance(PdfDictionary primitive, SizeF pageSize, bool flipY)
    {
        PathFigure2 area = new PathFigure2();
        primitive.Prepare();
        if (!primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17))
            || !primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17))
            || !primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17))
            || !primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
        {
            // The empty figure is returned unclosed and unstyled, so callers still receive a
            // non-null path.
            return area;
        }
        float x = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive);
        float y = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive);
        if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
        {
            this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), "", primitive);
        }
        if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
        {
            this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), "", primitive);
        }
        float offsetX = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive);
        float offsetY = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive);
        float right = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive) + offsetX;
        float bottom = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive) + offsetY;
        if (flipY)
        {
            // Both vertical values are measured from the opposite page edge: with page height 800,
            // y 100 becomes 700 and bottom 300 becomes 500; x and right are left unchanged.
            y = this.SpanBetween(y, pageSize.Height);
            bottom = this.SpanBetween(bottom, pageSize.Height);
        }
        if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)) || primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
        {
            float radiusX = 0f;
            float radiusY = 0f;
            if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
            {
                radiusX = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive);
            }
            if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
            {
                radiusY = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 17)].ToString(), PdfNamedAction.b("", 17), primitive);
            }
            // If the radius attribute checked here is absent, the two radii are made equal, so a
            // single radius gives circular corners.
            if (!primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
            {
                radiusX = radiusY;
            }
            if (!primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
            {
                radiusY = radiusX;
            }
            // Each straight segment stops one radius short of its corners, for example x 10, y
            // 100, bottom 20 and radiusY 5 give a first segment from (10, 95) to (10, 25).
            // EllipseToCurves runs on a box twice the radii placed at each corner. The index 0 to
            // 3 picks which returned eight-float array becomes that corner's curve.
            area.AddElement(new PointList(new float[] { x, y - radiusY, x, bottom + radiusY }));
            ArrayList list = ArrayConverter.EllipseToCurves(x, bottom, radiusX * 2f, radiusY * 2f);
            area.AddElement(new CurveElement(this.CreateQuad((float[])list[0])));
            area.AddElement(new PointList(new float[] { x + radiusX, bottom, right - radiusX, bottom }));
            list = ArrayConverter.EllipseToCurves(right - radiusX * 2f, bottom, radiusX * 2f, radiusY * 2f);
            area.AddElement(new CurveElement(this.CreateQuad((float[])list[1])));
            area.AddElement(new PointList(new float[] { right, bottom + radiusY, right, y - radiusY }));
            list = ArrayConverter.EllipseToCurves(right - radiusX * 2f, y - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            area.AddElement(new CurveElement(this.CreateQuad((float[])list[2])));
            area.AddElement(new PointList(new float[] { right - radiusX, y, x + radiusX, y }));
            list = ArrayConverter.EllipseToCurves(x, y - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            area.AddElement(new CurveElement(this.CreateQuad((float[])list[3])));
        }
        else
        {
            // Square outline traced (x,y) to (x,bottom) to (right,bottom) to (right,y) and back to
            // (x,y), each segment starting where the previous ends.
            area.AddElement(new PointList(new float[] { x, y, x, bottom }));
            area.AddElement(new PointList(new float[] { x, bottom, right, bottom }));
            area.AddElement(new PointList(new float[] { right, bottom, right, y }));
            area.AddElement(new PointList(new float[] { right, y, x, y }));
        }
        area.SetClosed(true);
        if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 17)))
        {
            this.ApplyTextStyle(primitive, area, pageSize);
        }
        return area;
    }

    /// <summary>
    /// isFlatten is passed to BuildAppearance as flipY, so flattening flips the vertical
    /// coordinates. The shape is already on the stream when BuildTextRun's transform is applied to
    /// it.
    /// </summary>
    internal void RenderAppearance(PdfDictionary primitive, ContentStream graphics, SizeF pageSize, bool isFlatten)
    {
        try
        {
            PathFigure2 area = this.BuildAppearance(primitive, pageSize, isFlatten);
            ShapePath shape = new ShapePath();
            shape.AddElement(area);
            this.ApplyGraphicsStyle(shape, primitive, pageSize, graphics);
            graphics.AddElement(shape);
            if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 5)) || primitive.Attributes.ContainsKey(PdfNamedAction.b("", 5)))
            {
                shape.Transform(this.BuildTextRun(pageSize, primitive));
            }
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Fits a viewBox (x, y, width, height) into a width by height target. One align value
    /// stretches each axis on its own; otherwise one uniform scale fits the limiting side and align
    /// places the leftover space at the start, the middle or the end. A zero viewBox[3] or height
    /// gives infinite or NaN float values rather than an exception.
    /// </summary>
    internal static TransformMatrix2 CalculateTransform(float[] viewBox, float width, float height, string align)
    {
        TransformMatrix2 matrix = new TransformMatrix2();
        float boxRatio = viewBox[2] / viewBox[3];
        float targetRatio = width / height;
        if (align == PdfNamedAction.b("", 11))
        {
            matrix.Scale(width / viewBox[2], height / viewBox[3]);
            matrix.Translate(-viewBox[0], -viewBox[1]);
        }
        else if (boxRatio < targetRatio)
        {
            // The box is relatively narrower than the target, so height decides the scale. For
            // viewBox 0,0,100,200 into 300 by 300, the ratio 0.5 is below 1, the scale is 1.5, and
            // the centring offset is -(100 - 300*200/300)/2 = 50.
            float scale = height / viewBox[3];
            matrix.Scale(scale, scale);
            if (align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11))
            {
                matrix.Translate(-viewBox[0], -viewBox[1]);
            }
            else if (align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11))
            {
                matrix.Translate(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height) / 2f, -viewBox[1]);
            }
            else
            {
                matrix.Translate(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height), -viewBox[1]);
            }
        }
        else
        {
            // The box is relatively wider or equally shaped, so width decides the scale and the
            // leftover space is distributed vertically.
            float scale = width / viewBox[2];
            matrix.Scale(scale, scale);
            if (align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11))
            {
                matrix.Translate(-viewBox[0], -viewBox[1]);
            }
            else if (align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11) || align == PdfNamedAction.b("", 11))
            {
                matrix.Translate(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width) / 2f);
            }
            else
            {
                matrix.Translate(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width));
            }
        }
        return matrix;
    }

    internal void FlushState(PdfDictionary primitive)
    {
    }

    /// <summary>
    /// Returns end - start, which flips a coordinate against a length: SpanBetween(100, 800) = 700.
    /// </summary>
    internal float SpanBetween(float start, float end)
    {
        return end - start;
    }

    /// <summary>
    /// The shape goes onto the stream before BuildPathGeometry fills it, so if that call throws, an
    /// empty shape stays on the stream. The text style is applied before the graphics style, the
    /// reverse of BuildAppearance with RenderAppearance.
    /// </summary>
    internal void RenderFormField(PdfDictionary primitive,
        ContentStream graphics,
        SizeF pageSize,
        bool isFlatten)
    {
        try
        {
            ShapePath shape = new ShapePath();
            graphics.AddElement(shape);
            shape.AddElement(this.BuildPathGeometry(primitive, isFlatten, pageSize));
            if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 3)) || primitive.Attributes.ContainsKey(PdfNamedAction.b("", 3)))
            {
                shape.Transform(this.BuildTextRun(pageSize, primitive));
            }
            if (primitive.Attributes.ContainsKey(PdfNamedAction.b("", 3)))
            {
                this.ApplyTextStyle(primitive, shape, pageSize);
            }
            this.ApplyGraphicsStyle(shape, primitive, pageSize, graphics);
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Walks every attribute once and matches its key to collect x, y, width, height and image
    /// bytes. Unmatched keys are ignored and missing numbers stay 0. The image is drawn only if
    /// bytes were loaded.
    /// </summary>
    internal void DrawTextAnnotation(PdfDictionary primitive, ContentStream graphics, SizeF pageSize)
    {
        try
        {
            float x = 0f;
            float y = 0f;
            float width = 0f;
            float height = 0f;
            byte[] data = new byte[0];
            foreach (DictionaryEntry entry in primitive.Attributes)
            {
                string key = entry.Key.ToString();
                if (key == PdfNamedAction.b("", 15))
                {
                    x = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), primitive);
                }
                else if (key == PdfNamedAction.b("", 15))
                {
                    y = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), primitive);
                }
                else if (key == PdfNamedAction.b("", 15))
                {
                    width = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), primitive);
                }
                else if (key == PdfNamedAction.b("", 15))
                {
                    height = this.ResolveLengthValue(primitive.Attributes[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), primitive);
                }
                else if (key == PdfNamedAction.b("", 15))
                {
                    // context.LoadImage fetches the image named by the attribute value, and the
                    // length of its GetData bytes decides below whether anything is drawn.
                    data = this.context.LoadImage(this, new ImageSource(primitive.Attributes[PdfNamedAction.b("", 15)].ToString())).GetData();
                }
            }
            if (data.Length > 0)
            {
                ContentStream imageStream = new ContentStream();
                // The matrix (1, 0, 0, -1, 0, H) maps y to H - y, so the image stream works in
                // coordinates flipped against the page height.
                imageStream.SetTransform(new TransformMatrix2(1f, 0f, 0f, -1f, 0f, pageSize.Height));
                float imageWidth = 0f;
                float imageHeight = 0f;
                GetImageSize(data, ref imageWidth, ref imageHeight);
                SizeF imageSize = new SizeF(imageWidth, imageHeight);
                // The viewBox starts at the origin and spans the size measured by GetImageSize, so
                // CalculateTransform fits the whole image.
                float[] viewBox = new float[4];
                viewBox[2] = imageWidth;
                viewBox[3] = imageHeight;
                // The target is capped at the page size. A missing width or height leaves its
                // target at 0, and the fitted image collapses to zero size.
                float targetWidth = Math.Min(width, pageSize.Width);
                float targetHeight = Math.Min(height, pageSize.Height);
                // A default align value is used unless the attribute supplies one, and the cast
                // requires the stored value to be a string.
                string align = PdfNamedAction.b("", 15);
                if (primitive.Attributes.Contains(PdfNamedAction.b("", 15)))
                {
                    align = (string)primitive.Attributes[PdfNamedAction.b("", 15)];
                }
                TransformMatrix2 matrix = CalculateTransform(viewBox, targetWidth, targetHeight, align);
                RectangleF bounds = new RectangleF(0f, 0f, imageSize.Width, imageSize.Height);
                // The image rectangle is passed through the fit matrix. Its offset is added to x
                // and y, and its size becomes the drawn size.
                bounds = matrix.TransformRect(bounds);
                imageStream.AddElement(new BitmapElement(new PointF(x + bounds.X, y + bounds.Y), bounds.Size, data));
                graphics.AddElement(imageStream);
            }
        }
        catch (Exception)
        { }
    }
}
