/*
 * Converts XPS path geometry, point and rectangle strings, gradient stops and resource keys into
 * the PDF-side objects used while rendering a page. BuildPath either hands a figure string to
 * ConvertPathData or walks structured figures into a GDI+ GraphicsPath, then copies its points,
 * types and fill mode into a PdfPath. ReadGradientStops builds two parallel lists, offsets and
 * colors, kept at the same indices and clamped to cover exactly 0 to 1. ResolveResource looks a
 * key up in the current canvas, then in the canvases it references, then in the fixed page's
 * resources.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using System.Drawing.Drawing2D;
using System.Drawing;
using LanvoDex.Graphics;
using System.Xml.Serialization;

internal partial class GlyphRenderer : IDisposable
{
    /// <summary>
    /// A null geometry yields null, while a geometry whose figures add no points yields an empty
    /// PdfPath. The Figures string takes priority over the PathFigure array whenever it is set.
    /// </summary>
    private PdfPath BuildPath(PathGeometry pg)
    {
        PdfPath pdfPath = null;
        if (pg == null)
            return pdfPath;
        if (pg.Figures != null)
        {
            pdfPath = ConvertPathData(pg.Figures);
            return pdfPath;
        }
        if (pg.PathFigure == null)
            return pdfPath;
        PathFigure[] pfs = pg.PathFigure;
        // Each figure's segments are appended here, and the cursor pNow carries the end of one
        // segment into the start of the next.
        GraphicsPath gp = new GraphicsPath();
        for (int i = 0; i < pfs.Length; i++)
        {
            PathFigure pf = pfs[i];
            // The start point adds nothing to the path by itself; it only seeds the cursor for the
            // first segment.
            PointF pStart = ParsePoint(pf.StartPoint);
            PointF pNow = pStart;
            Object[] os = pf.Items;
            for (int j = 0; j < os.Length; j++)
            {
                Object o = os[j];
                if (o is PolyLineSegment)
                {
                    PolyLineSegment pls = o as PolyLineSegment;
                    // Points are separated by single spaces, and each one draws a line from the
                    // previous point, so "1,1 2,2" adds two lines.
                    String[] sLinePoints = pls.Points.Split(' ');
                    foreach (String s in sLinePoints)
                    {
                        PointF p = ParsePoint(s);

                        gp.AddLine(pNow, p);
                        pNow = p;
                    }
                }
                else if (o is ArcSegment)
                {
                    ArcSegment aSegment = o as ArcSegment;
                    PointF arcPoint = ParsePoint(aSegment.Point);
                    PointF sizePoint = ParsePoint(aSegment.Size);
                    bool isLargerArc = false;
                    // The sweep direction reaches ArcToBeziers as a boolean, set to true only for
                    // Counterclockwise.
                    if (aSegment.SweepDirection == SweepDirection.Counterclockwise)
                        isLargerArc = true;
                    List<PointF> pts = ArcToBeziers(pNow, arcPoint, sizePoint.X, sizePoint.Y, (double)(float)aSegment.RotationAngle, aSegment.IsLargeArc, isLargerArc);
                    // With no curve points returned, or with only two, the arc is drawn as a
                    // straight line to its end point. With more than two, the points go to
                    // AddBeziers and the last one becomes the cursor.
                    if (pts.Count == 0)
                    {
                        if (aSegment.IsStroked)
                            gp.AddLine(pNow, arcPoint);
                        pNow = arcPoint;
                    }
                    else if (pts.Count > 2)
                    {
                        if (aSegment.IsStroked)
                            gp.AddBeziers(pts.ToArray());
                        pNow = pts[pts.Count - 1];
                        pts.Clear();
                    }
                    else if (pts.Count == 2)
                    {
                        if (aSegment.IsStroked)
                            gp.AddLine(pNow, arcPoint);
                        pNow = arcPoint;
                        pts.Clear();
                    }
                }
                else if (o is PolyQuadraticBezierSegment)
                {
                    PolyQuadraticBezierSegment pqbs = o as PolyQuadraticBezierSegment;
                    List<PointF> bezierPathPoints = new List<PointF>();
                    // A cursor sitting at the origin is treated as unset, so the figure's start
                    // point is used instead.
                    if (pNow != PointF.Empty)
                        bezierPathPoints.Add(pNow);
                    else
                        bezierPathPoints.Add(pStart);
                    String[] sBezier = pqbs.Points.Split(' ');
                    foreach (string item in sBezier)
                    {
                        bezierPathPoints.Add(ParsePoint(item));
                    }
                    // Each quadratic piece (start, control, end) becomes a cubic whose control
                    // points lie two thirds of the way from each end toward the quadratic control.
                    // For example, (0,0), (3,0), (3,3) gives cubic controls (2,0) and (3,1).
                    while (bezierPathPoints.Count > 2)
                    {
                        gp.AddBezier(bezierPathPoints[0],
                            new PointF(bezierPathPoints[0].X + (2f / 3f) * (bezierPathPoints[1].X - bezierPathPoints[0].X), bezierPathPoints[0].Y + (2f / 3f) * (bezierPathPoints[1].Y - bezierPathPoints[0].Y)),
                            new PointF(bezierPathPoints[2].X + (2f / 3f) * (bezierPathPoints[1].X - bezierPathPoints[2].X), bezierPathPoints[2].Y + (2f / 3f) * (bezierPathPoints[1].Y - bezierPathPoints[2].Y)),
                            bezierPathPoints[2]);
                        // Only two points are removed, so each end point stays at the front and
                        // starts the next piece.
                        bezierPathPoints.RemoveRange(0, 2);
                    }
                    pNow = bezierPathPoints[0];
                    bezierPathPoints.Clear();
                }
                else if (o is PolyBezierSegment)
                {
                    PolyBezierSegment pbs = o as PolyBezierSegment;
                    List<PointF> tPoints = new List<PointF>();
                    String[] sBezierPointF = pbs.Points.Split(' ');
                    // The segment's points follow the cursor directly, so AddBeziers receives
                    // start, control, control, end groups.
                    if (pNow != PointF.Empty)
                        tPoints.Add(pNow);
                    else
                        tPoints.Add(pStart);
                    foreach (string item in sBezierPointF)
                    {
                        tPoints.Add(ParsePoint(item));
                    }
                    if (pbs.IsStroked)
                        gp.AddBeziers(tPoints.ToArray());
                    pNow = tPoints[tPoints.Count - 1];
                    tPoints.Clear();
                }
            }
            // StartFigure keeps the next figure from being joined to this one, whether or not this
            // figure was closed.
            if (pf.IsClosed)
            {
                gp.CloseFigure();
                gp.StartFigure();
            }
            else
                gp.StartFigure();
        }
        if (gp.PointCount > 0)
        {
            pdfPath = new PdfPath(gp.PathPoints, gp.PathTypes);
            pdfPath.FillMode = gp.FillMode == System.Drawing.Drawing2D.FillMode.Winding ? PdfFillMode.Winding : PdfFillMode.Alternate;
        }
        else
        {
            pdfPath = new PdfPath();
        }
        gp.Dispose();
        return pdfPath;
    }

    /// <summary>
    /// Expects "x,y", with SetFloat parsing each half before ConvertPoint maps the result.
    /// </summary>
    private PointF ParsePoint(string sPointF)
    {
        string[] s = sPointF.Split(',');
        PointF p = new PointF(SetFloat(s[0]), SetFloat(s[1]));
        return ConvertPoint(p);
    }

    private RectangleF ParseRect(string sRectangleF)
    {
        string[] s = sRectangleF.Split(',');
        PointF pTop = new PointF(SetFloat(s[0]), SetFloat(s[1]));
        PointF pBottom = new PointF(SetFloat(s[2]), SetFloat(s[3]));
        pTop = ConvertPoint(pTop);
        pBottom = ConvertPoint(pBottom);
        // The second coordinate pair, after conversion, is used directly as the rectangle's size.
        SizeF size = new SizeF(pBottom.X, pBottom.Y);
        return new RectangleF(pTop, size);
    }

    /// <summary>
    /// Offsets are boxed floats, and each color is inserted at its offset's index in the sorted
    /// list, so the lists stay aligned. The stop array must hold at least one stop, because keys[0]
    /// is read after the loop.
    /// </summary>
    private void ReadGradientStops(GradientStop[] gsList, out List<object> keys, out List<PdfRGBColor> values)
    {
        keys = new List<object>();
        values = new List<PdfRGBColor>();
        Single key = -1;
        PdfRGBColor orc = PdfRGBColor.Empty;
        foreach (GradientStop gs in gsList)
        {
            key = (float)gs.Offset;
            orc = new PdfRGBColor(HexToColor(gs.Color));
            int min = keys.IndexOf(key);
            int max = keys.LastIndexOf(key);
            // An offset seen once is inserted at its first index and a second copy at its last
            // index. Any further copy replaces the last one. Red, blue and green all at 0.5
            // therefore keep keys [0.5, 0.5] and colors [red, green].
            if (min == -1)
            {
                keys.Add(key);
                keys.Sort();
                min = keys.IndexOf(key);
                values.Insert(min, orc);
            }
            else if (min == max)
            {
                keys.Add(key);
                keys.Sort();
                max = keys.LastIndexOf(key);
                values.Insert(max, orc);
            }
            else
            {
                max = keys.LastIndexOf(key);
                keys.RemoveAt(max);
                values.RemoveAt(max);
                keys.Insert(max, key);
                values.Insert(max, orc);
            }
        }
        if (!keys.Contains(0f))
        {
            // When every offset is above zero, the first color is repeated at 0.
            if ((float)keys[0] > 0f)
            {
                keys.Insert(0, 0f);
                orc = values[0];
                values.Insert(0, orc);
            }
            object minVKey = keys.FindLast(IsBelowZero);
            object min0Key = keys.Find(IsAboveZero);
            // With offsets on both sides of zero, the negative ones are dropped and a new 0 stop
            // gets a 50% blend of the last negative color and the first positive color. Stops -0.5
            // red and 0.5 blue become 0 (red and blue blended) and 0.5 blue.
            if (minVKey != null && min0Key != null)
            {
                PdfRGBColor color2 = values[keys.IndexOf(minVKey)];
                PdfRGBColor color3 = values[keys.IndexOf(min0Key)];
                PdfRGBColor min0Color = PdfBlendBase.GetBlendedColor(0.5, color2, color3, PdfColorSpace.RGB);
                while (minVKey != null)
                {
                    int num3 = keys.IndexOf(minVKey);
                    keys.RemoveAt(num3);
                    values.RemoveAt(num3);
                    minVKey = keys.Find(IsBelowZero);
                }
                keys.Insert(0, 0f);
                values.Insert(0, min0Color);
            }
            minVKey = keys.FindLast(IsBelowZero);
            min0Key = keys.Find(IsAboveZero);
            // When all offsets are negative, they are all removed and a single 0 stop takes the
            // color of the last stop in the list.
            if (minVKey != null && min0Key == null)
            {
                PdfRGBColor last = values[values.Count - 1];
                while (minVKey != null)
                {
                    int num3 = keys.IndexOf(minVKey);
                    keys.RemoveAt(num3);
                    values.RemoveAt(num3);
                    minVKey = keys.Find(IsBelowZero);
                }
                keys.Insert(0, 0f);
                values.Insert(0, last);
            }
        }
        if (!keys.Contains(1f))
        {
            // A last offset below one gets its color repeated at 1. In the example above, 1 blue
            // is appended.
            if ((float)keys[keys.Count - 1] < 1f)
            {
                int count = keys.Count;
                keys.Add(1f);
                orc = values[count - 1];
                values.Add(orc);
            }
            object max0Key = keys.FindLast(IsBelowOne);
            object maxVKey = keys.Find(IsAboveOne);
            // Mirrors the zero case: offsets above one are replaced by a 1 stop whose color is an
            // even blend of the last color below one and the first color above it.
            if (maxVKey != null && max0Key != null)
            {
                PdfRGBColor color4 = values[keys.IndexOf(max0Key)];
                PdfRGBColor color5 = values[keys.IndexOf(maxVKey)];
                PdfRGBColor max0Color = PdfBlendBase.GetBlendedColor(0.5, color4, color5, PdfColorSpace.RGB);
                while (maxVKey != null)
                {
                    int num3 = keys.IndexOf(maxVKey);
                    keys.RemoveAt(num3);
                    values.RemoveAt(num3);
                    maxVKey = keys.Find(IsAboveOne);
                }
                keys.Add(1f);
                values.Add(max0Color);
            }
            max0Key = keys.FindLast(IsBelowOne);
            maxVKey = keys.Find(IsAboveOne);
            // When all offsets exceed one, they are removed and a 1 stop reuses the first color.
            if (maxVKey != null && max0Key == null)
            {
                PdfRGBColor first = values[0];
                while (maxVKey != null)
                {
                    int num3 = keys.IndexOf(maxVKey);
                    keys.RemoveAt(num3);
                    values.RemoveAt(num3);
                    maxVKey = keys.Find(IsAboveOne);
                }
                keys.Add(1f);
                values.Add(first);
            }
        }
    }

    /// <summary>
    /// The four predicates serve List.Find and FindLast on the key list, and unboxing expects each
    /// element to be a boxed Single.
    /// </summary>
    private static bool IsBelowZero(object p)
    {
        Single num = (Single)p;
        if (num < 0)
            return true;
        return false;
    }

    private static bool IsAboveZero(object p)
    {
        Single num = (Single)p;
        if (num > 0)
            return true;
        return false;
    }

    private static bool IsBelowOne(object p)
    {
        Single num = (Single)p;
        if (num < 1)
        {
            return true;
        }

        return false;
    }

    private static bool IsAboveOne(object p)
    {
        Single num = (Single)p;
        if (num > 1)
            return true;
        return false;

    }

    private object ResolveResource(string depResKey)
    {
        // Surrounding braces and the context's directory name are stripped so that the key matches
        // the stored resource keys.
        depResKey = depResKey.Trim('{', '}').Replace(context.dirName, String.Empty);
        object obj = null;
        page.Section.Parent.IndexOf(page.Section);
        object[] depRes = null;
        if (canvas2 != null)
        {
            depRes = this.GetResourceItems(canvas2.CanvasResources);
            obj = this.FindResourceByKey(depRes, depResKey);
            if (obj == null)
            {
                Canvas oc = canvas2;
                // The chain is followed through each Reference cast to Canvas until the key is
                // found or a canvas has no reference.
                while (oc.Reference != null)
                {
                    oc = oc.Reference as Canvas;
                    depRes = this.GetResourceItems(oc.CanvasResources);
                    obj = this.FindResourceByKey(depRes, depResKey);
                    if (obj != null)
                        break;
                }
            }
        }

        // Page-level resources are searched only when no canvas list was read, for example when
        // canvas2 is null.
        if (depRes == null && fixedPage.FixedPageResources != null)
        {
            depRes = this.GetResourceItems(fixedPage.FixedPageResources);
            obj = this.FindResourceByKey(depRes, depResKey);
        }
        return obj;
    }

}
