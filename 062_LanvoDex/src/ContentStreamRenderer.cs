/*
 * Walks a parsed list of PDF content-stream operations and turns each one into a call on a
 * PageContentWriter, which keeps the graphics and text state and does the drawing. RenderPage,
 * through IsType3Font, switches the thread to the invariant culture and draws annotation
 * appearances before and after the operator loop. Inside the loop it hands each operation to
 * ExecuteOperation, which maps the operator name through a lazily built table to a handler.
 * Handlers parse the string operands, resolve named resources (fonts, XObjects, shadings,
 * ExtGState entries, patterns) from the renderer's own, form or page resources, and forward the
 * values to the writer. Nested content such as XObjects, appearance streams, field values and Type
 * 3 glyphs is drawn through ContentHelper.ProcessOperators with this renderer, or by a new
 * ContentStreamRenderer that shares the same writer. Dispose empties the resource dictionary and
 * disposes the operation list the renderer was given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.Font;

internal partial class ContentStreamRenderer : IContentRenderer, IDisposable
{
    private const double RadiansToDegrees = 57.29577951308232;

    /// <summary>
    /// Saved GDI+ graphics states; HasSavedGraphics reports whether any are stacked. Only the first
    /// constructor creates this stack, so the other two leave it null.
    /// </summary>
    Stack<System.Drawing.Drawing2D.GraphicsState> g_stkGraphics;
    PointF startPoint; //start point of the current subpath
    /// <summary>
    /// The writer that every handler reaches through RenderContext(). Renderers built inside
    /// RenderFieldValue and DrawType3Glyph receive this same instance, so nested content draws into
    /// the same output and shares its state.
    /// </summary>
    PageContentWriter g_process;
    /// <summary>
    /// Set to true by ApplyTextMatrix each time a text matrix is applied, and passed by ShowText to
    /// RenderText as its useDefaultSize argument. Nothing in this class sets it back to false.
    /// </summary>
    internal bool clipPending;
    OperationCollection operators;
    /// <summary>
    /// Holds the font resource name taken from the last font-setting operands by SetFont, with the
    /// name prefix removed; GetCurrentOperator returns it.
    /// </summary>
    string curOperator;

    /// <summary>
    /// Delimiter characters that ExecuteOperation removes from an operator name before the table
    /// lookup, so a name that carries a stray bracket, parenthesis or angle bracket still matches
    /// the same key.
    /// </summary>
    char[] sliceChars;
    char[] ImageditChars1;
    char[] ImageditChars2;

    #region params

    /// <summary>
    /// Font size from the last SetFont call. A negative value, together with a text matrix whose
    /// first and fourth elements are both negative, triggers the sign handling in SetTextMatrix and
    /// MoveText.
    /// </summary>
    float fontSize;
    /// <summary>
    /// Captures the flipped text matrix in SetTextMatrix; MoveText only reverses its offsets when
    /// elements 0 and 3 of this matrix are both negative.
    /// </summary>
    Matrix tempMatrix;
    Matrix tempTextMatrix;
    Stack<Matrix> TextStateStack;
    bool renderAsPath;
    Stack<ColorState> cs;
    ResourceDictionary2 resources;
    ResourceDictionary2 formResources;

    /// <summary>
    /// Chooses in case 30 of ExecuteOperation between painting the image directly and building it
    /// into type3FontGraphics.
    /// </summary>
    bool recursall;
    Type3FontGraphics type3FontGraphics;
    bool isInvisible;
    bool notprint;
    /// <summary>
    /// When true, case 3 of ExecuteOperation skips matrix concatenation; the value is also copied
    /// into ContentHelper.IsInverted for XObjects and soft masks.
    /// </summary>
    bool newcache;

    internal PdfDictionary currentPattern;
    /// <summary>
    /// Texture brush built by ApplyPattern; SetColor falls back to white when it is still null
    /// after a pattern lookup.
    /// </summary>
    Brush patternBrush;
    List<GraphicsPath> graphicsPathList;
    #endregion

    #region private properties

    float horizontalScallingFactor;
    float textOffset;
    float scale;
    float verticalScale;
    StyledText styledText;
    float textAdjust;
    internal DocumentContext pageContext;
    #endregion

    /// <summary>
    /// Lazy caches filled on the first call to PageFonts or PageXObjects; later calls return the
    /// same dictionary without reading the page resources again.
    /// </summary>
    Dictionary<string, object> pageFonts = null;
    Dictionary<string, object> pageXObjects = null;

    ColorState colorState;

    bool operationswithclosepath;
    /// <summary>
    /// Set by text rendering mode 3. While it is true, the text-showing cases 7, 8 and 9 of
    /// ExecuteOperation do nothing.
    /// </summary>
    bool textInvisible;
    /// <summary>
    /// Set by text rendering mode 7. While it is true, the next image or XObject operator clears it
    /// instead of drawing.
    /// </summary>
    bool textClip;
    bool hasGraphState;
    bool type3Internal;
    ContentStreamRenderer parentRenderer;
    bool type3Mode;
    bool isTiling;
    bool disposed;

    Stack<string> hs = new Stack<string>(); Stack<float> gsk = new Stack<float>(); Stack<float[]> ho = new Stack<float[]>();
    Stack<float> gsp = new Stack<float>(); Stack<float> gsq = new Stack<float>();
    Stack<bool> gs = new Stack<bool>(); Stack<float> gsm = new Stack<float>();

    float[] dashTemp = new float[0];
    float zoom = 1f;
    internal string currentOperatorText = "";
    /// <summary>
    /// Multiplier out of 255 applied to the fill opacity in ApplyGraphicsStateEntry when
    /// isInvisible is set; at 255 the opacity passes through unchanged.
    /// </summary>
    int alpha = 255;
    /// <summary>
    /// Receives the opacity byte computed from the fill-alpha entry in ApplyGraphicsStateEntry;
    /// GetStrokeOpacity returns it.
    /// </summary>
    int strokeOpacity = 255;

    internal bool IsTiling() { return isTiling; }
    internal void SetTiling(bool value) { isTiling = value; }

    public bool IsType3Mode() { return type3Mode; }

    bool IContentRenderer.IsVisible() { return this.IsType3Mode(); }

    public void SetType3Mode(bool value) { type3Mode = value; }

    void IContentRenderer.IsType3Font(bool value) { this.SetType3Mode(value); }

    private string GetCurrentOperator() { return curOperator; }

    private void SetCurrentOperator(string value) { curOperator = value; }
    internal bool IsInvisible() { return isInvisible; }
    internal void SetInvisible(bool value) { isInvisible = value; }
    internal bool IsNotPrinting() { return notprint; }
    internal void SetNotPrinting(bool value) { notprint = value; }

    internal int GetAlpha() { return alpha; }
    internal void SetAlpha(int value) { alpha = value; }
    internal int GetStrokeOpacity() { return strokeOpacity; }
    internal bool IsRecursive() { return recursall; }
    internal void SetRecursive(bool value) { recursall = value; }

    internal Type3FontGraphics GetType3FontGraphics() { return type3FontGraphics; }
    internal void SetType3FontGraphics(Type3FontGraphics value) { type3FontGraphics = value; }

    ResourceDictionary2 IContentRenderer.FormResources() { return formResources; }
    public ResourceDictionary2 Resources() { return resources; }
    ResourceDictionary2 IContentRenderer.GetResources() { return this.Resources(); }

    internal bool IsNewCache() { return newcache; }
    internal void SetNewCache(bool value) { newcache = value; }

    #region private properties

    PointF IContentRenderer.GetLocation() { return startPoint; }
    public void CurrentPoint(PointF point) { startPoint = point; }

    /// <summary>
    /// Copies the six components of the writer's text-state matrix into a new Matrix, so the caller
    /// gets a separate object from the text state.
    /// </summary>
    public Matrix CurrentTransform() { return new Matrix(RenderContext().TextState().Matrix().M11(), RenderContext().TextState().Matrix().M12(), RenderContext().TextState().Matrix().M21(), RenderContext().TextState().Matrix().M22(), RenderContext().TextState().Matrix().OffsetX(), RenderContext().TextState().Matrix().OffsetY()); }
    Matrix IContentRenderer.GetTransform() { return this.CurrentTransform(); }

    /// <summary>
    /// Reads the text state's font size through the opacity accessor of IContentRenderer;
    /// SetOpacity writes the same font size.
    /// </summary>
    float IContentRenderer.GetOpacity() { return (float)RenderContext().TextState().FontSize(); }
    public void SetOpacity(float value) { RenderContext().TextState().FontSize((double)value); }
    void IContentRenderer.SetOpacity(float value) { this.SetOpacity(value); }

    internal float GetZoom() { return zoom; }
    internal void SetZoom(float value) { zoom = value; }
    internal bool IsRenderAsPath() { return renderAsPath; }
    internal void SetRenderAsPath(bool value) { renderAsPath = value; }
    /// <summary>
    /// An empty color is replaced by opaque black and stored back, so from the first call onward a
    /// fresh ColorState reads as black.
    /// </summary>
    internal Color GetFillColor()
    {
        if (colorState.GetColor().IsEmpty) { colorState.SetColor(Color.FromArgb(255, 0, 0, 0)); }
        return colorState.GetColor();
    }
    internal void SetFillColor(Color color)
    {
        colorState.SetColor(color);
    }
    internal ColorState GraphicsState() { return colorState; }

    public PageContentWriter RenderContext()
    {
        return g_process;
    }
    private GraphicsPath GetClipPath() { return GraphicsState().GetPath(); }
    private void SetClipPath(GraphicsPath path) { GraphicsState().SetPath(path); }

    #endregion

    /// <summary>
    /// Reads the writer's current fill paint converted to a Color; the colorState field is not
    /// consulted here.
    /// </summary>
    Color IContentRenderer.GetColor()
    {
        return RenderContext().Content().FillPaint().ToColor();
    }

    public void StrokeColor(Color color)
    {
    }

    #region Stroking & Nonstroking parameters

    internal float GetTextOffset()
    {
        return textOffset;
    }

    internal void SetTextOffset(float value)
    {
        textOffset = value;
    }

    private float GetScale() { return scale; }
    private void SetScale(float value) { scale = value; }
    private float GetVerticalScale() { return verticalScale; }
    private void SetVerticalScale(float value) { verticalScale = value; }
    internal float GetTextAdjust() { return textAdjust; }
    internal void SetTextAdjust(float value) { textAdjust = value; }
    #endregion

    /// <summary>
    /// Built once from the page's resource dictionary on first use. GetResourceDictionary returns
    /// an empty dictionary rather than null when the entry is missing, so callers can index it
    /// without a null check.
    /// </summary>
    internal Dictionary<string, object> PageFonts()
    {
        if (pageFonts == null)
            pageFonts = GetResourceDictionary((PdfDictionary)pageContext.Page.GetResources(), PdfNamedAction.DecryptString("", 15));
        return pageFonts;
    }
    internal Dictionary<string, object> PageXObjects()
    {
        if (pageXObjects == null)
            pageXObjects = GetResourceDictionary((PdfDictionary)pageContext.Page.GetResources(), PdfNamedAction.DecryptString("", 2));
        return pageXObjects;
    }

    /// <summary>
    /// Reads g_stkGraphics, which only the first constructor creates; on a renderer built by the
    /// other constructors this call throws NullReferenceException.
    /// </summary>
    private bool HasSavedGraphics()
    {
        return g_stkGraphics.Count > 0;
    }
    internal bool IsTextClip() { return textClip; }
    internal DocumentContext PageContext() { return pageContext; }
    internal bool HasGraphState() { return hasGraphState; }
    internal void SetHasGraphState(bool value) { hasGraphState = value; }
    internal bool IsType3Internal() { return type3Internal; }
    internal void SetType3Internal(bool value) { type3Internal = value; }
    internal ContentStreamRenderer ParentRendererProperty() { return parentRenderer; }
    internal void SetParentRenderer(ContentStreamRenderer renderer) { parentRenderer = renderer; }

    /// <summary>
    /// Top-level constructor: creates its own PageContentWriter for the page, sets scale to 100 and
    /// creates a fresh ColorState and graphics-state stack. formResources stays null.
    /// </summary>
    public ContentStreamRenderer(OperationCollection operators, ResourceDictionary2 _resources, DocumentContext page, bool bisPrinting)
    {
        sliceChars = new char[] { '(', ')', '[', ']', '<', '>' };
        ImageditChars1 = new char[] { '(', '[', '<' };
        ImageditChars2 = new char[] { ')', ']', '>' };
        textOffset = 0f;
        TextStateStack = new Stack<Matrix>();
        cs = new Stack<ColorState>();
        scale = 100f;
        colorState = new ColorState();
        this.operators = operators;
        resources = _resources;
        g_stkGraphics = new Stack<System.Drawing.Drawing2D.GraphicsState>();
        this.startPoint = System.Drawing.PointF.Empty;

        pageContext = page;
        // A new writer with its own PostScriptLayerRegistry, enabled before any operation runs.
        g_process = new PageContentWriter(page, new PostScriptLayerRegistry(), bisPrinting);
        g_process.SetEnabled(true);
    }

    /// <summary>
    /// Nested constructor: draws into the caller's writer and keeps parentResources as
    /// formResources, which ApplyExtGState and ApplyShading consult first. colorState,
    /// g_stkGraphics and scale keep their default values here.
    /// </summary>
    public ContentStreamRenderer(OperationCollection operators, ResourceDictionary2 _resources, PageContentWriter process, DocumentContext page, bool bisPrinting, ResourceDictionary2 parentResources)
    {
        sliceChars = new char[] { '(', ')', '[', ']', '<', '>' };
        ImageditChars1 = new char[] { '(', '[', '<' };
        ImageditChars2 = new char[] { ')', ']', '>' };
        textOffset = 0f;
        TextStateStack = new Stack<Matrix>();
        cs = new Stack<ColorState>();
        this.operators = operators;
        resources = _resources;
        this.formResources = parentResources;

        this.startPoint = System.Drawing.PointF.Empty;
        pageContext = page;
        g_process = process;
        g_process.SetEnabled(true);
    }

    /// <summary>
    /// Minimal constructor that only stores its three arguments; g_process stays null, so any
    /// method that calls RenderContext() needs one of the other constructors.
    /// </summary>
    public ContentStreamRenderer(OperationCollection operators, ResourceDictionary2 _resources, DocumentContext page)
    {
        this.operators = operators;
        this.resources = _resources;
        this.pageContext = page;
    }

    /// <summary>
    /// Parses six operands with Single.Parse, which follows the thread culture; RenderPage sets the
    /// invariant culture first so "0.5" parses the same everywhere. A missing path builder throws
    /// InvalidOperationException rather than dropping the segment, and fewer than six operands
    /// throw IndexOutOfRangeException.
    /// </summary>
    private void CurveTo(System.String[] operands)
    {
        PathBuilder lineWork = RenderContext().Layer().PathBuilder();
        if (lineWork == null)
            throw new InvalidOperationException();
        lineWork.CurveTo(Single.Parse(operands[0]), Single.Parse(operands[1]), Single.Parse(operands[2]),
            Single.Parse(operands[3]), Single.Parse(operands[4]), Single.Parse(operands[5]));
    }
    /// <summary>
    /// Takes four operands, two points, and leaves the missing first control point to the builder's
    /// CurveToNoFirst.
    /// </summary>
    private void CurveToV(System.String[] operands)
    {
        PathBuilder lineWork = RenderContext().Layer().PathBuilder();
        if (lineWork == null)
            throw new InvalidOperationException();

        lineWork.CurveToNoFirst(System.Single.Parse(operands[0]), System.Single.Parse(operands[1]), System.Single.Parse(operands[2]), System.Single.Parse(operands[3]));
    }
    /// <summary>
    /// Four operands, two points; the builder's CurveToNoSecond supplies the missing second control
    /// point.
    /// </summary>
    private void CurveToY(System.String[] operands)
    {
        PathBuilder lineWork = RenderContext().Layer().PathBuilder();
        if (lineWork == null)
            throw new InvalidOperationException();
        lineWork.CurveToNoSecond(Single.Parse(operands[0]), Single.Parse(operands[1]), Single.Parse(operands[2]), Single.Parse(operands[3]));
    }
    private void LineTo(System.String[] operands)
    {
        PathBuilder lineWork = RenderContext().Layer().PathBuilder();
        if (lineWork == null)
            throw new InvalidOperationException();
        lineWork.LineTo(System.Single.Parse(operands[0]), System.Single.Parse(operands[1]));
    }
    /// <summary>
    /// Converts every operand with float.Parse; a single operand that cannot be parsed throws
    /// FormatException, and then no dash values are set.
    /// </summary>
    private void SetDashValues(System.String[] operands)
    {
        float[] values = System.Array.ConvertAll<string, float>(operands, new Converter<string, float>(float.Parse));
        RenderContext().SetDashValues(values);
    }

    /// <summary>
    /// Only the first operand, the bracketed array text, is read. A null or empty operand list
    /// leaves the writer's dash pattern unchanged.
    /// </summary>
    private void SetDashArray(System.String[] operands)
    {
        if (operands != null && operands.Length > 0)
        {
            RenderContext().SetDashPattern(ParseNumberArray(operands[0]));
        }
    }

    /// <summary>
    /// Returns a new array and leaves dashTemp alone. For example, dashTemp {3, 1} with factor 2
    /// gives {6, 2}. A zero, negative or NaN factor fails the "&gt; 0" test and yields a plain
    /// copy.
    /// </summary>
    private float[] ScaleDashPattern(float factor)
    {
        float[] values = new float[this.dashTemp.Length];
        if (!(factor > 0))
        {
            for (int h = 0; h < this.dashTemp.Length; h++)
            {
                values[h] = this.dashTemp[h];
            }
        }
        else
        {
            for (int h = 0; h < this.dashTemp.Length; h++)
            {
                values[h] = this.dashTemp[h] * factor;
            }
        }
        return values;
    }

    /// <summary>
    /// Turns bracketed text into a dash array, keeping only positive numbers. For example "[3 0 2]"
    /// loses its brackets, splits on spaces into "3", "0" and "2", and returns {3, 2}. Empty pieces
    /// from repeated spaces and pieces that fail to parse are skipped silently.
    /// </summary>
    private float[] ParseNumberArray(string arrayText)
    {
        float[] values = new float[0];
        string trimed = arrayText.TrimStart(new char[] { '[' });
        arrayText = trimed.TrimEnd(new char[] { ']' });
        arrayText = arrayText.Replace(PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));
        string[] preValues = arrayText.Split(new char[] { ' ' });
        List<float> list = new List<float>();

        if (preValues.Length <= 0)
            return values;
        string[] fontArray = preValues;
        for (int i = 0; i < fontArray.Length; i++)
        {
            String strVale = fontArray[i];
            if (strVale == "")
                continue;
            try
            {
                float fValue = float.Parse(strVale);
                if (fValue > 0)
                    list.Add(fValue);
            }
            catch (Exception)
            {
            }
        }
        // A single value is doubled so the dash has equal on and off lengths: "[4]" becomes {4,
        // 4}. An input with no positive numbers, such as "[]", returns an empty array.
        if (list.Count == 1)
            list.Add(list[0]);
        values = new float[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            values[i] = list[i];
        }
        return values;
    }

    /// <summary>
    /// Moves the text position by (a, b), optionally also setting leading. When fontSize is
    /// negative and the matrix captured by SetTextMatrix is flipped, both offsets are negated and
    /// the text-state size is made positive. For example, with fontSize -12, operands "10 5" become
    /// (-10, -5) and the size becomes 12.
    /// </summary>
    private void MoveText(string[] operands, bool setLeading)
    {
        float a = float.Parse(operands[0]);
        float b = float.Parse(operands[1]);
        if (fontSize < 0 && tempMatrix != null && tempMatrix.Elements[0] < 0 && tempMatrix.Elements[3] < 0)
        {
            a = -a;
            b = -b;
            RenderContext().TextState().FontSize((double)Math.Abs(fontSize));
        }

        if (setLeading)
        {
            RenderContext().MoveTextAndLead(new float[] { a, b });
        }
        else
        {
            RenderContext().MoveText(new float[] { a, b });
        }
    }
    private void MoveToNextLine()
    {
        RenderContext().MoveToOrigin();
    }
    /// <summary>
    /// The operands are x, y, width and height. The current point becomes the corner (x, y), so "10
    /// 20 100 50" leaves it at (10, 20).
    /// </summary>
    private void AppendRectangle(System.String[] operands)
    {
        float fv = Single.Parse(operands[0]);
        float fv1 = Single.Parse(operands[1]);
        float fv2 = Single.Parse(operands[2]);
        float fv3 = Single.Parse(operands[3]);
        RenderContext().Rectangle(fv, fv1, fv2, fv3);
        this.CurrentPoint(new PointF(fv, fv1));
    }
    private void SetLineWidth(System.String[] operands)
    {
        float linew = System.Single.Parse(operands[0]);
        RenderContext().LineWidth((double)linew);
    }
    private void SetLineCap(System.String[] operands)
    {
        float linevalue = System.Single.Parse(operands[0]);
        RenderContext().LineCap(linevalue);
    }
    private void SetLineJoin(System.String[] operands)
    {
        float linevalue = System.Single.Parse(operands[0]);
        RenderContext().LineJoin(linevalue);
    }
    /// <summary>
    /// Parsed with Int32.Parse, so a fractional operand such as "1.5" throws FormatException.
    /// </summary>
    private void SetFlatness(System.String[] operands)
    {
        int value = System.Int32.Parse(operands[0]);
        RenderContext().SetFlatness(value);
    }

    private void SetIntegerState(System.String[] operands)
    {
        int value = System.Int32.Parse(operands[0]);
        RenderContext().SetFlatness(value);
    }
    private void SetCharacterSpacing(System.String[] operands)
    {
        float value = System.Single.Parse(operands[0]);
        RenderContext().CharacterSpacing(value);
    }
    private void SetTextRise(System.String[] operands)
    {
        float value = System.Single.Parse(operands[0]);
        RenderContext().TextRise(value);
    }
    private void SetRenderingIntent(System.String[] operands)
    {
        this.RenderContext().RenderingIntent(operands[0]);
    }

    /// <summary>
    /// Strips a prefix from the name and resolves it against the page, own and form resources. Any
    /// exception from PDFColorSpace.Parse is swallowed and null is returned, which makes SetColor
    /// treat later color operands as gray or as a pattern name.
    /// </summary>
    private PDFColorSpace ParseColorSpace(string[] operands)
    {
        string s = operands[0];
        s = s.Replace(PdfNamedAction.DecryptString("", 16), string.Empty);
        PDFColorSpace cs = null;
        try
        {
            cs = PDFColorSpace.Parse(new PdfName(s), (PdfDictionary)pageContext.Page.GetResources(), resources, formResources);
        }
        catch (Exception) { }
        return cs;
    }
    /// <summary>
    /// Converts color operands to an opaque Color for either the fill or the stroke, based on the
    /// writer's current color space for that side.
    /// </summary>
    private void SetColor(string[] operands, bool stroking)
    {
        PDFColorSpace CSpace = null;
        float[] rgbValues = null;

        if (stroking)
        {
            CSpace = RenderContext().StrokeColorSpace();
        }
        else
        {
            CSpace = RenderContext().FillColorSpace();
        }

        // Under an RGB space, operand counts other than 3 or 4 are ignored, and the current color
        // stays as it was.
        if (operands.Length != 3 && operands.Length != 4 && CSpace != null && CSpace.colorSpaceType == ColorSpaceType.RGB)
        {
            return;
        }

        rgbValues = new float[3];
        // With no color space, the joined operands are either a pattern name, which goes through
        // ApplyPattern and turns white if no brush results, or a list of numbers whose first value
        // is used for all three channels as gray.
        if (CSpace == null)
        {
            string joined = string.Join("", operands);
            if (joined.Substring(0, 1) == PdfNamedAction.DecryptString("", 2))
            {
                ApplyPattern(joined.TrimStart(new char[] { '/' }));
                if (patternBrush == null)
                {
                    rgbValues = new float[] { 1f, 1f, 1f };
                }
            }
            else
            {
                float[] tempValues = new float[operands.Length];
                for (int i = 0; i < operands.Length; i++)
                {
                    // TryParse leaves 0 for an operand it cannot parse, so "abc" acts as black
                    // instead of throwing.
                    float.TryParse(operands[i], out tempValues[i]);
                }
                rgbValues = new float[] { tempValues[0], tempValues[0], tempValues[0] };
            }
        }
        else
        {
            // Operands are parsed under the invariant culture, and the previous culture is put
            // back after the conversion.
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            float[] tempV = new float[operands.Length];
            for (int i = 0; i < operands.Length; i++)
            {
                float.TryParse(operands[i], out tempV[i]);
            }
            // Spaces other than RGB, and single-operand RGB input, go through the space's own
            // ToRGB conversion.
            if (CSpace.ColorSpace != ColorSpaceType.RGB)
            {
                rgbValues = CSpace.ToRGB(tempV);
            }
            else if (tempV.Length == 1)
            {
                rgbValues = CSpace.ToRGB(tempV);
            }
            else
            {
                // Stored in reverse order and read back in reverse order below, so the first
                // operand ends up in the red argument. For example, "1 0.5 0" gives red 255, green
                // 127 and blue 0.
                rgbValues[2] = tempV[0];
                rgbValues[1] = tempV[1];
                rgbValues[0] = tempV[2];
            }
            Thread.CurrentThread.CurrentCulture = ci;
        }
        // Scaling to 0..255 and casting to byte truncates the fraction: 0.5 * 255 = 127.5 becomes
        // 127.
        float fB = rgbValues[2] * 255;
        float fG = rgbValues[1] * 255;
        float fR = rgbValues[0] * 255;
        if (!stroking)
        {
            RenderContext().SetFillColor(Color.FromArgb(255, (byte)fB, (byte)fG, (byte)fR));
        }
        else
        {
            RenderContext().SetStrokeColor(Color.FromArgb(255, (byte)fB, (byte)fG, (byte)fR));
        }
    }

    /// <summary>
    /// Builds patternBrush from a named pattern resource. It renders the pattern's content into a
    /// 32-bit premultiplied bitmap measured in points, wraps the bitmap in a TextureBrush, and
    /// scales that brush by elements 0 and 3 of an array found on the pattern. Returns early,
    /// leaving patternBrush unchanged, when the name or its inner dictionary is missing.
    /// </summary>
    private void ApplyPattern(string patternName)
    {
        if (resources == null || !resources.Contains(patternName))
            return;
        ContentHelper Type3pat = resources.Get(patternName) as ContentHelper;
        ResourceDictionary2 resource = Type3pat.CreateResources();
        if (!resource.Contains(PdfNamedAction.DecryptString("", 15)))
            return;
        if (!(resource.GetItems()[PdfNamedAction.DecryptString("", 15)] is PdfDictionary))
            return;
        PdfDictionary ObjectPat = resource.GetItems()[PdfNamedAction.DecryptString("", 15)] as PdfDictionary;
        // Width and height come from integer values in the pattern dictionary.
        Bitmap bitmp = new Bitmap((ObjectPat.GetValue(PdfNamedAction.DecryptString("", 15)) as PdfNumber).GetStatus(),
            (ObjectPat.GetValue(PdfNamedAction.DecryptString("", 15)) as PdfNumber).GetStatus(), PixelFormat.Format32bppPArgb);
        Graphics g = Graphics.FromImage(bitmp);
        try
        {
            g.PageUnit = GraphicsUnit.Point;
            Type3pat.RenderPage(g, resources, PageContext());
        }
        finally
        {
            // The Graphics object is disposed even when rendering the pattern throws; the bitmap
            // stays alive because the texture brush below uses it.
            if (g != null)
            {
                g.Dispose();
            }
        }

        TextureBrush t = new TextureBrush(bitmp);

        PdfObject st = Type3pat.FindResource(PdfNamedAction.DecryptString("", 15));
        if (st is PdfArray)
        {
            PdfArray rect = st as PdfArray;
            t.ScaleTransform((rect.ElementAt(0) as PdfNumber).GetIndex(), (rect.ElementAt(3) as PdfNumber).GetIndex());
        }
        patternBrush = t;
    }
    private void SetWordSpacing(System.String[] operands)
    {
        float value = System.Single.Parse(operands[0]);
        RenderContext().WordSpacing((double)value);
    }
    private void SetTextRenderingMode(System.String[] operands)
    {
        int value = System.Int32.Parse(operands[0]);
        RenderContext().TextRenderingMode(value);
    }
    private void SetHorizontalScaling(System.String[] operands)
    {
        float value = System.Single.Parse(operands[0]);
        RenderContext().HorizontalScaling(value);
    }
    /// <summary>
    /// Draws a named XObject by running its operators through this renderer, so they share this
    /// renderer's writer state. A resource that is not yet a ContentHelper is wrapped in a new one
    /// under the same name. Unknown names and an empty operand list are ignored.
    /// </summary>
    private void DrawXObject(string[] operands)
    {
        if (operands.Length <= 0)
            return;
        string strName = operands[0].Replace(PdfNamedAction.DecryptString("", 9), "");
        if (!resources.Contains(strName))
            return;
        ContentHelper resource = resources.Get(strName) as ContentHelper;
        if (resource == null)
        {
            resource = new ContentHelper(resources.Get(strName) as PdfDictionary, strName);
        }
        // Transparency follows the invisible flag only when not in non-printing mode; otherwise
        // the helper's existing setting is kept.
        if (!IsNotPrinting())
        {
            resource.HasTransparency = IsInvisible();
        }
        resource.Page = PageContext().Page;
        resource.IsInverted = IsNewCache();
        resource.ProcessOperators(resources, this);
    }
    /// <summary>
    /// Entry point for normal page rendering: runs the full operator pass with Type 3 mode off.
    /// </summary>
    internal void RenderPage()
    {
        IsType3Font(false);
    }
    /// <summary>
    /// Runs one full rendering pass under the invariant culture. Annotations listed in the
    /// renderer's resources are drawn with the page-level flag, then every operation executes in
    /// order, then the annotations are drawn again with the flag off. RenderAnnotations uses that
    /// flag to choose which subtypes to draw in each pass.
    /// </summary>
    internal void IsType3Font(bool mode)
    {
        CultureInfo ci = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        type3Mode = mode;

        if (resources != null && resources.Contains(PdfNamedAction.DecryptString("", 9)))
        {
            PdfArray annots = resources.Get(PdfNamedAction.DecryptString("", 9)) as PdfArray;
            if (annots != null)
            {
                this.RenderAnnotations(annots, true);
            }
        }

        if (operators != null)
        {
            foreach (ContentOperation si in operators)
            {
                ExecuteOperation(si);
            }
        }

        if (resources != null && resources.Contains(PdfNamedAction.DecryptString("", 9)))
        {
            PdfArray annots = resources.Get(PdfNamedAction.DecryptString("", 9)) as PdfArray;
            // Removing the annotation entry after the second pass means a later pass on the same
            // renderer draws no annotations.
            resources.Remove(PdfNamedAction.DecryptString("", 9));
            if (annots != null)
            {
                this.RenderAnnotations(annots, false);
            }
        }
        // The thread culture is restored only on normal completion; an exception from an operation
        // leaves the invariant culture in place.
        Thread.CurrentThread.CurrentCulture = ci;
    }

    /// <summary>
    /// Clears the resource dictionary and disposes every operation. Any caller that shares that
    /// dictionary or list with this renderer sees them emptied afterward.
    /// </summary>
    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Managed cleanup runs only on the disposing path and only once; the finalizer passes false
    /// and just marks the object as disposed.
    /// </summary>
    protected void ReleaseResources(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (resources != null)
                {
                    resources.Items().Clear();

                    resources = null;
                }
                if (operators != null)
                {
                    foreach (ContentOperation si in operators)
                    {
                        si.Dispose();
                    }
                    operators.Clear();
                    operators = null;
                }
            }
        }
        // Set on both paths, so a Dispose call after the finalizer has run releases nothing.
        disposed = true;
    }
    ~ContentStreamRenderer()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Empties and drops the resources and operations like ReleaseResources, but without disposing
    /// each operation and without setting disposed.
    /// </summary>
    internal void ResetTextState()
    {
        if (resources != null)
            resources.Items().Clear();
        resources = null;
        if (operators != null)
        {
            operators.Clear();
            operators = null;
        }
    }
    /// <summary>
    /// Maps the page rotation enum to degrees; a null context or any other value gives 0.
    /// </summary>
    private int GetPageRotation()
    {
        if (pageContext != null)
        {
            if (pageContext.GetRotation() == PdfPageRotateAngle.RotateAngle90)
            {
                return 90;
            }
            else if (pageContext.GetRotation() == PdfPageRotateAngle.RotateAngle180)
            {
                return 180;
            }
            else if (pageContext.GetRotation() == PdfPageRotateAngle.RotateAngle270)
            {
                return 270;
            }
        }
        return 0;
    }

    /// <summary>
    /// Draws the annotations from the given array whose subtype fits this pass (page-level or not).
    /// Entries that carry an appearance are rendered through RenderAppearance. One subtype and
    /// form-type combination is drawn with no stream, and the remaining visible entries with the
    /// needed keys go through RenderFieldValue. The rectangle carries over from the previous entry
    /// when an entry lacks one.
    /// </summary>
    private void RenderAnnotations(PdfArray annotations, bool isPageLevel)
    {
        RectangleF rect = new RectangleF();
        for (int i = 0; i < annotations.Count; i++)
        {
            PdfDictionary annot = null;
            // Entries may be direct dictionaries or references; a null result throws at the first
            // ContainsKey call below.
            if (annotations.ElementAt(i) is ReferenceHolder)
                annot = (annotations.ElementAt(i) as ReferenceHolder).GetObject() as PdfDictionary;
            else
                annot = annotations.ElementAt(i) as PdfDictionary;

            string subType = string.Empty;
            string formType = "";
            if (annot.ContainsKey(PdfNamedAction.DecryptString("", 3)))
            {
                PdfName typeName = annot.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfName;
                if (typeName != null)
                    formType = typeName.GetValue();
            }
            if (annot.ContainsKey(PdfNamedAction.DecryptString("", 3)))
            {
                PdfName subTypeName = annot.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfName;
                if (subTypeName == null)
                    subTypeName = (annot.GetValue(PdfNamedAction.DecryptString("", 3)) as ReferenceHolder).GetObject() as PdfName;
                subType = subTypeName.GetValue();
            }
            if (annot.ContainsKey(PdfNamedAction.DecryptString("", 3)))
            {
                rect = (annot.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfArray).ToRectangleF();
            }
            bool visible = true;
            if (annot.ContainsKey(PdfNamedAction.DecryptString("", 3)))
            {
                int flags = (annot.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfNumber).GetStatus();
                // Any flags value that has this bit set clears visible, which only affects the
                // RenderFieldValue branch.
                if ((flags & 8388608) > 0)
                    visible = false;
            }

            // Two subtypes are drawn in the pass after the operators and two in the pass before
            // them; any other subtype is skipped in both.
            bool draw = ((subType == PdfNamedAction.DecryptString("", 3) || subType == PdfNamedAction.DecryptString("", 3)) && !isPageLevel)
                || ((subType == PdfNamedAction.DecryptString("", 3) || subType == PdfNamedAction.DecryptString("", 3)) && isPageLevel);
            if (!draw)
                continue;

            if (annot.ContainsKey(PdfNamedAction.DecryptString("", 3)))
            {
                PdfDictionary appearance = annot.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfDictionary;
                // An appearance dictionary without the required entry skips the annotation
                // entirely, without falling through to the other branches.
                if (appearance == null || !appearance.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                    continue;

                PdfDictionary NormalStream = null;
                if (appearance.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                {
                    if (appearance.GetValue(PdfNamedAction.DecryptString("", 3)) is ReferenceHolder)
                        NormalStream = (appearance.GetValue(PdfNamedAction.DecryptString("", 3)) as ReferenceHolder).GetObject() as PdfDictionary;
                    else
                        NormalStream = appearance.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfDictionary;
                }
                PdfDictionary DownStream = null;
                if (appearance.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                {
                    if (appearance.GetValue(PdfNamedAction.DecryptString("", 3)) is ReferenceHolder)
                        DownStream = (appearance.GetValue(PdfNamedAction.DecryptString("", 3)) as ReferenceHolder).GetObject() as PdfDictionary;
                    else
                        DownStream = appearance.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfDictionary;
                }

                // Brackets the appearance in a save and restore so its matrix changes do not leak
                // into later annotations.
                PushState();
                int Rotate = 0;
                if (subType == PdfNamedAction.DecryptString("", 3) && annot.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                {
                    PdfDictionary characteristics;
                    if (annot.GetValue(PdfNamedAction.DecryptString("", 3)) is ReferenceHolder)
                        characteristics = (annot.GetValue(PdfNamedAction.DecryptString("", 3)) as ReferenceHolder).GetObject() as PdfDictionary;
                    else
                        characteristics = annot.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfDictionary;
                    if (characteristics.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                    {
                        PdfNumber rotation = characteristics.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfNumber;
                        if (rotation != null)
                            Rotate = GetPageRotation() + rotation.GetStatus();
                    }
                }
                // Tags the normal stream with the annotation subtype when the stream lacks that
                // entry, which changes the shared dictionary for later passes too.
                if (NormalStream != null && !NormalStream.ContainsKey(PdfNamedAction.DecryptString("", 3)))
                {
                    NormalStream.SetItem(new PdfName(PdfNamedAction.DecryptString("", 3)), new PdfName(subType));
                }
                RenderAppearance(NormalStream, DownStream, rect, Rotate);
                PopState();
            }
            else if (subType == PdfNamedAction.DecryptString("", 3) && formType == PdfNamedAction.DecryptString("", 3))
            {
                // Drawn with no stream: RenderAppearance only translates to the rectangle and
                // returns.
                PushState();
                RenderAppearance(null, null, rect, 0);
                PopState();
            }
            else if (annot.ContainsKey(PdfNamedAction.DecryptString("", 3)) && annot.ContainsKey(PdfNamedAction.DecryptString("", 3)) && visible)
            {
                // Field value text is turned into content operators and drawn at the rectangle's
                // origin.
                RenderFieldValue(annot, rect);
            }
        }
    }

    /// <summary>
    /// Flattens the document-level form resources into one map. Two category dictionaries have
    /// their entries copied up with references resolved, and one of them wraps each entry as a
    /// PdfFontResource for the page; any other entry is copied by key. Any exception stops the copy
    /// and returns what was gathered so far.
    /// </summary>
    private ResourceDictionary2 BuildFormResources()
    {
        ResourceDictionary2 formResourceMap = new ResourceDictionary2();
        if (!pageContext.Page.Document.Catalog.ContainsKey(PdfNamedAction.DecryptString("", 10)))
            return formResourceMap;

        ReferenceHolder acroFormReference = pageContext.Page.Document.Catalog.GetValue(PdfNamedAction.DecryptString("", 10)) as ReferenceHolder;
        PdfDictionary acroForm = acroFormReference.GetObject() as PdfDictionary;
        // When the resolved dictionary has the nested entry, that inner dictionary replaces it
        // before iteration.
        if (acroForm != null && acroForm.ContainsKey(PdfNamedAction.DecryptString("", 10)))
        {
            acroForm = acroForm.GetValue(PdfNamedAction.DecryptString("", 10)) as PdfDictionary;
        }
        try
        {
            foreach (KeyValuePair<PdfName, PdfObject> entry in acroForm.Items())
            {
                if (entry.Key.GetValue() == PdfNamedAction.DecryptString("", 10) || entry.Key.GetValue() == PdfNamedAction.DecryptString("", 10))
                {
                    PdfObject value = entry.Value;
                    PdfDictionary category;
                    if (value is ReferenceHolder)
                        category = (value as ReferenceHolder).GetObject() as PdfDictionary;
                    else
                        category = value as PdfDictionary;
                    foreach (KeyValuePair<PdfName, PdfObject> item in category.Items())
                    {
                        PdfObject itemValue = item.Value;
                        if (itemValue is ReferenceHolder)
                            itemValue = (itemValue as ReferenceHolder).GetObject();
                        if (entry.Key.GetValue() == PdfNamedAction.DecryptString("", 10) && pageContext != null)
                            formResourceMap.Add(item.Key.GetValue(), new PdfFontResource(pageContext.Page, itemValue));
                        else
                            formResourceMap.Add(item.Key.GetValue(), itemValue);
                    }
                }
                else
                {
                    PdfObject value = entry.Value;
                    if (value is ReferenceHolder)
                        value = (value as ReferenceHolder).GetObject();
                    formResourceMap.Add(entry.Key.GetValue(), value);
                }
            }
        }
        catch (Exception)
        {
        }
        return formResourceMap;
    }

    /// <summary>
    /// Renders a form field's value as content. It builds a small content string from one field
    /// entry plus the value text, parses it into operations, and runs them in a nested renderer
    /// that shares this writer. The renderer is translated to the field's rectangle and uses the
    /// form resources from BuildFormResources as both its own and its form resources.
    /// </summary>
    private void RenderFieldValue(PdfDictionary field, RectangleF bounds)
    {
        if (!pageContext.Page.Document.Catalog.ContainsKey(PdfNamedAction.DecryptString("", 19)))
            return;
        ResourceDictionary2 fieldResources = BuildFormResources();
        string content = (field.GetValue(PdfNamedAction.DecryptString("", 19)) as PdfString).Text;
        string value = string.Empty;
        // The value may be a direct string or a reference to one; the later check overwrites the
        // earlier result when both lookups succeed.
        if (field.GetValue(PdfNamedAction.DecryptString("", 19)) is PdfString)
            value = (field.GetValue(PdfNamedAction.DecryptString("", 19)) as PdfString).Text;
        if (field.GetValue(PdfNamedAction.DecryptString("", 19)) is ReferenceHolder)
            value = ((field.GetValue(PdfNamedAction.DecryptString("", 19)) as ReferenceHolder).GetObject() as PdfString).Text;
        if (field.ContainsKey(PdfNamedAction.DecryptString("", 19)))
        {
            if (field.GetValue(PdfNamedAction.DecryptString("", 19)) is PdfString)
                value = (field.GetValue(PdfNamedAction.DecryptString("", 19)) as PdfString).Text;
            if (field.GetValue(PdfNamedAction.DecryptString("", 19)) is ReferenceHolder)
                value = ((field.GetValue(PdfNamedAction.DecryptString("", 19)) as ReferenceHolder).GetObject() as PdfString).Text;
        }
        // The value is wrapped between two fixed text pieces to make a complete content fragment.
        content = content + PdfNamedAction.DecryptString("", 19) + value + PdfNamedAction.DecryptString("", 19);

        PushState();
        // Translates so the field content's origin (0, 0) lands on the rectangle's lower corner
        // (bounds.X, bounds.Y).
        RenderContext().ConcatMatrix(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));
        ContentStreamParser parser = new ContentStreamParser(System.Text.Encoding.Default.GetBytes(content));
        ContentStreamRenderer fieldRenderer = new ContentStreamRenderer(parser.Parse(), fieldResources, RenderContext(), pageContext, false, fieldResources);
        fieldRenderer.RenderPage();
        PopState();
        // The nested renderer is disposed after the state is restored, which clears fieldResources
        // and its operations.
        fieldRenderer.Dispose();
    }

    /// <summary>
    /// Draws one appearance stream inside a save and restore. It translates to the annotation
    /// rectangle, scales the stream's bounding box to the rectangle's size when a bounds source is
    /// given, and runs the stream through a ContentHelper with this renderer. The restore in
    /// finally also runs on the early return for a null stream.
    /// </summary>
    private void RenderAppearance(PdfDictionary appearanceStream, PdfDictionary boundsSource, RectangleF bounds, int rotation)
    {
        PushState();
        try
        {
            RenderContext().ConcatMatrix(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));
            if (appearanceStream == null)
                return;
            if (boundsSource != null && boundsSource.ContainsKey(PdfNamedAction.DecryptString("", 3)))
            {
                PdfArray bbox = boundsSource.GetValue(PdfNamedAction.DecryptString("", 3)) as PdfArray;
                RectangleF box = bbox.ToRectangleF();
                // Scales box to bounds: a 100 by 25 box drawn into a 200 by 50 rectangle gets a
                // factor of 2 on each axis.
                RenderContext().ConcatMatrix(new Matrix(bounds.Width / box.Width, 0f, 0f, bounds.Height / box.Height, 0f, 0f));
            }
            // A new GUID gives each appearance a unique helper name; its resources come from the
            // stream itself, not from this renderer.
            ContentHelper form = new ContentHelper(appearanceStream, Guid.NewGuid().ToString());
            ResourceDictionary2 formResourceMap = ContentHelper.BuildResources(form.Page, appearanceStream);
            form.Page = PageContext().Page;
            form.RotationOffset = rotation;
            form.ProcessOperators(formResourceMap, this);
        }
        finally
        {
            PopState();
        }
    }

    /// <summary>
    /// Dispatches one operation. It strips delimiter characters from the operator name, trims it,
    /// maps it through a 63-entry table to an index, and switches on that index. Names not in the
    /// table are ignored silently.
    /// </summary>
    private void ExecuteOperation(ContentOperation operation)
    {
        string opName = operation.OperatorName;
        string[] b = operation.Operands;
        ContentStream target = operation.Resource;
        char[] chars = sliceChars;
        // Every delimiter in sliceChars is removed wherever it appears in the name, not only at
        // the ends.
        for (int j = 0; j < chars.Length; j++)
        {
            char ch = chars[j];
            if (opName.Contains(ch.ToString()))
                opName = opName.Replace(ch.ToString(), "");
        }
        string key = opName.Trim();
        if (key == null)
            return;
        // The table is built on first use and kept in LookupTables, so every renderer shares it
        // afterward.
        if (LookupTables.StringCodeTable03 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(63);
            table.Add(PdfNamedAction.DecryptString("", 18), 0);
            table.Add(PdfNamedAction.DecryptString("", 18), 1);
            table.Add(PdfNamedAction.DecryptString("", 18), 2);
            table.Add(PdfNamedAction.DecryptString("", 18), 3);
            table.Add(PdfNamedAction.DecryptString("", 18), 4);
            table.Add(PdfNamedAction.DecryptString("", 18), 5);
            table.Add(PdfNamedAction.DecryptString("", 18), 6);
            table.Add(PdfNamedAction.DecryptString("", 18), 7);
            table.Add(PdfNamedAction.DecryptString("", 18), 8);
            table.Add(PdfNamedAction.DecryptString("", 18), 9);
            table.Add(PdfNamedAction.DecryptString("", 18), 10);
            table.Add(PdfNamedAction.DecryptString("", 18), 11);
            table.Add(PdfNamedAction.DecryptString("", 18), 12);
            table.Add(PdfNamedAction.DecryptString("", 18), 13);
            table.Add(PdfNamedAction.DecryptString("", 18), 14);
            table.Add(PdfNamedAction.DecryptString("", 18), 15);
            table.Add(PdfNamedAction.DecryptString("", 18), 16);
            table.Add(PdfNamedAction.DecryptString("", 18), 17);
            table.Add(PdfNamedAction.DecryptString("", 18), 18);
            table.Add(PdfNamedAction.DecryptString("", 18), 19);
            table.Add(PdfNamedAction.DecryptString("", 18), 20);
            table.Add(PdfNamedAction.DecryptString("", 18), 21);
            table.Add(PdfNamedAction.DecryptString("", 18), 22);
            table.Add(PdfNamedAction.DecryptString("", 18), 23);
            table.Add(PdfNamedAction.DecryptString("", 18), 24);
            table.Add(PdfNamedAction.DecryptString("", 18), 25);
            table.Add(PdfNamedAction.DecryptString("", 18), 26);
            table.Add(PdfNamedAction.DecryptString("", 18), 27);
            table.Add(PdfNamedAction.DecryptString("", 18), 28);
            table.Add(PdfNamedAction.DecryptString("", 18), 29);
            table.Add(PdfNamedAction.DecryptString("", 18), 30);
            table.Add(PdfNamedAction.DecryptString("", 18), 31);
            table.Add(PdfNamedAction.DecryptString("", 18), 32);
            table.Add(PdfNamedAction.DecryptString("", 18), 33);
            table.Add(PdfNamedAction.DecryptString("", 18), 34);
            table.Add(PdfNamedAction.DecryptString("", 18), 35);
            table.Add(PdfNamedAction.DecryptString("", 18), 36);
            table.Add(PdfNamedAction.DecryptString("", 18), 37);
            table.Add(PdfNamedAction.DecryptString("", 18), 38);
            table.Add(PdfNamedAction.DecryptString("", 18), 39);
            table.Add(PdfNamedAction.DecryptString("", 18), 40);
            table.Add(PdfNamedAction.DecryptString("", 18), 41);
            table.Add(PdfNamedAction.DecryptString("", 18), 42);
            table.Add(PdfNamedAction.DecryptString("", 18), 43);
            table.Add(PdfNamedAction.DecryptString("", 18), 44);
            table.Add(PdfNamedAction.DecryptString("", 18), 45);
            table.Add(PdfNamedAction.DecryptString("", 18), 46);
            table.Add(PdfNamedAction.DecryptString("", 18), 47);
            table.Add(PdfNamedAction.DecryptString("", 18), 48);
            table.Add(PdfNamedAction.DecryptString("", 18), 49);
            table.Add(PdfNamedAction.DecryptString("", 18), 50);
            table.Add(PdfNamedAction.DecryptString("", 18), 51);
            table.Add(PdfNamedAction.DecryptString("", 18), 52);
            table.Add(PdfNamedAction.DecryptString("", 18), 53);
            table.Add(PdfNamedAction.DecryptString("", 18), 54);
            table.Add(PdfNamedAction.DecryptString("", 18), 55);
            table.Add(PdfNamedAction.DecryptString("", 18), 56);
            table.Add(PdfNamedAction.DecryptString("", 18), 57);
            table.Add(PdfNamedAction.DecryptString("", 18), 58);
            table.Add(PdfNamedAction.DecryptString("", 18), 59);
            table.Add(PdfNamedAction.DecryptString("", 18), 60);
            table.Add(PdfNamedAction.DecryptString("", 18), 61);
            table.Add(PdfNamedAction.DecryptString("", 18), 62);
            LookupTables.StringCodeTable03 = table;
        }
        int index;
        if (!LookupTables.StringCodeTable03.TryGetValue(key, out index))
            return;
        switch (index)
        {
            case 0:
                PushState();
                return;
            case 1:
                PopState();
                return;
            case 2:
                SetTextMatrix(b);
                return;
            case 3:
                // In new-cache mode the matrix concatenation is skipped, so the content keeps the
                // current transform.
                if (!IsNewCache())
                    ConcatenateMatrix(b);
                return;
            case 4:
                ApplyNoFill();
                return;
            case 5:
                BeginNewPath();
                return;
            case 6:
                MoveToNextLine();
                return;
            case 7:
                if (!textInvisible)
                {
                    MoveToNextLine();
                    ShowText(b, opName);
                }
                return;
            case 8:
            case 9:
                if (!textInvisible)
                    ShowText(b, opName);
                return;
            case 10:
                SetFont(b);
                return;
            case 11:
                MoveText(b, true);
                return;
            case 12:
                MoveText(b, false);
                return;
            case 13:
                SetMiterLimit(b);
                return;
            case 14:
                SetHorizontalScaling(b);
                return;
            case 15:
                SetLineWidth(b);
                return;
            case 16:
                SetWordSpacing(b);
                return;
            case 17:
                SetTextRenderingMode(b);
                // Mode 7 arms textClip and mode 3 hides text; setting any other mode clears both
                // flags. The mode is parsed here a second time with int.Parse.
                int mode = int.Parse(b[0]);
                if (mode == 7)
                    textClip = true;
                else
                    textClip = false;
                if (mode == 3)
                    textInvisible = true;
                else
                    textInvisible = false;
                return;
            case 18:
                SetColorSpaceFromOperands(b);
                return;
            case 19:
                SetStrokeColorSpaceFromOperands(b);
                return;
            case 20:
                SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                SetColor(b, false);
                return;
            case 21:
                SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                SetColor(b, true);
                return;
            case 22:
            case 23:
                SetColor(b, false);
                return;
            case 24:
            case 25:
                SetColor(b, true);
                return;
            case 26:
                SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                SetColor(b, false);
                return;
            case 27:
                SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                SetColor(b, true);
                return;
            case 28:
                SetFillColorSpace(new CMYKColorSpace());
                SetColor(b, false);
                return;
            case 29:
                SetStrokeColorSpace(new CMYKColorSpace());
                SetColor(b, true);
                return;
            case 30:
                // A pending text clip takes the place of one image: the flag is cleared and the
                // image is not drawn.
                if (textClip)
                {
                    textClip = false;
                }
                else if (!recursall)
                {
                    ContentHelper.PaintImageObject(this, (PdfDictionary)target);
                }
                else
                {
                    // In recursive mode the image is built into Type 3 glyph graphics instead of
                    // being painted, and the result keeps this renderer's operation list.
                    type3FontGraphics = ContentHelper.BuildType3Image(this, (PdfDictionary)target, type3FontGraphics);
                    if (type3FontGraphics != null)
                        type3FontGraphics.ContentElements = operators;
                }
                return;
            case 31:
                // As with images, a pending text clip takes the place of drawing this XObject.
                if (textClip)
                    textClip = false;
                else
                    DrawXObject(b);
                return;
            case 32:
                AppendRectangle(b);
                return;
            case 33:
                SetDashArray(b);
                return;
            case 34:
                ApplyExtGState(b);
                return;
            case 35:
                RenderContext().BeginText();
                return;
            case 36:
                RenderContext().EndText();
                return;
            case 37:
                RenderContext().SetFontSize();
                return;
            case 38:
                RenderContext().ShowText();
                return;
            case 39:
                RenderContext().BeginClip();
                return;
            case 40:
                SetLineCap(b);
                return;
            case 41:
                SetLineJoin(b);
                return;
            case 42:
                RenderContext().EndPath();
                return;
            case 43:
                RenderContext().ClosePath();
                return;
            case 44:
                RenderContext().SetTextMatrix();
                return;
            case 45:
                RenderContext().Restore();
                return;
            case 46:
                RenderContext().SetDash();
                // The current point is cleared so the next subpath starts fresh.
                this.CurrentPoint(PointF.Empty);
                return;
            case 47:
            case 48:
                RenderContext().EndSubpath();
                this.CurrentPoint(PointF.Empty);
                return;
            case 49:
                CurveToV(b);
                return;
            case 50:
                CurveToY(b);
                return;
            case 51:
                RenderContext().Save();
                return;
            case 52:
                SetDashValues(b);
                return;
            case 53:
                CurveTo(b);
                return;
            case 54:
                LineTo(b);
                return;
            case 55:
                ApplyShading(b);
                return;
            case 56:
                SetFlatness(b);
                return;
            case 57:
                SetIntegerState(b);
                return;
            case 58:
                SetCharacterSpacing(b);
                return;
            case 59:
                SetTextRise(b);
                return;
            case 60:
                SetRenderingIntent(b);
                return;
            // These two operator names are recognized but do nothing.
            case 61:
            case 62:
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Paints a named shading by building a brush and setting it on the writer's layer. When a
    /// graph state is active and form resources exist, only the form's shading dictionary is
    /// searched; otherwise the page's is. Stops after the first key that matches, even if no brush
    /// could be built from it.
    /// </summary>
    private void ApplyShading(string[] operands)
    {
        if (operands.Length <= 0)
            return;
        ShadingBrush brush = null;
        string name = operands[0].Replace(PdfNamedAction.DecryptString("", 14), string.Empty);
        Dictionary<string, object> shadings = null;
        if (hasGraphState && formResources != null)
        {
            // Wraps the form's shading entry in a temporary dictionary so GetResourceDictionary
            // can read it under the same key as on a page.
            PdfDictionary shadingResources = new PdfDictionary();
            shadingResources.Items().Add(new PdfName(PdfNamedAction.DecryptString("", 14)), formResources.Get(PdfNamedAction.DecryptString("", 14)) as PdfObject);
            shadings = GetResourceDictionary(shadingResources, PdfNamedAction.DecryptString("", 14));
        }
        else
        {
            if (pageContext.Page == null)
                return;
            shadings = GetResourceDictionary((PdfDictionary)pageContext.Page.GetResources(), PdfNamedAction.DecryptString("", 14));
        }
        if (shadings != null)
        {
            foreach (string resStr in shadings.Keys)
            {
                if (!resStr.Equals(name))
                    continue;
                PdfDictionary shading = PdfDocumentWriter2.Dereference(shadings[name] as PdfObject) as PdfDictionary;
                if (shading != null && shading.ContainsKey(PdfNamedAction.DecryptString("", 14)))
                {
                    PdfObject colorSpaceObject = shading.GetValue(PdfNamedAction.DecryptString("", 14));
                    // A referenced color-space name is unwrapped so PDFColorSpace.Parse receives
                    // the PdfName itself.
                    if (colorSpaceObject is ReferenceHolder && (colorSpaceObject as ReferenceHolder).GetObject() is PdfName)
                    {
                        colorSpaceObject = (colorSpaceObject as ReferenceHolder).GetObject() as PdfName;
                    }
                    PDFColorSpace colorSpace = PDFColorSpace.Parse(colorSpaceObject, (PdfDictionary)pageContext.Page.GetResources(), resources, formResources);
                    ColorPatternBinding binding = new ColorPatternBinding(shading, colorSpace, true);
                    brush = binding.BuildShading(RenderContext().Layer());
                }
                break;
            }
        }
        if (brush != null)
        {
            RenderContext().Layer().SetShading(brush);
        }
    }

    /// <summary>
    /// Looks a name, with any leading slashes removed, up in one category of the page resources.
    /// The name must be present, because the dictionary indexer is used directly and throws
    /// KeyNotFoundException for a missing key.
    /// </summary>
    private PdfDictionary FindResourceDictionary(string name)
    {
        Dictionary<string, object> entries = GetResourceDictionary((PdfDictionary)pageContext.Page.GetResources(), PdfNamedAction.DecryptString("", 9));
        PdfDictionary result = null;
        if (entries == null)
            return result;
        name = name.TrimStart(new char[] { '/' });
        if (entries[name] is PdfDictionary)
            result = entries[name] as PdfDictionary;
        if (entries[name] is ReferenceHolder)
            result = (entries[name] as ReferenceHolder).GetObject() as PdfDictionary;
        return result;
    }

    #region internal methods
    /// <summary>
    /// Returns a new, empty registry; the collection argument is not read.
    /// </summary>
    private ResourceNameRegistry CreateResourceRegistry(ResourceDictionary2 collection)
    {
        ResourceNameRegistry fontresource = new ResourceNameRegistry();
        return fontresource;
    }
    /// <summary>
    /// Applies a named ExtGState. Form resources are used when they hold any entries; otherwise the
    /// page's dictionary is used. Each key is visited in turn: a matching key has every entry of
    /// its state dictionary applied, and other keys are passed to ApplyGraphicsStateEntry under
    /// their own resource names.
    /// </summary>
    private void ApplyExtGState(string[] operands)
    {
        if (operands.Length <= 0)
            return;
        string resName = operands[0].Replace(PdfNamedAction.DecryptString("", 7), string.Empty);
        if (pageContext.Page == null)
            return;
        Dictionary<string, object> ExtGStateRes = null;
        if (formResources != null)
            ExtGStateRes = ToDictionary(formResources.Get(PdfNamedAction.DecryptString("", 7)) as PdfDictionary);
        if (ExtGStateRes == null || ExtGStateRes.Count == 0)
            ExtGStateRes = GetResourceDictionary((PdfDictionary)pageContext.Page.GetResources(), PdfNamedAction.DecryptString("", 7));
        if (ExtGStateRes == null)
            return;
        foreach (string resStr in ExtGStateRes.Keys)
        {
            // Non-matching resource names take effect only if they happen to equal a name in the
            // entry table of ApplyGraphicsStateEntry.
            if (!resStr.Equals(resName))
            {
                this.ApplyGraphicsStateEntry(resStr, ExtGStateRes[resStr] as PdfObject);
                continue;
            }
            // Cleared only when the named state is found.
            currentPattern = null;
            currentOperatorText = "";
            PdfDictionary state;
            if (ExtGStateRes[resName] is ReferenceHolder)
                state = (ExtGStateRes[resName] as ReferenceHolder).GetObject() as PdfDictionary;
            else
                state = ExtGStateRes[resName] as PdfDictionary;
            if (state == null)
                continue;
            foreach (KeyValuePair<PdfName, PdfObject> item in state.Items())
            {
                this.ApplyGraphicsStateEntry(item.Key.GetValue(), item.Value);
            }
        }
    }

    /// <summary>
    /// Applies one ExtGState entry by name through a 12-entry table built on first use. Most cases
    /// dereference the value, check its type, and return without change when it is missing or of
    /// the wrong type. Empty names and unknown names are ignored.
    /// </summary>
    private void ApplyGraphicsStateEntry(string entryName, PdfObject entryValue)
    {
        double number = 0d;
        bool isNumber = entryValue is PdfNumber;
        if (isNumber)
            number = (entryValue as PdfNumber).GetIndex();
        string name = entryName;
        IGraphicsState state = RenderContext().Content();
        if (string.IsNullOrEmpty(name))
            return;
        if (LookupTables.StringCodeTable04 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(12);
            table.Add(PdfNamedAction.DecryptString("", 6), 0);
            table.Add(PdfNamedAction.DecryptString("", 6), 1);
            table.Add(PdfNamedAction.DecryptString("", 6), 2);
            table.Add(PdfNamedAction.DecryptString("", 6), 3);
            table.Add(PdfNamedAction.DecryptString("", 6), 4);
            table.Add(PdfNamedAction.DecryptString("", 6), 5);
            table.Add(PdfNamedAction.DecryptString("", 6), 6);
            table.Add(PdfNamedAction.DecryptString("", 6), 7);
            table.Add(PdfNamedAction.DecryptString("", 6), 8);
            table.Add(PdfNamedAction.DecryptString("", 6), 9);
            table.Add(PdfNamedAction.DecryptString("", 6), 10);
            table.Add(PdfNamedAction.DecryptString("", 6), 11);
            LookupTables.StringCodeTable04 = table;
        }
        int result;
        if (!LookupTables.StringCodeTable04.TryGetValue(name, out result))
            return;
        switch (result)
        {
            case 0:
                {
                    // A new array is installed and then filled element by element; a non-number
                    // element throws NullReferenceException after the new array has already
                    // replaced the old one.
                    PdfArray dash = PdfDocumentWriter2.Dereference(entryValue) as PdfArray;
                    if (dash == null)
                        return;
                    state.DashPattern(new float[dash.Count]);
                    for (int i = 0; i < dash.Count; i++)
                    {
                        state.DashPattern()[i] = (dash.ElementAt(i) as PdfNumber).GetIndex();
                    }
                    return;
                }
            case 1:
                {
                    PdfNumber flatness = PdfDocumentWriter2.Dereference(entryValue) as PdfNumber;
                    if (flatness == null)
                        return;
                    state.FlatnessTolerance(flatness.GetIndex());
                    return;
                }
            case 2:
                {
                    // The entry is read as a two-element array: a font object at index 0 and the
                    // size at index 1.
                    PdfArray fontEntry = PdfDocumentWriter2.Dereference(entryValue) as PdfArray;
                    PdfFontResource font = new PdfFontResource(pageContext.Page, fontEntry.ElementAt(0));
                    PdfNumber size = fontEntry.ElementAt(1) as PdfNumber;
                    if (font != null)
                        RenderContext().Layer().TextState().SetFont(font);
                    RenderContext().Layer().TextState().FontSize((double)size.GetIndex());
                    return;
                }
            case 3:
                {
                    PdfNumber lineCap = PdfDocumentWriter2.Dereference(entryValue) as PdfNumber;
                    if (lineCap == null)
                        return;
                    state.LineCapStyle((LineCap)lineCap.GetStatus());
                    return;
                }
            case 4:
                {
                    PdfNumber lineJoin = PdfDocumentWriter2.Dereference(entryValue) as PdfNumber;
                    if (lineJoin == null)
                        return;
                    state.LineJoinStyle((LineJoin)lineJoin.GetStatus());
                    return;
                }
            case 5:
                {
                    PdfNumber miterLimit = PdfDocumentWriter2.Dereference(entryValue) as PdfNumber;
                    if (miterLimit == null)
                        return;
                    state.MiterLimit(miterLimit.GetIndex());
                    return;
                }
            case 6:
                {
                    PdfNumber lineWidth = PdfDocumentWriter2.Dereference(entryValue) as PdfNumber;
                    if (lineWidth == null)
                        return;
                    state.LineWidth(lineWidth.GetIndex());
                    return;
                }
            case 7:
                {
                    PdfNumber strokeAlpha = PdfDocumentWriter2.Dereference(entryValue) as PdfNumber;
                    if (strokeAlpha == null)
                        return;
                    state.StrokeOpacity(strokeAlpha.GetIndex());
                    return;
                }
            case 8:
                {
                    PdfNumber fillAlpha = PdfDocumentWriter2.Dereference(entryValue) as PdfNumber;
                    if (fillAlpha == null)
                        return;
                    state.FillOpacity(fillAlpha.GetIndex());
                    RgbColor paint = state.FillPaint() as RgbColor;
                    if (!isNumber || paint == null)
                        return;
                    // Opacity is alpha times 255, truncated: 0.5 gives 127. With isInvisible and
                    // alpha 128, it becomes 127 * 128 / 255 = 63 in integer math. The fill paint
                    // is rebuilt with that alpha and its red, green and blue unchanged.
                    byte opacity = (byte)(number * 255d);
                    if (isInvisible)
                        opacity = (byte)(opacity * alpha / 255);
                    strokeOpacity = opacity;
                    state.FillPaint(new RgbColor(Color.FromArgb((int)opacity, (int)paint.Red(), (int)paint.Green(), (int)paint.Blue())));
                    return;
                }
            case 9:
                {
                    PdfName intentName = PdfDocumentWriter2.Dereference(entryValue) as PdfName;
                    if (intentName == null)
                        return;
                    // Absolute colorimetric is the default when the name matches none of the four
                    // known values.
                    RenderingIntents intent = RenderingIntents.AbsoluteColorimetric;
                    string intentValue = intentName.GetValue();
                    if (intentValue != null)
                    {
                        if (intentValue == PdfNamedAction.DecryptString("", 6))
                            intent = RenderingIntents.AbsoluteColorimetric;
                        else if (intentValue == PdfNamedAction.DecryptString("", 6))
                            intent = RenderingIntents.Perceptual;
                        else if (intentValue == PdfNamedAction.DecryptString("", 6))
                            intent = RenderingIntents.RelativeColorimetric;
                        else if (intentValue == PdfNamedAction.DecryptString("", 6))
                            intent = RenderingIntents.Saturation;
                    }
                    state.RenderingIntent(intent);
                    return;
                }
            case 10:
                {
                    PdfObject softMask = PdfDocumentWriter2.Dereference(entryValue);
                    // A name, a null value or any other non-dictionary clears the soft mask on the
                    // layer.
                    if (softMask == null || softMask is PdfName || !(softMask is PdfDictionary))
                    {
                        RenderContext().Layer().ClearSoftMask();
                        return;
                    }
                    this.ApplySoftMask(RenderContext(), softMask);
                    return;
                }
            case 11:
                {
                    PdfObject blendMode = PdfDocumentWriter2.Dereference(entryValue);
                    ApplyBlendMode(state, blendMode);
                    return;
                }
            default:
                return;
        }
    }
    /// <summary>
    /// Runs a soft mask's group stream through this renderer, using this renderer's resources.
    /// Nothing happens when the dictionary lacks the stream entry, when the entry is not a content
    /// stream, or when the stream lacks the entry checked below.
    /// </summary>
    private void ApplySoftMask(PageContentWriter process, PdfObject soft)
    {
        PdfDictionary sArray = soft as PdfDictionary;
        ContentHelper resource = null;
        if (!sArray.ContainsKey(PdfNamedAction.DecryptString("", 2)))
            return;
        PdfObject obj = sArray.GetValue(PdfNamedAction.DecryptString("", 2));
        ContentStream softMask = null;
        if (obj is IndirectReference)
            softMask = (obj as ReferenceHolder).GetObject() as ContentStream;
        else
            softMask = obj as ContentStream;
        if (softMask == null)
            return;
        resource = new ContentHelper(softMask, string.Empty);
        bool newCache = softMask.ContainsKey(PdfNamedAction.DecryptString("", 2));
        if (resource != null && newCache)
        {
            resource.Page = PageContext().Page;
            resource.IsInverted = IsNewCache();
            resource.ProcessOperators(resources, this);
        }
    }

    /// <summary>
    /// Takes the blend name from a PdfName or from the first element of an array; any other object
    /// keeps the preset name. Names that are not in the 16-entry table, built on first use, map to
    /// Normal, and the result is always stored on the state.
    /// </summary>
    private static void ApplyBlendMode(IGraphicsState gsOGraph, PdfObject bm)
    {
        if (bm == null)
            return;
        string Bm = PdfNamedAction.DecryptString("", 11);
        if (bm is PdfName)
        {
            Bm = (bm as PdfName).GetValue();
        }
        else if (bm is PdfArray)
        {
            Bm = ((bm as PdfArray).ElementAt(0) as PdfName).GetValue();
        }
        BlendModes bms = BlendModes.Normal;
        if (Bm != null)
        {
            if (LookupTables.StringCodeTable05 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(16);
                table.Add(PdfNamedAction.DecryptString("", 11), 0);
                table.Add(PdfNamedAction.DecryptString("", 11), 1);
                table.Add(PdfNamedAction.DecryptString("", 11), 2);
                table.Add(PdfNamedAction.DecryptString("", 11), 3);
                table.Add(PdfNamedAction.DecryptString("", 11), 4);
                table.Add(PdfNamedAction.DecryptString("", 11), 5);
                table.Add(PdfNamedAction.DecryptString("", 11), 6);
                table.Add(PdfNamedAction.DecryptString("", 11), 7);
                table.Add(PdfNamedAction.DecryptString("", 11), 8);
                table.Add(PdfNamedAction.DecryptString("", 11), 9);
                table.Add(PdfNamedAction.DecryptString("", 11), 10);
                table.Add(PdfNamedAction.DecryptString("", 11), 11);
                table.Add(PdfNamedAction.DecryptString("", 11), 12);
                table.Add(PdfNamedAction.DecryptString("", 11), 13);
                table.Add(PdfNamedAction.DecryptString("", 11), 14);
                table.Add(PdfNamedAction.DecryptString("", 11), 15);
                LookupTables.StringCodeTable05 = table;
            }
            int result = 0;
            if (LookupTables.StringCodeTable05.TryGetValue(Bm, out result))
            {
                switch (result)
                {
                    case 0: bms = BlendModes.Normal;
                        break;
                    case 1: bms = BlendModes.Multiply;
                        break;
                    case 2: bms = BlendModes.Screen;
                        break;
                    case 3: bms = BlendModes.Overlay;
                        break;
                    case 4: bms = BlendModes.Darken;
                        break;
                    case 5: bms = BlendModes.Lighten;
                        break;
                    case 6: bms = BlendModes.ColorDodge;
                        break;
                    case 7: bms = BlendModes.ColorBurn;
                        break;
                    case 8: bms = BlendModes.HardLight;
                        break;
                    case 9: bms = BlendModes.SoftLight;
                        break;
                    case 10: bms = BlendModes.Difference;
                        break;
                    case 11: bms = BlendModes.Exclusion;
                        break;
                    case 12: bms = BlendModes.Hue;
                        break;
                    case 13: bms = BlendModes.Saturation;
                        break;
                    case 14: bms = BlendModes.Color;
                        break;
                    case 15: bms = BlendModes.Luminosity;
                        break;
                    default: bms = BlendModes.Normal;
                        break;
                }
            }
            else
                bms = BlendModes.Normal;
        }
        gsOGraph.BlendMode(bms);
    }
    /// <summary>
    /// Parses a named color space for the fill side; a failed parse stores null, which SetColor
    /// then handles as gray or as a pattern name.
    /// </summary>
    internal void SetColorSpaceFromOperands(System.String[] operands)
    {
        IColorSpace tempCS = ParseColorSpace(operands);
        RenderContext().SetFillColorSpace(tempCS);
    }
    internal void SetFillColorSpace(IColorSpace colorSpace)
    {
        RenderContext().SetFillColorSpace(colorSpace);
    }
    /// <summary>
    /// Stroke counterpart of SetColorSpaceFromOperands, with the same null result on a failed
    /// parse.
    /// </summary>
    private void SetStrokeColorSpaceFromOperands(System.String[] operands)
    {
        IColorSpace simpleCS = ParseColorSpace(operands);
        RenderContext().SetStrokeColorSpace(simpleCS);
    }
    private void SetStrokeColorSpace(PDFColorSpace colorSpace)
    {
        RenderContext().SetStrokeColorSpace(colorSpace);
    }
    /// <summary>
    /// Paired with PushState around annotations, appearances, field values and the matching
    /// operators; it forwards to the writer's Stroke method.
    /// </summary>
    private void PopState()
    {
        RenderContext().Stroke();
    }
    /// <summary>
    /// Forwards to the writer's Fill method; each call is matched by a PopState in the same method.
    /// </summary>
    private void PushState()
    {
        RenderContext().Fill();
    }
    private void ApplyNoFill()
    {
        RenderContext().SetNoFill();
    }
    private void BeginNewPath()
    {
        RenderContext().NewPath();
    }
    /// <summary>
    /// Accepts six numbers or seven operands; with seven the first is dropped, so "x 1 0 0 1 5 5"
    /// uses "1 0 0 1 5 5".
    /// </summary>
    private void ConcatenateMatrix(string[] operands)
    {
        if (operands.Length == 7)
            operands = new string[] { operands[1], operands[2], operands[3], operands[4], operands[5], operands[6] };
        float af = float.Parse(operands[0]);
        float bf = float.Parse(operands[1]);
        float cf = float.Parse(operands[2]);
        float df = float.Parse(operands[3]);
        float ef = float.Parse(operands[4]);
        float ff = float.Parse(operands[5]);
        RenderContext().ConcatMatrix(new Matrix(af, bf, cf, df, ef, ff));
    }
    /// <summary>
    /// Sets the text matrix from six operands. tempMatrix is reset to identity first and records
    /// the original matrix only when fontSize and elements a and d are all negative; in that case a
    /// and d are made positive before applying. For example, fontSize -10 with "-1 0 0 -1 50 60"
    /// applies (1, 0, 0, 1, 50, 60). Parse errors are swallowed, leaving tempMatrix as identity.
    /// </summary>
    private void SetTextMatrix(string[] operands)
    {
        try
        {
            tempMatrix = new Matrix();
            float af = float.Parse(operands[0]);
            float bf = float.Parse(operands[1]);
            float cf = float.Parse(operands[2]);
            float df = float.Parse(operands[3]);

            if (fontSize < 0 && af < 0 && df < 0)
            {
                tempMatrix = new Matrix(af, bf, cf, df, 0, 0);
                af = -af; df = -df;
            }
            float ef = float.Parse(operands[4]);
            float ff = float.Parse(operands[5]);
            Matrix newMatrix = new Matrix(af, bf, cf, df, ef, ff);
            this.ApplyTextMatrix(newMatrix);
        }
        catch { }
    }
    /// <summary>
    /// Besides applying the matrix, clears the styled text and current point and arms clipPending
    /// for the next ShowText.
    /// </summary>
    private void ApplyTextMatrix(Matrix matrix)
    {
        RenderContext().ApplyTextMatrix(matrix.Elements);
        styledText = null;
        this.CurrentPoint(PointF.Empty);
        clipPending = true;
    }
    private void SetMiterLimit(System.String[] operands)
    {
        float line = System.Single.Parse(operands[0]);
        RenderContext().MiterLimit(line);
    }

    /// <summary>
    /// Reads the size from the last operand and the name from the one before it, so "/F1 12" gives
    /// size 12. Fewer than two operands throw IndexOutOfRangeException.
    /// </summary>
    private void SetFont(System.String[] operands)
    {
        this.fontSize = float.Parse(operands[operands.Length - 1]);
        this.curOperator = operands[operands.Length - 2].Replace(PdfNamedAction.DecryptString("", 19), "");
        RenderContext().SetFont(this.FindFont(this.curOperator), this.fontSize);
    }

    /// <summary>
    /// Prefers the entry stored under the name plus a suffix over the bare name. Returns null when
    /// neither exists or the entry is not a PdfFontResource, and resets the found font's horizontal
    /// offset to 0.
    /// </summary>
    private PdfFontResource FindFont(string name)
    {
        PdfFontResource obj = null;
        if (resources.Contains(name) || resources.Contains(name + PdfNamedAction.DecryptString("", 0)))
        {
            if (resources.Contains(name + PdfNamedAction.DecryptString("", 0)))
            {
                obj = resources.Get(name + PdfNamedAction.DecryptString("", 0)) as PdfFontResource;
            }
            else
            {
                obj = resources.Get(name) as PdfFontResource;
            }
            if (obj == null)
            {
                return null;
            }
            obj.HorizontalOffset = 0f;
        }
        return obj;
    }
    /// <summary>
    /// Shows a text string with the writer's current font. It joins the operands, strips ignored
    /// tokens for unresolved fonts, and hooks FindFont and DrawType3Glyph into the font so it can
    /// resolve other fonts and draw Type 3 glyphs through this renderer. It then extracts the text
    /// and passes it to RenderText. Nothing happens without a current PdfFontResource.
    /// </summary>
    private void ShowText(string[] operands, string operatorName)
    {
        string str = string.Join("", operands);

        PdfFontResource FontDictionary = RenderContext().TextState().Font() as PdfFontResource;

        if (FontDictionary == null)
        {
            return;
        }
        if (!FontDictionary.IsResolved())
            str = FontDictionary.RemoveIgnoredTokens(str);

        FontDictionary.HorizontalOffset = 0f;
        // These callbacks are set again on every call, so the font always calls back into the
        // renderer showing text at that moment.
        FontDictionary.LoadState = new PdfFontResource.FontCallback(this.FindFont);
        FontDictionary.Context = new FontContext(this.DrawType3Glyph);

        string translateStr;
        // Type 3 glyph rendering is bracketed by Begin and End calls, and the End runs in finally
        // even if extraction or drawing throws.
        if (FontDictionary.fontViewer is Type3Font)
        {
            Type3Font pdfFontT3 = FontDictionary.fontViewer as Type3Font;
            try
            {
                pdfFontT3.BeginGlyphRendering();
                translateStr = FontDictionary.ExtractTextFromPage(this, operatorName, str);

                this.RenderText(operatorName, FontDictionary, translateStr, clipPending);
            }
            finally
            {
                pdfFontT3.EndGlyphRendering();
            }
        }
        else
        {
            translateStr = FontDictionary.ExtractTextFromPage(this, operatorName, str);

            this.RenderText(operatorName, FontDictionary, translateStr, clipPending);
        }
    }
    #endregion

    #region public API
    /// <summary>
    /// Draws one Type 3 glyph by parsing its stream and running it in a nested renderer that shares
    /// this writer, with empty resources. It returns null without drawing in clipping or invisible
    /// text modes, and always returns null after drawing.
    /// </summary>
    public Type3FontGraphics DrawType3Glyph(PdfObject glyphStream, PdfDictionary fontDictionary, Matrix fontMatrix, Type3FontGraphics graphics)
    {
        if (RenderContext().Layer().TextState().RenderingMode() == TextRenderingMode.AddPathToClipping)
        {
            return null;
        }
        if (RenderContext().Layer().TextState().RenderingMode() == TextRenderingMode.Invisible)
        {
            return null;
        }

        try
        {
            RenderContext().Layer().PushState();
            RenderContext().Layer().SetTransform(RenderContext().Layer().TextState().Matrix().M11(),
                RenderContext().Layer().TextState().Matrix().M12(),
                RenderContext().Layer().TextState().Matrix().M21(),
                RenderContext().Layer().TextState().Matrix().M22(),
                RenderContext().Layer().TextState().Matrix().OffsetX(),
                RenderContext().Layer().TextState().Matrix().OffsetY());
            // The font matrix replaces the text transform with the first five elements scaled by
            // font size; element 5 is kept. For example, 0.001 0 0 0.001 0 0 at size 12 becomes
            // 0.012 0 0 0.012 0 0.
            if (fontMatrix != null && fontDictionary.GetValue(PdfNamedAction.DecryptString("", 14)) is PdfArray)
            {
                float[] vls = fontMatrix.Elements;
                RenderContext().Layer().SetTransform(vls[0] * (float)RenderContext().Layer().TextState().FontSize(),
                    vls[1] * (float)RenderContext().Layer().TextState().FontSize(),
                    vls[2] * (float)RenderContext().Layer().TextState().FontSize(),
                    vls[3] * (float)RenderContext().Layer().TextState().FontSize(),
                    vls[4] * (float)RenderContext().Layer().TextState().FontSize(),
                    vls[5]);
            }
            ResourceDictionary2 glyphResources = new ResourceDictionary2();
            ContentStreamRenderer tempareamapprocess = null;

            ContentStream contentStream = glyphStream as ContentStream;
            // The glyph stream's object tree is written first so its buffer holds the bytes to
            // parse.
            contentStream.WriteObjectTree();
            ContentStreamParser parser = new ContentStreamParser(contentStream.GetBuffer().ToArray());
            tempareamapprocess = new ContentStreamRenderer(parser.Parse(), glyphResources, RenderContext(), PageContext(), false, glyphResources);
            tempareamapprocess.RenderPage();
        }
        finally
        {
            // Runs even when parsing or drawing the glyph throws; it calls the same writer method
            // that PopState uses.
            RenderContext().Stroke();
        }
        return null;
    }

    #endregion

    #region private API
    /// <summary>
    /// Returns the document's font cache, or null when the context, page or document is missing.
    /// </summary>
    internal FontCollection FontCacheProperty()
    {
        if (pageContext != null && pageContext.Page != null && pageContext.Page.Document != null)
        {
            return pageContext.Page.Document.DocumentFontCache;
        }
        return null;
    }

    /// <summary>
    /// Lays out and positions a text string. Type 3 fonts only load their glyphs. Otherwise it
    /// returns when the writer is not visible, filters characters for simple encodings, measures
    /// glyphs, loads a usable font when encoding or metrics are missing, builds the layout, and
    /// then shifts the text matrix by the computed advance.
    /// </summary>
    private void RenderText(string operatorName, PdfFontResource font, string text, bool useDefaultSize)
    {
        if (font.fontViewer is Type3Font)
        {
            font.LoadGlyphs(text);
            return;
        }
        if (!RenderContext().Visible())
            return;

        // For encoding type 0 with known used characters, only characters present in the char map
        // are kept. If none match, the original text is kept.
        if (font.fontViewer != null && font.fontViewer.Encoding != null && font.fontViewer.Encoding.Type == 0
            && font.UsedCharacters != null && font.UsedCharacters.Count > 0)
        {
            System.Text.StringBuilder DecodedText = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (font.CharMap.ContainsKey(text[i]))
                    DecodedText.Append(text[i]);
            }
            if (DecodedText.Length > 0)
                text = DecodedText.ToString();
        }

        string glyphText;
        if (RenderContext().Visible())
            glyphText = font.ResolveFontString(font.NormalizeWhitespace(text), string.Empty, true);
        else
            glyphText = text;

        double textWidth;
        double textHeight;
        Vector4[] positions;
        bool isHorizontal;
        font.GetGlyphMetrics(this, font.NormalizeWhitespace(text), RenderContext().TextState().FontSize(), out textWidth, out textHeight, out positions, out isHorizontal);

        // Fallback chain: an unresolved font opens its own resource by name. A resolved font with
        // a renderable face takes the document fonts; otherwise it opens by name, and if that
        // returns null it opens a fixed fallback resource.
        if (font.Encoding == null || font.Metrics == null)
        {
            if (!font.IsResolved())
            {
                font.OpenResource(font.FontName());
            }
            else
            {
                IFontFace renderFont = font.fontViewer.GetRenderTTFont();
                if (renderFont != null)
                {
                    font.ApplyDocumentFonts(FontCacheProperty());
                }
                else if (font.OpenResource(font.FontName()) == null)
                {
                    font.OpenResource(PdfNamedAction.DecryptString("", 9));
                }
            }
        }

        double size = RenderContext().TextState().FontSize();
        font.BuildEncoding(font.NormalizeWhitespace(glyphText), text, FontCacheProperty());
        float defaultSize;
        // Uses the font's default size only when clipPending is set; otherwise it passes 0.
        if (useDefaultSize)
            defaultSize = font.DefaultSize();
        else
            defaultSize = 0f;
        GlyphLayout layout = GlyphLayoutBuilder.LayoutGlyphs(RenderContext().Layer(), glyphText, positions, (IFontFace)font.Metrics, textWidth, size, (double)defaultSize, isHorizontal, FontCacheProperty());
        RenderContext().Layer().SetLayout(layout);

        float offsetx = 0f;
        float offsety = 0f;
        // Vertical layout moves along y by the layout's y offset minus its height. Horizontal
        // layout with a nonzero x offset moves by that offset minus the height.
        if (!isHorizontal)
        {
            offsety = (float)layout.Parent().OffsetY() - (float)layout.Parent().Height();
        }
        else if (layout.Parent().OffsetX() != 0d)
        {
            offsetx = (float)(layout.Parent().OffsetX() - layout.Parent().Height());
        }
        else
        {
            // With no x offset, glyph widths from the outline font, or from the first descendant
            // of a Type 0 font, are summed and scaled by 0.68. For example, two glyphs of width
            // 500 at height 12 give 1000 * 0.68 - 12 = 668.
            PDFFontViewer viewer = font.fontViewer;
            if (viewer is Type0Font)
                viewer = (viewer as Type0Font).GetDescendantFont(0);
            float advance = 0f;
            if (viewer is OutlineFont)
            {
                foreach (char ch in glyphText)
                {
                    advance += (viewer as OutlineFont).GetWidth(ch, ch.ToString());
                }
            }
            offsetx = (float)(advance * 0.68 - layout.Parent().Height());
        }
        // Moves the text-state matrix so the next show operation starts after this text.
        RenderContext().Layer().TextState().Matrix().Translate(offsetx, offsety);
    }

    #endregion

    /// <summary>
    /// Constructs the resources dictionary from the PdfDictionary. References are resolved
    /// to the objects they point to.
    /// </summary>
    private Dictionary<String, Object> GetResourceDictionary(PdfDictionary resourceDictionary, string key)
    {
        // Always returns a dictionary: it is empty when the source dictionary, the key's value, or
        // the resolved inner dictionary is missing. References are resolved one level only.
        Dictionary<String, Object> elementDictionary = new Dictionary<String, Object>();
        if (resourceDictionary == null)
            return elementDictionary;
        PdfObject obj = resourceDictionary.GetValue(key);
        if (obj == null)
            return elementDictionary;
        PdfDictionary entries;
        if (obj is ReferenceHolder)
            entries = (obj as ReferenceHolder).GetObject() as PdfDictionary;
        else
            entries = obj as PdfDictionary;
        if (entries == null)
            return elementDictionary;
        foreach (KeyValuePair<PdfName, PdfObject> item in entries.Items())
        {
            if (item.Value is ReferenceHolder)
            {
                elementDictionary.Add(item.Key.GetValue(), (item.Value as ReferenceHolder).GetObject());
            }
            else
            {
                elementDictionary.Add(item.Key.GetValue(), item.Value);
            }
        }
        return elementDictionary;
    }
    /// <summary>
    /// Copies a dictionary's entries by name, resolving references one level; a null argument gives
    /// an empty dictionary, never null.
    /// </summary>
    private Dictionary<String, Object> ToDictionary(PdfDictionary dictionary)
    {
        Dictionary<String, Object> elementDictionary = new Dictionary<String, Object>();
        if (dictionary != null)
        {
            foreach (KeyValuePair<PdfName, PdfObject> item in dictionary.Items())
            {
                if (item.Value is ReferenceHolder)
                {
                    elementDictionary.Add(item.Key.GetValue(), (item.Value as ReferenceHolder).GetObject());
                }
                else
                {
                    elementDictionary.Add(item.Key.GetValue(), item.Value);
                }
            }
        }
        return elementDictionary;
    }

}
