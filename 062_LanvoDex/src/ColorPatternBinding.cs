/*
 * Turns PDF axial (type 2) and radial (type 3) shading dictionaries into drawing output. The
 * constructors cache the dictionary entries through GetValue. After that, Draw paints straight
 * onto a stored Graphics, CreateBrush returns a GDI+ brush for the caller, and BuildShading
 * produces a ShadingFill of path and brush pairs for output through a PsGraphicsWriter. Each path
 * samples the shading function over its Domain, maps the result through the colour space into an
 * opaque Color, and spreads those colours along a gradient axis or across concentric ellipses. The
 * shading type is re-read from the dictionary on each call, and any other type yields nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;

using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.Function;
using LanvoDex.General.Render.ColorSpace;

//Render shading patterns of type 2 and 3
class ColorPatternBinding
{

    //used for drawing shading function on graphics
    private Graphics m_graphics;
    /// <summary>
    /// Cached entries of the shading dictionary, filled once by GetValue; each is null when the
    /// entry is absent or is of another object type, because every read uses an as-cast.
    /// </summary>
    private PdfNumber m_shadingType;
    private PdfDictionary m_shading;
    private PdfArray m_coords;
    private PdfArray m_funDomain;
    private PdfArray m_bbox;
    private PDFColorSpace m_colorSpace;
    private PDFFunction m_function;
    /// <summary>
    /// Background, AntiAlias and Extend are kept as raw objects and are type-checked or cast only
    /// at the point where they are used.
    /// </summary>
    private PdfObject m_background;
    private PdfObject m_antiAlias;
    private PdfObject m_extend;
    private bool m_isCrossForm;
    //upper bound for the number of interpolation rings of a radial shading
    private const int MaxRadialSteps = 4096;
    /// <summary>
    /// Reads and writes m_isCrossForm, the flag passed to the second constructor.
    /// </summary>
    internal bool Visible
    {
        get { return m_isCrossForm; }
        set { m_isCrossForm = value; }
    }
    /// <summary>
    /// construct class
    /// </summary>
    internal ColorPatternBinding(Graphics g, PdfDictionary shading, PDFColorSpace colorSpace)
    {
        // Only this constructor stores a Graphics, so Draw, which fills m_graphics' clip region,
        // works only on instances built here.
        m_graphics = g;
        m_shading = shading;
        m_colorSpace = colorSpace;
        GetValue();
    }
    //construct class
    internal ColorPatternBinding(PdfDictionary shading, PDFColorSpace colorSpace, bool crossForm)
    {
        // No Graphics is kept here, so instances from this constructor suit CreateBrush and
        // BuildShading but not Draw.
        m_colorSpace = colorSpace;
        m_shading = shading;
        Visible = crossForm;
        GetValue();
    }

    /// <summary>
    /// get dictionary's value
    /// </summary>
    private void GetValue()
    {
        // A null dictionary leaves every field null; the entry points then return null,
        // Color.Empty, the identity matrix or do nothing, because each checks m_shading or
        // m_background again.
        if (m_shading == null)
            return;

        // /ShadingType
        m_shadingType = m_shading["ShadingType"] as PdfNumber;

        // /Coords
        m_coords = m_shading["Coords"] as PdfArray;

        // /Domain
        m_funDomain = m_shading["Domain"] as PdfArray;

        // /Function
        PdfObject function = m_shading["Function"];
        // The function object is built once here and reused for every colour sample taken by the
        // render methods.
        if (function != null)
            m_function = PDFFunction.CreateFunction(function);

        // /BBox
        m_bbox = m_shading["BBox"] as PdfArray;

        // /Background
        m_background = m_shading["Background"];

        // /AntiAlias
        m_antiAlias = m_shading["AntiAlias"];

        // /Extend
        m_extend = m_shading["Extend"];
    }

    /// <summary>
    /// Matrix
    /// </summary>
    internal AffineMatrix2 Transform
    {
        get
        {
            // With no /Matrix entry the identity matrix is returned, so callers such as
            // BuildLinearShading can always multiply by this property.
            if (m_shading == null || !m_shading.ContainsKey("Matrix"))
                return PDFRenderUtils.LayoutGlyphs(1, 0, 0, 1, 0, 0, LayerType.GDIPlus);

            // The six array entries a b c d e f are passed in order, so the array must hold at
            // least six numbers.
            PdfArray matrix = PdfDocumentWriter2.Dereference(m_shading["Matrix"]) as PdfArray;
            return PDFRenderUtils.LayoutGlyphs(
                ((PdfNumber)matrix[0]).GetIndex(),
                ((PdfNumber)matrix[1]).GetIndex(),
                ((PdfNumber)matrix[2]).GetIndex(),
                ((PdfNumber)matrix[3]).GetIndex(),
                ((PdfNumber)matrix[4]).GetIndex(),
                ((PdfNumber)matrix[5]).GetIndex(), LayerType.GDIPlus);
        }
    }

    /// <summary>
    /// Background color
    /// </summary>
    internal Color BaseColor
    {
        get
        {
            if (m_background == null)
                return Color.Empty;

            // Each /Background component goes straight through the colour space, without the
            // shading function.
            PdfArray background = PdfDocumentWriter2.Dereference(m_background) as PdfArray;
            float[] values = new float[background.Count];
            for (int i = 0; i < background.Count; i++)
            {
                values[i] = ((PdfNumber)background[i]).GetIndex();
            }
            return Calculate(values, m_colorSpace);
        }
    }

    /// <summary>
    /// Shader Function
    /// </summary>
    internal Brush CreateBrush(PdfObject obj)
    {
        // Dispatch on /ShadingType: 2 gives a LinearGradientBrush, 3 gives a PathGradientBrush,
        // and anything else or a missing entry gives null. obj is an optional six-number matrix
        // applied to the brush.
        if (m_shading != null && m_shading["ShadingType"] != null && m_shading["ShadingType"] is PdfNumber)
        {
            m_shadingType = (PdfNumber)m_shading["ShadingType"];
            int shadingType = m_shadingType.GetStatus();
            if (shadingType == 2)
                return LinearShadingPatternRender(obj);
            else if (shadingType == 3)
                return RadialShadingPatternRender(obj);
            else
                return null;
        }
        return null;
    }

    /// <summary>
    /// Paint Shader on Target Graphics
    /// </summary>
    internal void Draw()
    {
        // Same dispatch as CreateBrush, but it fills the whole clip region of m_graphics and
        // returns nothing; other shading types are ignored.
        if (m_shading != null && m_shading["ShadingType"] != null && m_shading["ShadingType"] is PdfNumber)
        {
            m_shadingType = (PdfNumber)m_shading["ShadingType"];
            int shadingType = m_shadingType.GetStatus();
            if (shadingType == 2)
                this.LinearShadingPatternRender();
            else if (shadingType == 3)
                this.RadialShadingPatternRender();
        }
    }

    #region Shading Pattern Type 2
    //read function and shading, draw pattern
    private void LinearShadingPatternRender()
    {
        // Coords must hold at least four numbers, x0 y0 x1 y1, the two ends of the gradient axis.
        float BeginX = ((PdfNumber)m_coords[0]).GetIndex();
        float BeginY = ((PdfNumber)m_coords[1]).GetIndex();
        float EndX = ((PdfNumber)m_coords[2]).GetIndex();
        float EndY = ((PdfNumber)m_coords[3]).GetIndex();
        // Domain defaults to 0..1 when the entry is absent.
        float DomainBegin = 0, DomainEnd = 1;
        if (m_funDomain != null)
        {
            DomainBegin = ((PdfNumber)m_funDomain[0]).GetIndex();
            DomainEnd = ((PdfNumber)m_funDomain[1]).GetIndex();
        }
        Color ColorBegin = Calculate(new float[] { DomainBegin }, m_function, m_colorSpace);
        Color ColorEnd = Calculate(new float[] { DomainEnd }, m_function, m_colorSpace);

        // Fifty intervals give 51 evenly spaced samples. With Domain 0..1, i = 10 samples t = 0.2
        // and places that colour at position 0.2. Positions start at 0 and end exactly at 1, as
        // ColorBlend requires.
        int Steps = 50;
        Color[] cs = new Color[Steps + 1];
        float[] fs = new float[Steps + 1];
        for (int i = 0; i <= Steps; i++)
        {
            float ColorComponent = DomainBegin + i * (DomainEnd - DomainBegin) / Steps;
            cs[i] = Calculate(new float[] { ColorComponent }, m_function, m_colorSpace);
            fs[i] = i * 1f / Steps * 1f;
        }
        ColorBlend cb = new System.Drawing.Drawing2D.ColorBlend();
        cb.Colors = cs;
        cb.Positions = fs;

        // The y coordinates are negated, flipping the axis into a y-down space; the two end
        // colours passed here are overridden by InterpolationColors on the next line.
        LinearGradientBrush newBrush = new LinearGradientBrush(new PointF(BeginX, -BeginY), new PointF(EndX, -EndY), ColorBegin, ColorEnd);
        newBrush.InterpolationColors = cb;
        // Filling the clip region paints the gradient over everything currently visible on
        // m_graphics.
        m_graphics.FillRegion(newBrush, m_graphics.Clip);
    }

    /// <summary>
    /// Builds the same 51-sample axial brush as the drawing overload, but returns it instead of
    /// painting.
    /// </summary>
    private Brush LinearShadingPatternRender(PdfObject obj)
    {
        float BeginX = ((PdfNumber)m_coords[0]).GetIndex();
        float BeginY = ((PdfNumber)m_coords[1]).GetIndex();
        float EndX = ((PdfNumber)m_coords[2]).GetIndex();
        float EndY = ((PdfNumber)m_coords[3]).GetIndex();
        float domainBegin = 0, domainEnd = 1;
        if (m_funDomain != null)
        {
            domainBegin = ((PdfNumber)m_funDomain[0]).GetIndex();
            domainEnd = ((PdfNumber)m_funDomain[1]).GetIndex();
        }
        Color color1 = Calculate(new float[] { domainBegin }, m_function, m_colorSpace);
        Color color2 = Calculate(new float[] { domainEnd }, m_function, m_colorSpace);

        int steps = 50;
        Color[] colors = new Color[steps + 1];
        float[] positions = new float[steps + 1];
        int index = 0;
        while (index <= steps)
        {
            float domain = domainBegin + index * (domainEnd - domainBegin) / steps;
            colors[index] = Calculate(new float[] { domain }, m_function, m_colorSpace);
            positions[index] = index * 1f / steps * 1f;
            index++;
        }
        ColorBlend cb = new System.Drawing.Drawing2D.ColorBlend();
        cb.Colors = colors;
        cb.Positions = positions;

        LinearGradientBrush newBrush = new LinearGradientBrush(new PointF(BeginX, -BeginY), new PointF(EndX, -EndY), color1, color2);
        newBrush.InterpolationColors = cb;

        // A matrix of at least six numbers becomes the brush transform, with the f translation
        // negated to match the negated y coordinates of the axis.
        PdfArray array = obj as PdfArray;
        if (array != null && array.Count >= 6)
        {
            newBrush.Transform = new Matrix(((PdfNumber)array[0]).GetIndex(),
                                            ((PdfNumber)array[1]).GetIndex(),
                                            ((PdfNumber)array[2]).GetIndex(),
                                            ((PdfNumber)array[3]).GetIndex(),
                                            ((PdfNumber)array[4]).GetIndex(),
                                            -((PdfNumber)array[5]).GetIndex());
        }
        return newBrush;
    }
    #endregion

    #region Shading Pattern Type 3
    /// <summary>
    /// Paint RadialShadingPattern
    /// </summary>
    private void RadialShadingPatternRender()
    {
        float domainBegin = 0, domainEnd = 1;
        if (m_funDomain != null)
        {
            domainBegin = ((PdfNumber)m_funDomain[0]).GetIndex();
            domainEnd = ((PdfNumber)m_funDomain[1]).GetIndex();
        }

        // Coords must hold six numbers: the start circle x0 y0 r0 followed by the end circle x1 y1
        // r1.
        float Focus_x = ((PdfNumber)m_coords[0]).GetIndex();
        float Focus_y = ((PdfNumber)m_coords[1]).GetIndex();
        float Focus_r = ((PdfNumber)m_coords[2]).GetIndex();
        float Circle_x = ((PdfNumber)m_coords[3]).GetIndex();
        float Circle_y = ((PdfNumber)m_coords[4]).GetIndex();
        float Circle_r = ((PdfNumber)m_coords[5]).GetIndex();

        // Nothing is painted when neither radius is positive; a NaN radius also fails the test. An
        // empty Domain also returns early, because ratio below would divide by zero.
        if (!(Focus_r > 0) && !(Circle_r > 0))
            return;
        if (domainEnd == domainBegin)
            return;

        GraphicsPath path = new GraphicsPath();

        //Reduce The Closer BorderLine Possibility
        int Steps = (int)(Math.Max(Circle_x - Focus_x, Circle_y - Focus_y));
        // The ring count follows the larger centre offset, clamped to 50..4096. Centres (0,0) and
        // (300,120) give 300 rings, while a negative or small offset gives 50.
        Steps = Math.Min(Math.Max(Steps, 50), MaxRadialSteps);

        Color[] colors = new Color[Steps + 1];
        int Count = 0;
        while (Count <= Steps)
        {
            // ratio equals Count / Steps and runs from 0 to 1. The function is sampled at that
            // ratio, and the circle centre and radius are interpolated linearly with it. With 50
            // steps, Count 25 gives ratio 0.5, halfway between the two circles.
            float domain = domainBegin + Count * (domainEnd - domainBegin) / Steps;
            float ratio = (domain - domainBegin) / (domainEnd - domainBegin);
            float x = Focus_x + ratio * (Circle_x - Focus_x);
            float y = Focus_y + ratio * (Circle_y - Focus_y);
            float r = Focus_r + ratio * (Circle_r - Focus_r);
            Color c = Calculate(new float[] { ratio }, m_function, m_colorSpace);
            colors[Count] = c;
            // Rings with a radius of zero or less add no ellipse, so a zero start or end radius
            // contributes no figure at that step.
            this.AddInterpolationEllipse(x, y, r, path);
            Count++;
        }

        PathGradientBrush pthGrBrush = new PathGradientBrush(path);
        // When one circle shrinks to a point, that point becomes the gradient centre with the
        // matching end colour; the start circle is checked first.
        if (Focus_r == 0)
        {
            pthGrBrush.CenterColor = Calculate(new float[] { domainBegin }, m_function, m_colorSpace);
            pthGrBrush.CenterPoint = new PointF(Focus_x, Focus_y);
        }
        else if (Circle_r == 0)
        {
            pthGrBrush.CenterColor = Calculate(new float[] { domainEnd }, m_function, m_colorSpace);
            pthGrBrush.CenterPoint = new PointF(Circle_x, Circle_y);
        }
        pthGrBrush.SurroundColors = colors;

        // Extend is honoured only when the end circle is larger. Extending past the end takes
        // precedence over extending before the start, and the chosen end colour first fills the
        // whole clip as a solid background beneath the gradient.
        if (m_extend != null && m_extend is PdfArray)
        {
            PdfArray extend = (PdfArray)m_extend;
            Color BackgroundColor = Color.Empty;
            if (Circle_r > Focus_r)
            {
                if (((PdfBoolean)extend[1]).Value)
                    BackgroundColor = Calculate(new float[] { domainEnd }, m_function, m_colorSpace);
                else if (((PdfBoolean)extend[0]).Value)
                    BackgroundColor = Calculate(new float[] { domainBegin }, m_function, m_colorSpace);
            }
            if (BackgroundColor != Color.Empty)
            {
                Brush BackgroundBrush = new SolidBrush(BackgroundColor);
                m_graphics.FillRegion(BackgroundBrush, m_graphics.Clip);
            }
        }
        m_graphics.FillRegion(pthGrBrush, m_graphics.Clip);

    }

    /// <summary>
    /// Adds the circle as the ellipse inscribed in its bounding square; radii of zero or less are
    /// skipped.
    /// </summary>
    private void AddInterpolationEllipse(float x, float y, float r, GraphicsPath path)
    {
        if (r > 0)
        {
            path.AddEllipse(x - r, y - r, 2 * r, 2 * r);
        }
    }

    /// <summary>
    /// Returns the radial PathGradientBrush built as in the drawing overload, but without the
    /// Extend background; obj supplies an optional transform whose f entry is negated.
    /// </summary>
    private Brush RadialShadingPatternRender(PdfObject obj)
    {
        float domainBegin = 0, domainEnd = 1;
        if (m_funDomain != null)
        {
            domainBegin = ((PdfNumber)m_funDomain[0]).GetIndex();
            domainEnd = ((PdfNumber)m_funDomain[1]).GetIndex();
        }

        float x0 = ((PdfNumber)m_coords[0]).GetIndex();
        float y0 = ((PdfNumber)m_coords[1]).GetIndex();
        float r0 = ((PdfNumber)m_coords[2]).GetIndex();
        float x1 = ((PdfNumber)m_coords[3]).GetIndex();
        float y1 = ((PdfNumber)m_coords[4]).GetIndex();
        float r1 = ((PdfNumber)m_coords[5]).GetIndex();

        if (!(r0 > 0) && !(r1 > 0))
            return null;
        if (domainEnd == domainBegin)
            return null;

        GraphicsPath path = new GraphicsPath();
        //Reduce The Closer BorderLine Possibility
        Int32 Steps = (Int32)Math.Max(x1 - x0, y1 - y0);
        // Same clamping as the drawing overload: the larger centre offset, kept within 50..4096
        // rings.
        Steps = Math.Min(Math.Max(Steps, 50), MaxRadialSteps);
        Color[] colors = new Color[Steps + 1];
        int i = 0;
        while (i <= Steps)
        {
            float domain = domainBegin + i * (domainEnd - domainBegin) / Steps;
            float ratio = (domain - domainBegin) / (domainEnd - domainBegin);
            float x = x0 + ratio * (x1 - x0);
            float y = y0 + ratio * (y1 - y0);
            float r = r0 + ratio * (r1 - r0);
            Color c = Calculate(new float[] { ratio }, m_function, m_colorSpace);
            colors[i] = c;
            this.AddInterpolationEllipse(x, y, r, path);
            i++;
        }
        PathGradientBrush pthGrBrush = new PathGradientBrush(path);

        // A point-sized start or end circle supplies the brush centre and its end colour, with the
        // start circle checked first.
        if (r0 == 0)
        {
            pthGrBrush.CenterColor = Calculate(new float[] { domainBegin }, m_function, m_colorSpace);
            pthGrBrush.CenterPoint = new PointF(x0, y0);
        }
        else if (r1 == 0)
        {
            pthGrBrush.CenterColor = Calculate(new float[] { domainEnd }, m_function, m_colorSpace);
            pthGrBrush.CenterPoint = new PointF(x1, y1);
        }
        pthGrBrush.SurroundColors = colors;

        PdfArray array = obj as PdfArray;
        if (array != null && array.Count >= 6)
        {
            pthGrBrush.Transform = new Matrix(((PdfNumber)array[0]).GetIndex(),
                                              ((PdfNumber)array[1]).GetIndex(),
                                              ((PdfNumber)array[2]).GetIndex(),
                                              ((PdfNumber)array[3]).GetIndex(),
                                              ((PdfNumber)array[4]).GetIndex(),
                                              -((PdfNumber)array[5]).GetIndex());
        }

        return pthGrBrush;
    }
    #endregion


    /// <summary>
    /// Calculate Color
    /// </summary>
    private Color Calculate(float[] values, PDFFunction function, PDFColorSpace colorSpace)
    {
        // Samples the function at the given inputs, converts its outputs through the colour space,
        // and scales each component by 255 into a fully opaque Color; the third ToRGB component
        // becomes red and the first becomes blue.
        float[] output = function.Calculate(values);

        float[] rgb = colorSpace.ToRGB(output);

        return Color.FromArgb(255, (byte)(rgb[2] * 255), (byte)(rgb[1] * 255), (byte)(rgb[0] * 255));
    }

    /// <summary>
    /// Calculate Color
    /// </summary>
    private Color Calculate(float[] values, PDFColorSpace colorSpace)
    {
        // Same conversion without a function, used for /Background values that are already
        // colour-space components.
        float[] rgb = colorSpace.ToRGB(values);

        return Color.FromArgb(255, (byte)(rgb[2] * 255), (byte)(rgb[1] * 255), (byte)(rgb[0] * 255));
    }

    internal ShadingFill BuildShading(PsGraphicsWriter writer)
    {
        ShadingFill result = null;
        // Dispatch for writer output: types 2 and 3 build a ShadingFill, and anything else returns
        // null.
        if (m_shading != null && m_shading["ShadingType"] != null && m_shading["ShadingType"] is PdfNumber)
        {
            m_shadingType = (PdfNumber)m_shading["ShadingType"];
            int shadingType = m_shadingType.GetStatus();
            if (shadingType == 2)
                result = this.BuildLinearShading(writer);
            else if (shadingType == 3)
                result = this.BuildRadialShading(writer);
        }
        return result;
    }

    internal static void SetRectanglePoints(RectangleF rect, PointF[] points)
    {
        // Fills points[0..12] with a closed four-segment cubic Bézier ellipse inscribed in rect.
        // It starts and ends at the left midpoint and passes the top, right and bottom midpoints,
        // so points needs at least 13 entries. The factor is half the usual 0.5522848 circle
        // constant, applied to the full width and height. For a 0,0,100,100 rectangle the offset
        // is about 27.6, so points[2] is (22.39, 0).
        float factor = 0.2761424f;
        SizeF offset = new SizeF(rect.Width * factor, rect.Height * factor);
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

    //Linear shading for page output
    private ShadingFill BuildLinearShading(PsGraphicsWriter writer)
    {
        // The fill starts empty; the clip path and gradient are inserted at its front at the end.
        ShadingFill fill = new ShadingFill();
        fill.PathBrushPairs.Clear();
        // The writer's current matrix is copied into a GDI+ matrix so it can be combined with the
        // shading's own Transform.
        AffineMatrix2 current = writer.Compression().GetMatrix();
        AffineMatrix2 pageMatrix = PDFRenderUtils.LayoutGlyphs(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY(), LayerType.GDIPlus);

        float domainBegin = 0f;
        float domainEnd = 1f;
        float BeginX = ((PdfNumber)m_coords[0]).GetIndex();
        float BeginY = ((PdfNumber)m_coords[1]).GetIndex();
        float EndX = ((PdfNumber)m_coords[2]).GetIndex();
        float EndY = ((PdfNumber)m_coords[3]).GetIndex();
        if (m_funDomain != null)
        {
            domainBegin = ((PdfNumber)m_funDomain[0]).GetIndex();
            domainEnd = ((PdfNumber)m_funDomain[1]).GetIndex();
        }

        // A rectangle whose opposite corners are the axis ends is transformed to page space. Its
        // first point, (BeginX, BeginY), and its third point, (EndX, EndY), then give the
        // transformed start and end.
        LayerPath newPath = PDFRenderUtils.CreatePath(LayerType.GDIPlus);
        newPath.MoveTo(BeginX, BeginY);
        newPath.LineTo(BeginX, EndY);
        newPath.LineTo(EndX, EndY);
        newPath.LineTo(EndX, BeginY);
        AffineMatrix2 matrix = PDFRenderUtils.LayoutGlyphs(1, 0, 0, 1, 0, 0, LayerType.GDIPlus);
        matrix.Multiply(pageMatrix, MatrixOrder.Append);
        matrix.Multiply(Transform);
        newPath.ApplyTransform(matrix);

        GraphicsPath gp = (GraphicsPath)newPath.GetNativePath();
        PointF[] p = gp.PathPoints;
        float x0 = p[0].X, y0 = p[0].Y, x3 = p[2].X, y3 = p[2].Y;

        Color beginColor = Calculate(new float[] { domainBegin }, m_function, m_colorSpace);
        Color endColor = Calculate(new float[] { domainEnd }, m_function, m_colorSpace);
        // FromArgb with three arguments makes both end colours fully opaque.
        Color color1 = Color.FromArgb(beginColor.R, beginColor.G, beginColor.B);
        Color color2 = Color.FromArgb(endColor.R, endColor.G, endColor.B);
        float dx = x3 - x0;
        float dy = y3 - y0;
        // Both extend flags default to false when /Extend is absent or is not an array.
        bool[] extend = new bool[2];
        PdfArray extendArray = m_extend as PdfArray;
        if (extendArray != null)
        {
            extend = new bool[] { ((PdfBoolean)extendArray[0]).Value, ((PdfBoolean)extendArray[1]).Value };
        }

        // Each line's base coordinates are 0 or the writer's Count() and Offset() values, chosen
        // by the sign of dx and dy. For dx > 0 the begin line uses x 0 and the end line uses
        // Count(). Each Draw call receives the extend flag for its own end.
        float startX = dx > 0 ? 0 : writer.Count();
        float startY = dy > 0 ? 0 : writer.Offset();
        PsGraphicLine beginLine = new PsGraphicLine(startX, startY, x0, y0, dx, dy, color1);
        beginLine.Draw(fill, writer.Count(), writer.Offset(), extend[0]);

        float endX = dx < 0 ? 0 : writer.Count();
        float endY = dy < 0 ? 0 : writer.Offset();
        PsGraphicLine endLine = new PsGraphicLine(endX, endY, x3, y3, dx, dy, color2);
        endLine.Draw(fill, writer.Count(), writer.Offset(), extend[1]);

        // The clip is a quadrilateral that passes through beginLine's two points in order and then
        // endLine's two points in reverse.
        LayerPath clipPath = PDFRenderUtils.CreatePath(LayerType.PS);
        clipPath.MoveTo(beginLine.Points[0].X, beginLine.Points[0].Y);
        clipPath.LineTo(beginLine.Points[1].X, beginLine.Points[1].Y);
        clipPath.LineTo(endLine.Points[1].X, endLine.Points[1].Y);
        clipPath.LineTo(endLine.Points[0].X, endLine.Points[0].Y);

        GradientBrush gradient;
        // The temporary LinearGradientBrush only supplies its Rectangle as the gradient bounds,
        // and it is disposed right after.
        using (LinearGradientBrush pthGrBrush = new LinearGradientBrush(new PointF(x0, y0), new PointF(x3, y3), color1, color2))
        {
            gradient = new GradientBrush(new RectangleF(x0, y0, x3 - x0, y3 - y0), ArgbColor.FromColor(color1), ArgbColor.FromColor(color2));
            gradient.Bounds(pthGrBrush.Rectangle);
        }

        // There are 101 stops; position is Count times the domain width over 100. With Domain
        // 0..1, Count 37 samples the function at 0.37 and puts that colour at 0.37. Positions
        // start from 0, not from domainBegin.
        int Steps = 100;
        ArrayList stops = new ArrayList();
        float stepSize = (domainEnd - domainBegin) / Steps;
        for (int Count = 0; Count <= Steps; Count++)
        {
            float position = Count * stepSize;
            Color c = Calculate(new float[] { position }, m_function, m_colorSpace);
            stops.Add(new MeasuredValue(ArgbColor.FromRgb(c.R, c.G, c.B), position));
        }
        gradient.Stops((MeasuredValue[])stops.ToArray(typeof(MeasuredValue)));
        // Inserting the gradient and then the clip path at index 0 puts the clip path first and
        // its brush second, ahead of anything the two Draw calls added.
        fill.PathBrushPairs.Insert(0, gradient);
        fill.PathBrushPairs.Insert(0, clipPath.GetNativePath());
        return fill;
    }

    //Radial shading for page output
    private ShadingFill BuildRadialShading(PsGraphicsWriter writer)
    {
        ShadingFill fill = new ShadingFill();
        fill.DisposeAll();

        float domainBegin = 0f;
        float domainEnd = 1f;
        if (m_funDomain != null)
        {
            domainBegin = ((PdfNumber)m_funDomain[0]).GetIndex();
            domainEnd = ((PdfNumber)m_funDomain[1]).GetIndex();
        }

        // The fill area is the rectangle from the origin to writer.Count() by writer.Offset().
        LayerPath pagePath = PDFRenderUtils.CreatePath(LayerType.PS);
        pagePath.MoveTo(0f, 0f);
        pagePath.LineTo(0f, writer.Offset());
        pagePath.LineTo(writer.Count(), writer.Offset());
        pagePath.LineTo(writer.Count(), 0f);

        // Ten samples run from domainBegin + 10 * stepSize down to domainBegin + stepSize, so the
        // domain start itself is not sampled. They pick the darkest and brightest colour by
        // GetBrightness, and the first sample seeds both.
        int Steps = 10;
        float stepSize = (domainEnd - domainBegin) / Steps;
        RgbColor darkest = new RgbColor();
        RgbColor brightest = new RgbColor();
        for (int i = Steps; i > 0; i--)
        {
            RgbColor current = new RgbColor(Calculate(new float[] { domainBegin + stepSize * i }, m_function, m_colorSpace));
            if (i == Steps)
            {
                darkest = brightest = current;
            }
            else
            {
                float darkBrightness = ((Color)darkest.ToColor()).GetBrightness();
                float brightBrightness = ((Color)brightest.ToColor()).GetBrightness();
                float currentBrightness = ((Color)current.ToColor()).GetBrightness();
                if (darkBrightness > currentBrightness)
                    darkest = current;
                else if (brightBrightness < currentBrightness)
                    brightest = current;
            }
        }

        // The circle's radius is half the rectangle's diagonal, so it reaches every corner. For
        // 600 by 800 this gives radius 500, centre (300, 400), extras 200 and 100, and bounds
        // (-200, -100, 1000, 1000).
        float radius = (float)Math.Sqrt(Math.Pow(writer.Count(), 2d) + Math.Pow(writer.Offset(), 2d)) / 2f;
        float centerX = writer.Count() / 2;
        float centerY = writer.Offset() / 2;
        float extraX = radius - centerX;
        float extraY = radius - centerY;
        PathShape shape = new PathShape();
        RectangleF bounds = new RectangleF(-extraX, -extraY, writer.Count() + extraX * 2f, writer.Offset() + extraY * 2f);
        PointF[] points = new PointF[13];
        SetRectanglePoints(bounds, points);
        PathFigure2 figure = new PathFigure2();
        figure.AddCurves(points);
        shape.AddFigure(figure);

        // Only two stops are used, darkest at position 0 and brightest at position 1, and the
        // gradient is centred on the rectangle's centre.
        PathGradientBrush2 pthGrBrush = new PathGradientBrush2(shape, new PointF(centerX, centerY));
        List<MeasuredValue> stops = new List<MeasuredValue>();
        stops.Add(new MeasuredValue(ArgbColor.FromRgb((int)darkest.Red(), (int)darkest.Green(), (int)darkest.Blue()), 0f));
        stops.Add(new MeasuredValue(ArgbColor.FromRgb((int)brightest.Red(), (int)brightest.Green(), (int)brightest.Blue()), 1f));
        pthGrBrush.Stops(stops.ToArray());
        // Unlike the linear case, the page path and its brush are appended, path first and then
        // brush.
        fill.PathBrushPairs.Add(pagePath.GetNativePath());
        fill.PathBrushPairs.Add(pthGrBrush);
        return fill;
    }
}
