using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The state part of the page content renderer (024 GraphicsRenderer; 062 PageContentRenderer is the same
/// class, whose fields and constructors this part lines up with): the content operations, resources and
/// target graphics it renders to, its constructors, the graphics-state fields and stacks the operators
/// of the other parts save and restore, and the accessors those parts call under their names.
/// </summary>
internal partial class GraphicsRenderer
{
    private IContentElementList contentElements;
    private ResourceDictionary2 resources;
    internal ResourceDictionary2 originalResources;
    // The form's own resources under the name the colour-space and pattern lookups use (062 backgroundPage).
    private ResourceDictionary2 nav { get { return originalResources; } }
    private Graphics graphics;

    private Matrix currentMatrix = new Matrix();
    private Matrix baseMatrix;
    private Matrix textMatrix = new Matrix();
    private Matrix baseTransform;
    private Stack<Matrix> matrixStack = new Stack<Matrix>();
    private Stack<System.Drawing.Drawing2D.GraphicsState> graphicsStateStack = new Stack<System.Drawing.Drawing2D.GraphicsState>();
    // The colour and path state saved and restored with the graphics state (062 currentState / colorStateStack).
    private ColorState cacheStore = new ColorState();
    private Stack<ColorState> clipStateStack = new Stack<ColorState>();

    private PointF currentPoint = PointF.Empty;
    private PointF textPosition = PointF.Empty;
    private RectangleF clipRectangle;

    private bool pathPending;
    // Text render mode 0 (fill) until a Tr operator says otherwise (024's other copy: FillPending = true).
    private bool fillAdjust = true;
    private bool clipPending;
    private bool contentVisible = true;
    private bool elementDrawn;
    private bool clipTextPending;
    private bool hasClip;
    private bool formActive;
    private bool isFormXObject;
    private bool isFilling;
    private bool hasPendingTransform;
    private bool renderFlag;
    private bool useCachedImage;
    private bool isDisposed;
    private bool suppressed;
    private bool isNested;
    private bool hasNestedRenderer;
    private bool isType3Glyph;

    private float lineWidth = 1f;
    private float dashPhase;
    // The operands of the last d operator (pattern text, phase), parsed for the pen by ParseDashArray; null: solid.
    private string[] dashArray;
    private LineCap lineCapStyle = LineCap.Flat;
    private LineJoin lineJoinStyle = LineJoin.Miter;
    // Behind the MiterLimit property: the value of the operator 062's copy reads with SetLeading (024 operator 15 =
    // 062 operator 14) and hands to the text run as WordSpacing; no pen reads it (the pens take lineWidth). 0 by default.
    private float miterLimit;
    private float charSpacing;
    private float wordSpacing;
    private float horizontalScale = 100f;
    private float textLeading;
    private float savedYOffset;
    private int textRenderingModeValue;
    private int fillAlphaValue = 255;
    private int fillAlphaMax = 255;

    private Stack<float> lineWidthStack = new Stack<float>();
    private Stack<float> dashPhaseStack = new Stack<float>();
    private Stack<string[]> dashArrayStack = new Stack<string[]>();
    private Stack<LineCap> lineCapStack = new Stack<LineCap>();
    private Stack<LineJoin> lineJoinStack = new Stack<LineJoin>();
    private Stack<float> leadingStack = new Stack<float>();
    private Stack<float> textRiseStack = new Stack<float>();
    private Stack<float> charSpacingStack = new Stack<float>();
    private Stack<float> wordSpacingStack = new Stack<float>();
    private Stack<bool> strokeAdjustStack = new Stack<bool>();
    private Stack<bool> fillAdjustStack = new Stack<bool>();

    private Brush fillBrush;
    private Stack<Brush> fillBrushStack = new Stack<Brush>();
    private Dictionary<string, Brush> BrushCache = new Dictionary<string, Brush>();
    private Hashtable colorSpaceCache = new Hashtable();
    private Dictionary<string, object> resourceCache;

    private string currentFontName;
    private Stack<string> fontNameStack = new Stack<string>();
    private GraphicStringHelper currentFont;
    private string colorName = "";
    internal PdfDictionary Resources;
    private LanvoDex.General.Render.Font.Type3FontGraphics type3Graphics;
    private GraphicsRenderer parentRenderer;
    private LanvoDex.General.FormFieldFTType fieldType;
    private List<LanvoDex.PageLayerDefine> layers = new List<LanvoDex.PageLayerDefine>();
    private List<Image> loadedImages = new List<Image>();
    private char[] contentBytes = new char[] { '(', ')', '[', ']', '<', '>' };

    internal GraphicsRenderer(IContentElementList elements, ResourceDictionary2 resources, Graphics graphics, DocumentContext document, bool applyRotation)
    {
        this.contentElements = elements;
        this.resources = resources;
        this.graphics = graphics;
        this.Document = document;
        if (graphics != null)
        {
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            graphics.PageUnit = GraphicsUnit.Point;
        }
        if (applyRotation && graphics != null && document != null)
        {
            RenderPage(document);
        }
    }

    internal GraphicsRenderer(IContentElementList elements, ResourceDictionary2 resources, Graphics graphics, DocumentContext document, bool applyRotation, ResourceDictionary2 ownResources)
        : this(elements, resources, graphics, document, applyRotation)
    {
        this.originalResources = ownResources;
    }

    // The printing form (062 PdfDocument.RenderPrintPage): places the page for the print scaling instead of the plain rotation.
    internal GraphicsRenderer(IContentElementList elements, ResourceDictionary2 resources, Graphics graphics, DocumentContext document, bool applyScaling, LanvoDex.PdfPrintPageScaling scaling)
        : this(elements, resources, graphics, document, false)
    {
        if (applyScaling && graphics != null && document != null)
        {
            RenderScaledPage(document, scaling);
        }
    }

    internal GraphicsRenderer(IContentElementList elements, ResourceDictionary2 resources, DocumentContext document)
    {
        this.contentElements = elements;
        this.resources = resources;
        this.Document = document;
    }

    // The target graphics, the page context and the resources under the names the parts use.
    internal Graphics GetGraphics() { return graphics; }
    internal Graphics GetRenderGraphics() { return graphics; }
    internal DocumentContext GetPageContext() { return Document; }
    internal DocumentContext GetDocumentContext() { return Document; }
    internal DocumentContext GetRenderContext() { return Document; }
    internal ResourceDictionary2 GetResources() { return resources; }
    internal ResourceDictionary2 GetPageResources() { return resources; }
    // The renderer interface's two resource questions (062: GetBackgroundPage = backgroundPage, GetPage = resources).
    ResourceDictionary2 IContentRenderer.GetPageResources() { return originalResources; }
    ResourceDictionary2 IContentRenderer.GetResources() { return resources; }

    // Literal strings are kept raw (escapes not resolved) while rendering for images (RenderElements(isImage);
    // 062's copy: IsSuppressed() = the flag ApplyNameTrees(stroked) sets, passed to the same unescape call).
    internal bool IsRawText() { return renderFlag; }
    bool IContentRenderer.GetEscapeMode() { return IsRawText(); }
    float IContentRenderer.GetHorizontalScaling() { return LineWidth; }
    Matrix IContentRenderer.GetTextMatrix() { return textMatrix; }
    PointF IContentRenderer.GetTextPosition() { return textPosition; }
    void IContentRenderer.SetTextPosition(PointF point) { SetTextPosition(point); }
    float IContentRenderer.GetFontSize() { return GetFontSize(); }

    // The colour state (colours and colour spaces of fill and stroke).
    internal ColorState GetColorState() { return cacheStore; }
    internal ColorState GetCurrentState() { return cacheStore; }
    internal ColorState GetGraphicsState() { return cacheStore; }
    internal ColorState GetGraphicsContext() { return cacheStore; }
    // The state ResetClipState renews (GraphicsRenderer.Operators: cacheStore = new ClipState3()); null once disposed.
    internal ColorState GetClipState() { return cacheStore; }
    internal Color GetFillColor() { return cacheStore.FillColor; }
    internal Color GetStrokeColor() { return cacheStore.StrokeColor; }
    internal Color GetTextColor() { return cacheStore.FillColor; }
    // An uncoloured tiling pattern (PaintType 2) is painted in the colour given with it, the current fill colour.
    private Color GetPatternColor() { return cacheStore.FillColor; }

    // The current path and point.
    internal GraphicsPath GetPath() { return cacheStore.Path; }
    internal GraphicsPath GetCurrentPath() { return cacheStore.Path; }
    internal void SetPath(GraphicsPath path) { cacheStore.Path = path; }
    internal void SetCurrentPath(GraphicsPath path) { cacheStore.Path = path; }
    internal PointF GetCurrentPoint() { return currentPoint; }
    internal void SetCurrentPoint(PointF point) { currentPoint = point; }
    internal void SetTextPosition(PointF point) { textPosition = point; }

    // The same accessors under the names GraphicsRenderer.StrokeAndFill.cs uses (it strokes with a pen of nca(), fills
    // with a brush of ᜡ(), draws ᜊ() on ncc()).
    internal Graphics ncc() { return graphics; }
    internal GraphicsPath ᜊ() { return cacheStore.Path; }
    internal Color nca() { return cacheStore.StrokeColor; }
    internal Color ᜡ() { return cacheStore.FillColor; }
    // ncb().ᜁ(): the fill colour space; 024's readable copy of the same fill method (Type3GlyphRenderer.3
    // FillAndStrokePath) tests GetColorState().ColorSpace == null before filling with the pattern brush.
    internal ColorState ncb() { return cacheStore; }

    // The form-field text clip rectangle (the "re" of a Tx field, SetClipRectangle(string[])); the nested
    // renderers of the field appearances clear it when done (024's other copy: BoundingBox(RectangleF.Empty)).
    internal void SetClipRectangle(RectangleF bounds) { clipRectangle = bounds; }

    // Line and text settings.
    // The Tz horizontal scaling in percent (the renderer's SetLineWidth operator; 062's copy: SetHorizontalScale ->
    // horizontalScale, handed to the text run as ScalePercent). The lineWidth field is the miter limit the pens take.
    private float horizontalScaling = 100f;

    internal float LineWidth
    {
        get { return horizontalScaling; }
        set { horizontalScaling = value; }
    }

    internal float MiterLimit
    {
        get { return miterLimit; }
        set { miterLimit = value; }
    }

    // The word spacing handed to the text run (024 RenderText: SetColorComponents(GetColorComponents()); 062's copy
    // in the same place: WordSpacing = TextLeading(), the value SetLeading stored).
    internal float GetColorComponents() { return miterLimit; }

    // The Tf operator (SetTextRiseOperand) keeps the font size in charSpacing and the text matrices scale by it
    // (062 PageContentRenderer FontSize()); wordSpacing is 062's HorizontalScale().
    internal float GetCharSpacing() { return charSpacing; }
    // The Tf size the font parser scales glyph widths by (TextOperandParser: width * size / 1000).
    internal float GetCurrentFontSize() { return charSpacing; }
    internal void SetCharSpacing(float value) { charSpacing = value; }
    internal float GetWordSpacing() { return wordSpacing; }
    internal void SetWordSpacing(float value) { wordSpacing = value; }

    // The string form takes the Tf font resource name (062 PageContentRenderer FontName(name)).
    internal void SetWordSpacing(string value) { currentFontName = value; }

    // The text state a form XObject's renderer takes over from its parent (ContentHelper.PaintContent).
    internal RendererTextState GetTextState() { return new RendererTextState(this); }

    // The text position, the font size and the character spacing under the names TextOperandParser.ApplyText/.DrawGlyphs ask them by
    // (062's copy of the same methods, PdfRenderFont.ApplyTextState/DrawText, asks CurrentPoint(), FontSize() and
    // TextRise()). The text position is textPosition (moved by the runs and the TJ offsets, reset by the text
    // matrix). The character spacing: 062's TextRise() is the value of its operator 15 (SetStrokeWidth), which it
    // hands the text run as CharacterSpacing; the same case is operator 16 here (this table has one case more,
    // 11, from there on: 062's TL at 13, TD setting it, = textLeading at 14 here), SetDashScale -> dashPhase, which
    // RenderText hands the run as SetDashPhase = CharacterSpacing; DrawGlyphs adds it after every glyph (Tc).
    internal PointF GetTextPosition() { return textPosition; }
    internal PointF __n7e6de8310002e8a3b1672ab1() { return textPosition; }
    internal float __n6235e2d6b703075f237d6e78() { return GetFontSize(); }
    internal float GetCharacterSpacing() { return dashPhase; }
    internal float ncd() { return dashPhase; }

    internal float GetTextLeading() { return textLeading; }
    internal void SetTextLeading(float value) { textLeading = value; }
    // The Tf size as well (062's copy reads the same accessor, FontSize(), at the three places 024 reads GetFontSize()
    // or GetCharSpacing(): the text run's size, the Type 3 glyph scale and the mirrored-text test).
    internal float GetFontSize() { return charSpacing; }
    internal int GetTextRenderMode() { return textRenderingModeValue; }
    internal string GetCurrentFontName() { return currentFontName; }
    internal void SetCurrentFontName(string value) { currentFontName = value; }
    internal string GetFontKey() { return currentFontName; }

    // Nested renderers (forms, Type 3 glyphs).
    internal LanvoDex.General.Render.Font.Type3FontGraphics GetType3Graphics() { return type3Graphics; }
    internal void SetType3Graphics(LanvoDex.General.Render.Font.Type3FontGraphics value) { type3Graphics = value; }
    internal void SetParentRenderer(GraphicsRenderer value) { parentRenderer = value; }
    internal void SetHasNestedRenderer(bool value) { hasNestedRenderer = value; }
    internal void SetIsType3Glyph(bool value) { isType3Glyph = value; }
    internal void SetIsNested(bool value) { isNested = value; }
    internal LanvoDex.General.FormFieldFTType GetFieldType() { return fieldType; }
    internal void SetFieldType(LanvoDex.General.FormFieldFTType value) { fieldType = value; }

    // The form XObject settings ContentHelper.PaintContent passes from a renderer to the renderer of a form it
    // draws (062 ImageXObject.RenderImageLayout sets the same on PageContentRenderer: IsTransparencyGroup,
    // ParentRenderer, IsInTextObject, IsFillSuspended, FillAlpha/StrokeAlpha, IsInlineImage, IsClipApplied).
    private bool formMode;
    private bool transparencyFixed;
    private bool inverted;
    private Matrix initialTransform;
    internal Matrix ParentTransform { get; set; }
    internal void SetFormMode(bool value) { formMode = value; }
    internal void SetParent(GraphicsRenderer value) { parentRenderer = value; }
    internal bool GetTransparency() { return isFilling; }
    internal void SetTransparency(bool value) { isFilling = value; }
    internal bool IsTransparencyFixed() { return transparencyFixed; }
    internal void SetMasked(bool value) { transparencyFixed = value; }
    internal bool GetInverted() { return inverted; }
    // The cm operator is skipped while this is set (062's copy tests IsClipApplied, the same flag, at the same place).
    internal bool IsMatrixLocked() { return inverted; }
    internal bool SkipTransform() { return inverted; }

    // The d operator (operator 34 of ContentOperatorCodes; 062's copy: SetDashArray at its operator 33, the table
    // there starting one lower): keeps the operands for the pen.
    private void MoveTo(string[] operands)
    {
        if (operands != null && operands.Length > 0)
        {
            dashArray = operands;
        }
    }
    internal void SetInverted(bool value) { inverted = value; }
    internal int GetOpacity() { return fillAlphaValue; }
    internal int GetFillOpacity() { return fillAlphaMax; }
    internal void SetOpacity(int value) { fillAlphaMax = value; }
    internal void SetIsForm(bool value) { isFormXObject = value; }
    internal void SetInitialTransform(Matrix value) { initialTransform = value; }
    internal void SetCurrentState(ColorState value) { cacheStore = value; }
    internal void SetFillColor(Color color) { cacheStore.FillColor = color; }
    // The stroke colour handed on with the fill colour (062: formRenderer.StrokeColor = renderer.StrokeColor).
    internal Color GetStrokeBrush() { return cacheStore.StrokeColor; }
    internal void SetStrokeBrush(Color color) { cacheStore.StrokeColor = color; }
    // Something was drawn (the form's renderer reports it back to the ContentHelper as IsDirty).
    internal bool HasChanges() { return elementDrawn; }
    // Images are flipped along x instead of y (the same test the image operator makes).
    internal bool IsFlipped() { return hasClip; }
    internal DocumentContext GetContext() { return Document; }

    // The quality switch DocumentContext.RenderScaled sets before rendering (062 PageImageRenderer sets the same
    // as PageContentRenderer.IsPathClipped, which the text operator hands to the font).
    private bool highQuality;
    internal void ᜃ(bool value) { highQuality = value; }

    // The renderer interface (062 PageContentRenderer gives the same answers).
    float IContentRenderer.GetOpacity() { return lineWidth; }
    void IContentRenderer.SetOpacity(float value) { lineWidth = value; }
    bool IContentRenderer.IsVisible() { return suppressed; }
    void IContentRenderer.IsType3Font(bool value) { suppressed = value; }
    PointF IContentRenderer.GetLocation() { return currentPoint; }
    void IContentRenderer.CurrentPoint(PointF point) { currentPoint = point; }
    Matrix IContentRenderer.GetTransform() { return currentMatrix; }

    Color IContentRenderer.GetColor()
    {
        if (cacheStore.StrokeColor.IsEmpty)
        {
            cacheStore.StrokeColor = Color.FromArgb(255, 0, 0, 0);
        }
        return cacheStore.StrokeColor;
    }

    void IContentRenderer.StrokeColor(Color color) { cacheStore.StrokeColor = color; }
    // The paints: the pattern/shading brush when one is set, else the current fill colour; the stroke colour.
    RenderBrush IContentRenderer.GetFillBrush() { return new RenderBrush(fillBrush != null ? fillBrush : new SolidBrush(GetFillColor())); }
    RenderBrush IContentRenderer.GetStrokeBrush() { return new RenderBrush(new SolidBrush(GetStrokeColor())); }
}
