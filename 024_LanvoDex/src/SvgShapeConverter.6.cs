/*
 * Turns parsed nodes into drawing content and adds it to a layout element. Attributes are read
 * through node.iqt, with keys from PdfNamedAction._1. DrawAppearance lays out stored definitions
 * found in aais. AppendBorder and DrawBorder build a LineShape and style it, and AppendBorder
 * takes its outline from BuildBorderPath. DrawTextField loads image bytes, fits them into a box
 * with CreateAlignmentMatrix, and places the result. Vertical flipping goes through Span, which
 * mirrors a y value across the area height.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class SvgShapeConverter {

	#region Methods
    internal void DrawAppearance(ConfigNode node, LayoutElement2 element, SizeF size, bool flipY)
    {
        try
        {
            // The lookup key starts as a default and is replaced by the node's own attribute when
            // present; the Replace call strips one substring from it, so the attribute and the
            // aais key can differ by that text.
            string key = PdfNamedAction._1(0);
            if (node.iqt.ContainsKey(PdfNamedAction._1(1)))
            {
                key = node.iqt[PdfNamedAction._1(1)].ToString().Replace(PdfNamedAction._1(2), "");
            }
            if (this.aais.ContainsKey(key))
            {
                ConfigNode definition = (ConfigNode)this.aais[key];
                // The stored definition is laid out into the same element and size as the current
                // node, so its output sits beside whatever the node adds itself.
                this.LayoutNode(definition, element, size, false, true);
            }
            if (node.iqt.ContainsKey(PdfNamedAction._1(3)))
            {
                // The name is unescaped before the lookup, and the entry found is cast to a
                // DictionaryEntry whose Value must be a ConfigNode; its children are laid out into
                // the same element.
                string text = this.UnescapeName(node.iqt[PdfNamedAction._1(3)].ToString());
                DictionaryEntry dictionaryEntry = (DictionaryEntry)this.aais[text];
                this.LayoutChildren((ConfigNode)dictionaryEntry.Value, element, size);
            }
        }
        catch (Exception ex)
        {
        }
    }
	#endregion

	#region Methods
    /// <summary>
    /// Reads exactly eight floats in pairs: start point, first control point, second control point
    /// and end point. A shorter array throws IndexOutOfRangeException.
    /// </summary>
    private BezierSegment2 CreateQuad(float[] points)
    {
        BezierSegment2 segment = default(BezierSegment2);
        segment.StartPoint(new PointF(points[0], points[1]));
        segment.FirstControl(new PointF(points[2], points[3]));
        segment.SecondControl(new PointF(points[4], points[5]));
        segment.EndPoint(new PointF(points[6], points[7]));
        return segment;
    }

	#endregion

	#region Methods
    /// <summary>
    /// Returns an empty path unless all four position and size attributes are present. The right
    /// edge is the width plus x and the bottom is the height plus y. Example with no radii: x=10,
    /// y=20, width 30, height 40 and flipY on a 100-high area gives y=80 and bottom=40, so the
    /// sides run (10,80)→(10,40)→(40,40)→(40,80)→(10,80).
    /// </summary>
    private PdfPath2 BuildBorderPath(ConfigNode node, SizeF size, bool flipY)
    {
        PdfPath2 path = new PdfPath2();
        // irr is called on the node before any attribute is read.
        node.irr();
        if (!node.iqt.ContainsKey(PdfNamedAction._1(4)) || !node.iqt.ContainsKey(PdfNamedAction._1(5)) || !node.iqt.ContainsKey(PdfNamedAction._1(6)) || !node.iqt.ContainsKey(PdfNamedAction._1(7)))
        {
            return path;
        }
        float x = this.ResolveLength(node.iqt[PdfNamedAction._1(4)].ToString(), PdfNamedAction._1(4), node);
        float y = this.ResolveLength(node.iqt[PdfNamedAction._1(5)].ToString(), PdfNamedAction._1(5), node);
        if (node.iqt.ContainsKey(PdfNamedAction._1(8)))
        {
            this.ResolveLength(node.iqt[PdfNamedAction._1(8)].ToString(), "", node);
        }
        if (node.iqt.ContainsKey(PdfNamedAction._1(9)))
        {
            this.ResolveLength(node.iqt[PdfNamedAction._1(9)].ToString(), "", node);
        }
        float offsetX = this.ResolveLength(node.iqt[PdfNamedAction._1(4)].ToString(), PdfNamedAction._1(4), node);
        float offsetY = this.ResolveLength(node.iqt[PdfNamedAction._1(5)].ToString(), PdfNamedAction._1(5), node);
        float right = this.ResolveLength(node.iqt[PdfNamedAction._1(6)].ToString(), PdfNamedAction._1(6), node) + offsetX;
        float bottom = this.ResolveLength(node.iqt[PdfNamedAction._1(7)].ToString(), PdfNamedAction._1(7), node) + offsetY;
        // Only the vertical values are mirrored, so the two vertical edges swap order; the x
        // values stay as they are.
        if (flipY)
        {
            y = this.Span(y, size.Height);
            bottom = this.Span(bottom, size.Height);
        }
        // A single radius attribute is enough: the missing radius copies the one given, so only
        // one rx-style value gives circular corners.
        if (node.iqt.ContainsKey(PdfNamedAction._1(10)) || node.iqt.ContainsKey(PdfNamedAction._1(11)))
        {
            float radiusX = 0f;
            float radiusY = 0f;
            if (node.iqt.ContainsKey(PdfNamedAction._1(10)))
            {
                radiusX = this.ResolveLength(node.iqt[PdfNamedAction._1(10)].ToString(), PdfNamedAction._1(10), node);
            }
            if (node.iqt.ContainsKey(PdfNamedAction._1(11)))
            {
                radiusY = this.ResolveLength(node.iqt[PdfNamedAction._1(11)].ToString(), PdfNamedAction._1(11), node);
            }
            if (!node.iqt.ContainsKey(PdfNamedAction._1(10)))
            {
                radiusX = radiusY;
            }
            if (!node.iqt.ContainsKey(PdfNamedAction._1(11)))
            {
                radiusY = radiusX;
            }
            ArrayList arcs;
            // The segments run left side, bottom-left corner, bottom side, bottom-right corner,
            // right side, top-right corner, top side and top-left corner. Each corner gets an arc
            // box twice the radii in size, and a different element index (0 to 3) of the
            // ArcFactory.itg result is taken for each corner.
            path.Add3(new PointPath(new float[4]
            {
                x,
                y - radiusY,
                x,
                bottom + radiusY
            }));
            arcs = ArcFactory.itg(x, bottom, radiusX * 2f, radiusY * 2f);
            path.Add3(new BezierSegment(this.CreateQuad((float[])arcs[0])));
            path.Add3(new PointPath(new float[4]
            {
                x + radiusX,
                bottom,
                right - radiusX,
                bottom
            }));
            arcs = ArcFactory.itg(right - radiusX * 2f, bottom, radiusX * 2f, radiusY * 2f);
            path.Add3(new BezierSegment(this.CreateQuad((float[])arcs[1])));
            path.Add3(new PointPath(new float[4]
            {
                right,
                bottom + radiusY,
                right,
                y - radiusY
            }));
            arcs = ArcFactory.itg(right - radiusX * 2f, y - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            path.Add3(new BezierSegment(this.CreateQuad((float[])arcs[2])));
            path.Add3(new PointPath(new float[4]
            {
                right - radiusX,
                y,
                x + radiusX,
                y
            }));
            arcs = ArcFactory.itg(x, y - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            path.Add3(new BezierSegment(this.CreateQuad((float[])arcs[3])));
        }
        else
        {
            path.Add3(new PointPath(new float[4]
            {
                x,
                y,
                x,
                bottom
            }));
            path.Add3(new PointPath(new float[4]
            {
                x,
                bottom,
                right,
                bottom
            }));
            path.Add3(new PointPath(new float[4]
            {
                right,
                bottom,
                right,
                y
            }));
            path.Add3(new PointPath(new float[4]
            {
                right,
                y,
                x,
                y
            }));
        }
        // The path is closed before the optional shape attribute is handled, so AppendShape
        // receives a finished outline.
        path.SetClosed(true);
        if (node.iqt.ContainsKey(PdfNamedAction._1(12)))
        {
            this.AppendShape(node, path, size);
        }
        return path;
    }

	#endregion

	#region Methods
    /// <summary>
    /// Builds the outline first, wraps it in a new LineShape and styles it. The shape is added to
    /// the element before izr is applied, and izr runs only when either of two style keys exists.
    /// </summary>
    internal void AppendBorder(ConfigNode node, LayoutElement2 element, SizeF size, bool flipY)
    {
        try
        {
            PdfPath2 path = this.BuildBorderPath(node, size, flipY);
            LineShape shape = new LineShape();
            shape.Add3(path);
            this.ApplyStyle(shape, node, size, element);
            element.Add3(shape);
            if (node.iqt.ContainsKey(PdfNamedAction._1(13)) || node.iqt.ContainsKey(PdfNamedAction._1(14)))
            {
                shape.izr(this.ResolveStyle(size, node));
            }
        }
        catch (Exception ex)
        {
        }
    }

	#endregion

	#region Methods
    internal void ClearState(ConfigNode node)
    {
    }

	#endregion

	#region Methods
    /// <summary>
    /// Mirrors a value within a range. Example: Span(10, 100) gives 90, and applying it again gives
    /// 10 back.
    /// </summary>
    internal float Span(float value, float total)
    {
        return total - value;
    }

	#endregion

	#region Methods
    /// <summary>
    /// Unlike AppendBorder, the empty shape is added to the element before any geometry goes in.
    /// ApplyStyle runs last, after izr and AppendShape.
    /// </summary>
    internal void DrawBorder(ConfigNode node, LayoutElement2 element, SizeF size, bool flipY)
    {
        try
        {
            LineShape shape = new LineShape();
            element.Add3(shape);
            shape.Add3(this.ParseGeometry(node, flipY, size));
            if (node.iqt.ContainsKey(PdfNamedAction._1(15)) || node.iqt.ContainsKey(PdfNamedAction._1(16)))
            {
                shape.izr(this.ResolveStyle(size, node));
            }
            if (node.iqt.ContainsKey(PdfNamedAction._1(17)))
            {
                this.AppendShape(node, shape, size);
            }
            this.ApplyStyle(shape, node, size, element);
        }
        catch (Exception ex)
        {
        }
    }

	#endregion

	#region Methods
    /// <summary>
    /// The first matching key stretches the box on each axis separately. Otherwise one uniform
    /// ratio is used, chosen from the axis that fits tighter. The three groups of keys in each
    /// branch pick a leading, centred or trailing offset on the free axis.
    /// </summary>
    internal static TransformMatrix2 CreateAlignmentMatrix(float[] viewBox, float width, float height, string align)
    {
        TransformMatrix2 matrix = new TransformMatrix2();
        float boxRatio = viewBox[2] / viewBox[3];
        float targetRatio = width / height;
        // Float division by a zero viewBox size or a zero height gives infinity or NaN and does
        // not throw.
        if (align == PdfNamedAction._1(18))
        {
            matrix.alhg(width / viewBox[2], height / viewBox[3]);
            matrix.alhe(-viewBox[0], -viewBox[1]);
        }
        else if (boxRatio < targetRatio)
        {
            float scale = height / viewBox[3];
            matrix.alhg(scale, scale);
            if (align == PdfNamedAction._1(19) || align == PdfNamedAction._1(20) || align == PdfNamedAction._1(21))
            {
                matrix.alhe(-viewBox[0], -viewBox[1]);
            }
            else if (align == PdfNamedAction._1(22) || align == PdfNamedAction._1(23) || align == PdfNamedAction._1(24))
            {
                // The offset is half the extra width in viewBox units. Example: viewBox 0,0,50,100
                // into 200×200 gives a ratio of 2, a needed width of 200·100/200 = 100, and an
                // offset of −(50−100)/2 = 25.
                matrix.alhe(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height) / 2f, -viewBox[1]);
            }
            else
            {
                matrix.alhe(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height), -viewBox[1]);
            }
        }
        else
        {
            float scale = width / viewBox[2];
            matrix.alhg(scale, scale);
            if (align == PdfNamedAction._1(25) || align == PdfNamedAction._1(26) || align == PdfNamedAction._1(27))
            {
                matrix.alhe(-viewBox[0], -viewBox[1]);
            }
            else if (align == PdfNamedAction._1(28) || align == PdfNamedAction._1(29) || align == PdfNamedAction._1(30))
            {
                // Same idea on the vertical axis. Example: viewBox 0,0,100,50 into 200×200 gives a
                // ratio of 2, a needed height of 100, and an offset of −(50−100)/2 = 25.
                matrix.alhe(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width) / 2f);
            }
            else
            {
                matrix.alhe(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width));
            }
        }
        return matrix;
    }

	#endregion

	#region Methods
    internal void DrawTextField(ConfigNode node, LayoutElement2 element, SizeF size)
    {
        try
        {
            // A dimension whose attribute is missing stays 0, and the image bytes stay empty
            // unless the resource key is present.
            float x = 0f;
            float y = 0f;
            float width = 0f;
            float height = 0f;
            byte[] buffer = new byte[0];
            foreach (DictionaryEntry dictionaryEntry in node.iqt)
            {
                string key = dictionaryEntry.Key.ToString();
                if (key == PdfNamedAction._1(31))
                {
                    x = this.ResolveLength(node.iqt[PdfNamedAction._1(31)].ToString(), PdfNamedAction._1(31), node);
                }
                else if (key == PdfNamedAction._1(32))
                {
                    y = this.ResolveLength(node.iqt[PdfNamedAction._1(32)].ToString(), PdfNamedAction._1(32), node);
                }
                else if (key == PdfNamedAction._1(33))
                {
                    width = this.ResolveLength(node.iqt[PdfNamedAction._1(33)].ToString(), PdfNamedAction._1(33), node);
                }
                else if (key == PdfNamedAction._1(34))
                {
                    height = this.ResolveLength(node.iqt[PdfNamedAction._1(34)].ToString(), PdfNamedAction._1(34), node);
                }
                else if (key == PdfNamedAction._1(35))
                {
                    // Image bytes come from Resolver, called with a ResourceLocator2 built from
                    // the attribute text, and then from whh on the returned object.
                    buffer = this.Resolver.__n5feceb66ffc86f38d952786c(this, new ResourceLocator2(node.iqt[PdfNamedAction._1(35)].ToString())).whh();
                }
            }
            // No image element is added when the resource yields no bytes.
            if (buffer.Length > 0)
            {
                LayoutElement2 image = new LayoutElement2();
                // The image gets its own child element, whose matrix uses the area height as its
                // last value.
                image.SetParentElement(new TransformMatrix2(1f, 0f, 0f, -1f, 0f, size.Height));
                float imageWidth = 0f;
                float imageHeight = 0f;
                // The image's natural size gives the viewBox, with its origin at 0,0.
                ReadImageSize(buffer, ref imageWidth, ref imageHeight);
                SizeF imageSize = new SizeF(imageWidth, imageHeight);
                float[] bbox = new float[4];
                bbox[2] = imageWidth;
                bbox[3] = imageHeight;
                // The target box is clamped to the drawing area. Example: width 300 in a 200-wide
                // area gives 200.
                float boxWidth = Math.Min(width, size.Width);
                float boxHeight = Math.Min(height, size.Height);
                string align = PdfNamedAction._1(36);
                // This check uses Contains instead of ContainsKey. The value is cast straight to
                // string.
                if (node.iqt.Contains(PdfNamedAction._1(37)))
                {
                    align = (string)node.iqt[PdfNamedAction._1(37)];
                }
                TransformMatrix2 matrix = CreateAlignmentMatrix(bbox, boxWidth, boxHeight, align);
                RectangleF bounds = new RectangleF(0f, 0f, imageSize.Width, imageSize.Height);
                // The image rectangle is mapped through the alignment matrix and then shifted by
                // the node's x and y.
                bounds = matrix.alhe(bounds);
                image.Add3(new PaperImage(new PointF(x + bounds.X, y + bounds.Y), bounds.Size, buffer));
                element.Add3(image);
            }
        }
        catch (Exception ex)
        {
        }
    }
	#endregion
}
