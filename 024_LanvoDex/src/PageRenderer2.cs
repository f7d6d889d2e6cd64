/*
 * Replays a parsed list of page content operations onto a PdfCanvas2, turning each operator token
 * into canvas calls for graphics state, paths, colours, text, inline objects, XObjects, patterns,
 * shadings and named graphics-state dictionaries. RenderContents is the entry point. It switches
 * the thread culture to invariant so float.Parse reads dot decimals, draws entries of an array
 * held in the background bag before and after the operations, and sends each operation through
 * ProcessOperation's lookup table. Resource names resolve against the background bag, the content
 * bag or the page's resource dictionary. Nested content (field text, appearance streams, Type 3
 * glyph streams) is drawn by a child PageRenderer2 that shares this canvas, so its drawing lands
 * on the same output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;
using Matrix = System.Drawing.Drawing2D.Matrix;

/// <summary>
/// Implements IPageStyle so FontCatalog.ParseTextOperator can read text state back from this
/// renderer, and IDisposable so the operation list and the private matrices are released; the
/// canvas itself is not disposed here.
/// </summary>
internal class PageRenderer2 : IPageStyle, IDisposable
{
    private ImageQualityMode imageQuality;
    private PointF currentPoint;
    private PdfCanvas2 canvas;
    /// <summary>
    /// Set to true by ApplyTextMatrix and handed to DrawTextRun as its withSpacing flag, which then
    /// adds the font's space width to the text layer; this class only ever sets it to true.
    /// </summary>
    internal bool pendingRedraw;
    private ContentElementList contentElements;
    private string fontName;
    /// <summary>
    /// Size from the last SelectFont call. Zero is replaced by 0.001, and a negative value turns on
    /// the sign flipping in SetTextMatrixOp and MoveTextOp.
    /// </summary>
    private float selectedFontSize;
    /// <summary>
    /// Recreated by every SetTextMatrixOp call. It is identity unless the negative-size case saved
    /// the original negative a, b, c and d here; MoveTextOp and the Type 3 path in ShowText read it
    /// afterwards.
    /// </summary>
    private Matrix textScaleMatrix;
    /// <summary>
    /// True after positioning or spacing operators and false after text is shown. ShowText
    /// re-applies the saved type3TextMatrix only when no positioning happened since the previous
    /// run.
    /// </summary>
    private bool positionChanged;
    /// <summary>
    /// Text matrix carried from one Type 3 text run to the next. The begin-text and end-text cases
    /// of ProcessOperation clear it.
    /// </summary>
    private Matrix type3TextMatrix;
    private bool hasColorOverride;
    private PropertyBag2 background;
    private PropertyBag2 content;
    private bool isHidden;
    private Type3FontGraphics type3Graphics;
    private bool isSuppressed;
    private bool isInvisible;
    /// <summary>
    /// Soft mask state; ApplyExtGState resets both this field and softMaskName to empty before it
    /// applies a matched state dictionary.
    /// </summary>
    internal PdfDictionary softMask;
    /// <summary>
    /// While true, the concat-matrix case of ProcessOperation is skipped. The value is also copied
    /// onto every XObject, pattern and soft-mask group that is drawn, so nested content sees the
    /// same setting.
    /// </summary>
    private bool hasPendingPath;
    /// <summary>
    /// Last brush built by SetPattern or RenderTilingPattern. SetColor checks it for null to choose
    /// white when a named pattern could not be built.
    /// </summary>
    private Brush patternBrush;
    /// <summary>
    /// Characters removed from an operator token before the table lookup, so a token that still
    /// carries a bracket or parenthesis from parsing still matches.
    /// </summary>
    private char[] delimiters;
    private float characterSpacing;
    private float horizontalScaling;
    private float textRise;
    internal PdfPage2 page;
    /// <summary>
    /// Built lazily by ResourceCache from the page resources and kept for the renderer's lifetime.
    /// </summary>
    private Dictionary<string, object> resourceCache;
    private Dictionary<string, object> fontCache;
    private GraphicsState4 currentState;
    /// <summary>
    /// Set by the rendering-mode case when the mode is 3. While set, the next-line-and-show case is
    /// skipped, and ShowText and DrawTextRun take their non-Type 3 path.
    /// </summary>
    internal bool inType3Glyph;
    /// <summary>
    /// Set when the rendering mode is 7. The next inline-object or XObject case then draws nothing
    /// and clears it, so only one object is skipped.
    /// </summary>
    private bool inTextObject;
    private bool isPathClip;
    private bool isStrokeAdjusted;
    private PageRenderer2 parentRenderer;
    private bool visible;
    private bool isFormContent;
    private bool disposed;
    /// <summary>
    /// Defaults to 1 so that a size read before any assignment does not scale to zero.
    /// </summary>
    private float fontSize = 1f;
    internal string softMaskName = "";
    /// <summary>
    /// Alpha values use the 0 to 255 range and start fully opaque. When IsSuppressed is set,
    /// strokeAlpha scales the opacity levels written by ApplyExtGStateEntry.
    /// </summary>
    private int strokeAlpha = 255;
    private int fillAlpha = 255;

    internal bool IsFormContent
    {
        get { return isFormContent; }
        set { isFormContent = value; }
    }

    internal ImageQualityMode ImageQuality
    {
        get { return imageQuality; }
        set { imageQuality = value; }
    }

    public bool Visible
    {
        get { return visible; }
    }

    /// <summary>
    /// Setter-only counterpart of Visible; it writes the same field, which RenderContents
    /// overwrites again with its own argument.
    /// </summary>
    public bool Enabled
    {
        set { visible = value; }
    }

    internal bool IsSuppressed
    {
        get { return isSuppressed; }
        set { isSuppressed = value; }
    }

    internal bool IsInvisible
    {
        get { return isInvisible; }
        set { isInvisible = value; }
    }

    internal int StrokeAlpha
    {
        get { return strokeAlpha; }
        set { strokeAlpha = value; }
    }

    internal int FillAlpha
    {
        get { return fillAlpha; }
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    internal Type3FontGraphics Type3Graphics
    {
        get { return type3Graphics; }
        set { type3Graphics = value; }
    }

    public PropertyBag2 Content
    {
        get { return content; }
    }

    public PropertyBag2 Background
    {
        get { return background; }
    }

    internal bool HasPendingPath
    {
        get { return hasPendingPath; }
        set { hasPendingPath = value; }
    }

    public PointF Location
    {
        get { return currentPoint; }
    }

    public PointF CurrentPoint
    {
        set { currentPoint = value; }
    }

    /// <summary>
    /// Each read converts the canvas text-state matrix into a new System.Drawing Matrix, so callers
    /// get a copy they own and should dispose; changing it does not touch the canvas.
    /// </summary>
    public Matrix TextMatrix
    {
        get
        {
            IMatrix matrix = Canvas.GetTextState().GetMatrix();
            return new Matrix(matrix.ScaleX(), matrix.ScaleY(), matrix.ShearX(), matrix.ShearY(), matrix.OffsetX(), matrix.OffsetY());
        }
    }

    /// <summary>
    /// Reads and writes the canvas text-state font size, converting between float and double;
    /// ShowText uses it as the font size when it advances the Type 3 matrix.
    /// </summary>
    public float Offset
    {
        get { return (float)Canvas.GetTextState().GetFontSize(); }
        set { Canvas.GetTextState().SetFontSize((double)value); }
    }

    internal float FontSize
    {
        get { return fontSize; }
        set { fontSize = value; }
    }

    internal bool HasColorOverride
    {
        get { return hasColorOverride; }
        set { hasColorOverride = value; }
    }

    /// <summary>
    /// The getter writes opaque black into the state when the stored fill colour is empty, so the
    /// first read also initialises it. The setter does nothing when currentState is null, which is
    /// the case after the second and third constructors.
    /// </summary>
    internal Color CurrentColor
    {
        get
        {
            if (currentState.FillColor.IsEmpty)
            {
                currentState.FillColor = Color.FromArgb(255, 0, 0, 0);
            }
            return currentState.FillColor;
        }
        set
        {
            if (currentState != null)
            {
                currentState.FillColor = value;
            }
        }
    }

    internal GraphicsState4 CurrentState
    {
        get { return currentState; }
    }

    public PdfCanvas2 Canvas
    {
        get { return canvas; }
    }

    /// <summary>
    /// Unboxes the canvas stroke paint as a Color; SetColor copies it into CurrentColor when a
    /// colour comes with a pattern name.
    /// </summary>
    public Color Tint
    {
        get { return (Color)Canvas.GetRenderState().GetStrokePaint().GetBoxedColor(); }
    }

    /// <summary>
    /// Setter-only; it wraps the colour in a ColorValue4 and installs it as the canvas stroke
    /// paint.
    /// </summary>
    public Color PaintColor
    {
        set { Canvas.GetRenderState().SetStrokePaint((ILevelState)new ColorValue4(value)); }
    }

    internal float CharacterSpacing
    {
        get { return characterSpacing; }
        set { characterSpacing = value; }
    }

    /// <summary>
    /// Returns the horizontalScaling field, which starts at 100 only in the first constructor; the
    /// other constructors leave it at 0.
    /// </summary>
    public float Scale
    {
        get { return horizontalScaling; }
    }

    public float HorizontalScaling
    {
        set { horizontalScaling = value; }
    }

    internal float TextRise
    {
        get { return textRise; }
        set { textRise = value; }
    }

    /// <summary>
    /// Built on first read from one entry of the page resource dictionary, with indirect references
    /// resolved one level. Later changes to the page resources are not reflected because the result
    /// is kept.
    /// </summary>
    internal Dictionary<string, object> ResourceCache
    {
        get
        {
            if (resourceCache == null)
            {
                resourceCache = GetResourceEntries((PdfDictionary)page.GetPdfPage().GetResources(), PdfNamedAction.DecodeString("", 16));
            }
            return resourceCache;
        }
    }

    /// <summary>
    /// Same lazy pattern as ResourceCache, but read from a different entry of the page resources.
    /// </summary>
    internal Dictionary<string, object> FontCache
    {
        get
        {
            if (fontCache == null)
            {
                fontCache = GetResourceEntries((PdfDictionary)page.GetPdfPage().GetResources(), PdfNamedAction.DecodeString("", 0));
            }
            return fontCache;
        }
    }

    internal bool InTextObject
    {
        get { return inTextObject; }
    }

    internal PdfPage2 Page
    {
        get { return page; }
    }

    internal bool IsPathClip
    {
        get { return isPathClip; }
        set { isPathClip = value; }
    }

    internal bool IsStrokeAdjusted
    {
        get { return isStrokeAdjusted; }
        set { isStrokeAdjusted = value; }
    }

    internal PageRenderer2 ParentRenderer
    {
        get { return parentRenderer; }
        set { parentRenderer = value; }
    }

    /// <summary>
    /// Stand-alone form: creates its own canvas from the page with default render settings,
    /// activates it, and starts with horizontal scaling 100 and a fresh graphics state. Only this
    /// constructor creates a GraphicsState4.
    /// </summary>
    public PageRenderer2(ContentElementList elements, PropertyBag2 resources, PdfPage2 page, bool renderOption)
    {
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        characterSpacing = 0f;
        horizontalScaling = 100f;
        currentState = new GraphicsState4();
        contentElements = elements;
        background = resources;
        currentPoint = PointF.Empty;
        this.page = page;
        canvas = new PdfCanvas2(page, new DefaultRenderSettings(), renderOption);
        canvas.SetActive(true);
    }

    /// <summary>
    /// Nested form used for field text, appearance streams and Type 3 glyphs: it draws onto a
    /// canvas it is given, so output and graphics state are shared with the caller. The content bag
    /// is kept and is searched first by ApplyExtGState and PaintShading.
    /// </summary>
    public PageRenderer2(ContentElementList elements, PropertyBag2 resources, PdfCanvas2 canvas, PdfPage2 page, bool renderOption, PropertyBag2 content)
    {
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        characterSpacing = 0f;
        contentElements = elements;
        background = resources;
        this.content = content;
        currentPoint = PointF.Empty;
        this.page = page;
        this.canvas = canvas;
        this.canvas.SetActive(true);
    }

    /// <summary>
    /// Sets only the operation list, the background bag and the page; canvas, delimiters and
    /// graphics state are left unset.
    /// </summary>
    public PageRenderer2(ContentElementList elements, PropertyBag2 resources, PdfPage2 page)
    {
        contentElements = elements;
        background = resources;
        this.page = page;
    }

    /// <summary>
    /// Adds a cubic segment from six operands to the canvas graphics' current path. With no path it
    /// throws InvalidOperationException, and a missing operand throws IndexOutOfRangeException.
    /// Numbers parse with the current culture, which RenderContents sets to invariant.
    /// </summary>
    private void AppendCurve(string[] operands)
    {
        RenderPath path = Canvas.GetGraphics().GetPath();
        if (path == null)
        {
            throw new InvalidOperationException();
        }
        path.AddCurve(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]), float.Parse(operands[4]), float.Parse(operands[5]));
    }

    /// <summary>
    /// Four-operand curve form. Like AppendCurve, it requires an existing path and parses with the
    /// current culture.
    /// </summary>
    private void AppendCurveShort(string[] operands)
    {
        RenderPath path = Canvas.GetGraphics().GetPath();
        if (path == null)
        {
            throw new InvalidOperationException();
        }
        path.AddCurve(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }

    /// <summary>
    /// Passes four numbers to the path's four-argument AddSegment overload; it throws when no path
    /// exists.
    /// </summary>
    private void AppendQuadSegment(string[] operands)
    {
        RenderPath path = Canvas.GetGraphics().GetPath();
        if (path == null)
        {
            throw new InvalidOperationException();
        }
        path.AddSegment(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }

    /// <summary>
    /// Adds a straight segment to the given point; it throws InvalidOperationException when no path
    /// exists.
    /// </summary>
    private void AppendLine(string[] operands)
    {
        RenderPath path = Canvas.GetGraphics().GetPath();
        if (path == null)
        {
            throw new InvalidOperationException();
        }
        path.AddSegment(float.Parse(operands[0]), float.Parse(operands[1]));
    }

    /// <summary>
    /// Converts every operand to float in order and passes the whole array to the canvas. A token
    /// that is not a number makes float.Parse throw.
    /// </summary>
    private void SetGlyphMetricsOp(string[] operands)
    {
        float[] values = Array.ConvertAll<string, float>(operands, new Converter<string, float>(float.Parse));
        Canvas.SetGlyphMetrics(values);
    }

    /// <summary>
    /// Uses only the first operand, the bracketed array text. A missing or empty operand list
    /// leaves the dash pattern unchanged.
    /// </summary>
    private void SetDashOp(string[] operands)
    {
        if (operands != null && operands.Length > 0)
        {
            Canvas.SetDashPattern(ParseDashArray(operands[0]));
        }
    }

    /// <summary>
    /// Turns a bracketed list such as "[3 0 5]" into floats. Brackets are trimmed and the text is
    /// split on single spaces. Empty, unparsable, zero and negative entries are dropped, so "[3 0
    /// 5]" yields {3, 5}. A single remaining value is doubled, so "[3]" yields {3, 3}, and "[]"
    /// yields an empty array.
    /// </summary>
    private float[] ParseDashArray(string text)
    {
        float[] result = new float[0];
        string trimmed = text.TrimStart(new char[] { '[' });
        text = trimmed.TrimEnd(new char[] { ']' });
        text = text.Replace(PdfNamedAction.DecodeString("", 5), PdfNamedAction.DecodeString("", 5));
        string[] parts = text.Split(new char[] { ' ' });
        List<float> values = new List<float>();
        if (parts.Length <= 0)
        {
            return result;
        }
        foreach (string part in parts)
        {
            if (part != "")
            {
                try
                {
                    float value = float.Parse(part);
                    if (value > 0f)
                    {
                        values.Add(value);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        // A one-entry pattern is turned into an equal on/off pair.
        if (values.Count == 1)
        {
            values.Add(values[0]);
        }
        result = new float[values.Count];
        for (int i = 0; i < values.Count; i++)
        {
            result[i] = values[i];
        }
        return result;
    }

    /// <summary>
    /// Moves the text position by the two operands. When the selected font size is negative and the
    /// saved text matrix has negative a and d, the offsets are negated and the canvas font size
    /// made positive. Example: size -12, saved matrix (-1,0,0,-1) and operands "10 20" give a move
    /// of (-10,-20) at size 12, matching the sign flip done in SetTextMatrixOp.
    /// </summary>
    private void MoveTextOp(string[] operands, bool setLeading)
    {
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        if (selectedFontSize < 0f && textScaleMatrix != null && textScaleMatrix.Elements[0] < 0f && textScaleMatrix.Elements[3] < 0f)
        {
            x = -x;
            y = -y;
            Canvas.GetTextState().SetFontSize((double)Math.Abs(selectedFontSize));
        }
        // The setLeading variant also sets leading from the same offset pair on the canvas.
        if (setLeading)
        {
            Canvas.MoveTextSetLeading(new float[] { x, y });
            return;
        }
        Canvas.MoveText(new float[] { x, y });
    }

    private void MoveToNextLine()
    {
        Canvas.MoveToNextLine();
    }

    /// <summary>
    /// Adds the rectangle to the canvas path and records its lower corner as the current point,
    /// which the end-path and clip cases reset to empty.
    /// </summary>
    private void AppendRectangle(string[] operands)
    {
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = float.Parse(operands[3]);
        Canvas.AddRectangle(x, y, width, height);
        CurrentPoint = new PointF(x, y);
    }

    /// <summary>
    /// Passes the operand straight to the canvas; this does not change the horizontalScaling field
    /// read by the Scale property.
    /// </summary>
    private void SetHorizontalScalingOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetHorizontalScaling((double)value);
    }

    private void SetLineWidthOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetLineWidth(value);
    }

    private void SetMiterLimitOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetMiterLimit(value);
    }

    /// <summary>
    /// Both this method and SetLineJoinOp send the parsed integer to Canvas.SetLineStyle.
    /// </summary>
    private void SetLineCapOp(string[] operands)
    {
        int value = int.Parse(operands[0]);
        Canvas.SetLineStyle(value);
    }

    private void SetLineJoinOp(string[] operands)
    {
        int value = int.Parse(operands[0]);
        Canvas.SetLineStyle(value);
    }

    private void SetFlatnessOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetFlatness(value);
    }

    private void SetTextRiseOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetTextRise(value);
    }

    private void SetMarkedContentOp(string[] operands)
    {
        Canvas.SetMarkedContent(operands[0]);
    }

    /// <summary>
    /// Resolves a colour space from the first operand after removing a decoded substring from it.
    /// Creation can use the page resources and both resource bags, and any exception yields null.
    /// SetColor treats a null space as the gray or pattern case.
    /// </summary>
    private PDFColorSpace ResolveColorSpace(string[] operands)
    {
        string name = operands[0];
        name = name.Replace(PdfNamedAction.DecodeString("", 8), string.Empty);
        PDFColorSpace colorSpace = null;
        try
        {
            colorSpace = PDFColorSpace.Create((PdfObject)new PdfName(name), (PdfDictionary)page.GetPdfPage().GetResources(), background, content);
        }
        catch (Exception)
        {
        }
        return colorSpace;
    }

    /// <summary>
    /// Converts three 0-to-1 components to bytes, reading red from index 2 and blue from index 0;
    /// the direct RGB branch of SetColor stores components in that reversed order. Fill keeps the
    /// render state's current fill alpha and sets CurrentColor opaque. Stroke is set fully opaque.
    /// Example: {0, 0.5, 1} gives red 255, green 127 (127.5 truncated) and blue 0.
    /// </summary>
    private void ApplyColor(bool fill, float[] components)
    {
        float red = components[2] * 255f;
        float green = components[1] * 255f;
        float blue = components[0] * 255f;
        if (fill)
        {
            Canvas.SetFillColor(Color.FromArgb((int)Canvas.GetRenderState().GetFillColor().GetAlpha(), (int)(byte)red, (int)(byte)green, (int)(byte)blue));
            CurrentColor = Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue);
            return;
        }
        Canvas.SetStrokeColor(Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue));
    }

    /// <summary>
    /// Converts colour operands to RGB with the current fill or stroke colour space, which the
    /// caller may have just replaced. A wrong operand count under an RGB alternate space is read as
    /// a pattern name. With a space, numbers are parsed and converted. Without one, a pattern name
    /// or a single gray value is expected. The applied flag stops the colour being applied twice.
    /// </summary>
    private void SetColor(string[] operands, bool fill)
    {
        bool applied = false;
        float[] rgb = new float[3];
        PDFColorSpace colorSpace = fill ? Canvas.GetFillColorSpace() : Canvas.GetStrokeColorSpace();
        // Counts other than 3 or 4 under an RGB-alternate space are joined into one string. If it
        // starts with the decoded marker, the rest is a pattern name; no colour is applied either
        // way.
        if (operands.Length != 3 && operands.Length != 4 && colorSpace != null && colorSpace.AlternateType == ColorSpaceType.RGB)
        {
            string joined = string.Join("", operands);
            if (joined.Substring(0, 1) == PdfNamedAction.DecodeString("", 2))
            {
                SetPattern(joined.TrimStart(new char[] { '/' }));
            }
            return;
        }
        if (colorSpace != null)
        {
            // The culture is forced to invariant around the parsing and restored at the end of
            // this branch. TryParse leaves 0 for any token it cannot read.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            float[] values = new float[operands.Length];
            for (int i = 0; i < operands.Length; i++)
            {
                float.TryParse(operands[i], out values[i]);
            }
            // Non-RGB spaces convert through ToRGB. RGB spaces use ToRGB only for one value,
            // CalRGB, or 2 or 4 components; otherwise the three values are copied in reverse into
            // rgb. Example: "1 0.5 0" gives rgb {0, 0.5, 1}, which ApplyColor reads back as red 1,
            // green 0.5, blue 0.
            if (colorSpace.ColorSpace != ColorSpaceType.RGB)
            {
                rgb = colorSpace.ToRGB(values);
            }
            else if (values.Length == 1 || (object)colorSpace is CalRGBColor || colorSpace.NumComponents == 2 || colorSpace.NumComponents == 4)
            {
                rgb = colorSpace.ToRGB(values);
            }
            else
            {
                rgb[2] = values[0];
                rgb[1] = values[1];
                rgb[0] = values[2];
            }
            // Four operands whose last starts with '/' are a colour plus a pattern name: the
            // colour is applied first, CurrentColor is taken from the stroke paint, and then the
            // pattern is selected.
            if (operands != null && operands.Length == 4 && operands[3][0] == '/')
            {
                ApplyColor(fill, rgb);
                CurrentColor = Tint;
                SetPattern(operands[3].TrimStart(new char[] { '/' }));
                applied = true;
            }
            Thread.CurrentThread.CurrentCulture = culture;
        }
        else
        {
            // With no colour space, a leading marker means a pattern name; if no brush results,
            // white is used, otherwise rgb stays zero. Any other input is read as one gray level
            // copied into all three channels, so "0.25" becomes {0.25, 0.25, 0.25}.
            string joined = string.Join("", operands);
            if (joined.Substring(0, 1) == PdfNamedAction.DecodeString("", 2))
            {
                SetPattern(joined.TrimStart(new char[] { '/' }));
                if (patternBrush == null)
                {
                    rgb = new float[] { 1f, 1f, 1f };
                }
            }
            else
            {
                float[] values = new float[operands.Length];
                for (int i = 0; i < operands.Length; i++)
                {
                    float.TryParse(operands[i], out values[i]);
                }
                rgb = new float[] { values[0], values[0], values[0] };
            }
        }
        if (!applied)
        {
            ApplyColor(fill, rgb);
        }
    }

    /// <summary>
    /// Builds a brush from a pattern in the background bag; names not found there are ignored.
    /// Three paths exist: a pattern whose resources hold a dictionary under a decoded key is
    /// rendered to a bitmap texture; pattern type 2 becomes a shading brush; pattern type 1 goes to
    /// RenderTilingPattern. Other types change nothing.
    /// </summary>
    private void SetPattern(string name)
    {
        if (background == null || !background.Contains(name))
        {
            return;
        }
        ContentOperator pattern = background.Get(name) as ContentOperator;
        PropertyBag2 patternResources = pattern.GetResources();
        // Bitmap path: the width and height come from a number in the resource dictionary, each
        // capped by LimitPatternExtent against the page width or height. This path stores the
        // brush only in patternBrush, while the other two paths also hand it to the canvas
        // graphics.
        if (patternResources.Contains(PdfNamedAction.DecodeString("", 1)) && patternResources.Entries()[PdfNamedAction.DecodeString("", 1)] is PdfDictionary)
        {
            PdfDictionary info = patternResources.Entries()[PdfNamedAction.DecodeString("", 1)] as PdfDictionary;
            int bitmapWidth = LimitPatternExtent(((object)info.GetItem(PdfNamedAction.DecodeString("", 1)) as PdfNumber).IntValue(), page.GetBounds().Width);
            int bitmapHeight = LimitPatternExtent(((object)info.GetItem(PdfNamedAction.DecodeString("", 1)) as PdfNumber).IntValue(), page.GetBounds().Height);
            Bitmap bitmap = new Bitmap(bitmapWidth, bitmapHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            using (Graphics graphics = Graphics.FromImage((Image)bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                pattern.Render(graphics, background, Page);
            }
            TextureBrush brush = new TextureBrush((Image)bitmap);
            PdfObject matrix = pattern.GetEntry(PdfNamedAction.DecodeString("", 1));
            // Only elements 0 and 3 of the array are used, as x and y scale of the texture; any
            // rotation or offset in it is not applied to the brush.
            if ((object)matrix is PdfArray)
            {
                PdfArray values = (object)matrix as PdfArray;
                brush.ScaleTransform(((object)values.Get(0) as PdfNumber).FloatValue(), ((object)values.Get(3) as PdfNumber).FloatValue());
            }
            patternBrush = brush;
            return;
        }
        if (!pattern.GetPatternDictionary().ContainsKey3(new PdfName(PdfNamedAction.DecodeString("", 1))))
        {
            return;
        }
        PdfDictionary patternDictionary = pattern.GetPatternDictionary();
        PdfNumber patternType = (object)patternDictionary.Lookup(new PdfName(PdfNamedAction.DecodeString("", 1))) as PdfNumber;
        // Type 2: the shading dictionary may be direct or an indirect reference. It needs a colour
        // space entry that is a name, otherwise the method returns without a brush.
        if (patternType != null && patternType.IntValue() == 2)
        {
            PdfDictionary shading;
            if ((object)patternDictionary.GetItem(PdfNamedAction.DecodeString("", 1)) is IndirectReference)
            {
                shading = (object)((object)patternDictionary.GetItem(PdfNamedAction.DecodeString("", 1)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                shading = (object)patternDictionary.GetItem(PdfNamedAction.DecodeString("", 1)) as PdfDictionary;
            }
            if (!shading.ContainsKey2(PdfNamedAction.DecodeString("", 1)))
            {
                return;
            }
            PdfName colorSpaceName = (object)shading.GetItem(PdfNamedAction.DecodeString("", 1)) as PdfName;
            if (!(colorSpaceName != null))
            {
                return;
            }
            PDFColorSpace colorSpace = ResolveColorSpace(new string[] { colorSpaceName.GetValue() });
            ShadingRenderer renderer = new ShadingRenderer(shading, colorSpace, false);
            patternBrush = renderer.CreateBrush(patternDictionary.GetItem(PdfNamedAction.DecodeString("", 1)));
            Canvas.GetGraphics().SetBrush(patternBrush);
            return;
        }
        // Type 1: the pattern is named before RenderTilingPattern renders it to a tile bitmap.
        if (patternType != null && patternType.IntValue() == 1)
        {
            pattern.SetPatternName(PdfNamedAction.DecodeString("", 1));
            RenderTilingPattern(pattern);
        }
    }

    /// <summary>
    /// Caps a pixel size at twice the page extent converted from points to 96-dpi pixels, with a
    /// minimum cap of 1. Example: page width 612 gives a cap of ceil(1224 * 96 / 72) = 1632, so
    /// 2000 becomes 1632 and 500 stays 500.
    /// </summary>
    private static int LimitPatternExtent(int value, float pageExtent)
    {
        int limit = Math.Max(1, (int)Math.Ceiling(Math.Abs(2f * pageExtent) * 96f / 72f));
        return value > limit ? limit : value;
    }

    /// <summary>
    /// Renders one tile of a tiling pattern into a bitmap and turns it into a tiling TextureBrush
    /// set on the canvas. The tile covers the bounding box or one step, whichever is larger, mapped
    /// through the pattern matrix and capped at twice the page size. The bitmap is 96 dpi, and the
    /// brush transform scales pixels back to points.
    /// </summary>
    private void RenderTilingPattern(ContentOperator pattern)
    {
        PdfDictionary dictionary = pattern.GetPatternDictionary();
        PdfArray boundingBox = (object)dictionary.GetItem(PdfNamedAction.DecodeString("", 11)) as PdfArray;
        PdfNumber xStep = (object)dictionary.GetItem(PdfNamedAction.DecodeString("", 11)) as PdfNumber;
        PdfNumber yStep = (object)dictionary.GetItem(PdfNamedAction.DecodeString("", 11)) as PdfNumber;
        PdfArray matrixArray = (object)dictionary.GetItem(PdfNamedAction.DecodeString("", 11)) as PdfArray;
        RectangleF box = boundingBox.ToRectangle();
        // Clip region in the flipped y direction used while drawing the tile, so pattern content
        // outside the bounding box is cut off.
        RectangleF clip = new RectangleF(box.X, -box.Y, box.Width, -box.Height);
        float stepX = xStep.FloatValue();
        float stepY = yStep.FloatValue();
        Matrix patternMatrix = new Matrix();
        Matrix flippedMatrix = new Matrix();
        // Without a matrix array both matrices stay identity. flippedMatrix negates only the y
        // translation, to match the flipped tile coordinates.
        if (matrixArray != null)
        {
            patternMatrix = new Matrix(((object)matrixArray.Get(0) as PdfNumber).FloatValue(), ((object)matrixArray.Get(1) as PdfNumber).FloatValue(), ((object)matrixArray.Get(2) as PdfNumber).FloatValue(), ((object)matrixArray.Get(3) as PdfNumber).FloatValue(), ((object)matrixArray.Get(4) as PdfNumber).FloatValue(), ((object)matrixArray.Get(5) as PdfNumber).FloatValue());
            flippedMatrix = new Matrix(patternMatrix.Elements[0], patternMatrix.Elements[1], patternMatrix.Elements[2], patternMatrix.Elements[3], patternMatrix.Elements[4], -patternMatrix.Elements[5]);
        }
        GraphicsPath path = new GraphicsPath();
        // The rectangle grows to at least one step in each direction so the spacing between
        // repeats becomes part of the tile.
        path.AddRectangle(new RectangleF(box.X, box.Y, Math.Max(box.Width, stepX), Math.Max(box.Height, stepY)));
        RectangleF bounds = path.GetBounds(patternMatrix);
        if (bounds.Width > 2f * page.GetBounds().Width)
        {
            bounds.Width = 2f * page.GetBounds().Width;
        }
        if (bounds.Height > 2f * page.GetBounds().Height)
        {
            bounds.Height = 2f * page.GetBounds().Height;
        }
        // The tile's y is flipped: bounds at y 10 with height 50 give a tile y of -60.
        RectangleF tile = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
        // When the width was capped and the tile starts more than one width to the left, it is
        // shifted right by one width.
        if (tile.X < -tile.Width && bounds.Width == 2f * page.GetBounds().Width)
        {
            tile.X += tile.Width;
        }
        float pointsPerInch = 72f;
        float resolution = 96f;
        // Points to pixels at 96/72: a 72 by 36 point tile becomes 96 by 48 pixels. A size that
        // truncates to zero becomes 1, because Bitmap rejects zero dimensions.
        int width = Math.Abs((int)(tile.Width * resolution / pointsPerInch));
        int height = Math.Abs((int)(tile.Height * resolution / pointsPerInch));
        width = width == 0 ? 1 : width;
        height = height == 0 ? 1 : height;
        Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        bitmap.SetResolution(resolution, resolution);
        using (Graphics graphics = Graphics.FromImage((Image)bitmap))
        {
            Matrix transform = new Matrix();
            // Moves the tile origin to the bitmap's top-left corner and then applies the pattern
            // matrix.
            transform.Translate(-tile.X, -tile.Y);
            transform.Multiply(flippedMatrix);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.Transform = transform;
            // A negative product of the b and c elements adds a 180 degree rotation.
            if (flippedMatrix.Elements[1] * flippedMatrix.Elements[2] < 0f)
            {
                graphics.RotateTransform(180f);
            }
            graphics.Clear(Color.Empty);
            graphics.SetClip(clip);
            pattern.SetDocument(Page.GetPdfPage());
            pattern.SetPendingPath(HasPendingPath);
            // The matrix entry is removed during RenderTo, because the graphics transform already
            // applies flippedMatrix, and is put back afterwards with the same object.
            dictionary.Remove(PdfNamedAction.DecodeString("", 11));
            pattern.RenderTo(graphics, background, Page);
            dictionary.SetItem(new PdfName(PdfNamedAction.DecodeString("", 11)), (PdfObject)matrixArray);
        }
        // Maps the bitmap back into page space: translate to the tile origin, then scale by the
        // point size of one pixel at the bitmap's horizontal and vertical resolution.
        Matrix brushTransform = new Matrix();
        brushTransform.Translate(tile.X, tile.Y);
        brushTransform.Scale(new LanvoDex.Graphics.PdfUnitConvertor(bitmap.HorizontalResolution).ConvertFromPixels(1f, LanvoDex.Graphics.PdfUnitConvertor.ToPdfGraphicsUnit(GraphicsUnit.Point)), new LanvoDex.Graphics.PdfUnitConvertor(bitmap.VerticalResolution).ConvertFromPixels(1f, LanvoDex.Graphics.PdfUnitConvertor.ToPdfGraphicsUnit(GraphicsUnit.Point)));
        TextureBrush brush = new TextureBrush((Image)bitmap);
        brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
        brush.Transform = brushTransform;
        patternBrush = brush;
        Canvas.GetGraphics().SetBrush((Brush)brush);
    }

    private void SetLeadingOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetLeading((double)value);
    }

    private void SetTextRenderingModeOp(string[] operands)
    {
        int value = int.Parse(operands[0]);
        Canvas.SetTextRenderingMode(value);
    }

    private void SetWordSpacingOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetWordSpacing(value);
    }

    /// <summary>
    /// Draws a named XObject from the background bag; an empty operand list or an unknown name does
    /// nothing. A bag entry that is not a ContentOperator is wrapped in one built from the raw
    /// dictionary. The suppressed flag is passed on unless this renderer is invisible, and the
    /// object draws back through this renderer.
    /// </summary>
    private void InvokeXObject(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        string name = operands[0].Replace(PdfNamedAction.DecodeString("", 4), "");
        if (!background.Contains(name))
        {
            return;
        }
        ContentOperator xObject = background.Get(name) as ContentOperator;
        if (xObject == null)
        {
            xObject = new ContentOperator(background.Get(name) as PdfDictionary, name);
        }
        if (!IsInvisible)
        {
            xObject.SetSuppressed(IsSuppressed);
        }
        xObject.SetDocument(Page.GetPdfPage());
        xObject.SetPendingPath(HasPendingPath);
        xObject.Draw(background, this);
    }

    /// <summary>
    /// Draws with visible set to false.
    /// </summary>
    internal void RenderPage()
    {
        RenderContents(false);
    }

    /// <summary>
    /// Top-level drawing pass. The array under a decoded key of the background bag is drawn twice,
    /// once with beforeContent true before the operations and once with false after them. Between
    /// the passes the entry is removed from the bag, so a later pass over the same bag skips both
    /// annotation passes.
    /// </summary>
    internal void RenderContents(bool isVisible)
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Invariant culture makes every float.Parse and int.Parse in the operator handlers read
        // '.' as the decimal separator whatever the machine locale is. The old culture is put back
        // at the end.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        visible = isVisible;
        if (background != null && background.Contains(PdfNamedAction.DecodeString("", 4)))
        {
            PdfArray annotations = background.Get(PdfNamedAction.DecodeString("", 4)) as PdfArray;
            if (annotations != null)
            {
                RenderAnnotations(annotations, true);
            }
        }
        if (contentElements != null)
        {
            foreach (ContentOperation operation in contentElements)
            {
                ProcessOperation(operation);
            }
        }
        if (background != null && background.Contains(PdfNamedAction.DecodeString("", 4)))
        {
            PdfArray annotations = background.Get(PdfNamedAction.DecodeString("", 4)) as PdfArray;
            background.Remove(PdfNamedAction.DecodeString("", 4));
            if (annotations != null)
            {
                RenderAnnotations(annotations, false);
            }
        }
        Thread.CurrentThread.CurrentCulture = culture;
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize((object)this);
    }

    /// <summary>
    /// With disposing true, clears the background bag's entries in place, so any other holder of
    /// the same bag sees it empty. It also disposes and clears every content operation and disposes
    /// both private matrices. The finalizer path releases nothing and only marks the instance
    /// disposed.
    /// </summary>
    protected void DisposeCore(bool disposing)
    {
        if (!disposed && disposing)
        {
            if (background != null)
            {
                background.Entries().Clear();
                background = null;
            }
            if (contentElements != null)
            {
                foreach (ContentOperation operation in contentElements)
                {
                    operation.Dispose();
                }
                contentElements.Clear();
                contentElements = null;
            }
            if (type3TextMatrix != null)
            {
                type3TextMatrix.Dispose();
                type3TextMatrix = null;
            }
            if (textScaleMatrix != null)
            {
                textScaleMatrix.Dispose();
                textScaleMatrix = null;
            }
        }
        disposed = true;
    }

    ~PageRenderer2()
    {
        DisposeCore(false);
    }

    /// <summary>
    /// Like DisposeCore, but the operations are not disposed, the matrices are kept and the
    /// instance is not marked disposed.
    /// </summary>
    internal void ClearResources()
    {
        if (background != null)
        {
            background.Entries().Clear();
            background = null;
        }
        if (contentElements != null)
        {
            contentElements.Clear();
            contentElements = null;
        }
    }

    /// <summary>
    /// Maps the page's rotation enum to degrees. A null page and any value other than 90, 180 or
    /// 270 give 0.
    /// </summary>
    private int GetRotationAngle()
    {
        int angle = 0;
        if (page == null)
        {
            return angle;
        }
        if (page.GetRotation() == LanvoDex.PdfPageRotateAngle.RotateAngle90)
        {
            angle = 90;
        }
        else if (page.GetRotation() == LanvoDex.PdfPageRotateAngle.RotateAngle180)
        {
            angle = 180;
        }
        else if (page.GetRotation() == LanvoDex.PdfPageRotateAngle.RotateAngle270)
        {
            angle = 270;
        }
        return angle;
    }

    /// <summary>
    /// Walks the dictionaries in the array, resolving indirect entries, and decides for each
    /// whether to draw it in this pass. The choice depends on its subtype, on a flags bit and on
    /// which pass is running. Drawing uses an appearance dictionary when present, an empty
    /// translated appearance for one subtype and field type, or DrawFieldText when two other keys
    /// are present.
    /// </summary>
    private void RenderAnnotations(PdfArray annotations, bool beforeContent)
    {
        // rect and color are declared outside the loop, so an entry without its own rectangle
        // reuses the previous entry's value.
        RectangleF rect = default(RectangleF);
        PdfArray color = new PdfArray();
        for (int index = 0; index < annotations.GetCount(); index++)
        {
            PdfDictionary annotation = null;
            if ((object)annotations.Get(index) is IndirectReference)
            {
                annotation = (object)((object)annotations.Get(index) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                annotation = (object)annotations.Get(index) as PdfDictionary;
            }
            string subtype = string.Empty;
            string fieldType = "";
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                PdfName fieldName = (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfName;
                if (fieldName != null)
                {
                    fieldType = fieldName.GetValue();
                }
            }
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                PdfName subtypeName = (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfName;
                if (subtypeName == null)
                {
                    subtypeName = (object)((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfName;
                }
                subtype = subtypeName.GetValue();
            }
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                PdfDictionary popup = (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfDictionary;
                if (popup == null)
                {
                    popup = (object)((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                if (popup.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                {
                    if ((object)popup.GetItem(PdfNamedAction.DecodeString("", 16)) is PdfString)
                    {
                        ((object)popup.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfString).GetText();
                    }
                    else if ((object)popup.GetItem(PdfNamedAction.DecodeString("", 16)) is IndirectReference)
                    {
                        ((object)((object)popup.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfString).GetText();
                    }
                }
            }
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                PdfArray rectArray = (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfArray;
                if (rectArray == null)
                {
                    rectArray = (object)((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfArray;
                }
                rect = rectArray.ToRectangle();
            }
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                color = (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfArray;
                if (color == null && (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) is IndirectReference)
                {
                    color = (object)((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfArray;
                }
            }
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                PdfObject border = annotation.GetItem(PdfNamedAction.DecodeString("", 16));
                if ((object)border is IndirectReference)
                {
                    border = ((object)border as IndirectReference).GetInnerObject();
                }
                if ((object)border is PdfDictionary)
                {
                    PdfDictionary borderStyle = (object)border as PdfDictionary;
                    if (borderStyle.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                    {
                        ((object)borderStyle.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfNumber).FloatValue();
                    }
                }
            }
            // A set bit of value 2 in the flags number hides the entry in both passes.
            bool isShown = true;
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                int flags = ((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfNumber).IntValue();
                if ((flags & 2) > 0)
                {
                    isShown = false;
                }
            }
            // Two subtype names draw only in the pass after content, and two others only in the
            // pass before it.
            bool draw = false;
            if ((subtype == PdfNamedAction.DecodeString("", 16) || subtype == PdfNamedAction.DecodeString("", 16)) && !beforeContent)
            {
                draw = true;
            }
            else if ((subtype == PdfNamedAction.DecodeString("", 16) || subtype == PdfNamedAction.DecodeString("", 16)) && beforeContent)
            {
                draw = true;
            }
            if (!draw || !isShown)
            {
                continue;
            }
            if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
            {
                PdfDictionary appearances;
                if ((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) is IndirectReference)
                {
                    appearances = (object)((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                else
                {
                    appearances = (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfDictionary;
                }
                // An appearance dictionary without the required sub-entry skips the whole entry.
                if (appearances == null || !appearances.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                {
                    continue;
                }
                PdfDictionary appearance = null;
                if (appearances.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                {
                    if ((object)appearances.GetItem(PdfNamedAction.DecodeString("", 16)) is IndirectReference)
                    {
                        appearance = (object)((object)appearances.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfDictionary;
                    }
                    else
                    {
                        appearance = (object)appearances.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfDictionary;
                    }
                }
                PdfDictionary boundsSource = null;
                if (appearances.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                {
                    if ((object)appearances.GetItem(PdfNamedAction.DecodeString("", 16)) is IndirectReference)
                    {
                        boundsSource = (object)((object)appearances.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfDictionary;
                    }
                    else
                    {
                        boundsSource = (object)appearances.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfDictionary;
                    }
                }
                // Graphics state is saved around each drawn appearance, so the translation and
                // scaling inside DrawAppearance do not leak into the next entry.
                SaveGraphicsState();
                int rotation = 0;
                // For one subtype, the rotation is the page rotation plus a number from a nested
                // dictionary; a page at 90 and a value of 90 give 180. Other entries use 0.
                if (subtype == PdfNamedAction.DecodeString("", 16) && annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                {
                    PdfDictionary characteristics;
                    if ((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) is IndirectReference)
                    {
                        characteristics = (object)((object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as IndirectReference).GetInnerObject() as PdfDictionary;
                    }
                    else
                    {
                        characteristics = (object)annotation.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfDictionary;
                    }
                    if (characteristics.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                    {
                        PdfNumber angle = (object)characteristics.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfNumber;
                        if (angle != null)
                        {
                            rotation = GetRotationAngle() + angle.IntValue();
                        }
                    }
                }
                // Writes the subtype name into the appearance dictionary when the key is missing,
                // which changes the document object in place.
                if (appearance != null && !appearance.ContainsKey2(PdfNamedAction.DecodeString("", 16)))
                {
                    appearance.SetItem(new PdfName(PdfNamedAction.DecodeString("", 16)), (PdfObject)new PdfName(subtype));
                }
                // An empty rectangle skips drawing but still restores the saved state.
                if (rect != RectangleF.Empty)
                {
                    DrawAppearance(appearance, boundsSource, rect, rotation);
                }
                RestoreGraphicsState();
            }
            else if (subtype == PdfNamedAction.DecodeString("", 16) && fieldType == PdfNamedAction.DecodeString("", 16))
            {
                // DrawAppearance with a null appearance only translates to the rectangle and
                // restores, so nothing is drawn here.
                SaveGraphicsState();
                DrawAppearance((PdfDictionary)null, (PdfDictionary)null, rect, 0);
                RestoreGraphicsState();
            }
            else if (annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)) && annotation.ContainsKey2(PdfNamedAction.DecodeString("", 16)) && isShown)
            {
                DrawFieldText(annotation, rect);
            }
        }
    }

    /// <summary>
    /// Flattens a dictionary reachable from the document catalog into a PropertyBag2. For two
    /// specific keys, the nested dictionary's entries are copied with indirect values resolved, one
    /// key's entries wrapped as FontCatalog objects. Other entries are copied directly. A missing
    /// catalog entry gives an empty bag, and any exception ends the copy, returning what was added
    /// so far.
    /// </summary>
    private PropertyBag2 LoadFormResources()
    {
        PropertyBag2 resources = new PropertyBag2();
        if (!page.GetPdfPage().Document.Catalog.ContainsKey2(PdfNamedAction.DecodeString("", 10)))
        {
            return resources;
        }
        IndirectReference formReference = (object)page.GetPdfPage().Document.Catalog.GetItem(PdfNamedAction.DecodeString("", 10)) as IndirectReference;
        PdfDictionary form = (object)formReference.GetInnerObject() as PdfDictionary;
        // When the dictionary holds a nested dictionary under the same decoded key, that nested
        // one is flattened instead.
        if (form != null && form.ContainsKey2(PdfNamedAction.DecodeString("", 10)))
        {
            form = (object)form.GetItem(PdfNamedAction.DecodeString("", 10)) as PdfDictionary;
        }
        try
        {
            foreach (KeyValuePair<PdfName, PdfObject> entry in form.GetDictionary())
            {
                if (entry.Key.GetValue() == PdfNamedAction.DecodeString("", 10) || entry.Key.GetValue() == PdfNamedAction.DecodeString("", 10))
                {
                    PdfObject value = entry.Value;
                    PdfDictionary nested;
                    if ((object)value is IndirectReference)
                    {
                        nested = (object)((object)value as IndirectReference).GetInnerObject() as PdfDictionary;
                    }
                    else
                    {
                        nested = (object)value as PdfDictionary;
                    }
                    foreach (KeyValuePair<PdfName, PdfObject> item in nested.GetDictionary())
                    {
                        PdfObject itemValue = item.Value;
                        if ((object)itemValue is IndirectReference)
                        {
                            itemValue = ((object)itemValue as IndirectReference).GetInnerObject();
                        }
                        if (entry.Key.GetValue() == PdfNamedAction.DecodeString("", 10) && page != null)
                        {
                            resources.Add(item.Key.GetValue(), (object)new FontCatalog(page.GetPdfPage(), itemValue));
                        }
                        else
                        {
                            resources.Add(item.Key.GetValue(), (object)itemValue);
                        }
                    }
                }
                else
                {
                    PdfObject value = entry.Value;
                    if ((object)value is IndirectReference)
                    {
                        value = ((object)value as IndirectReference).GetInnerObject();
                    }
                    resources.Add(entry.Key.GetValue(), (object)value);
                }
            }
        }
        catch (Exception)
        {
        }
        return resources;
    }

    /// <summary>
    /// Draws a field's value by building a small content stream as text and rendering it with a
    /// child renderer on this canvas, translated to the field rectangle. Nothing happens when the
    /// catalog lacks the required entry. Resources come from LoadFormResources and serve as both
    /// bags of the child.
    /// </summary>
    private void DrawFieldText(PdfDictionary field, RectangleF bounds)
    {
        if (!page.GetPdfPage().Document.Catalog.ContainsKey2(PdfNamedAction.DecodeString("", 6)))
        {
            return;
        }
        PropertyBag2 resources = LoadFormResources();
        string contentText = ((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) as PdfString).GetText();
        string value = string.Empty;
        // The value is read from several entries in turn, direct or indirect, and each later match
        // overwrites the earlier one.
        if ((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) is PdfString)
        {
            value = ((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) as PdfString).GetText();
        }
        if ((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) is IndirectReference)
        {
            value = ((object)((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) as IndirectReference).GetInnerObject() as PdfString).GetText();
        }
        if (field.ContainsKey2(PdfNamedAction.DecodeString("", 6)))
        {
            if ((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) is PdfString)
            {
                value = ((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) as PdfString).GetText();
            }
            if ((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) is IndirectReference && (object)((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) as IndirectReference).GetInnerObject() is PdfString)
            {
                value = ((object)((object)field.GetItem(PdfNamedAction.DecodeString("", 6)) as IndirectReference).GetInnerObject() as PdfString).GetText();
            }
        }
        contentText = contentText + PdfNamedAction.DecodeString("", 6) + value + PdfNamedAction.DecodeString("", 6);
        SaveGraphicsState();
        Canvas.ConcatMatrix(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));
        // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET Core
        // and later, so characters outside the chosen encoding may not survive in the value bytes.
        ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(contentText));
        PageRenderer2 renderer = new PageRenderer2(parser.ParseOperations(), resources, Canvas, page, false, resources);
        renderer.RenderPage();
        RestoreGraphicsState();
        // Disposing the child clears the entries of the resources bag passed to it, which is the
        // same bag built above.
        renderer.Dispose();
    }

    /// <summary>
    /// Draws an appearance stream as a form inside a saved state. It translates to the rectangle
    /// origin and, when the bounds source has an array entry, scales by rectangle size over box
    /// size: a 200 by 50 rectangle with a 100 by 25 box gives scale (2, 2). A null appearance draws
    /// nothing; finally still restores the state.
    /// </summary>
    private void DrawAppearance(PdfDictionary appearance, PdfDictionary boundsSource, RectangleF bounds, int rotation)
    {
        SaveGraphicsState();
        try
        {
            Canvas.ConcatMatrix(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));
            if (appearance == null)
            {
                return;
            }
            if (boundsSource != null && boundsSource.ContainsKey2(PdfNamedAction.DecodeString("", 2)))
            {
                PdfArray box = (object)boundsSource.GetItem(PdfNamedAction.DecodeString("", 2)) as PdfArray;
                RectangleF boxRect = box.ToRectangle();
                Canvas.ConcatMatrix(new Matrix(bounds.Width / boxRect.Width, 0f, 0f, bounds.Height / boxRect.Height, 0f, 0f));
            }
            // A new GUID string gives every form created here a distinct name.
            ContentOperator form = new ContentOperator(appearance, Guid.NewGuid().ToString());
            PropertyBag2 resources = ContentOperator.BuildResources(form.GetContentStream(), appearance);
            form.SetDocument(Page.GetPdfPage());
            form.SetRotation(rotation);
            form.Draw(resources, this);
        }
        finally
        {
            RestoreGraphicsState();
        }
    }

    /// <summary>
    /// Dispatches one operation. Bracket characters are removed from the operator, and the trimmed
    /// token is looked up in a shared static table that maps 63 names to case numbers. The table is
    /// built once, on first use, and kept in KeywordTables. Tokens not in the table are ignored.
    /// Each case forwards to a handler, and several also update positionChanged, the current point
    /// or text flags.
    /// </summary>
    private void ProcessOperation(ContentOperation operation)
    {
        string operatorName = operation.GetOperator();
        string[] operands = operation.GetOperands();
        PdfStream stream = operation.GetStream();
        foreach (char delimiter in delimiters)
        {
            if (operatorName.Contains(delimiter.ToString()))
            {
                operatorName = operatorName.Replace(delimiter.ToString(), "");
            }
        }
        string key = operatorName.Trim();
        if (KeywordTables.LookupTable003 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(63);
            table.Add(PdfNamedAction.DecodeString("", 19), 0);
            table.Add(PdfNamedAction.DecodeString("", 19), 1);
            table.Add(PdfNamedAction.DecodeString("", 19), 2);
            table.Add(PdfNamedAction.DecodeString("", 19), 3);
            table.Add(PdfNamedAction.DecodeString("", 19), 4);
            table.Add(PdfNamedAction.DecodeString("", 19), 5);
            table.Add(PdfNamedAction.DecodeString("", 19), 6);
            table.Add(PdfNamedAction.DecodeString("", 19), 7);
            table.Add(PdfNamedAction.DecodeString("", 19), 8);
            table.Add(PdfNamedAction.DecodeString("", 19), 9);
            table.Add(PdfNamedAction.DecodeString("", 19), 10);
            table.Add(PdfNamedAction.DecodeString("", 19), 11);
            table.Add(PdfNamedAction.DecodeString("", 19), 12);
            table.Add(PdfNamedAction.DecodeString("", 19), 13);
            table.Add(PdfNamedAction.DecodeString("", 19), 14);
            table.Add(PdfNamedAction.DecodeString("", 19), 15);
            table.Add(PdfNamedAction.DecodeString("", 19), 16);
            table.Add(PdfNamedAction.DecodeString("", 19), 17);
            table.Add(PdfNamedAction.DecodeString("", 19), 18);
            table.Add(PdfNamedAction.DecodeString("", 19), 19);
            table.Add(PdfNamedAction.DecodeString("", 19), 20);
            table.Add(PdfNamedAction.DecodeString("", 19), 21);
            table.Add(PdfNamedAction.DecodeString("", 19), 22);
            table.Add(PdfNamedAction.DecodeString("", 19), 23);
            table.Add(PdfNamedAction.DecodeString("", 19), 24);
            table.Add(PdfNamedAction.DecodeString("", 19), 25);
            table.Add(PdfNamedAction.DecodeString("", 19), 26);
            table.Add(PdfNamedAction.DecodeString("", 19), 27);
            table.Add(PdfNamedAction.DecodeString("", 19), 28);
            table.Add(PdfNamedAction.DecodeString("", 19), 29);
            table.Add(PdfNamedAction.DecodeString("", 19), 30);
            table.Add(PdfNamedAction.DecodeString("", 19), 31);
            table.Add(PdfNamedAction.DecodeString("", 19), 32);
            table.Add(PdfNamedAction.DecodeString("", 19), 33);
            table.Add(PdfNamedAction.DecodeString("", 19), 34);
            table.Add(PdfNamedAction.DecodeString("", 19), 35);
            table.Add(PdfNamedAction.DecodeString("", 19), 36);
            table.Add(PdfNamedAction.DecodeString("", 19), 37);
            table.Add(PdfNamedAction.DecodeString("", 19), 38);
            table.Add(PdfNamedAction.DecodeString("", 19), 39);
            table.Add(PdfNamedAction.DecodeString("", 19), 40);
            table.Add(PdfNamedAction.DecodeString("", 19), 41);
            table.Add(PdfNamedAction.DecodeString("", 19), 42);
            table.Add(PdfNamedAction.DecodeString("", 19), 43);
            table.Add(PdfNamedAction.DecodeString("", 19), 44);
            table.Add(PdfNamedAction.DecodeString("", 19), 45);
            table.Add(PdfNamedAction.DecodeString("", 19), 46);
            table.Add(PdfNamedAction.DecodeString("", 19), 47);
            table.Add(PdfNamedAction.DecodeString("", 19), 48);
            table.Add(PdfNamedAction.DecodeString("", 19), 49);
            table.Add(PdfNamedAction.DecodeString("", 19), 50);
            table.Add(PdfNamedAction.DecodeString("", 19), 51);
            table.Add(PdfNamedAction.DecodeString("", 19), 52);
            table.Add(PdfNamedAction.DecodeString("", 19), 53);
            table.Add(PdfNamedAction.DecodeString("", 19), 54);
            table.Add(PdfNamedAction.DecodeString("", 19), 55);
            table.Add(PdfNamedAction.DecodeString("", 19), 56);
            table.Add(PdfNamedAction.DecodeString("", 19), 57);
            table.Add(PdfNamedAction.DecodeString("", 19), 58);
            table.Add(PdfNamedAction.DecodeString("", 19), 59);
            table.Add(PdfNamedAction.DecodeString("", 19), 60);
            table.Add(PdfNamedAction.DecodeString("", 19), 61);
            table.Add(PdfNamedAction.DecodeString("", 19), 62);
            KeywordTables.LookupTable003 = table;
        }
        int index;
        if (!KeywordTables.LookupTable003.TryGetValue(key, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                SaveGraphicsState();
                return;
            case 1:
                RestoreGraphicsState();
                return;
            case 2:
                SetTextMatrixOp(operands);
                positionChanged = true;
                return;
            case 3:
                // While a path is pending, the matrix operator is ignored.
                if (HasPendingPath)
                {
                    return;
                }
                ConcatMatrixOp(operands);
                return;
            // Entering or leaving a text object discards the carried Type 3 matrix, so a later
            // Type 3 run starts from the new text matrix.
            case 4:
                BeginText();
                positionChanged = false;
                type3TextMatrix = null;
                return;
            case 5:
                EndText();
                positionChanged = false;
                type3TextMatrix = null;
                return;
            case 6:
                MoveToNextLine();
                positionChanged = true;
                return;
            // Ignored in Type 3 glyph mode. Otherwise it moves to the next line and then shows the
            // text, with positionChanged true during the call so a carried Type 3 matrix is not
            // re-applied.
            case 7:
                if (inType3Glyph)
                {
                    return;
                }
                positionChanged = true;
                MoveToNextLine();
                ShowText(operands, operatorName);
                positionChanged = false;
                return;
            case 8:
            case 9:
                ShowText(operands, operatorName);
                positionChanged = false;
                return;
            case 10:
                SelectFont(operands);
                return;
            case 11:
                MoveTextOp(operands, true);
                positionChanged = true;
                return;
            case 12:
                MoveTextOp(operands, false);
                positionChanged = true;
                return;
            case 13:
                SetCharSpacingOp(operands);
                positionChanged = true;
                return;
            case 14:
                SetWordSpacingOp(operands);
                positionChanged = true;
                return;
            case 15:
                SetHorizontalScalingOp(operands);
                positionChanged = true;
                return;
            case 16:
                SetLeadingOp(operands);
                positionChanged = true;
                return;
            // Besides setting the mode on the canvas, mode 7 marks the next inline object or
            // XObject to be skipped and mode 3 turns on Type 3 glyph mode; any other mode clears
            // both flags.
            case 17:
                {
                    SetTextRenderingModeOp(operands);
                    int mode = int.Parse(operands[0]);
                    inTextObject = mode == 7;
                    inType3Glyph = mode == 3;
                    return;
                }
            case 18:
                SetColorSpaceOp(operands);
                return;
            case 19:
                SetFillColorSpaceOp(operands);
                return;
            // These cases install a device colour space first so that SetColor converts the
            // operands with it. The cases that only set colours keep the space chosen by an
            // earlier colour-space operator.
            case 20:
                SetColorSpace((IColorSpace)new PDFColorSpace(ColorSpaceType.RGB));
                SetColor(operands, false);
                return;
            case 21:
                SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                SetColor(operands, true);
                return;
            case 22:
            case 23:
                SetColor(operands, false);
                return;
            case 24:
            case 25:
                SetColor(operands, true);
                return;
            case 26:
                SetColorSpace((IColorSpace)new PDFColorSpace(ColorSpaceType.Gray));
                SetColor(operands, false);
                return;
            case 27:
                SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                SetColor(operands, true);
                return;
            case 28:
                SetColorSpace((IColorSpace)new CMYKColorSpace());
                SetColor(operands, false);
                return;
            case 29:
                SetFillColorSpace((PDFColorSpace)new CMYKColorSpace());
                SetColor(operands, true);
                return;
            // After rendering mode 7 the inline object is skipped once. Otherwise it is drawn
            // normally, unless isHidden is set, in which case it is turned into Type 3 glyph
            // graphics that keep this renderer's operation list.
            case 30:
                if (inTextObject)
                {
                    inTextObject = false;
                    return;
                }
                if (!isHidden)
                {
                    ContentOperator.DrawInlineObject(this, (PdfDictionary)stream);
                    return;
                }
                type3Graphics = ContentOperator.CreateType3Graphics(this, (PdfDictionary)stream, type3Graphics);
                if (type3Graphics != null)
                {
                    type3Graphics.ContentElements = contentElements;
                }
                return;
            case 31:
                if (inTextObject)
                {
                    inTextObject = false;
                    return;
                }
                InvokeXObject(operands);
                return;
            case 32:
                AppendRectangle(operands);
                return;
            case 33:
                SetDashOp(operands);
                return;
            case 34:
                ApplyExtGState(operands);
                return;
            case 35:
                Canvas.Fill();
                return;
            case 36:
                Canvas.FillEvenOdd();
                return;
            case 37:
                Canvas.FillStroke();
                return;
            case 38:
                Canvas.FillStrokeEvenOdd();
                return;
            case 39:
                Canvas.CloseFillStroke();
                return;
            case 40:
                SetLineWidthOp(operands);
                return;
            case 41:
                SetMiterLimitOp(operands);
                return;
            case 42:
                Canvas.CloseFillStrokeEvenOdd();
                return;
            case 43:
                Canvas.Stroke();
                return;
            case 44:
                Canvas.CloseStroke();
                return;
            // Ending a path or clipping resets the current point to empty because the path is
            // consumed.
            case 45:
                Canvas.CloseSubpath();
                return;
            case 46:
                Canvas.EndPath();
                CurrentPoint = PointF.Empty;
                return;
            case 47:
            case 48:
                Canvas.ClipPath();
                CurrentPoint = PointF.Empty;
                return;
            case 49:
                AppendCurveShort(operands);
                return;
            case 50:
                AppendQuadSegment(operands);
                return;
            case 51:
                Canvas.ClosePath();
                return;
            case 52:
                SetGlyphMetricsOp(operands);
                return;
            case 53:
                AppendCurve(operands);
                return;
            case 54:
                AppendLine(operands);
                return;
            case 55:
                PaintShading(operands);
                return;
            case 56:
                SetLineCapOp(operands);
                return;
            case 57:
                SetLineJoinOp(operands);
                return;
            case 58:
                SetFlatnessOp(operands);
                return;
            case 59:
                SetTextRiseOp(operands);
                return;
            case 60:
                SetMarkedContentOp(operands);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Paints a named shading. Its dictionary comes from the content bag when isPathClip is set and
    /// a content bag exists, and from the page resources otherwise. Only the first matching name is
    /// used; its dictionary must have a colour space entry. The shading is built against the canvas
    /// graphics and added there. Unknown names and a missing page do nothing.
    /// </summary>
    private void PaintShading(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        ClipElement shading = null;
        string name = operands[0].Replace(PdfNamedAction.DecodeString("", 8), string.Empty);
        Dictionary<string, object> shadings = null;
        if (isPathClip && content != null)
        {
            // The content bag entry is wrapped in a temporary dictionary so that
            // GetResourceEntries can read it like a page resource dictionary.
            PdfDictionary holder = new PdfDictionary();
            holder.GetDictionary().Add(new PdfName(PdfNamedAction.DecodeString("", 8)), content.Get(PdfNamedAction.DecodeString("", 8)) as PdfObject);
            shadings = GetResourceEntries(holder, PdfNamedAction.DecodeString("", 8));
        }
        else
        {
            if (page.GetPdfPage() == null)
            {
                return;
            }
            shadings = GetResourceEntries((PdfDictionary)page.GetPdfPage().GetResources(), PdfNamedAction.DecodeString("", 8));
        }
        if (shadings != null)
        {
            foreach (string key in shadings.Keys)
            {
                if (!key.Equals(name))
                {
                    continue;
                }
                PdfDictionary shadingDictionary = (object)ObjectResolver.Resolve(shadings[name] as PdfObject) as PdfDictionary;
                if (shadingDictionary != null && shadingDictionary.ContainsKey2(PdfNamedAction.DecodeString("", 8)))
                {
                    PdfObject colorSpaceObject = shadingDictionary.GetItem(PdfNamedAction.DecodeString("", 8));
                    // An indirect colour space is replaced by its target only when the target is a
                    // name; other indirect values are passed to PDFColorSpace.Create as they are.
                    if (colorSpaceObject != null && (object)colorSpaceObject is IndirectReference && (object)((object)colorSpaceObject as IndirectReference).GetInnerObject() is PdfName)
                    {
                        colorSpaceObject = (object)((object)colorSpaceObject as IndirectReference).GetInnerObject() as PdfName;
                    }
                    PDFColorSpace colorSpace = PDFColorSpace.Create(colorSpaceObject, (PdfDictionary)page.GetPdfPage().GetResources(), background, content);
                    ShadingRenderer renderer = new ShadingRenderer(shadingDictionary, colorSpace, true);
                    shading = renderer.BuildShading(Canvas.GetGraphics());
                }
                break;
            }
        }
        if (shading != null)
        {
            Canvas.GetGraphics().AddShading(shading);
        }
    }

    /// <summary>
    /// Applies a named graphics-state dictionary. The lookup tries the content bag first and falls
    /// back to the page resources when that gives nothing. On a match the soft mask fields are
    /// reset and every entry of the resolved dictionary is applied in dictionary order. Other names
    /// in the table are passed as keys to ApplyExtGStateEntry, which acts only on keys in its own
    /// table.
    /// </summary>
    private void ApplyExtGState(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        string name = operands[0].Replace(PdfNamedAction.DecodeString("", 5), string.Empty);
        if (page.GetPdfPage() == null)
        {
            return;
        }
        Dictionary<string, object> states = null;
        if (content != null)
        {
            states = ToEntries(content.Get(PdfNamedAction.DecodeString("", 5)) as PdfDictionary);
        }
        if (states == null || states.Count == 0)
        {
            states = GetResourceEntries((PdfDictionary)page.GetPdfPage().GetResources(), PdfNamedAction.DecodeString("", 5));
        }
        if (states == null)
        {
            return;
        }
        foreach (string key in states.Keys)
        {
            if (!key.Equals(name))
            {
                ApplyExtGStateEntry(key, states[key] as PdfObject);
                continue;
            }
            softMask = null;
            softMaskName = "";
            PdfDictionary state;
            if (states[name] is IndirectReference)
            {
                state = (object)(states[name] as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                state = states[name] as PdfDictionary;
            }
            if (state == null)
            {
                continue;
            }
            foreach (KeyValuePair<PdfName, PdfObject> entry in state.GetDictionary())
            {
                ApplyExtGStateEntry(entry.Key.GetValue(), entry.Value);
            }
        }
    }

    /// <summary>
    /// Applies one graphics-state entry through a shared static 12-name table, built once, on first
    /// use. The value is resolved before use, and an unknown key, an empty key or a value of the
    /// wrong type is ignored. The two opacity cases also rewrite the stroke or fill colour's alpha.
    /// Such a colour is truncated to a 0 to 255 level and, when suppressed, scaled by strokeAlpha.
    /// </summary>
    private void ApplyExtGStateEntry(string key, PdfObject value)
    {
        double number = 0d;
        bool isNumber = (object)value is PdfNumber;
        if (isNumber)
        {
            number = ((object)value as PdfNumber).FloatValue();
        }
        string name = key;
        IRenderState state = Canvas.GetRenderState();
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        if (KeywordTables.LookupTable004 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(12);
            table.Add(PdfNamedAction.DecodeString("", 13), 0);
            table.Add(PdfNamedAction.DecodeString("", 13), 1);
            table.Add(PdfNamedAction.DecodeString("", 13), 2);
            table.Add(PdfNamedAction.DecodeString("", 13), 3);
            table.Add(PdfNamedAction.DecodeString("", 13), 4);
            table.Add(PdfNamedAction.DecodeString("", 13), 5);
            table.Add(PdfNamedAction.DecodeString("", 13), 6);
            table.Add(PdfNamedAction.DecodeString("", 13), 7);
            table.Add(PdfNamedAction.DecodeString("", 13), 8);
            table.Add(PdfNamedAction.DecodeString("", 13), 9);
            table.Add(PdfNamedAction.DecodeString("", 13), 10);
            table.Add(PdfNamedAction.DecodeString("", 13), 11);
            KeywordTables.LookupTable004 = table;
        }
        int index;
        if (!KeywordTables.LookupTable004.TryGetValue(name, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                {
                    PdfArray dash = (object)ObjectResolver.Resolve(value) as PdfArray;
                    if (dash == null)
                    {
                        return;
                    }
                    // A fresh array of the right length is installed and then filled through
                    // GetDashArray, which relies on the render state handing back the same array
                    // it was given.
                    state.SetDashArray(new float[dash.GetCount()]);
                    for (int i = 0; i < dash.GetCount(); i++)
                    {
                        state.GetDashArray()[i] = ((object)dash.Get(i) as PdfNumber).FloatValue();
                    }
                    return;
                }
            case 1:
                {
                    PdfNumber width = (object)ObjectResolver.Resolve(value) as PdfNumber;
                    if (width == null)
                    {
                        return;
                    }
                    state.SetLineWidth(width.FloatValue());
                    return;
                }
            // Expects an array of font reference and size; the font is set on the text state and
            // then the size.
            case 2:
                {
                    PdfArray fontEntry = (object)ObjectResolver.Resolve(value) as PdfArray;
                    FontCatalog font = new FontCatalog(page.GetPdfPage(), fontEntry.Get(0));
                    PdfNumber size = (object)fontEntry.Get(1) as PdfNumber;
                    if (font != null)
                    {
                        Canvas.GetGraphics().GetTextState().SetFont((object)font);
                    }
                    Canvas.GetGraphics().GetTextState().SetFontSize((double)size.FloatValue());
                    return;
                }
            case 3:
                {
                    PdfNumber cap = (object)ObjectResolver.Resolve(value) as PdfNumber;
                    if (cap == null)
                    {
                        return;
                    }
                    state.SetLineCap((LineCap)cap.IntValue());
                    return;
                }
            case 4:
                {
                    PdfNumber join = (object)ObjectResolver.Resolve(value) as PdfNumber;
                    if (join == null)
                    {
                        return;
                    }
                    state.SetLineJoin((LineJoin)join.IntValue());
                    return;
                }
            case 5:
                {
                    PdfNumber flatness = (object)ObjectResolver.Resolve(value) as PdfNumber;
                    if (flatness == null)
                    {
                        return;
                    }
                    state.SetFlatness(flatness.FloatValue());
                    return;
                }
            case 6:
                {
                    PdfNumber phase = (object)ObjectResolver.Resolve(value) as PdfNumber;
                    if (phase == null)
                    {
                        return;
                    }
                    state.SetDashPhase(phase.FloatValue());
                    return;
                }
            case 7:
                {
                    PdfNumber opacity = (object)ObjectResolver.Resolve(value) as PdfNumber;
                    if (opacity == null)
                    {
                        return;
                    }
                    state.SetOpacity(opacity.FloatValue());
                    ColorValue4 stroke = (object)state.GetStrokePaint() as ColorValue4;
                    if (!isNumber || stroke == null)
                    {
                        return;
                    }
                    // Example: 0.5 gives level 127. When suppressed with strokeAlpha 128, integer
                    // arithmetic gives 127 * 128 / 255 = 63. Both opacity cases store the level in
                    // fillAlpha.
                    byte level = (byte)(number * 255d);
                    if (isSuppressed)
                    {
                        level = (byte)(level * strokeAlpha / 255);
                    }
                    fillAlpha = level;
                    state.SetStrokePaint((ILevelState)new ColorValue4(Color.FromArgb((int)level, (int)stroke.Red(), (int)stroke.Green(), (int)stroke.Blue())));
                    return;
                }
            case 8:
                {
                    PdfNumber alpha = (object)ObjectResolver.Resolve(value) as PdfNumber;
                    if (alpha == null)
                    {
                        return;
                    }
                    state.SetAlphaValue(alpha.FloatValue());
                    ColorValue4 fill = (object)state.GetFillColor() as ColorValue4;
                    if (!isNumber || fill == null)
                    {
                        return;
                    }
                    byte level = (byte)(number * 255d);
                    if (isSuppressed)
                    {
                        level = (byte)(level * strokeAlpha / 255);
                    }
                    fillAlpha = level;
                    state.SetFillColor((ILevelState)new ColorValue4(Color.FromArgb((int)level, (int)fill.Red(), (int)fill.Green(), (int)fill.Blue())));
                    return;
                }
            case 9:
                {
                    PdfName intent = (object)ObjectResolver.Resolve(value) as PdfName;
                    if (!(intent != null))
                    {
                        return;
                    }
                    // Names not matched below keep AbsoluteColorimetric.
                    RenderingIntents renderingIntent = RenderingIntents.AbsoluteColorimetric;
                    string intentName = intent.GetValue();
                    if (intentName != null)
                    {
                        if (intentName == PdfNamedAction.DecodeString("", 13))
                        {
                            renderingIntent = RenderingIntents.AbsoluteColorimetric;
                        }
                        else if (intentName == PdfNamedAction.DecodeString("", 13))
                        {
                            renderingIntent = RenderingIntents.Perceptual;
                        }
                        else if (intentName == PdfNamedAction.DecodeString("", 13))
                        {
                            renderingIntent = RenderingIntents.RelativeColorimetric;
                        }
                        else if (intentName == PdfNamedAction.DecodeString("", 13))
                        {
                            renderingIntent = RenderingIntents.Saturation;
                        }
                    }
                    state.SetRenderingIntent(renderingIntent);
                    return;
                }
            case 10:
                {
                    PdfObject mask = ObjectResolver.Resolve(value);
                    // A dictionary value is applied as a soft mask; any other value, including a
                    // name, clears the canvas soft mask.
                    if (mask != null && !((object)mask is PdfName) && (object)mask is PdfDictionary)
                    {
                        ApplySoftMask(Canvas, mask);
                        return;
                    }
                    Canvas.GetGraphics().ClearSoftMask();
                    return;
                }
            case 11:
                {
                    PdfObject blendMode = ObjectResolver.Resolve(value);
                    ApplyBlendMode(state, blendMode);
                    return;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Draws the group stream named in a mask dictionary through this renderer with the background
    /// bag. It stops without drawing when the entry is missing, is not a stream, or the stream
    /// lacks a required key.
    /// </summary>
    private void ApplySoftMask(PdfCanvas2 target, PdfObject mask)
    {
        PdfDictionary dictionary = (object)mask as PdfDictionary;
        if (!dictionary.ContainsKey2(PdfNamedAction.DecodeString("", 7)))
        {
            return;
        }
        PdfObject groupObject = dictionary.GetItem(PdfNamedAction.DecodeString("", 7));
        PdfStream stream = null;
        if ((object)groupObject is PdfReference)
        {
            stream = (object)((object)groupObject as IndirectReference).GetInnerObject() as PdfStream;
        }
        else
        {
            stream = (object)groupObject as PdfStream;
        }
        if (stream == null)
        {
            return;
        }
        ContentOperator group = new ContentOperator(stream, string.Empty);
        bool hasGroup = stream.ContainsKey2(PdfNamedAction.DecodeString("", 7));
        if (!hasGroup)
        {
            return;
        }
        group.SetDocument(Page.GetPdfPage());
        group.SetPendingPath(HasPendingPath);
        group.Draw(background, this);
    }

    /// <summary>
    /// Takes the mode name from a name value or from the first element of an array, starting from a
    /// decoded default. It maps the name through a shared 16-entry table built once, on first use.
    /// Unknown names and table misses leave Normal; a null value returns without touching the
    /// state.
    /// </summary>
    private static void ApplyBlendMode(IRenderState state, PdfObject value)
    {
        if (value == null)
        {
            return;
        }
        string modeName = PdfNamedAction.DecodeString("", 3);
        if ((object)value is PdfName)
        {
            modeName = ((object)value as PdfName).GetValue();
        }
        else if ((object)value is PdfArray)
        {
            modeName = ((object)((object)value as PdfArray).Get(0) as PdfName).GetValue();
        }
        BlendModes mode = BlendModes.Normal;
        if (modeName != null)
        {
            if (KeywordTables.LookupTable005 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(16);
                table.Add(PdfNamedAction.DecodeString("", 3), 0);
                table.Add(PdfNamedAction.DecodeString("", 3), 1);
                table.Add(PdfNamedAction.DecodeString("", 3), 2);
                table.Add(PdfNamedAction.DecodeString("", 3), 3);
                table.Add(PdfNamedAction.DecodeString("", 3), 4);
                table.Add(PdfNamedAction.DecodeString("", 3), 5);
                table.Add(PdfNamedAction.DecodeString("", 3), 6);
                table.Add(PdfNamedAction.DecodeString("", 3), 7);
                table.Add(PdfNamedAction.DecodeString("", 3), 8);
                table.Add(PdfNamedAction.DecodeString("", 3), 9);
                table.Add(PdfNamedAction.DecodeString("", 3), 10);
                table.Add(PdfNamedAction.DecodeString("", 3), 11);
                table.Add(PdfNamedAction.DecodeString("", 3), 12);
                table.Add(PdfNamedAction.DecodeString("", 3), 13);
                table.Add(PdfNamedAction.DecodeString("", 3), 14);
                table.Add(PdfNamedAction.DecodeString("", 3), 15);
                KeywordTables.LookupTable005 = table;
            }
            int index;
            if (KeywordTables.LookupTable005.TryGetValue(modeName, out index))
            {
                switch (index)
                {
                    case 0: mode = BlendModes.Normal; break;
                    case 1: mode = BlendModes.Multiply; break;
                    case 2: mode = BlendModes.Screen; break;
                    case 3: mode = BlendModes.Overlay; break;
                    case 4: mode = BlendModes.Darken; break;
                    case 5: mode = BlendModes.Lighten; break;
                    case 6: mode = BlendModes.ColorDodge; break;
                    case 7: mode = BlendModes.ColorBurn; break;
                    case 8: mode = BlendModes.HardLight; break;
                    case 9: mode = BlendModes.SoftLight; break;
                    case 10: mode = BlendModes.Difference; break;
                    case 11: mode = BlendModes.Exclusion; break;
                    case 12: mode = BlendModes.Hue; break;
                    case 13: mode = BlendModes.Saturation; break;
                    case 14: mode = BlendModes.Color; break;
                    case 15: mode = BlendModes.Luminosity; break;
                    default: mode = BlendModes.Normal; break;
                }
            }
        }
        state.SetBlendMode(mode);
    }

    /// <summary>
    /// Both operator forms resolve the name through ResolveColorSpace, so an unresolvable name
    /// installs a null space; SetColor then uses its gray or pattern branch.
    /// </summary>
    internal void SetColorSpaceOp(string[] operands)
    {
        IColorSpace colorSpace = ResolveColorSpace(operands);
        Canvas.SetStrokeColorSpace(colorSpace);
    }

    internal void SetColorSpace(IColorSpace colorSpace)
    {
        Canvas.SetStrokeColorSpace(colorSpace);
    }

    private void SetFillColorSpaceOp(string[] operands)
    {
        IColorSpace colorSpace = ResolveColorSpace(operands);
        Canvas.SetFillColorSpace(colorSpace);
    }

    private void SetFillColorSpace(PDFColorSpace colorSpace)
    {
        Canvas.SetFillColorSpace((IColorSpace)colorSpace);
    }

    private void RestoreGraphicsState()
    {
        Canvas.RestoreState();
    }

    private void SaveGraphicsState()
    {
        Canvas.SaveState();
    }

    private void BeginText()
    {
        Canvas.BeginText();
    }

    private void EndText()
    {
        Canvas.EndText();
    }

    /// <summary>
    /// Seven operands are accepted by dropping the first, so only the last six form the matrix.
    /// Example: "x 1 0 0 1 10 20" concatenates a translation by (10, 20).
    /// </summary>
    private void ConcatMatrixOp(string[] operands)
    {
        if (operands.Length == 7)
        {
            operands = new string[] { operands[1], operands[2], operands[3], operands[4], operands[5], operands[6] };
        }
        float a = float.Parse(operands[0]);
        float b = float.Parse(operands[1]);
        float c = float.Parse(operands[2]);
        float d = float.Parse(operands[3]);
        float e = float.Parse(operands[4]);
        float f = float.Parse(operands[5]);
        Canvas.ConcatMatrix(new Matrix(a, b, c, d, e, f));
    }

    /// <summary>
    /// Sets the text matrix from six operands. When the font size is negative and both a and d are
    /// negative, the original a, b, c and d are saved in textScaleMatrix and a and d are made
    /// positive. Example: size -10 with "-1 0 0 -1 50 60" sets (1,0,0,1,50,60). Any parse failure
    /// is swallowed, leaving textScaleMatrix as identity and the canvas matrix unchanged.
    /// </summary>
    private void SetTextMatrixOp(string[] operands)
    {
        try
        {
            textScaleMatrix = new Matrix();
            float a = float.Parse(operands[0]);
            float b = float.Parse(operands[1]);
            float c = float.Parse(operands[2]);
            float d = float.Parse(operands[3]);
            if (selectedFontSize < 0f && a < 0f && d < 0f)
            {
                textScaleMatrix = new Matrix(a, b, c, d, 0f, 0f);
                a = -a;
                d = -d;
            }
            float e = float.Parse(operands[4]);
            float f = float.Parse(operands[5]);
            ApplyTextMatrix(new Matrix(a, b, c, d, e, f));
        }
        catch
        {
        }
    }

    /// <summary>
    /// A new text matrix clears the current point and turns on space width for later text runs.
    /// </summary>
    private void ApplyTextMatrix(Matrix matrix)
    {
        Canvas.SetTextMatrix(matrix.Elements);
        CurrentPoint = PointF.Empty;
        pendingRedraw = true;
    }

    private void SetCharSpacingOp(string[] operands)
    {
        float value = float.Parse(operands[0]);
        Canvas.SetCharSpacing(value);
    }

    /// <summary>
    /// Uses the last operand as size and the one before it as the font name. A size of zero becomes
    /// 0.001, so glyph scaling never collapses to zero. A name that FindFont cannot resolve sets a
    /// null font, and ShowText then draws nothing.
    /// </summary>
    private void SelectFont(string[] operands)
    {
        selectedFontSize = float.Parse(operands[operands.Length - 1]);
        if (selectedFontSize == 0f)
        {
            selectedFontSize = 0.001f;
        }
        fontName = operands[operands.Length - 2].Replace(PdfNamedAction.DecodeString("", 8), "");
        Canvas.SetFont(FindFont(fontName), selectedFontSize);
    }

    /// <summary>
    /// Looks the name up in the background bag, preferring the entry with a decoded suffix appended
    /// over the bare name. A missing entry or one that is not a FontCatalog gives null. The found
    /// font's x offset is reset to 0 before it is returned.
    /// </summary>
    private FontCatalog FindFont(string name)
    {
        if (!background.Contains(name) && !background.Contains(name + PdfNamedAction.DecodeString("", 8)))
        {
            return null;
        }
        FontCatalog font;
        if (background.Contains(name + PdfNamedAction.DecodeString("", 8)))
        {
            font = background.Get(name + PdfNamedAction.DecodeString("", 8)) as FontCatalog;
        }
        else
        {
            font = background.Get(name) as FontCatalog;
        }
        if (font == null)
        {
            return null;
        }
        font.SetXOffset(0f);
        return font;
    }

    /// <summary>
    /// Draws one text operator with the canvas's current font. Non-symbolic fonts have line breaks
    /// removed, and the font is pointed back at this renderer for text runs and glyph graphics.
    /// Type 3 fonts outside glyph mode are bracketed by BeginGlyph and EndGlyph and carry a text
    /// matrix between runs. Other fonts are parsed and drawn directly.
    /// </summary>
    private void ShowText(string[] operands, string operatorName)
    {
        string text = string.Join("", operands);
        FontCatalog font = Canvas.GetTextState().GetFont() as FontCatalog;
        if (font == null)
        {
            return;
        }
        if (!font.IsSymbolic)
        {
            text = font.StripLineBreaks(text);
        }
        font.SetXOffset(0f);
        font.textCallback = new FontCatalog.FontOperationHandler(DrawTextRun);
        font.GlyphSource = new Type3GraphicsFactory(CreateType3Graphics);
        Type3Font type3Font = null;
        string parsed = string.Empty;
        if ((object)font.CurrentFont is Type3Font && !inType3Glyph)
        {
            // The matrix saved after the previous Type 3 run is prepended only when no positioning
            // operator has run since, so consecutive runs continue where the last one ended.
            if (!positionChanged && type3TextMatrix != null)
            {
                float[] elements = type3TextMatrix.Elements;
                IMatrix transform = RendererFactory.CreateBackend(elements[0], elements[1], elements[2], elements[3], type3TextMatrix.OffsetX, type3TextMatrix.OffsetY, LayerType.PS);
                Canvas.GetGraphics().GetTextState().GetMatrix().Prepend(transform);
            }
            type3Font = (object)font.CurrentFont as Type3Font;
            try
            {
                type3Font.BeginGlyph();
                parsed = font.ParseTextOperator((IPageStyle)this, operatorName, text);
                DrawTextRun(operatorName, font, parsed, pendingRedraw);
                // Stores the start of the next run: x advances by a times the font matrix x offset
                // times the font size. Example: x 100, a 2, offset 0.5 and size 10 give 110; the y
                // offset is kept.
                if (textScaleMatrix != null && type3Font != null && type3Font.FontMatrix != null)
                {
                    float[] scale = textScaleMatrix.Elements;
                    type3TextMatrix = new Matrix(scale[0], scale[1], scale[2], scale[3], textScaleMatrix.OffsetX + scale[0] * type3Font.FontMatrix.OffsetX * Offset, textScaleMatrix.OffsetY);
                }
            }
            finally
            {
                type3Font.EndGlyph();
            }
            return;
        }
        parsed = font.ParseTextOperator((IPageStyle)this, operatorName, text);
        DrawTextRun(operatorName, font, parsed, pendingRedraw);
    }

    /// <summary>
    /// Renders one Type 3 glyph stream onto the canvas with a child renderer and returns null on
    /// every path; the ref width is not changed. Clipping-only and invisible rendering modes return
    /// before drawing.
    /// </summary>
    public Type3FontGraphics CreateType3Graphics(PdfObject glyphStream, PdfDictionary fontDictionary, Matrix fontMatrix, Type3FontGraphics graphics, ref float width)
    {
        if (Canvas.GetGraphics().GetTextState().GetRenderingMode() == TextRenderingMode.AddPathToClipping)
        {
            return null;
        }
        if (Canvas.GetGraphics().GetTextState().GetRenderingMode() == TextRenderingMode.Invisible)
        {
            return null;
        }
        try
        {
            Canvas.GetGraphics().SaveState();
            IMatrix textMatrix = Canvas.GetGraphics().GetTextState().GetMatrix();
            Canvas.GetGraphics().SetTransform(textMatrix.ScaleX(), textMatrix.ScaleY(), textMatrix.ShearX(), textMatrix.ShearY(), textMatrix.OffsetX(), textMatrix.OffsetY());
            // When the font dictionary has an array entry, the text-matrix transform is replaced
            // by the font matrix scaled by font size with the y offset dropped. Example:
            // (0.001,0,0,0.001,0,0) at size 12 gives (0.012,0,0,0.012,0,0).
            if (fontMatrix != null && (object)fontDictionary.GetItem(PdfNamedAction.DecodeString("", 15)) is PdfArray)
            {
                float[] elements = fontMatrix.Elements;
                float size = (float)Canvas.GetGraphics().GetTextState().GetFontSize();
                Canvas.GetGraphics().SetTransform(elements[0] * size, elements[1] * size, elements[2] * size, elements[3] * size, elements[4] * size, 0f);
            }
            PropertyBag2 resources = new PropertyBag2();
            PdfStream stream = (object)glyphStream as PdfStream;
            // The stream's bytes are written out before parsing. The glyph operations then render
            // with an empty resource bag on the shared canvas, inside the state saved above and
            // restored in finally.
            stream.WriteValue();
            ContentStreamParser parser = new ContentStreamParser(stream.Stream.ToArray());
            PageRenderer2 renderer = new PageRenderer2(parser.ParseOperations(), resources, Canvas, Page, false, resources);
            renderer.RenderPage();
        }
        finally
        {
            Canvas.RestoreState();
        }
        return null;
    }

    /// <summary>
    /// Returns null when the page, its underlying PdfPage or its document is missing; callers pass
    /// the result straight to font loading and layout.
    /// </summary>
    internal FontCache GetFontCache()
    {
        if (page == null || page.GetPdfPage() == null || page.GetPdfPage().Document == null)
        {
            return null;
        }
        return page.GetPdfPage().Document.DocumentFontCache;
    }

    /// <summary>
    /// Draws a decoded text run as a font layer node and moves the text matrix past it. Type 3
    /// fonts outside glyph mode only load their glyphs. Runs are dropped unless the canvas is in
    /// outline mode. A font missing its char map or face is loaded first, by encoded name or from
    /// the cached program for symbolic fonts.
    /// </summary>
    private void DrawTextRun(string operatorName, FontCatalog font, string text, bool withSpacing)
    {
        if ((object)font.CurrentFont is Type3Font && !inType3Glyph)
        {
            font.LoadGlyphs(text);
            return;
        }
        if (!Canvas.IsOutlineMode())
        {
            return;
        }
        string mapped = Canvas.IsOutlineMode() ? font.ParseOperand(font.CollapseDuplicates(text), string.Empty, true) : text;
        double width;
        double height;
        Bounds2[] bounds;
        bool vertical;
        font.ComputeGlyphLayout(this, font.CollapseDuplicates(text), Canvas.GetTextState().GetFontSize(), out width, out height, out bounds, out vertical);
        // For symbolic fonts, an existing TrueType program is stored in the document font cache.
        // Otherwise the font loads by encoded name, and a second, fixed name is tried when that
        // returns null.
        if (font.CharMap == null || font.LastFontFace == null)
        {
            if (!font.IsSymbolic)
            {
                font.LoadFont(font.EncodedName);
            }
            else
            {
                FontProgram3 program = font.CurrentFont.GetRenderTTFont();
                if (program != null)
                {
                    font.StoreFontInCache(GetFontCache());
                }
                else if (font.LoadFont(font.EncodedName) == null)
                {
                    font.LoadFont(PdfNamedAction.DecodeString("", 19));
                }
            }
        }
        double size = Canvas.GetTextState().GetFontSize();
        font.MapChars(font.CollapseDuplicates(mapped), text, GetFontCache());
        // Space width is added only when withSpacing is true, which is the pendingRedraw value
        // passed by ShowText.
        float spaceWidth = withSpacing ? font.GetSpaceWidth() : 0f;
        IDocumentNode node = RendererFactory.CreateFontLayer(Canvas.GetGraphics(), mapped, bounds, (FontProgram3)font.LastFontFace, width, size, (double)spaceWidth, vertical, GetFontCache(), inType3Glyph);
        Canvas.GetGraphics().AddNode(node);
        float offsetX = 0f;
        float offsetY = 0f;
        // Vertical runs shift x by the parent node's x minus its height. When that x is 0, the
        // run's outline glyph widths are summed instead, from the first descendant of a Type 0
        // font, scaled by 0.68 and reduced by the height. Horizontal runs shift y by the parent's
        // y minus its height.
        if (vertical)
        {
            double x = node.GetParent().GetX();
            if (x != 0d)
            {
                offsetX = (float)(x - node.GetParent().GetHeight());
            }
            else
            {
                PDFFontViewer viewer = font.CurrentFont;
                if ((object)viewer is Type0Font)
                {
                    viewer = ((object)viewer as Type0Font).GetDescendantFont(0);
                }
                float total = 0f;
                if ((object)viewer is OutlineFont)
                {
                    foreach (char glyph in mapped)
                    {
                        total += ((object)viewer as OutlineFont).GetWidth(glyph, glyph.ToString());
                    }
                }
                offsetX = (float)(total * 0.68 - node.GetParent().GetHeight());
            }
        }
        else
        {
            offsetY = (float)node.GetParent().GetY() - (float)node.GetParent().GetHeight();
        }
        Canvas.GetGraphics().GetTextState().GetMatrix().Translate(offsetX, offsetY);
    }

    /// <summary>
    /// Reads the dictionary under key from a resource dictionary into a string-keyed map, resolving
    /// indirect values one level. A null dictionary, a missing key or a value that is not a
    /// dictionary gives an empty map rather than null.
    /// </summary>
    private Dictionary<string, object> GetResourceEntries(PdfDictionary resources, string key)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (resources == null)
        {
            return entries;
        }
        PdfObject value = resources.GetItem(key);
        if (value == null)
        {
            return entries;
        }
        PdfDictionary dictionary;
        if ((object)value is IndirectReference)
        {
            dictionary = (object)((object)value as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        else
        {
            dictionary = (object)value as PdfDictionary;
        }
        if (dictionary == null)
        {
            return entries;
        }
        foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.GetDictionary())
        {
            if ((object)entry.Value is IndirectReference)
            {
                entries.Add(entry.Key.GetValue(), (object)((object)entry.Value as IndirectReference).GetInnerObject());
            }
            else
            {
                entries.Add(entry.Key.GetValue(), (object)entry.Value);
            }
        }
        return entries;
    }

    /// <summary>
    /// Same copy as GetResourceEntries, taken straight from a dictionary. A null dictionary gives
    /// an empty map, which ApplyExtGState reads as a reason to fall back to the page resources.
    /// </summary>
    private Dictionary<string, object> ToEntries(PdfDictionary dictionary)
    {
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return entries;
        }
        foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.GetDictionary())
        {
            if ((object)entry.Value is IndirectReference)
            {
                entries.Add(entry.Key.GetValue(), (object)((object)entry.Value as IndirectReference).GetInnerObject());
            }
            else
            {
                entries.Add(entry.Key.GetValue(), (object)entry.Value);
            }
        }
        return entries;
    }
}
