/*
 * Turns shape nodes into drawing settings and Bezier paths. ApplyShapeStyles maps one attribute
 * name and value onto a LineShape and a ShapeOptions. ScaleNumericAttributes rewrites a node's
 * numeric attributes as multiples of a bounding rectangle. ParseGeometry and BuildBoundedGeometry
 * read centre and radius attributes and build a PdfPath2 from Bezier segments. Attribute names are
 * compared with strings returned by PdfNamedAction.b, and node attributes are read from the
 * Hashtable node.iqt.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class SvgShapeConverter
{

    /// <summary>
    /// Handles one attribute per call, so callers loop over a node's attributes and pass the same
    /// shape and options each time. After the attribute branch it also scans the node's transform
    /// entry and stores a combined factor in options.ScaleY.
    /// </summary>
    private void ApplyShapeStyles(string attributeName, string attributeValue, LineShape shape, ConfigNode node, System.Drawing.SizeF viewportSize, ShapeOptions options, LayoutElement2 element)
    {
        // Any exception, such as a failed number parse or a short values array, is caught and
        // discarded, and nothing set before it is undone.
        try
        {
            // Winding is set before the name is examined, so it holds unless the fill branch below
            // picks Alternate in this same call.
            shape.izr(System.Drawing.Drawing2D.FillMode.Winding);

            if (attributeName == PdfNamedAction.b("ca", 10))
            {
                if (attributeValue != PdfNamedAction.b("S", 10))
                    this.ApplyLinkedStyle(shape, node, attributeValue, viewportSize, element);
            }
            else if (attributeName == PdfNamedAction.b("MLW", 10))
                options.aall = (float)(System.Convert.ToDecimal(attributeValue, System.Globalization.CultureInfo.InvariantCulture));
            else if (attributeName == PdfNamedAction.b("f", 10))
            {
                // A value matching neither string leaves the Winding fill set above.
                if (attributeValue == PdfNamedAction.b("S", 10))
                    shape.izr(System.Drawing.Drawing2D.FillMode.Winding);
                else if (attributeValue == PdfNamedAction.b("W", 10))
                    shape.izr(System.Drawing.Drawing2D.FillMode.Alternate);
            }
            else if (attributeName == PdfNamedAction.b("BM", 10))
            {
                // The matching value turns the colour off; any other value is parsed as a colour
                // and sets options.aale to true.
                if (attributeValue != PdfNamedAction.b("S", 10))
                {
                    options.aale = true;
                    options.aald = ArgbColor.abhg(ParseColorValue(attributeValue));
                }
                else
                    options.aale = false;
            }
            else if (attributeName == PdfNamedAction.b("LC", 10))
                options.DashArray = this.ParseFloatList(attributeValue, shape, viewportSize);
            else if (attributeName == PdfNamedAction.b("LJ", 10))
                options.aali = (float)System.Math.Truncate(this.ResolveLength(attributeValue, "", node));
            else if (attributeName == PdfNamedAction.b("RI", 10))
                options.StartIndex = ParseStartValue(attributeValue);
            else if (attributeName == PdfNamedAction.b("LW", 10))
                options.EndIndex = ParseEndValue(attributeValue);
            else if (attributeName == PdfNamedAction.b("LTT", 10))
                options.OffsetY = this.ResolveLength(attributeValue, "", node);
            else if (attributeName == PdfNamedAction.b("D", 10))
                options.OffsetX = this.ResolveLength(attributeValue, PdfNamedAction.b("S", 10), node);

            // This runs whatever attribute was handled above, so ScaleY is recomputed on every
            // call for a node that has this entry.
            if (node.iqt.ContainsKey(PdfNamedAction.b("S", 10))
                && node.iqt[PdfNamedAction.b("S", 10)].ToString().Contains(PdfNamedAction.b("NAME", 10)))
            {

                System.Collections.Hashtable transforms = this.ParseTransformEntries((node.iqt[PdfNamedAction.b("S", 10)].ToString()), viewportSize);

                float scale = 1;

                int index;

                // Reads the Hashtable by integer key from Count - 1 down to 0. A missing key
                // yields null, and the cast or the member access then throws, which the catch
                // below absorbs.
                index = transforms.Count - 1;

                while (index >= 0)

                {

                    SvgShapeConverter.PathSegmentInfo segment = (SvgShapeConverter.PathSegmentInfo)transforms[index];

                    string segmentName = segment.Text;

                    float[] values = segment.Values;

                    if (segmentName != null && segmentName == PdfNamedAction.b("S", 10))

                    {

                        // The factor is the smaller of the first two values. Entries (2, 3) and
                        // then (0.5, 4), read last to first, give 0.5 and then 0.5 × 2 = 1.
                        float factor = values[0];

                        if (values[1] < factor)

                            factor = values[1];

                        // Starting from 1, both branches give the running product of the factors.
                        if (scale != 1)

                            scale = scale * factor;

                        else

                            scale = factor;

                    }

                    index--;

                }

                options.ScaleY = scale;

            }

        }

        catch (System.Exception)

        {

        }

    }

    /// <summary>
    /// Replaces node.iqt with a new table that holds only the listed keys, so every other attribute
    /// is dropped from the node.
    /// </summary>
    private void ScaleNumericAttributes(ref ConfigNode node, System.Drawing.RectangleF bounds)
    {
        System.Collections.ArrayList widthKeys = new System.Collections.ArrayList(new string[] { PdfNamedAction.b("W", 18), PdfNamedAction.b("UP", 18), PdfNamedAction.b("H", 18), PdfNamedAction.b("RH", 18) });

        System.Collections.ArrayList heightKeys = new System.Collections.ArrayList(new string[] { PdfNamedAction.b("VAR5", 18), PdfNamedAction.b("VAR4", 18), PdfNamedAction.b("DA", 18) });


        //新哈希表
        System.Collections.Hashtable scaled = new System.Collections.Hashtable();




        foreach (System.Collections.DictionaryEntry entry in node.iqt)

        {

            // ArrayList.Contains compares strings by value, so keys match by text.
            if (!widthKeys.Contains(entry.Key.ToString()) && !heightKeys.Contains(entry.Key.ToString()))

                continue;

            float value;

            // Uses the invariant culture, so "0.25" parses the same in any locale. Text that is
            // not a number throws out of this method, and nothing here catches it.
            value = (float)System.Convert.ToDecimal(entry.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);

            // With a width of 200, the value "0.25" becomes 50. A key that is in both lists would
            // be multiplied by width and height.
            if (widthKeys.Contains(entry.Key.ToString()))

                value *= bounds.Width;

            if (heightKeys.Contains(entry.Key.ToString()))

                value *= bounds.Height;

            // Keys from the source Hashtable are unique, so Add meets no duplicates.
            scaled.Add(entry.Key.ToString(), value);

        }
        node.iqt = scaled;
    }

    /// <summary>
    /// A key that is absent leaves its value at 0, so a node with no radius attribute gives
    /// ArcFactory.ith a radius of 0.
    /// </summary>
    private PdfPath2 ParseGeometry(ConfigNode node, bool option, System.Drawing.SizeF viewportSize)
    {
        float centerX = 0;

        float centerY = 0;

        float radius = 0;

        foreach (System.Collections.DictionaryEntry entry in node.iqt)

        {

            string key = entry.Key.ToString();

            // Only the vertical centre also passes through Span with the viewport height.
            if (key == PdfNamedAction.b("RD", 0))
                centerY = this.Span(this.ResolveLength(node.iqt[PdfNamedAction.b("RD", 0)].ToString(), PdfNamedAction.b("RD", 0), node), viewportSize.Height);

            else if (key == PdfNamedAction.b("R", 0))

                radius = this.ResolveLength(node.iqt[PdfNamedAction.b("R", 0)].ToString(), PdfNamedAction.b("R", 0), node);

            else if (key == PdfNamedAction.b("W", 0))

                centerX = this.ResolveLength(node.iqt[PdfNamedAction.b("W", 0)].ToString(), PdfNamedAction.b("W", 0), node);

        }

        System.Collections.ArrayList curves;

        curves = ArcFactory.ith(radius, centerX, centerY);

        PdfPath2 path = new PdfPath2();

        for (int i = 0; i < curves.Count; i++)

        {

            // Each entry holds eight floats in order: start point, first control point, second
            // control point and end point as x, y pairs.
            float[] points = (float[])curves[i];

            BezierSegment2 bezier = new BezierSegment2();

            bezier.StartPoint(new System.Drawing.PointF(points[0], points[1]));

            bezier.FirstControl(new System.Drawing.PointF(points[2], points[3]));

            bezier.SecondControl(new System.Drawing.PointF(points[4], points[5]));

            bezier.EndPoint(new System.Drawing.PointF(points[6], points[7]));

            BezierSegment segment = new BezierSegment(bezier);

            path.Add3(segment);

        }
        return path;
    }

    private PdfPath2 BuildBoundedGeometry(ConfigNode node, System.Drawing.SizeF viewportSize)
    {
        // node.irr() runs before any attribute is read, so the loop sees the node as it is after
        // that call.
        node.irr();

        float centerX = 0;

        float centerY = 0;

        float radiusX = 0;

        float radiusY = 0;

        foreach (System.Collections.DictionaryEntry entry in node.iqt)

        {

            string key = entry.Key.ToString();

            if (key == PdfNamedAction.b("RD", 10))

                centerY = this.Span(this.ResolveLength(node.iqt[PdfNamedAction.b("RD", 10)].ToString(), PdfNamedAction.b("RD", 10), node), viewportSize.Height);

            else if (key == PdfNamedAction.b("YR", 10))

                radiusY = this.ResolveLength(node.iqt[PdfNamedAction.b("YR", 10)].ToString(), PdfNamedAction.b("YR", 10), node);

            else if (key == PdfNamedAction.b("R", 10))

                radiusX = this.ResolveLength(node.iqt[PdfNamedAction.b("R", 10)].ToString(), PdfNamedAction.b("R", 10), node);

            else if (key == PdfNamedAction.b("W", 10))

                centerX = this.ResolveLength(node.iqt[PdfNamedAction.b("W", 10)].ToString(), PdfNamedAction.b("W", 10), node);

        }

        // The centre and radii become a bounding rectangle. Centre 50 with radius 20 gives left 30
        // and width 40.
        float left = centerX - radiusX;

        float top = centerY - radiusY;

        float width = radiusX * 2;

        float height = radiusY * 2;




        System.Collections.ArrayList curves;

        // ArcFactory.itg takes the rectangle's left, top, width and height, not a centre and
        // radii.
        curves = ArcFactory.itg(left, top, width, height);




        PdfPath2 path = new PdfPath2();




        for (int i = 0; i < curves.Count; i++)

        {

            float[] points = (float[])curves[i];

            BezierSegment2 bezier = new BezierSegment2();

            bezier.StartPoint(new System.Drawing.PointF(points[0], points[1]));

            bezier.FirstControl(new System.Drawing.PointF(points[2], points[3]));

            bezier.SecondControl(new System.Drawing.PointF(points[4], points[5]));

            bezier.EndPoint(new System.Drawing.PointF(points[6], points[7]));

            BezierSegment segment = new BezierSegment(bezier);

            path.Add3(segment);

        }



        return path;

    }



}
