/*
 * Turns annotation dictionaries into drawing and measuring calls on a shared renderer. ProcessNode
 * records each node under its subject in elementIndex, drops nodes that HasSplitValues rejects,
 * then routes the rest to a type-specific handler by TypeName. IndexChildren first registers every
 * child by its NM entry in fontCache, then lets LinkChildren resolve IRT and Popup references and
 * draw those targets in order through elementCount. SampleCurve, ExpandToInclude and MeasureBounds
 * are geometry helpers for sampling Bezier segments and sizing shapes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AnnotationRenderer
{
    /// <summary>
    /// A_0 must hold at least eight floats (four control points as x,y pairs), and A_1 is the
    /// number of samples; A_1 of zero returns an empty array.
    /// </summary>
    internal static PointF[] SampleCurve(float[] A_0, int A_1)
    {
        PointF[] points = new PointF[A_1];
        for (int i = 0; i < A_1; i++)
        {
            // Spreads t evenly from 0 to 1 inclusive, e.g. A_1 = 5 gives 0, 0.25, 0.5, 0.75, 1;
            // with A_1 = 1 the float division is 0/0, so t is NaN.
            float t = ((float)i) / ((float)(A_1 - 1));
            points[i] = ArrayConverter.EvaluateBezier(new PointF(A_0[0], A_0[1]), new PointF(A_0[2], A_0[3]), new PointF(A_0[4], A_0[5]), new PointF(A_0[6], A_0[7]), t);
        }
        return points;
    }

    /// <summary>
    /// Grows the rectangle just enough to cover the point; RectangleF is a struct, so the caller
    /// gets back a modified copy.
    /// </summary>
    private RectangleF ExpandToInclude(PointF A_0, RectangleF A_1)
    {
        float num2;
        float num;
        // Moving the left edge out also widens the rectangle so the right edge stays put, e.g.
        // X=10, W=5 and point X=4 gives X=4, W=11; the later right-side check then sees a zero
        // distance and does nothing.
        if (A_0.X < A_1.X)
        {
            num2 = A_1.X - A_0.X;
            A_1.X -= num2;
            A_1.Width += num2;
        }
        if (A_0.Y < A_1.Y)
        {
            num = A_1.Y - A_0.Y;
            A_1.Y -= num;
            A_1.Height += num;
        }
        if (A_0.X > A_1.X)
        {
            num2 = A_0.X - A_1.X;
            // Only widens, never shrinks: X=10, W=5 and point X=20 give a distance of 10, so W
            // becomes 10 and the right edge reaches 20.
            if (num2 > A_1.Width)
            {
                A_1.Width = num2;
            }
        }
        if (A_0.Y > A_1.Y)
        {
            num = A_0.Y - A_1.Y;
            if (num > A_1.Height)
            {
                A_1.Height = num;
            }
        }
        return A_1;
    }

    private static RectangleF GetBounds(ContentElement A_0)
    {
        BoundsCalculator calculator = new BoundsCalculator();
        return calculator.CalculateBounds(A_0);
    }

    private RectangleF MeasureBounds(PdfDictionary A_0, SizeF A_1)
    {
        // Only Size is set below, so the result always sits at the origin, and a type name not
        // listed returns an all-zero rectangle.
        RectangleF empty = new RectangleF();

        switch (A_0.TypeName)
        {
            case "ArrowClosed":
                {
                    ShapePath path = ParsePath(A_0, A_1, false);
                    RectangleF bounds = GetBounds(path);
                    empty.Size = bounds.Size;
                    break;
                }
            case "Circle":
                {
                    ShapePath path1 = BuildScaledPathGeometry(A_0, A_1);
                    // The built geometry is wrapped in a fresh ShapePath via ApplyToChildren
                    // before measuring, as in the ReverseHTriangle case.
                    ShapePath shapePath = new ShapePath();
                    shapePath.ApplyToChildren(path1);
                    RectangleF bounds1 = GetBounds(shapePath);
                    empty.Size = bounds1.Size;
                    break;
                }
            case "Diamond":
                {
                    ShapePath path2 = BuildPathContent(A_0, A_1, true);
                    RectangleF rectangleF = GetBounds(path2);
                    empty.Size = rectangleF.Size;
                    break;
                }
            case "HTriangle":
                {
                    PathFigure2 figure = BuildAppearance(A_0, A_1, true);
                    RectangleF bounds4 = GetBounds(figure);
                    empty.Size = bounds4.Size;
                    break;
                }
            case "OpenArrow":
                {
                    ShapePath path3 = BuildPathContent(A_0, A_1, true);
                    RectangleF bounds2 = GetBounds(path3);
                    empty.Size = bounds2.Size;
                    break;
                }
            case "ReverseHTriangle":
                {
                    ShapePath path4 = new ShapePath();
                    path4.ApplyToChildren(BuildPathGeometry(A_0, true, A_1));
                    RectangleF bounds3 = GetBounds(path4);
                    empty.Size = bounds3.Size;
                    break;
                }
        }
        return empty;
    }

    /// <summary>
    /// Returns false only when some QuadPoint entry has the key SL without one of the accepted
    /// markers in its qualifier; with no QuadPoint at all the node passes.
    /// </summary>
    private bool HasSplitValues(PdfDictionary A_0)
    {
        if (!A_0.Entries.ContainsKey("QuadPoint"))
        {
            return true;
        }
        // Entries are comma-separated and each is "key|qualifier", e.g. "SL|_tc_1" is accepted,
        // while a bare "SL" gets an empty qualifier and rejects the node.
        string[] strArray = A_0.Entries["QuadPoint"].ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string text2 in strArray)
        {
            string[] strArray2 = text2.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            string str2 = strArray2[0].Trim();
            string str3 = "";
            if (strArray2.Length > 1)
            {
                str3 = strArray2[1].Trim();
            }
            if (str2 == "SL")
            {
                if (str3.Contains("_tc_") || str3.Contains("_tl") || str3.Contains("_el"))
                {
                    continue;
                }
                return false;
            }
        }
        return true;
    }

    private void ProcessNode(PdfDictionary A_0, ContentStream A_1, SizeF A_2, bool A_3, bool A_4)
    {
        try
        {
            // Registration by subject happens before the filter, so rejected nodes are still
            // indexed; on a duplicate subject the first node registered is kept.
            if (A_0.Entries.ContainsKey("Subj"))
            {
                string str = A_0.Entries["Subj"].ToString().Replace("/", "");
                if (!elementIndex.ContainsKey(str))
                {
                    elementIndex.Add(str, A_0);
                }
            }
            if (!HasSplitValues(A_0))
            {
                return;
            }
            // A_3 reaches only the Circle handler and A_4 only the FreeText handler, but both are
            // passed down unchanged when recursing through Redact items.
            switch (A_0.TypeName)
            {
                case "Line":
                    FlushState(A_0);
                    break;
                case "Circle":
                    RenderFormField(A_0, A_1, A_2, A_3);
                    break;
                case "Square":
                    AddPageContent(A_0, A_1, A_2);
                    break;
                case "Polygon":
                    DrawTextAnnotation(A_0, A_1, A_2);
                    break;
                case "PolygonCloud":
                    WriteCurveAnnotations(A_0, A_1, A_2);
                    break;
                case "Polyline":
                    ReadNamedValue(A_0);
                    break;
                case "PolyLineDimension":
                    ApplyFieldLayout(A_0, A_1, A_2, true);
                    break;
                case "PolygonDimension":
                    AddScaledPageContent(A_0, A_1, A_2, true);
                    break;
                case "Distance":
                    AddScaledPageContent(A_0, A_1, A_2, false);
                    break;
                case "FreeText":
                    {
                        Hashtable styles = A_0.Styles;
                        if (styles.ContainsKey("") && styles[""] == (object)"")
                        {
                            styles.Remove("");
                            styles.Add("", "");
                        }
                        RenderAppearance(A_0, A_1, A_2, A_4);
                        break;
                    }
                case "FreeTextCallout":
                    // The handler depends on the parent's type; a parent type matching neither
                    // check draws nothing.
                    if (A_0.Parent.TypeName == "Stamp" || A_0.Parent.TypeName == "HighlightAnnotation")
                    {
                        RenderContent(A_0, A_1, A_2);
                    }
                    if (A_0.Parent.TypeName == "")
                    {
                        RenderAnnotations(A_0, A_1, A_2);
                    }
                    break;
                case "FreeTextTypeWriter":
                    // The running height is reset so that measurement for each typewriter node
                    // starts from zero.
                    accumulatedHeight = 0f;
                    ComputeMetrics(A_0, A_2);
                    break;
                case "TypeWriter":
                    RenderSummary(A_0, A_1, A_2);
                    break;
                case "Stamp":
                    DrawAnnotation(A_0, A_1, A_2, true);
                    break;
                case "Redact":
                    // Each child call has its own try/catch, so a failing child does not stop its
                    // siblings; only a failed cast here ends the loop.
                    foreach (DictionaryEntry entry in A_0.Items)
                    {
                        ProcessNode((PdfDictionary)entry.Value, A_1, A_2, A_3, A_4);
                    }
                    break;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Copies only keys present in A_0 and missing from A_1, so values the target already has are
    /// never overwritten.
    /// </summary>
    private void CopyKeys(PdfDictionary A_0, PdfDictionary A_1, string[] A_2)
    {
        foreach (string str in A_2)
        {
            if (A_0.Entries.ContainsKey(str) && !A_1.Entries.ContainsKey(str))
            {
                A_1.Entries.Add(str, A_0.Entries[str]);
            }
        }
    }

    /// <summary>
    /// Two passes are needed so that every child is in fontCache before any Stamp resolves
    /// references to siblings that appear later in the list.
    /// </summary>
    private void IndexChildren(PdfDictionary A_0, ContentStream A_1, SizeF A_2)
    {
        for (int i = 0; i < A_0.Items.Count; i++)
        {
            PdfDictionary child = (PdfDictionary)A_0.Items[i];
            if (child.Entries.ContainsKey("NM"))
            {
                if (child.TypeName == "HighlightAnnotation")
                {
                    // Highlight children inherit these entries from the parent when they lack
                    // their own.
                    CopyKeys(A_0, child, new string[] { "MediaClipEntry", "Content", "CT", "Sound" });
                }
                fontCache.Add(child.Entries["NM"], child);
            }
        }
        for (int j = 0; j < A_0.Items.Count; j++)
        {
            PdfDictionary node = (PdfDictionary)A_0.Items[j];
            switch (node.TypeName)
            {
                case "Stamp":
                    {
                        LinkChildren(node, A_1, A_2);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Draws the IRT target and then the popup, numbering them through elementCount; popup.Order
    /// takes the counter's value before it is incremented.
    /// </summary>
    private void LinkChildren(PdfDictionary A_0, ContentStream A_1, SizeF A_2)
    {
        if (A_0.Entries.ContainsKey("IRT") && fontCache.ContainsKey(A_0.Entries["IRT"]))
        {
            PdfDictionary target = (PdfDictionary)fontCache[A_0.Entries["IRT"].ToString()];
            if (A_0.Entries.ContainsKey("ID"))
            {
                target.Entries.Add("ID", A_0.Entries["ID"].ToString());
            }
            // Counting before drawing, e.g. with elementCount at 0, the target raises it to 1,
            // then the popup gets Order 1 and the counter becomes 2.
            elementCount++;
            DrawTextAnnotation(target, A_1, A_2);
        }
        if (A_0.Entries.ContainsKey("Popup") && fontCache.ContainsKey(A_0.Entries["Popup"]))
        {
            PdfDictionary popup = (PdfDictionary)fontCache[A_0.Entries["Popup"].ToString()];
            if (A_0.Entries.ContainsKey("IRT"))
            {
                popup.Entries.Add("IRT", A_0.Entries["IRT"].ToString());
            }
            popup.Order = elementCount;
            elementCount++;
            DrawTextAnnotation(popup, A_1, A_2);
        }
    }
}
