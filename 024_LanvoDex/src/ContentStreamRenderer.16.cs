/*
 * Interprets a parsed list of content-stream operators and drives a RenderContext with them, so
 * that paths, text, colours, patterns, shadings, external objects and graphics-state parameters
 * reach the drawing layer. RenderContents switches the thread to the invariant culture and renders
 * a first pass of annotations. It then sends every ContentOperator through ExecuteOperator, whose
 * name lookup picks a small handler, and ends with a second annotation pass. Type3 glyph
 * procedures, field text and appearance streams are drawn by nested ContentStreamRenderer
 * instances that share the same RenderContext, so graphics state set by one carries into the
 * others. The text handlers share fontSize, textMatrix, type3Matrix and textStateChanged, which
 * later operators read, so the order of operators matters.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using System.Threading;
using LanvoDex.Actions;
using ColorSpaces = LanvoDex.General.Render.ColorSpace;
using Fonts = LanvoDex.General.Render.Font;
using ViewLayer = LanvoDex.General.Render.ViewLayer;
using Entities = LanvoDex.General.Render.ViewLayer.Entities;
using IndependentLayer = LanvoDex.General.Render.ViewLayer.IndependentLayer;

#endregion

/// <summary>
/// Executes the operators of a page content stream against a render context.
/// </summary>
internal class ContentStreamRenderer : IRenderTarget, IDisposable
{
    #region fields

    private LanvoDex.General.Render.ImageQualityMode imageQuality;
    /// <summary>
    /// Last point recorded by this class, not the path's real current point. AppendRectangle sets
    /// it to the rectangle's origin, and ApplyTextMatrix and two of the clip/paint cases reset it
    /// to PointF.Empty.
    /// </summary>
    private PointF currentPoint;
    private RenderContext context;
    /// <summary>
    /// Set to true by ApplyTextMatrix and passed as applyScale to ApplyFontMetrics; within this
    /// class it is only ever set to true.
    /// </summary>
    internal bool matrixChanged;
    private ContentElementList contentElements;
    /// <summary>
    /// Font resource name from the last font operator, with the PdfNamedAction.b marker removed.
    /// </summary>
    private string fontName;
    /// <summary>
    /// Size operand of the last font operator; zero is replaced by 0.001. A negative value,
    /// together with a text matrix whose first and fourth elements are negative, makes
    /// SetTextMatrix and MoveTextPosition flip signs.
    /// </summary>
    private float fontSize;
    /// <summary>
    /// Replaced by a new identity Matrix on every text-matrix operator. It only holds other values
    /// in the negative-size flip case of SetTextMatrix. MoveTextPosition tests its elements, and
    /// ShowText builds type3Matrix from it.
    /// </summary>
    private Matrix textMatrix;
    /// <summary>
    /// True after text positioning or state operators and false after a text-showing, end-path or
    /// clip case. ShowText repositions from type3Matrix only while it is false.
    /// </summary>
    private bool textStateChanged;
    /// <summary>
    /// Matrix recorded after a Type3 text run so that a following run, with no positioning in
    /// between, continues from it. Cases 4 and 5 clear it.
    /// </summary>
    private Matrix type3Matrix;
    private bool strokeAdjust;
    private ResourceMap resources;
    private ResourceMap parentResources;
    /// <summary>
    /// When true, case 30 keeps the Type3FontGraphics returned by ContentStreamHelper.wpa instead
    /// of discarding the result.
    /// </summary>
    private bool suppressed;
    private Fonts.Type3FontGraphics type3Graphics;
    /// <summary>
    /// Passed to XObjects drawn while no clip is active. It also scales the alpha computed by
    /// ApplyExtGStateEntry by constantAlpha.
    /// </summary>
    private bool layerHidden;
    private bool clipActive;
    /// <summary>
    /// Reset to null by ApplyExtGState when the requested state name is found.
    /// </summary>
    internal PdfDictionary currentPageResources;
    /// <summary>
    /// When true, the matrix-concatenation case is skipped; the flag is also handed to every
    /// ContentStreamHelper this class drives.
    /// </summary>
    private bool strokeOnly;
    /// <summary>
    /// Last brush built by SetPattern or CreateTilingBrush. SetPattern only ever assigns a new
    /// brush, so SetColor's null test sees any earlier brush too.
    /// </summary>
    private Brush patternBrush;
    /// <summary>
    /// Pattern step values read in CreateTilingBrush; when both exceed 5000 the tile brush is
    /// clamped instead of repeated.
    /// </summary>
    private float tileStepX;
    private float tileStepY;
    /// <summary>
    /// Characters stripped from every operator name in ExecuteOperator before the lookup.
    /// </summary>
    private char[] delimiters;
    /// <summary>
    /// Stored only through the CharacterSpacing property; the spacing operator here sends its value
    /// to DeviceContext instead.
    /// </summary>
    private float characterSpacing;
    /// <summary>
    /// Starts at 100 in the first constructor but keeps the default 0 in the other two.
    /// </summary>
    private float textScale;
    private float textLeading;
    internal PdfPage page;
    /// <summary>
    /// Lazy caches filled by ExtGStates and FontResources from the page resources and kept for the
    /// renderer's lifetime.
    /// </summary>
    private Dictionary<string, object> extGStates;
    private Dictionary<string, object> fontResources;
    /// <summary>
    /// Holds the colour behind PathColor; ApplyRgbColor updates it for stroke colours. Only the
    /// first constructor creates it.
    /// </summary>
    private ColorState pathState;
    /// <summary>
    /// Set by the text-rendering-mode case to whether the mode equals 3. While true, case 7 does
    /// nothing and ShowText and ApplyFontMetrics skip their Type3 branches.
    /// </summary>
    internal bool isNested;
    /// <summary>
    /// Set when the text rendering mode equals 7. While true, the next inline-image or XObject case
    /// draws nothing and clears the flag.
    /// </summary>
    private bool markedContentHidden;
    /// <summary>
    /// When true and parentResources is set, PaintShading looks shadings up in the parent resources
    /// rather than the page.
    /// </summary>
    private bool shadingClip;
    private bool formRendering;
    private ContentStreamRenderer parentRenderer;
    /// <summary>
    /// Overwritten by RenderContents on every run.
    /// </summary>
    private bool formMode;
    private bool renderingEnabled;
    /// <summary>
    /// Guards ReleaseResources so that its work runs only once.
    /// </summary>
    private bool disposed;
    private float strokeAlpha = 1f;
    /// <summary>
    /// Reset to an empty string by ApplyExtGState when the requested state is found.
    /// </summary>
    internal string pendingText = "";
    /// <summary>
    /// Scale, out of 255, applied to the fill alpha while layerHidden is true. For example, 255
    /// leaves the alpha unchanged and 128 roughly halves it.
    /// </summary>
    private int constantAlpha = 255;
    /// <summary>
    /// Last alpha byte computed for the fill colour by ApplyExtGStateEntry; it starts fully opaque
    /// at 255.
    /// </summary>
    private int alphaValue = 255;

    #endregion

    #region properties

    internal bool IsRenderingEnabled
    {
        get { return renderingEnabled; }
        set { renderingEnabled = value; }
    }

    internal LanvoDex.General.Render.ImageQualityMode ImageQuality
    {
        get { return imageQuality; }
        set { imageQuality = value; }
    }

    public bool IsFormMode
    {
        get { return formMode; }
        set { formMode = value; }
    }

    internal bool IsLayerHidden
    {
        get { return layerHidden; }
        set { layerHidden = value; }
    }

    internal bool IsClipActive
    {
        get { return clipActive; }
        set { clipActive = value; }
    }

    internal int ConstantAlpha
    {
        get { return constantAlpha; }
        set { constantAlpha = value; }
    }

    /// <summary>
    /// Read-only view of the last fill alpha set by the graphics-state alpha case.
    /// </summary>
    internal int AlphaValue
    {
        get { return alphaValue; }
    }

    internal bool IsSuppressed
    {
        get { return suppressed; }
        set { suppressed = value; }
    }

    internal Fonts.Type3FontGraphics Type3Graphics
    {
        get { return type3Graphics; }
        set { type3Graphics = value; }
    }

    public ResourceMap ParentResources
    {
        get { return parentResources; }
    }

    public ResourceMap Resources
    {
        get { return resources; }
    }

    internal bool IsStrokeOnly
    {
        get { return strokeOnly; }
        set { strokeOnly = value; }
    }

    public PointF CurrentPoint
    {
        get { return currentPoint; }
        set { currentPoint = value; }
    }

    /// <summary>
    /// Builds a new System.Drawing Matrix from the six values of the text-state object on every
    /// read. The caller owns the result, and it is not linked to textMatrix.
    /// </summary>
    public Matrix CurrentTextMatrix
    {
        get
        {
            return new Matrix(
                DeviceContext.TextState.__n59e19706d51d39f66711c265().__n624b60c58c9d8bfb6ff1886c(),
                DeviceContext.TextState.__n59e19706d51d39f66711c265().__neb1e33e8a81b697b75855af6(),
                DeviceContext.TextState.__n59e19706d51d39f66711c265().__ne29c9c180c6279b0b02abd6a(),
                DeviceContext.TextState.__n59e19706d51d39f66711c265().__nc6f3ac57944a531490cd3990(),
                DeviceContext.TextState.__n59e19706d51d39f66711c265().__n86e50149658661312a9e0b35(),
                DeviceContext.TextState.__n59e19706d51d39f66711c265().__n9f14025af0065b30e47e23eb());
        }
    }

    /// <summary>
    /// Reads and writes the same text-state value that MoveTextPosition sets to the absolute font
    /// size and that ApplyFontMetrics passes on as the size.
    /// </summary>
    public float LineWidth
    {
        get { return (float)DeviceContext.TextState.__n785f3ec7eb32f30b90cd0fcf(); }
        set { DeviceContext.TextState.__n785f3ec7eb32f30b90cd0fcf((double)value); }
    }

    internal float StrokeAlpha
    {
        get { return strokeAlpha; }
        set { strokeAlpha = value; }
    }

    internal bool IsStrokeAdjust
    {
        get { return strokeAdjust; }
        set { strokeAdjust = value; }
    }

    /// <summary>
    /// Falls back to opaque black when no colour has been stored yet. The setter does nothing when
    /// pathState is null, which is the case under the second and third constructors.
    /// </summary>
    internal Color PathColor
    {
        get
        {
            Color color = pathState.pnf();
            if (color.IsEmpty)
            {
                pathState.png(Color.FromArgb(255, 0, 0, 0));
            }
            return pathState.pnf();
        }
        set
        {
            if (pathState != null)
            {
                pathState.png(value);
            }
        }
    }

    internal ColorState PathState
    {
        get { return pathState; }
    }

    public RenderContext DeviceContext
    {
        get { return context; }
    }

    /// <summary>
    /// Reads and writes the render context's colour state, wrapping a new value in a ColorHolder.
    /// </summary>
    public Color StrokeColor
    {
        get { return (Color)DeviceContext.ColorState.__n98a3ab7c340e8a033e7b37b6().__n7688b6ef52555962d008fff8(); }
        set { DeviceContext.ColorState.__nf5ca38f748a1d6eaf726b8a4((ColorValue)new ColorHolder(value)); }
    }

    internal float CharacterSpacing
    {
        get { return characterSpacing; }
        set { characterSpacing = value; }
    }

    public float TextScale
    {
        get { return textScale; }
        set { textScale = value; }
    }

    internal float TextLeading
    {
        get { return textLeading; }
        set { textLeading = value; }
    }

    /// <summary>
    /// Lazily copies one resource category from the page resources into a name-to-object map, with
    /// references resolved by GetResourceDictionary.
    /// </summary>
    internal Dictionary<string, object> ExtGStates
    {
        get
        {
            if (extGStates == null)
            {
                extGStates = GetResourceDictionary((PdfDictionary)page.ybp().GetResources(), PdfNamedAction.b("", 4));
            }
            return extGStates;
        }
    }

    /// <summary>
    /// Same lazy scheme as ExtGStates, for a different resource category of the page.
    /// </summary>
    internal Dictionary<string, object> FontResources
    {
        get
        {
            if (fontResources == null)
            {
                fontResources = GetResourceDictionary((PdfDictionary)page.ybp().GetResources(), PdfNamedAction.b("", 13));
            }
            return fontResources;
        }
    }

    internal bool IsMarkedContentHidden
    {
        get { return markedContentHidden; }
    }

    internal PdfPage Page
    {
        get { return page; }
    }

    internal bool IsShadingClip
    {
        get { return shadingClip; }
        set { shadingClip = value; }
    }

    internal bool IsFormRendering
    {
        get { return formRendering; }
        set { formRendering = value; }
    }

    internal ContentStreamRenderer ParentRenderer
    {
        get { return parentRenderer; }
        set { parentRenderer = value; }
    }

    /// <summary>
    /// Returns null when the page, its ybp() object or that object's Document is missing, so
    /// callers must allow a null cache.
    /// </summary>
    internal DocumentFontCacheHolder DocumentFontCache
    {
        get
        {
            if (page == null || page.ybp() == null || page.ybp().Document == null)
            {
                return null;
            }
            return page.ybp().Document.DocumentFontCache;
        }
    }

    #endregion

    #region constructors

    /// <summary>
    /// Top-level constructor. It creates its own RenderContext for the page, with default
    /// RenderOptions and the annotation flag, and sets the default text scale and a fresh path
    /// colour state.
    /// </summary>
    public ContentStreamRenderer(ContentElementList elements, ResourceMap resourceMap, PdfPage pdfPage, bool isAnnotation)
    {
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        characterSpacing = 0f;
        textScale = 100f;
        pathState = new ColorState();
        contentElements = elements;
        resources = resourceMap;
        currentPoint = PointF.Empty;
        page = pdfPage;
        context = new RenderContext(pdfPage, new RenderOptions(), isAnnotation);
        context.aiyc(true);
    }

    /// <summary>
    /// Nested constructor used for glyphs, field text and appearance streams. It shares the
    /// caller's RenderContext, so everything it draws lands in the same output, and it takes a
    /// separate parent resource map. pathState is not created here, and textScale stays 0.
    /// </summary>
    public ContentStreamRenderer(ContentElementList elements, ResourceMap resourceMap, RenderContext renderContext, PdfPage pdfPage, bool isAnnotation, ResourceMap parentResourceMap)
    {
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        characterSpacing = 0f;
        contentElements = elements;
        resources = resourceMap;
        parentResources = parentResourceMap;
        currentPoint = PointF.Empty;
        page = pdfPage;
        context = renderContext;
        context.aiyc(true);
    }

    /// <summary>
    /// Sets only the elements, resources and page. context, pathState and delimiters stay null, so
    /// members that use DeviceContext or ExecuteOperator need one of the other constructors.
    /// </summary>
    public ContentStreamRenderer(ContentElementList elements, ResourceMap resourceMap, PdfPage pdfPage)
    {
        contentElements = elements;
        resources = resourceMap;
        page = pdfPage;
    }

    #endregion

    #region path operators

    /// <summary>
    /// Sends six operands to the layer's current DrawTarget, and throws InvalidOperationException
    /// when the layer has none. float.Parse uses the thread culture, which RenderContents sets to
    /// invariant, so '.' is the decimal separator. A missing operand throws
    /// IndexOutOfRangeException and a malformed one FormatException; neither is caught here.
    /// </summary>
    private void AppendCurve(string[] operands)
    {
        DrawTarget target = DeviceContext.Layer.__n73475cb40a568e8da8a045ce();
        if (target == null)
        {
            throw new InvalidOperationException();
        }
        target.__n7902699be42c8a8e46fbbb45(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]), float.Parse(operands[4]), float.Parse(operands[5]));
    }

    /// <summary>
    /// Same DrawTarget method as AppendCurve, but the four-argument overload, so only the first
    /// four operands are read.
    /// </summary>
    private void AppendShortCurve(string[] operands)
    {
        DrawTarget target = DeviceContext.Layer.__n73475cb40a568e8da8a045ce();
        if (target == null)
        {
            throw new InvalidOperationException();
        }
        target.__n7902699be42c8a8e46fbbb45(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }

    /// <summary>
    /// Sends the first four operands to the DrawTarget's __n2c624232cdd221771294dfbb overload;
    /// extra operands are ignored.
    /// </summary>
    private void AppendFourValueSegment(string[] operands)
    {
        DrawTarget target = DeviceContext.Layer.__n73475cb40a568e8da8a045ce();
        if (target == null)
        {
            throw new InvalidOperationException();
        }
        target.__n2c624232cdd221771294dfbb(float.Parse(operands[0]), float.Parse(operands[1]), float.Parse(operands[2]), float.Parse(operands[3]));
    }

    /// <summary>
    /// Sends the first two operands to the two-argument overload of the same DrawTarget method
    /// AppendFourValueSegment uses.
    /// </summary>
    private void AppendPoint(string[] operands)
    {
        DrawTarget target = DeviceContext.Layer.__n73475cb40a568e8da8a045ce();
        if (target == null)
        {
            throw new InvalidOperationException();
        }
        target.__n2c624232cdd221771294dfbb(float.Parse(operands[0]), float.Parse(operands[1]));
    }

    private void LineTo(string[] operands)
    {
        // Converts every operand, however many there are, and hands the whole array to
        // DeviceContext.LineTo.
        float[] values = Array.ConvertAll<string, float>(operands, new Converter<string, float>(float.Parse));
        DeviceContext.LineTo(values);
    }

    /// <summary>
    /// Operands are x, y, width and height. After the rectangle is handed to the context,
    /// CurrentPoint is set to its origin: for example, "10 20 100 50" leaves CurrentPoint at (10,
    /// 20).
    /// </summary>
    private void AppendRectangle(string[] operands)
    {
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = float.Parse(operands[3]);
        DeviceContext.aiyc(x, y, width, height);
        CurrentPoint = new PointF(x, y);
    }

    private void EndPath()
    {
        DeviceContext.EndPath();
    }

    private void ClipPath()
    {
        DeviceContext.ClipPath();
    }

    #endregion

    #region line style operators

    /// <summary>
    /// Only the first operand, the bracketed array text, is parsed; a null or empty operand list
    /// leaves the dash pattern unchanged.
    /// </summary>
    private void SetDash(string[] operands)
    {
        if (operands != null && operands.Length > 0)
        {
            DeviceContext.SetDashPattern(ParseDashArray(operands[0]));
        }
    }

    /// <summary>
    /// Takes a textual array such as "[3 2]": it strips the brackets, splits on spaces, and keeps
    /// only numbers greater than zero. "[3 2]" gives {3, 2}, "[3]" is doubled to {3, 3}, and "[]"
    /// or "[0]" gives an empty array. Tokens that fail to parse are silently dropped.
    /// </summary>
    private float[] ParseDashArray(string value)
    {
        float[] pattern = new float[0];
        string trimmed = value.TrimStart(new char[] { '[' });
        value = trimmed.TrimEnd(new char[] { ']' });
        value = value.Replace(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
        string[] parts = value.Split(new char[] { ' ' });
        List<float> lengths = new List<float>();
        if (parts.Length <= 0)
        {
            return pattern;
        }
        foreach (string part in parts)
        {
            if (part == "")
            {
                continue;
            }
            try
            {
                float length = float.Parse(part);
                if (length > 0f)
                {
                    lengths.Add(length);
                }
            }
            catch (Exception)
            {
            }
        }
        // A single length is repeated so the pattern has an on and an off segment of equal length.
        if (lengths.Count == 1)
        {
            lengths.Add(lengths[0]);
        }
        pattern = new float[lengths.Count];
        for (int index = 0; index < lengths.Count; index++)
        {
            pattern[index] = lengths[index];
        }
        return pattern;
    }

    private void SetLineWidth(string[] operands)
    {
        float width = float.Parse(operands[0]);
        DeviceContext.SetLineWidth(width);
    }

    /// <summary>
    /// Passes one number to DeviceContext.MoveTo; this is the handler for the single-operand case
    /// 41, not a path move.
    /// </summary>
    private void MoveTo(string[] operands)
    {
        float value = float.Parse(operands[0]);
        DeviceContext.MoveTo(value);
    }

    private void SetLineCap(string[] operands)
    {
        int value = int.Parse(operands[0]);
        DeviceContext.SetLineCap(value);
    }

    /// <summary>
    /// Same body as SetLineCap: both pass the integer to DeviceContext.SetLineCap.
    /// </summary>
    private void SetLineCapValue(string[] operands)
    {
        int value = int.Parse(operands[0]);
        DeviceContext.SetLineCap(value);
    }

    private void SetMiterLimit(string[] operands)
    {
        float value = float.Parse(operands[0]);
        DeviceContext.SetMiterLimit(value);
    }

    private void SetFlatness(string[] operands)
    {
        float value = float.Parse(operands[0]);
        DeviceContext.aiyt(value);
    }

    private void ApplyRenderingIntent(string[] operands)
    {
        DeviceContext.SetRenderingIntentByName(operands[0]);
    }

    #endregion

    #region text operators

    /// <summary>
    /// rotate selects DeviceContext.RotateText (case 11) instead of MoveToPoint (case 12), and both
    /// receive the same two offsets.
    /// </summary>
    private void MoveTextPosition(string[] operands, bool rotate)
    {
        float x = float.Parse(operands[0]);
        float y = float.Parse(operands[1]);
        // With a negative font size and a text matrix mirrored on both axes, the offsets are
        // negated and the text-state size is set to its absolute value. For example, size -12 and
        // offsets (5, -3) become offsets (-5, 3) with size 12.
        if (fontSize < 0f && textMatrix != null && textMatrix.Elements[0] < 0f && textMatrix.Elements[3] < 0f)
        {
            x = -x;
            y = -y;
            DeviceContext.TextState.__n785f3ec7eb32f30b90cd0fcf((double)Math.Abs(fontSize));
        }
        if (rotate)
        {
            DeviceContext.RotateText(new float[] { x, y });
            return;
        }
        DeviceContext.MoveToPoint(new float[] { x, y });
    }

    private void ShowTextLine()
    {
        DeviceContext.ShowTextLine();
    }

    private void SetCharacterSpacing(string[] operands)
    {
        float value = float.Parse(operands[0]);
        DeviceContext.SetCharacterSpacing((double)value);
    }

    private void SetWordSpacing(string[] operands)
    {
        float value = float.Parse(operands[0]);
        DeviceContext.SetWordSpacing((double)value);
    }

    private void SetTextRenderingMode(string[] operands)
    {
        int mode = int.Parse(operands[0]);
        DeviceContext.SetTextRenderingMode(mode);
    }

    private void SetTextOffsetValue(string[] operands)
    {
        float value = float.Parse(operands[0]);
        DeviceContext.aiyx(value);
    }

    private void SetTextStateValue(string[] operands)
    {
        float value = float.Parse(operands[0]);
        DeviceContext.aiyh(value);
    }

    private void BeginText()
    {
        DeviceContext.BeginText();
    }

    private void EndText()
    {
        DeviceContext.EndText();
    }

    /// <summary>
    /// Any parse failure is swallowed, so a malformed operator leaves textMatrix as a fresh
    /// identity matrix and the context's transform unchanged.
    /// </summary>
    private void SetTextMatrix(string[] operands)
    {
        try
        {
            textMatrix = new Matrix();
            float a = float.Parse(operands[0]);
            float b = float.Parse(operands[1]);
            float c = float.Parse(operands[2]);
            float d = float.Parse(operands[3]);
            // Flip case: textMatrix keeps the mirrored a, b, c and d with zero translation, while
            // the context receives positive a and d. For example, a=-1, d=-1 becomes a=1, d=1 on
            // the context.
            if (fontSize < 0f && a < 0f && d < 0f)
            {
                textMatrix = new Matrix(a, b, c, d, 0f, 0f);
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
    /// After setting the context transform, it clears CurrentPoint and raises matrixChanged, which
    /// later text metrics read.
    /// </summary>
    private void ApplyTextMatrix(Matrix matrix)
    {
        DeviceContext.SetTransform(matrix.Elements);
        CurrentPoint = PointF.Empty;
        matrixChanged = true;
    }

    /// <summary>
    /// The last operand is the size and the one before it is the name, so any extra leading
    /// operands are ignored. A size of 0 becomes 0.001.
    /// </summary>
    private void SetFont(string[] operands)
    {
        fontSize = float.Parse(operands[operands.Length - 1]);
        if (fontSize == 0f)
        {
            fontSize = 0.001f;
        }
        fontName = operands[operands.Length - 2].Replace(PdfNamedAction.b("", 1), "");
        DeviceContext.aiyc(FindFont(fontName), fontSize);
    }

    /// <summary>
    /// The name with the PdfNamedAction.b(14) suffix takes priority over the plain name. Null is
    /// returned when neither key exists or when the entry is not a FontResource.
    /// </summary>
    private FontResource FindFont(string name)
    {
        if (!resources.akks(name) && !resources.akks(name + PdfNamedAction.b("", 14)))
        {
            return null;
        }
        FontResource font;
        if (resources.akks(name + PdfNamedAction.b("", 14)))
        {
            font = resources.akkt(name + PdfNamedAction.b("", 14)) as FontResource;
        }
        else
        {
            font = resources.akkt(name) as FontResource;
        }
        if (font == null)
        {
            return null;
        }
        font.sty(0f);
        return font;
    }

    /// <summary>
    /// Joins all operands into one string and works only with the FontResource currently set on the
    /// text state; with no font, nothing is drawn. The glyph and metrics callbacks are attached on
    /// every call, so the font calls back into this renderer while showing the text.
    /// </summary>
    private void ShowText(string[] operands, string operatorName)
    {
        string text = string.Join("", operands);
        FontResource font = DeviceContext.TextState.__n624b60c58c9d8bfb6ff1886c() as FontResource;
        if (font == null)
        {
            return;
        }
        // Text is passed through font.suk only when font.suv() is false.
        if (!font.suv())
        {
            text = font.suk(text);
        }
        font.sty(0f);
        font.ssq = new FontResource.FontGlyphCallback(RenderType3Glyph);
        font.ssr = new FontMetricsCallback(ApplyFontMetrics);
        string shownText;
        // Non-Type3 fonts, and any text shown while isNested is true, take the direct path: show
        // the text, then apply metrics.
        if (!(font.stc is Fonts.Type3Font) || isNested)
        {
            shownText = font.sud((IRenderTarget)this, operatorName, text);
            ApplyFontMetrics(operatorName, font, shownText, matrixChanged);
            return;
        }
        // A Type3 run that directly follows another, with no positioning in between, starts from
        // the matrix saved by the previous run. An encoding is built from that matrix and set on
        // the layer's text object.
        if (!textStateChanged && type3Matrix != null)
        {
            FontEncoding encoding = FontFactory.aixw(type3Matrix.Elements[0], type3Matrix.Elements[1], type3Matrix.Elements[2], type3Matrix.Elements[3], type3Matrix.OffsetX, type3Matrix.OffsetY, ViewLayer.LayerType.PS);
            DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__n2c624232cdd221771294dfbb(encoding);
        }
        Fonts.Type3Font type3Font = font.stc as Fonts.Type3Font;
        try
        {
            // cyg and cyh bracket the Type3 run; the finally block makes sure cyh runs even if
            // showing the text throws.
            type3Font.cyg();
            shownText = font.sud((IRenderTarget)this, operatorName, text);
            ApplyFontMetrics(operatorName, font, shownText, matrixChanged);
            if (textMatrix != null && type3Font != null && type3Font.cxv != null)
            {
                float[] elements = textMatrix.Elements;
                // The saved matrix keeps a, b, c and d and moves x forward by a times the font's
                // cxv x offset times the current size. For example, a=1, offset 0.5 and size 12
                // move x forward by 6, while y stays unchanged.
                type3Matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], textMatrix.OffsetX + elements[0] * type3Font.cxv.OffsetX * LineWidth, textMatrix.OffsetY);
            }
        }
        finally
        {
            type3Font.cyh();
        }
    }

    /// <summary>
    /// Glyph callback for Type3 fonts. Clipping and invisible rendering modes return at once;
    /// otherwise the layer's text matrix is applied, and when the font has a matrix, it is scaled
    /// by the current size. The glyph's content stream is then run through a nested renderer with a
    /// fresh empty ResourceMap on the same context. It always returns null and leaves width
    /// unchanged.
    /// </summary>
    public Fonts.Type3FontGraphics RenderType3Glyph(PdfObject glyphStream, PdfDictionary fontDictionary, Matrix fontMatrix, Fonts.Type3FontGraphics graphics, ref float width)
    {
        if (DeviceContext.Layer.__nd59eced1ded07f84c145592f().__nb7a56873cd771f2c446d369b() == Entities.TextRenderingMode.AddPathToClipping)
        {
            return null;
        }
        if (DeviceContext.Layer.__nd59eced1ded07f84c145592f().__nb7a56873cd771f2c446d369b() == Entities.TextRenderingMode.Invisible)
        {
            return null;
        }
        try
        {
            DeviceContext.Layer.__n811786ad1ae74adfdd20dd03();
            DeviceContext.Layer.__nf5ca38f748a1d6eaf726b8a4(
                DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__n624b60c58c9d8bfb6ff1886c(),
                DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__neb1e33e8a81b697b75855af6(),
                DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__ne29c9c180c6279b0b02abd6a(),
                DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__nc6f3ac57944a531490cd3990(),
                DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__n86e50149658661312a9e0b35(),
                DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__n9f14025af0065b30e47e23eb());
            // The font matrix is used only when the font dictionary's PdfNamedAction.b(0) entry is
            // an array. Its first five elements are multiplied by the size, and the last element
            // is set to zero.
            if (fontMatrix != null && fontDictionary.GetEntry(PdfNamedAction.b("", 0)) is PdfArray)
            {
                float[] elements = fontMatrix.Elements;
                DeviceContext.Layer.__nf5ca38f748a1d6eaf726b8a4(
                    elements[0] * (float)DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n785f3ec7eb32f30b90cd0fcf(),
                    elements[1] * (float)DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n785f3ec7eb32f30b90cd0fcf(),
                    elements[2] * (float)DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n785f3ec7eb32f30b90cd0fcf(),
                    elements[3] * (float)DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n785f3ec7eb32f30b90cd0fcf(),
                    elements[4] * (float)DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n785f3ec7eb32f30b90cd0fcf(),
                    0f);
            }
            ResourceMap glyphResources = new ResourceMap();
            PdfStream stream = glyphStream as PdfStream;
            // The stream is prepared with skf() and its bytes are copied before being parsed into
            // content elements for the nested renderer.
            stream.skf();
            ContentByteSource source = new ContentByteSource(stream.sjz().ToArray());
            ContentStreamRenderer renderer = new ContentStreamRenderer(source.aohr(), glyphResources, DeviceContext, Page, false, glyphResources);
            renderer.Execute();
        }
        finally
        {
            // Runs even when glyph drawing throws, so text mode is open again for the operators
            // that follow the glyph.
            DeviceContext.BeginText();
        }
        return null;
    }

    /// <summary>
    /// Type3 text (outside isNested) is only passed to font.sus; other text is measured, a missing
    /// render font is resolved, and an IGlyphMetrics object is handed to the layer. The ascent or
    /// descent values are then derived and set on the layer's text object.
    /// </summary>
    private void ApplyFontMetrics(string operatorName, FontResource font, string text, bool applyScale)
    {
        if (font.stc is Fonts.Type3Font && !isNested)
        {
            font.sus(text);
            return;
        }
        if (!DeviceContext.IsVisible)
        {
            return;
        }
        // The visibility test above has already returned for invisible output, so glyphText always
        // comes from the font conversion here.
        string glyphText = DeviceContext.IsVisible ? font.sud(font.stz(text), string.Empty, true) : text;
        double width;
        double height;
        FontWidthTable[] widths;
        bool hasMetrics;
        font.sud(this, font.stz(text), DeviceContext.TextState.__n785f3ec7eb32f30b90cd0fcf(), out width, out height, out widths, out hasMetrics);
        // If either font slot is missing, a render font is found: for fonts where suv() is false,
        // through suo(suw()). Otherwise the TrueType face is used when there is one, falling back
        // to suo(suw()) and then to the fixed PdfNamedAction.b(10) name.
        if (font.stg == null || font.sth == null)
        {
            if (!font.suv())
            {
                font.suo(font.suw());
            }
            else
            {
                IFontFace renderFont = font.stc.GetRenderTTFont();
                if (renderFont != null)
                {
                    font.sud(DocumentFontCache);
                }
                else
                {
                    IFontFace face = font.suo(font.suw());
                    if (face == null)
                    {
                        font.suo(PdfNamedAction.b("", 10));
                    }
                }
            }
        }
        double size = DeviceContext.TextState.__n785f3ec7eb32f30b90cd0fcf();
        font.sud(font.stz(glyphText), text, DocumentFontCache);
        // Scale is taken from the font only when the text matrix has changed; otherwise 0 is
        // passed.
        float scale = applyScale ? font.stz() : 0f;
        IGlyphMetrics metrics = FontFactory.aixw(DeviceContext.Layer, glyphText, widths, (IFontFace)font.sth, width, size, (double)scale, hasMetrics, DocumentFontCache, isNested);
        DeviceContext.Layer.__nf5ca38f748a1d6eaf726b8a4(metrics);
        float ascent = 0f;
        float descent = 0f;
        // Without metrics, only descent is set, from the difference of two values of the inverse
        // metrics; ascent stays 0.
        if (!hasMetrics)
        {
            descent = (float)metrics.Inverse.__n670671cd97404156226e5079() - (float)metrics.Inverse.__ne29c9c180c6279b0b02abd6a();
        }
        else if (metrics.Inverse.__n5f9c4ab08cac7457e9111a30() != 0d)
        {
            ascent = (float)(metrics.Inverse.__n5f9c4ab08cac7457e9111a30() - metrics.Inverse.__ne29c9c180c6279b0b02abd6a());
        }
        else
        {
            // Otherwise ascent is estimated from glyph widths. A Type0 font is measured through
            // its first descendant, and only outline fonts add widths. For example, widths summing
            // to 1000 with a baseline of 100 give 1000 × 0.68 − 100 = 580.
            Fonts.PDFFontViewer viewer = font.stc;
            if (viewer is Fonts.Type0Font)
            {
                viewer = (viewer as Fonts.Type0Font).GetDescendantFont(0);
            }
            float totalWidth = 0f;
            if (viewer is Fonts.OutlineFont)
            {
                foreach (char character in glyphText)
                {
                    totalWidth += (viewer as Fonts.OutlineFont).GetWidth(character, character.ToString());
                }
            }
            ascent = (float)(totalWidth * 0.68 - metrics.Inverse.__ne29c9c180c6279b0b02abd6a());
        }
        DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n59e19706d51d39f66711c265().__n4a44dc15364204a80fe80e90(ascent, descent);
    }

    #endregion

    #region color operators

    /// <summary>
    /// Strips the PdfNamedAction.b(17) marker from the first operand and resolves it against the
    /// page, own and parent resources. Any exception gives null, which SetColor treats as the case
    /// with no colour space.
    /// </summary>
    private ColorSpaces.PDFColorSpace ResolveColorSpace(string[] operands)
    {
        string name = operands[0];
        name = name.Replace(PdfNamedAction.b("", 17), string.Empty);
        ColorSpaces.PDFColorSpace colorSpace = null;
        try
        {
            colorSpace = ColorSpaces.PDFColorSpace.gcw((PdfObject)new PdfName(name), (PdfDictionary)page.ybp().GetResources(), resources, parentResources);
        }
        catch (Exception)
        {
        }
        return colorSpace;
    }

    /// <summary>
    /// The array is read in reverse: index 2 is red and index 0 is blue. Each component is scaled
    /// to 0–255 and truncated, so 0.5 becomes 127. A stroke colour also updates PathColor; a fill
    /// colour does not.
    /// </summary>
    private void ApplyRgbColor(bool stroke, float[] rgb)
    {
        float red = rgb[2] * 255f;
        float green = rgb[1] * 255f;
        float blue = rgb[0] * 255f;
        if (stroke)
        {
            DeviceContext.SetStrokeColor(Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue));
            PathColor = Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue);
            return;
        }
        DeviceContext.SetFillColor(Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue));
    }

    /// <summary>
    /// Resolves the current stroke or fill colour space, turns the operands into a reversed rgb
    /// array, and applies it through ApplyRgbColor unless a pattern operand has already done so.
    /// </summary>
    private void SetColor(string[] operands, bool stroke)
    {
        bool patternApplied = false;
        ColorSpaces.PDFColorSpace colorSpace = stroke ? DeviceContext.StrokeColorSpace : DeviceContext.FillColorSpace;
        // In an RGB space, operand counts other than 3 or 4 are ignored and leave the colour
        // unchanged.
        if (operands.Length != 3 && operands.Length != 4 && colorSpace != null && colorSpace.gcv == ColorSpaces.ColorSpaceType.RGB)
        {
            return;
        }
        float[] rgb = new float[3];
        // With no colour space, the joined operands are either a pattern name, checked by their
        // first character, or a number used as gray.
        if (colorSpace == null)
        {
            string joined = string.Join("", operands);
            if (joined.Substring(0, 1) == PdfNamedAction.b("", 8))
            {
                SetPattern(joined.TrimStart(new char[] { '/' }));
                if (patternBrush == null)
                {
                    // A pattern that leaves patternBrush null gets white as its colour.
                    rgb = new float[] { 1f, 1f, 1f };
                }
            }
            else
            {
                float[] values = new float[operands.Length];
                for (int index = 0; index < operands.Length; index++)
                {
                    float.TryParse(operands[index], out values[index]);
                }
                // Only the first number is used, as gray: "0.5" gives {0.5, 0.5, 0.5}, which is
                // 127 on every channel.
                rgb = new float[] { values[0], values[0], values[0] };
            }
        }
        else
        {
            // TryParse follows the thread culture, so it is switched to invariant here as well;
            // operands that fail to parse count as 0.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            float[] components = new float[operands.Length];
            for (int index = 0; index < operands.Length; index++)
            {
                float.TryParse(operands[index], out components[index]);
            }
            // The colour space's ToRGB is used for non-RGB spaces, single values or two-component
            // spaces. Otherwise the three RGB components are stored reversed, to match
            // ApplyRgbColor.
            if (colorSpace.ColorSpace != ColorSpaces.ColorSpaceType.RGB || components.Length == 1 || colorSpace.NumComponents == 2)
            {
                rgb = colorSpace.ToRGB(components);
            }
            else
            {
                rgb[2] = components[0];
                rgb[1] = components[1];
                rgb[0] = components[2];
            }
            // Four operands ending in a name mean components plus a pattern. The colour is applied
            // first, PathColor is copied from the stroke colour, and then the pattern is set, so
            // the final ApplyRgbColor is skipped.
            if (operands.Length == 4 && operands[3][0] == '/')
            {
                ApplyRgbColor(stroke, rgb);
                PathColor = StrokeColor;
                SetPattern(operands[3].TrimStart(new char[] { '/' }));
                patternApplied = true;
            }
            Thread.CurrentThread.CurrentCulture = culture;
        }
        if (!patternApplied)
        {
            ApplyRgbColor(stroke, rgb);
        }
    }

    /// <summary>
    /// Does nothing when there are no resources or the name is missing. It then builds a brush from
    /// one of three sources: a tile dictionary in the pattern's own resources, a shading pattern
    /// when the type number is 2, or a tiling pattern when the type number is 1.
    /// </summary>
    private void SetPattern(string name)
    {
        if (resources == null || !resources.akks(name))
        {
            return;
        }
        ContentStreamHelper pattern = resources.akkt(name) as ContentStreamHelper;
        ResourceMap patternResources = pattern.wpe();
        // Tile-dictionary branch: the pattern is drawn in point units into a 32-bit premultiplied
        // bitmap, and the resulting texture brush is scaled by elements 0 and 3 of the matrix
        // entry.
        if (patternResources.akks(PdfNamedAction.b("", 11)) && patternResources.akkr()[PdfNamedAction.b("", 11)] is PdfDictionary)
        {
            PdfDictionary tile = patternResources.akkr()[PdfNamedAction.b("", 11)] as PdfDictionary;
            Bitmap bitmap = new Bitmap((tile.GetEntry(PdfNamedAction.b("", 11)) as PdfNumber).acam(), (tile.GetEntry(PdfNamedAction.b("", 11)) as PdfNumber).acam(), PixelFormat.Format32bppPArgb);
            using (Graphics graphics = Graphics.FromImage((Image)bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                pattern.wpa(graphics, resources, Page);
            }
            TextureBrush brush = new TextureBrush((Image)bitmap);
            PdfObject matrixEntry = pattern.wpa(PdfNamedAction.b("", 11));
            if (matrixEntry is PdfArray)
            {
                PdfArray matrixValues = matrixEntry as PdfArray;
                brush.ScaleTransform((matrixValues.aluf(0) as PdfNumber).acan(), (matrixValues.aluf(3) as PdfNumber).acan());
            }
            patternBrush = brush;
            return;
        }
        // Pattern dictionaries without the type entry are ignored.
        if (!pattern.wpb().ContainsKey(new PdfName(PdfNamedAction.b("", 11))))
        {
            return;
        }
        PdfDictionary patternDictionary = pattern.wpb();
        PdfNumber patternType = patternDictionary.kcw(new PdfName(PdfNamedAction.b("", 11))) as PdfNumber;
        if (patternType != null && patternType.acam() == 2)
        {
            PdfDictionary shading;
            if (patternDictionary.GetEntry(PdfNamedAction.b("", 11)) is PdfReference)
            {
                shading = (patternDictionary.GetEntry(PdfNamedAction.b("", 11)) as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                shading = patternDictionary.GetEntry(PdfNamedAction.b("", 11)) as PdfDictionary;
            }
            // A shading without a colour-space entry, or whose entry is not a PdfName, produces no
            // brush.
            if (!shading.ContainsName(PdfNamedAction.b("", 11)))
            {
                return;
            }
            PdfName colorSpaceName = shading.GetEntry(PdfNamedAction.b("", 11)) as PdfName;
            if (!PdfName.__n6b86b273ff34fce19d6b804e(colorSpaceName, (PdfName)null))
            {
                return;
            }
            ColorSpaces.PDFColorSpace colorSpace = ResolveColorSpace(new string[] { colorSpaceName.acay() });
            ColorSpaceResolver resolver = new ColorSpaceResolver(shading, colorSpace, false);
            patternBrush = resolver.wmn(patternDictionary.GetEntry(PdfNamedAction.b("", 11)));
            return;
        }
        // Type numbers other than 1 and 2, or a non-numeric type, leave patternBrush as it was.
        if (patternType == null || patternType.acam() != 1)
        {
            return;
        }
        pattern.woy(PdfNamedAction.b("", 11));
        CreateTilingBrush(pattern);
    }

    /// <summary>
    /// Renders one pattern cell into a bitmap sized from the box bounds, then wraps it in a
    /// TextureBrush that is either tiled or clamped and transformed by the pattern matrix. The
    /// brush is stored in patternBrush and also set on the layer.
    /// </summary>
    private void CreateTilingBrush(ContentStreamHelper pattern)
    {
        PdfDictionary patternDictionary = pattern.wpb();
        PdfArray box = patternDictionary.GetEntry(PdfNamedAction.b("", 16)) as PdfArray;
        PdfObject matrixEntry = patternDictionary.GetEntry(PdfNamedAction.b("", 16));
        RectangleF bounds = box.GetBounds();
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;
        // A zero-width or zero-height box is widened to 1 pixel so the Bitmap constructor gets
        // valid sizes.
        if (width == 0)
        {
            width = 1;
        }
        if (height == 0)
        {
            height = 1;
        }
        if (!patternDictionary.ContainsName(PdfNamedAction.b("", 16)))
        {
            return;
        }
        // Width and height are passed through UnitConverter.aisd at 96 DPI. The ratio of pixels to
        // these values is the scale applied below, which maps the point-unit drawing onto the
        // bitmap.
        float scaledWidth = (float)UnitConverter.aisd((double)width, 96d);
        float scaledHeight = (float)UnitConverter.aisd((double)height, 96d);
        Image tileImage = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        Graphics graphics = Graphics.FromImage(tileImage);
        try
        {
            GraphicsState state = graphics.Save();
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            // Clearing to Color.Empty leaves every pixel transparent, so areas the cell does not
            // paint show what lies below.
            graphics.Clear(Color.Empty);
            graphics.ScaleTransform(width / scaledWidth, height / scaledHeight);
            // Moves the origin down by the cell height before the pattern is drawn.
            graphics.TranslateTransform(0f, (float)height);
            pattern.wpa(Page.ybp());
            pattern.woz(IsStrokeOnly);
            // The removal changes the pattern's own dictionary, so anything that reads it later
            // sees it without this entry.
            patternDictionary.RemoveName(PdfNamedAction.b("", 16));
            pattern.woy(graphics, resources, Page);
            graphics.Restore(state);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        tileStepX = TextUtilities.AsPdfNumber(patternDictionary.GetEntry(PdfNamedAction.b("", 16))).acan();
        tileStepY = TextUtilities.AsPdfNumber(patternDictionary.GetEntry(PdfNamedAction.b("", 16))).acan();
        TextureBrush brush = new TextureBrush(tileImage, new RectangleF(0f, 0f, (float)tileImage.Width, (float)tileImage.Height));
        // Step values above 5000 on both axes are treated as a single cell, and Clamp stops it
        // from repeating.
        if (tileStepX > 5000f && tileStepY > 5000f)
        {
            brush.WrapMode = WrapMode.Clamp;
        }
        else
        {
            brush.WrapMode = WrapMode.Tile;
        }
        if (matrixEntry != null && matrixEntry is PdfArray)
        {
            PdfArray values = matrixEntry as PdfArray;
            float m11 = (values.aluf(0) as PdfNumber).acan();
            float m12 = (values.aluf(1) as PdfNumber).acan();
            float m21 = (values.aluf(2) as PdfNumber).acan();
            float m22 = (values.aluf(3) as PdfNumber).acan();
            float dx = (values.aluf(4) as PdfNumber).acan();
            float dy = (values.aluf(5) as PdfNumber).acan();
            Matrix patternMatrix = new Matrix(m11, m12, m21, m22, dx, dy);
            // The pattern matrix is combined with the brush's existing transform through
            // MatrixHelper.nhw rather than replacing it.
            brush.Transform = MatrixHelper.nhw(patternMatrix, brush.Transform);
        }
        patternBrush = brush;
        DeviceContext.Layer.__nf5ca38f748a1d6eaf726b8a4(brush);
    }

    /// <summary>
    /// Resolved fill colour space; a failed lookup passes null through to the context.
    /// </summary>
    internal void SetColorSpaceFromOperands(string[] operands)
    {
        IndependentLayer.IColorSpace colorSpace = ResolveColorSpace(operands);
        DeviceContext.aiyc(colorSpace);
    }

    internal void SetColorSpaceObject(IndependentLayer.IColorSpace colorSpace)
    {
        DeviceContext.aiyc(colorSpace);
    }

    /// <summary>
    /// Stroke counterpart of SetColorSpaceFromOperands, using the context's aiyh setter.
    /// </summary>
    private void SetStrokeColorSpaceFromOperands(string[] operands)
    {
        IndependentLayer.IColorSpace colorSpace = ResolveColorSpace(operands);
        DeviceContext.aiyh(colorSpace);
    }

    private void SetStrokeColorSpaceObject(ColorSpaces.PDFColorSpace colorSpace)
    {
        DeviceContext.aiyh((IndependentLayer.IColorSpace)colorSpace);
    }

    #endregion

    #region execution

    internal void Execute()
    {
        RenderContents(false);
    }

    /// <summary>
    /// Everything runs under the invariant culture so float.Parse reads '.' decimals, and the
    /// previous culture is restored in finally even if an operator throws. When the resources hold
    /// an annotations array, it is rendered once before and once after the operators.
    /// </summary>
    internal void RenderContents(bool renderFormMode)
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // Stored before any operator runs, so handlers and nested helpers see the mode for
            // this run.
            formMode = renderFormMode;
            if (resources != null && resources.akks(PdfNamedAction.b("", 19)))
            {
                PdfArray annotations = resources.akkt(PdfNamedAction.b("", 19)) as PdfArray;
                if (annotations != null)
                {
                    RenderAnnotations(annotations, true);
                }
            }
            if (contentElements != null)
            {
                foreach (ContentOperator contentOperator in contentElements)
                {
                    ExecuteOperator(contentOperator);
                }
            }
            if (resources != null && resources.akks(PdfNamedAction.b("", 19)))
            {
                PdfArray annotations = resources.akkt(PdfNamedAction.b("", 19)) as PdfArray;
                // The resource entry is passed to resources.akkr before the second pass of
                // annotations is drawn.
                resources.akkr(PdfNamedAction.b("", 19));
                if (annotations != null)
                {
                    RenderAnnotations(annotations, false);
                }
            }
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize((object)this);
    }

    /// <summary>
    /// With disposing true, it empties the shared resource map, disposes every operator and the two
    /// matrices, and drops the references. Clearing changes the ResourceMap object itself, so
    /// anyone else holding it sees it empty. The finalizer path only marks the renderer as
    /// disposed.
    /// </summary>
    protected void ReleaseResources(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        if (disposing)
        {
            if (resources != null)
            {
                resources.akkr().Clear();
                resources = null;
            }
            if (contentElements != null)
            {
                foreach (ContentOperator contentOperator in contentElements)
                {
                    contentOperator.Dispose();
                }
                contentElements.wpi();
                contentElements = null;
            }
            if (type3Matrix != null)
            {
                type3Matrix.Dispose();
                type3Matrix = null;
            }
            if (textMatrix != null)
            {
                textMatrix.Dispose();
                textMatrix = null;
            }
        }
        disposed = true;
    }

    ~ContentStreamRenderer()
    {
        ReleaseResources(false);
    }

    /// <summary>
    /// Same clearing of resources and elements as ReleaseResources, but operators and matrices are
    /// not disposed and the disposed flag stays false.
    /// </summary>
    internal void ClearRenderState()
    {
        if (resources != null)
        {
            resources.akkr().Clear();
            resources = null;
        }
        if (contentElements != null)
        {
            contentElements.wpi();
            contentElements = null;
        }
    }

    /// <summary>
    /// Fills a dictionary of the given capacity, giving the name returned by PdfNamedAction.b("",
    /// key) on each loop step the index of that step, 0 to count − 1. These indices select the
    /// switch cases and the blend-mode array.
    /// </summary>
    private static Dictionary<string, int> BuildLookup(int count, int key)
    {
        Dictionary<string, int> table = new Dictionary<string, int>(count);
        for (int index = 0; index < count; index++)
        {
            table.Add(PdfNamedAction.b("", key), index);
        }
        return table;
    }

    /// <summary>
    /// Takes the operator's name, operands and inline stream. It removes delimiter characters and
    /// spaces from the name and looks it up in the operator table, which is built once on first use
    /// and shared through OperatorTable. Names not in the table are ignored.
    /// </summary>
    private void ExecuteOperator(ContentOperator contentOperator)
    {
        string name = contentOperator.wpp();
        string[] operands = contentOperator.wpo();
        PdfStream inlineStream = contentOperator.wpq();
        foreach (char delimiter in delimiters)
        {
            if (name.Contains(delimiter.ToString()))
            {
                name = name.Replace(delimiter.ToString(), "");
            }
        }
        string key = name.Trim();
        if (OperatorTable.apqu == null)
        {
            OperatorTable.apqu = BuildLookup(63, 6);
        }
        int index;
        if (!OperatorTable.apqu.TryGetValue(key, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                EndText();
                return;
            case 1:
                BeginText();
                return;
            case 2:
                SetTextMatrix(operands);
                // Text-state changes set textStateChanged so that the next Type3 run does not
                // reuse type3Matrix.
                textStateChanged = true;
                return;
            case 3:
                // In stroke-only mode the matrix operator is skipped, so the current
                // transformation stays as it was.
                if (!IsStrokeOnly)
                {
                    ConcatMatrix(operands);
                }
                return;
            case 4:
                // Ending or clipping a path also ends any Type3 continuation: the flag is cleared
                // and the saved matrix is dropped.
                EndPath();
                textStateChanged = false;
                type3Matrix = null;
                return;
            case 5:
                ClipPath();
                textStateChanged = false;
                type3Matrix = null;
                return;
            case 6:
                ShowTextLine();
                textStateChanged = true;
                return;
            case 7:
                // While isNested is true this case draws nothing. Otherwise it moves to the next
                // line, shows the text with the flag raised, and lowers the flag again.
                if (isNested)
                {
                    return;
                }
                textStateChanged = true;
                ShowTextLine();
                ShowText(operands, name);
                textStateChanged = false;
                return;
            case 8:
            case 9:
                ShowText(operands, name);
                textStateChanged = false;
                return;
            case 10:
                SetFont(operands);
                return;
            case 11:
                MoveTextPosition(operands, true);
                textStateChanged = true;
                return;
            case 12:
                MoveTextPosition(operands, false);
                textStateChanged = true;
                return;
            case 13:
                SetTextStateValue(operands);
                textStateChanged = true;
                return;
            case 14:
                SetTextOffsetValue(operands);
                textStateChanged = true;
                return;
            case 15:
                SetCharacterSpacing(operands);
                textStateChanged = true;
                return;
            case 16:
                SetWordSpacing(operands);
                textStateChanged = true;
                return;
            case 17:
                {
                    SetTextRenderingMode(operands);
                    // The mode operand is parsed again here to set the two flags. For example, 7
                    // marks the next image or XObject as hidden, and 3 turns on the isNested path.
                    int mode = int.Parse(operands[0]);
                    markedContentHidden = mode == 7;
                    isNested = mode == 3;
                    return;
                }
            case 18:
                SetColorSpaceFromOperands(operands);
                return;
            case 19:
                SetStrokeColorSpaceFromOperands(operands);
                return;
            // The colour cases first install a fresh RGB, Gray or CMYK colour space for fill or
            // stroke, and then parse the operands in that space.
            case 20:
                SetColorSpaceObject(new ColorSpaces.PDFColorSpace(ColorSpaces.ColorSpaceType.RGB));
                SetColor(operands, false);
                return;
            case 21:
                SetStrokeColorSpaceObject(new ColorSpaces.PDFColorSpace(ColorSpaces.ColorSpaceType.RGB));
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
                SetColorSpaceObject(new ColorSpaces.PDFColorSpace(ColorSpaces.ColorSpaceType.Gray));
                SetColor(operands, false);
                return;
            case 27:
                SetStrokeColorSpaceObject(new ColorSpaces.PDFColorSpace(ColorSpaces.ColorSpaceType.Gray));
                SetColor(operands, true);
                return;
            case 28:
                SetColorSpaceObject(new ColorSpaces.CMYKColorSpace());
                SetColor(operands, false);
                return;
            case 29:
                SetStrokeColorSpaceObject(new ColorSpaces.CMYKColorSpace());
                SetColor(operands, true);
                return;
            // Inline-object case: a pending hidden mark is used up here. Otherwise the stream is
            // handed to ContentStreamHelper.wpa, and in suppressed mode the returned graphics
            // object is kept and given this renderer's elements.
            case 30:
                if (markedContentHidden)
                {
                    markedContentHidden = false;
                    return;
                }
                if (!suppressed)
                {
                    ContentStreamHelper.wpa(this, (PdfDictionary)inlineStream);
                    return;
                }
                type3Graphics = ContentStreamHelper.wpa(this, (PdfDictionary)inlineStream, type3Graphics);
                if (type3Graphics != null)
                {
                    type3Graphics.ContentElements = contentElements;
                }
                return;
            case 31:
                if (markedContentHidden)
                {
                    markedContentHidden = false;
                    return;
                }
                DrawXObject(operands);
                return;
            case 32:
                AppendRectangle(operands);
                return;
            case 33:
                SetDash(operands);
                return;
            case 34:
                ApplyExtGState(operands);
                return;
            case 35:
                DeviceContext.Fill();
                return;
            case 36:
                DeviceContext.FillAndStroke();
                return;
            case 37:
                DeviceContext.ClipAndStroke();
                return;
            case 38:
                DeviceContext.SetRenderingIntent();
                return;
            case 39:
                DeviceContext.NewPath();
                return;
            case 40:
                SetLineWidth(operands);
                return;
            case 41:
                MoveTo(operands);
                return;
            case 42:
                DeviceContext.Save();
                return;
            case 43:
                DeviceContext.Restore();
                return;
            case 44:
                DeviceContext.ClipFill();
                return;
            case 45:
                DeviceContext.Stroke();
                return;
            // These clip/paint cases also reset CurrentPoint to empty.
            case 46:
                DeviceContext.ClipStroke();
                CurrentPoint = PointF.Empty;
                return;
            case 47:
            case 48:
                DeviceContext.ClipFillAndStroke();
                CurrentPoint = PointF.Empty;
                return;
            case 49:
                AppendShortCurve(operands);
                return;
            case 50:
                AppendFourValueSegment(operands);
                return;
            case 51:
                DeviceContext.ClosePath();
                return;
            case 52:
                LineTo(operands);
                return;
            case 53:
                AppendCurve(operands);
                return;
            case 54:
                AppendPoint(operands);
                return;
            case 55:
                PaintShading(operands);
                return;
            case 56:
                SetLineCap(operands);
                return;
            case 57:
                SetLineCapValue(operands);
                return;
            case 58:
                SetMiterLimit(operands);
                return;
            case 59:
                SetFlatness(operands);
                return;
            case 60:
                ApplyRenderingIntent(operands);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Seven operands are taken to carry one extra leading token, which is dropped so the last six
    /// are read as a, b, c, d, e and f.
    /// </summary>
    private void ConcatMatrix(string[] operands)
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
        DeviceContext.ConcatMatrix(new Matrix(a, b, c, d, e, f));
    }

    #endregion

    #region shading and external objects

    /// <summary>
    /// Looks up the named shading and hands the resulting ColorSpaceState to the layer. It does
    /// nothing when there are no operands, the name is not found, or the entry has no colour-space
    /// key.
    /// </summary>
    private void PaintShading(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        ColorSpaceState shadingState = null;
        string name = operands[0].Replace(PdfNamedAction.b("", 17), string.Empty);
        Dictionary<string, object> shadings = null;
        // When shadingClip is set, the parent's shading entry is placed in a temporary dictionary
        // so GetResourceDictionary can flatten it the same way as page resources.
        if (shadingClip && parentResources != null)
        {
            PdfDictionary holder = new PdfDictionary();
            holder.Entries.Add(new PdfName(PdfNamedAction.b("", 17)), parentResources.akkt(PdfNamedAction.b("", 17)) as PdfObject);
            shadings = GetResourceDictionary(holder, PdfNamedAction.b("", 17));
        }
        else
        {
            if (page.ybp() == null)
            {
                return;
            }
            shadings = GetResourceDictionary((PdfDictionary)page.ybp().GetResources(), PdfNamedAction.b("", 17));
        }
        if (shadings != null)
        {
            foreach (string key in shadings.Keys)
            {
                if (!key.Equals(name))
                {
                    continue;
                }
                PdfDictionary shading = OperandResolver.afjq(shadings[name] as PdfObject) as PdfDictionary;
                if (shading != null && shading.ContainsName(PdfNamedAction.b("", 17)))
                {
                    PdfObject colorSpaceEntry = shading.GetEntry(PdfNamedAction.b("", 17));
                    // A colour-space reference is replaced by its target only when that target is
                    // a PdfName; other targets are passed on as the reference.
                    if (colorSpaceEntry is PdfReference && (colorSpaceEntry as PdfReference).aivy() is PdfName)
                    {
                        colorSpaceEntry = (colorSpaceEntry as PdfReference).aivy() as PdfName;
                    }
                    ColorSpaces.PDFColorSpace colorSpace = ColorSpaces.PDFColorSpace.gcw(colorSpaceEntry, (PdfDictionary)page.ybp().GetResources(), resources, parentResources);
                    ColorSpaceResolver resolver = new ColorSpaceResolver(shading, colorSpace, true);
                    shadingState = resolver.wmn(DeviceContext.Layer);
                }
                break;
            }
        }
        if (shadingState != null)
        {
            DeviceContext.Layer.__n25fc0e7096fc653718202dc3(shadingState);
        }
    }

    /// <summary>
    /// Strips the PdfNamedAction.b(1) marker from the name and draws the resource through
    /// ContentStreamHelper, with this renderer as the target. A resource that is not already a
    /// helper is wrapped in a new one built from its dictionary.
    /// </summary>
    private void DrawXObject(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        string name = operands[0].Replace(PdfNamedAction.b("", 1), "");
        if (!resources.akks(name))
        {
            return;
        }
        ContentStreamHelper xObject = resources.akkt(name) as ContentStreamHelper;
        if (xObject == null)
        {
            xObject = new ContentStreamHelper(resources.akkt(name) as PdfDictionary, name);
        }
        // The hidden-layer flag is passed on only while no clip is active.
        if (!IsClipActive)
        {
            xObject.wpa(IsLayerHidden);
        }
        xObject.wpa(Page.ybp());
        xObject.woz(IsStrokeOnly);
        xObject.wpa(resources, this);
    }

    /// <summary>
    /// Draws a mask's form stream through a ContentStreamHelper on this renderer. It returns
    /// without drawing when the mask lacks the form entry, when the entry resolves to no stream, or
    /// when the stream lacks the required key.
    /// </summary>
    private void ApplyMaskForm(RenderContext renderContext, PdfObject maskEntry)
    {
        PdfDictionary mask = maskEntry as PdfDictionary;
        if (!mask.ContainsName(PdfNamedAction.b("", 8)))
        {
            return;
        }
        PdfObject group = mask.GetEntry(PdfNamedAction.b("", 8));
        PdfStream stream;
        if (group is spr2675)
        {
            stream = (group as PdfReference).aivy() as PdfStream;
        }
        else
        {
            stream = group as PdfStream;
        }
        if (stream == null)
        {
            return;
        }
        ContentStreamHelper helper = new ContentStreamHelper(stream, string.Empty);
        bool hasContent = stream.ContainsName(PdfNamedAction.b("", 8));
        if (!hasContent)
        {
            return;
        }
        helper.wpa(Page.ybp());
        helper.woz(IsStrokeOnly);
        helper.wpa(resources, this);
    }

    #endregion

    #region graphics state parameters

    /// <summary>
    /// Named graphics states are looked up first in the parent resources and, when that gives
    /// nothing, in the page resources. Every other key is also passed to ApplyExtGStateEntry as if
    /// it were a parameter name. For the matching key, each entry of the resolved state dictionary
    /// is applied in turn.
    /// </summary>
    private void ApplyExtGState(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        string name = operands[0].Replace(PdfNamedAction.b("", 4), string.Empty);
        if (page.ybp() == null)
        {
            return;
        }
        Dictionary<string, object> states = null;
        if (parentResources != null)
        {
            states = ToDictionary(parentResources.akkt(PdfNamedAction.b("", 4)) as PdfDictionary);
        }
        if (states == null || states.Count == 0)
        {
            states = GetResourceDictionary((PdfDictionary)page.ybp().GetResources(), PdfNamedAction.b("", 4));
        }
        if (states == null)
        {
            return;
        }
        foreach (string key in states.Keys)
        {
            // Keys that do not match the lookup table in ApplyExtGStateEntry are ignored there, so
            // this call has an effect only when a state name equals a parameter key.
            if (!key.Equals(name))
            {
                ApplyExtGStateEntry(key, states[key] as PdfObject);
                continue;
            }
            currentPageResources = null;
            pendingText = "";
            PdfDictionary state;
            if (states[name] is PdfReference)
            {
                state = (states[name] as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                state = states[name] as PdfDictionary;
            }
            if (state == null)
            {
                continue;
            }
            foreach (KeyValuePair<PdfName, PdfObject> entry in state.Entries)
            {
                ApplyExtGStateEntry(entry.Key.acay(), entry.Value);
            }
        }
    }

    /// <summary>
    /// Applies one graphics-state parameter, found through a lazily built lookup table, to the
    /// context's colour state or layer. Unknown keys, empty keys and values of the wrong type are
    /// ignored.
    /// </summary>
    private void ApplyExtGStateEntry(string key, PdfObject value)
    {
        double number = 0d;
        // The raw number is kept only for a direct PdfNumber. A reference that resolves to a
        // number still updates the state, but it skips the alpha recolouring in case 8.
        bool isNumber = value is PdfNumber;
        if (isNumber)
        {
            number = (value as PdfNumber).acan();
        }
        BlendModeTarget state = DeviceContext.ColorState;
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        if (OperatorTable.apqv == null)
        {
            OperatorTable.apqv = BuildLookup(12, 8);
        }
        int index;
        if (!OperatorTable.apqv.TryGetValue(key, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                {
                    PdfArray dash = OperandResolver.afjq(value) as PdfArray;
                    if (dash == null)
                    {
                        return;
                    }
                    // A new array of the dash count is installed and then filled in place through
                    // the state's getter.
                    state.__nf5ca38f748a1d6eaf726b8a4(new float[dash.Count]);
                    for (int position = 0; position < dash.Count; position++)
                    {
                        state.__n7f2253d7e228b22a08bda1f0()[position] = (dash.aluf(position) as PdfNumber).acan();
                    }
                    return;
                }
            case 1:
                {
                    PdfNumber lineWidth = OperandResolver.afjq(value) as PdfNumber;
                    if (lineWidth == null)
                    {
                        return;
                    }
                    state.__n5f9c4ab08cac7457e9111a30(lineWidth.acan());
                    return;
                }
            case 2:
                {
                    PdfArray fontEntry = OperandResolver.afjq(value) as PdfArray;
                    // Expects an array of [font, size]: a FontResource is built from the first
                    // element and set on the text object, and the second element becomes the size.
                    FontResource font = new FontResource(page.ybp(), fontEntry.aluf(0));
                    PdfNumber size = fontEntry.aluf(1) as PdfNumber;
                    if (font != null)
                    {
                        DeviceContext.Layer.__nd59eced1ded07f84c145592f().__nf5ca38f748a1d6eaf726b8a4((object)font);
                    }
                    DeviceContext.Layer.__nd59eced1ded07f84c145592f().__n785f3ec7eb32f30b90cd0fcf((double)size.acan());
                    return;
                }
            case 3:
                {
                    PdfNumber lineCap = OperandResolver.afjq(value) as PdfNumber;
                    if (lineCap == null)
                    {
                        return;
                    }
                    state.__nf5ca38f748a1d6eaf726b8a4((Entities.LineCap)lineCap.acam());
                    return;
                }
            case 4:
                {
                    PdfNumber lineJoin = OperandResolver.afjq(value) as PdfNumber;
                    if (lineJoin == null)
                    {
                        return;
                    }
                    state.__nf5ca38f748a1d6eaf726b8a4((Entities.LineJoin)lineJoin.acam());
                    return;
                }
            case 5:
                {
                    PdfNumber miterLimit = OperandResolver.afjq(value) as PdfNumber;
                    if (miterLimit == null)
                    {
                        return;
                    }
                    state.__n6f4b6612125fb3a0daecd279(miterLimit.acan());
                    return;
                }
            case 6:
                {
                    PdfNumber flatness = OperandResolver.afjq(value) as PdfNumber;
                    if (flatness == null)
                    {
                        return;
                    }
                    state.__nf5ca38f748a1d6eaf726b8a4(flatness.acan());
                    return;
                }
            case 7:
                {
                    PdfNumber smoothness = OperandResolver.afjq(value) as PdfNumber;
                    if (smoothness == null)
                    {
                        return;
                    }
                    state.__n785f3ec7eb32f30b90cd0fcf(smoothness.acan());
                    return;
                }
            case 8:
                {
                    PdfNumber alpha = OperandResolver.afjq(value) as PdfNumber;
                    if (alpha == null)
                    {
                        return;
                    }
                    state.__n535fa30d7e25dd8a49f15367(alpha.acan());
                    ColorHolder color = state.__n98a3ab7c340e8a033e7b37b6() as ColorHolder;
                    if (!isNumber || color == null)
                    {
                        return;
                    }
                    // Alpha is scaled to a byte and truncated: 0.5 gives 127. When layerHidden is
                    // true it is scaled again by constantAlpha with integer arithmetic: 127 × 128
                    // / 255 = 63. The fill colour is then rebuilt with that alpha and its RGB
                    // unchanged.
                    byte alphaByte = (byte)(number * 255d);
                    if (layerHidden)
                    {
                        alphaByte = (byte)(alphaByte * constantAlpha / 255);
                    }
                    alphaValue = alphaByte;
                    state.__nf5ca38f748a1d6eaf726b8a4((ColorValue)new ColorHolder(Color.FromArgb((int)alphaByte, (int)color.Red, (int)color.Green, (int)color.Blue)));
                    return;
                }
            case 9:
                {
                    PdfName intent = OperandResolver.afjq(value) as PdfName;
                    if (!PdfName.__n6b86b273ff34fce19d6b804e(intent, (PdfName)null))
                    {
                        return;
                    }
                    // Intent names that match none of the comparisons keep the
                    // AbsoluteColorimetric default.
                    Entities.RenderingIntents renderingIntent = Entities.RenderingIntents.AbsoluteColorimetric;
                    string intentName = intent.acay();
                    if (intentName != null)
                    {
                        if (intentName == PdfNamedAction.b("", 8))
                        {
                            renderingIntent = Entities.RenderingIntents.AbsoluteColorimetric;
                        }
                        else if (intentName == PdfNamedAction.b("", 8))
                        {
                            renderingIntent = Entities.RenderingIntents.Perceptual;
                        }
                        else if (intentName == PdfNamedAction.b("", 8))
                        {
                            renderingIntent = Entities.RenderingIntents.RelativeColorimetric;
                        }
                        else if (intentName == PdfNamedAction.b("", 8))
                        {
                            renderingIntent = Entities.RenderingIntents.Saturation;
                        }
                    }
                    state.__nf5ca38f748a1d6eaf726b8a4(renderingIntent);
                    return;
                }
            case 10:
                {
                    PdfObject mask = OperandResolver.afjq(value);
                    // Anything that is not a dictionary, including null and names, goes to the
                    // layer's __nda4ea2a5506f2693eae190d9 call instead of ApplyMaskForm.
                    if (mask == null || mask is PdfName || !(mask is PdfDictionary))
                    {
                        DeviceContext.Layer.__nda4ea2a5506f2693eae190d9();
                        return;
                    }
                    ApplyMaskForm(DeviceContext, mask);
                    return;
                }
            case 11:
                {
                    PdfObject blendMode = OperandResolver.afjq(value);
                    SetBlendMode(state, blendMode);
                    return;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Takes a name, or the first name of an array, and looks it up in a lazily built table whose
    /// indices follow the order of the modes array. Names not found give Normal, and a null value
    /// leaves the target untouched.
    /// </summary>
    private static void SetBlendMode(BlendModeTarget target, PdfObject value)
    {
        if (value == null)
        {
            return;
        }
        string name = PdfNamedAction.b("", 4);
        if (value is PdfName)
        {
            name = (value as PdfName).acay();
        }
        else if (value is PdfArray)
        {
            // For an array, only its first element is used, and it must be a PdfName.
            name = ((value as PdfArray).aluf(0) as PdfName).acay();
        }
        Entities.BlendModes mode = Entities.BlendModes.Normal;
        if (name != null)
        {
            if (OperatorTable.apqw == null)
            {
                OperatorTable.apqw = BuildLookup(16, 4);
            }
            int index;
            if (OperatorTable.apqw.TryGetValue(name, out index))
            {
                Entities.BlendModes[] modes = new Entities.BlendModes[]
                {
                    Entities.BlendModes.Normal,
                    Entities.BlendModes.Multiply,
                    Entities.BlendModes.Screen,
                    Entities.BlendModes.Overlay,
                    Entities.BlendModes.Darken,
                    Entities.BlendModes.Lighten,
                    Entities.BlendModes.ColorDodge,
                    Entities.BlendModes.ColorBurn,
                    Entities.BlendModes.HardLight,
                    Entities.BlendModes.SoftLight,
                    Entities.BlendModes.Difference,
                    Entities.BlendModes.Exclusion,
                    Entities.BlendModes.Hue,
                    Entities.BlendModes.Saturation,
                    Entities.BlendModes.Color,
                    Entities.BlendModes.Luminosity
                };
                mode = modes[index];
            }
        }
        target.__nf5ca38f748a1d6eaf726b8a4(mode);
    }

    #endregion

    #region annotations and form fields

    /// <summary>
    /// Maps the page's rotate angle to degrees; no page, or any other angle, gives 0.
    /// </summary>
    private int GetPageRotation()
    {
        int rotation = 0;
        if (page == null)
        {
            return rotation;
        }
        if (page.ybr() == LanvoDex.PdfPageRotateAngle.RotateAngle90)
        {
            rotation = 90;
        }
        else if (page.ybr() == LanvoDex.PdfPageRotateAngle.RotateAngle180)
        {
            rotation = 180;
        }
        else if (page.ybr() == LanvoDex.PdfPageRotateAngle.RotateAngle270)
        {
            rotation = 270;
        }
        return rotation;
    }

    /// <summary>
    /// Walks the annotations array, resolving references to dictionaries. For each annotation it
    /// reads the field type, subtype, rectangle and flags, and skips subtypes that belong to the
    /// other pass. It then draws either the appearance stream, an empty appearance for one subtype
    /// and field-type pair, or the field's text.
    /// </summary>
    private void RenderAnnotations(PdfArray annotations, bool beforeContent)
    {
        // Declared outside the loop, so an annotation without a rectangle entry reuses the bounds
        // of the previous annotation.
        RectangleF bounds = default(RectangleF);
        for (int index = 0; index < annotations.Count; index++)
        {
            PdfDictionary annotation;
            if (annotations.aluf(index) is PdfReference)
            {
                annotation = (annotations.aluf(index) as PdfReference).aivy() as PdfDictionary;
            }
            else
            {
                annotation = annotations.aluf(index) as PdfDictionary;
            }

            string subtype = string.Empty;
            string fieldType = "";
            if (annotation.ContainsName(PdfNamedAction.b("", 18)))
            {
                PdfName fieldTypeName = annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfName;
                if (PdfName.__n6b86b273ff34fce19d6b804e(fieldTypeName, (PdfName)null))
                {
                    fieldType = fieldTypeName.acay();
                }
            }
            if (annotation.ContainsName(PdfNamedAction.b("", 18)))
            {
                PdfName subtypeName = annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfName;
                // When the PdfName.acay comparison with null holds, the entry is read again as a
                // reference and resolved to a name.
                if (PdfName.acay(subtypeName, (PdfName)null))
                {
                    subtypeName = (annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfReference).aivy() as PdfName;
                }
                subtype = subtypeName.acay();
            }
            if (annotation.ContainsName(PdfNamedAction.b("", 18)))
            {
                PdfDictionary characteristics = annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfDictionary;
                if (characteristics == null)
                {
                    characteristics = (annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfReference).aivy() as PdfDictionary;
                }
                if (characteristics.ContainsName(PdfNamedAction.b("", 18)))
                {
                    if (characteristics.GetEntry(PdfNamedAction.b("", 18)) is PdfString)
                    {
                        (characteristics.GetEntry(PdfNamedAction.b("", 18)) as PdfString).mhs();
                    }
                    else if (characteristics.GetEntry(PdfNamedAction.b("", 18)) is PdfReference)
                    {
                        ((characteristics.GetEntry(PdfNamedAction.b("", 18)) as PdfReference).aivy() as PdfString).mhs();
                    }
                }
            }
            if (annotation.ContainsName(PdfNamedAction.b("", 18)))
            {
                PdfArray rectangle = annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfArray;
                if (rectangle == null)
                {
                    rectangle = (annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfReference).aivy() as PdfArray;
                }
                bounds = rectangle.GetBounds();
            }
            if (annotation.ContainsName(PdfNamedAction.b("", 18)))
            {
                PdfObject border = annotation.GetEntry(PdfNamedAction.b("", 18));
                if (border is PdfReference)
                {
                    border = (border as PdfReference).aivy();
                }
                if (border is PdfDictionary)
                {
                    PdfDictionary borderStyle = border as PdfDictionary;
                    if (borderStyle.ContainsName(PdfNamedAction.b("", 18)))
                    {
                        (borderStyle.GetEntry(PdfNamedAction.b("", 18)) as PdfNumber).acan();
                    }
                }
            }

            bool visible = true;
            if (annotation.ContainsName(PdfNamedAction.b("", 18)))
            {
                int flags = (annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfNumber).acam();
                // 8388608 is bit 23 of the flags; when it is set, visible becomes false, which
                // only affects the field-text branch.
                if ((flags & 8388608) > 0)
                {
                    visible = false;
                }
            }

            // A subtype can belong to the after-content list, drawn in the second pass, or the
            // before-content list, drawn in the first pass. Subtypes in neither list are never
            // drawn.
            bool drawnAfterContent = subtype == PdfNamedAction.b("", 18) || subtype == PdfNamedAction.b("", 18);
            bool drawnBeforeContent = subtype == PdfNamedAction.b("", 18) || subtype == PdfNamedAction.b("", 18);
            if (!((drawnAfterContent && !beforeContent) || (drawnBeforeContent && beforeContent)))
            {
                continue;
            }

            if (annotation.ContainsName(PdfNamedAction.b("", 18)))
            {
                PdfDictionary appearances = annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfDictionary;
                // An appearance dictionary that is missing, or lacks the required entry, skips
                // this annotation entirely.
                if (appearances == null || !appearances.ContainsName(PdfNamedAction.b("", 18)))
                {
                    continue;
                }
                PdfDictionary appearanceStream = null;
                if (appearances.ContainsName(PdfNamedAction.b("", 18)))
                {
                    if (appearances.GetEntry(PdfNamedAction.b("", 18)) is PdfReference)
                    {
                        appearanceStream = (appearances.GetEntry(PdfNamedAction.b("", 18)) as PdfReference).aivy() as PdfDictionary;
                    }
                    else
                    {
                        appearanceStream = appearances.GetEntry(PdfNamedAction.b("", 18)) as PdfDictionary;
                    }
                }
                PdfDictionary appearanceForm = null;
                if (appearances.ContainsName(PdfNamedAction.b("", 18)))
                {
                    if (appearances.GetEntry(PdfNamedAction.b("", 18)) is PdfReference)
                    {
                        appearanceForm = (appearances.GetEntry(PdfNamedAction.b("", 18)) as PdfReference).aivy() as PdfDictionary;
                    }
                    else
                    {
                        appearanceForm = appearances.GetEntry(PdfNamedAction.b("", 18)) as PdfDictionary;
                    }
                }
                // Text mode is closed around the drawing and reopened afterwards, so annotation
                // drawing does not mix with an open text object.
                EndText();
                int rotation = 0;
                if (subtype == PdfNamedAction.b("", 18) && annotation.ContainsName(PdfNamedAction.b("", 18)))
                {
                    PdfDictionary characteristics;
                    if (annotation.GetEntry(PdfNamedAction.b("", 18)) is PdfReference)
                    {
                        characteristics = (annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfReference).aivy() as PdfDictionary;
                    }
                    else
                    {
                        characteristics = annotation.GetEntry(PdfNamedAction.b("", 18)) as PdfDictionary;
                    }
                    if (characteristics.ContainsName(PdfNamedAction.b("", 18)))
                    {
                        PdfNumber fieldRotation = characteristics.GetEntry(PdfNamedAction.b("", 18)) as PdfNumber;
                        if (fieldRotation != null)
                        {
                            // Field rotation is added to the page rotation without wrapping: page
                            // 90 plus field 90 gives 180, and 270 plus 180 gives 450.
                            rotation = GetPageRotation() + fieldRotation.acam();
                        }
                    }
                }
                if (appearanceStream != null && !appearanceStream.ContainsName(PdfNamedAction.b("", 18)))
                {
                    // An appearance stream without the type entry is given one whose value is the
                    // annotation's subtype name.
                    appearanceStream.kcx(new PdfName(PdfNamedAction.b("", 18)), (PdfObject)new PdfName(subtype));
                }
                DrawAppearanceStream(appearanceStream, appearanceForm, bounds, rotation);
                BeginText();
            }
            else if (subtype == PdfNamedAction.b("", 18) && fieldType == PdfNamedAction.b("", 18))
            {
                EndText();
                DrawAppearanceStream((PdfDictionary)null, (PdfDictionary)null, bounds, 0);
                BeginText();
            }
            else if (annotation.ContainsName(PdfNamedAction.b("", 18)) && annotation.ContainsName(PdfNamedAction.b("", 18)) && visible)
            {
                DrawFieldText(annotation, bounds);
            }
        }
    }

    /// <summary>
    /// Flattens the catalog's form dictionary into a ResourceMap, resolving references. Two
    /// specific sub-dictionaries are expanded entry by entry, with one of them turned into
    /// FontResource objects. When the catalog lacks the entry the map is empty, and any exception
    /// is swallowed, which returns whatever was collected so far.
    /// </summary>
    private ResourceMap BuildFormResources()
    {
        ResourceMap formResources = new ResourceMap();
        if (!page.ybp().Document.Catalog.ContainsName(PdfNamedAction.b("", 9)))
        {
            return formResources;
        }
        PdfReference formReference = page.ybp().Document.Catalog.GetEntry(PdfNamedAction.b("", 9)) as PdfReference;
        PdfDictionary form = formReference.aivy() as PdfDictionary;
        // When the form dictionary holds the nested entry, the nested dictionary is used instead.
        if (form != null && form.ContainsName(PdfNamedAction.b("", 9)))
        {
            form = form.GetEntry(PdfNamedAction.b("", 9)) as PdfDictionary;
        }
        try
        {
            foreach (KeyValuePair<PdfName, PdfObject> entry in form.Entries)
            {
                if (entry.Key.acay() == PdfNamedAction.b("", 9) || entry.Key.acay() == PdfNamedAction.b("", 9))
                {
                    PdfDictionary group;
                    if (entry.Value is PdfReference)
                    {
                        group = (entry.Value as PdfReference).aivy() as PdfDictionary;
                    }
                    else
                    {
                        group = entry.Value as PdfDictionary;
                    }
                    foreach (KeyValuePair<PdfName, PdfObject> item in group.Entries)
                    {
                        PdfObject itemValue = item.Value;
                        if (itemValue is PdfReference)
                        {
                            itemValue = (itemValue as PdfReference).aivy();
                        }
                        if (entry.Key.acay() == PdfNamedAction.b("", 9) && page != null)
                        {
                            formResources.akkr(item.Key.acay(), (object)new FontResource(page.ybp(), itemValue));
                        }
                        else
                        {
                            formResources.akkr(item.Key.acay(), (object)itemValue);
                        }
                    }
                }
                else
                {
                    PdfObject value = entry.Value;
                    if (value is PdfReference)
                    {
                        value = (value as PdfReference).aivy();
                    }
                    formResources.akkr(entry.Key.acay(), (object)value);
                }
            }
        }
        catch (Exception)
        {
        }
        return formResources;
    }

    /// <summary>
    /// Builds a small content stream around the field's text and runs it through a nested renderer
    /// on the shared context, using the form resources. The text comes from the first available
    /// string or string reference. The context is translated to the field's origin before drawing.
    /// </summary>
    private void DrawFieldText(PdfDictionary field, RectangleF bounds)
    {
        if (!page.ybp().Document.Catalog.ContainsName(PdfNamedAction.b("", 12)))
        {
            return;
        }
        ResourceMap formResources = BuildFormResources();
        string content = (field.GetEntry(PdfNamedAction.b("", 12)) as PdfString).mhs();
        string text = string.Empty;
        if (field.GetEntry(PdfNamedAction.b("", 12)) is PdfString)
        {
            text = (field.GetEntry(PdfNamedAction.b("", 12)) as PdfString).mhs();
        }
        if (field.GetEntry(PdfNamedAction.b("", 12)) is PdfReference)
        {
            text = ((field.GetEntry(PdfNamedAction.b("", 12)) as PdfReference).aivy() as PdfString).mhs();
        }
        if (field.ContainsName(PdfNamedAction.b("", 12)))
        {
            if (field.GetEntry(PdfNamedAction.b("", 12)) is PdfString)
            {
                text = (field.GetEntry(PdfNamedAction.b("", 12)) as PdfString).mhs();
            }
            if (field.GetEntry(PdfNamedAction.b("", 12)) is PdfReference && (field.GetEntry(PdfNamedAction.b("", 12)) as PdfReference).aivy() is PdfString)
            {
                text = ((field.GetEntry(PdfNamedAction.b("", 12)) as PdfReference).aivy() as PdfString).mhs();
            }
        }
        content = content + PdfNamedAction.b("", 12) + text + PdfNamedAction.b("", 12);
        float x = bounds.X;
        // For fields with a length and an alignment, x is placed by character slots. With width
        // 100, max length 10 and 4 characters, alignment 1 adds 10 × 6 / 2 = 30, alignment 2 adds
        // 60, and other values keep bounds.X.
        if (field.ContainsName(PdfNamedAction.b("", 12)) && field.ContainsName(PdfNamedAction.b("", 12)))
        {
            int maxLength = (field.GetEntry(PdfNamedAction.b("", 12)) as PdfNumber).acam();
            int quadding = (field.GetEntry(PdfNamedAction.b("", 12)) as PdfNumber).acam();
            if (quadding == 1)
            {
                x = (float)(x + bounds.Width / maxLength * (maxLength - text.Length) / 2f);
            }
            else if (quadding == 2)
            {
                x = (float)(x + bounds.Width / maxLength * (maxLength - text.Length));
            }
        }
        EndText();
        DeviceContext.ConcatMatrix(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));
        // The generated content is encoded with Encoding.Default before parsing, so characters
        // that encoding cannot represent will not survive.
        ContentByteSource source = new ContentByteSource(Encoding.Default.GetBytes(content));
        ContentStreamRenderer renderer = new ContentStreamRenderer(source.aohr(), formResources, DeviceContext, page, false, formResources);
        renderer.Execute();
        BeginText();
        // The nested renderer is disposed, which clears formResources; they were built for this
        // call only.
        renderer.Dispose();
    }

    /// <summary>
    /// Closes text mode and translates to the annotation's origin. When the form has a box, it
    /// scales so the box fills the bounds: bounds 200×50 with box 100×25 scales by 2 on each axis.
    /// The appearance is then drawn through a ContentStreamHelper under a fresh GUID name, with the
    /// given rotation.
    /// </summary>
    private void DrawAppearanceStream(PdfDictionary appearance, PdfDictionary form, RectangleF bounds, int rotation)
    {
        EndText();
        try
        {
            DeviceContext.ConcatMatrix(new Matrix(1f, 0f, 0f, 1f, bounds.X, bounds.Y));
            // A null appearance still gets the translation above, and the finally block reopens
            // text mode.
            if (appearance == null)
            {
                return;
            }
            if (form != null && form.ContainsName(PdfNamedAction.b("", 16)))
            {
                PdfArray box = form.GetEntry(PdfNamedAction.b("", 16)) as PdfArray;
                RectangleF boxBounds = box.GetBounds();
                DeviceContext.ConcatMatrix(new Matrix(bounds.Width / boxBounds.Width, 0f, 0f, bounds.Height / boxBounds.Height, 0f, 0f));
            }
            ContentStreamHelper helper = new ContentStreamHelper(appearance, Guid.NewGuid().ToString());
            ResourceMap helperResources = ContentStreamHelper.wpa(helper.wpc(), appearance);
            helper.wpa(Page.ybp());
            helper.wpa(rotation);
            helper.wpa(helperResources, this);
        }
        finally
        {
            BeginText();
        }
    }

    #endregion

    #region resource dictionaries

    /// <summary>
    /// Resolves one resource category (the key) in the given dictionary, following one reference if
    /// needed. Its entries are copied into a string-keyed map, with each reference value replaced
    /// by its target. A null dictionary or a missing or non-dictionary entry gives an empty map,
    /// never null.
    /// </summary>
    private Dictionary<string, object> GetResourceDictionary(PdfDictionary resourceDictionary, string key)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (resourceDictionary == null)
        {
            return result;
        }
        PdfObject entry = resourceDictionary.GetEntry(key);
        if (entry == null)
        {
            return result;
        }
        PdfDictionary dictionary;
        if (entry is PdfReference)
        {
            dictionary = (entry as PdfReference).aivy() as PdfDictionary;
        }
        else
        {
            dictionary = entry as PdfDictionary;
        }
        if (dictionary == null)
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, PdfObject> item in dictionary.Entries)
        {
            if (item.Value is PdfReference)
            {
                result.Add(item.Key.acay(), (object)(item.Value as PdfReference).aivy());
            }
            else
            {
                result.Add(item.Key.acay(), (object)item.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same copying and reference resolution as GetResourceDictionary, but over the given
    /// dictionary itself; null input gives an empty map.
    /// </summary>
    private Dictionary<string, object> ToDictionary(PdfDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, PdfObject> item in dictionary.Entries)
        {
            if (item.Value is PdfReference)
            {
                result.Add(item.Key.acay(), (object)(item.Value as PdfReference).aivy());
            }
            else
            {
                result.Add(item.Key.acay(), (object)item.Value);
            }
        }
        return result;
    }

    #endregion
}
