/*
 * Holds the drawing and text state used while painting a page's content onto a GDI+ Graphics
 * surface, and exposes that state through small getter and setter methods. The constructors set up
 * delimiter tables, state stacks and a fresh ColorState. When a Graphics is given, they switch it
 * to point units, and some also switch on anti-aliased text. When bInitialize is true, they also
 * apply page rotation or print scaling. The fill colour, stroke colour and current path all live
 * in the shared ColorState object, so replacing colorState swaps all three together. The font and
 * XObject tables are read lazily from the page's resources and cached. A helper turns a bracketed
 * dash-array string into the float array kept as the current dash pattern.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Render.Font;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
    /// <summary>
    /// Degrees per radian: multiplying an angle in radians by this gives degrees, e.g. Math.PI / 2
    /// * 57.2958 = 90.
    /// </summary>
    private const double ConvertRadian = 180 / Math.PI;
    /// <summary>
    /// Saved GDI+ graphics states; HasSavedStates reports whether any are on it.
    /// </summary>
    private Stack<GraphicsState> gsStack;
    private PointF currentPoint;
    private Graphics graph;
    private Matrix nativeMatrix;
    internal bool IsPendingFlush;
    private bool emptyState;
    private Matrix savedMatrix;
    private Matrix savedState;
    private ActionCollection res;
    private string currentName;
    private char[] closingDelimiters;
    private float fontSize;
    internal Matrix textMatrix;
    private Matrix currentTransform;
    private Stack<Matrix> matrixStack;
    private LineCap lineCap;
    private LineJoin lineJoin;
    private Stack<ColorState> colorStateStack;
    private ResourceDictionary2 resourceDictionary;
    private ResourceDictionary2 parentResources;
    private bool hasType3Font;
    private Type3FontGraphics type3Graphics;
    private bool inTextObject;
    private bool inPath;
    internal PdfDictionary Resources;
    private char[] openingDelimiters;
    private bool strokeEnabled;
    private Brush nonStrokeBrush;
    private List<GraphicsPath> clipPaths;
    private char[] strSeprator;
    private float wordSpacing;
    private float charSpacing;
    private float horizontalScaling;
    private float textLeading;
    private ClipPath2 extGState;
    private float textRise;
    internal PdfPage Page;
    /// <summary>
    /// Filled on the first FontDictionary call and reused afterwards, so later changes to the page
    /// resources are not picked up.
    /// </summary>
    private Dictionary<string, object> fontDictionary;
    private Dictionary<string, object> xObjectDictionary;
    private ColorState colorState;
    private bool pathStarted;
    private bool hasClip;
    private bool visibleField;
    private FormFieldFTType formFieldType;
    private bool renderingForm;
    private PageRenderer parentRenderer;
    private bool printing;
    private bool suppressed;
    private bool graphicsOnly;
    private bool layerBegun;
    private Dictionary<string, object> layerProperties;
    private float currentOpacity;
    private bool layerVisible;
    private bool inMarkedContent;

    /// <summary>
    /// Stays RectangleF.Empty until SetClipBounds stores a region; GetClipBounds returns it
    /// unchanged.
    /// </summary>
    private RectangleF currentArea = RectangleF.Empty;
    /// <summary>
    /// Each of these stacks keeps one kind of saved value, so the current values can be pushed and
    /// later restored.
    /// </summary>
    private Stack<string> savedGsStack = new Stack<string>();
    private Stack<float> savedHScalingStack = new Stack<float>();
    private Stack<float[]> savedDashPatternStack = new Stack<float[]>();
    private Stack<float> savedDashPhaseStack = new Stack<float>();
    private Stack<float> savedFlatnessStack = new Stack<float>();
    private Stack<float> savedRenderingModeStack = new Stack<float>();
    private Stack<bool> savedIsSoftMaskStack = new Stack<bool>();
    private Stack<bool> savedIsOnlySourceAlphaStack = new Stack<bool>();
    private Stack<Brush> savedNonStrokeBrushStack = new Stack<Brush>();
    /// <summary>
    /// Starts at 10, independent of charSpacing, which the constructors set to 0.
    /// </summary>
    private float savedCharacterSpacing = 10;
    private Stack<float> savedCharacterSpacingStack = new Stack<float>();
    private Stack<LineCap> savedLineCapStyleStack = new Stack<LineCap>();
    private Stack<LineJoin> savedLineJoinStyleStack = new Stack<LineJoin>();
    /// <summary>
    /// Empty until BuildUpStmDicFromString replaces it with a parsed dash array.
    /// </summary>
    private float[] currentDashPattern = new float[]{};
    /// <summary>
    /// Starts at 1; GetLineWidth and SetLineWidth read and write this field.
    /// </summary>
    private float currentStrokingAlpha = 1;
    internal string ColorName = "";
    /// <summary>
    /// ColorMode and SetColorMode read and write this value; it starts at 255.
    /// </summary>
    private int alpha = 255;
    /// <summary>
    /// Starts at 255 and is what GetColorMode returns.
    /// </summary>
    private int currentNonStrokingAlpha = 255;
    private Dictionary<string, Brush> textBrushs = new Dictionary<string, Brush>();
    private List<Image> images = new List<Image>();
    private List<PageLayerDefine> layers = new List<PageLayerDefine>();
    private bool needCheckLayer = true;
    private Dictionary<long, object> nodeStyleDict = new Dictionary<long, object>();
    private bool isParseStruct = true;

    internal bool IsSuppressed()
    {
        return this.suppressed;
    }

    internal void SetSuppressed(bool value)
    {
        this.suppressed = value;
    }

    internal List<Image> GetImages()
    {
        return this.images;
    }

    internal bool IsLayerVisible()
    {
        return this.layerVisible;
    }

    internal void SetLayerVisible(bool value)
    {
        this.layerVisible = value;
    }

    internal void SetExtGState(ClipPath2 value)
    {
        this.extGState = value;
    }

    internal ClipPath2 ExtGState()
    {
        return this.extGState;
    }

    public bool IsPrinting()
    {
        return this.printing;
    }

    public void SetPrinting(bool value)
    {
        this.printing = value;
    }

    private string GetCurrentName()
    {
        return this.currentName;
    }

    private void SetCurrentName(string value)
    {
        this.currentName = value;
    }

    internal bool IsTextObject()
    {
        return this.inTextObject;
    }

    internal void SetTextObject(bool value)
    {
        this.inTextObject = value;
    }

    internal bool IsInPath()
    {
        return this.inPath;
    }

    internal void SetInPath(bool value)
    {
        this.inPath = value;
    }

    internal int ColorMode()
    {
        return this.alpha;
    }

    internal void SetColorMode(int value)
    {
        this.alpha = value;
    }

    internal int GetColorMode()
    {
        return this.currentNonStrokingAlpha;
    }

    internal bool HasType3Font()
    {
        return this.hasType3Font;
    }

    internal void SetHasType3Font(bool value)
    {
        this.hasType3Font = value;
    }

    internal Type3FontGraphics GetType3Graphics()
    {
        return this.type3Graphics;
    }

    internal void SetType3Graphics(Type3FontGraphics value)
    {
        this.type3Graphics = value;
    }

    public ResourceDictionary2 GetParentResources()
    {
        return this.parentResources;
    }

    public ResourceDictionary2 GetResourceDictionary()
    {
        return this.resourceDictionary;
    }

    internal bool IsStrokeEnabled()
    {
        return this.strokeEnabled;
    }

    internal void SetStrokeEnabled(bool value)
    {
        this.strokeEnabled = value;
    }

    public PointF CurrentPoint()
    {
        return this.currentPoint;
    }

    public void SetCurrentPoint(PointF value)
    {
        this.currentPoint = value;
    }

    public Matrix CurrentTransform()
    {
        return this.currentTransform;
    }

    public float GetFontSize()
    {
        return this.fontSize;
    }

    public void SetFontSize(float value)
    {
        this.fontSize = value;
    }

    /// <summary>
    /// Returns currentStrokingAlpha, so a renderer whose value was never set reports 1.
    /// </summary>
    internal float GetLineWidth()
    {
        return this.currentStrokingAlpha;
    }

    internal void SetLineWidth(float value)
    {
        this.currentStrokingAlpha = value;
    }

    internal void SetClipBounds(RectangleF value)
    {
        this.currentArea = value;
    }

    internal RectangleF GetClipBounds()
    {
        return this.currentArea;
    }

    internal void SetFormFieldType(FormFieldFTType value)
    {
        this.formFieldType = value;
    }

    internal FormFieldFTType FormFieldType()
    {
        return this.formFieldType;
    }

    /// <summary>
    /// Reads the stored colour through oow. If it is Color.Empty, it passes opaque black to oox and
    /// reads again, so callers are handed black rather than an empty colour.
    /// </summary>
    internal Color FillColor()
    {
        Color color = this.colorState.oow();
        if (color.IsEmpty)
            this.colorState.oox(Color.FromArgb(255, 0, 0, 0));
        return this.colorState.oow();
    }

    internal void SetFillColor(Color value)
    {
        this.colorState.oox(value);
    }

    internal ColorState GetPaintState()
    {
        return this.colorState;
    }

    public Graphics GetGraphics()
    {
        return this.graph;
    }

    /// <summary>
    /// The path is kept inside the ColorState, not on the renderer, so it follows whichever
    /// ColorState is current.
    /// </summary>
    private GraphicsPath CurrentPath()
    {
        return this.GetPaintState().opa();
    }

    private void SetCurrentPath(GraphicsPath value)
    {
        this.GetPaintState().oov(value);
    }

    /// <summary>
    /// Mirrors FillColor for the stroke side: if ooy yields an empty colour, opaque black is passed
    /// to oov before reading again.
    /// </summary>
    public Color StrokeColor()
    {
        Color color = this.colorState.ooy();
        if (color.IsEmpty)
            this.colorState.oov(Color.FromArgb(255, 0, 0, 0));
        return this.colorState.ooy();
    }

    public void SetStrokeColor(Color value)
    {
        this.colorState.oov(value);
    }

    internal float GetCharSpacing()
    {
        return this.charSpacing;
    }

    internal void SetCharSpacing(float value)
    {
        this.charSpacing = value;
    }

    public float GetHorizontalScaling()
    {
        return this.horizontalScaling;
    }

    public void SetHorizontalScaling(float value)
    {
        this.horizontalScaling = value;
    }

    private float GetTextLeading()
    {
        return this.textLeading;
    }

    private void SetTextLeading(float value)
    {
        this.textLeading = value;
    }

    internal float GetTextRise()
    {
        return this.textRise;
    }

    internal void SetTextRise(float value)
    {
        this.textRise = value;
    }

    /// <summary>
    /// Needs Page to be set, because the first call reads its resources through wyd. A renderer
    /// built without a page would throw here.
    /// </summary>
    internal Dictionary<string, object> FontDictionary()
    {
        if (this.fontDictionary == null)
            this.fontDictionary = GetNestedDictionary((PdfDictionary)this.Page.wyd().GetResources(), PdfNamedAction.b("", 11));
        return this.fontDictionary;
    }

    /// <summary>
    /// Cached the same way as FontDictionary; the first call also needs a non-null Page.
    /// </summary>
    internal Dictionary<string, object> GetXObjectDictionary()
    {
        if (this.xObjectDictionary == null)
            this.xObjectDictionary = GetNestedDictionary((PdfDictionary)this.Page.wyd().GetResources(), PdfNamedAction.b("", 11));
        return this.xObjectDictionary;
    }

    /// <summary>
    /// True once at least one GraphicsState has been pushed on gsStack.
    /// </summary>
    private bool HasSavedStates()
    {
        return this.gsStack.Count > 0;
    }

    internal bool HasClip()
    {
        return this.hasClip;
    }

    internal PdfPage GetPage()
    {
        return this.Page;
    }

    internal bool IsVisibleField()
    {
        return this.visibleField;
    }

    internal void SetVisibleField(bool value)
    {
        this.visibleField = value;
    }

    internal bool IsRenderingForm()
    {
        return this.renderingForm;
    }

    internal void SetRenderingForm(bool value)
    {
        this.renderingForm = value;
    }

    internal PageRenderer GetParentRenderer()
    {
        return this.parentRenderer;
    }

    internal void SetParentRenderer(PageRenderer value)
    {
        this.parentRenderer = value;
    }

    /// <summary>
    /// Initializes a new instance of the PageRenderer class
    /// </summary>
    public PageRenderer(Graphics graph, ResourceDictionary2 dictate, bool graphicsOnly)
    {
        // Page and res are left null by this constructor, so members that read the page, such as
        // FontDictionary, cannot be used. A null graph throws when PageUnit is set.
        this.strSeprator = new char[] { '(', ')', '[', ']', '<', '>' };
        this.openingDelimiters = new char[] { '(', '[', '<' };
        this.closingDelimiters = new char[] { ')', ']', '>' };
        this.charSpacing = 0f;
        this.matrixStack = new Stack<Matrix>();
        this.colorStateStack = new Stack<ColorState>();
        this.horizontalScaling = 100f;
        this.colorState = new ColorState();
        this.resourceDictionary = dictate;
        this.graph = graph;
        this.gsStack = new Stack<GraphicsState>();
        this.currentPoint = PointF.Empty;
        // Setting PageUnit to Point makes one unit on the Graphics one point.
        graph.PageUnit = GraphicsUnit.Point;
        this.graphicsOnly = graphicsOnly;
    }

    /// <summary>
    /// Initializes a new instance of the PageRenderer class
    /// </summary>
    public PageRenderer(ActionCollection resource, ResourceDictionary2 dictate, Graphics graph, PdfPage pg, bool bInitialize, PdfPrintPageScaling printScaling)
    {
        // Unlike the other Graphics-taking constructors, this one leaves TextRenderingHint
        // unchanged.
        this.strSeprator = new char[] { '(', ')', '[', ']', '<', '>' };
        this.openingDelimiters = new char[] { '(', '[', '<' };
        this.closingDelimiters = new char[] { ')', ']', '>' };
        this.charSpacing = 0f;
        this.matrixStack = new Stack<Matrix>();
        this.colorStateStack = new Stack<ColorState>();
        this.horizontalScaling = 100f;
        this.colorState = new ColorState();
        this.res = resource;
        this.resourceDictionary = dictate;
        this.graph = graph;
        this.gsStack = new Stack<GraphicsState>();
        this.currentPoint = PointF.Empty;
        graph.PageUnit = GraphicsUnit.Point;
        this.Page = pg;
        // With bInitialize false, no print scaling is applied and the Graphics keeps its existing
        // transform.
        if (bInitialize)
            ApplyPrintScaling(pg, printScaling);
    }

    /// <summary>
    /// Initializes a new instance of the PageRenderer class
    /// </summary>
    public PageRenderer(ActionCollection resource, ResourceDictionary2 dictate, Graphics graph, PdfPage pg, bool bInitialize)
    {
        // The hint is set before any null check, so this constructor requires a non-null graph.
        graph.TextRenderingHint = TextRenderingHint.AntiAlias;
        this.strSeprator = new char[] { '(', ')', '[', ']', '<', '>' };
        this.openingDelimiters = new char[] { '(', '[', '<' };
        this.closingDelimiters = new char[] { ')', ']', '>' };
        this.charSpacing = 0f;
        this.matrixStack = new Stack<Matrix>();
        this.colorStateStack = new Stack<ColorState>();
        this.horizontalScaling = 100f;
        this.colorState = new ColorState();
        this.res = resource;
        this.resourceDictionary = dictate;
        this.graph = graph;
        this.gsStack = new Stack<GraphicsState>();
        this.currentPoint = PointF.Empty;
        graph.PageUnit = GraphicsUnit.Point;
        this.Page = pg;
        if (bInitialize)
            ApplyPageRotation(pg);
    }

    /// <summary>
    /// Initializes a new instance of the PageRenderer class
    /// </summary>
    public PageRenderer(ActionCollection resource, ResourceDictionary2 dictate, Graphics graph, PdfPage pg, bool bInitialize, ResourceDictionary2 parentDictate)
    {
        // The only Graphics-taking constructor that accepts a null graph: both Graphics settings
        // are skipped when it is null.
        if (graph != null)
            graph.TextRenderingHint = TextRenderingHint.AntiAlias;
        this.strSeprator = new char[] { '(', ')', '[', ']', '<', '>' };
        this.openingDelimiters = new char[] { '(', '[', '<' };
        this.closingDelimiters = new char[] { ')', ']', '>' };
        this.charSpacing = 0f;
        this.matrixStack = new Stack<Matrix>();
        this.colorStateStack = new Stack<ColorState>();
        this.horizontalScaling = 100f;
        this.colorState = new ColorState();
        this.res = resource;
        this.resourceDictionary = dictate;
        // Stored so GetParentResources can return the enclosing resource dictionary next to the
        // local one.
        this.parentResources = parentDictate;
        this.graph = graph;
        this.gsStack = new Stack<GraphicsState>();
        this.currentPoint = PointF.Empty;
        if (graph != null)
            graph.PageUnit = GraphicsUnit.Point;
        this.Page = pg;
        if (bInitialize)
            ApplyPageRotation(pg);
    }

    /// <summary>
    /// Initializes a new instance of the PageRenderer class
    /// </summary>
    public PageRenderer(ActionCollection resource, ResourceDictionary2 dictate, PdfPage pg)
    {
        // Only the resources and the page are set. The stacks, colorState and delimiter arrays
        // stay null, so colour, path or state-stack members throw NullReferenceException on an
        // instance built this way.
        this.res = resource;
        this.resourceDictionary = dictate;
        this.Page = pg;
    }

    private void BuildUpStmDicFromString(string[] args)
    {
        // A null or empty argument array leaves the current dash pattern unchanged; only the first
        // argument is read.
        if (args == null)
            return;
        if (args.Length > 0)
            currentDashPattern = GetFloatListFromString(args[0]);
    }

    private float[] GetFloatListFromString(string text)
    {
        // This empty array is what a string with no usable numbers yields.
        float[] result = new float[0];
        // Strips all leading '[' and trailing ']' characters, so "[3 2]" becomes "3 2" and "[]"
        // becomes an empty string.
        text = text.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' });
        text = text.Replace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        // Only single spaces separate values; repeated spaces produce empty parts, which the loop
        // skips.
        string[] parts = text.Split(new char[] { ' ' });
        List<float> values = new List<float>();
        if (parts.Length <= 0)
            return result;
        foreach (string part in parts)
        {
            if (part == "")
                continue;
            try
            {
                // float.Parse follows the current culture. A part it cannot read throws, and the
                // catch below drops that part quietly.
                float value = float.Parse(part);
                // Zero and negative entries are discarded, so "[3 0 2]" gives {3, 2}.
                if (value > 0f)
                    values.Add(value);
            }
            catch (Exception)
            {
            }
        }
        // A single value is doubled, so "[3]" gives {3, 3}: equal dash and gap lengths.
        if (values.Count == 1)
            values.Add(values[0]);
        result = new float[values.Count];
        for (int i = 0; i < values.Count; i++)
            result[i] = values[i];
        return result;
    }
}
