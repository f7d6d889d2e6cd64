/*
 * Holds the drawing state used while interpreting page or glyph content onto a System.Drawing
 * Graphics surface. Each constructor builds the tokenizer delimiter sets, the matrix and colour
 * stacks and a fresh ColorState. It sets the Graphics page unit to points and can apply a page or
 * print transform. Paired stacks let state be pushed and popped in matching order. Accessors
 * expose that state to other code, fill in opaque black when a colour is empty, and resolve font
 * and XObject resource tables from the page once, then cache them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.General.Render.Font;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
	/// <summary>
	/// Equals 180 divided by pi, so multiplying a radian angle by it gives degrees; for example 0.5
	/// rad becomes about 28.65 degrees.
	/// </summary>
	private const double DegreesPerRadian = 57.29577951308232;
	/// <summary>
	/// Saved GDI+ states; a save pushes here and a restore must pop in reverse order, which
	/// HasSavedGraphicsStates checks before popping.
	/// </summary>
	private System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsState> graphicsStates;
	private System.Drawing.PointF currentPoint;
	private System.Drawing.Graphics graphics;
	private System.Drawing.Drawing2D.Matrix userMatrix;
	internal bool isClipped;
	private bool isPathClosed;
	private RectangleF clipBounds = RectangleF.Empty;
	private Matrix transformMatrix;
	private Matrix baseMatrix;
	private ContentElementCollection contentElements;
	private string currentKey;
	private char[] closingDelimiters;
	private float textScale;
	internal Matrix fontMatrix;
	private Matrix baseTextMatrix;
	private System.Collections.Generic.Stack<Matrix> matrixStack;
	private Stack<string> fontNameStack = new Stack<string>();
	private Stack<float> fontSizeStack = new Stack<float>();
	private Stack<float> characterSpacingStack = new Stack<float>();
	private Stack<string[]> dashArrayStack = new Stack<string[]>();
	private Stack<float> wordSpacingStack = new Stack<float>();
	private Stack<float> horizontalScaleStack = new Stack<float>();
	private Stack<float> textRiseStack = new Stack<float>();
	private Stack<bool> clipFlagStack = new Stack<bool>();
	private Stack<bool> textFlagStack = new Stack<bool>();
	private Stack<System.Drawing.Brush> brushStack = new Stack<System.Drawing.Brush>();
	/// <summary>
	/// Starts at 10, and the line width starts at 1; both hold until content changes them.
	/// </summary>
	private float miterLimit = 10f;
	private Stack<float> lineWidthStack = new Stack<float>();
	private Stack<LineCap> lineCapStack = new Stack<LineCap>();
	private LineCap lineCap;
	private Stack<LineJoin> lineJoinStack = new Stack<LineJoin>();
	private LineJoin lineJoin;
	private string[] lastArguments;
	private Stack<ColorState> colorStateStack;
	private ResourceSet resources;
	private ResourceSet parentResources;
	private bool isType3Glyph;
	private Type3FontGraphics type3Graphics;
	private bool isInTextObject;
	private bool isInPathObject;
	internal PdfDictionary currentResource;
	private float lineWidth = 1f;
	internal string currentName = "";
	/// <summary>
	/// Alpha values on the 0 to 255 scale used by Color.FromArgb; 255 is fully opaque, so fills and
	/// strokes start opaque.
	/// </summary>
	private int fillAlpha = 255;
	private int strokeAlpha = 255;
	private char[] openingDelimiters;
	private bool isClipping;
	private System.Drawing.Brush currentBrush;
	/// <summary>
	/// Brushes reused by string key, so a repeated key returns the brush already built for it.
	/// </summary>
	private Dictionary<string, System.Drawing.Brush> brushCache = new Dictionary<string, System.Drawing.Brush>();
	private List<System.Drawing.Drawing2D.GraphicsPath> clipPaths;
	private char[] delimiters;
	private float textLeading;
	private float characterSpacing;
	private float horizontalScale;
	private float wordSpacing;
	private ClipPathState clipPathState;
	private float textRise;
	internal DocumentHost Page;
	private Dictionary<string, object> fontResources;
	private Dictionary<string, object> xObjectResources;
	private ColorState colorState;
	private bool isInShading;
	private bool isClipPathSet;
	private bool hasPendingClip;
	private FormFieldFTType fieldType;
	private bool isInAnnotation;
	private Type3GlyphRenderer parentRenderer;
	private bool isHidden;
	private bool isOptional;
	internal bool GetIsOptional() { return isOptional; }
	internal void SetIsOptional(bool A_0) { isOptional = A_0; }
	private List<Image> images = new List<Image>();
	internal System.Collections.Generic.List<System.Drawing.Image> GetImages() { return images; }
	private System.Collections.Generic.List<LanvoDex.PageLayerDefine> layerDefines
		= new List<LanvoDex.PageLayerDefine>();

	private bool isLayerVisible = true;
	private bool isSimpleMode;
	private bool isLayerProcessed;
	private Dictionary<string, object> resourceCache;
	/// <summary>
	/// Cache keyed by a long number, separate from the string-keyed resourceCache.
	/// </summary>
	private Dictionary<long, object> objectCache = new Dictionary<long, object>();
	private float patternScale;
	private bool isGroupRendering;
	internal bool GetIsGroupRendering() { return this.isGroupRendering; }
	internal void SetIsGroupRendering(bool A_0) { this.isGroupRendering = A_0; }
	private int renderDepth;
	private bool isRendering;
	private bool isFirstRender = true;

	/// <summary>
	/// Lightweight constructor that takes only a Graphics and resources. No element list or page is
	/// stored, so members that read Page, such as GetFontResources, need the page to be set first.
	/// </summary>
	public Type3GlyphRenderer(System.Drawing.Graphics graphics, ResourceSet resources, bool simpleMode)
	{
		// The three pairs of brackets used to split content tokens; the opening and closing arrays
		// below list the same pairs, in matching order, index by index.
		this.delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
		this.openingDelimiters = new char[] { '(', '[', '<' };
		this.closingDelimiters = new char[] { ')', ']', '>' };
		this.characterSpacing = 0f;
		this.matrixStack = new Stack<Matrix>();
		this.colorStateStack = new Stack<ColorState>();
		// Horizontal scale is a percentage, so 100 leaves glyph widths unchanged; 50 would halve
		// them.
		this.horizontalScale = 100f;
		this.colorState = new ColorState();
		this.resources = resources;
		this.graphics = graphics;
		this.graphicsStates = new Stack<GraphicsState>();
		this.currentPoint = PointF.Empty;
		// From here on, GDI+ reads coordinates in points (1/72 inch), which matches PDF user space
		// units.
		graphics.PageUnit = GraphicsUnit.Point;
		this.isSimpleMode = simpleMode;
	}

	/// <summary>
	/// Print constructor. When applyTransform is true, ApplyPrintTransform is run last, after the
	/// Graphics page unit is already in points, so the transform is built in point units with the
	/// given scaling mode.
	/// </summary>
	public Type3GlyphRenderer(ContentElementCollection elements, ResourceSet resources, System.Drawing.Graphics graphics, DocumentHost page, bool applyTransform, LanvoDex.PdfPrintPageScaling scaling)
	{
		this.delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
		this.openingDelimiters = new char[] { '(', '[', '<' };
		this.closingDelimiters = new char[] { ')', ']', '>' };
		this.characterSpacing = 0f;
		this.matrixStack = new Stack<Matrix>();
		this.colorStateStack = new Stack<ColorState>();
		this.horizontalScale = 100f;
		this.colorState = new ColorState();
		this.contentElements = elements;
		this.resources = resources;
		this.graphics = graphics;
		this.graphicsStates = new Stack<GraphicsState>();
		this.currentPoint = PointF.Empty;
		graphics.PageUnit = GraphicsUnit.Point;
		this.Page = page;
		if (applyTransform)
		{
			ApplyPrintTransform(page, scaling);
		}
	}

	/// <summary>
	/// Screen constructor. It turns on anti-aliased text and, when applyTransform is true, applies
	/// the page transform after the unit is set to points.
	/// </summary>
	public Type3GlyphRenderer(ContentElementCollection elements, ResourceSet resources, System.Drawing.Graphics graphics, DocumentHost page, bool applyTransform)
	{
		graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		this.delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
		this.openingDelimiters = new char[] { '(', '[', '<' };
		this.closingDelimiters = new char[] { ')', ']', '>' };
		this.characterSpacing = 0f;
		this.matrixStack = new Stack<Matrix>();
		this.colorStateStack = new Stack<ColorState>();
		this.horizontalScale = 100f;
		this.colorState = new ColorState();
		this.contentElements = elements;
		this.resources = resources;
		this.graphics = graphics;
		this.graphicsStates = new Stack<GraphicsState>();
		this.currentPoint = PointF.Empty;
		graphics.PageUnit = GraphicsUnit.Point;
		this.Page = page;
		if (applyTransform)
		{
			ApplyPageTransform(page);
		}
	}

	/// <summary>
	/// Same as the screen constructor, but it also keeps a parent resource set and tolerates a null
	/// Graphics. Each Graphics call is guarded, so a renderer can be built without a drawing
	/// surface, though the page transform still runs when requested.
	/// </summary>
	public Type3GlyphRenderer(ContentElementCollection elements, ResourceSet resources, System.Drawing.Graphics graphics, DocumentHost page, bool applyTransform, ResourceSet parentResources)
	{
		if (graphics != null)
		{
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		}
		this.delimiters = new char[] { '(', ')', '[', ']', '<', '>' };
		this.openingDelimiters = new char[] { '(', '[', '<' };
		this.closingDelimiters = new char[] { ')', ']', '>' };
		this.characterSpacing = 0f;
		this.matrixStack = new Stack<Matrix>();
		this.colorStateStack = new Stack<ColorState>();
		this.horizontalScale = 100f;
		this.colorState = new ColorState();
		this.contentElements = elements;
		this.resources = resources;
		this.parentResources = parentResources;
		this.graphics = graphics;
		this.graphicsStates = new Stack<GraphicsState>();
		this.currentPoint = PointF.Empty;
		if (graphics != null)
		{
			graphics.PageUnit = GraphicsUnit.Point;
		}
		this.Page = page;
		if (applyTransform)
		{
			ApplyPageTransform(page);
		}
	}

	/// <summary>
	/// Sets only the element list, resources and page. The stacks, delimiter arrays, colour state
	/// and Graphics that the other constructors create are left null here.
	/// </summary>
	public Type3GlyphRenderer(ContentElementCollection elements, ResourceSet resources, DocumentHost page)
	{
		this.contentElements = elements;
		this.resources = resources;
		this.Page = page;
	}

	internal void SetTextState(ClipPathState A_0) { this.clipPathState = A_0; }
	internal ClipPathState GetTextState() { return this.clipPathState; }
	public bool Visible() { return this.isHidden; }
	public void SetIsHidden(bool A_0) { this.isHidden = A_0; }
	private string GetCurrentKey() { return this.currentKey; }
	private void SetCurrentKey(string A_0) { this.currentKey = A_0; }
	internal bool GetIsInTextObject() { return this.isInTextObject; }
	internal void SetIsInTextObject(bool A_0) { this.isInTextObject = A_0; }
	internal bool GetIsInPathObject() { return this.isInPathObject; }
	internal void SetIsInPathObject(bool A_0) { this.isInPathObject = A_0; }
	internal int GetFillAlpha() { return this.fillAlpha; }
	internal void SetFillAlpha(int A_0) { this.fillAlpha = A_0; }
	internal int GetStrokeAlpha() { return this.strokeAlpha; }
	internal bool GetIsType3Glyph() { return this.isType3Glyph; }
	internal void SetIsType3Glyph(bool A_0) { this.isType3Glyph = A_0; }
	internal Type3FontGraphics GetType3Graphics() { return this.type3Graphics; }
	internal void SetType3Graphics(Type3FontGraphics A_0) { this.type3Graphics = A_0; }
	public ResourceSet Brush() { return this.parentResources; }
	public ResourceSet Effect() { return this.resources; }
	internal bool GetIsClipping() { return this.isClipping; }
	internal void SetIsClipping(bool A_0) { this.isClipping = A_0; }
	public System.Drawing.PointF Position() { return this.currentPoint; }
	public void SetCurrentPoint(System.Drawing.PointF A_0) { this.currentPoint = A_0; }
	public System.Drawing.Drawing2D.Matrix GetBaseMatrix() { return this.baseTextMatrix; }
	public float Rotation() { return this.textScale; }
	public void SetTextScale(float A_0) { this.textScale = A_0; }
	internal float GetLineWidth() { return this.lineWidth; }
	internal void SetLineWidth(float A_0) { this.lineWidth = A_0; }
	internal void SetClipBounds(System.Drawing.RectangleF A_0) { this.clipBounds = A_0; }
	internal RectangleF GetClipBounds() { return this.clipBounds; }
	internal void SetFieldType(LanvoDex.General.FormFieldFTType A_0) { this.fieldType = A_0; }
	internal LanvoDex.General.FormFieldFTType GetFieldType() { return this.fieldType; }
	/// <summary>
	/// Reads the colour through qfr. If it is Color.Empty, it first stores opaque black (ARGB
	/// 255,0,0,0) through qfs and reads again, so callers never see an empty colour and the default
	/// sticks for later reads.
	/// </summary>
	internal System.Drawing.Color GetFillColor()
	{
		Color color = this.colorState.qfr();
		if (color.IsEmpty)
		{
			this.colorState.qfs(Color.FromArgb(255, 0, 0, 0));
		}
		return this.colorState.qfr();
	}
	internal void SetFillColor(System.Drawing.Color A_0) { this.colorState.qfs(A_0); }
	internal ColorState GetGraphicState() { return this.colorState; }
	public System.Drawing.Graphics GetGraphics() { return this.graphics; }
	/// <summary>
	/// The current path is kept inside the ColorState object rather than in a field of this class,
	/// so swapping or restoring the colour state also swaps the path.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath GetCurrentPath() { return this.GetGraphicState().qfq(); }
	private void SetCurrentPath(System.Drawing.Drawing2D.GraphicsPath A_0) { this.GetGraphicState().qfq(A_0); }
	/// <summary>
	/// Same lazy default as GetFillColor, but read through qfs and written through qfq, the same
	/// setter SetStrokeColor uses; an empty colour becomes opaque black before it is returned.
	/// </summary>
	public System.Drawing.Color Tint()
	{
		Color color = this.colorState.qfs();
		if (color.IsEmpty)
		{
			this.colorState.qfq(Color.FromArgb(255, 0, 0, 0));
		}
		return this.colorState.qfs();
	}
	public void SetStrokeColor(System.Drawing.Color A_0) { this.colorState.qfq(A_0); }
	internal float GetCharacterSpacing() { return this.characterSpacing; }
	internal void SetCharacterSpacing(float A_0) { this.characterSpacing = A_0; }
	public float Opacity() { return this.horizontalScale; }
	public void SetHorizontalScale(float A_0) { this.horizontalScale = A_0; }
	private float GetWordSpacing() { return this.wordSpacing; }
	private void SetWordSpacing(float A_0) { this.wordSpacing = A_0; }
	internal float GetTextRise() { return this.textRise; }
	internal void SetTextRise(float A_0) { this.textRise = A_0; }
	/// <summary>
	/// Resolves the resource dictionary entries on the first call and caches the result in
	/// fontResources. Page must be set, and its resources must be a PdfDictionary, or the cast
	/// fails. If ResolveEntries returns null, the lookup runs again on the next call.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, object> GetFontResources()
	{
		if (this.fontResources == null)
		{
			this.fontResources = this.ResolveEntries((PdfDictionary)this.Page.zvm().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		return this.fontResources;
	}
	/// <summary>
	/// Same lazy lookup as GetFontResources, using a different key, and cached in xObjectResources.
	/// </summary>
	internal System.Collections.Generic.Dictionary<string, object> GetXObjectResources()
	{
		if (this.xObjectResources == null)
		{
			this.xObjectResources = this.ResolveEntries((PdfDictionary)this.Page.zvm().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		return this.xObjectResources;
	}
	/// <summary>
	/// True when at least one GraphicsState has been pushed; a restore should check this first so
	/// that it never pops an empty stack.
	/// </summary>
	private bool HasSavedGraphicsStates() { return this.graphicsStates.Count > 0; }
	internal bool GetIsClipPathSet() { return this.isClipPathSet; }
	internal DocumentHost GetPageInfo() { return this.Page; }
	internal bool GetIsInShading() { return this.isInShading; }
	internal void SetIsInShading(bool A_0) { this.isInShading = A_0; }
	internal bool GetHasPendingClip() { return this.hasPendingClip; }
	internal void SetHasPendingClip(bool A_0) { this.hasPendingClip = A_0; }
	internal bool GetIsInAnnotation() { return this.isInAnnotation; }
	internal void SetIsInAnnotation(bool A_0) { this.isInAnnotation = A_0; }
	internal Type3GlyphRenderer GetParentRenderer() { return this.parentRenderer; }
	internal void SetParentRenderer(Type3GlyphRenderer A_0) { this.parentRenderer = A_0; }
	internal System.Drawing.Drawing2D.Matrix GetUserMatrix() { return this.userMatrix; }
	internal void SetUserMatrix(System.Drawing.Drawing2D.Matrix A_0) { this.userMatrix = A_0; }
	/// <summary>
	/// Keeps the previous arguments when the new array is null or empty. Only a non-empty array
	/// replaces lastArguments, so an operator with no operands cannot wipe out the last operand
	/// list.
	/// </summary>
	private void SetLastArguments(string[] A_0)
	{
		// Both checks are needed: a null array is ignored by the first, and a zero-length array
		// such as the operands of a bare operator is ignored by the second.
		if (A_0 != null && A_0.Length > 0)
		{
			this.lastArguments = A_0;
		}
	}
}
