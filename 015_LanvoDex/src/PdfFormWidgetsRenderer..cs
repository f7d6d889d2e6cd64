/*
 * Turns a form widget's attribute table into stroke settings and vector path figures.
 * ApplyAnnotationStyle applies one style name/value pair to a StrokeSettings object through a
 * name-to-case table built on first use, then folds matching transform segments into pars.Scale.
 * BuildKeyedEntries rewrites the widget's attributes so that only position and size entries
 * remain, each scaled by a rectangle's width or height. BuildPathGeometry and
 * BuildScaledPathGeometry read a center and radii through ResolveLengthValue and emit a circle or
 * ellipse as a figure of cubic Bézier curve elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class PdfFormWidgetsRenderer
{
    /// <summary>
    /// Static and shared by all instances; it is filled on the first call with a non-null name and
    /// maps each of its eleven names to a switch case from 0 to 10.
    /// </summary>
    private static Dictionary<string, int> strokeKeyIndex;

    /// <summary>
    /// Any exception inside is caught and ignored, so a bad value, such as a non-numeric width,
    /// returns silently and leaves pars holding whatever was set before the failure.
    /// </summary>
    private void ApplyAnnotationStyle(string str, string value, ShapePath g, PdfDictionary widget, SizeF size, StrokeSettings pars, ContentStream stream)
    {
        try
        {
            // The fill rule is reset to Winding on every call, so only case 2 can leave it as
            // Alternate.
            g.FillRule(FillMode.Winding);
            if (str != null)
            {
                if (strokeKeyIndex == null)
                {
                    strokeKeyIndex = new Dictionary<string, int>(11) { { PdfNamedAction.b(NoneValue, 16), 0 }, { PdfNamedAction.b(NoneValue, 16), 1 }, { PdfNamedAction.b(NoneValue, 16), 2 }, { PdfNamedAction.b(NoneValue, 16), 3 }, { PdfNamedAction.b(NoneValue, 16), 4 }, { PdfNamedAction.b(NoneValue, 16), 5 }, { PdfNamedAction.b(NoneValue, 16), 6 }, { PdfNamedAction.b(NoneValue, 16), 7 }, { PdfNamedAction.b(NoneValue, 16), 8 }, { PdfNamedAction.b(NoneValue, 16), 9 }, { PdfNamedAction.b(NoneValue, 16), 10 } };
                }
                int keyIndex;
                // A name not in the table changes nothing here; the transform step below still
                // runs.
                if (strokeKeyIndex.TryGetValue(str, out keyIndex))
                {
                    switch (keyIndex)
                    {
                        case 0:
                            // When value equals the compared keyword, nothing is rendered.
                            if (value != PdfNamedAction.b(NoneValue, 16))
                            {
                                RenderContentStream(g, widget, value, size, stream);
                            }
                            break;
                        case 1:
                            // The invariant culture makes "1.5" read as 1.5 in any locale; a
                            // non-numeric string throws and lands in the empty catch.
                            pars.Width = (float)Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                            break;
                        case 2:
                            if (value == PdfNamedAction.b(NoneValue, 16))
                            {
                                g.FillRule(FillMode.Winding);
                            }
                            else if (value == PdfNamedAction.b(NoneValue, 16))
                            {
                                g.FillRule(FillMode.Alternate);
                            }
                            break;
                        case 3:
                            // Case 3 is accepted as a known name but changes nothing.
                            break;
                        case 4:
                            if (value != PdfNamedAction.b(NoneValue, 16))
                            {
                                // HasColor tells whether Color is meaningful; the else branch
                                // clears the flag and leaves the old Color in place.
                                pars.HasColor = true;
                                pars.Color = Color2.FromColor(ParseColor(value));
                            }
                            else
                            {
                                pars.HasColor = false;
                            }
                            break;
                        case 5:
                            pars.DashArray = ParseFloatList(value, g, size);
                            break;
                        case 6:
                            // Truncate drops the fraction, so a resolved 4.7 becomes 4.
                            pars.MiterLimit = (float)Math.Truncate(ResolveLengthValue(value, "", widget));
                            break;
                        case 7:
                            pars.LineCap = ClassifyToken(value);
                            break;
                        case 8:
                            pars.LineJoin = ClassifyName(value);
                            break;
                        case 9:
                            // The empty second argument differs from case 10, which passes a named
                            // string to ResolveLengthValue.
                            pars.DashOffset = ResolveLengthValue(value, "", widget);
                            break;
                        case 10:
                            pars.Length = ResolveLengthValue(value, PdfNamedAction.b(NoneValue, 16), widget);
                            break;
                    }
                }
            }

            // This step runs whether or not a name was given or matched, and it needs both the
            // attribute and the substring before touching Scale.
            if (widget.Attributes.ContainsKey(PdfNamedAction.b(NoneValue, 16))
                && widget.Attributes[PdfNamedAction.b(NoneValue, 16)].ToString().Contains(PdfNamedAction.b(NoneValue, 16)))
            {
                // The returned table is read by integer position from 0 to Count - 1, each entry
                // cast to PathSegment.
                Hashtable decimal_numbers = ParseTransformList(widget.Attributes[PdfNamedAction.b(NoneValue, 16)].ToString(), size);
                float offset = 1f;
                // Segments are visited from last to first, and only those whose Name matches
                // contribute.
                for (int i = decimal_numbers.Count - 1; i >= 0; i--)
                {
                    PathSegment array = (PathSegment)decimal_numbers[i];
                    string subKey = array.Name;
                    float[] floatarray = array.Values;
                    if (subKey != PdfNamedAction.b(NoneValue, 16))
                    {
                        continue;
                    }
                    // Each contributing segment adds the smaller of its first two values, for
                    // example 0.5 for [2, 0.5].
                    float C = floatarray[0];
                    if (floatarray[1] < C)
                    {
                        C = floatarray[1];
                    }
                    // Starting at 1 and multiplying gives the product of those minima: factors 0.5
                    // and 3 give 0.5, then 1.5; with no matching segment Scale becomes 1.
                    if (offset == 1f)
                    {
                        offset = C;
                    }
                    else
                    {
                        offset *= C;
                    }
                }
                pars.Scale = offset;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// widget is passed by ref and its Attributes table is replaced, so every key outside the two
    /// lists is dropped.
    /// </summary>
    private void BuildKeyedEntries(ref PdfDictionary widget, RectangleF squareRect)
    {
        // Four position names are scaled by width, and the three below by height.
        ArrayList positionkeylineStream = new ArrayList(new string[] { PdfNamedAction.b(NoneValue, 19), PdfNamedAction.b(NoneValue, 19), PdfNamedAction.b(NoneValue, 19), PdfNamedAction.b(NoneValue, 19) });
        ArrayList sizekeylineStream = new ArrayList(new string[] { PdfNamedAction.b(NoneValue, 19), PdfNamedAction.b(NoneValue, 19), PdfNamedAction.b(NoneValue, 19) });
        Hashtable key_KCode_collections = new Hashtable();
        foreach (DictionaryEntry current in widget.Attributes)
        {
            string key = current.Key.ToString();
            if (!positionkeylineStream.Contains(key) && !sizekeylineStream.Contains(key))
            {
                continue;
            }
            // A non-numeric value throws out of this method; because the assignment to Attributes
            // comes last, the widget is then left unchanged.
            float num = (float)Convert.ToDecimal(current.Value.ToString(), CultureInfo.InvariantCulture);
            // A key in both lists is multiplied by both sides; a position value of 0.25 with a
            // width of 200 gives 50.
            if (positionkeylineStream.Contains(key))
                num *= squareRect.Width;
            if (sizekeylineStream.Contains(key))
                num *= squareRect.Height;

            key_KCode_collections.Add(key, num);
        }
        widget.Attributes = key_KCode_collections;
    }

    /// <summary>
    /// Each of the three values defaults to 0 when its attribute is absent, so an empty table
    /// yields a zero-radius circle at the origin.
    /// </summary>
    private PathFigure2 BuildPathGeometry(PdfDictionary widget, bool retainWidget, SizeF size)
    {
        float centerX = 0f;
        float centerY = 0f;
        float radius = 0f;

        foreach (DictionaryEntry current in widget.Attributes)
        {
            string key = current.Key.ToString();
            if (key == null)
            {
                continue;
            }
            if (key == PdfNamedAction.b(NoneValue, 7))
            {
                centerX = ResolveLengthValue(widget.Attributes[PdfNamedAction.b(NoneValue, 7)].ToString(), PdfNamedAction.b(NoneValue, 7), widget);
            }
            else if (key == PdfNamedAction.b(NoneValue, 7))
            {
                // Only the Y center goes through SpanBetween with the target height; X and the
                // radius are used as resolved.
                centerY = SpanBetween(ResolveLengthValue(widget.Attributes[PdfNamedAction.b(NoneValue, 7)].ToString(), PdfNamedAction.b(NoneValue, 7), widget), size.Height);
            }
            else if (key == PdfNamedAction.b(NoneValue, 7))
            {
                radius = ResolveLengthValue(widget.Attributes[PdfNamedAction.b(NoneValue, 7)].ToString(), PdfNamedAction.b(NoneValue, 7), widget);
            }
        }

        // Each list item is a float[8] read as start point, first control, second control and end
        // point.
        ArrayList curves = ArrayConverter.CircleToCurves(radius, centerX, centerY);
        PathFigure2 figure = new PathFigure2();
        for (int i = 0; i < curves.Count; i++)
        {
            float[] a = (float[])curves[i];
            // BezierCurve is a value type, so each curve is built fresh in a local before being
            // wrapped in a CurveElement.
            BezierCurve curve = default(BezierCurve);
            curve.SetStart(new PointF(a[0], a[1]));
            curve.SetFirstControl(new PointF(a[2], a[3]));
            curve.SetSecondControl(new PointF(a[4], a[5]));
            curve.SetEnd(new PointF(a[6], a[7]));
            figure.Add(new CurveElement(curve));
        }
        return figure;
    }

    private PathFigure2 BuildScaledPathGeometry(PdfDictionary widget, SizeF size)
    {
        // The widget is normalized before its attributes are read, which BuildPathGeometry does
        // not do.
        widget.Normalize();
        float centerX = 0f;
        float centerY = 0f;
        float radiusX = 0f;
        float radiusY = 0f;

        foreach (DictionaryEntry current in widget.Attributes)
        {
            string key = current.Key.ToString();
            if (key == null)
            {
                continue;
            }
            if (key == PdfNamedAction.b(NoneValue, 2))
            {
                centerX = ResolveLengthValue(widget.Attributes[PdfNamedAction.b(NoneValue, 2)].ToString(), PdfNamedAction.b(NoneValue, 2), widget);
            }
            else if (key == PdfNamedAction.b(NoneValue, 2))
            {
                radiusX = ResolveLengthValue(widget.Attributes[PdfNamedAction.b(NoneValue, 2)].ToString(), PdfNamedAction.b(NoneValue, 2), widget);
            }
            else if (key == PdfNamedAction.b(NoneValue, 2))
            {
                centerY = SpanBetween(ResolveLengthValue(widget.Attributes[PdfNamedAction.b(NoneValue, 2)].ToString(), PdfNamedAction.b(NoneValue, 2), widget), size.Height);
            }
            else if (key == PdfNamedAction.b(NoneValue, 2))
            {
                radiusY = ResolveLengthValue(widget.Attributes[PdfNamedAction.b(NoneValue, 2)].ToString(), PdfNamedAction.b(NoneValue, 2), widget);
            }
        }

        // The ellipse is passed as a bounding box: center (50, 40) with radii 20 and 10 gives left
        // 30, top 30, width 40 and height 20.
        float left = centerX - radiusX;
        float top = centerY - radiusY;
        float width = radiusX * 2f;
        float height = radiusY * 2f;
        ArrayList curves = ArrayConverter.EllipseToCurves(left, top, width, height);
        PathFigure2 figure = new PathFigure2();
        for (int i = 0; i < curves.Count; i++)
        {
            float[] a = (float[])curves[i];
            BezierCurve curve = default(BezierCurve);
            curve.SetStart(new PointF(a[0], a[1]));
            curve.SetFirstControl(new PointF(a[2], a[3]));
            curve.SetSecondControl(new PointF(a[4], a[5]));
            curve.SetEnd(new PointF(a[6], a[7]));
            figure.Add(new CurveElement(curve));
        }
        return figure;
    }
}
