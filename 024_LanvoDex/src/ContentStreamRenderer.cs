/*
 * Holds the drawing state of a renderer that paints a page's content elements onto a
 * System.Drawing Graphics surface, and sets that state up. The constructors fill in the delimiter
 * sets, the matrix and path stacks, a fresh GraphicsState4 and a default scale of 100. They switch
 * the surface to point units, apply a page or print transform when asked, and keep the resource
 * bags that the getters later expose. Most of the remaining members read or write a single field;
 * the colour getters fill in black when no colour has been set. FontCache and XObjectCache build
 * named dictionaries from the page's resources on first use and keep them.
 */
using LanvoDex.General;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
partial class ContentStreamRenderer : IDisposable, IPageStyle
{
	/// <summary>
	/// Equals 180/π, so multiplying an angle in radians by it gives degrees: π/2 × 57.2958 ≈ 90.
	/// </summary>
	private const double DegreesPerRadian = 57.295779513082323;
	/// <summary>
	/// Holds System.Drawing GraphicsState tokens; HasSavedStates reports whether any are on it.
	/// Only the four longer constructors create it.
	/// </summary>
	private Stack<GraphicsState> GraphicsStateStack;
	private PointF currentPointValue;
	private Graphics graphics;
	private Matrix baseTransform;
	internal bool HasTransformChanged;
	private bool IsDirty;
	/// <summary>
	/// Starts as RectangleF.Empty, with all four values zero, until BoundingBox(value) replaces it.
	/// </summary>
	private RectangleF boundingBox = RectangleF.Empty;
	private Matrix SavedMatrix;
	private Matrix ParsedMatrix;
	private ContentElementList ContentElements;
	private string CurrentResourceName;
	/// <summary>
	/// Each entry sits at the same index as its partner in openingDelimiters; delimiters holds all
	/// six characters.
	/// </summary>
	private char[] closingDelimiters;
	private float lineWidth;
	internal Matrix transform;
	private Matrix CurrentMatrix;
	/// <summary>
	/// These field-initialised stacks exist after every constructor. MatrixStack, PathStack and
	/// GraphicsStateStack exist only after the four longer ones.
	/// </summary>
	private Stack<string> nameStack = new Stack<string>();
	private Stack<float> ScaleStack = new Stack<float>();
	private Stack<float> OffsetStack = new Stack<float>();
	private Stack<string[]> DashStack = new Stack<string[]>();
	private Stack<float> WordSpacingStack = new Stack<float>();
	private Stack<float> TextRiseStack = new Stack<float>();
	private Stack<float> LeadingStack = new Stack<float>();
	private Stack<bool> ClippingStack = new Stack<bool>();
	private Stack<bool> InvertedStack = new Stack<bool>();
	private Stack<Matrix> MatrixStack;
	private Stack<Brush> BrushStack = new Stack<Brush>();
	/// <summary>
	/// Character spacing starts at 10, not zero.
	/// </summary>
	private float CharSpacing = 10f;
	private Stack<float> LineWidthStack = new Stack<float>();
	private LineCap lineCap = LineCap.Flat;
	private Stack<LineCap> LineCapStack = new Stack<LineCap>();
	private Stack<LineJoin> LineJoinStack = new Stack<LineJoin>();
	private LineJoin lineJoin;
	/// <summary>
	/// Written only by SetDashArray, and only with a non-empty array.
	/// </summary>
	private string[] PendingOperands;
	private Stack<GraphicsState4> PathStack;
	private PropertyBag2 resources;
	private PropertyBag2 inheritedResources;
	private bool IsType3Font;
	private LanvoDex.General.Render.Font.Type3FontGraphics Type3Graphics;
	private bool IsCustomColor;
	private bool isSuppressed;
	internal PdfDictionary GraphicsDictionary;
	private char[] openingDelimiters;
	private bool isPathOpen;
	private Brush fillBrush;
	/// <summary>
	/// Starts at 1; Alpha() and Alpha(value) read and write this field.
	/// </summary>
	private float TextRise = 1f;
	internal string TextContent = "";
	private List<GraphicsPath> clipPaths;
	private char[] delimiters;
	private float leading;
	private float LineWidth2;
	private float lineWidth2;
	private float TextLeading;
	private TextRun4 ActiveResources;
	private float WordSpacing;
	internal PdfPage2 page;
	/// <summary>
	/// Both values start at 255, the top of Color's 0–255 alpha range; StrokeAlpha reads and writes
	/// AlphaScale, and FillAlpha reads Opacity.
	/// </summary>
	private int AlphaScale = 255;
	private int Opacity = 255;
	/// <summary>
	/// Both caches stay null until FontCache() or XObjectCache() first runs.
	/// </summary>
	private Dictionary<string, object> fontCache;
	private Dictionary<string, object> xObjectCache;
	private GraphicsState4 CurrentPath;
	private bool IsInverted;
	private bool ClipPending;
	private bool isPatternFill;
	private FormFieldFTType fieldType;
	private Dictionary<string, Brush> brushCache = new Dictionary<string, Brush>();
	private bool isFormContent;
	private ContentStreamRenderer parentRenderer;
	private bool isRendering;
	private bool isRasterized = false;
	private List<Image> collectedImages = new List<Image>();
	private List<LanvoDex.PageLayerDefine> LayerStack = new List<LanvoDex.PageLayerDefine>();
	private bool collectImages = false;
	private bool IsClipping;
	/// <summary>
	/// Starts true, unlike the other flags, which start false.
	/// </summary>
	private bool FillPending = true;
	private Dictionary<string, object> resourceMap;
	private Dictionary<long, object> colorSpaceCache = new Dictionary<long, object>();
	private float SavedOffset;
	private bool HasUnhandledOperator;
	private int TextRenderingModeValue;
	private bool isDisposed;
	private bool IsVisible = true;
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsRasterized()
	{
		return this.isRasterized;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsRasterized(bool value)
	{
		this.isRasterized = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal List<Image> Images()
	{
		return this.collectedImages;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsCollapsed()
	{
		// Both IsCollapsed overloads read and write HasUnhandledOperator.
		return this.HasUnhandledOperator;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsCollapsed(bool value)
	{
		this.HasUnhandledOperator = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void Font(TextRun4 value)
	{
		this.ActiveResources = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal TextRun4 Font()
	{
		return this.ActiveResources;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool get_Visible()
	{
		// get_Visible and set_Enabled share isRendering, so a value passed to set_Enabled is what
		// get_Visible returns next.
		return this.isRendering;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void set_Enabled(bool value)
	{
		this.isRendering = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private string FontName()
	{
		return this.CurrentResourceName;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private void FontName(string value)
	{
		this.CurrentResourceName = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsClipPending()
	{
		// IsClipPending reads and writes IsCustomColor; the ClipPending field is what IsIgnoring
		// returns.
		return this.IsCustomColor;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsClipPending(bool value)
	{
		this.IsCustomColor = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSuppressed()
	{
		return this.isSuppressed;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsSuppressed(bool value)
	{
		this.isSuppressed = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int StrokeAlpha()
	{
		return this.AlphaScale;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void StrokeAlpha(int value)
	{
		this.AlphaScale = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int FillAlpha()
	{
		return this.Opacity;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool InTextBlock()
	{
		// InTextBlock reads and writes IsType3Font.
		return this.IsType3Font;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void InTextBlock(bool value)
	{
		this.IsType3Font = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal LanvoDex.General.Render.Font.Type3FontGraphics Type3Graphics2()
	{
		return this.Type3Graphics;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void Type3Graphics2(LanvoDex.General.Render.Font.Type3FontGraphics value)
	{
		this.Type3Graphics = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PropertyBag2 get_Content()
	{
		// inheritedResources is assigned only by the constructor that takes a second PropertyBag2,
		// so this returns null after any other constructor.
		return this.inheritedResources;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PropertyBag2 get_Background()
	{
		// Returns the resources bag that every constructor stores.
		return this.resources;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsPathOpen()
	{
		return this.isPathOpen;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsPathOpen(bool value)
	{
		this.isPathOpen = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PointF get_Location()
	{
		return this.currentPointValue;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void CurrentPoint(PointF value)
	{
		this.currentPointValue = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Matrix get_CurrentMatrix()
	{
		return this.CurrentMatrix;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public float get_Offset()
	{
		// get_Offset and set_Offset read and write lineWidth.
		return this.lineWidth;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void set_Offset(float value)
	{
		this.lineWidth = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal float Alpha()
	{
		return this.TextRise;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void Alpha(float value)
	{
		this.TextRise = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void BoundingBox(RectangleF value)
	{
		this.boundingBox = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal RectangleF BoundingBox()
	{
		return this.boundingBox;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void FieldType(FormFieldFTType value)
	{
		this.fieldType = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal FormFieldFTType FieldType()
	{
		return this.fieldType;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Color FillColor()
	{
		// Color.IsEmpty is true only for the default Color value, not for a transparent one.
		// Reading an unset fill colour therefore stores opaque black in the state, so the first
		// read changes the state and later reads return the stored value.
		Color color = this.CurrentPath.get_FillColor();
		if (color.IsEmpty)
		{
			this.CurrentPath.set_FillColor(Color.FromArgb(255, 0, 0, 0));
		}
		return this.CurrentPath.get_FillColor();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void FillColor(Color value)
	{
		this.CurrentPath.set_FillColor(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal GraphicsState4 DrawState()
	{
		// Returns the live GraphicsState4 rather than a copy, so changes made through it change
		// this renderer's colours and path.
		return this.CurrentPath;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Graphics Canvas()
	{
		return this.graphics;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private GraphicsPath CurrentPath2()
	{
		// Goes through DrawState, so it needs CurrentPath to be non-null, which the three-argument
		// constructor does not provide.
		return this.DrawState().get_Path();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private void CurrentPath2(GraphicsPath value)
	{
		this.DrawState().set_Path(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Color get_Tint()
	{
		// Works like FillColor: an unset stroke colour becomes opaque black on first read and
		// stays stored.
		Color color = this.CurrentPath.get_StrokeColor();
		if (color.IsEmpty)
		{
			this.CurrentPath.set_StrokeColor(Color.FromArgb(255, 0, 0, 0));
		}
		return this.CurrentPath.get_StrokeColor();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void StrokeColor(Color value)
	{
		this.CurrentPath.set_StrokeColor(value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal float TextRise2()
	{
		return this.LineWidth2;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void TextRise2(float value)
	{
		this.LineWidth2 = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public float get_Scale()
	{
		// get_Scale and HorizontalScale use lineWidth2, which the longer constructors set to 100.
		// It stays 0 after the three-argument constructor.
		return this.lineWidth2;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void HorizontalScale(float value)
	{
		this.lineWidth2 = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private float FontSize()
	{
		// FontSize reads and writes TextLeading.
		return this.TextLeading;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private void FontSize(float value)
	{
		this.TextLeading = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal float TextLeading2()
	{
		// TextLeading2 reads and writes WordSpacing.
		return this.WordSpacing;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void TextLeading2(float value)
	{
		this.WordSpacing = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Dictionary<string, object> FontCache()
	{
		if (this.fontCache == null)
		{
			// Built once from the page's resource dictionary and reused. Resource changes made
			// after the first call are not seen, and page must be set, which the Graphics-only
			// constructor does not do.
			this.fontCache = this.ToNamedDictionary((PdfDictionary)this.page.zvj().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		return this.fontCache;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Dictionary<string, object> XObjectCache()
	{
		if (this.xObjectCache == null)
		{
			// Same lazy pattern as FontCache, built from the same page resources under a different
			// key.
			this.xObjectCache = this.ToNamedDictionary((PdfDictionary)this.page.zvj().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		return this.xObjectCache;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool HasSavedStates()
	{
		return this.GraphicsStateStack.Count > 0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsIgnoring()
	{
		// There is no setter here; this only reports ClipPending.
		return this.ClipPending;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PdfPage2 Page()
	{
		return this.page;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsTransparent()
	{
		return this.IsInverted;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsTransparent(bool value)
	{
		this.IsInverted = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsPatternFill()
	{
		return this.isPatternFill;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsPatternFill(bool value)
	{
		this.isPatternFill = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFormContent()
	{
		return this.isFormContent;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsFormContent(bool value)
	{
		this.isFormContent = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ContentStreamRenderer ParentRenderer()
	{
		return this.parentRenderer;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void ParentRenderer(ContentStreamRenderer value)
	{
		this.parentRenderer = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Matrix ViewMatrix()
	{
		return this.baseTransform;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void ViewMatrix(Matrix value)
	{
		this.baseTransform = value;
	}
	/// <summary>
	/// Creates a renderer without content elements or a page, so the page-based caches cannot be
	/// used. collectImages is stored for later use.
	/// </summary>
	public ContentStreamRenderer(Graphics graphics, PropertyBag2 resources, bool collectImages)
	{
		this.delimiters = new char[]
		{
			'(',
			')',
			'[',
			']',
			'<',
			'>'
		};
		this.openingDelimiters = new char[]
		{
			'(',
			'[',
			'<'
		};
		this.closingDelimiters = new char[]
		{
			')',
			']',
			'>'
		};
		// TextRise2 reads LineWidth2, which starts at zero, while the horizontal scale field
		// starts at 100.
		this.LineWidth2 = 0f;
		this.MatrixStack = new Stack<Matrix>();
		this.PathStack = new Stack<GraphicsState4>();
		this.lineWidth2 = 100f;
		// Gives the colour and path accessors a state object to work on from the start.
		this.CurrentPath = new GraphicsState4();
		this.resources = resources;
		this.graphics = graphics;
		this.GraphicsStateStack = new Stack<GraphicsState>();
		this.currentPointValue = PointF.Empty;
		// GraphicsUnit.Point is 1/72 inch, so drawing 72 units covers one inch on the surface.
		graphics.PageUnit = GraphicsUnit.Point;
		this.collectImages = collectImages;
	}
	/// <summary>
	/// Same setup as the next constructor, but it leaves the text rendering hint unchanged and
	/// applies a print transform that takes a scaling option.
	/// </summary>
	public ContentStreamRenderer(ContentElementList contentElements, PropertyBag2 resources, Graphics graphics, PdfPage2 page, bool applyTransform, LanvoDex.PdfPrintPageScaling scaling)
	{
		this.delimiters = new char[]
		{
			'(',
			')',
			'[',
			']',
			'<',
			'>'
		};
		this.openingDelimiters = new char[]
		{
			'(',
			'[',
			'<'
		};
		this.closingDelimiters = new char[]
		{
			')',
			']',
			'>'
		};
		this.LineWidth2 = 0f;
		this.MatrixStack = new Stack<Matrix>();
		this.PathStack = new Stack<GraphicsState4>();
		this.lineWidth2 = 100f;
		this.CurrentPath = new GraphicsState4();
		this.ContentElements = contentElements;
		this.resources = resources;
		this.graphics = graphics;
		this.GraphicsStateStack = new Stack<GraphicsState>();
		this.currentPointValue = PointF.Empty;
		graphics.PageUnit = GraphicsUnit.Point;
		this.page = page;
		if (applyTransform)
		{
			// Runs last, so graphics, page and the stacks are already assigned when the transform
			// is applied.
			this.ApplyPrintTransform(page, scaling);
		}
	}
	public ContentStreamRenderer(ContentElementList contentElements, PropertyBag2 resources, Graphics graphics, PdfPage2 page, bool applyTransform)
	{
		// Anti-aliased text is set before any other setup; the Graphics-only constructor and the
		// scaling constructor do not set it.
		graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		this.delimiters = new char[]
		{
			'(',
			')',
			'[',
			']',
			'<',
			'>'
		};
		this.openingDelimiters = new char[]
		{
			'(',
			'[',
			'<'
		};
		this.closingDelimiters = new char[]
		{
			')',
			']',
			'>'
		};
		this.LineWidth2 = 0f;
		this.MatrixStack = new Stack<Matrix>();
		this.PathStack = new Stack<GraphicsState4>();
		this.lineWidth2 = 100f;
		this.CurrentPath = new GraphicsState4();
		this.ContentElements = contentElements;
		this.resources = resources;
		this.graphics = graphics;
		this.GraphicsStateStack = new Stack<GraphicsState>();
		this.currentPointValue = PointF.Empty;
		graphics.PageUnit = GraphicsUnit.Point;
		this.page = page;
		if (applyTransform)
		{
			// Runs after page and graphics are stored, because it works on the page passed in.
			this.ApplyPageTransform(page);
		}
	}
	public ContentStreamRenderer(ContentElementList contentElements, PropertyBag2 resources, Graphics graphics, PdfPage2 page, bool applyTransform, PropertyBag2 inheritedResources)
	{
		// Skips the surface setup when no Graphics is given, so this constructor can build a
		// renderer with a null graphics field.
		if (graphics != null)
		{
			graphics.PageUnit = GraphicsUnit.Point;
			graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		}
		this.delimiters = new char[]
		{
			'(',
			')',
			'[',
			']',
			'<',
			'>'
		};
		this.openingDelimiters = new char[]
		{
			'(',
			'[',
			'<'
		};
		this.closingDelimiters = new char[]
		{
			')',
			']',
			'>'
		};
		this.LineWidth2 = 0f;
		this.MatrixStack = new Stack<Matrix>();
		this.PathStack = new Stack<GraphicsState4>();
		this.lineWidth2 = 100f;
		this.CurrentPath = new GraphicsState4();
		this.ContentElements = contentElements;
		this.resources = resources;
		// Only this constructor stores a second resource bag, which get_Content returns.
		this.inheritedResources = inheritedResources;
		this.graphics = graphics;
		this.GraphicsStateStack = new Stack<GraphicsState>();
		this.currentPointValue = PointF.Empty;
		this.page = page;
		if (applyTransform)
		{
			this.ApplyPageTransform(page);
		}
	}
	/// <summary>
	/// Assigns just three fields. The delimiter arrays, the matrix, path and graphics-state stacks,
	/// CurrentPath and graphics stay null, so colour, path and drawing members need one of the
	/// other constructors.
	/// </summary>
	public ContentStreamRenderer(ContentElementList contentElements, PropertyBag2 resources, PdfPage2 page)
	{
		this.ContentElements = contentElements;
		this.resources = resources;
		this.page = page;
	}
	/// <summary>
	/// Keeps dash operands until they are applied.
	/// </summary>
	private void SetDashArray(string[] operands)
	{
		// Null or empty input leaves the earlier value in place: after SetDashArray(new[] {"3"}),
		// a call with an empty array still leaves {"3"} stored.
		if (operands != null && operands.Length > 0)
		{
			// Stores the caller's array reference, so later changes the caller makes to that array
			// show up here.
			this.PendingOperands = operands;
		}
	}
}
