/*
 * Turns a PDF shading dictionary into something drawable. Axial (type 2) and radial (type 3)
 * shadings become GDI+ brushes, direct fills of a Graphics clip region, or PathPainter lists of
 * paths and gradient sources. Each constructor calls ParseShading once, which caches the
 * coordinates, domain, color functions, background and extend entries in fields that every builder
 * reads. BuildPattern, CreateBrush and Paint each re-read the shading type number before
 * dispatching. Colors come from EvaluateColor, which runs the cached functions for a parameter
 * value and maps the result to RGB through the color space. Paint needs the constructor that takes
 * a Graphics, because the other constructor leaves it null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;
using LanvoDex.General.Render.ViewLayer;

/// <summary>
/// Holds one shading dictionary and the color space its function outputs are read in. All the brush
/// and painter builders work from the same cached fields.
/// </summary>
internal class ShadingRenderer
{
    /// <summary>
    /// Target for Paint, PaintAxial and PaintRadial. It stays null when the instance was built with
    /// the mirrored constructor.
    /// </summary>
    private Graphics graphics;
    /// <summary>
    /// Overwritten by BuildPattern, CreateBrush and Paint each time they read the type entry.
    /// </summary>
    private PdfNumber shadingType;
    private PdfDictionary shading;
    private PdfArray domain;
    private PdfArray boundingBox;
    private PdfArray coords;
    private PDFColorSpace colorSpace;
    private PdfObject background;
    /// <summary>
    /// Holds either one function whose output is the whole color vector, or one function per
    /// color-space component. It is null when the shading has no function entry, and EvaluateColor
    /// then fails on its Length.
    /// </summary>
    private PDFFunction[] functions;
    private PdfObject antiAlias;
    /// <summary>
    /// Expected to be an array of two booleans. BuildAxialPattern and PaintRadial read it.
    /// </summary>
    private PdfObject extend;
    private bool mirrored;

    internal Matrix2 ShadingMatrix
    {
        get
        {
            // Without a shading or without the matrix entry, the identity (1, 0, 0, 1, 0, 0) is
            // returned. Otherwise the entry is resolved through PdfReferenceResolver and its first
            // six items are read as numbers in order. A shorter array or non-numeric items fail on
            // the casts.
            if (shading == null || !shading.jqv(PdfNamedAction.b("", 17)))
            {
                return GraphicsFactory.alls(1f, 0f, 0f, 1f, 0f, 0f, LayerType.GDIPlus);
            }
            PdfArray matrix = PdfReferenceResolver.ahif(shading.jqk(PdfNamedAction.b("", 17))) as PdfArray;
            return GraphicsFactory.alls(
                (matrix.aovl(0) as PdfNumber).adkw(),
                (matrix.aovl(1) as PdfNumber).adkw(),
                (matrix.aovl(2) as PdfNumber).adkw(),
                (matrix.aovl(3) as PdfNumber).adkw(),
                (matrix.aovl(4) as PdfNumber).adkw(),
                (matrix.aovl(5) as PdfNumber).adkw(),
                LayerType.GDIPlus);
        }
    }

    internal Color FillColor
    {
        get
        {
            // Color.Empty means there is no background. Otherwise every array entry is read as a
            // number and converted through ConvertColor, so the array length must suit
            // colorSpace.ToRGB.
            if (background == null)
            {
                return Color.Empty;
            }
            PdfArray values = PdfReferenceResolver.ahif(background) as PdfArray;
            float[] components = new float[values.aovm()];
            for (int i = 0; i < values.aovm(); i++)
            {
                components[i] = (values.aovl(i) as PdfNumber).adkw();
            }
            return ConvertColor(components, colorSpace);
        }
    }

    internal bool IsMirrored
    {
        get
        {
            return mirrored;
        }
    }

    internal void SetMirrored(bool value)
    {
        mirrored = value;
    }

    /// <summary>
    /// Used for direct painting: Paint and its helpers draw into this Graphics.
    /// </summary>
    internal ShadingRenderer(Graphics graphics, PdfDictionary shading, PDFColorSpace colorSpace)
    {
        this.graphics = graphics;
        this.shading = shading;
        this.colorSpace = colorSpace;
        ParseShading();
    }

    /// <summary>
    /// Builds an instance without a Graphics, so only BuildPattern and CreateBrush can be used. In
    /// this class the mirrored flag is only stored and returned by IsMirrored.
    /// </summary>
    internal ShadingRenderer(PdfDictionary shading, PDFColorSpace colorSpace, bool mirrored)
    {
        this.shading = shading;
        this.colorSpace = colorSpace;
        SetMirrored(mirrored);
        ParseShading();
    }

    /// <summary>
    /// A null shading leaves every field null. The function entry may be an array, which must hold
    /// exactly NumComponents functions or an exception is thrown. It may also be a single function
    /// object, which is wrapped in a one-element array.
    /// </summary>
    private void ParseShading()
    {
        if (shading == null)
        {
            return;
        }
        boundingBox = shading.jqk(PdfNamedAction.b("", 12)) as PdfArray;
        background = shading.jqk(PdfNamedAction.b("", 12));
        coords = shading.jqk(PdfNamedAction.b("", 12)) as PdfArray;
        domain = shading.jqk(PdfNamedAction.b("", 12)) as PdfArray;
        PdfObject function = shading.jqk(PdfNamedAction.b("", 12));
        if (function != null)
        {
            // Example: a three-component color space needs an array of three functions, and
            // EvaluateColor later takes the first output of each.
            if (function is PdfArray)
            {
                PdfArray functionArray = function as PdfArray;
                if (functionArray.aovm() != colorSpace.NumComponents)
                {
                    throw new Exception(PdfNamedAction.b("", 12));
                }
                functions = new PDFFunction[functionArray.aovm()];
                for (int i = 0; i < functionArray.aovm(); i++)
                {
                    functions[i] = PDFFunction.coc(functionArray.aovl(i));
                }
            }
            else
            {
                functions = new PDFFunction[1];
                functions[0] = PDFFunction.coc(function);
            }
        }
        shadingType = shading.jqk(PdfNamedAction.b("", 12)) as PdfNumber;
        antiAlias = shading.jqk(PdfNamedAction.b("", 12));
        extend = shading.jqk(PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Returns null when there is no shading, no type entry, a non-numeric type, or any type other
    /// than 2 or 3.
    /// </summary>
    internal PathPainter BuildPattern(FontSource source)
    {
        PathPainter painter = null;
        if (shading == null)
        {
            return painter;
        }
        if (shading.jqk(PdfNamedAction.b("", 6)) == null)
        {
            return painter;
        }
        if (!(shading.jqk(PdfNamedAction.b("", 6)) is PdfNumber))
        {
            return painter;
        }
        shadingType = shading.jqk(PdfNamedAction.b("", 6)) as PdfNumber;
        int type = shadingType.adkv();
        switch (type)
        {
            case 2:
                painter = BuildAxialPattern(source);
                break;
            case 3:
                painter = BuildRadialPattern(source);
                break;
        }
        return painter;
    }

    /// <summary>
    /// Approximates a radial shading with one two-stop path gradient. It samples the functions,
    /// keeps the darkest and the brightest sample, and spreads them from the page center outward
    /// over a circle that encloses the whole page. The painter list receives the page outline path,
    /// then the brush.
    /// </summary>
    private PathPainter BuildRadialPattern(FontSource source)
    {
        PathPainter painter = new PathPainter();
        painter.DisposeAll();
        Matrix2 pageMatrix = source.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb().__n4ec9599fc203d176a301536c();
        float t0 = 0f;
        float t1 = 0f;
        float x0 = (coords.aovl(0) as PdfNumber).adkw();
        float y0 = (coords.aovl(1) as PdfNumber).adkw();
        float r0 = (coords.aovl(2) as PdfNumber).adkw();
        float x1 = (coords.aovl(3) as PdfNumber).adkw();
        float y1 = (coords.aovl(4) as PdfNumber).adkw();
        float r1 = (coords.aovl(5) as PdfNumber).adkw();
        if (domain != null)
        {
            t0 = (domain.aovl(0) as PdfNumber).adkw();
            t1 = (domain.aovl(1) as PdfNumber).adkw();
        }

        Matrix2 transform = GraphicsFactory.alls(1f, 0f, 0f, 1f, 0f, 0f, LayerType.PS);
        transform.__n7902699be42c8a8e46fbbb45(pageMatrix);
        AffineMatrix identity = new AffineMatrix(1f, 0f, 0f, 1f, 0f, 0f);
        transform.__n7902699be42c8a8e46fbbb45((Matrix2)identity);

        // Builds a rectangle from the origin to page width by height. It is added to the painter
        // list before the brush.
        PdfGraphicsContext pagePath = GraphicsFactory.allu(LayerType.PS);
        pagePath.__n2c624232cdd221771294dfbb(0f, 0f);
        pagePath.__n19581e27de7ced00ff1ce50b(0f, (float)source.__n7688b6ef52555962d008fff8());
        pagePath.__n19581e27de7ced00ff1ce50b((float)source.__nc837649cce43f2729138e72c(), (float)source.__n7688b6ef52555962d008fff8());
        pagePath.__n19581e27de7ced00ff1ce50b((float)source.__nc837649cce43f2729138e72c(), 0f);

        PdfGraphicsContext circleBounds = GraphicsFactory.allu(LayerType.PS);
        circleBounds.__n2c624232cdd221771294dfbb(x0, y0);
        circleBounds.__n19581e27de7ced00ff1ce50b(x0, y1);
        circleBounds.__n19581e27de7ced00ff1ce50b(r1, y1);
        circleBounds.__n19581e27de7ced00ff1ce50b(r1, y0);

        _ = FillColor;
        // Ten samples run from t0 + 10*step down to t0 + step, so t0 itself is never sampled.
        // Example: domain [0, 1] gives step 0.1 and samples 1.0, 0.9, ..., 0.1. Without a domain
        // both ends stay 0, and every sample is taken at 0.
        int steps = 10;
        float step = (t1 - t0) / steps;
        ColorHolder darkest = new ColorHolder();
        ColorHolder brightest = new ColorHolder();
        for (int k = steps; k > 0; k--)
        {
            ColorHolder current = new ColorHolder(EvaluateColor(new float[] { t0 + step * k }, functions, colorSpace));
            // The first sample seeds both extremes. Each later sample replaces the darkest if it
            // is dimmer, otherwise the brightest if it is brighter, judged by Color.GetBrightness.
            if (k == steps)
            {
                darkest = brightest = current;
            }
            else
            {
                float darkestBrightness = ((Color)darkest.__n811786ad1ae74adfdd20dd03()).GetBrightness();
                float brightestBrightness = ((Color)brightest.__n811786ad1ae74adfdd20dd03()).GetBrightness();
                float currentBrightness = ((Color)current.__n811786ad1ae74adfdd20dd03()).GetBrightness();
                if (darkestBrightness > currentBrightness)
                {
                    darkest = current;
                }
                else if (brightestBrightness < currentBrightness)
                {
                    brightest = current;
                }
            }
        }

        // The radius is half the page diagonal, so the circle reaches every page corner. Example:
        // a 600 by 800 page has diagonal 1000, radius 500, center (300, 400) and margins 200 and
        // 100, giving bounds (-200, -100, 1000, 1000).
        float radius = (float)Math.Sqrt(Math.Pow((double)source.__nc837649cce43f2729138e72c(), 2d) + Math.Pow((double)source.__n7688b6ef52555962d008fff8(), 2d)) / 2f;
        float centerX = source.__nc837649cce43f2729138e72c() / 2;
        float centerY = source.__n7688b6ef52555962d008fff8() / 2;
        float marginX = radius - centerX;
        float marginY = radius - centerY;
        AxisShapeGroup shapes = new AxisShapeGroup();
        RectangleF bounds = new RectangleF(-marginX, -marginY, source.__nc837649cce43f2729138e72c() + marginX * 2f, source.__n7688b6ef52555962d008fff8() + marginY * 2f);
        // Thirteen points are one start point plus four cubic segments of three points each, the
        // layout SetCircleControlPoints fills.
        PointF[] controlPoints = new PointF[13];
        SetCircleControlPoints(bounds, controlPoints);
        PathFigure2 figure = new PathFigure2();
        figure.AddBeziers(controlPoints);
        shapes.igq((ChildElement)figure);
        // Centered on the page center, the gradient runs from the darkest color at offset 0 to the
        // brightest at offset 1.
        PathGradientBrush2 brush = new PathGradientBrush2(shapes, new PointF(centerX, centerY));
        List<ColorStop> stops = new List<ColorStop>();
        stops.Add(new ColorStop(ColorValue2.aaof((int)darkest.jus(), (int)darkest.jut(), (int)darkest.juu()), 0f));
        stops.Add(new ColorStop(ColorValue2.aaof((int)brightest.jus(), (int)brightest.jut(), (int)brightest.juu()), 1f));
        brush.wbf(stops.ToArray());
        painter.andy.Add(pagePath.__n811786ad1ae74adfdd20dd03());
        painter.andy.Add(brush);
        return painter;
    }

    /// <summary>
    /// Fills points[0..12] with a closed four-segment cubic Bézier that approximates the ellipse
    /// inscribed in rect. It starts and ends at the left middle and passes the top, right and
    /// bottom midpoints at indexes 3, 6 and 9. The array needs at least 13 elements. Kappa is
    /// applied to the full width and height, which equals the usual 0.5523 handle length relative
    /// to the half-axes.
    /// </summary>
    internal static void SetCircleControlPoints(RectangleF rect, PointF[] points)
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

    /// <summary>
    /// Maps the axis end points to device space. It then lays out a solid start-color strip before
    /// the axis, a solid end-color strip after it, and a band between them filled with a 51-stop
    /// linear gradient. The band path and the gradient go to the front of the painter list, ahead
    /// of whatever the strips added.
    /// </summary>
    private PathPainter BuildAxialPattern(FontSource source)
    {
        PathPainter painter = new PathPainter();
        painter.andy.Clear();
        Matrix2 pageMatrix = source.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb();
        // Copies the six components of the page matrix into a GDI+ layer matrix.
        Matrix2 deviceMatrix = GraphicsFactory.alls(pageMatrix.__n4fc82b26aecb47d2868c4efb(), pageMatrix.__n6b51d431df5d7f141cbececc(), pageMatrix.__n3fdba35f04dc8c462986c992(), pageMatrix.__n8527a891e224136950ff32ca(), pageMatrix.__ne629fa6598d732768f7c726b(), pageMatrix.__nb17ef6d19c7a5b1ee83b907c(), LayerType.GDIPlus);
        float t0 = 0f;
        float t1 = 0f;
        float x0 = (coords.aovl(0) as PdfNumber).adkw();
        float y0 = (coords.aovl(1) as PdfNumber).adkw();
        float x1 = (coords.aovl(2) as PdfNumber).adkw();
        float y1 = (coords.aovl(3) as PdfNumber).adkw();
        if (domain != null)
        {
            t0 = (domain.aovl(0) as PdfNumber).adkw();
            t1 = (domain.aovl(1) as PdfNumber).adkw();
        }

        // The axis end points become opposite corners of a rectangle, so after the transform they
        // can be read back as path points 0 and 2.
        PdfGraphicsContext axis = GraphicsFactory.allu(LayerType.GDIPlus);
        axis.__n2c624232cdd221771294dfbb(x0, y0);
        axis.__n19581e27de7ced00ff1ce50b(x0, y1);
        axis.__n19581e27de7ced00ff1ce50b(x1, y1);
        axis.__n19581e27de7ced00ff1ce50b(x1, y0);
        // Starts from the identity, appends the page matrix, then multiplies by the shading's own
        // matrix, and applies the result to the rectangle.
        Matrix2 transform = GraphicsFactory.alls(1f, 0f, 0f, 1f, 0f, 0f, LayerType.GDIPlus);
        transform.__n7902699be42c8a8e46fbbb45(deviceMatrix, MatrixOrder.Append);
        transform.__n7902699be42c8a8e46fbbb45(ShadingMatrix);
        axis.__n19581e27de7ced00ff1ce50b(transform);
        GraphicsPath axisPath = (GraphicsPath)axis.__n811786ad1ae74adfdd20dd03();
        PointF[] axisPoints = axisPath.PathPoints;
        float startX = axisPoints[0].X;
        float startY = axisPoints[0].Y;
        float endX = axisPoints[2].X;
        float endY = axisPoints[2].Y;

        // The colors at the domain ends are rebuilt with FromArgb(r, g, b), which makes them fully
        // opaque.
        Color startSource = EvaluateColor(new float[] { t0 }, functions, colorSpace);
        Color endSource = EvaluateColor(new float[] { t1 }, functions, colorSpace);
        Color startColor = Color.FromArgb(startSource.R, startSource.G, startSource.B);
        Color endColor = Color.FromArgb(endSource.R, endSource.G, endSource.B);
        float deltaX = endX - startX;
        float deltaY = endY - startY;
        // Both flags default to false. When present, the extend entry must be an array of two
        // booleans, one for the start strip and one for the end strip.
        bool[] extendFlags = new bool[2];
        if (extend != null)
        {
            extendFlags = new bool[]
            {
                ((extend as PdfArray).aovl(0) as PdfBoolean).abdt(),
                ((extend as PdfArray).aovl(1) as PdfBoolean).abdt()
            };
        }

        // The start strip anchors at the page corner behind the start point along the axis
        // direction. With both deltas positive that is (0, 0); a delta of zero or below uses the
        // page width or height on that axis instead.
        float startCornerX = deltaX > 0f ? 0 : source.__nc837649cce43f2729138e72c();
        float startCornerY = deltaY > 0f ? 0 : source.__n7688b6ef52555962d008fff8();
        GradientStrip startStrip = new GradientStrip(startCornerX, startCornerY, startX, startY, deltaX, deltaY, startColor);
        startStrip.juq(painter, (float)source.__nc837649cce43f2729138e72c(), (float)source.__n7688b6ef52555962d008fff8(), extendFlags[0]);

        // The end strip anchors at the opposite corner ahead of the end point, for example (width,
        // height) when both deltas are positive.
        float endCornerX = deltaX < 0f ? 0 : source.__nc837649cce43f2729138e72c();
        float endCornerY = deltaY < 0f ? 0 : source.__n7688b6ef52555962d008fff8();
        GradientStrip endStrip = new GradientStrip(endCornerX, endCornerY, endX, endY, deltaX, deltaY, endColor);
        endStrip.juq(painter, (float)source.__nc837649cce43f2729138e72c(), (float)source.__n7688b6ef52555962d008fff8(), extendFlags[1]);

        // The band is the four-sided shape between the two strips, built from the first two jup
        // points of each strip.
        PdfGraphicsContext band = GraphicsFactory.allu(LayerType.PS);
        band.__n2c624232cdd221771294dfbb(startStrip.jup[0].X, startStrip.jup[0].Y);
        band.__n19581e27de7ced00ff1ce50b(startStrip.jup[1].X, startStrip.jup[1].Y);
        band.__n19581e27de7ced00ff1ce50b(endStrip.jup[1].X, endStrip.jup[1].Y);
        band.__n19581e27de7ced00ff1ce50b(endStrip.jup[0].X, endStrip.jup[0].Y);

        LinearGradientSource gradient;
        using (LinearGradientBrush gdiBrush = new LinearGradientBrush(new PointF(startX, startY), new PointF(endX, endY), startColor, endColor))
        {
            gradient = new LinearGradientSource(new RectangleF(startX, startY, endX - startX, endY - startY), ColorValue2.aaof(startColor), ColorValue2.aaof(endColor));
        }

        // Stop k samples t = t0 + k*(t1 - t0)/50 and sits at offset k/50. Example: with domain [0,
        // 2], k = 25 gives t = 1 at offset 0.5.
        int stopCount = 50;
        ArrayList stops = new ArrayList();
        for (int k = 0; k <= stopCount; k++)
        {
            float t = t0 + k * (t1 - t0) / stopCount;
            Color color = EvaluateColor(new float[] { t }, functions, colorSpace);
            stops.Add(new ColorStop(ColorValue2.aaof(color.R, color.G, color.B), k * 1f / stopCount));
        }
        gradient.wbf((ColorStop[])stops.ToArray(typeof(ColorStop)));
        // Inserting at index 0 twice leaves the band path first and the gradient second.
        painter.andy.Insert(0, gradient);
        painter.andy.Insert(0, band.__n811786ad1ae74adfdd20dd03());
        return painter;
    }

    /// <summary>
    /// Dispatches like BuildPattern: type 2 gives an axial brush, type 3 a radial one, and a
    /// missing, non-numeric or other type gives null. The matrix argument may be null or anything
    /// but an array of at least six items, and then no pattern transform is applied.
    /// </summary>
    internal Brush CreateBrush(PdfObject matrix)
    {
        if (shading == null)
        {
            return null;
        }
        if (shading.jqk(PdfNamedAction.b("", 8)) == null)
        {
            return null;
        }
        if (!(shading.jqk(PdfNamedAction.b("", 8)) is PdfNumber))
        {
            return null;
        }
        shadingType = shading.jqk(PdfNamedAction.b("", 8)) as PdfNumber;
        int type = shadingType.adkv();
        switch (type)
        {
            case 2:
                return CreateAxialBrush(matrix);
            case 3:
                return CreateRadialBrush(matrix);
        }
        return null;
    }

    /// <summary>
    /// Draws the shading straight into the stored Graphics over its whole clip region. It does
    /// nothing for a missing, non-numeric or unsupported type.
    /// </summary>
    internal void Paint()
    {
        if (shading == null)
        {
            return;
        }
        if (shading.jqk(PdfNamedAction.b("", 19)) == null)
        {
            return;
        }
        if (!(shading.jqk(PdfNamedAction.b("", 19)) is PdfNumber))
        {
            return;
        }
        shadingType = shading.jqk(PdfNamedAction.b("", 19)) as PdfNumber;
        int type = shadingType.adkv();
        switch (type)
        {
            case 2:
                PaintAxial();
                return;
            case 3:
                PaintRadial();
                return;
        }
    }

    /// <summary>
    /// With one function, its whole output vector goes through the color space. With three
    /// functions, each one's first output becomes one component before conversion. With four, the
    /// outputs go to MatrixUtil.myj as four separate values, bypassing the color space. Any other
    /// count returns opaque white. Converted channels are scaled by 255 and cast to byte.
    /// </summary>
    private Color EvaluateColor(float[] input, PDFFunction[] colorFunctions, PDFColorSpace space)
    {
        if (colorFunctions.Length == 1)
        {
            float[] values = colorFunctions[0].Calculate(input);
            float[] rgb = space.ToRGB(values);
            return Color.FromArgb(255, (byte)(rgb[2] * 255f), (byte)(rgb[1] * 255f), (byte)(rgb[0] * 255f));
        }
        switch (colorFunctions.Length)
        {
            case 3:
            {
                float first = colorFunctions[0].Calculate(input)[0];
                float second = colorFunctions[1].Calculate(input)[0];
                float third = colorFunctions[2].Calculate(input)[0];
                float[] rgb = space.ToRGB(new float[] { first, second, third });
                return Color.FromArgb(255, (byte)(rgb[2] * 255f), (byte)(rgb[1] * 255f), (byte)(rgb[0] * 255f));
            }
            case 4:
            {
                float cyan = colorFunctions[0].Calculate(input)[0];
                float magenta = colorFunctions[1].Calculate(input)[0];
                float yellow = colorFunctions[2].Calculate(input)[0];
                float black = colorFunctions[3].Calculate(input)[0];
                double red;
                double green;
                double blue;
                MatrixUtil.myj((double)cyan, (double)magenta, (double)yellow, (double)black, out red, out green, out blue);
                return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
            }
        }
        return Color.FromArgb(255, 255, 255, 255);
    }

    /// <summary>
    /// Converts a plain component vector, such as the background, with the same scaling as the
    /// single-function branch of EvaluateColor.
    /// </summary>
    private Color ConvertColor(float[] components, PDFColorSpace space)
    {
        float[] rgb = space.ToRGB(components);
        return Color.FromArgb(255, (byte)(rgb[2] * 255f), (byte)(rgb[1] * 255f), (byte)(rgb[0] * 255f));
    }

    /// <summary>
    /// Projects point (px, py) onto the segment from (x0, y0) to (x1, y1) and maps the fraction
    /// into [t0, t1]. Points before the start clamp to t0 and points past the end to t1. Example:
    /// segment (0,0)-(10,0), point (5,3), domain [0,1] gives t = 50/100 = 0.5. Equal end points
    /// make t NaN, every comparison is false, and t1 is returned.
    /// </summary>
    private float ProjectParameter(float x0, float y0, float x1, float y1, float t0, float t1, float px, float py)
    {
        float t = ((x1 - x0) * (px - x0) + (y1 - y0) * (py - y0)) / ((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
        if (t < 0f)
        {
            return t0;
        }
        if (t >= 0f && t <= 1f)
        {
            return t0 + (t1 - t0) * t;
        }
        return t1;
    }

    /// <summary>
    /// Builds a horizontal gradient over the unit square and places it only through the matrix. A
    /// domain, when present, must hold four numbers. The start color is evaluated at (d1, d3) and
    /// the end color at (d0, d2), so the functions receive two inputs.
    /// </summary>
    private Brush CreateUnitAxialBrush(PdfObject matrix)
    {
        Color startColor;
        Color endColor;
        float m11, m12, m21, m22, dx, dy;
        float d0 = 0f;
        float d1 = 1f;
        float d2 = 0f;
        float d3 = 1f;
        if (domain != null)
        {
            d0 = (domain.aovl(0) as PdfNumber).adkw();
            d1 = (domain.aovl(1) as PdfNumber).adkw();
            d2 = (domain.aovl(2) as PdfNumber).adkw();
            d3 = (domain.aovl(3) as PdfNumber).adkw();
        }
        startColor = EvaluateColor(new float[] { d1, d3 }, functions, colorSpace);
        endColor = EvaluateColor(new float[] { d0, d2 }, functions, colorSpace);
        m11 = 1f;
        m12 = 0f;
        m21 = 0f;
        m22 = 1f;
        dx = 0f;
        dy = 0f;
        if (matrix != null && matrix is PdfArray)
        {
            PdfArray values = matrix as PdfArray;
            if (values.aovm() >= 6)
            {
                m11 = (values.aovl(0) as PdfNumber).adkw();
                m12 = (values.aovl(1) as PdfNumber).adkw();
                m21 = (values.aovl(2) as PdfNumber).adkw();
                m22 = (values.aovl(3) as PdfNumber).adkw();
                dx = (values.aovl(4) as PdfNumber).adkw();
                dy = (values.aovl(5) as PdfNumber).adkw();
            }
        }
        RectangleF unit = new RectangleF(new PointF(0f, 0f), new SizeF(1f, 1f));
        LinearGradientBrush brush = new LinearGradientBrush(unit, startColor, endColor, 0f);
        // The vertical translation is negated to match the axial builders, which place the axis
        // end points at negated y.
        brush.MultiplyTransform(new Matrix(m11, m12, m21, m22, dx, -dy), MatrixOrder.Append);
        return brush;
    }

    /// <summary>
    /// Returns null for a zero-length axis, since coinciding end points give the gradient no
    /// direction.
    /// </summary>
    private Brush CreateAxialBrush(PdfObject matrix)
    {
        float x0 = (coords.aovl(0) as PdfNumber).adkw();
        float y0 = (coords.aovl(1) as PdfNumber).adkw();
        float x1 = (coords.aovl(2) as PdfNumber).adkw();
        float y1 = (coords.aovl(3) as PdfNumber).adkw();
        if (x0 == x1 && y0 == y1)
        {
            return null;
        }
        float t0 = 0f;
        float t1 = 1f;
        if (domain != null)
        {
            t0 = (domain.aovl(0) as PdfNumber).adkw();
            t1 = (domain.aovl(1) as PdfNumber).adkw();
        }
        Color startColor = EvaluateColor(new float[] { t0 }, functions, colorSpace);
        Color endColor = EvaluateColor(new float[] { t1 }, functions, colorSpace);
        // Fifty-one evenly spaced samples become an interpolation blend, so a non-linear function
        // is followed piecewise rather than only by its two end colors.
        int stopCount = 50;
        Color[] colors = new Color[stopCount + 1];
        float[] positions = new float[stopCount + 1];
        for (int k = 0; k <= stopCount; k++)
        {
            float t = t0 + k * (t1 - t0) / stopCount;
            colors[k] = EvaluateColor(new float[] { t }, functions, colorSpace);
            positions[k] = k * 1f / stopCount * 1f;
        }
        ColorBlend blend = new ColorBlend();
        blend.Colors = colors;
        blend.Positions = positions;
        // Both end points are placed at negated y.
        LinearGradientBrush brush = new LinearGradientBrush(new PointF(x0, -y0), new PointF(x1, -y1), startColor, endColor);
        brush.InterpolationColors = blend;
        if (matrix != null && matrix is PdfArray)
        {
            PdfArray values = matrix as PdfArray;
            if (values.aovm() >= 6)
            {
                float m11 = (values.aovl(0) as PdfNumber).adkw();
                float m12 = (values.aovl(1) as PdfNumber).adkw();
                float m21 = (values.aovl(2) as PdfNumber).adkw();
                float m22 = (values.aovl(3) as PdfNumber).adkw();
                float dx = (values.aovl(4) as PdfNumber).adkw();
                float dy = (values.aovl(5) as PdfNumber).adkw();
                brush.MultiplyTransform(new Matrix(m11, m12, m21, m22, dx, -dy), MatrixOrder.Append);
            }
        }
        // Tile flipping is switched on only for an axis that is exactly vertical or exactly
        // horizontal and longer than one unit. A diagonal axis keeps the default wrap mode.
        if ((x0 == x1 && Math.Abs(y1 - y0) > 1f) || (y0 == y1 && Math.Abs(x1 - x0) > 1f))
        {
            brush.WrapMode = WrapMode.TileFlipXY;
        }
        return brush;
    }

    /// <summary>
    /// Builds the same 51-stop blended brush as CreateAxialBrush, without the pattern matrix or the
    /// wrap-mode change. It fills the clip region of the stored Graphics, then disposes the brush.
    /// </summary>
    private void PaintAxial()
    {
        float x0 = (coords.aovl(0) as PdfNumber).adkw();
        float y0 = (coords.aovl(1) as PdfNumber).adkw();
        float x1 = (coords.aovl(2) as PdfNumber).adkw();
        float y1 = (coords.aovl(3) as PdfNumber).adkw();
        float t0 = 0f;
        float t1 = 1f;
        if (domain != null)
        {
            t0 = (domain.aovl(0) as PdfNumber).adkw();
            t1 = (domain.aovl(1) as PdfNumber).adkw();
        }
        Color startColor = EvaluateColor(new float[] { t0 }, functions, colorSpace);
        Color endColor = EvaluateColor(new float[] { t1 }, functions, colorSpace);
        int stopCount = 50;
        Color[] colors = new Color[stopCount + 1];
        float[] positions = new float[stopCount + 1];
        for (int k = 0; k <= stopCount; k++)
        {
            float t = t0 + k * (t1 - t0) / stopCount;
            colors[k] = EvaluateColor(new float[] { t }, functions, colorSpace);
            positions[k] = k * 1f / stopCount;
        }
        ColorBlend blend = new ColorBlend();
        blend.Colors = colors;
        blend.Positions = positions;
        LinearGradientBrush brush = new LinearGradientBrush(new PointF(x0, -y0), new PointF(x1, -y1), startColor, endColor);
        brush.InterpolationColors = blend;
        graphics.FillRegion(brush, graphics.Clip);
        brush.Dispose();
    }

    /// <summary>
    /// A radius of zero or below adds nothing to the path.
    /// </summary>
    private void AddCircle(float centerX, float centerY, float radius, GraphicsPath path)
    {
        if (radius > 0f)
        {
            path.AddEllipse(centerX - radius, centerY - radius, 2f * radius, 2f * radius);
        }
    }

    /// <summary>
    /// Returns start when from is 0, and otherwise end when to is 0. Otherwise it returns end minus
    /// the full difference divided by (to - from). Example: start 2, end 10, from 1, to 3 gives 10
    /// - 8/2 = 6.
    /// </summary>
    private float Interpolate(float start, float end, float from, float to)
    {
        if (from == 0f)
        {
            return start;
        }
        if (to == 0f)
        {
            return end;
        }
        return end - (end - start) / (to - from);
    }

    /// <summary>
    /// The step count is the larger of the x and y distances from the first center to the second,
    /// truncated, capped at 1000 and raised to at least 50. Example: centers 300 apart in x and 20
    /// in y give 300. A negative or small span gives 50.
    /// </summary>
    private static int GetRadialStepCount(float x0, float y0, float x1, float y1)
    {
        const int maxSteps = 1000;
        float span = Math.Max(x1 - x0, y1 - y0);
        int count = span > maxSteps ? maxSteps : (int)span;
        return Math.Max(count, 50);
    }

    /// <summary>
    /// Approximates a radial shading by adding count + 1 interpolated circles to one path, with one
    /// surround color per circle. Returns null when both radii are zero or below. It also returns
    /// null when t1 equals t0, which would make the computation of s divide by zero.
    /// </summary>
    private Brush CreateRadialBrush(PdfObject matrix)
    {
        float t0 = 0f;
        float t1 = 1f;
        if (domain != null)
        {
            t0 = (domain.aovl(0) as PdfNumber).adkw();
            t1 = (domain.aovl(1) as PdfNumber).adkw();
        }
        float x0 = (coords.aovl(0) as PdfNumber).adkw();
        float y0 = (coords.aovl(1) as PdfNumber).adkw();
        float r0 = (coords.aovl(2) as PdfNumber).adkw();
        float x1 = (coords.aovl(3) as PdfNumber).adkw();
        float y1 = (coords.aovl(4) as PdfNumber).adkw();
        float r1 = (coords.aovl(5) as PdfNumber).adkw();
        if (r0 <= 0f && r1 <= 0f)
        {
            return null;
        }
        if (t1 == t0)
        {
            return null;
        }
        GraphicsPath path = new GraphicsPath();
        int count = GetRadialStepCount(x0, y0, x1, y1);
        Color[] surround = new Color[count + 1];
        for (int k = 0; k <= count; k++)
        {
            // s is the fraction k/count, between 0 and 1. Centers and radii interpolate linearly
            // in s, and the functions are evaluated at s, not at t.
            float t = t0 + k * (t1 - t0) / count;
            float s = (t - t0) / (t1 - t0);
            float cx = x0 + s * (x1 - x0);
            float cy = y0 + s * (y1 - y0);
            float radius = r0 + s * (r1 - r0);
            Color color = EvaluateColor(new float[] { s }, functions, colorSpace);
            surround[k] = color;
            AddCircle(cx, cy, radius, path);
        }
        PathGradientBrush brush = new PathGradientBrush(path);
        // A zero start radius puts the center point on the start center, with the color at t0.
        // Otherwise a zero end radius puts it on the end center, with the color at t1. With
        // neither, the brush keeps its default center.
        if (r0 == 0f)
        {
            brush.CenterColor = EvaluateColor(new float[] { t0 }, functions, colorSpace);
            brush.CenterPoint = new PointF(x0, y0);
        }
        else if (r1 == 0f)
        {
            brush.CenterColor = EvaluateColor(new float[] { t1 }, functions, colorSpace);
            brush.CenterPoint = new PointF(x1, y1);
        }
        brush.SurroundColors = surround;
        if (matrix != null && matrix is PdfArray)
        {
            PdfArray values = matrix as PdfArray;
            if (values.aovm() >= 6)
            {
                float m11 = (values.aovl(0) as PdfNumber).adkw();
                float m12 = (values.aovl(1) as PdfNumber).adkw();
                float m21 = (values.aovl(2) as PdfNumber).adkw();
                float m22 = (values.aovl(3) as PdfNumber).adkw();
                float dx = (values.aovl(4) as PdfNumber).adkw();
                float dy = (values.aovl(5) as PdfNumber).adkw();
                // The matrix replaces the brush transform rather than being appended, with the
                // vertical translation negated.
                brush.Transform = new Matrix(m11, m12, m21, m22, dx, -dy);
            }
        }
        return brush;
    }

    /// <summary>
    /// Uses the same circle sampling as CreateRadialBrush, without a pattern matrix, and draws
    /// straight into the clip region of the stored Graphics.
    /// </summary>
    private void PaintRadial()
    {
        float t0 = 0f;
        float t1 = 1f;
        if (domain != null)
        {
            t0 = (domain.aovl(0) as PdfNumber).adkw();
            t1 = (domain.aovl(1) as PdfNumber).adkw();
        }
        float x0 = (coords.aovl(0) as PdfNumber).adkw();
        float y0 = (coords.aovl(1) as PdfNumber).adkw();
        float r0 = (coords.aovl(2) as PdfNumber).adkw();
        float x1 = (coords.aovl(3) as PdfNumber).adkw();
        float y1 = (coords.aovl(4) as PdfNumber).adkw();
        float r1 = (coords.aovl(5) as PdfNumber).adkw();
        if (r0 <= 0f && r1 <= 0f)
        {
            return;
        }
        if (t1 == t0)
        {
            return;
        }
        GraphicsPath path = new GraphicsPath();
        int count = GetRadialStepCount(x0, y0, x1, y1);
        Color[] surround = new Color[count + 1];
        for (int k = 0; k <= count; k++)
        {
            float t = t0 + k * (t1 - t0) / count;
            float s = (t - t0) / (t1 - t0);
            float cx = x0 + s * (x1 - x0);
            float cy = y0 + s * (y1 - y0);
            float radius = r0 + s * (r1 - r0);
            Color color = EvaluateColor(new float[] { s }, functions, colorSpace);
            surround[k] = color;
            AddCircle(cx, cy, radius, path);
        }
        PathGradientBrush brush = new PathGradientBrush(path);
        if (r0 == 0f)
        {
            brush.CenterColor = EvaluateColor(new float[] { t0 }, functions, colorSpace);
            brush.CenterPoint = new PointF(x0, y0);
        }
        else if (r1 == 0f)
        {
            brush.CenterColor = EvaluateColor(new float[] { t1 }, functions, colorSpace);
            brush.CenterPoint = new PointF(x1, y1);
        }
        brush.SurroundColors = surround;
        // Before the gradient, the clip may be flooded with a solid extension color. Both branches
        // need r1 greater than r0. The end color is used when the second extend flag is set,
        // otherwise the start color when the first is set. EvaluateColor always returns an opaque
        // FromArgb color, never Color.Empty, so a matched branch always fills.
        if (extend != null && extend is PdfArray)
        {
            Color extendColor = Color.Empty;
            if (r1 > r0 && ((extend as PdfArray).aovl(1) as PdfBoolean).abdt())
            {
                extendColor = EvaluateColor(new float[] { t1 }, functions, colorSpace);
            }
            else if (r0 < r1 && ((extend as PdfArray).aovl(0) as PdfBoolean).abdt())
            {
                extendColor = EvaluateColor(new float[] { t0 }, functions, colorSpace);
            }
            if (extendColor != Color.Empty)
            {
                graphics.FillRegion(new SolidBrush(extendColor), graphics.Clip);
            }
        }
        // Drawn after any solid fill, so the gradient lies on top.
        graphics.FillRegion(brush, graphics.Clip);
    }

    /// <summary>
    /// Reads bit widths for coordinates and components from the shading, 8 each by default. If the
    /// shading is a MetadataStream, it rewinds the stream data and decodes records until the
    /// decoder yields a flag above 3.
    /// </summary>
    private void ReadMeshPatches()
    {
        int bitsPerCoordinate = 8;
        if (shading.jqv(PdfNamedAction.b("", 0)))
        {
            bitsPerCoordinate = DictionaryReader.pkg(shading.jqk(PdfNamedAction.b("", 0))).adkv();
        }
        int bitsPerComponent = 8;
        if (shading.jqv(PdfNamedAction.b("", 0)))
        {
            bitsPerComponent = DictionaryReader.pkg(shading.jqk(PdfNamedAction.b("", 0))).adkv();
        }
        if (shading.jqv(PdfNamedAction.b("", 0)))
        {
            DictionaryReader.pkg(shading.jqk(PdfNamedAction.b("", 0))).adkv();
        }
        MetadataStream stream = (object)shading as MetadataStream;
        if (stream == null)
        {
            return;
        }
        // The stream is prepared and rewound to position 0 before the reader wraps it, so decoding
        // starts at the first byte.
        stream.snc();
        stream.smw().Position = 0L;
        stream.smy();
        ChunkReader reader = new ChunkReader(stream.smw());
        FunctionDecoder decoder = new FunctionDecoder(reader, bitsPerCoordinate, bitsPerComponent);
        DecodeState state = new DecodeState();
        byte flag = decoder.xfx();
        // Flag 0 starts a new state from scratch, and flags 1 to 3 each derive the next state from
        // the previous one through a different decoder call. Each pass then reads the next flag,
        // so any value above 3 ends the loop.
        while (flag <= 3)
        {
            switch (flag)
            {
                case 0:
                    state = decoder.xfy();
                    break;
                case 1:
                    state = decoder.xfy(state);
                    break;
                case 2:
                    state = decoder.xfx(state);
                    break;
                case 3:
                    state = decoder.xfz(state);
                    break;
            }
            flag = decoder.xfx();
        }
    }
}
