internal partial class PageContentRenderer : System.IDisposable, IContentRenderer
{
    /// <summary>
    /// Sets up a renderer for a bare Graphics with no content operations or page context, so
    /// currentPage stays null and Fonts or XObjects would dereference it. Only this constructor
    /// stores A_2, in isPrinting, and it does not set a text rendering hint.
    /// </summary>
    public PageContentRenderer(System.Drawing.Graphics A_0, sprᰪ A_1, bool A_2)
    {
        // openDelimiters and closeDelimiters are index-aligned, so openDelimiters[i] pairs with
        // closeDelimiters[i]; for example '[' at index 1 pairs with ']' at index 1, and delimiters
        // holds all six.
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        openDelimiters = new char[] { '(', '[', '<' };
        closeDelimiters = new char[] { ')', ']', '>' };
        characterSpacing = 0f;
        matrixStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.Matrix>();
        colorStateStack = new System.Collections.Generic.Stack<ColorState>();
        // Horizontal scale starts at 100 while character spacing starts at 0; both are read back
        // through HorizontalScale and WordSpacing.
        horizontalScale = 100f;
        // A fresh ColorState is used; FillColor and GetColor turn an empty color in it into opaque
        // black when it is first read.
        currentState = new ColorState();
        resources = A_1;
        graphics = A_0;
        graphicsStateStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsState>();
        currentPoint = System.Drawing.PointF.Empty;
        // Changing PageUnit alters the caller's Graphics object itself, so every later coordinate
        // drawn on it is read in points (1/72 inch) rather than pixels.
        A_0.PageUnit = System.Drawing.GraphicsUnit.Point;
        isPrinting = A_2;
    }
    /// <summary>
    /// This is the print-scaling variant: ApplyPrintScaling runs only when A_4 is true, and only
    /// after graphics, currentPage and all stacks are assigned. Unlike the next two constructors,
    /// it leaves TextRenderingHint unchanged.
    /// </summary>
    public PageContentRenderer(OperationCollection A_0, sprᰪ A_1, System.Drawing.Graphics A_2, sprẌ A_3, bool A_4, LanvoDex.PdfPrintPageScaling A_5)
    {
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        openDelimiters = new char[] { '(', '[', '<' };
        closeDelimiters = new char[] { ')', ']', '>' };
        characterSpacing = 0f;
        matrixStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.Matrix>();
        colorStateStack = new System.Collections.Generic.Stack<ColorState>();
        horizontalScale = 100f;
        currentState = new ColorState();
        contentElements = A_0;
        resources = A_1;
        graphics = A_2;
        graphicsStateStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsState>();
        currentPoint = System.Drawing.PointF.Empty;
        A_2.PageUnit = System.Drawing.GraphicsUnit.Point;
        currentPage = A_3;
        if (A_4)
        {
            // It is called last, so anything it touches on this instance is already initialised.
            ApplyPrintScaling(A_3, A_5);
        }
    }
    /// <summary>
    /// Anti-aliased text rendering is set on the Graphics first. When A_4 is true, ApplyRotation
    /// runs with the page context once every field is assigned.
    /// </summary>
    public PageContentRenderer(OperationCollection A_0, sprᰪ A_1, System.Drawing.Graphics A_2, sprẌ A_3, bool A_4)
    {
        A_2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        openDelimiters = new char[] { '(', '[', '<' };
        closeDelimiters = new char[] { ')', ']', '>' };
        characterSpacing = 0f;
        matrixStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.Matrix>();
        colorStateStack = new System.Collections.Generic.Stack<ColorState>();
        horizontalScale = 100f;
        currentState = new ColorState();
        contentElements = A_0;
        resources = A_1;
        graphics = A_2;
        graphicsStateStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsState>();
        currentPoint = System.Drawing.PointF.Empty;
        A_2.PageUnit = System.Drawing.GraphicsUnit.Point;
        currentPage = A_3;
        if (A_4)
        {
            ApplyRotation(A_3);
        }
    }
    /// <summary>
    /// This matches the previous constructor but also stores A_5 as backgroundPage, which
    /// BackgroundPage and GetBackgroundPage return; every other constructor leaves that field null.
    /// </summary>
    public PageContentRenderer(OperationCollection A_0, sprᰪ A_1, System.Drawing.Graphics A_2, sprẌ A_3, bool A_4, sprᰪ A_5)
    {
        A_2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
        openDelimiters = new char[] { '(', '[', '<' };
        closeDelimiters = new char[] { ')', ']', '>' };
        characterSpacing = 0f;
        matrixStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.Matrix>();
        colorStateStack = new System.Collections.Generic.Stack<ColorState>();
        horizontalScale = 100f;
        currentState = new ColorState();
        contentElements = A_0;
        resources = A_1;
        backgroundPage = A_5;
        graphics = A_2;
        graphicsStateStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsState>();
        currentPoint = System.Drawing.PointF.Empty;
        A_2.PageUnit = System.Drawing.GraphicsUnit.Point;
        currentPage = A_3;
        if (A_4)
        {
            ApplyRotation(A_3);
        }
    }
    /// <summary>
    /// Only the content, resources and page are assigned here. graphics, graphicsStateStack,
    /// matrixStack, colorStateStack, currentState and the delimiter arrays stay null, while the
    /// stacks with field initialisers (savedFontNames and the others) still exist.
    /// </summary>
    public PageContentRenderer(OperationCollection A_0, sprᰪ A_1, sprẌ A_2)
    {
        contentElements = A_0;
        resources = A_1;
        currentPage = A_2;
    }
    /// <summary>
    /// The interface members map onto differently named ones: IsVisible returns the isStroked flag
    /// through IsSuppressed().
    /// </summary>
    bool IContentRenderer.IsVisible()
    {
        return this.IsSuppressed();
    }
    /// <summary>
    /// This explicit interface setter writes isStroked through IsSuppressed(bool). It is not the
    /// class's own internal IsType3Font(bool), which writes hasPendingText.
    /// </summary>
    void IContentRenderer.IsType3Font(bool A_0)
    {
        this.IsSuppressed(A_0);
    }
    /// <summary>
    /// Each property here is a pair of overloads, where the parameterless form reads the field and
    /// the one-argument form writes it.
    /// </summary>
    private string FontName()
    {
        return currentFontName;
    }
    private void FontName(string A_0)
    {
        currentFontName = A_0;
    }
    internal bool IsPathClipped()
    {
        return isPathClipped;
    }
    internal void IsPathClipped(bool A_0)
    {
        isPathClipped = A_0;
    }

    /// <summary>
    /// IsInTextObject reads and writes the hasOpacity field.
    /// </summary>
    internal bool IsInTextObject()
    {
        return hasOpacity;
    }
    internal void IsInTextObject(bool A_0)
    {
        hasOpacity = A_0;
    }

    internal bool IsFillSuspended()
    {
        return isFillSuspended;
    }
    internal void IsFillSuspended(bool A_0)
    {
        isFillSuspended = A_0;
    }
    internal System.Collections.Generic.List<System.Drawing.Image> Images()
    {
        return images;
    }

    /// <summary>
    /// Only the first string is used, and a null or empty array leaves the current dashArray
    /// unchanged.
    /// </summary>
    private void SetDashArray(string[] A_0)
    {
        if (A_0 != null && A_0.Length > 0)
        {
            dashArray = ParseFloatArray(A_0[0]);
        }
    }

    /// <summary>
    /// The text is stripped of brackets and split on single spaces, and each non-empty token is
    /// parsed with float.Parse in the current culture. Tokens that fail to parse are dropped
    /// silently, and so are zero and negative values. For example, "[2 abc 4]" gives {2, 4}, "[3]"
    /// gives {3, 3} and "[0]" gives an empty array.
    /// </summary>
    private float[] ParseFloatArray(string A_0)
    {
        float[] array = new float[0];
        // TrimStart and TrimEnd remove every leading '[' and trailing ']', so "[[1 2]]" becomes "1
        // 2".
        string trimStart = A_0.TrimStart(new char[] { '[' });
        A_0 = trimStart.TrimEnd(new char[] { ']' });
        A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        string[] array2 = A_0.Split(new char[] { ' ' });
        System.Collections.Generic.List<float> list = new System.Collections.Generic.List<float>();
        for (int i = 0; i < array2.Length; i++)
        {
            string text = array2[i];
            // Consecutive spaces produce empty tokens, and this check skips them.
            if (text != "")
            {
                try
                {
                    float num = float.Parse(text);
                    if (num > 0f)
                    {

                        list.Add(num);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        // A lone value is duplicated so the result has two equal entries, as in {3} becoming {3,
        // 3}.
        if (list.Count == 1)
        {
            list.Add(list[0]);
        }
        array = new float[list.Count];
        for (int j = 0; j < list.Count; j++)
        {
            array[j] = list[j];
        }
        return array;
    }
    internal void IsTransparencyGroup(bool A_0)
    {
        isTransparencyGroup = A_0;
    }
    /// <summary>
    /// The StyledText value is kept in the clipPath field.
    /// </summary>
    internal StyledText CurrentFont()
    {
        return clipPath;
    }
    internal void CurrentFont(StyledText A_0)
    {
        clipPath = A_0;
    }
    internal PageContentRenderer ParentRenderer()
    {
        return parentRenderer;
    }
    internal void ParentRenderer(PageContentRenderer A_0)
    {
        parentRenderer = A_0;
    }

    public bool IsSuppressed()
    {
        return isStroked;
    }

    public void IsSuppressed(bool A_0)
    {
        isStroked = A_0;
    }
    internal bool IsInlineImage()
    {
        return isInlineImage;
    }
    internal void IsInlineImage(bool A_0)
    {
        isInlineImage = A_0;
    }
    /// <summary>
    /// FillAlpha reads and writes alphaScale, which starts at 255. StrokeAlpha returns lastAlpha,
    /// which also starts at 255.
    /// </summary>
    internal int FillAlpha()
    {
        return alphaScale;
    }
    internal void FillAlpha(int A_0)
    {
        alphaScale = A_0;
    }

    internal int StrokeAlpha()
    {
        return lastAlpha;
    }

    /// <summary>
    /// These overloads read and write hasPendingText, which is a different field from the public
    /// HasPendingText.
    /// </summary>
    internal bool IsType3Font()
    {
        return hasPendingText;
    }

    internal void IsType3Font(bool A_0)
    {
        hasPendingText = A_0;
    }

    internal LanvoDex.General.Render.Font.Type3FontGraphics Type3Graphics()
    {
        return type3Graphics;
    }

    internal void Type3Graphics(LanvoDex.General.Render.Font.Type3FontGraphics A_0)
    {
        type3Graphics = A_0;
    }

    public sprᰪ BackgroundPage()
    {
        return backgroundPage;
    }

    sprᰪ IContentRenderer.GetBackgroundPage()
    {
        return this.BackgroundPage();
    }

    /// <summary>
    /// Page returns resources, the sprᰪ passed as the second argument to every constructor, and not
    /// currentPage.
    /// </summary>
    public sprᰪ Page()
    {
        return resources;
    }
    sprᰪ IContentRenderer.GetPage()
    {
        return this.Page();
    }

    internal bool IsClipApplied()
    {
        return isClipApplied;
    }
    internal void IsClipApplied(bool A_0)
    {
        isClipApplied = A_0;
    }

    /// <summary>
    /// currentPoint starts at PointF.Empty (0,0) in every constructor that takes a Graphics and
    /// changes only through CurrentPoint.
    /// </summary>
    System.Drawing.PointF IContentRenderer.GetLocation()
    {
        return currentPoint;
    }
    public void CurrentPoint(System.Drawing.PointF A_0)
    {
        currentPoint = A_0;
    }

    /// <summary>
    /// No constructor assigns transformMatrix, so it stays null until it is set.
    /// </summary>
    public System.Drawing.Drawing2D.Matrix TransformMatrix()
    {
        return transformMatrix;
    }

    System.Drawing.Drawing2D.Matrix IContentRenderer.GetTransformMatrix()
    {
        return this.TransformMatrix();
    }


    /// <summary>
    /// GetOpacity and SetOpacity share the lineWidth field with LineWidth, so each call overwrites
    /// what the other stored.
    /// </summary>
    float IContentRenderer.GetOpacity()
    {
        return lineWidth;
    }
    public void LineWidth(float A_0)
    {
        lineWidth = A_0;
    }
    void IContentRenderer.SetOpacity(float A_0)
    {
        this.LineWidth(A_0);
    }
    internal float FontSize()
    {
        return fontSize;
    }

    internal void FontSize(float A_0)
    {
        fontSize = A_0;
    }

    /// <summary>
    /// IsClipPending reads and writes the hasLineWidth field.
    /// </summary>
    internal bool IsClipPending()
    {
        return hasLineWidth;
    }

    internal void IsClipPending(bool A_0)
    {
        hasLineWidth = A_0;
    }
    /// <summary>
    /// If currentState.ᜂ() returns an empty color, ᜁ is called with opaque black (255,0,0,0) before
    /// the value is read again. A Color.Empty stored through FillColor(Color) therefore comes back
    /// as black.
    /// </summary>
    internal System.Drawing.Color FillColor()
    {
        if (currentState.ᜂ().IsEmpty)
        {
            currentState.ᜁ(System.Drawing.Color.FromArgb(255, 0, 0, 0));
        }
        return currentState.ᜂ();
    }

    internal void FillColor(System.Drawing.Color A_0)
    {
        currentState.ᜁ(A_0);
    }
    internal ColorState CurrentState()
    {
        return currentState;
    }

    public System.Drawing.Graphics Canvas()
    {
        return graphics;
    }

    /// <summary>
    /// The path is held in currentState through ᜄ and ᜀ, so it changes whenever currentState is
    /// replaced.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath CurrentPath()
    {
        return CurrentState().ᜄ();
    }

    private void CurrentPath(System.Drawing.Drawing2D.GraphicsPath A_0)
    {
        CurrentState().ᜀ(A_0);
    }

    /// <summary>
    /// This follows FillColor's default, using ᜃ and the ᜀ(Color) overload, which StrokeColor also
    /// calls. An empty value therefore becomes opaque black on first read.
    /// </summary>
    System.Drawing.Color IContentRenderer.GetColor()
    {
        if (currentState.ᜃ().IsEmpty)
        {
            currentState.ᜀ(System.Drawing.Color.FromArgb(255, 0, 0, 0));
        }
        return currentState.ᜃ();
    }

    public void StrokeColor(System.Drawing.Color A_0)
    {
        currentState.ᜀ(A_0);
    }
    /// <summary>
    /// WordSpacing reads and writes characterSpacing, the same field the constructors set to 0.
    /// </summary>
    internal float WordSpacing()
    {
        return characterSpacing;
    }

    internal void WordSpacing(float A_0)
    {
        characterSpacing = A_0;
    }

    private float HorizontalScale()
    {
        return horizontalScale;
    }

    private void HorizontalScale(float A_0)
    {
        horizontalScale = A_0;
    }

    private float TextLeading()
    {
        return leading;
    }

    private void TextLeading(float A_0)
    {
        leading = A_0;
    }
    /// <summary>
    /// TextRise reads and writes characterSpacing2.
    /// </summary>
    internal float TextRise()
    {
        return characterSpacing2;
    }
    internal void TextRise(float A_0)
    {
        characterSpacing2 = A_0;
    }

    /// <summary>
    /// The dictionary is built on the first call from the page resources with ToNamedDictionary and
    /// then cached, and it is rebuilt only while the field is null. This needs currentPage, which
    /// only the constructors taking sprẌ set.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, object> Fonts()
    {
        if (fonts == null)
        {
            fonts = ToNamedDictionary((PdfDictionary)currentPage.Page().GetResources(), LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        }
        return fonts;
    }

    /// <summary>
    /// XObjects uses the same lazy caching as Fonts, with a different key, and needs currentPage in
    /// the same way.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, object> XObjects()
    {
        if (xObjects == null)
        {
            xObjects = ToNamedDictionary((PdfDictionary)currentPage.Page().GetResources(), LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }
        return xObjects;
    }
    /// <summary>
    /// These save stacks are created by field initialisers, so they exist whichever constructor
    /// ran.
    /// </summary>
    private System.Collections.Generic.Stack<string> savedFontNames = new System.Collections.Generic.Stack<string>();
    private System.Collections.Generic.Stack<float> numberStack = new System.Collections.Generic.Stack<float>();
    private System.Collections.Generic.Stack<float[]> arrayStack = new System.Collections.Generic.Stack<float[]>();
    private System.Collections.Generic.Stack<float> leadingStack = new System.Collections.Generic.Stack<float>();
    private System.Collections.Generic.Stack<float> riseStack = new System.Collections.Generic.Stack<float>();
    private System.Collections.Generic.Stack<bool> flagStack = new System.Collections.Generic.Stack<bool>();
    private System.Collections.Generic.Stack<float> savedLineWidths = new System.Collections.Generic.Stack<float>();
    /// <summary>
    /// The dash pattern starts empty and the font size starts at 1.
    /// </summary>
    private float[] dashArray = new float[0];
    private float fontSize = 1f;

    internal string CurrentText = "";
    private int alphaScale = 255;
    private int lastAlpha = 255;
    private System.Collections.Generic.List<System.Drawing.Image> images = new System.Collections.Generic.List<System.Drawing.Image>();

    /// <summary>
    /// This reads graphicsStateStack, which the three-argument constructor leaves null.
    /// </summary>
    private bool HasSavedState()
    {
        return graphicsStateStack.Count > 0;
    }
    internal bool IsPageStarted()
    {
        return isPageStarted;
    }
    internal sprẌ PageContext()
    {
        return currentPage;
    }
    internal bool IsTransparencyGroup()
    {
        return isTransparencyGroup;
    }

    private System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsState> graphicsStateStack;
    private System.Drawing.PointF currentPoint;
    private System.Drawing.Graphics graphics;
    /// <summary>
    /// This public field is separate from the private hasPendingText read by IsType3Font.
    /// </summary>
    internal bool HasPendingText;
    private OperationCollection contentElements;
    private string currentFontName;
    private char[] closeDelimiters;
    private float lineWidth;
    private System.Drawing.Drawing2D.Matrix transformMatrix;
    private System.Collections.Generic.Stack<System.Drawing.Drawing2D.Matrix> matrixStack;
    private bool hasLineWidth;
    private System.Collections.Generic.Stack<ColorState> colorStateStack;
    private sprᰪ resources;
    private sprᰪ backgroundPage;
    private bool hasPendingText;
    private LanvoDex.General.Render.Font.Type3FontGraphics type3Graphics;
    private bool hasOpacity;
    private bool isFillSuspended;
    internal PdfDictionary Resources;

    private char[] openDelimiters;

    private bool isClipApplied;
    private System.Drawing.Brush fillBrush;
    private System.Collections.Generic.List<System.Drawing.Drawing2D.GraphicsPath> pendingPaths;

    private char[] delimiters;

    private float spaceWidth;

    private float characterSpacing;

    private float horizontalScale;

    private float leading;

    private StyledText clipPath;
    private float characterSpacing2;

    /// <summary>
    /// The constant is 180/π, so multiplying radians by it gives degrees; for example, π/2 ×
    /// 57.2958 ≈ 90.
    /// </summary>
    private const double DegreesPerRadian = 57.29577951308232;

    internal sprẌ currentPage;
    private System.Collections.Generic.Dictionary<string, object> fonts;
    private System.Collections.Generic.Dictionary<string, object> xObjects;
    private ColorState currentState;
    private bool flipHorizontal;
    private bool clipSuppressed;
    private bool isPageStarted;
    private bool isInlineImage;
    private bool isTransparencyGroup;
    private PageContentRenderer parentRenderer;
    private bool isStroked;

    private bool isPathClipped;
    private bool isPrinting;
    /// <summary>
    /// isDisposed starts false.
    /// </summary>
    private bool isDisposed;
}
