/*
 * Turns the attributes of a parsed node into drawing settings and outline geometry. ApplyPathStyle
 * looks up one attribute name in a shared name-to-index table and writes the parsed value onto the
 * path or the graphics state. It then multiplies factors taken from the node's RenderTransform
 * segments into a single value. ScaleStyleToRect rewrites a node's attribute table as plain floats
 * scaled by a rectangle. The two builders read centre and size values from a node and turn the
 * cubic Bézier segments from BezierGeometry into a PathBuilder4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class PathDataParser
{
    /// <summary>
    /// Applies one style attribute to the path and the graphics state,
    /// then derives the scale from the element's transform.
    /// </summary>
    private void ApplyPathStyle(string A_0, string A_1,
        PathGeometry2 A_2, SvgNode A_3, SizeF A_4, GraphicsState2 A_5, ChartSeriesElement A_6)
    {
        // Any exception from parsing or conversion is swallowed, so settings applied before the
        // failing step stay in place and the rest are skipped.
        try
        {
            // The fill rule is reset to Winding on every call, so it only differs when case 2 sets
            // Alternate.
            A_2.FillRule(FillMode.Winding);

            string tranattri = A_0;
            if (tranattri != null)
            {
                // The lookup table is static and built on the first call, and every later call
                // reuses it; names are matched case-sensitively.
                if (SymbolTables.apre == null)
                {
                    var attrs = new Dictionary<string, int>(11);
                    attrs.Add("Width", 0);
                    attrs.Add("Height", 1);
                    attrs.Add("X", 2);
                    attrs.Add("Opacity", 3);
                    attrs.Add("Clip", 4);
                    attrs.Add("Y", 5);
                    attrs.Add("Stroke", 6);
                    attrs.Add("Fill", 7);
                    attrs.Add("RenderTransform", 8);
                    attrs.Add("StrokeThickness", 9);
                    attrs.Add("RenderTransformOrigin", 10);
                    SymbolTables.apre = attrs;
                }

                int i;
                // A name missing from the table skips the switch, but the transform step below
                // still runs.
                if (SymbolTables.apre.TryGetValue(tranattri, out i))
                {
                    switch (i)
                    {
                        case 0:
                            // The value is compared with the string returned by PdfNamedAction.b,
                            // and RenderNode runs only when they differ.
                            if (A_1 != PdfNamedAction.b("", 14))
                            {
                                RenderNode(A_2, A_3, A_1, A_4, A_6);
                            }
                            break;

                        case 1:
                            // Invariant culture means "1.5" parses with a dot under any locale;
                            // text that is not a number throws, and the outer catch ends the call.
                            A_5.ScaleFactor = (float)
                                Convert.ToDecimal(A_1, CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            if (A_1 == PdfNamedAction.b("", 14))
                            {
                                A_2.FillRule(FillMode.Winding);
                            }
                            else if (A_1 == PdfNamedAction.b("", 14))
                            {
                                A_2.FillRule(FillMode.Alternate);
                            }
                            break;

                        case 4:
                            if (A_1 != PdfNamedAction.b("", 14))
                            {
                                A_5.Enabled = true;
                                // The colour string is parsed first and then converted to
                                // ArgbColor; if parsing throws, Enabled has already been set to
                                // true.
                                A_5.Mode = ArgbColor.FromColor(ParseColor(A_1));
                            }
                            else
                            {
                                A_5.Enabled = false;
                            }
                            break;

                        case 5:
                            A_5.Dashes = ParseLengthList(A_1, A_2, A_4);
                            break;

                        case 6:
                            // Math.Truncate cuts toward zero, so 12.7 becomes 12 and -12.7 becomes
                            // -12.
                            A_5.Angle = (float)Math.Truncate(ParseLength(A_1, "", A_3));
                            break;

                        case 7:
                            A_5.StartIndex = ParseOptionCode(A_1);
                            break;

                        case 8:
                            A_5.EndIndex = ParseStyleCode(A_1);
                            break;

                        case 9:
                            A_5.OffsetY = ParseLength(A_1, "", A_3);
                            break;

                        case 10:
                            A_5.OffsetX = ParseLength(A_1, PdfNamedAction.b("", 14), A_3);
                            break;
                    }
                }
            }

            // This step runs for every attribute name, including names not in the table, and
            // depends only on the node's own RenderTransform text.
            if (A_3.Attributes.ContainsKey("RenderTransform")
                && A_3.Attributes["RenderTransform"].ToString().Contains(PdfNamedAction.b("", 14)))
            {
                // The loop below indexes the table with int keys from 0 to Count - 1; a missing
                // key gives null, and the member access then throws into the catch.
                Hashtable trans = ParseSegmentTable(A_3.Attributes["RenderTransform"].ToString(), A_4);
                float scale = 1;
                // Segments are visited last to first; each matching one contributes the smaller of
                // its first two values. Because scale starts at 1, the first-match branch gives
                // the same result as multiplying. For example, (4, 0.5) then (2, 3) gives 0.5 and
                // then 0.5 × 2 = 1.
                for (int k = trans.Count - 1; k >= 0; k--)
                {
                    CommandSegment curtrans = (CommandSegment)trans[k];
                    string name = curtrans.Command;
                    float[] attrivalue = curtrans.Values;

                    if (name != null && name == PdfNamedAction.b("", 14))
                    {
                        float h = attrivalue[0];
                        if (attrivalue[1] < h)
                            h = attrivalue[1];

                        if (scale == 1)
                            scale = h;
                        else scale *= h;
                    }
                }

                // When no segment matches, Opacity receives 1.
                A_5.Opacity = scale;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Scales the listed length attributes of the node to the rectangle and keeps only those.
    /// </summary>
    private void ScaleStyleToRect(ref SvgNode A_0, RectangleF A_1)
    {
        // Only keys found in these lists survive; every other attribute is dropped from the node.
        string[] FloatAttrs = { "Opacity", "StrokeThickness", "", "" };
        string[] XYAttrs = { "X", "Y", "" };
        var FloatAttrList = new ArrayList(FloatAttrs);
        var XYAttrList = new ArrayList(XYAttrs);
        Hashtable newModuleAttrs = new Hashtable();

        // There is no try here, so a non-numeric value in a listed key throws out of this method.
        foreach (DictionaryEntry d in A_0.Attributes)
        {
            string key = d.Key.ToString();
            if (FloatAttrList.Contains(key) || XYAttrList.Contains(key))
            {
                float num0 = (float)
                    Convert.ToDecimal(d.Value.ToString(), CultureInfo.InvariantCulture);
                // Keys in the first list scale by width and keys in the second by height: Opacity
                // "0.5" with width 200 gives 100, and X "0.25" with height 80 gives 20.
                if (FloatAttrList.Contains(key))
                    num0 *= A_1.Width;
                if (XYAttrList.Contains(key))
                    num0 *= A_1.Height;
                newModuleAttrs.Add(key, num0);
            }
        }

        // The table is replaced through ref, so the caller's node now holds float values instead
        // of the original strings.
        A_0.Attributes = newModuleAttrs;
    }

    /// <summary>
    /// Collects centre and radius values, passing the vertical one through GetSpan with the target
    /// height, and expands them into circle segments; values that are never found stay 0.
    /// </summary>
    private PathBuilder4 BuildSegmentPath(SvgNode A_0, bool A_1, SizeF A_2)
    {
        float x = 0, y = 0, radius = 0;
        foreach (DictionaryEntry d in A_0.Attributes)
        {
            var curAtt = d.Key.ToString();
            if (curAtt == PdfNamedAction.b("", 11))
            {
                x = ParseLength(A_0.Attributes[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
            }
            else if (curAtt == PdfNamedAction.b("", 11))
            {
                y = GetSpan(ParseLength(A_0.Attributes[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0), A_2.Height);
            }
            else if (curAtt == PdfNamedAction.b("", 11))
            {
                radius = ParseLength(A_0.Attributes[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
            }
        }

        ArrayList parameters = BezierGeometry.CircleBezierSegments(radius, x, y);
        PathBuilder4 dataElements = new PathBuilder4();
        for (int k = 0; k < parameters.Count; k++)
        {
            // Each entry holds eight floats in order: start, first control, second control and end
            // point.
            float[] lineParams = (float[])parameters[k];
            var p = new CubicBezier3();
            p.Start = new PointF(lineParams[0], lineParams[1]);
            p.Control1 = new PointF(lineParams[2], lineParams[3]);
            p.Control2 = new PointF(lineParams[4], lineParams[5]);
            p.End = new PointF(lineParams[6], lineParams[7]);
            var line = new QuadrilateralShape(p);
            // Segments are appended in the order BezierGeometry returned them, which keeps the
            // outline continuous.
            dataElements.hvi(line);
        }

        return dataElements;
    }

    private PathBuilder4 BuildRectPath(SvgNode A_0, System.Drawing.SizeF A_1)
    {
        string[] attNames = { "Fill", "Stroke", "Clip", "Data" };
        // Attributes are loaded before the loop so the table is filled before it is read.
        A_0.LoadAttributes();
        float x = 0, y = 0, width = 0, height = 0;
        foreach (DictionaryEntry d in A_0.Attributes)
        {
            var curAtt = d.Key.ToString();
            if ((curAtt == attNames[1]))
            { x = ParseLength(A_0.Attributes[attNames[1]].ToString(), attNames[1], A_0); }
            else if ((curAtt == attNames[3]))
            { width = ParseLength(A_0.Attributes[attNames[3]].ToString(), attNames[3], A_0); }
            else if ((curAtt == attNames[2]))
            { y = GetSpan(ParseLength(A_0.Attributes[attNames[2]].ToString(), attNames[2], A_0), A_1.Height); }
            else if ((curAtt == attNames[0]))
            { height = ParseLength(A_0.Attributes[attNames[0]].ToString(), attNames[0], A_0); }
        }

        // Width and height act as radii around the centre (x, y): x=10, y=20, w=5, h=3 gives the
        // box (5, 17, 10, 6).
        ArrayList parameters = BezierGeometry.EllipseBezierSegments(x - width, y - height, width * 2f, height * 2f);
        PathBuilder4 dataElements = new PathBuilder4();
        int k = 0; for (; k < parameters.Count; k++)
        {
            float[] lineParams = (float[])parameters[k];
            var p = new CubicBezier3();
            p.Start = new PointF(lineParams[0], lineParams[1]);
            p.Control1 = new PointF(lineParams[2], lineParams[3]);
            p.Control2 = new PointF(lineParams[4], lineParams[5]);
            p.End = new PointF(lineParams[6], lineParams[7]);
            var line = new QuadrilateralShape(p);
            dataElements.hvi(line);
        }

        return dataElements;
    }
}
