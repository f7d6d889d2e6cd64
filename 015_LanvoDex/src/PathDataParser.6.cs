/*
 * Turns parsed nodes into drawing objects added to a target series: rectangular borders, with
 * optional rounded corners made from ellipse Bézier segments, path annotations, embedded bitmap
 * images, and redirects through lookupTable. Each Render method catches and discards any
 * exception, so a malformed node yields missing output rather than stopping the caller.
 * BuildBorderPath feeds RenderTarget, and ToQuad turns the eight-float arrays from BezierGeometry
 * into CubicBezier3 values. CreateTransform fits an image's pixel box into the requested area
 * before RenderImages places it, and GetSpan mirrors y values against the page height when
 * flipping is requested.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class PathDataParser
{
    /// <summary>
    /// Takes two independent steps from the "AS" value. First it strips slashes and, if lookupTable
    /// has that name, arranges the stored node. Then it normalizes the raw value and arranges the
    /// children of the DictionaryEntry stored under that key. The first lookup casts to SvgNode and
    /// the second unboxes a DictionaryEntry. If the second key is absent or holds another type, the
    /// cast fails and the catch discards the error.
    /// </summary>
    internal void RenderAction(SvgNode node, ChartSeriesElement target, SizeF size, bool flag)
    {
        try
        {
            string text = "";
            if (node.Attributes.ContainsKey("AS"))
            {
                text = node.Attributes["AS"].ToString().Replace("/", "");
            }
            if (lookupTable.ContainsKey(text))
            {
                SvgNode entryNode = (SvgNode)lookupTable[text];
                this.ArrangeNode(entryNode, target, size, false, true);
            }
            if (node.Attributes.ContainsKey("AS"))
            {
                string key = this.NormalizeDestination(node.Attributes["AS"].ToString());
                DictionaryEntry dictionaryEntry = (DictionaryEntry)lookupTable[key];
                this.ArrangeChildren((SvgNode)dictionaryEntry.Value, target, size);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reads the first eight floats as four x,y pairs in the order start, first control, second
    /// control, end; a shorter array throws. For example, {0,0,1,2,3,2,4,0} gives Start (0,0),
    /// Control1 (1,2), Control2 (3,2) and End (4,0).
    /// </summary>
    private CubicBezier3 ToQuad(float[] values)
    {
        return new CubicBezier3
        {
            Start = new PointF(values[0], values[1]),
            Control1 = new PointF(values[2], values[3]),
            Control2 = new PointF(values[4], values[5]),
            End = new PointF(values[6], values[7])
        };
    }

    /// <summary>
    /// Returns an empty builder when the required attributes are absent. Otherwise it reads the two
    /// corners, adds the four sides in order and marks the outline closed.
    /// </summary>
    private PathBuilder4 BuildBorderPath(SvgNode node, SizeF size, bool flipY)
    {
        PathBuilder4 result = new PathBuilder4();
        node.LoadAttributes();
        if (!node.Attributes.ContainsKey("") || !node.Attributes.ContainsKey("") || !node.Attributes.ContainsKey("") || !node.Attributes.ContainsKey(""))
        {
            return result;
        }
        float x1 = this.ParseLength(node.Attributes[""].ToString(), "", node);
        float y1 = this.ParseLength(node.Attributes[""].ToString(), "", node);
        if (node.Attributes.ContainsKey("Rect"))
        {
            this.ParseLength(node.Attributes["Rect"].ToString(), "", node);
        }
        if (node.Attributes.ContainsKey("W"))
        {
            this.ParseLength(node.Attributes["W"].ToString(), "", node);
        }
        float offsetX = this.ParseLength(node.Attributes["C"].ToString(), "", node);
        float offsetY = this.ParseLength(node.Attributes["C"].ToString(), "", node);
        // The far corner is a parsed length plus an offset, so a parsed 30 with offsetX 10 puts x2
        // at 40.
        float x2 = this.ParseLength(node.Attributes["C"].ToString(), "", node) + offsetX;
        float y2 = this.ParseLength(node.Attributes["C"].ToString(), "", node) + offsetY;
        if (flipY)
        {
            // GetSpan returns end minus start, so each y becomes size.Height - y: on an 800-high
            // page, y1 100 becomes 700.
            y1 = this.GetSpan(y1, size.Height);
            y2 = this.GetSpan(y2, size.Height);
        }
        if (node.Attributes.ContainsKey("") || node.Attributes.ContainsKey(""))
        {
            float radiusX = 0f;
            float radiusY = 0f;
            if (node.Attributes.ContainsKey(""))
            {
                radiusX = this.ParseLength(node.Attributes[""].ToString(), "", node);
            }
            if (node.Attributes.ContainsKey(""))
            {
                radiusY = this.ParseLength(node.Attributes[""].ToString(), "", node);
            }
            if (!node.Attributes.ContainsKey(""))
            {
                radiusX = radiusY;
            }
            if (!node.Attributes.ContainsKey(""))
            {
                radiusY = radiusX;
            }
            // The rounded outline alternates edge and corner arc. Each edge is shortened by the
            // radius at both ends so the arcs meet it: with x1 0, x2 100 and radiusX 10, the
            // second edge runs from x 10 to 90.
            result.hvi(new PointListElement(new float[]
            {
                x1,
                y1 - radiusY,
                x1,
                y2 + radiusY
            }));
            // Each call passes a box whose sizes are twice the radii and which sits at the current
            // corner. Only one segment is kept from each call, index 0 through 3 in turn, and it
            // is cast to float[] for ToQuad.
            ArrayList list = BezierGeometry.EllipseBezierSegments(x1, y2, radiusX * 2f, radiusY * 2f);
            result.hvi(new QuadrilateralShape(this.ToQuad((float[])list[0])));
            result.hvi(new PointListElement(new float[]
            {
                x1 + radiusX,
                y2,
                x2 - radiusX,
                y2
            }));
            list = BezierGeometry.EllipseBezierSegments(x2 - radiusX * 2f, y2, radiusX * 2f, radiusY * 2f);
            result.hvi(new QuadrilateralShape(this.ToQuad((float[])list[1])));
            result.hvi(new PointListElement(new float[]
            {
                x2,
                y2 + radiusY,
                x2,
                y1 - radiusY
            }));
            list = BezierGeometry.EllipseBezierSegments(x2 - radiusX * 2f, y1 - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            result.hvi(new QuadrilateralShape(this.ToQuad((float[])list[2])));
            result.hvi(new PointListElement(new float[]
            {
                x2 - radiusX,
                y1,
                x1 + radiusX,
                y1
            }));
            list = BezierGeometry.EllipseBezierSegments(x1, y1 - radiusY * 2f, radiusX * 2f, radiusY * 2f);
            result.hvi(new QuadrilateralShape(this.ToQuad((float[])list[3])));
        }
        else
        {
            // For square corners there are four straight edges given as start and end pairs:
            // (x1,y1) to (x1,y2) to (x2,y2) to (x2,y1) and back to (x1,y1).
            result.hvi(new PointListElement(new float[]
            {
                x1,
                y1,
                x1,
                y2
            }));
            result.hvi(new PointListElement(new float[]
            {
                x1,
                y2,
                x2,
                y2
            }));
            result.hvi(new PointListElement(new float[]
            {
                x2,
                y2,
                x2,
                y1
            }));
            result.hvi(new PointListElement(new float[]
            {
                x2,
                y1,
                x1,
                y1
            }));
        }
        // Marks the path closed so the last edge joins back to the first.
        result.IsClosed(true);
        if (node.Attributes.ContainsKey(""))
        {
            this.ApplyPathToTarget(node, result, size);
        }
        return result;
    }

    /// <summary>
    /// The geometry is added to target before the optional style is set. If BuildStyleNode throws,
    /// the geometry stays in target without that style. A failure inside BuildBorderPath adds
    /// nothing.
    /// </summary>
    internal void RenderTarget(SvgNode node, ChartSeriesElement target, SizeF size, bool flipY)
    {
        try
        {
            PathBuilder4 path = this.BuildBorderPath(node, size, flipY);
            PathGeometry2 geometry = new PathGeometry2();
            geometry.hvi(path);
            this.ApplyBorderStyle(geometry, node, size, target);
            target.hvi(geometry);
            if (node.Attributes.ContainsKey("BBox") || node.Attributes.ContainsKey("AS"))
            {
                geometry.Style(this.BuildStyleNode(size, node));
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Has an empty body; calling it changes nothing.
    /// </summary>
    internal void ClearState(SvgNode node)
    {
    }

    /// <summary>
    /// Returns end minus start. For example, GetSpan(100, 800) is 700, which BuildBorderPath uses
    /// to mirror y.
    /// </summary>
    internal float GetSpan(float start, float end)
    {
        return end - start;
    }

    /// <summary>
    /// The empty geometry goes into target first and is filled afterward. A later exception
    /// therefore leaves a partial geometry in place. The steps run in this order: segment path
    /// built with flag, optional style, matrix transform, then border style.
    /// </summary>
    internal void RenderAnnotation(SvgNode node, ChartSeriesElement target, SizeF size, bool flag)
    {
        try
        {
            PathGeometry2 geometry = new PathGeometry2();
            target.hvi(geometry);
            geometry.hvi(this.BuildSegmentPath(node, flag, size));
            if (node.Attributes.ContainsKey("BBox") || node.Attributes.ContainsKey(""))
            {
                geometry.Style(this.BuildStyleNode(size, node));
            }
            if (node.Attributes.ContainsKey("Matrix"))
            {
                this.ApplyPathToTarget(node, geometry, size);
            }
            this.ApplyBorderStyle(geometry, node, size, target);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// box holds x, y, width and height of the source. "QuadPoints" scales each axis on its own.
    /// Any other align uses one uniform factor, taken from height when the box is relatively
    /// narrower than the target and from width otherwise. Zero sizes produce infinite or NaN ratios
    /// rather than an exception, since this is float division.
    /// </summary>
    internal static TransformMatrix CreateTransform(float[] box, float width, float height, string align)
    {
        TransformMatrix matrix = new TransformMatrix();
        float boxRatio = box[2] / box[3];
        float targetRatio = width / height;
        if (align == "QuadPoints")
        {
            matrix.ahbg(width / box[2], height / box[3]);
            matrix.ahbe(-box[0], -box[1]);
        }
        else if (boxRatio < targetRatio)
        {
            float f = height / box[3];
            matrix.ahbg(f, f);
            switch (align)
            {
                case "N":
                case "NE":
                case "E":
                    matrix.ahbe(-box[0], -box[1]);
                    break;
                case "SE":
                case "S":
                case "SW":
                    // The uniform scale leaves spare box width, and these cases shift by half of
                    // it while the default shifts by all of it. Box (0,0,100,200) into 200 by 200
                    // gives f 1 and width*box[3]/height 200, so x shifts by 50 here and by 100 in
                    // the default case.
                    matrix.ahbe(-box[0] - (box[2] - width * box[3] / height) / 2f, -box[1]);
                    break;
                default:
                    matrix.ahbe(-box[0] - (box[2] - width * box[3] / height), -box[1]);
                    break;
            }
        }
        else
        {
            float f = width / box[2];
            matrix.ahbg(f, f);
            switch (align)
            {
                case "Left":
                case "Centered":
                case "Right":
                    matrix.ahbe(-box[0], -box[1]);
                    break;
                case "FullJustified":
                case "BottomLeft":
                case "BottomRight":
                    // Same idea for spare height. Box (0,0,200,100) into 100 by 100 gives f 0.5,
                    // and y shifts by 50 here or by 100 in the default case.
                    matrix.ahbe(-box[0], -box[1] - (box[3] - height * box[2] / width) / 2f);
                    break;
                default:
                    matrix.ahbe(-box[0], -box[1] - (box[3] - height * box[2] / width));
                    break;
            }
        }
        return matrix;
    }

    internal void RenderImages(SvgNode node, ChartSeriesElement target, SizeF size)
    {
        try
        {
            float x = 0f;
            float y = 0f;
            float width = 0f;
            float height = 0f;
            byte[] array = new byte[0];
            // Lengths and bytes are set only for keys present on the node, so absent ones keep 0
            // or an empty array. Image bytes come from invoking context with a StatusEventArgs
            // built from the attribute text and calling tte on its result.
            foreach (DictionaryEntry dictionaryEntry in node.Attributes)
            {
                switch (dictionaryEntry.Key.ToString())
                {
                    case "D":
                        x = this.ParseLength(node.Attributes["Contents"].ToString(), "", node);
                        break;
                    case "Contents":
                        y = this.ParseLength(node.Attributes["Contents"].ToString(), "", node);
                        break;
                    case "T":
                        width = this.ParseLength(node.Attributes["Contents"].ToString(), "", node);
                        break;
                    case "F":
                        height = this.ParseLength(node.Attributes["Contents"].ToString(), "", node);
                        break;
                    case "Rect":
                        array = this.context(this, new StatusEventArgs(node.Attributes["Contents"].ToString())).tte();
                        break;
                }
            }
            // Nothing is added unless image bytes were obtained.
            if (array.Length > 0)
            {
                ChartSeriesElement series = new ChartSeriesElement();
                // The matrix (1, 0, 0, -1, 0, size.Height) negates y and shifts it by the page
                // height, so the image series uses the flipped axis.
                series.Data(new TransformMatrix(1f, 0f, 0f, -1f, 0f, size.Height));
                float num5 = 0f;
                float num6 = 0f;
                PathDataParser.GetImageSize(array, ref num5, ref num6);
                SizeF imageSize = new SizeF(num5, num6);
                float[] array2 = new float[4];
                array2[2] = num5;
                array2[3] = num6;
                float[] array3 = array2;
                // The target area is clamped to the page. A missing width and height give 0 by 0,
                // a NaN target ratio and the width branch with factor 0, so the image collapses to
                // zero size.
                num5 = Math.Min(width, size.Width);
                num6 = Math.Min(height, size.Height);
                string align = "";
                if (node.Attributes.Contains("Contents"))
                {
                    align = (string)node.Attributes["Contents"];
                }
                TransformMatrix transform = PathDataParser.CreateTransform(array3, num5, num6, align);
                RectangleF rectangleF = new RectangleF(0f, 0f, imageSize.Width, imageSize.Height);
                // The source rectangle is mapped through the fit transform, and its offset is
                // added to x and y to place the image.
                rectangleF = transform.ahbe(rectangleF);
                series.hvi(new EmbeddedImage(new PointF(x + rectangleF.X, y + rectangleF.Y), rectangleF.Size, array));
                target.hvi(series);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Decodes the bytes with System.Drawing.Bitmap to read pixel dimensions, and the using block
    /// disposes the bitmap. Undecodable data throws, and RenderImages catches it, so nothing is
    /// drawn.
    /// </summary>
    private static void GetImageSize(byte[] data, ref float width, ref float height)
    {
        using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
        {
            width = (float)bitmap.Width;
            height = (float)bitmap.Height;
        }
    }
}
