/*
 * Holds the drawing state used to render a parsed content element list onto a System.Drawing
 * Graphics surface. That state includes the current point, matrices, line and text settings,
 * colors, clip data and lazily built resource lookups, and many values have a companion stack. The
 * constructors wire the element list, resource dictionaries, Graphics and page renderer together.
 * Depending on the overload and its render flag, they then call PrintPage or ApplyPageRotation to
 * set up the page transform. The many small get/set pairs expose this state to the rest of the
 * partial class and to IDrawingOptions callers.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.General.Render.Font;

internal partial class ContentRenderer : IDisposable, IDrawingOptions
{
    /// <summary>
    /// Multiplying an angle in radians by this gives degrees; for example, π/2 × 57.2958 ≈ 90.
    /// </summary>
    private const double DegreesPerRadian = 180.0 / Math.PI;
    /// <summary>
    /// HasSavedStates reports whether this stack holds anything, so it must be created (by the full
    /// constructors) before that check runs.
    /// </summary>
    private Stack<GraphicsState> graphicsStateStack;
    private PointF currentPoint;
    private Graphics graphics;
    private Matrix baseMatrix;
    /// <summary>
    /// Stays Empty until SetCropBox stores a real box.
    /// </summary>
    private RectangleF cropBox = RectangleF.Empty;
    internal bool IsPathOpen;
    private bool isClipping;
    private Matrix pendingMatrix;
    private Matrix textMatrix;
    private ContentElementList contentElements;
    private string currentFontName;
    private char[] closingBrackets;
    private float lineWidth;
    internal Matrix ctm;
    private Matrix currentMatrix;
    private Stack<Matrix> matrixStack;
    /// <summary>
    /// Each of these stacks holds one kind of state value and starts empty, so saving and restoring
    /// a value means pushing and popping the matching stack.
    /// </summary>
    private Stack<string> fontNameStack = new Stack<string>();
    private Stack<float> lineWidthStack = new Stack<float>();
    private Stack<float> charSpacingStack = new Stack<float>();
    private Stack<string[]> dashArrayStack = new Stack<string[]>();
    private Stack<float> dashPhaseStack = new Stack<float>();
    private Stack<float> characterSpacingStack = new Stack<float>();
    private Stack<float> fontSizeStack = new Stack<float>();
    private Stack<bool> fillStack = new Stack<bool>();
    private Stack<bool> knockoutStack = new Stack<bool>();
    private Stack<Brush> brushStack = new Stack<Brush>();
    /// <summary>
    /// Starts at 10, while lineWidth2 below starts at 1; the other numeric settings start at zero
    /// unless a constructor sets them.
    /// </summary>
    private float miterLimit = 10f;
    private Stack<float> leadingStack = new Stack<float>();
    private Stack<LineCap> lineCapStack = new Stack<LineCap>();
    private LineCap lineCap;
    private Stack<LineJoin> lineJoinStack = new Stack<LineJoin>();
    private LineJoin lineJoin;
    private string[] dashArray;
    private float lineWidth2 = 1f;
    private Stack<ColorState> clipStack;
    private ResourceDictionary2 resources;
    private ResourceDictionary2 parentResources;
    private bool hasClipPath;
    private Type3FontGraphics type3Graphics;
    private bool hasStroke;
    private bool isShapeOpen;
    internal PdfDictionary resources2;
    internal string LastName = "";
    private int alphaCap = 255;
    private int alphaLimit = 255;
    private char[] openingBrackets;
    private bool isMarked;
    private Brush fillBrush;
    /// <summary>
    /// Brushes cached by string key, separate from the brushStack used for save/restore.
    /// </summary>
    private Dictionary<string, Brush> brushCache = new Dictionary<string, Brush>();
    private List<GraphicsPath> pathList;
    private char[] contentChars;
    private float characterSpacing;
    private float leading;
    private float horizontalScaling;
    private float fontSize;
    private ClipRegion clipRegion;
    private float characterSpacing2;
    internal PageImageRenderer page;
    private Dictionary<string, object> fontDictionary;
    private Dictionary<string, object> shadingDictionary;
    private ColorState activeClip;
    private bool clipPending;
    private bool clipMode;
    private bool isHidden;
    private FormFieldFTType fieldType;
    private bool isInvisible;
    private ContentRenderer parentRenderer;
    private bool forceRender;
    private bool isInline;
    private List<Image> images = new List<Image>();
    private bool isPrinting;
    private List<PageLayerDefine> layerDefinitions = new List<PageLayerDefine>();
    private bool clipTextMode;
    private bool isStrokeEnabled = true;
    private Dictionary<string, object> fontResources;
    /// <summary>
    /// Cache keyed by a long value rather than by resource name like the dictionaries above.
    /// </summary>
    private Dictionary<long, object> colorSpaceCache = new Dictionary<long, object>();
    private float opacity;
    private bool hasPendingText;
    private int renderDepth;
    private bool isDisposed;
    private bool contentVisible = true;

    /// <summary>
    /// Minimal Graphics-based constructor: it applies no page transform and sets no element list.
    /// It is the only overload that records the print flag.
    /// </summary>
    public ContentRenderer(Graphics g, ResourceDictionary2 destination, bool isPrint)
    {
        // PDF delimiters for literal strings, arrays and hex strings; the opening and closing
        // arrays keep the same pair order, so index i of one matches index i of the other.
        contentChars = new char[] { '(', ')', '[', ']', '<', '>' };
        openingBrackets = new char[] { '(', '[', '<' };
        closingBrackets = new char[] { ')', ']', '>' };
        leading = 0;
        matrixStack = new Stack<Matrix>();
        clipStack = new Stack<ColorState>();
        horizontalScaling = 100f;
        activeClip = new ColorState();
        // One page unit becomes one point (1/72 inch), the same size as a PDF user-space unit, so
        // content coordinates can be drawn without rescaling.
        g.PageUnit = GraphicsUnit.Point;
        graphics = g;
        resources = destination;
        graphicsStateStack = new Stack<GraphicsState>();
        currentPoint = PointF.Empty; //'*PointF是结构，EMPTY是每次结构中的字段（结构中的字段公开成public static readonly），这是表示一个只有成员X，Y初始化为0（float的默认初始化）的结构。
        isPrinting = isPrint;

    }

    /// <summary>
    /// Unlike the other rendering overloads, this one leaves the text rendering hint alone. When
    /// render is true it hands the page and scaling mode to PrintPage, which runs only after every
    /// field above is set.
    /// </summary>
    public ContentRenderer(ContentElementList elements, ResourceDictionary2 destination, Graphics g, PageImageRenderer pageRenderer, bool render, PdfPrintPageScaling scaling)
    {
        contentChars = new char[] { '(', ')', '[', ']', '<', '>' };
        openingBrackets = new char[] { '(', '[', '<' };
        closingBrackets = new char[] { ')', ']', '>' };
        leading = 0;
        matrixStack = new Stack<Matrix>();
        clipStack = new Stack<ColorState>();
        horizontalScaling = 100f;
        activeClip = new ColorState();
        contentElements = elements;
        resources = destination;
        graphics = g;
        graphicsStateStack = new Stack<GraphicsState>();
        currentPoint = PointF.Empty; //'*PointF是结构，EMPTY是每次结构中的字段（结构中的字段公开成public static readonly），这是表示一个只有成员X，Y初始化为0（float的默认初始化）的结构。
        g.PageUnit = GraphicsUnit.Point;
        page = pageRenderer;

        if (render)
            PrintPage(pageRenderer, scaling);
    }

    /// <summary>
    /// Switches text to anti-aliased output. When render is true it places the origin with
    /// ApplyPageRotation instead of PrintPage.
    /// </summary>
    public ContentRenderer(ContentElementList elements, ResourceDictionary2 destination, Graphics g, PageImageRenderer pageRenderer, bool render)
    {
        g.TextRenderingHint = TextRenderingHint.AntiAlias;
        contentChars = new char[] { '(', ')', '[', ']', '<', '>' };
        openingBrackets = new char[] { '(', '[', '<' };
        closingBrackets = new char[] { ')', ']', '>' };
        leading = 0;
        matrixStack = new Stack<Matrix>();
        clipStack = new Stack<ColorState>();
        horizontalScaling = 100f;
        activeClip = new ColorState();
        contentElements = elements;
        resources = destination;
        graphics = g;
        graphicsStateStack = new Stack<GraphicsState>();
        currentPoint = PointF.Empty; //'*PointF是结构，EMPTY是每次结构中的字段（结构中的字段公开成public static readonly），这是表示一个只有成员X，Y初始化为0（float的默认初始化）的结构。
        g.PageUnit = GraphicsUnit.Point;
        page = pageRenderer;
        if (render)
            ApplyPageRotation(pageRenderer);
    }

    /// <summary>
    /// The only overload that tolerates a null Graphics, guarding both Graphics calls, and the only
    /// one that stores the parent resource dictionary returned by GetParentResources.
    /// </summary>
    public ContentRenderer(ContentElementList elements, ResourceDictionary2 destination, Graphics g, PageImageRenderer pageRenderer, bool render, ResourceDictionary2 adjusterDestination)
    {
        if (g != null)
        {
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
        }
        contentChars = new char[] { '(', ')', '[', ']', '<', '>' };
        openingBrackets = new char[] { '(', '[', '<' };
        closingBrackets = new char[] { ')', ']', '>' };
        leading = 0;
        matrixStack = new Stack<Matrix>();
        clipStack = new Stack<ColorState>();
        horizontalScaling = 100f;
        activeClip = new ColorState();
        contentElements = elements;
        resources = destination;
        parentResources = adjusterDestination;
        graphics = g;
        graphicsStateStack = new Stack<GraphicsState>();
        currentPoint = PointF.Empty; //'*PointF是结构，EMPTY是每次结构中的字段（结构中的字段公开成public static readonly），这是表示一个只有成员X，Y初始化为0（float的默认初始化）的结构。
        if (g != null)
            g.PageUnit = GraphicsUnit.Point;
        page = pageRenderer;
        // Calling ApplyPageRotation with a null Graphics would fail, so render should be false
        // whenever g is null.
        if (render)
            ApplyPageRotation(pageRenderer);
    }

    /// <summary>
    /// Lightweight constructor that only records content, resources and page. The stacks,
    /// activeClip, graphics and the delimiter arrays stay null, and horizontalScaling stays 0.
    /// Members that touch them, such as GetStrokeColor or HasSavedStates, cannot be used on such an
    /// instance.
    /// </summary>
    public ContentRenderer(ContentElementList elements, ResourceDictionary2 destination, PageImageRenderer pageRenderer)
    {
        contentElements = elements;
        resources = destination;
        page = pageRenderer;
    }

    internal bool IsInline()
    {
        return isInline;
    }

    internal void SetInline(bool value)
    {
        isInline = value;
    }

    internal List<Image> GetImages()
    {
        return images;
    }

    internal bool HasPendingText()
    {
        return hasPendingText;
    }

    internal void SetHasPendingText(bool value)
    {
        hasPendingText = value;
    }

    internal void SetClipRegion(ClipRegion value)
    {
        clipRegion = value;
    }

    internal ClipRegion GetClipRegion()
    {
        return clipRegion;
    }

    /// <summary>
    /// IsDashed and Opacity(bool) read and write the forceRender flag.
    /// </summary>
    public bool IsDashed()
    {
        return forceRender;
    }

    public void Opacity(bool value)
    {
        forceRender = value;
    }

    private string GetCurrentFontName()
    {
        return currentFontName;
    }

    private void SetCurrentFontName(string value)
    {
        currentFontName = value;
    }

    internal bool HasStroke()
    {
        return hasStroke;
    }

    internal void SetHasStroke(bool value)
    {
        hasStroke = value;
    }

    internal bool IsShapeOpen()
    {
        return isShapeOpen;
    }

    internal void SetShapeOpen(bool value)
    {
        isShapeOpen = value;
    }

    internal int GetAlphaCap()
    {
        return alphaCap;
    }

    internal void SetAlphaCap(int value)
    {
        alphaCap = value;
    }

    internal int GetAlphaLimit()
    {
        return alphaLimit;
    }

    internal bool HasClipPath()
    {
        return hasClipPath;
    }

    internal void SetHasClipPath(bool value)
    {
        hasClipPath = value;
    }

    internal Type3FontGraphics GetType3Graphics()
    {
        return type3Graphics;
    }

    internal void SetType3Graphics(Type3FontGraphics value)
    {
        type3Graphics = value;
    }

    public ResourceDictionary2 GetParentResources()
    {
        return parentResources;
    }

    /// <summary>
    /// Returns the resource dictionary passed to the constructor as destination.
    /// </summary>
    public ResourceDictionary2 Dash()
    {
        return resources;
    }

    internal bool IsMarked()
    {
        return isMarked;
    }

    internal void SetMarked(bool value)
    {
        isMarked = value;
    }

    public PointF Center()
    {
        return currentPoint;
    }

    public void SetCurrentPoint(PointF value)
    {
        currentPoint = value;
    }

    public Matrix GetCurrentMatrix()
    {
        return currentMatrix;
    }

    public float Thickness()
    {
        return lineWidth;
    }

    public void Thickness(float value)
    {
        lineWidth = value;
    }

    internal float GetLineWidth2()
    {
        return lineWidth2;
    }

    internal void SetLineWidth2(float value)
    {
        lineWidth2 = value;
    }

    internal void SetCropBox(RectangleF value)
    {
        cropBox = value;
    }

    internal RectangleF GetCropBox()
    {
        return cropBox;
    }

    internal void SetFieldType(FormFieldFTType value)
    {
        fieldType = value;
    }

    internal FormFieldFTType GetFieldType()
    {
        return fieldType;
    }

    /// <summary>
    /// When pmj yields Color.Empty, opaque black is handed to pmk and pmj is read again. The color
    /// returned is therefore what pmj yields after that write, not the empty value.
    /// </summary>
    internal Color GetStrokeColor()
    {
        Color color = activeClip.pmj();
        if (color.IsEmpty)
        {
            activeClip.pmk(Color.FromArgb(255, 0, 0, 0));
        }
        return activeClip.pmj();
    }

    internal void SetStrokeColor(Color value)
    {
        activeClip.pmk(value);
    }

    internal ColorState GetActiveClip()
    {
        return activeClip;
    }

    public Graphics GetGraphics()
    {
        return graphics;
    }

    /// <summary>
    /// The current path is kept inside the active ColorState, so replacing activeClip also changes
    /// which path this returns.
    /// </summary>
    private GraphicsPath GetCurrentPath()
    {
        return GetActiveClip().pmn();
    }

    private void SetCurrentPath(GraphicsPath value)
    {
        GetActiveClip().pmi(value);
    }

    /// <summary>
    /// Same fallback as GetStrokeColor, but through pml and pmi: an empty color is replaced with
    /// opaque black before it is returned.
    /// </summary>
    public Color Tint()
    {
        Color color = activeClip.pml();
        if (color.IsEmpty)
        {
            activeClip.pmi(Color.FromArgb(255, 0, 0, 0));
        }
        return activeClip.pml();
    }

    public void SetTint(Color value)
    {
        activeClip.pmi(value);
    }

    internal float GetLeading()
    {
        return leading;
    }

    internal void SetLeading(float value)
    {
        leading = value;
    }

    /// <summary>
    /// Returns horizontalScaling, which the full constructors set to 100.
    /// </summary>
    public float Opacity()
    {
        return horizontalScaling;
    }

    public void SetHorizontalScaling(float value)
    {
        horizontalScaling = value;
    }

    private float GetFontSize()
    {
        return fontSize;
    }

    private void SetFontSize(float value)
    {
        fontSize = value;
    }

    internal float GetCharacterSpacing2()
    {
        return characterSpacing2;
    }

    internal void SetCharacterSpacing2(float value)
    {
        characterSpacing2 = value;
    }

    /// <summary>
    /// Built on first call from the page's "ColorSpace" resource entry, then cached. Later changes
    /// to the page resources are not picked up, and page must be set before the first call.
    /// </summary>
    internal Dictionary<string, object> GetColorSpaces()
    {
        if (fontDictionary == null)
        {
            fontDictionary = ToNamedDictionary((PdfDictionary)page.Page().GetResources(), "ColorSpace");
        }
        return fontDictionary;
    }

    /// <summary>
    /// Same lazy, cached lookup as GetColorSpaces, but for the "Properties" entry.
    /// </summary>
    internal Dictionary<string, object> GetProperties()
    {
        if (shadingDictionary == null)
        {
            shadingDictionary = ToNamedDictionary((PdfDictionary)page.Page().GetResources(), "Properties");
        }
        return shadingDictionary;
    }

    private bool HasSavedStates()
    {
        return graphicsStateStack.Count > 0;
    }

    internal bool IsClipMode()
    {
        return clipMode;
    }

    internal PageImageRenderer GetPage()
    {
        return page;
    }

    internal bool IsClipPending()
    {
        return clipPending;
    }

    internal void SetClipPending(bool value)
    {
        clipPending = value;
    }

    internal bool IsHidden()
    {
        return isHidden;
    }

    internal void SetHidden(bool value)
    {
        isHidden = value;
    }

    internal bool IsInvisible()
    {
        return isInvisible;
    }

    internal void SetInvisible(bool value)
    {
        isInvisible = value;
    }

    internal ContentRenderer GetParentRenderer()
    {
        return parentRenderer;
    }

    internal void SetParentRenderer(ContentRenderer value)
    {
        parentRenderer = value;
    }

    internal Matrix GetBaseMatrix()
    {
        return baseMatrix;
    }

    internal void SetBaseMatrix(Matrix value)
    {
        baseMatrix = value;
    }

    /// <summary>
    /// The loop body runs at most once because of the break. A null or zero-length array leaves the
    /// previous dashArray in place, so the dash pattern is never cleared through this method.
    /// </summary>
    private void SetDashArray(string[] values)
    {
        while (values != null)
        {
            if (values.Length > 0)
            {
                dashArray = values;
            }
            break;
        }
    }

    /// <summary>
    /// Adds translations and rotations to the Graphics transform that is already set, so it must
    /// run once per Graphics before content is drawn. Each System.Drawing call here is prepended,
    /// so the last call applied is the first to act on drawn points.
    /// </summary>
    internal void ApplyPageRotation(PageImageRenderer pageRenderer)
    {
        switch (pageRenderer.Rotation())
        {
            case PdfPageRotateAngle.RotateAngle0:
                {
                    // For an unrotated page, the origin moves down to the bottom of the visible
                    // area. This lets content measured upward from the bottom land on the surface;
                    // for example, with a visible height of 792, y = 0 maps to 792.
                    RectangleF clipBounds = graphics.VisibleClipBounds;
                    graphics.TranslateTransform(0, clipBounds.Bottom);
                    break;
                }
            case PdfPageRotateAngle.RotateAngle90:
                // Translating by (0, 0) has no effect; only the 90° rotation about the current
                // origin applies.
                graphics.TranslateTransform(0, 0);
                graphics.RotateTransform(90f);
                break;
            case PdfPageRotateAngle.RotateAngle180:
                {
                    // Moving right by the visible width before rotating 180° keeps content flipped
                    // around into the visible area.
                    RectangleF clipBounds = graphics.VisibleClipBounds;
                    graphics.TranslateTransform(clipBounds.Width, 0);
                    graphics.RotateTransform(180f);
                    break;
                }
            case PdfPageRotateAngle.RotateAngle270:
                {
                    // Both offsets come from the visible clip bounds read before this case rotates
                    // anything.
                    RectangleF clipBounds = graphics.VisibleClipBounds;
                    float right = clipBounds.Right;
                    RectangleF clipBounds2 = graphics.VisibleClipBounds;
                    graphics.TranslateTransform(right, clipBounds2.Bottom);
                    graphics.RotateTransform(270f);
                    break;
                }
        }
        // If the page bounds start at (0, 0), no offset is needed and the method stops here.
        RectangleF bounds = pageRenderer.GetBounds();
        if (bounds.X == 0f && pageRenderer.GetBounds().Top == 0f)
            return;
        float offsetX = pageRenderer.GetBounds().X;
        float offsetY = pageRenderer.GetBounds().Y;
        // Negative extents mean the bounds were given from the far corner, so the extent is added
        // back. For X=10, Y=20, Width=100, Height=-50: offsetX stays 10, offsetY becomes 20 − 50 =
        // −30, and the translation is (−10, −30).
        if (pageRenderer.GetBounds().Height < 0f)
            offsetY += pageRenderer.GetBounds().Height;
        if (pageRenderer.GetBounds().Width < 0f)
            offsetX += pageRenderer.GetBounds().Width;
        // X is subtracted while Y is added as it stands, because the y axis direction was already
        // set by the rotation cases above.
        if (offsetX != 0f || offsetY != 0f)
            graphics.TranslateTransform(-offsetX, offsetY);
    }
}
