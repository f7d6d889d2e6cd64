/*
 * Turns style entries of SVG element nodes into drawing objects that are added to a DrawingElement
 * target, with lengths read through ConvertToPoints. Rectangles become closed paths of straight
 * edges, with Bezier corners when a radius style is present. Embedded image data is placed through
 * an alignment matrix built from the image's own size. The draw methods swallow every exception,
 * so a bad node is skipped and the rest of the drawing goes on. When flip is set, y values are
 * mirrored against the page height with Span.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AnnotationPainter
{
    internal void DrawAnnotation(SvgElementNode node, DrawingElement target, SizeF size, bool flip)
    {
        string state;
        SvgElementNode element;
        string id;
        DictionaryEntry entry;
        try
        {
            state = "";
            // The style value, after Replace, is the key looked up in ResourceTable; without the
            // style the empty key is used.
            if (node.Styles.ContainsKey(""))
            {
                state = node.Styles[""].ToString().Replace("", "");
            }
            if (ResourceTable.ContainsKey(state))
            {
                element = (SvgElementNode)ResourceTable[state];
                // A found resource is laid out into the same target and size, with the fixed flags
                // false and true.
                this.LayoutFieldTree(element, target, size, false, true);
            }
            if (node.Styles.ContainsKey(""))
            {
                id = this.NormalizeId(node.Styles[""].ToString());
                // The table entry must hold a DictionaryEntry, and its Value must be an
                // SvgElementNode; a failed cast ends the method in the catch.
                entry = (DictionaryEntry)ResourceTable[id];
                LayoutChildren((SvgElementNode)entry.Value, target, size);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Needs at least eight floats, read as four x,y pairs in order; fewer throws
    /// IndexOutOfRangeException, which the drawing callers catch.
    /// </summary>
    private BezierSegment2 MakeBezier(float[] points)
    {
        BezierSegment2 bezier = default(BezierSegment2);
        bezier.anse(new PointF(points[0], points[1]));
        bezier.ansg(new PointF(points[2], points[3]));
        bezier.ansd(new PointF(points[4], points[5]));
        bezier.ansh(new PointF(points[6], points[7]));
        return bezier;
    }

    private PathSegment3 BuildPath(SvgElementNode node, SizeF size, bool flip)
    {
        float left;
        float top;
        float offsetX;
        float offsetY;
        float right;
        float bottom;
        float radiusX;
        float radiusY;
        ArrayList arcs;
        PathSegment3 path = new PathSegment3();
        node.MergeDefaults();
        // The four required style keys are each checked; if any one is missing, an empty, unclosed
        // path is returned and nothing visible is drawn.
        if (!node.Styles.ContainsKey(""))
        {
            return path;
        }
        if (!node.Styles.ContainsKey(""))
        {
            return path;
        }
        if (!node.Styles.ContainsKey(""))
        {
            return path;
        }
        if (!node.Styles.ContainsKey(""))
        {
            return path;
        }
        left = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
        top = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
        if (node.Styles.ContainsKey(""))
        {
            this.ConvertToPoints(node.Styles[""].ToString(), "", node);
        }
        if (node.Styles.ContainsKey(""))
        {
            this.ConvertToPoints(node.Styles[""].ToString(), "", node);
        }
        offsetX = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
        offsetY = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
        // The far edges are the converted size styles plus the offsets, so for an offset of 10 and
        // a size of 50 the right edge is 60.
        right = this.ConvertToPoints(node.Styles[""].ToString(), "", node) + offsetX;
        bottom = this.ConvertToPoints(node.Styles[""].ToString(), "", node) + offsetY;
        if (flip)
        {
            // Only y values are mirrored; x values stay as given.
            top = this.Span(top, size.Height);
            bottom = this.Span(bottom, size.Height);
        }
        if (node.Styles.ContainsKey("") || node.Styles.ContainsKey(""))
        {
            radiusX = 0f;
            radiusY = 0f;
            if (node.Styles.ContainsKey(""))
            {
                radiusX = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
            }
            if (node.Styles.ContainsKey(""))
            {
                radiusY = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
            }
            // When one radius key is absent, that radius takes the other's value, so a single
            // radius gives equal corners in both directions.
            if (!node.Styles.ContainsKey(""))
            {
                radiusX = radiusY;
            }
            if (!node.Styles.ContainsKey(""))
            {
                radiusY = radiusX;
            }
            // Edges stop one radius short of each corner, and the four edges alternate with four
            // arcs from ArcGeometry.hpd. Each call gets a corner box twice the radius in size, and
            // arcs 0, 1, 2 and 3 are picked in turn so the outline runs left, bottom, right, then
            // top.
            path.hvf(new PointSequence(new float[] { left, top - radiusY, left, bottom + radiusY }));
            arcs = ArcGeometry.hpd(left, bottom, radiusX * 2f, radiusY * 2f);
            path.hvf(new BezierSegment(this.MakeBezier((float[])arcs[0])));
            path.hvf(new PointSequence(new float[] { left + radiusX, bottom, right - radiusX, bottom }));
            arcs = ArcGeometry.hpd(right - radiusX * 2f, bottom, radiusX * 2f, radiusY * 2f);
            path.hvf(new BezierSegment(this.MakeBezier((float[])arcs[1])));
            path.hvf(new PointSequence(new float[] { right, bottom + radiusY, right, top - radiusY }));
            arcs = ArcGeometry.hpd(right - radiusX * 2f, top - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            path.hvf(new BezierSegment(this.MakeBezier((float[])arcs[2])));
            path.hvf(new PointSequence(new float[] { right - radiusX, top, left + radiusX, top }));
            arcs = ArcGeometry.hpd(left, top - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            path.hvf(new BezierSegment(this.MakeBezier((float[])arcs[3])));
        }
        else
        {
            // Without radii the outline is four straight edges in the same order, each starting
            // where the last one ended.
            path.hvf(new PointSequence(new float[] { left, top, left, bottom }));
            path.hvf(new PointSequence(new float[] { left, bottom, right, bottom }));
            path.hvf(new PointSequence(new float[] { right, bottom, right, top }));
            path.hvf(new PointSequence(new float[] { right, top, left, top }));
        }
        // The transform is applied after closing, so it acts on the whole finished outline.
        path.IsClosed(true);
        if (node.Styles.ContainsKey(""))
        {
            this.ApplyTransformToElement(node, path, size);
        }
        return path;
    }

    internal void DrawPath(SvgElementNode node, DrawingElement target, SizeF size, bool flip)
    {
        PathSegment3 segment;
        GraphicsPath2 graphicsPath;
        try
        {
            // The path is styled before it is added to target, so an exception in BuildPath or
            // ApplyStyles leaves target unchanged.
            segment = BuildPath(node, size, flip);
            graphicsPath = new GraphicsPath2();
            graphicsPath.hvf(segment);
            this.ApplyStyles(graphicsPath, node, size, target);
            target.hvf(graphicsPath);
            if (node.Styles.ContainsKey("") || node.Styles.ContainsKey(""))
            {
                // Content from CreateContent is attached after the path is already in target.
                graphicsPath.hvo(this.CreateContent(size, node));
            }
        }
        catch (Exception)
        {
        }
    }

    internal void SkipAnnotation(SvgElementNode node)
    {
    }

    /// <summary>
    /// Mirrors a coordinate against a length, e.g. value 30 with total 100 gives 70; applying it
    /// twice gives the value back.
    /// </summary>
    internal float Span(float value, float total)
    {
        return total - value;
    }

    internal void DrawBorderGroup(SvgElementNode node, DrawingElement target, SizeF size, bool flip)
    {
        GraphicsPath2 graphicsPath;
        try
        {
            graphicsPath = new GraphicsPath2();
            // The group is added to target before its path data, transform and styles are set, so
            // an exception in a later step leaves it in target as far as it got.
            target.hvf(graphicsPath);
            graphicsPath.hvf(this.ConvertPathData(node, flip, size));
            if (node.Styles.ContainsKey("") || node.Styles.ContainsKey(""))
            {
                graphicsPath.hvo(this.CreateContent(size, node));
            }
            if (node.Styles.ContainsKey(""))
            {
                this.ApplyTransformToElement(node, graphicsPath, size);
            }
            this.ApplyStyles(graphicsPath, node, size, target);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// viewBox is read as origin x, origin y, width and height. An empty align passes the separate
    /// ratios width/viewBox[2] and height/viewBox[3]. Any other align passes one shared scale from
    /// the tighter side, and the align value picks the start, middle or end offset along the spare
    /// side.
    /// </summary>
    internal static TransformMatrix CreateAlignmentMatrix(float[] viewBox, float width, float height, string align)
    {
        TransformMatrix matrix = new TransformMatrix();
        float boxRatio = viewBox[2] / viewBox[3];
        float viewRatio = width / height;
        if (align == "")
        {
            matrix.agyp(width / viewBox[2], height / viewBox[3]);
            matrix.agyn(-viewBox[0], -viewBox[1]);
        }
        else if (boxRatio < viewRatio)
        {
            // The box is relatively narrower than the view, so height limits the scale. Example:
            // box 0,0,200,100 in a 400 by 100 view gives boxRatio 2, viewRatio 4 and scale 1. In
            // view units the width is 400*100/100 = 400, so the middle offset is -(200-400)/2 =
            // 100.
            float scale = height / viewBox[3];
            matrix.agyp(scale, scale);
            if (align == "" || align == "" || align == "")
            {
                matrix.agyn(-viewBox[0], -viewBox[1]);
            }
            else if (align == "" || align == "" || align == "")
            {
                matrix.agyn(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height) / 2f, -viewBox[1]);
            }
            else
            {
                matrix.agyn(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height), -viewBox[1]);
            }
        }
        else
        {
            // Also taken when the ratios are equal; there width limits the scale, and the offsets
            // are worked out the same way on the vertical axis.
            float scale = width / viewBox[2];
            matrix.agyp(scale, scale);
            if (align == "" || align == "" || align == "")
            {
                matrix.agyn(-viewBox[0], -viewBox[1]);
            }
            else if (align == "" || align == "" || align == "")
            {
                matrix.agyn(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width) / 2f);
            }
            else
            {
                matrix.agyn(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width));
            }
        }
        return matrix;
    }

    internal void RenderText(SvgElementNode node, DrawingElement target, SizeF size)
    {
        try
        {
            float x = 0f;
            float y = 0f;
            float width = 0f;
            float height = 0f;
            byte[] data = new byte[0];
            // Every style entry is checked against each key; the lengths default to 0 and the data
            // to an empty array when their keys are absent.
            foreach (DictionaryEntry entry in node.Styles)
            {
                string key = entry.Key.ToString();
                if (key == "")
                {
                    x = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    y = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    width = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    height = this.ConvertToPoints(node.Styles[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    data = context.__n5feceb66ffc86f38d952786c(this, new ObjectReference(node.Styles[""].ToString())).toj();
                }
            }
            // With no image bytes nothing is added to target.
            if (data.Length > 0)
            {
                DrawingElement group = new DrawingElement();
                // The group gets the matrix (1, 0, 0, -1, 0, size.Height) through Next before the
                // image is added to it.
                group.Next(new TransformMatrix(1f, 0f, 0f, -1f, 0f, size.Height));
                float imageWidth = 0f;
                float imageHeight = 0f;
                ReadImageSize(data, ref imageWidth, ref imageHeight);
                SizeF imageSize = new SizeF(imageWidth, imageHeight);
                // The view box starts at the origin and has the image's own size, read from its
                // bytes by ReadImageSize.
                float[] viewBox = new float[4];
                viewBox[2] = imageWidth;
                viewBox[3] = imageHeight;
                // The requested box is clamped to the page, so a width of 800 on a 600-wide page
                // aligns within 600.
                float viewWidth = Math.Min(width, size.Width);
                float viewHeight = Math.Min(height, size.Height);
                string align = "";
                if (node.Styles.Contains(""))
                {
                    align = (string)node.Styles[""];
                }
                TransformMatrix matrix = CreateAlignmentMatrix(viewBox, viewWidth, viewHeight, align);
                RectangleF bounds = new RectangleF(0f, 0f, imageSize.Width, imageSize.Height);
                // The image rectangle is mapped by the alignment matrix, then moved by the node's
                // x and y.
                bounds = matrix.agyn(bounds);
                group.hvf(new ImageElement(new PointF(x + bounds.X, y + bounds.Y), bounds.Size, data));
                target.hvf(group);
            }
        }
        catch (Exception)
        {
        }
    }
}
