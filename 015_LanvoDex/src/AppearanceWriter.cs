/*
 * Holds the graphics and text state used while drawing a PDF content operator stream onto a
 * PdfGraphicsCanvas. The full constructor stores the operators, resources, canvas and page
 * renderer, and can reset the canvas transforms and apply page rotation and crop offset. Path
 * helpers parse string operands, negate every y value and append segments to the path held by the
 * current paint state, moving CurrentPoint as they go. Font and XObject resource dictionaries are
 * flattened from the page's resources on first access and cached. Many properties are thin
 * accessors over fields whose names differ from the property names.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;

internal partial class AppearanceWriter : IDisposable
{
	/// <summary>
	/// Equals 180 divided by pi, so multiplying an angle in radians by it gives degrees; for
	/// example pi/2 becomes 90.
	/// </summary>
	private const double DegreesPerRadian = 57.29577951308232;

	/// <summary>
	/// Saved canvas states; HasSavedState is true only while this holds at least one entry.
	/// </summary>
	private Stack<WPFGraphicsState> GraphicsStates;
	private Point CurrentPoint;
	private PdfGraphicsCanvas graphics;
	internal bool TransformPending;
	private bool IsSuspended;
	private Matrix PendingMatrix;
	private Matrix BaseMatrix;
	private OperatorCollection contentElements;
	private string CurrentName;
	private char[] closeDelimiters;
	private float fontSize;
	/// <summary>
	/// This field differs from CurrentTransform only in case; BaseTransform returns
	/// CurrentTransform, not this field.
	/// </summary>
	internal Matrix currentTransform;
	private Matrix CurrentTransform;
	private Stack<Matrix> TransformStack;
	private PenLineCap lineCap;
	private PenLineJoin lineJoin;
	private Stack<WpfGraphicsState> PaintStateStack;
	private PropertyBag3 resources;
	private PropertyBag3 parentResources;
	private bool inFormContext;
	private Type3FontGraphics type3Graphics;
	private bool IsCollectingOperands;
	private bool isClipPending;
	internal PdfObjectDictionary pdfResources;
	private char[] openDelimiters;
	private bool isInTextObject;
	private Brush FillBrush;
	private List<WPFGraphicsPath> paths;
	private char[] bracketPairs;
	private float wordSpacing;
	private float leading;
	private float StrokeWidth;
	private float MiterLimit;
	private TextElement CurrentGlyph;
	private float DashPhase;
	internal PageRenderer2 page;
	private Dictionary<string, object> xObjectResources;
	private Dictionary<string, object> fontResources;
	private WpfGraphicsState CurrentPaintState;
	private bool IsClipped;
	private bool isClipping;
	private bool cacheEnabled;
	private FormFieldFTType formFieldType;
	private bool isHidden;
	private AppearanceWriter parentRenderer;
	private bool IsStroking;
	private bool isRenderEnabled;
	private bool isPrinting;
	private bool IsAntialiased;
	private Dictionary<string, object> extGState;
	private float miterLimit;
	private bool isDrawn;
	private bool disposed;

	/// <summary>
	/// Stays Empty until a caller assigns ClipBounds.
	/// </summary>
	private System.Drawing.RectangleF clipBounds = System.Drawing.RectangleF.Empty;
	/// <summary>
	/// These per-property stacks are created by field initialisers, so they exist under either
	/// constructor, unlike TransformStack and PaintStateStack.
	/// </summary>
	private Stack<string> FontNameStack = new Stack<string>();
	private Stack<float> ScaleStack = new Stack<float>();
	private Stack<float[]> DashArrayStack = new Stack<float[]>();
	private Stack<float> DashPhaseStack = new Stack<float>();
	private Stack<float> CharSpacingStack = new Stack<float>();
	private Stack<float> MiterLimitStack = new Stack<float>();
	private Stack<bool> IsAntialiasedStack = new Stack<bool>();
	private Stack<bool> IsOverprintStack = new Stack<bool>();
	private Stack<Brush> FillBrushStack = new Stack<Brush>();
	/// <summary>
	/// Starts at 10, while the separate leading field behind Leading is set to 0 by the full
	/// constructor.
	/// </summary>
	private float TextLeading = 10f;
	private Stack<float> TextLeadingStack = new Stack<float>();
	private Stack<PenLineCap> LineCapStack = new Stack<PenLineCap>();
	private Stack<PenLineJoin> LineJoinStack = new Stack<PenLineJoin>();
	/// <summary>
	/// Stays empty until SetDashPattern parses a dash array.
	/// </summary>
	private float[] dashArray = new float[0];
	private float lineWidth = 1f;
	internal string ActiveFontName = "";
	/// <summary>
	/// Both alphas are on a 0 to 255 scale, so 255 starts them fully opaque.
	/// </summary>
	private int FillAlpha = 255;
	private int StrokeAlpha = 255;
	private Dictionary<string, Brush> brushCache = new Dictionary<string, Brush>();
	private List<BitmapSource> images = new List<BitmapSource>();
	private List<PageLayerDefine> layers = new List<PageLayerDefine>();
	private bool IsOverprint = true;
	private Dictionary<long, object> colorSpaceCache = new Dictionary<long, object>();
	private bool hasText = true;

	/// <summary>
	/// Only this constructor creates the canvas-side state (paint state, transform stacks,
	/// GraphicsStates); members that draw need an instance built through it.
	/// </summary>
	public AppearanceWriter(OperatorCollection operators, PropertyBag3 pageResources, PdfGraphicsCanvas canvas, PageRenderer2 pageRenderer, bool applyRotation, PropertyBag3 parentPageResources)
	{
		bracketPairs = new char[] { '(', ')', '[', ']', '<', '>' };
		openDelimiters = new char[] { '(', '[', '<' };
		closeDelimiters = new char[] { ')', ']', '>' };
		leading = 0f;
		TransformStack = new Stack<Matrix>();
		PaintStateStack = new Stack<WpfGraphicsState>();
		StrokeWidth = 100f;
		CurrentPaintState = new WpfGraphicsState();
		contentElements = operators;
		resources = pageResources;
		graphics = canvas;
		GraphicsStates = new Stack<WPFGraphicsState>();
		CurrentPoint = default(Point);
		// Sets the canvas unit before any rotation translation below is applied.
		canvas.Unit = WPFGraphicsUnit.Point;
		parentResources = parentPageResources;
		page = pageRenderer;
		// The canvas transform stack is replaced with an empty one first, so the rotation and crop
		// offset are not added on top of transforms already on the canvas.
		if (applyRotation)
		{
			graphics.StateTracker.GetCurrent().SetTransforms(new Stack<Transform>());
			ApplyPageRotation(pageRenderer);
		}
	}

	/// <summary>
	/// Sets only the operators, resources and page; the canvas, CurrentPaintState and the stacks
	/// created by the other constructor stay null.
	/// </summary>
	public AppearanceWriter(OperatorCollection operators, PropertyBag3 pageResources, PageRenderer2 pageRenderer)
	{
		contentElements = operators;
		resources = pageResources;
		page = pageRenderer;
	}

	internal bool IsRenderEnabled
	{
		get
		{
			return isRenderEnabled;
		}
		set
		{
			isRenderEnabled = value;
		}
	}

	internal List<BitmapSource> Images
	{
		get
		{
			return images;
		}
	}

	/// <summary>
	/// Backed by the isDrawn field.
	/// </summary>
	internal bool IsTextClipping
	{
		get
		{
			return isDrawn;
		}
		set
		{
			isDrawn = value;
		}
	}

	internal TextElement CurrentFont
	{
		get
		{
			return CurrentGlyph;
		}
		set
		{
			CurrentGlyph = value;
		}
	}

	/// <summary>
	/// Backed by the IsStroking field.
	/// </summary>
	public bool IsSuppressed
	{
		get
		{
			return IsStroking;
		}
		set
		{
			IsStroking = value;
		}
	}

	private string CurrentFontName
	{
		get
		{
			return CurrentName;
		}
		set
		{
			CurrentName = value;
		}
	}

	internal bool IsDrawing
	{
		get
		{
			return IsCollectingOperands;
		}
		set
		{
			IsCollectingOperands = value;
		}
	}

	internal bool IsClipPending
	{
		get
		{
			return isClipPending;
		}
		set
		{
			isClipPending = value;
		}
	}

	/// <summary>
	/// Reads and writes the FillAlpha field.
	/// </summary>
	internal int StrokeAlpha2
	{
		get
		{
			return FillAlpha;
		}
		set
		{
			FillAlpha = value;
		}
	}

	/// <summary>
	/// Read-only; returns the StrokeAlpha field.
	/// </summary>
	internal int FillAlpha2
	{
		get
		{
			return StrokeAlpha;
		}
	}

	/// <summary>
	/// Backed by the inFormContext field.
	/// </summary>
	internal bool IsType3Glyph
	{
		get
		{
			return inFormContext;
		}
		set
		{
			inFormContext = value;
		}
	}

	internal Type3FontGraphics Type3Font
	{
		get
		{
			return type3Graphics;
		}
		set
		{
			type3Graphics = value;
		}
	}

	public PropertyBag3 ParentResources
	{
		get
		{
			return parentResources;
		}
	}

	public PropertyBag3 Resources
	{
		get
		{
			return resources;
		}
	}

	internal bool IsInTextObject
	{
		get
		{
			return isInTextObject;
		}
		set
		{
			isInTextObject = value;
		}
	}

	internal Point CurrentPoint2
	{
		get
		{
			return CurrentPoint;
		}
		set
		{
			CurrentPoint = value;
		}
	}

	/// <summary>
	/// Returns CurrentTransform, which the shown constructors never assign, so it holds Matrix's
	/// default value until some other member sets it.
	/// </summary>
	public Matrix BaseTransform
	{
		get
		{
			return CurrentTransform;
		}
	}

	public float FontSize
	{
		get
		{
			return fontSize;
		}
		set
		{
			fontSize = value;
		}
	}

	internal float LineWidth
	{
		get
		{
			return lineWidth;
		}
		set
		{
			lineWidth = value;
		}
	}

	internal System.Drawing.RectangleF ClipBounds
	{
		get
		{
			return clipBounds;
		}
		set
		{
			clipBounds = value;
		}
	}

	internal FormFieldFTType FormFieldType
	{
		get
		{
			return formFieldType;
		}
		set
		{
			formFieldType = value;
		}
	}

	/// <summary>
	/// Reading has a side effect: an all-zero color, such as default(Color) with A, R, G and B all
	/// 0, is stored back as opaque black (255,0,0,0) before it is returned. A transparent non-black
	/// color like A=0, R=255 is returned unchanged.
	/// </summary>
	internal Color FillColor
	{
		get
		{
			Color color = CurrentPaintState.FillColor;
			if (color.A == 0 && color.R == 0 && color.G == 0 && color.B == 0)
			{
				CurrentPaintState.FillColor = Color.FromArgb(255, 0, 0, 0);
			}

			return CurrentPaintState.FillColor;
		}
		set
		{
			CurrentPaintState.FillColor = value;
		}
	}

	internal WpfGraphicsState PaintState
	{
		get
		{
			return CurrentPaintState;
		}
	}

	public PdfGraphicsCanvas Graphics
	{
		get
		{
			return graphics;
		}
	}

	/// <summary>
	/// The path lives inside the paint state, so replacing CurrentPaintState also switches the path
	/// that the curve helpers append to.
	/// </summary>
	private WPFGraphicsPath CurrentPath
	{
		get
		{
			return PaintState.GraphicsPath;
		}
		set
		{
			PaintState.GraphicsPath = value;
		}
	}

	/// <summary>
	/// Applies the same all-zero-to-opaque-black replacement as FillColor, to the stroke color.
	/// </summary>
	public Color StrokeColor
	{
		get
		{
			Color color = CurrentPaintState.StrokeColor;
			if (color.A == 0 && color.R == 0 && color.G == 0 && color.B == 0)
			{
				CurrentPaintState.StrokeColor = Color.FromArgb(255, 0, 0, 0);
			}

			return CurrentPaintState.StrokeColor;
		}
		set
		{
			CurrentPaintState.StrokeColor = value;
		}
	}

	internal float Leading
	{
		get
		{
			return leading;
		}
		set
		{
			leading = value;
		}
	}

	/// <summary>
	/// Backed by the StrokeWidth field, which the full constructor sets to 100.
	/// </summary>
	public float TextScale
	{
		get
		{
			return StrokeWidth;
		}
		set
		{
			StrokeWidth = value;
		}
	}

	/// <summary>
	/// Backed by the MiterLimit field, not the lowercase miterLimit field.
	/// </summary>
	private float TextRise
	{
		get
		{
			return MiterLimit;
		}
		set
		{
			MiterLimit = value;
		}
	}

	/// <summary>
	/// Backed by the DashPhase field.
	/// </summary>
	internal float CharSpacing
	{
		get
		{
			return DashPhase;
		}
		set
		{
			DashPhase = value;
		}
	}

	internal Dictionary<string, object> XObjectResources
	{
		get
		{
			// Built once from the page's own resources rather than the resources passed to the
			// constructor, then reused on later reads.
			if (xObjectResources == null)
			{
				xObjectResources = FlattenAt((PdfObjectDictionary)page.Page.GetResources(), PdfNamedAction.b("", 4));
			}

			return xObjectResources;
		}
	}

	internal Dictionary<string, object> FontResources
	{
		get
		{
			// Filled the same way as XObjectResources but under a different key, and cached the
			// same way.
			if (fontResources == null)
			{
				fontResources = FlattenAt((PdfObjectDictionary)page.Page.GetResources(), PdfNamedAction.b("", 0));
			}

			return fontResources;
		}
	}

	private bool HasSavedState
	{
		get
		{
			return GraphicsStates.Count > 0;
		}
	}

	internal bool IsClipping
	{
		get
		{
			return isClipping;
		}
	}

	internal PageRenderer2 Page
	{
		get
		{
			return page;
		}
	}

	internal bool IsShading
	{
		get
		{
			return cacheEnabled;
		}
		set
		{
			cacheEnabled = value;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	internal AppearanceWriter ParentRenderer
	{
		get
		{
			return parentRenderer;
		}
		set
		{
			parentRenderer = value;
		}
	}

	/// <summary>
	/// Null or empty operands leave dashArray unchanged; only the first operand, the bracketed
	/// array, is read here.
	/// </summary>
	private void SetDashPattern(string[] operands)
	{
		if (operands == null)
		{
			return;
		}

		if (operands.Length > 0)
		{
			dashArray = ParseNumberArray(operands[0]);
		}
	}

	/// <summary>
	/// Strips the brackets, splits on single spaces and skips the empty pieces that repeated spaces
	/// leave. Values that fail float.Parse (which follows the current culture), as well as zero and
	/// negative values, are dropped. For example "[2 0 4]" gives {2, 4}, and "[]" gives an empty
	/// array.
	/// </summary>
	private float[] ParseNumberArray(string text)
	{
		float[] result = new float[0];
		text = text.TrimStart('[');
		text = text.TrimEnd(']');
		text = text.Replace(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
		string[] parts = text.Split(' ');
		List<float> values = new List<float>();
		if (parts.Length <= 0)
		{
			return result;
		}

		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			if (part == "")
			{
				continue;
			}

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

		// A lone value is doubled so dash and gap are equal: "[3]" becomes {3, 3}.
		if (values.Count == 1)
		{
			values.Add(values[0]);
		}

		result = new float[values.Count];
		for (int j = 0; j < values.Count; j++)
		{
			result[j] = values[j];
		}

		return result;
	}

	internal void ApplyPageRotation(PageRenderer2 pageRenderer)
	{
		switch (pageRenderer.Rotation)
		{
			// The path helpers negate y, so content lands at negative y; shifting by
			// BorderRect.Bottom brings it into view. For example, PDF y=0 ends at Bottom and y=100
			// at Bottom-100.
			case PdfPageRotateAngle.RotateAngle0:
				graphics.Translate(0d, graphics.BorderRect.Bottom);
				break;
			case PdfPageRotateAngle.RotateAngle90:
				graphics.Translate(0d, 0d);
				graphics.Rotate(90d);
				break;
			case PdfPageRotateAngle.RotateAngle180:
				graphics.Translate(graphics.BorderRect.Width, 0d);
				graphics.Rotate(180d);
				break;
			case PdfPageRotateAngle.RotateAngle270:
				graphics.Translate(graphics.BorderRect.Right, graphics.BorderRect.Bottom);
				graphics.Rotate(270d);
				break;
		}

		// With y negated, a point at y=CropBox.Y maps to -CropBox.Y, and adding CropBox.Y brings
		// it to 0. Likewise x=CropBox.X maps to 0, so the crop box corner becomes the origin.
		if (pageRenderer.CropBox.X != 0d || pageRenderer.CropBox.Top != 0d)
		{
			graphics.Translate((float)(-pageRenderer.CropBox.X), (float)pageRenderer.CropBox.Y);
		}
	}

	/// <summary>
	/// Expects six operands x1 y1 x2 y2 x3 y3 and throws if any is missing or unparsable. For
	/// example "10 20 30 40 50 60" from current point (0,0) adds a Bezier through (10,-20) and
	/// (30,-40) to (50,-60), which becomes the new current point.
	/// </summary>
	private void AddCurveTo(string[] operands)
	{
		Point start = new Point(CurrentPoint2.X, CurrentPoint2.Y);
		Point control1 = new Point(float.Parse(operands[0]), -float.Parse(operands[1]));
		Point control2 = new Point(float.Parse(operands[2]), -float.Parse(operands[3]));
		Point end = new Point(float.Parse(operands[4]), -float.Parse(operands[5]));
		CurrentPath.AddBezier(start, control1, control2, end);
		CurrentPoint2 = new Point(float.Parse(operands[4]), -float.Parse(operands[5]));
	}

	/// <summary>
	/// Takes four operands; the first control point is the current point itself, so only the second
	/// control point and the end point come from the operands, and the end point becomes the new
	/// current point.
	/// </summary>
	private void AddCurveToCurrentStart(string[] operands)
	{
		Point start = new Point(CurrentPoint2.X, CurrentPoint2.Y);
		Point control1 = new Point(CurrentPoint2.X, CurrentPoint2.Y);
		Point control2 = new Point(float.Parse(operands[0]), -float.Parse(operands[1]));
		Point end = new Point(float.Parse(operands[2]), -float.Parse(operands[3]));
		CurrentPath.AddBezier(start, control1, control2, end);
		CurrentPoint2 = end;
	}
}
