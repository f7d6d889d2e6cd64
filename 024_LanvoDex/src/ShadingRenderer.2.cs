/*
 * Turns a PDF shading dictionary into GDI+ output for axial (type 2) and radial (type 3)
 * gradients, by three routes: Paint fills the current clip of a stored Graphics, CreateBrush
 * returns a standalone Brush, and BuildShading returns a ClipElement of paths and gradient
 * descriptors sized to a render target. Each route reads the dictionary entries that
 * SetDictionarys caches in the constructor. It then samples the shading functions across the
 * Domain and turns each sample into a Color through GetRGBColor. The gradient kind is read from
 * the PatternType entry on every call. Paint draws on the Graphics given to the first constructor,
 * while the other two routes never touch it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;
using LanvoDex.General.Render.ViewLayer;

/// <summary>
/// Holds one shading dictionary with its color space and turns it into brushes, clip elements or
/// direct painting, always evaluating the cached Function entries to get colors.
/// </summary>
internal class ShadingRenderer
{
    /// <summary>
    /// Target of Paint, PaintAxial and PaintRadial; only the first constructor sets it, so painting
    /// needs an instance built with a Graphics.
    /// </summary>
    private Graphics m_Graphics;

    /// <summary>
    /// Cached from the PatternType entry; BuildShading, CreateBrush and Paint overwrite it before
    /// switching on it.
    /// </summary>
    private PdfNumber m_ShadingType;

    /// <summary>
    /// 组成色板的字典
    /// </summary>
    private PdfDictionary m_Dictionary;

    /// <summary>
    /// Two-number interval [from, to] that the gradient functions are sampled over; when absent
    /// most methods fall back to 0..1.
    /// </summary>
    private PdfArray m_Domain;

    /// <summary>
    /// Geometry of the shading: four numbers x0 y0 x1 y1 for an axial axis, six numbers x0 y0 r0 x1
    /// y1 r1 for the two radial circles.
    /// </summary>
    private PdfArray m_Coords;

    /// <summary>
    /// 色彩空间
    /// </summary>
    private PDFColorSpace m_ColorSpace;

    /// <summary>
    /// Raw Background entry; BackgroundColor resolves it and converts it through the color space
    /// without any function.
    /// </summary>
    private PdfObject m_Background;

    /// <summary>
    /// 渐变色函数
    /// </summary>
    private PDFFunction[] m_Function;

    /// <summary>
    /// Optional two-entry boolean array; entry 0 concerns the start of the gradient, entry 1 the
    /// end.
    /// </summary>
    private PdfObject m_Extend;

    /// <summary>
    /// Set only through SetEnabled; the Graphics constructor leaves it false.
    /// </summary>
    private bool m_Enabled;

    /// <summary>
    /// 径向渐变采样步数上限(PDF页面尺寸的最大用户单位数)
    /// </summary>
    private const int MaxRadialSteps = 14400;

    #region Constructors

    /// <summary>
    /// Keeps the Graphics for later painting and loads the dictionary entries at once.
    /// </summary>
    internal ShadingRenderer(Graphics graphics, PdfDictionary dictionary, PDFColorSpace colorSpace)
    {
        this.m_Graphics = graphics;
        this.m_Dictionary = dictionary;
        this.m_ColorSpace = colorSpace;
        this.SetDictionarys();
    }

    /// <summary>
    /// Builds an instance without a Graphics, for CreateBrush or BuildShading, and records the
    /// enabled flag before loading the dictionary.
    /// </summary>
    internal ShadingRenderer(PdfDictionary dictionary, PDFColorSpace colorSpace, bool enabled)
    {
        this.m_Dictionary = dictionary;
        this.m_ColorSpace = colorSpace;
        this.SetEnabled(enabled);
        this.SetDictionarys();
    }

    /// <summary>
    /// 初始化参数
    /// </summary>
    private void SetDictionarys()
    {
        // With no dictionary all cached entries stay null and the build methods return null or
        // draw nothing.
        if (this.m_Dictionary == null)
        {
            return;
        }

        this.m_Background = this.m_Dictionary.GetValue("Background");
        this.m_Coords = this.m_Dictionary.GetValue("Coords") as PdfArray;
        this.m_Domain = this.m_Dictionary.GetValue("Domain") as PdfArray;

        // Function may be one function giving every color component, or an array with one function
        // per component.
        PdfObject pdfObejt = this.m_Dictionary.GetValue("Function");

        if (pdfObejt != null)
        {
            if (pdfObejt is PdfArray)
            {
                PdfArray array = pdfObejt as PdfArray;

                // An array must hold exactly one function per color-space component; a mismatch
                // throws instead of giving partial colors.
                if (array.GetCount() != this.m_ColorSpace.NumComponents)
                {
                    throw new Exception("Function");
                }

                m_Function = new PDFFunction[array.GetCount()];

                for (int i = 0; i < array.GetCount(); i++)
                {
                    m_Function[i] = PDFFunction.CreateFunction(array.GetItem(i));
                }
            }
            else
            {
                // A single function is still stored as a one-element array, so GetRGBColor can
                // pick its path from the array length.
                m_Function = new PDFFunction[1];
                m_Function[0] = PDFFunction.CreateFunction(pdfObejt);
            }
        }

        this.m_ShadingType = this.m_Dictionary.GetValue("PatternType") as PdfNumber;
        this.m_Extend = this.m_Dictionary.GetValue("Extend");
    }

    #endregion Constructors

    /// <summary>
    /// Builds the shading's own transform from the six numbers a b c d e f of its Matrix entry, or
    /// the identity transform when there is none.
    /// </summary>
    internal IMatrix ShadingTransform()
    {
        if (this.m_Dictionary != null && this.m_Dictionary.ContainsKey2("Matrix"))
        {
            // The entry may be an indirect reference, so it is resolved before its six items are
            // read in order.
            PdfArray matrix = ObjectResolver.Resolve(this.m_Dictionary.GetValue("Matrix")) as PdfArray;
            return RendererFactory.CreateBackend((matrix.GetItem(0) as PdfNumber).GetFloatValue(),
                (matrix.GetItem(1) as PdfNumber).GetFloatValue(),
                (matrix.GetItem(2) as PdfNumber).GetFloatValue(),
                (matrix.GetItem(3) as PdfNumber).GetFloatValue(),
                (matrix.GetItem(4) as PdfNumber).GetFloatValue(),
                (matrix.GetItem(5) as PdfNumber).GetFloatValue(),
                LayerType.GDIPlus);
        }

        return RendererFactory.CreateBackend(1f, 0f, 0f, 1f, 0f, 0f, LayerType.GDIPlus);
    }

    /// <summary>
    /// Returns Color.Empty when the dictionary has no Background, so callers can test for that
    /// before filling.
    /// </summary>
    internal Color BackgroundColor()
    {
        if (this.m_Background == null)
        {
            return Color.Empty;
        }

        // Each item is read as a number and the whole vector goes to the color space at once,
        // since a background is a plain color and not a function input.
        PdfArray array = ObjectResolver.Resolve(this.m_Background) as PdfArray;
        float[] values = new float[array.GetCount()];

        for (int i = 0; i < array.GetCount(); i++)
        {
            values[i] = (array.GetItem(i) as PdfNumber).GetFloatValue();
        }

        return this.GetRGBColor(values, m_ColorSpace);
    }

    internal bool IsEnabled()
    {
        return this.m_Enabled;
    }

    internal void SetEnabled(bool enabled)
    {
        this.m_Enabled = enabled;
    }

    /// <summary>
    /// Picks the clip-element builder from PatternType: 2 gives the axial layout, 3 the radial one,
    /// and any other value or a missing dictionary gives null.
    /// </summary>
    internal ClipElement BuildShading(IRenderTarget target)
    {
        ClipElement element = null;

        if (this.m_Dictionary != null
            && this.m_Dictionary.GetValue("PatternType") != null
            && this.m_Dictionary.GetValue("PatternType") is PdfNumber)
        {
            this.m_ShadingType = this.m_Dictionary.GetValue("PatternType") as PdfNumber;

            switch (this.m_ShadingType.GetIntValue())
            {
                case 2:
                    {
                        element = this.BuildAxialShading(target);
                        break;
                    }
                case 3:
                    {
                        element = this.BuildRadialShading(target);
                        break;
                    }
            }
        }

        return element;
    }

    /// <summary>
    /// Same dispatch as BuildShading but returns a GDI+ Brush; the optional matrix is applied to
    /// the brush, and unsupported types give null.
    /// </summary>
    internal Brush CreateBrush(PdfObject matrix)
    {
        if (this.m_Dictionary != null
            && this.m_Dictionary.GetValue("PatternType") != null
            && this.m_Dictionary.GetValue("PatternType") is PdfNumber)
        {
            this.m_ShadingType = this.m_Dictionary.GetValue("PatternType") as PdfNumber;

            switch (this.m_ShadingType.GetIntValue())
            {
                case 2:
                    {
                        return this.GetPatternType2(matrix);
                    }
                case 3:
                    {
                        return this.GetPatternType3(matrix);
                    }
            }
        }

        return null;
    }

    /// <summary>
    /// Draws straight onto the stored Graphics, filling its current clip; types other than 2 and 3
    /// draw nothing.
    /// </summary>
    internal void Paint()
    {
        if (this.m_Dictionary != null
            && this.m_Dictionary.GetValue("PatternType") != null
            && this.m_Dictionary.GetValue("PatternType") is PdfNumber)
        {
            this.m_ShadingType = this.m_Dictionary.GetValue("PatternType") as PdfNumber;

            switch (this.m_ShadingType.GetIntValue())
            {
                case 2:
                    {
                        this.PaintAxial();
                        return;
                    }
                case 3:
                    {
                        this.PaintRadial();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Approximates a radial shading by a page-sized rectangle plus a two-stop path gradient
    /// running from the darkest to the brightest sampled color.
    /// </summary>
    private ClipElement BuildRadialShading(IRenderTarget target)
    {
        ClipElement element = new ClipElement();
        element.Initialize();

        float domainFrom = 0f;
        float domainTo = 0f;

        if (this.m_Domain != null)
        {
            domainFrom = (this.m_Domain.GetItem(0) as PdfNumber).GetFloatValue();
            domainTo = (this.m_Domain.GetItem(1) as PdfNumber).GetFloatValue();
        }

        // Rectangle covering the whole target, from the origin to its width and height, added as
        // the first item of the element.
        RenderPath pageBounds = RendererFactory.CreatePen(LayerType.PS);
        pageBounds.MoveTo(0f, 0f);
        pageBounds.LineTo(0f, (float)target.GetHeight());
        pageBounds.LineTo((float)target.GetWidth(), (float)target.GetHeight());
        pageBounds.LineTo((float)target.GetWidth(), 0f);

        // Ten samples spread across the domain, taken from the top end down, are enough to find
        // the extreme colors used as the two stops.
        int sampleCount = 10;
        float step = (domainTo - domainFrom) / sampleCount;

        ColorValue4 darkest = new ColorValue4();
        ColorValue4 brightest = new ColorValue4();

        for (int i = sampleCount; i > 0; i--)
        {
            ColorValue4 sample = new ColorValue4(this.GetRGBColor(new float[] { domainFrom + step * i }, m_Function, m_ColorSpace));

            // The first sample seeds both extremes; later samples replace one of them only when
            // their GDI+ brightness is lower or higher.
            if (i == sampleCount)
            {
                darkest = brightest = sample;
            }
            else
            {
                float darkestBrightness = ((Color)darkest.GetNativeObject()).GetBrightness();
                float brightestBrightness = ((Color)brightest.GetNativeObject()).GetBrightness();
                float sampleBrightness = ((Color)sample.GetNativeObject()).GetBrightness();

                if (darkestBrightness > sampleBrightness)
                {
                    darkest = sample;
                }
                else if (brightestBrightness < sampleBrightness)
                {
                    brightest = sample;
                }
            }
        }

        // Half the target's diagonal, so a circle of this radius about the center covers every
        // corner. For a 600 by 800 target: the diagonal is 1000, the radius 500, the center (300,
        // 400), and the margins 200 and 100, giving bounds (-200, -100, 1000, 1000).
        float radius = (float)Math.Sqrt(Math.Pow((double)target.GetWidth(), 2d) + Math.Pow((double)target.GetHeight(), 2d)) / 2f;
        float centerX = target.GetWidth() / 2;
        float centerY = target.GetHeight() / 2;
        float marginX = radius - centerX;
        float marginY = radius - centerY;

        LineShape shape = new LineShape();
        RectangleF ellipseBounds = new RectangleF(-marginX, -marginY,
            target.GetWidth() + marginX * 2f, target.GetHeight() + marginY * 2f);
        // Thirteen points: one start point followed by four cubic Bezier segments of three points
        // each.
        PointF[] controlPoints = new PointF[13];
        ComputeEllipseControlPoints(ellipseBounds, controlPoints);

        PdfPath2 ellipse = new PdfPath2();
        ellipse.AddBeziers(controlPoints);
        shape.Add3(ellipse);

        // The gradient grows out from the target's center, with stop 0 at the center and stop 1 on
        // the circle.
        IPathGradientDescriptor gradient = new IPathGradientDescriptor(shape, new PointF(centerX, centerY));
        List<ColorStop> stops = new List<ColorStop>();
        stops.Add(new ColorStop(ArgbColor.FromRgb((int)darkest.GetRed(), (int)darkest.GetGreen(), (int)darkest.GetBlue()), 0f));
        stops.Add(new ColorStop(ArgbColor.FromRgb((int)brightest.GetRed(), (int)brightest.GetGreen(), (int)brightest.GetBlue()), 1f));
        gradient.SetColorStops(stops.ToArray());

        // Item order matters to the consumer: the page rectangle comes first, then the gradient
        // that fills it.
        element.Items.Add(pageBounds.GetNativeObject());
        element.Items.Add(gradient);

        return element;
    }

    /// <summary>
    /// 生成椭圆的贝塞尔控制点
    /// </summary>
    internal static void ComputeEllipseControlPoints(RectangleF bounds, PointF[] points)
    {
        // Half of the usual circle-approximation constant (about 0.5523). Because it scales the
        // full width and height, the handle length equals that constant times the half-axis.
        float factor = 0.2761424f;
        SizeF offset = new SizeF(bounds.Width * factor, bounds.Height * factor);
        PointF center = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);

        // X coordinates: points on the left and right edges, the top and bottom handles offset
        // from the center, and the top and bottom midpoints at the center.
        points[0].X = points[1].X = points[11].X = points[12].X = bounds.Left;
        points[5].X = points[6].X = points[7].X = bounds.Right;
        points[2].X = points[10].X = center.X - offset.Width;
        points[4].X = points[8].X = center.X + offset.Width;
        points[3].X = points[9].X = center.X;
        // Y coordinates: the top and bottom points, then the side handles offset above and below
        // the center, and the side midpoints at the center.
        points[2].Y = points[3].Y = points[4].Y = bounds.Top;
        points[8].Y = points[9].Y = points[10].Y = bounds.Bottom;
        points[7].Y = points[11].Y = center.Y + offset.Height;
        points[1].Y = points[5].Y = center.Y - offset.Height;
        points[0].Y = points[12].Y = points[6].Y = center.Y;
    }

    /// <summary>
    /// Lays out an axial shading in device space. The axis is run through the target's current
    /// transform and the shading Matrix. Extension strips reach to the page edges, and a 51-stop
    /// linear gradient fills the band between them.
    /// </summary>
    private ClipElement BuildAxialShading(IRenderTarget target)
    {
        ClipElement element = new ClipElement();
        element.Items.Clear();

        // Copies the target's current transform so the shading geometry can be mapped into the
        // same device space as the page.
        IMatrix current = target.GetTransform().GetNativeObject();
        IMatrix deviceMatrix = RendererFactory.CreateBackend(current.ScaleX(), current.ScaleY(),
            current.ShearX(), current.ShearY(), current.OffsetX(), current.OffsetY(), LayerType.GDIPlus);

        float domainFrom = 0f;
        float domainTo = 0f;

        float x0 = (this.m_Coords.GetItem(0) as PdfNumber).GetFloatValue();
        float y0 = (this.m_Coords.GetItem(1) as PdfNumber).GetFloatValue();
        float x1 = (this.m_Coords.GetItem(2) as PdfNumber).GetFloatValue();
        float y1 = (this.m_Coords.GetItem(3) as PdfNumber).GetFloatValue();

        if (this.m_Domain != null)
        {
            domainFrom = (this.m_Domain.GetItem(0) as PdfNumber).GetFloatValue();
            domainTo = (this.m_Domain.GetItem(1) as PdfNumber).GetFloatValue();
        }

        // Rectangle with the axis start and end at opposite corners; after transforming it, points
        // 0 and 2 are read back as the axis ends in device space.
        RenderPath axis = RendererFactory.CreatePen(LayerType.GDIPlus);
        axis.MoveTo(x0, y0);
        axis.LineTo(x0, y1);
        axis.LineTo(x1, y1);
        axis.LineTo(x1, y0);

        IMatrix transform = RendererFactory.CreateBackend(1f, 0f, 0f, 1f, 0f, 0f, LayerType.GDIPlus);
        // Combines the device transform with the shading's own Matrix so that both apply to the
        // axis corners.
        transform.Multiply(deviceMatrix, MatrixOrder.Append);
        transform.Multiply(this.ShadingTransform());
        axis.Transform(transform);

        GraphicsPath path = (GraphicsPath)axis.GetNativeObject();
        // PathPoints holds the corners in the order they were added: 0 is (x0, y0) and 2 is (x1,
        // y1).
        PointF[] pathPoints = path.PathPoints;
        float startX = pathPoints[0].X;
        float startY = pathPoints[0].Y;
        float endX = pathPoints[2].X;
        float endY = pathPoints[2].Y;

        // The two end colors are the function values at the domain ends, with alpha forced to 255.
        Color color1 = this.GetRGBColor(new float[] { domainFrom }, m_Function, m_ColorSpace);
        Color color2 = this.GetRGBColor(new float[] { domainTo }, m_Function, m_ColorSpace);
        Color startColor = Color.FromArgb(color1.R, color1.G, color1.B);
        Color endColor = Color.FromArgb(color2.R, color2.G, color2.B);

        float deltaX = endX - startX;
        float deltaY = endY - startY;

        // Both flags default to false when the dictionary has no Extend entry.
        bool[] isExtendBound = new bool[2];

        if (this.m_Extend != null)
        {
            isExtendBound = new bool[] { ((this.m_Extend as PdfArray).GetItem(0) as PdfBooleanObject).GetBoolValue(),
                                         ((this.m_Extend as PdfArray).GetItem(1) as PdfBooleanObject).GetBoolValue() };
        }

        // For the start line the page edge behind the start point is picked along each axis: 0
        // when the axis runs in the positive direction, the width or height otherwise.
        float startBoundX = deltaX > 0f ? 0f : target.GetWidth();
        float startBoundY = deltaY > 0f ? 0f : target.GetHeight();
        // The start line adds its extension to the element, using entry 0 of Extend to decide
        // whether it extends.
        HatchPatternLine startLine = new HatchPatternLine(startBoundX, startBoundY, startX, startY, deltaX, deltaY, startColor);
        startLine.AddTo(element, (float)target.GetWidth(), (float)target.GetHeight(), isExtendBound[0]);

        // For the end line the page edge beyond the end point is picked, the mirror of the start
        // choice.
        float endBoundX = deltaX < 0f ? 0f : target.GetWidth();
        float endBoundY = deltaY < 0f ? 0f : target.GetHeight();
        HatchPatternLine endLine = new HatchPatternLine(endBoundX, endBoundY, endX, endY, deltaX, deltaY, endColor);
        endLine.AddTo(element, (float)target.GetWidth(), (float)target.GetHeight(), isExtendBound[1]);

        // Quadrilateral through the two lines' points, bounding the band the gradient fills.
        RenderPath bounds = RendererFactory.CreatePen(LayerType.PS);
        bounds.MoveTo(startLine.Points[0].X, startLine.Points[0].Y);
        bounds.LineTo(startLine.Points[1].X, startLine.Points[1].Y);
        bounds.LineTo(endLine.Points[1].X, endLine.Points[1].Y);
        bounds.LineTo(endLine.Points[0].X, endLine.Points[0].Y);

        LinearGradientBrush2 gradient;

        using (LinearGradientBrush lgBrush = new LinearGradientBrush(new PointF(startX, startY), new PointF(endX, endY), startColor, endColor))
        {
            // The gradient rectangle runs from the transformed start point to the transformed end
            // point; its width and height can be negative when the axis points left or up.
            gradient = new LinearGradientBrush2(new RectangleF(startX, startY, endX - startX, endY - startY),
                ArgbColor.FromColor(startColor), ArgbColor.FromColor(endColor));
        }

        // Fifty intervals give 51 stops at positions 0, 0.02, …, 1, each colored by the function
        // at the matching domain value.
        int colorPaletteLength = 50;
        ArrayList colorStops = new ArrayList();

        for (int i = 0; i <= colorPaletteLength; i++)
        {
            float domain = domainFrom + i * (domainTo - domainFrom) / colorPaletteLength;
            Color color = this.GetRGBColor(new float[] { domain }, m_Function, m_ColorSpace);
            colorStops.Add(new ColorStop(ArgbColor.FromRgb(color.R, color.G, color.B), i * 1f / colorPaletteLength));
        }

        gradient.SetColorStops((ColorStop[])colorStops.ToArray(typeof(ColorStop)));
        // Inserting at the front twice leaves the bounds path first and the gradient second, ahead
        // of the items the two lines added.
        element.Items.Insert(0, gradient);
        element.Items.Insert(0, bounds.GetNativeObject());

        return element;
    }

    /// <summary>
    /// 创建一颜色渐变的画笔
    /// 使用System.Drawing.Drawing2D.LinearGradientBrush实现
    /// </summary>
    private Brush GetPatternType2(PdfObject matrix)
    {
        float x0 = (this.m_Coords.GetItem(0) as PdfNumber).GetFloatValue();
        float y0 = (this.m_Coords.GetItem(1) as PdfNumber).GetFloatValue();
        float x1 = (this.m_Coords.GetItem(2) as PdfNumber).GetFloatValue();
        float y1 = (this.m_Coords.GetItem(3) as PdfNumber).GetFloatValue();

        // A zero-length axis has no direction, so no brush is made and the caller gets null.
        if (x0 == x1 && y0 == y1)
        {
            return null;
        }

        float domainFrom = 0f;
        float domainTo = 1f;

        if (this.m_Domain != null)
        {
            domainFrom = (this.m_Domain.GetItem(0) as PdfNumber).GetFloatValue();
            domainTo = (this.m_Domain.GetItem(1) as PdfNumber).GetFloatValue();
        }

        Color colorFrom = this.GetRGBColor(new float[] { domainFrom }, m_Function, m_ColorSpace);
        Color colorTo = this.GetRGBColor(new float[] { domainTo }, m_Function, m_ColorSpace);

        // The blend positions must start at 0 and end at 1; i/50 gives exactly 0 for i = 0 and 1
        // for i = 50.
        int colorPaletteLength = 50;
        Color[] colorPalette = new Color[colorPaletteLength + 1];
        float[] pointPalette = new float[colorPaletteLength + 1];

        for (int i = 0; i <= colorPaletteLength; i++)
        {
            float domain = domainFrom + i * (domainTo - domainFrom) / colorPaletteLength;

            colorPalette[i] = this.GetRGBColor(new float[] { domain },
                m_Function, m_ColorSpace);
            pointPalette[i] = i * 1f / colorPaletteLength * 1f;
        }

        ColorBlend colorBlend = new ColorBlend();
        colorBlend.Colors = colorPalette;
        colorBlend.Positions = pointPalette;

        // The y coordinates are negated to mirror the vertical axis, and the matrix offset dy
        // below is negated to match.
        LinearGradientBrush lgBrush = new LinearGradientBrush(new PointF(x0, -y0),
                                                              new PointF(x1, -y1),
                                                              colorFrom,
                                                              colorTo);
        lgBrush.InterpolationColors = colorBlend;

        // Only an array with at least six entries is used; anything else leaves the brush
        // untransformed.
        if (matrix != null && matrix is PdfArray)
        {
            PdfArray array = matrix as PdfArray;

            if (array.GetCount() >= 6)
            {
                float m11 = (array.GetItem(0) as PdfNumber).GetFloatValue();
                float m12 = (array.GetItem(1) as PdfNumber).GetFloatValue();
                float m21 = (array.GetItem(2) as PdfNumber).GetFloatValue();
                float m22 = (array.GetItem(3) as PdfNumber).GetFloatValue();
                float dx = (array.GetItem(4) as PdfNumber).GetFloatValue();
                float dy = (array.GetItem(5) as PdfNumber).GetFloatValue();

                lgBrush.MultiplyTransform(new Matrix(m11, m12, m21, m22, dx, -dy), MatrixOrder.Append);
            }
        }

        // Only a purely horizontal or vertical axis longer than one unit tiles with flipping. For
        // example, (0,0) to (0,100) tiles, while (0,0) to (0,0.5) and (0,0) to (30,40) do not.
        if ((x0 == x1 && Math.Abs(y1 - y0) > 1f) || (y0 == y1 && Math.Abs(x1 - x0) > 1f))
        {
            lgBrush.WrapMode = WrapMode.TileFlipXY;
        }

        return lgBrush;
    }

    /// <summary>
    /// 创建一颜色渐变的画笔
    /// 使用System.Drawing.Drawing2D.PathGradientBrush实现
    /// </summary>
    private Brush GetPatternType3(PdfObject matrix)
    {
        float domainFrom = 0f;
        float domainTo = 1f;

        if (this.m_Domain != null)
        {
            domainFrom = (this.m_Domain.GetItem(0) as PdfNumber).GetFloatValue();
            domainTo = (this.m_Domain.GetItem(1) as PdfNumber).GetFloatValue();
        }

        float valueX = (this.m_Coords.GetItem(0) as PdfNumber).GetFloatValue();
        float valueY = (this.m_Coords.GetItem(1) as PdfNumber).GetFloatValue();
        float valueR = (this.m_Coords.GetItem(2) as PdfNumber).GetFloatValue();
        float nextValueX = (this.m_Coords.GetItem(3) as PdfNumber).GetFloatValue();
        float nextValueY = (this.m_Coords.GetItem(4) as PdfNumber).GetFloatValue();
        float nextValueR = (this.m_Coords.GetItem(5) as PdfNumber).GetFloatValue();

        // Returns null when neither radius is positive (the comparison is also false for NaN),
        // because no circle could be added to the path.
        if (!(valueR > 0f) && !(nextValueR > 0f))
        {
            return null;
        }

        // An empty domain would divide by zero when normalizing, so no brush is made.
        if (domainTo == domainFrom)
        {
            return null;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        // The step count follows the distance between the centers and always lies between 50 and
        // MaxRadialSteps.
        int colorLength = RadialStepCount(valueX, valueY, nextValueX, nextValueY);

        Color[] colorPalette = new Color[colorLength + 1];

        for (int i = 0; i <= colorLength; i++)
        {
            float domain = domainFrom + i * (domainTo - domainFrom) / colorLength;

            // This works out to i / colorLength, a fraction from 0 to 1 that drives both the
            // circle interpolation and the function input. For Coords (0,0,0, 100,0,50) there are
            // 100 steps, and step 50 gives t = 0.5, a circle at (50, 0) with radius 25.
            float currentIndex = (domain - domainFrom) / (domainTo - domainFrom);

            float posiX = valueX + currentIndex * (nextValueX - valueX);
            float posiY = valueY + currentIndex * (nextValueY - valueY);
            float posiR = valueR + currentIndex * (nextValueR - valueR);

            Color color = this.GetRGBColor(new float[] { currentIndex },
                m_Function, m_ColorSpace);

            colorPalette[i] = color;
            // Circles with radius 0 or less are skipped, so the path can hold fewer figures than
            // there are palette colors.
            this.AddEllipse(posiX, posiY, posiR, graphicsPath);
        }

        PathGradientBrush pathBrush = new PathGradientBrush(graphicsPath);

        // A zero start radius makes the start center the focal point with the start color;
        // otherwise a zero end radius makes the end center the focal point with the end color.
        if (valueR == 0f)
        {
            pathBrush.CenterColor = this.GetRGBColor(new float[] { domainFrom }, m_Function, m_ColorSpace);
            pathBrush.CenterPoint = new PointF(valueX, valueY);
        }
        else if (nextValueR == 0f)
        {
            pathBrush.CenterColor = this.GetRGBColor(new float[] { domainTo }, m_Function, m_ColorSpace);
            pathBrush.CenterPoint = new PointF(nextValueX, nextValueY);
        }

        pathBrush.SurroundColors = colorPalette;

        if (matrix != null && matrix is PdfArray)
        {
            PdfArray array = matrix as PdfArray;

            if (array.GetCount() >= 6)
            {
                float m11 = (array.GetItem(0) as PdfNumber).GetFloatValue();
                float m12 = (array.GetItem(1) as PdfNumber).GetFloatValue();
                float m21 = (array.GetItem(2) as PdfNumber).GetFloatValue();
                float m22 = (array.GetItem(3) as PdfNumber).GetFloatValue();
                float dx = (array.GetItem(4) as PdfNumber).GetFloatValue();
                float dy = (array.GetItem(5) as PdfNumber).GetFloatValue();

                // The matrix replaces the brush transform instead of being appended, and dy is
                // negated as in the axial brush.
                pathBrush.Transform = new Matrix(m11, m12, m21, m22, dx, -dy);
            }
        }

        return pathBrush;
    }

    /// <summary>
    /// 在图纸上绘制轴向渐变
    /// </summary>
    private void PaintAxial()
    {
        float x0 = (this.m_Coords.GetItem(0) as PdfNumber).GetFloatValue();
        float y0 = (this.m_Coords.GetItem(1) as PdfNumber).GetFloatValue();
        float x1 = (this.m_Coords.GetItem(2) as PdfNumber).GetFloatValue();
        float y1 = (this.m_Coords.GetItem(3) as PdfNumber).GetFloatValue();

        float domainFrom = 0f;
        float domainTo = 1f;

        if (this.m_Domain != null)
        {
            domainFrom = (this.m_Domain.GetItem(0) as PdfNumber).GetFloatValue();
            domainTo = (this.m_Domain.GetItem(1) as PdfNumber).GetFloatValue();
        }

        Color colorFrom = this.GetRGBColor(new float[] { domainFrom }, m_Function, m_ColorSpace);
        Color colorTo = this.GetRGBColor(new float[] { domainTo }, m_Function, m_ColorSpace);

        int colorPaletteLength = 50;
        Color[] colorPalette = new Color[colorPaletteLength + 1];
        float[] pointPalette = new float[colorPaletteLength + 1];

        for (int i = 0; i <= colorPaletteLength; i++)
        {
            float domain = domainFrom + i * (domainTo - domainFrom) / colorPaletteLength;

            colorPalette[i] = this.GetRGBColor(new float[] { domain },
                m_Function, m_ColorSpace);
            pointPalette[i] = i * 1f / colorPaletteLength;
        }

        ColorBlend colorBlend = new ColorBlend();
        colorBlend.Colors = colorPalette;
        colorBlend.Positions = pointPalette;

        LinearGradientBrush lgBrush = new LinearGradientBrush(new PointF(x0, -y0),
                                                              new PointF(x1, -y1),
                                                              colorFrom,
                                                              colorTo);
        lgBrush.InterpolationColors = colorBlend;

        // The region filled is the Graphics clip, so the caller must set the clip to the shaded
        // shape first.
        m_Graphics.FillRegion(lgBrush, m_Graphics.Clip);
        lgBrush.Dispose();
    }

    /// <summary>
    /// 在图纸上绘制径向渐变
    /// </summary>
    private void PaintRadial()
    {
        float domainFrom = 0f;
        float domainTo = 1f;

        if (this.m_Domain != null)
        {
            domainFrom = (this.m_Domain.GetItem(0) as PdfNumber).GetFloatValue();
            domainTo = (this.m_Domain.GetItem(1) as PdfNumber).GetFloatValue();
        }

        float valueX = (this.m_Coords.GetItem(0) as PdfNumber).GetFloatValue();
        float valueY = (this.m_Coords.GetItem(1) as PdfNumber).GetFloatValue();
        float valueR = (this.m_Coords.GetItem(2) as PdfNumber).GetFloatValue();
        float nextValueX = (this.m_Coords.GetItem(3) as PdfNumber).GetFloatValue();
        float nextValueY = (this.m_Coords.GetItem(4) as PdfNumber).GetFloatValue();
        float nextValueR = (this.m_Coords.GetItem(5) as PdfNumber).GetFloatValue();

        // Nothing is drawn when neither radius is positive or when the domain is empty, matching
        // the null cases of GetPatternType3.
        if (!(valueR > 0f) && !(nextValueR > 0f))
        {
            return;
        }

        if (domainTo == domainFrom)
        {
            return;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        int colorLength = RadialStepCount(valueX, valueY, nextValueX, nextValueY);

        Color[] colorPalette = new Color[colorLength + 1];

        for (int i = 0; i <= colorLength; i++)
        {
            float domain = domainFrom + i * (domainTo - domainFrom) / colorLength;

            float currentIndex = (domain - domainFrom) / (domainTo - domainFrom);

            float posiX = valueX + currentIndex * (nextValueX - valueX);
            float posiY = valueY + currentIndex * (nextValueY - valueY);
            float posiR = valueR + currentIndex * (nextValueR - valueR);

            Color color = this.GetRGBColor(new float[] { currentIndex },
                m_Function, m_ColorSpace);

            colorPalette[i] = color;
            this.AddEllipse(posiX, posiY, posiR, graphicsPath);
        }

        PathGradientBrush pathBrush = new PathGradientBrush(graphicsPath);

        if (valueR == 0f)
        {
            pathBrush.CenterColor = this.GetRGBColor(new float[] { domainFrom }, m_Function, m_ColorSpace);
            pathBrush.CenterPoint = new PointF(valueX, valueY);
        }
        else if (nextValueR == 0f)
        {
            pathBrush.CenterColor = this.GetRGBColor(new float[] { domainTo }, m_Function, m_ColorSpace);
            pathBrush.CenterPoint = new PointF(nextValueX, nextValueY);
        }

        pathBrush.SurroundColors = colorPalette;

        // Extension applies only when the end circle is larger than the start circle: Extend entry
        // 1 picks the end color, otherwise entry 0 picks the start color.
        if (this.m_Extend != null && this.m_Extend is PdfArray)
        {
            Color extendColor = Color.Empty;

            if (nextValueR > valueR && ((this.m_Extend as PdfArray).GetItem(1) as PdfBooleanObject).GetBoolValue())
            {
                extendColor = this.GetRGBColor(new float[] { domainTo }, m_Function, m_ColorSpace);
            }
            else if (valueR < nextValueR && ((this.m_Extend as PdfArray).GetItem(0) as PdfBooleanObject).GetBoolValue())
            {
                extendColor = this.GetRGBColor(new float[] { domainFrom }, m_Function, m_ColorSpace);
            }

            if (extendColor != Color.Empty)
            {
                // The solid extension fill goes down first, so the gradient painted next covers it
                // wherever the path reaches.
                m_Graphics.FillRegion(new SolidBrush(extendColor), m_Graphics.Clip);
            }
        }

        m_Graphics.FillRegion(pathBrush, m_Graphics.Clip);
    }

    /// <summary>
    /// 生成一个椭圆形的区域
    /// </summary>
    /// <param name="X">椭圆的中心X</param>
    /// <param name="Y">椭圆的中心Y</param>
    /// <param name="R">椭圆的半径R</param>
    /// <param name="path">图形路径</param>
    private void AddEllipse(float X, float Y, float R, GraphicsPath path)
    {
        if (R > 0)
        {
            path.AddEllipse(X - R, Y - R, 2 * R, 2 * R);
        }
    }

    /// <summary>
    /// 计算径向渐变的采样步数
    /// </summary>
    private static int RadialStepCount(float x0, float y0, float x1, float y1)
    {
        double span = Math.Max((double)x1 - x0, (double)y1 - y0);

        if (double.IsNaN(span) || span < 50d)
        {
            return 50;
        }

        return span > MaxRadialSteps ? MaxRadialSteps : (int)span;
    }

    #region "转换RGB颜色"

    /// <summary>
    /// 转化为Color真实颜色 
    /// </summary>
    /// <param name="floatValues">浮点数组(RGB) </param> 
    /// <param name="func">渐变函数 </param>
    /// <param name="colorSpace">色彩空间  </param>
    /// <returns></returns>
    private Color GetRGBColor(float[] floatValues, PDFFunction[] func, PDFColorSpace colorSpace)
    {
        int length = func.Length;
        switch (length)
        {
            case 1:
                {
                    float[] colorFuncIndex = func[0].Calculate(floatValues);
                    float[] result = colorSpace.ToRGB(colorFuncIndex);
                    // The float components are scaled by 255 and cast to bytes; alpha is always
                    // 255.
                    return Color.FromArgb(255, (byte)(result[2] * 255), (byte)(result[1] * 255), (byte)(result[0] * 255));
                }
            case 3:
                {
                    float red = func[0].Calculate(floatValues)[0];
                    float green = func[1].Calculate(floatValues)[0];
                    float blue = func[2].Calculate(floatValues)[0];

                    float[] rgb = colorSpace.ToRGB(new float[] { red, green, blue });
                    return Color.FromArgb(255, (byte)(rgb[2] * 255), (byte)(rgb[1] * 255), (byte)(rgb[0] * 255));
                }
            case 4:
                {
                    double c = func[0].Calculate(floatValues)[0];
                    double m = func[1].Calculate(floatValues)[0];
                    double y = func[2].Calculate(floatValues)[0];
                    double k = func[3].Calculate(floatValues)[0];

                    double r, g, b;

                    TransformHelper.CmykToRgb(c, m, y, k, out r, out g, out b);

                    return Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
                }
            default:
                return Color.FromArgb(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// 转化为Color颜色
    /// </summary>
    /// <param name="floatValues">浮点数组(RGB)</param>
    /// <param name="colorSpace">色彩空间</param>
    /// <returns></returns>
    private Color GetRGBColor(float[] floatValues, PDFColorSpace colorSpace)
    {
        float[] temp = colorSpace.ToRGB(floatValues);
        return Color.FromArgb(255, (byte)(temp[2] * 255), (byte)(temp[1] * 255), (byte)(temp[0] * 255));
    }

    #endregion "转换RGB颜色"
}
