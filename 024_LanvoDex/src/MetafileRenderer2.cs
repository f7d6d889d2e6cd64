/*
 * Holds the GDI drawing state for metafile playback: colours, modes, the selected pen, brush and
 * font objects, the clip state and a device context built from the bounds. The pen, brush and text
 * font are built lazily from the selected objects and cached. Setters that change their inputs
 * drop the cache, so the next accessor rebuilds it. Clone gives a copy with its own device context
 * and clip state, which lets callers save and restore state. The two BuildTransform overloads
 * build text placement matrices from alignment, the active transform and mirroring.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class MetafileRenderer2
{
	/// <summary>
	/// Chosen at construction; Initialize uses it to build a PrinterContext instead of a
	/// DisplayContext.
	/// </summary>
	private readonly bool isPrinter;

	private readonly Bounds3 bounds;

	private readonly Canvas4 canvas;

	/// <summary>
	/// Starts at 1 in Initialize and is only stored and returned here.
	/// </summary>
	private int saveLevel;

	private ColorValue2 backgroundColor;

	private GdiBackgroundMode backgroundMode;

	private GdiBinaryRasterOperation rasterOperation;

	/// <summary>
	/// Cached brush; null means CurrentBrush rebuilds it from brushObject with the current brush
	/// transform.
	/// </summary>
	private BrushBase brush;

	private int textCharExtra;

	private ClipState clipState;

	private GdiCompositingMode compositingMode;

	private GdiCompositingQuality compositingQuality;

	private GdiFillMode fillMode;

	/// <summary>
	/// Cached font; reset to null when a font record is selected, so TextFont rebuilds it from
	/// fontRecord.
	/// </summary>
	private FontMetrics textFont;

	private DeviceContext context;

	private GdiIcmMode icmMode;

	private GdiInterpolationMode interpolationMode;

	private BrushObject brushObject;

	private FontRecord fontRecord;

	private PenObject penObject;

	/// <summary>
	/// Cached pen; dropped when a pen is selected or the raster operation changes.
	/// </summary>
	private PenDefinition pen;

	private GdiPixelOffsetMode pixelOffsetMode;

	private GdiStretchBltMode stretchBltMode;

	private GdiTextAlign textAlign;

	private ColorValue2 textColor;

	private int arcSegments;

	private GdiTextRenderingHint textRenderingHint;

	internal MetafileRenderer2(Canvas4 canvas, Bounds3 bounds, bool isPrinter)
	{
		this.canvas = canvas;
		this.bounds = bounds;
		this.isPrinter = isPrinter;
		// Must run after the fields above are set, because Initialize reads bounds and isPrinter.
		Initialize();
	}

	/// <summary>
	/// True when either diagonal scale of the active transform is negative. For example, M11 = 1
	/// and M22 = -1 gives true.
	/// </summary>
	private bool IsMirrored()
	{
		if (ActiveContext().Transform().M11() >= 0f)
		{
			return ActiveContext().Transform().M22() < 0f;
		}
		return true;
	}

	public DeviceContext ActiveContext()
	{
		return context;
	}

	/// <summary>
	/// Returns -1, 0 or 1 as a float. A zero M11, as in a pure quarter-turn rotation, gives 0.
	/// </summary>
	public float HorizontalSign()
	{
		return Math.Sign(ActiveContext().Transform().M11());
	}

	public float VerticalSign()
	{
		return Math.Sign(ActiveContext().Transform().M22());
	}

	/// <summary>
	/// A Nop raster operation yields no pen, so callers have nothing to stroke with. Otherwise the
	/// pen is built once, using the effective background colour in force at that time.
	/// </summary>
	internal PenDefinition CurrentPen()
	{
		if (rasterOperation == GdiBinaryRasterOperation.Nop)
		{
			return null;
		}
		if (pen == null)
		{
			pen = penObject.CreatePen(EffectiveBackgroundColor());
		}
		return pen;
	}

	internal BrushBase CurrentBrush()
	{
		if (brush == null)
		{
			brush = brushObject.CreateBrush(GetBrushTransform());
		}
		return brush;
	}

	internal FontRecord FontHandle()
	{
		return fontRecord;
	}

	internal FontMetrics TextFont()
	{
		if (textFont == null)
		{
			textFont = fontRecord.CreateFontHandle();
		}
		return textFont;
	}

	/// <summary>
	/// In transparent mode the stored colour is wrapped with a leading 0 instead of being
	/// overwritten, so switching back to opaque restores it.
	/// </summary>
	internal ColorValue2 EffectiveBackgroundColor()
	{
		if (backgroundMode == GdiBackgroundMode.Transparent)
		{
			return new ColorValue2(0, backgroundColor);
		}
		return backgroundColor;
	}

	/// <summary>
	/// The brush is invalidated because hatched brushes take their background from this colour.
	/// </summary>
	internal void BackgroundColor(ColorValue2 A_0)
	{
		backgroundColor = A_0;
		InvalidateBrush();
	}

	internal GdiBackgroundMode BackgroundMode()
	{
		return backgroundMode;
	}

	internal void BackgroundMode(GdiBackgroundMode A_0)
	{
		backgroundMode = A_0;
		InvalidateBrush();
	}

	internal ColorValue2 TextColor()
	{
		return textColor;
	}

	internal void TextColor(ColorValue2 A_0)
	{
		textColor = A_0;
	}

	internal GdiTextAlign TextAlign()
	{
		return textAlign;
	}

	internal void TextAlign(GdiTextAlign A_0)
	{
		textAlign = A_0;
	}

	internal GdiFillMode FillMode()
	{
		return fillMode;
	}

	internal void FillMode(GdiFillMode A_0)
	{
		fillMode = A_0;
	}

	internal GdiIcmMode IcmMode()
	{
		return icmMode;
	}

	internal void IcmMode(GdiIcmMode A_0)
	{
		icmMode = A_0;
	}

	internal GdiBinaryRasterOperation RasterOperation()
	{
		return rasterOperation;
	}

	/// <summary>
	/// The cache is cleared only on a real change, since CurrentPen depends on whether the
	/// operation is Nop.
	/// </summary>
	internal void RasterOperation(GdiBinaryRasterOperation A_0)
	{
		if (A_0 != rasterOperation)
		{
			rasterOperation = A_0;
			pen = null;
		}
	}

	internal GdiStretchBltMode StretchBltMode()
	{
		return stretchBltMode;
	}

	internal void StretchBltMode(GdiStretchBltMode A_0)
	{
		stretchBltMode = A_0;
	}

	internal int TextCharExtra()
	{
		return textCharExtra;
	}

	internal void TextCharExtra(int A_0)
	{
		textCharExtra = A_0;
	}

	internal GdiInterpolationMode InterpolationMode()
	{
		return interpolationMode;
	}

	internal void InterpolationMode(GdiInterpolationMode A_0)
	{
		interpolationMode = A_0;
	}

	internal GdiCompositingMode CompositingMode()
	{
		return compositingMode;
	}

	internal void CompositingMode(GdiCompositingMode A_0)
	{
		compositingMode = A_0;
	}

	internal GdiCompositingQuality CompositingQuality()
	{
		return compositingQuality;
	}

	internal void CompositingQuality(GdiCompositingQuality A_0)
	{
		compositingQuality = A_0;
	}

	internal GdiTextRenderingHint TextRenderingHint()
	{
		return textRenderingHint;
	}

	internal void TextRenderingHint(GdiTextRenderingHint A_0)
	{
		textRenderingHint = A_0;
	}

	internal int ArcSegments()
	{
		return arcSegments;
	}

	internal void ArcSegments(int A_0)
	{
		arcSegments = A_0;
	}

	internal GdiPixelOffsetMode PixelOffsetMode()
	{
		return pixelOffsetMode;
	}

	internal void PixelOffsetMode(GdiPixelOffsetMode A_0)
	{
		pixelOffsetMode = A_0;
	}

	internal int SaveLevel()
	{
		return saveLevel;
	}

	internal void SaveLevel(int A_0)
	{
		saveLevel = A_0;
	}

	internal PdfPath2 CurrentRegion()
	{
		return clipState.Path();
	}

	/// <summary>
	/// Adds textCharExtra once per character. For example, a measured width of 50 for five
	/// characters with an extra of 2 gives 60.
	/// </summary>
	public SizeF MeasureString(string A_0)
	{
		SizeF result = TextFont().MeasureText(A_0);
		return new SizeF(result.Width + CharSequence.GetLength(A_0) * textCharExtra, result.Height);
	}

	/// <summary>
	/// An unknown handle is ignored. Region, palette and "current" objects are accepted without
	/// changing state, and any other type throws.
	/// </summary>
	internal void SelectObject(int A_0)
	{
		GdiObject gdiObject = canvas.GetObject(A_0);
		if (gdiObject == null)
		{
			return;
		}
		MfGdiObjectType mfGdiObjectType = gdiObject.ObjectType();
		switch (mfGdiObjectType)
		{
		case MfGdiObjectType.Brush:
			brushObject = (BrushObject)gdiObject;
			InvalidateBrush();
			break;
		case MfGdiObjectType.Pen:
			penObject = (PenObject)gdiObject;
			pen = null;
			break;
		case MfGdiObjectType.Font:
			fontRecord = (FontRecord)gdiObject;
			textFont = null;
			break;
		case MfGdiObjectType.Region:
		case MfGdiObjectType.Palette:
		case MfGdiObjectType.Current:
			break;
		default:
			throw new InvalidOperationException($"{mfGdiObjectType} objects not supported.");
		}
	}

	internal MetafileRenderer2 Clone()
	{
		// MemberwiseClone shares every reference field, so the context and clip state are cloned
		// next to keep changes in the copy out of this instance.
		MetafileRenderer2 obj = (MetafileRenderer2)MemberwiseClone();
		if (context != null)
		{
			obj.context = context.Clone();
		}
		obj.clipState = clipState.Clone();
		return obj;
	}

	/// <summary>
	/// Builds a brush from a handle without touching the selected brush or its cache.
	/// </summary>
	internal BrushBase CreateBrush(int A_0)
	{
		BrushObject obj = (BrushObject)canvas.GetObject(A_0);
		return obj.CreateBrush(GetBrushTransform());
	}

	/// <summary>
	/// The steps run in order: alignment offset, move to the reference point, apply the world
	/// transform, then rotate about the transformed reference point by the negative of
	/// fontRecord.GetSize(). Translating to the origin and back keeps that rotation centred on the
	/// point.
	/// </summary>
	internal TransformMatrix3 BuildTransform(PointF A_0, SizeF A_1, GdiGraphicsMode A_2, float A_3, float A_4)
	{
		SizeF sizeF = GetAlignmentOffset(A_1);
		TransformMatrix3 matrix = new TransformMatrix3();
		matrix.Translate(sizeF.Width, sizeF.Height, MatrixOrder.Append);
		matrix.Translate(A_0.X, A_0.Y, MatrixOrder.Append);
		matrix.Multiply(ActiveContext().Transform(), MatrixOrder.Append);
		PointF pointF = ActiveContext().Transform().TransformPoint(A_0);
		matrix.Translate(0f - pointF.X, 0f - pointF.Y, MatrixOrder.Append);
		matrix.Rotate(-fontRecord.GetSize(), MatrixOrder.Append);
		if (A_2 == GdiGraphicsMode.Compatible)
		{
			ApplyTextDirection(matrix, A_3, A_4);
		}
		matrix.Translate(pointF.X, pointF.Y, MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// The horizontal offset comes from the Center bits of textAlign. Right shifts by -width and
	/// Center by -width/2, so a width of 80 gives -40. The cases labelled NoUpdateCP and UpdateCP
	/// leave x at 0.
	/// </summary>
	private SizeF GetAlignmentOffset(SizeF A_0)
	{
		GdiTextAlign gdiTextAlign = GdiTextAlign.Center & textAlign;
		float num = default(float);
		float num2 = default(float);
		switch (gdiTextAlign)
		{
		case GdiTextAlign.NoUpdateCP:
		case GdiTextAlign.UpdateCP:
			num = 0f;
			break;
		case GdiTextAlign.Right:
			num = 0f - A_0.Width;
			break;
		case GdiTextAlign.Center:
			num = (0f - A_0.Width) / 2f;
			break;
		}
		GdiTextAlign gdiTextAlign2 = GdiTextAlign.Baseline & textAlign;
		// Vertically, zero Baseline bits shift down by the ascent, Bottom shifts up by the
		// descent, and Baseline leaves y at 0.
		if (gdiTextAlign2 != GdiTextAlign.NoUpdateCP)
		{
			if (gdiTextAlign2 == GdiTextAlign.Bottom)
			{
				num2 = 0f - TextFont().Descent();
			}
			else if (gdiTextAlign2 == GdiTextAlign.Baseline)
			{
				num2 = 0f;
			}
		}
		else
		{
			num2 = TextFont().Ascent();
		}
		return new SizeF(num, num2);
	}

	/// <summary>
	/// Only a mirrored transform is corrected, by scaling each axis by the sign of its argument.
	/// </summary>
	private void ApplyTextDirection(TransformMatrix3 A_0, float A_1, float A_2)
	{
		if (IsMirrored())
		{
			A_0.Scale(Math.Sign(A_1), Math.Sign(A_2), MatrixOrder.Append);
		}
	}

	/// <summary>
	/// In compatible mode x is scaled by |A_3/A_2|, with axis signs applied only when the transform
	/// is not mirrored. For example, A_2 = 2 and A_3 = -4 unmirrored gives an x scale of 2 and a y
	/// scale of -1.
	/// </summary>
	internal TransformMatrix3 BuildTransform(PointF A_0, GdiGraphicsMode A_1, float A_2, float A_3)
	{
		TransformMatrix3 matrix = new TransformMatrix3();
		if (A_1 == GdiGraphicsMode.Compatible)
		{
			float num = Math.Abs(A_3 / A_2);
			matrix.Scale((float)((!IsMirrored()) ? Math.Sign(A_2) : 1) * num, (float)((!IsMirrored()) ? Math.Sign(A_3) : 1), MatrixOrder.Append);
		}
		matrix.Translate(A_0.X, A_0.Y, MatrixOrder.Append);
		return matrix;
	}

	private void Initialize()
	{
		backgroundMode = GdiBackgroundMode.Opaque;
		backgroundColor = ColorValue2.White;
		textColor = ColorValue2.Black;
		textAlign = GdiTextAlign.NoUpdateCP;
		textCharExtra = 0;
		fillMode = GdiFillMode.Alternate;
		icmMode = GdiIcmMode.Off;
		rasterOperation = GdiBinaryRasterOperation.CopyPen;
		stretchBltMode = GdiStretchBltMode.ColorOnColor;
		interpolationMode = GdiInterpolationMode.Default;
		compositingMode = GdiCompositingMode.SourceCopy;
		compositingQuality = GdiCompositingQuality.Default;
		textRenderingHint = GdiTextRenderingHint.SystemDefault;
		pixelOffsetMode = GdiPixelOffsetMode.GdiDefault;
		arcSegments = 4;
		saveLevel = 1;
		// The clip starts as the full bounds rectangle.
		clipState = new ClipState(bounds.Rectangle());
		penObject = new PenObject();
		brushObject = new BrushObject();
		fontRecord = new FontRecord();
		// The default pen uses the text colour with round caps and joins.
		pen = new PenDefinition(textColor);
		pen.SetStartCap(LineCap.Round);
		pen.SetEndCap(LineCap.Round);
		pen.SetLineJoin(LineJoin.Round);
		brush = new ColorFill(backgroundColor);
		// Falls back to the shared FontFactory2 instance when the bounds supply no factory.
		if (bounds.GetFontFactory() != null)
		{
			textFont = ((FontFactory)bounds.GetFontFactory()).CreateFont("Arial", 12f, FontStyle.Regular);
		}
		else
		{
			textFont = ((FontFactory)FontFactory2.Instance()).CreateFont("Arial", 12f, FontStyle.Regular);
		}
		if (!isPrinter)
		{
			context = new DisplayContext(bounds.Target(), GetOrigin(), bounds.PageSize(), bounds.ScaleX(), bounds.ScaleY());
		}
		else
		{
			context = new PrinterContext(bounds.Target(), bounds.PrintOffset(), bounds.PrintScale());
		}
	}

	/// <summary>
	/// Gives the zero point unless the bounds ask for their rectangle's location as the origin.
	/// </summary>
	private PointF GetOrigin()
	{
		if (bounds.UseOrigin())
		{
			return bounds.Rectangle().Location;
		}
		return default(PointF);
	}

	private void InvalidateBrush()
	{
		// Hatched brushes have their background refreshed before the cache is dropped: the
		// background colour when opaque, transparent otherwise.
		if (brushObject != null && brushObject.Style() == GdiBrushStyle.Hatched)
		{
			brushObject.SetBackgroundColor((BackgroundMode() == GdiBackgroundMode.Opaque) ? backgroundColor : ColorValue2.Transparent);
		}
		brush = null;
	}

	private TransformMatrix3 GetBrushTransform()
	{
		// The transform is cloned, so scaling leaves the active transform unchanged.
		TransformMatrix3 matrix = ActiveContext().Transform().Clone();
		matrix.Scale(bounds.ScaleX(), bounds.ScaleY());
		return matrix;
	}

	internal void IntersectClipRect(RectangleF A_0)
	{
		// The rectangle is in logical units and is mapped to device space by the active transform
		// before combining.
		Region region = new Region(A_0);
		region.Transform(MatrixConverter.ToMatrix(ActiveContext().Transform()));
		clipState.Combine(region, GdiRegionMode.And);
	}

	internal void ExcludeClipRect(RectangleF A_0)
	{
		Region region = new Region(A_0);
		region.Transform(MatrixConverter.ToMatrix(ActiveContext().Transform()));
		clipState.Combine(region, GdiRegionMode.Diff);
	}

	internal void CombineClipRegion(PdfPath2 A_0, GdiRegionMode A_1)
	{
		GraphicsPathBuilder builder = new GraphicsPathBuilder();
		A_0.Accept(builder);
		Region region = new Region(builder.Path());
		// The path's own transform is applied only when AreDifferent reports it differs from null.
		if (TransformMatrix3.AreDifferent(A_0.Transform(), null))
		{
			region.Transform(MatrixConverter.ToMatrix(A_0.Transform()));
		}
		clipState.Combine(region, A_1);
	}

	/// <summary>
	/// Unlike the path overload, the region is combined exactly as given.
	/// </summary>
	internal void CombineClipRegion(Region A_0, GdiRegionMode A_1)
	{
		clipState.Combine(A_0, A_1);
	}

	internal void ResetClip()
	{
		clipState.Reset();
	}

	internal void OffsetClip(SizeF A_0)
	{
		// The offset is transformed as a point, so any translation in the active transform is
		// added too.
		PointF point = ActiveContext().Transform().TransformPoint(new PointF(A_0.Width, A_0.Height));
		clipState.Offset(point);
	}

	internal void ClearClipState()
	{
		clipState.Clear();
	}
}
