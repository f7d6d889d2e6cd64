using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Function;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.ViewLayer;

internal class ShadingRenderer
{
    private System.Drawing.Graphics graphics;
    private NumericPrimitive shadingType;
    private PdfDictionary shading;
    private PdfArray domain;
    private PdfArray bbox;
    private PdfArray coords;
    private LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace;
    private IStatusHolder background;
    private LanvoDex.General.Render.Function.PDFFunction[] functions;
    private IStatusHolder antiAlias;
    private IStatusHolder extend;
    private bool ready;

    // Upper limit of circles per radial blend; the largest page side PDF allows, in user units.
    private const int MaxRadialSteps = 14400;

    private static int RadialStepCount(float x0, float y0, float x1, float y1)
    {
        float span = Math.Max(x1 - x0, y1 - y0);
        if (!(span > 50f))
            return 50;
        return span < MaxRadialSteps ? (int)span : MaxRadialSteps;
    }

    internal AffineMatrix2 Transform()
    {
        if (shading != null && shading.ᜆ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 3)))
        {
            PdfArray ce = PdfCrossTable.Dereference(shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 3))) as PdfArray;
            return RenderObjectFactory.LayoutGlyphs(((NumericPrimitive)ce.ᜂ(0)).Priority(), ((NumericPrimitive)ce.ᜂ(1)).Priority(), ((NumericPrimitive)ce.ᜂ(2)).Priority(), ((NumericPrimitive)ce.ᜂ(3)).Priority(), ((NumericPrimitive)ce.ᜂ(4)).Priority(), ((NumericPrimitive)ce.ᜂ(5)).Priority(), LayerType.GDIPlus);
        }
        return RenderObjectFactory.LayoutGlyphs(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, LayerType.GDIPlus);
    }

    internal Color FallbackColor()
    {
        if (this.background != null)
        {

            PdfArray arr = PdfCrossTable.Dereference(this.background) as PdfArray;
            float[] comps = new float[arr.ᜊ()];
            for (int i = 0; i < arr.ᜊ(); i++)
                comps[i] = ((NumericPrimitive)arr.ᜂ(i)).Priority();

            return GetColor(comps, this.colorSpace);
        }

        return Color.Empty;
    }

    internal ShadingRenderer(System.Drawing.Graphics g, PdfDictionary dic, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorspace)
    {
        this.graphics = g;
        this.shading = dic;
        this.colorSpace = colorspace;
        InitDictData();
    }

    private void InitDictData()
    {
        IStatusHolder item = null;

        if (shading != null)
        {
            this.bbox = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10)) as PdfArray;
            this.background = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10));
            this.coords = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10)) as PdfArray;
            this.domain = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10)) as PdfArray;
            item = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10));

            if (item is PdfArray)
            {
                PdfArray array = item as PdfArray;
                if (array.ᜊ() != this.colorSpace.NumComponents)
                    throw new Exception(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10));
                this.functions = new LanvoDex.General.Render.Function.PDFFunction[array.ᜊ()];
                for (int i = 0; i < array.ᜊ(); i++)
                    this.functions[i] = LanvoDex.General.Render.Function.PDFFunction.Create(array.ᜂ(i));
            }
            else if (item != null)
            {
                this.functions = new LanvoDex.General.Render.Function.PDFFunction[1];
                this.functions[0] = LanvoDex.General.Render.Function.PDFFunction.Create(item);
            }

            this.shadingType = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10)) as NumericPrimitive;
            this.antiAlias = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10));
            this.extend = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 10));
        }
    }

    internal bool IsReady()
    {
        return ready;
    }

    internal void SetReady(bool value)
    {
        ready = value;
    }

    internal ShadingRenderer(PdfDictionary dic, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorspace, bool mask)
    {
        this.shading = dic;
        this.colorSpace = colorspace;
        this.SetReady(mask);
        InitDictData();
    }

    // The shading as a vector gradient path for the view layer (CreatePattern over IPageRenderer.CurrentPage/RenderState and the path and
    // gradient types sprᾴ/sprỢ/GradientPoint/GradientSpec/DrawParameters, which no folder holds): nothing calls it; the page renderer
    // (GraphicsRenderer, sh operator and shading patterns) paints shadings through CreateBrush/Paint.
#if LANVODEX_024_SHADING_VECTOR_PATH
    internal sprᾴ CreatePattern(IPageRenderer luma)
    {
        sprᾴ path = null;

        if (shading != null)
        {
            if (shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 6)) != null
                && (shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 6)) is NumericPrimitive))
            {
                shadingType = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 6)) as NumericPrimitive;
                int type = this.shadingType.IntValue;

                switch (type)
                {
                    case 2:
                        path = CreateAxialShadingPath(luma);
                        break;
                    case 3:
                        path = CreateRadialShadingPath(luma);
                        break;
                }
            }
        }
        return path;
    }

    private sprᾴ CreateRadialShadingPath(IPageRenderer luma)
    {
        sprᾴ path = new sprᾴ();
        path.ᜀ();

        TransformMatrix mtx = luma.RenderState().ᜏ().ᜇ();

        float t0 = 0f;
        float t1 = 1f;
        float x0 = ((NumericPrimitive)this.coords.ᜂ(0)).Priority();
        float y0 = ((NumericPrimitive)this.coords.ᜂ(1)).Priority();
        float r0 = ((NumericPrimitive)this.coords.ᜂ(2)).Priority();

        float x1 = ((NumericPrimitive)this.coords.ᜂ(3)).Priority();
        float y1 = ((NumericPrimitive)this.coords.ᜂ(4)).Priority();
        float r1 = ((NumericPrimitive)this.coords.ᜂ(5)).Priority();

        if (this.domain != null)
        {
            t0 = ((NumericPrimitive)this.domain.ᜂ(0)).Priority();
            t1 = ((NumericPrimitive)this.domain.ᜂ(1)).Priority();
        }

        TransformMatrix gx = RenderFactory.CreateMatrixFromValues(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, LayerType.PS);
        gx.ᜀ(mtx);
        MatrixTransform2 text = new MatrixTransform2(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);
        gx.ᜀ(text);
        DrawParameters clipoutpath = RenderFactory.CreateCanvasElement(LayerType.PS);
        clipoutpath.ᜁ(0f, 0f);
        clipoutpath.ᜂ(0, luma.PageCount());
        clipoutpath.ᜂ(luma.CurrentPage(), luma.PageCount());
        clipoutpath.ᜂ(luma.CurrentPage(), 0);


        DrawParameters clippath = RenderFactory.CreateCanvasElement(LayerType.PS);
        clippath.ᜁ(x0, y0);
        clippath.ᜂ(x0, y1);
        clippath.ᜂ(x1, y1);
        clippath.ᜂ(x1, y0);

        FallbackColor();
        int steps = 10;
        float delt = (t1 - t0) / steps;

        PdfColor color0 = new PdfColor();
        PdfColor color1 = new PdfColor();

        for (int n = steps; n > 0; n--)
        {
            PdfColor newcolor = new PdfColor(this.GetColor(new float[] { t0 + delt * n }, functions, colorSpace));

            if (n == steps)
            {
                color0 = color1 = newcolor;
            }
            else
            {
                float v = ((Color)color0.GetBoxedColor()).GetBrightness();
                float vv = ((Color)color1.GetBoxedColor()).GetBrightness();
                float newv = ((Color)newcolor.GetBoxedColor()).GetBrightness();
                if (v > newv)
                    color0 = newcolor;
                else if (vv < newv)
                    color1 = newcolor;
            }
        }

        float distance = (float)(Math.Sqrt(Math.Pow(luma.CurrentPage(), 2) + Math.Pow(luma.PageCount(), 2))) / 2;
        float dX = luma.CurrentPage() / 2, dY = luma.PageCount() / 2;
        float deltaW = distance - dX;
        float deltaH = distance - dY;

        PdfPath2 figurePath = new PdfPath2();
        RectangleF bounds = new RectangleF(-deltaW, -deltaH, luma.CurrentPage() + deltaW * 2f, luma.PageCount() + deltaH * 2f);
        PointF[] points = new PointF[13];
        FillCoonsControlPoints(bounds, points);
        PathFigure2 figure = new PathFigure2();
        figure.ᜂ(points);
        figurePath.ᜁ((ContentElement)figure);

        sprỢ gradient = new sprỢ(figurePath, new PointF(dX, dY));
        List<GradientPoint> stops = new List<GradientPoint>();
        stops.Add(new GradientPoint(ColorValue2.ᜀ((int)color0.Red(), (int)color0.Green(), (int)color0.Blue()), 0f));
        stops.Add(new GradientPoint(ColorValue2.ᜀ((int)color1.Red(), (int)color1.Green(), (int)color1.Blue()), 1f));
        ((GradientSpec)gradient).ᜀ(stops.ToArray());

        path.tru.Add(clipoutpath.ᜠ());
        path.tru.Add(gradient);

        return path;
    }

    internal static void FillCoonsControlPoints(RectangleF rect, PointF[] points)
    {
        float kappa = 0.2761424f;
        SizeF offset = new SizeF(rect.Width * kappa, rect.Height * kappa);
        PointF center = new PointF((rect.Left + rect.Right) / 2f, (rect.Top + rect.Bottom) / 2f);

        points[0].X = points[1].X = points[11].X = points[12].X = rect.Left;
        points[5].X = points[6].X = points[7].X = rect.Right;
        points[2].X = points[10].X = center.X - offset.Width;
        points[4].X = points[8].X = center.X + offset.Width;
        points[3].X = points[9].X = center.X;

        points[2].Y = points[3].Y = points[4].Y = rect.Top;
        points[8].Y = points[9].Y = points[10].Y = rect.Bottom;
        points[7].Y = points[11].Y = center.Y + offset.Height;
        points[1].Y = points[5].Y = center.Y - offset.Height;
        points[0].Y = points[12].Y = points[6].Y = center.Y;
    }

    private sprᾴ CreateAxialShadingPath(IPageRenderer luma)
    {
        sprᾴ path = new sprᾴ();
        path.tru.Clear();

        TransformMatrix pathctm = luma.RenderState().ᜏ();
        TransformMatrix grp = RenderFactory.CreateMatrixFromValues(pathctm.ᜀ(), pathctm.ᜁ(), pathctm.ᜂ(), pathctm.ᜃ(), pathctm.ᜄ(), pathctm.ᜅ(), LayerType.GDIPlus);

        float t0 = 0f;
        float t1 = 1f;
        float x0 = ((NumericPrimitive)this.coords.ᜂ(0)).Priority();
        float y0 = ((NumericPrimitive)this.coords.ᜂ(1)).Priority();
        float x1 = ((NumericPrimitive)this.coords.ᜂ(2)).Priority();
        float y1 = ((NumericPrimitive)this.coords.ᜂ(3)).Priority();

        if (this.domain != null)
        {
            t0 = ((NumericPrimitive)this.domain.ᜂ(0)).Priority();
            t1 = ((NumericPrimitive)this.domain.ᜂ(1)).Priority();
        }

        DrawParameters axis = RenderFactory.CreateCanvasElement(LayerType.GDIPlus);
        axis.ᜁ(x0, y0);
        axis.ᜂ(x0, y1);
        axis.ᜂ(x1, y1);
        axis.ᜂ(x1, y0);

        TransformMatrix gx = RenderFactory.CreateMatrixFromValues(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, LayerType.GDIPlus);
        gx.ᜀ(grp, System.Drawing.Drawing2D.MatrixOrder.Append);
        gx.ᜀ(Transform());
        axis.ᜂ(gx);

        GraphicsPath bounds = (GraphicsPath)axis.ᜠ();
        PointF[] point = bounds.PathPoints;
        float minx = point[0].X;
        float miny = point[0].Y;
        float maxx = point[2].X;
        float maxy = point[2].Y;

        Color startFunctionColor = GetColor(new float[] { t0 }, functions, colorSpace);
        Color endFunctionColor = GetColor(new float[] { t1 }, functions, colorSpace);
        Color startColor = Color.FromArgb(startFunctionColor.R, startFunctionColor.G, startFunctionColor.B);
        Color endColor = Color.FromArgb(endFunctionColor.R, endFunctionColor.G, endFunctionColor.B);

        float width = maxx - minx;
        float height = maxy - miny;

        bool[] extendFlags = new bool[2];
        if (this.extend != null)
        {
            extendFlags = new bool[] { ((PdfBoolean)((PdfArray)this.extend).ᜂ(0)).ᜃ(), ((PdfBoolean)((PdfArray)this.extend).ᜂ(1)).ᜃ() };
        }

        float startX = width > 0f ? 0 : luma.CurrentPage();
        float startY = height > 0f ? 0 : luma.PageCount();
        LinePlotLayer startLine = new LinePlotLayer(startX, startY, minx, miny, width, height, startColor);
        startLine.Draw(path, luma.CurrentPage(), luma.PageCount(), extendFlags[0]);

        float endX = width < 0f ? 0 : luma.CurrentPage();
        float endY = height < 0f ? 0 : luma.PageCount();
        LinePlotLayer endLine = new LinePlotLayer(endX, endY, maxx, maxy, width, height, endColor);
        endLine.Draw(path, luma.CurrentPage(), luma.PageCount(), extendFlags[1]);

        DrawParameters rect = RenderFactory.CreateCanvasElement(LayerType.PS);
        rect.ᜁ(startLine.Points[0].X, startLine.Points[0].Y);
        rect.ᜂ(startLine.Points[1].X, startLine.Points[1].Y);
        rect.ᜂ(endLine.Points[1].X, endLine.Points[1].Y);
        rect.ᜂ(endLine.Points[0].X, endLine.Points[0].Y);

        ActionBase2 brush;
        using (LinearGradientBrush lgrBrush = new LinearGradientBrush(new PointF(minx, miny), new PointF(maxx, maxy), startColor, endColor))
        {
            brush = new ActionBase2(new RectangleF(minx, miny, maxx - minx, maxy - miny), ColorValue2.ᜀ(startColor), ColorValue2.ᜀ(endColor));
        }

        int steps = 50;
        List<GradientPoint> stops = new List<GradientPoint>();
        for (int n = 0; n <= steps; n++)
        {
            float t = t0 + n * (t1 - t0) / steps;
            Color newcolor = this.GetColor(new float[] { t }, functions, colorSpace);
            stops.Add(new GradientPoint(ColorValue2.ᜀ(newcolor.R, newcolor.G, newcolor.B), n * 1f / steps));
        }

        brush.ᜀ(stops.ToArray());
        path.tru.Insert(0, brush);
        path.tru.Insert(0, rect.ᜠ());
        return path;
    }
#endif

    internal System.Drawing.Brush CreateBrush(IStatusHolder pc)
    {
        if (shading != null && shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 14)) != null)
        {
            if (shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 14)) is NumericPrimitive)
            {
                shadingType = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 14)) as NumericPrimitive;
                int type = this.shadingType.IntValue;
                switch (type)
                {
                    case 2:
                        return CreateAxialShading(pc);
                    case 3:
                        return CreateRadialShading(pc);
                }
            }
        }
        return null;
    }

    internal void Paint()
    {
        if (shading != null && shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 11)) != null)
        {
            if (shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 11)) is NumericPrimitive)
            {
                shadingType = shading.ᜈ(LanvoDex.Actions.PdfNamedAction.b("3e/7?/15", 11)) as NumericPrimitive;
                int type = this.shadingType.IntValue;
                switch (type)
                {
                    case 2:
                        DrawAxialShadingClip();
                        break;
                    case 3:
                        DrawRadialShadingClip();
                        break;
                }
            }
        }
    }

    private System.Drawing.Color GetColor(float[] input, LanvoDex.General.Render.Function.PDFFunction[] func, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
    {
        if (func.Length == 1)
        {
            float[] comps = func[0].Calculate(input);
            float[] rgb = colorSpace.ToRGB(comps);
            return System.Drawing.Color.FromArgb(255, (byte)(rgb[2] * 255), (byte)(rgb[1] * 255), (byte)(rgb[0] * 255));
        }
        else if (func.Length == 3)
        {
            float c1 = func[0].Calculate(input)[0];
            float c2 = func[1].Calculate(input)[0];
            float c3 = func[2].Calculate(input)[0];
            float[] result = colorSpace.ToRGB(new float[] { c1, c2, c3 });
            return System.Drawing.Color.FromArgb(255, (byte)(result[2] * 255), (byte)(result[1] * 255), (byte)(result[0] * 255));
        }
        else if (func.Length == 4)
        {
            double rc;
            double gc;
            double bc;

            float c1 = func[0].Calculate(input)[0];
            float c2 = func[1].Calculate(input)[0];
            float c3 = func[2].Calculate(input)[0];
            float c4 = func[3].Calculate(input)[0];
            PdfResolver.CmykToRgbPolynomial(c1, c2, c3, c4, out rc, out gc, out bc);
            return System.Drawing.Color.FromArgb(255, (byte)rc, (byte)gc, (byte)bc);
        }
        else
            return System.Drawing.Color.FromArgb(255, 255, 255, 255);
    }

    private System.Drawing.Color GetColor(float[] data, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
    {
        float[] rgb = colorSpace.ToRGB(data);
        return System.Drawing.Color.FromArgb(255, (byte)(rgb[2] * 255), (byte)(rgb[1] * 255), (byte)(rgb[0] * 255));
    }

    private System.Drawing.Brush CreateAxialShading(IStatusHolder pc)
    {
        float x0 = ((NumericPrimitive)this.coords.ᜂ(0)).Priority();
        float y0 = ((NumericPrimitive)this.coords.ᜂ(1)).Priority();
        float x1 = ((NumericPrimitive)this.coords.ᜂ(2)).Priority();
        float y1 = ((NumericPrimitive)this.coords.ᜂ(3)).Priority();
        if (x0 == x1 && y0 == y1)
        {
            return null;
        }

        float t0 = 0f;
        float t1 = 1f;
        if (this.domain != null)
        {
            t0 = ((NumericPrimitive)this.domain.ᜂ(0)).Priority();
            t1 = ((NumericPrimitive)this.domain.ᜂ(1)).Priority();
        }

        Color startColor = GetColor(new float[] { t0 }, functions, colorSpace);
        Color endColor = GetColor(new float[] { t1 }, functions, colorSpace);

        int step = 50;
        System.Drawing.Color[] surroundColors = new System.Drawing.Color[step + 1];
        float[] positions = new float[step + 1];
        for (int n = 0; n <= step; n++)
        {
            float x = t0 + n * (t1 - t0) / step;
            surroundColors[n] = this.GetColor(new float[] { x }, functions, colorSpace);
            positions[n] = n * 1f / step;
        }

        System.Drawing.Drawing2D.ColorBlend cBlend = new System.Drawing.Drawing2D.ColorBlend();
        cBlend.Colors = surroundColors;
        cBlend.Positions = positions;

        LinearGradientBrush lgrBrush = new LinearGradientBrush(new PointF(x0, -y0), new PointF(x1, -y1), startColor, endColor);
        lgrBrush.InterpolationColors = cBlend;

        if (pc is PdfArray)
        {
            PdfArray matrix = pc as PdfArray;
            if (matrix.ᜊ() >= 6)
            {
                float a = ((NumericPrimitive)matrix.ᜂ(0)).Priority();
                float b = ((NumericPrimitive)matrix.ᜂ(1)).Priority();
                float c = ((NumericPrimitive)matrix.ᜂ(2)).Priority();
                float d = ((NumericPrimitive)matrix.ᜂ(3)).Priority();
                float e = ((NumericPrimitive)matrix.ᜂ(4)).Priority();
                float f = ((NumericPrimitive)matrix.ᜂ(5)).Priority();
                lgrBrush.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f), System.Drawing.Drawing2D.MatrixOrder.Append);
            }
        }

        if ((x0 == x1 && Math.Abs(y1 - y0) > 1f) || (y0 == y1 && Math.Abs(x1 - x0) > 1f))
        {
            lgrBrush.WrapMode = WrapMode.TileFlipXY;
        }

        return lgrBrush;
    }

    private System.Drawing.Brush CreateRadialShading(IStatusHolder pc)
    {
        float t0 = 0f;
        float t1 = 1f;
        if (this.domain != null)
        {
            t0 = ((NumericPrimitive)this.domain.ᜂ(0)).Priority();
            t1 = ((NumericPrimitive)this.domain.ᜂ(1)).Priority();
        }

        float x0 = ((NumericPrimitive)this.coords.ᜂ(0)).Priority();
        float y0 = ((NumericPrimitive)this.coords.ᜂ(1)).Priority();
        float r0 = ((NumericPrimitive)this.coords.ᜂ(2)).Priority();
        float x1 = ((NumericPrimitive)this.coords.ᜂ(3)).Priority();
        float y1 = ((NumericPrimitive)this.coords.ᜂ(4)).Priority();
        float r1 = ((NumericPrimitive)this.coords.ᜂ(5)).Priority();

        if (!(r0 > 0f) && !(r1 > 0f))
        {
            return null;
        }
        if (t1 == t0)
        {
            return null;
        }

        GraphicsPath cpath = new GraphicsPath();
        int step = RadialStepCount(x0, y0, x1, y1);
        System.Drawing.Color[] surroundColors = new System.Drawing.Color[step + 1];
        for (int n = 0; n <= step; n++)
        {
            float t = t0 + n * (t1 - t0) / step;
            float s = (t - t0) / (t1 - t0);
            float cx = x0 + s * (x1 - x0);
            float cy = y0 + s * (y1 - y0);
            float cr = r0 + s * (r1 - r0);

            Color newcolor = this.GetColor(new float[] { s }, functions, colorSpace);
            surroundColors[n] = newcolor;
            AddCircle(cx, cy, cr, cpath);
        }

        System.Drawing.Drawing2D.PathGradientBrush pgb = new System.Drawing.Drawing2D.PathGradientBrush(cpath);
        if (r0 == 0f)
        {
            pgb.CenterColor = this.GetColor(new float[] { t0 }, functions, colorSpace);
            pgb.CenterPoint = new PointF(x0, y0);
        }
        else if (r1 == 0f)
        {
            pgb.CenterColor = this.GetColor(new float[] { t1 }, functions, colorSpace);
            pgb.CenterPoint = new PointF(x1, y1);
        }
        pgb.SurroundColors = surroundColors;

        if (pc is PdfArray)
        {
            PdfArray matrix = pc as PdfArray;
            if (matrix.ᜊ() >= 6)
            {
                float a = ((NumericPrimitive)matrix.ᜂ(0)).Priority();
                float b = ((NumericPrimitive)matrix.ᜂ(1)).Priority();
                float c = ((NumericPrimitive)matrix.ᜂ(2)).Priority();
                float d = ((NumericPrimitive)matrix.ᜂ(3)).Priority();
                float e = ((NumericPrimitive)matrix.ᜂ(4)).Priority();
                float f = ((NumericPrimitive)matrix.ᜂ(5)).Priority();
                pgb.Transform = new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f);
            }
        }

        return pgb;
    }

    private void AddCircle(float xCenter, float yCenter, float radius, GraphicsPath path)
    {
        if (radius > 0f)
            path.AddEllipse(xCenter - radius, yCenter - radius, 2f * radius, 2f * radius);
    }

    private void DrawAxialShadingClip()
    {
        float x0 = ((NumericPrimitive)this.coords.ᜂ(0)).Priority();
        float y0 = ((NumericPrimitive)this.coords.ᜂ(1)).Priority();
        float x1 = ((NumericPrimitive)this.coords.ᜂ(2)).Priority();
        float y1 = ((NumericPrimitive)this.coords.ᜂ(3)).Priority();
        float t0 = 0f;
        float t1 = 1f;
        if (domain != null)
        {
            t0 = ((NumericPrimitive)domain.ᜂ(0)).Priority();
            t1 = ((NumericPrimitive)domain.ᜂ(1)).Priority();
        }
        Color startColor = GetColor(new float[] { t0 }, functions, colorSpace);
        Color endColor = GetColor(new float[] { t1 }, functions, colorSpace);


        int step = 50;
        System.Drawing.Color[] surroundColors = new System.Drawing.Color[step + 1];
        float[] positions = new float[step + 1];

        int n = 0;
        while (n <= step)
        {
            float x = t0 + n * (t1 - t0) / step;
            Color newcolor = this.GetColor(new float[] { x }, functions, colorSpace);
            surroundColors[n] = newcolor;
            positions[n] = n * 1f / step;
            n++;
        }

        System.Drawing.Drawing2D.ColorBlend cBlend = new System.Drawing.Drawing2D.ColorBlend();
        cBlend.Colors = surroundColors;
        cBlend.Positions = positions;

        LinearGradientBrush lgrBrush = new LinearGradientBrush(new PointF(x0, -y0), new PointF(x1, -y1), startColor, endColor);

        lgrBrush.InterpolationColors = cBlend;

        graphics.FillRegion(lgrBrush, graphics.Clip);
        lgrBrush.Dispose();

    }

    private void DrawRadialShadingClip()
    {
        float t0 = 0f;
        float t1 = 1f;
        if (domain != null)
        {
            t0 = ((NumericPrimitive)domain.ᜂ(0)).Priority();
            t1 = ((NumericPrimitive)domain.ᜂ(1)).Priority();
        }

        float x0 = ((NumericPrimitive)this.coords.ᜂ(0)).Priority();
        float y0 = ((NumericPrimitive)this.coords.ᜂ(1)).Priority();
        float r0 = ((NumericPrimitive)this.coords.ᜂ(2)).Priority();
        float x1 = ((NumericPrimitive)this.coords.ᜂ(3)).Priority();
        float y1 = ((NumericPrimitive)this.coords.ᜂ(4)).Priority();
        float r1 = ((NumericPrimitive)this.coords.ᜂ(5)).Priority();

        if (!(r0 > 0f) && !(r1 > 0f))
            return;
        if (t1 == t0)
            return;

        GraphicsPath cpath = new GraphicsPath();
        int step = RadialStepCount(x0, y0, x1, y1);
        System.Drawing.Color[] surroundColors = new System.Drawing.Color[step + 1];
        int n = 0;
        while (n <= step)
        {
            float t = t0 + n * (t1 - t0) / step;
            float x = (t - t0) / (t1 - t0);
            float cx = x0 + x * (x1 - x0);
            float cy = y0 + x * (y1 - y0);
            float cd = r0 + x * (r1 - r0);

            Color newcolor = this.GetColor(new float[] { x }, functions, colorSpace);
            surroundColors[n] = newcolor;
            AddCircle(cx, cy, cd, cpath);
            n++;
        }

        System.Drawing.Drawing2D.PathGradientBrush pgb = new System.Drawing.Drawing2D.PathGradientBrush(cpath);
        if (r0 == 0f)
        {
            pgb.CenterColor = this.GetColor(new float[] { t0 }, functions, colorSpace);
            pgb.CenterPoint = new PointF(x0, y0);
        }
        else if (r1 == 0f)
        {
            pgb.CenterColor = this.GetColor(new float[] { t1 }, functions, colorSpace);
            pgb.CenterPoint = new PointF(x1, y1);
        }
        pgb.SurroundColors = surroundColors;

        if (extend != null && extend is PdfArray)
        {
            Color extendColor = Color.Empty;
            if (r1 > r0)
            {
                if (((PdfBoolean)((PdfArray)extend).ᜂ(1)).Value)
                    extendColor = this.GetColor(new float[] { t1 }, functions, colorSpace);
                else if (((PdfBoolean)((PdfArray)extend).ᜂ(0)).Value)
                    extendColor = this.GetColor(new float[] { t0 }, functions, colorSpace);
            }
            if (extendColor != Color.Empty)
            {
                using (SolidBrush extendBrush = new SolidBrush(extendColor))
                {
                    graphics.FillRegion(extendBrush, graphics.Clip);
                }
            }
        }

        graphics.FillRegion(pgb, graphics.Clip);
        pgb.Dispose();
    }
}
