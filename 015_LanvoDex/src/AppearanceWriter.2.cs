/*
 * Turns parsed content-stream operands, passed in as string arrays, into geometry on a
 * WPFGraphicsPath and into pen and brush state, then paints that path through Graphics(). Path
 * builders add lines, curves or rectangles with every y value negated and track the pen position
 * through CurrentPoint2. The stroke and fill methods paint the current path and then replace it
 * with a new empty WPFGraphicsPath, so the next drawing starts a fresh path. Colour operands are
 * converted through a PDFColorSpace into RGB components stored on PaintState, or resolved as a
 * named brush from brushCache.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Graphics;

internal partial class AppearanceWriter : IDisposable
{
    /// <summary>
    /// Builds a cubic Bezier from the tracked current point. Operands 0 and 1 give the first
    /// control point, and operands 2 and 3 supply both the second control point and the end point.
    /// The end point becomes the new current point.
    /// </summary>
    private void AddCurveSegment(string[] A_0)
    {
        Point x = new Point(CurrentPoint2().X, CurrentPoint2().Y);
        Point a = new Point(float.Parse(A_0[0]), -float.Parse(A_0[1]));
        Point b = new Point(float.Parse(A_0[2]), -float.Parse(A_0[3]));
        Point c = new Point(float.Parse(A_0[2]), -float.Parse(A_0[3]));
        CurrentPath().AddBezier(x, a, b, c);
        CurrentPoint2(c);
    }
    /// <summary>
    /// Adds a straight segment from the current point to operands 0 and 1, then moves the current
    /// point there. An exception from AddLine is swallowed and the current point still moves. A
    /// parse failure is raised again by the second parse outside the try.
    /// </summary>
    private void AddLineSegment(string[] A_0)
    {
        try
        {
            CurrentPath().AddLine(CurrentPoint2().X, CurrentPoint2().Y, float.Parse(A_0[0]), -float.Parse(A_0[1]));
        }
        catch
        {
        }
        CurrentPoint2(new Point(float.Parse(A_0[0]), -float.Parse(A_0[1])));
    }
    /// <summary>
    /// Creates the current path if none exists and starts a new figure. With three operands the
    /// first is skipped and the point comes from positions 1 and 2. With two it comes from 0 and 1.
    /// Any other count leaves the current point unchanged.
    /// </summary>
    private void ParsePathCommand(string[] A_0)
    {
        if (CurrentPath() == null)
        {
            CurrentPath(new WPFGraphicsPath());
        }
        CurrentPath().StartFigure();
        if (A_0.Length == 3)
        {
            CurrentPoint2(new Point(float.Parse(A_0[1]), -float.Parse(A_0[2])));
        }
        else if (A_0.Length == 2)
        {
            CurrentPoint2(new Point(float.Parse(A_0[0]), -float.Parse(A_0[1])));
        }
    }
    /// <summary>
    /// Adds a closed rectangle to an existing current path; it does not create one. Height is
    /// negated for the flipped y axis: y 5 and height 10 give y -5 and h -10, which normalise to h
    /// 10 and y -15, spanning -15 to -5. A negative width is normalised by moving x left.
    /// </summary>
    private void AddRectanglePath(string[] A_0)
    {
        float x = float.Parse(A_0[0]);
        float y = -float.Parse(A_0[1]);
        float w = float.Parse(A_0[2]);
        float h = -float.Parse(A_0[3]);
        if (h < 0)
        {
            h = -h;
            y -= h;
        }
        if (w < 0)
        {
            x += w;
            w = -w;
        }
        CurrentPath().StartFigure();
        CurrentPath().AddLine(x, y, x + w, y);
        CurrentPath().AddLine(x + w, y, x + w, y + h);
        CurrentPath().AddLine(x + w, y + h, x, y + h);
        CurrentPath().CloseFigure();
    }
    /// <summary>
    /// Builds a pen from FillColor(), lineWidth, lineJoin and lineCap, with the miter limit taken
    /// from TextLeading and dashArray applied at zero offset when it has entries. Drawing errors
    /// are swallowed. The path is then reset. Without a current path nothing is drawn and none is
    /// created.
    /// </summary>
    private void StrokeCurrentPath(LanvoDex.General.Render.Graphics.FillMode A_0)
    {
        DoubleCollection ar = null;
        Pen br = new Pen(new SolidColorBrush(FillColor()), lineWidth);
        br.LineJoin = lineJoin;
        br.EndLineCap = br.StartLineCap = lineCap;
        br.MiterLimit = TextLeading;
        if (dashArray != null && dashArray.Length > 0)
        {
            ar = new DoubleCollection();
            for (int i = 0; i < dashArray.Length; i++)
            {
                ar.Add(dashArray[i]);
            }
            br.DashStyle = new DashStyle(ar, 0);
        }
        if (CurrentPath() != null)
        {
            try
            {
                CurrentPath().FillMode = A_0;
                Graphics().DrawPath(br, CurrentPath());
            }
            catch
            {
            }
            CurrentPath(new WPFGraphicsPath());
        }
    }
    /// <summary>
    /// Draws the outline with a pen coloured from FillColor(), then fills the same path with
    /// StrokeColor(), so the fill lies on top of the stroke. The join becomes bevel when
    /// MatrixHelper.NeedsBevelJoin accepts the text form of the path's figures.
    /// </summary>
    private void FillAndStrokePath(LanvoDex.General.Render.Graphics.FillMode A_0)
    {
        if (CurrentPath() != null)
        {
            Pen bs = new Pen(new SolidColorBrush(FillColor()), lineWidth);
            bs.LineJoin = lineJoin;
            bs.EndLineCap = bs.StartLineCap = lineCap;
            bs.MiterLimit = TextLeading;
            try
            {
                bool gr = MatrixHelper.NeedsBevelJoin(CurrentPath().Geometry.Figures.ToString());
                if(gr)
                  bs.LineJoin = PenLineJoin.Bevel;
                CurrentPath().FillMode = A_0;
                Graphics().DrawPath(bs, CurrentPath());
                Graphics().FillPath(new SolidColorBrush(StrokeColor()), CurrentPath());
            }
            catch { }
            CurrentPath(new WPFGraphicsPath());
        }
    }
    /// <summary>
    /// Picks the brush in order. A resource entry under a fixed name whose value is a PdfName with
    /// the same encoded text suppresses the colour fill. An ImageBrush in FillBrush is used once
    /// and cleared. Otherwise a solid StrokeColor() brush is used.
    /// </summary>
    private void FillCurrentPath(LanvoDex.General.Render.Graphics.FillMode A_0)
    {
        if (CurrentPath() != null)
        {
            try
            {
                CurrentPath().FillMode = A_0;
                bool st = false;
                if (pdfResources != null && pdfResources.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 19)))
                {
                    IEnabledState su = pdfResources.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
                    if (su is PdfName)
                    {
                        if ((su as PdfName).Encoded() == LanvoDex.Actions.PdfNamedAction.b("", 19))
                        {
                            st = true;
                        }
                    }
                }
                if (FillBrush is ImageBrush)
                {
                    ImageBrush vl = FillBrush as ImageBrush;
                    Graphics().FillPath(vl, CurrentPath());
                    FillBrush = null;
                    st = true;
                }
                if (!st)
                {
                    // While IsCollectingOperands is set, alpha is the smaller of StrokeAlpha and
                    // FillAlpha, so 200 and 128 give 128.
                    if (IsCollectingOperands)
                    {
                        int ws = Math.Min(StrokeAlpha, FillAlpha);
                        Brush brush = new SolidColorBrush(Color.FromArgb((byte)ws, StrokeColor().R, StrokeColor().G, StrokeColor().B));
                        Graphics().FillPath(brush, CurrentPath());
                    }
                    else
                    {
                        Graphics().FillPath(new SolidColorBrush(StrokeColor()), CurrentPath());
                    }
                }
            }
            catch
            {
            }
            CurrentPath(new WPFGraphicsPath());
        }
    }
    /// <summary>
    /// Paints the supplied path instead of the current one, drawing its outline first only when A_2
    /// is true. The current path is not reset. Painting happens only while a current path exists.
    /// </summary>
    private void FillGivenPath(LanvoDex.General.Render.Graphics.FillMode A_0, WPFGraphicsPath A_1, bool A_2)
    {
        Pen vu = new Pen(new SolidColorBrush(FillColor()), lineWidth);
        if (CurrentPath() != null)
        {
            try
            {
                A_1.FillMode = A_0;
                if (A_2)
                {
                    Graphics().DrawPath(vu, A_1);
                }
                Graphics().FillPath(new SolidColorBrush(StrokeColor()), A_1);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Prepends a translation by operands 0 and 1 to CurrentTransform and applies it through
    /// SetCurrentMatrix. When A_1 is true the leading is set to the negated y offset, so a y of 12
    /// stores -12.
    /// </summary>
    private void TranslateMatrix(string[] A_0, bool A_1)
    {
        float w = float.Parse(A_0[0]);
        float h = float.Parse(A_0[1]);
        if (A_1)
        {
            Leading(-h);
        }
        CurrentTransform.TranslatePrepend(w, h);
        SetCurrentMatrix(CurrentTransform);
    }
    /// <summary>
    /// Translates with a fixed first operand and the negated stored leading as y, so a leading of
    /// -12 yields the operand "12". A_1 is false, so the leading is left as it is.
    /// </summary>
    private void ResetTranslation()
    {
        string[] ar = new string[2];
        ar[0] = LanvoDex.Actions.PdfNamedAction.b("", 0);
        ar[1] = (-Leading()).ToString();
        TranslateMatrix(ar, false);
    }
    /// <summary>
    /// Stores the clip rectangle with only y negated. Width and height are kept as given, without
    /// the normalising done in AddRectanglePath.
    /// </summary>
    private void SetClipRectangle(string[] A_0)
    {
        float d1 = float.Parse(A_0[0]);
        float d2 = -float.Parse(A_0[1]);
        float d3 = float.Parse(A_0[2]);
        float d4 = float.Parse(A_0[3]);
        clipBounds = new System.Drawing.RectangleF(d1, d2, d3, d4);
    }
    private void SetLineSpacing(string[] A_0)
    {
        float num = float.Parse(A_0[0]);
        DashPhase = num;
    }
    /// <summary>
    /// Removes a fixed substring from the first operand and resolves the remaining name against the
    /// page resources, resources and parentResources. Returns null if creation throws.
    /// </summary>
    private PDFColorSpace ParseColorSpace(string[] A_0)
    {
        string str = A_0[0];
        str = str.Replace(LanvoDex.Actions.PdfNamedAction.b("", 4), string.Empty);
        PDFColorSpace pdf = null;
        try
        {
            pdf = PDFColorSpace.Create(new PdfName(str), (PdfObjectDictionary)page.get_Page().GetResources(), resources, parentResources);
        }
        catch (Exception)
        {
        }
        return pdf;
    }
    /// <summary>
    /// Converts operands into RGB components for the fill or stroke target named by A_1. With an
    /// RGB space and an operand count other than three or four, nothing changes. Without a space,
    /// an operand string starting with a fixed marker names a pattern brush. That brush is cloned
    /// from brushCache or loaded, and white is used when no brush results. Otherwise the first
    /// operand is a grey level for all channels.
    /// </summary>
    private void SetColorFromOperands(string[] A_0, string A_1, PDFColorSpace A_2)
    {
        bool aob = false;
        float[] ls = null;
        float[] mr = null;
        if (A_0.Length != 3 && A_0.Length != 4 && A_2 != null && A_2.SpaceType == LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB)
        {
            return;
        }
        ls = new float[3];
        if (A_2 == null)
        {
            string atf = string.Join("", A_0);
            if (atf.Substring(0, 1) == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                string name = atf.TrimStart(new char[] { '/' });
                if (brushCache.ContainsKey(name))
                {
                    FillBrush = brushCache[name].Clone();
                }
                else
                {
                    LoadBrush(name);
                }
                if (FillBrush != null)
                {
                    return;
                }
                ls = new float[] { 1, 1, 1 };
            }
            else
            {
                float[] ag = new float[A_0.Length];
                for (int i = 0; i < A_0.Length; i++)
                {
                    float.TryParse(A_0[i], out ag[i]);
                }
                ls = new float[] { ag[0], ag[0], ag[0] };
            }
        }
        else
        {
            // Parses with the invariant culture so decimal points read the same under any thread
            // culture. The previous culture is restored at the end of this branch.
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            mr = new float[A_0.Length];
            for (int i = 0; i < A_0.Length; i++)
            {
                float.TryParse(A_0[i], out mr[i]);
            }
            // Most spaces convert through ToRGB. A multi-component RGB space is copied in reverse:
            // operands 0.1 0.2 0.3 give components 0.3, 0.2, 0.1. SetColorValues reads index 2 as
            // red, so red comes out as 0.1.
            if (A_2.ColorSpace != LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB || mr.Length == 1 || A_2 is CalRGBColor || A_2.NumComponents == 2 || A_2.NumComponents == 4)
            {
                ls = A_2.ToRGB(mr);
            }
            else
            {
                ls[2] = mr[0];
                ls[1] = mr[1];
                ls[0] = mr[2];
            }
            // A fourth operand starting with '/' names a pattern. The colour is stored first, then
            // the brush is cloned or loaded, and aob keeps the colour from being stored again.
            if (A_0.Length == 4 && A_0[3][0] == '/')
            {
                SetColorValues(A_1, ls);
                string str = A_0[3].TrimStart(new char[] { '/' });
                if (brushCache.ContainsKey(str))
                {
                    FillBrush = brushCache[str].Clone();
                }
                else
                {
                    LoadBrush(str);
                }
                aob = true;
            }
            Thread.CurrentThread.CurrentCulture = ci;
        }
        if (!aob)
        {
            SetColorValues(A_1, ls);
        }
    }
    /// <summary>
    /// Scales each component to 0-255 unless it is already above 1: 0.5 becomes 127 after the byte
    /// cast, 1 becomes 255, and 200 stays 200. Index 2 is red, 1 green and 0 blue. A fixed name in
    /// A_0 targets the fill colour and anything else the stroke colour. A colour still at
    /// DefaultColor gets full alpha; otherwise its alpha is kept.
    /// </summary>
    private void SetColorValues(string A_0, float[] A_1)
    {
        float set;
        float sgt;
        float sht;
        if (A_1[2] > 1)
        {
            set = A_1[2];
        }
        else
        {
            set = A_1[2] * 255;
        }
        if (A_1[1] > 1)
        {
            sgt = A_1[1];
        }
        else
        {
            sgt = A_1[1] * 255;
        }
        if (A_1[0] > 1)
        {
            sht = A_1[0];
        }
        else
        {
            sht = A_1[0] * 255;
        }
        if (A_0 == LanvoDex.Actions.PdfNamedAction.b("", 13))
        {
            if (PaintState().FillColor() == WpfGraphicsState.DefaultColor)
            {
                PaintState().FillColor(Color.FromArgb(255, (byte)set, (byte)sgt, (byte)sht));
            }
            else
            {
                PaintState().FillColor(Color.FromArgb(PaintState().FillColor().A, (byte)set, (byte)sgt, (byte)sht));
            }
        }
        else
        {
            if (PaintState().StrokeColor() == WpfGraphicsState.DefaultColor)
            {
                PaintState().StrokeColor(Color.FromArgb(255, (byte)set, (byte)sgt, (byte)sht));
            }
            else
            {
                PaintState().StrokeColor(Color.FromArgb(PaintState().StrokeColor().A, (byte)set, (byte)sgt, (byte)sht));
            }
        }
    }
}
