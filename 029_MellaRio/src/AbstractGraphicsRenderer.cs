/*
 * Records drawing calls shaped like System.Drawing's Graphics as a tree of shape elements, for
 * concrete renderers that supply unit conversion, image, text, region-fill and clip output through
 * the abstract members. Each supported Draw or Fill overload normalises its arguments and ends in
 * one private Add... builder. That builder converts coordinates with ToPixels, stores a copy of
 * the current transform from StateHolder, attaches stroke and solid-fill styles, and appends the
 * shape to ContentGroup under RootGroup. Pens with a custom line cap go to CustomCapRenderer
 * instead. Transform calls work on the shared StateHolder, and SaveState/RestoreState push and pop
 * snapshots of it. Measuring and flushing go to BackendTarget, which must be set with SetBackend
 * first.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;

/// <summary>
/// Base for renderers sharing one element tree and one graphics state; many Graphics-like members
/// here throw NotSupportedException rather than record anything.
/// </summary>
internal abstract class AbstractGraphicsRenderer : Canvas {
	/// <summary>
	/// Always 1 here, so the scale InitializeLayers puts on RootGroup is 1/1 = 1 on both axes; a
	/// value of 2 would give RootGroup a 0.5 scale.
	/// </summary>
	protected readonly int ScaleFactor = 1;
	/// <summary>
	/// Source of the transform matrix, the region returned by GetClip and the rendering origin;
	/// every shape builder clones its matrix at draw time, so later transform calls do not reach
	/// shapes already recorded.
	/// </summary>
	protected GraphicsStateHolder StateHolder;
	/// <summary>
	/// Snapshots pushed by SaveState and popped by RestoreState, last in first out.
	/// </summary>
	protected Stack SavedStates;
	protected Stack LayerStates;
	/// <summary>
	/// Top of the element tree; carries the 1/ScaleFactor scale and has ContentGroup as its only
	/// child from InitializeLayers.
	/// </summary>
	protected BarLayer RootGroup;
	/// <summary>
	/// Every drawing call appends its shape here, in call order, so later calls sit after earlier
	/// ones in the tree.
	/// </summary>
	protected BarLayer ContentGroup;
	protected SmoothingMode AntiAliasMode;
	protected GraphicsUnit PageUnit;
	protected float PageScale;
	protected int TextContrast;
	protected CompositingQuality QualityMode;
	protected TextRenderingHint TextHintSetting;
	protected int WidthPixels;
	protected int HeightPixels;
	protected ImageFormat OutputFormat;
	protected ConverterSetting ConverterOptions;
	protected Stream OutputStream;
	protected ConverterContext ConverterHost;
	/// <summary>
	/// 96 DPI on both axes unless settings are passed to the constructor; TranslateTransform feeds
	/// these values to ToPixels.
	/// </summary>
	protected float DpiX = 96;
	protected float DpiY = 96;
	/// <summary>
	/// Not set by the constructor; MeasureString, MeasureCharacterRanges, GetClipBounds and
	/// FlushBackend all dereference it, so SetBackend has to run before any of them.
	/// </summary>
	protected ConverterBackend BackendTarget;
	/// <summary>
	/// Receives every draw call whose pen has a start or end cap of LineCap.Custom, together with
	/// the caps extracted from that pen, in place of the normal shape builders.
	/// </summary>
	protected ShapeRenderer4 CustomCapRenderer = new DefaultShapeRenderer();
	
	/// <summary>
	/// Settings and context may be null: settings only override the DPI fields, and the context is
	/// only notified when present.
	/// </summary>
	public AbstractGraphicsRenderer(int A_0, int A_1, ImageFormat A_2, ConverterSetting A_3, Stream A_4, ConverterContext A_5) {
		ConverterOptions = A_3;
		// Without settings the 96 DPI field defaults stay in force.
		if (A_3 != null) {
			DpiX = ConverterOptions.XDpi;
			DpiY = ConverterOptions.YDpi;
		}

		WidthPixels = A_0;
		HeightPixels = A_1;
		OutputFormat = A_2;
		OutputStream = A_4;
		ConverterHost = A_5;
		TextHintSetting = System.Drawing.Text.TextRenderingHint.SystemDefault;
		// Starting state: no smoothing, pixel page unit at scale 1, text contrast 4, default
		// compositing quality, empty save stack.
		SetAntiAliasMode(SmoothingMode.None);
		PageUnit = GraphicsUnit.Pixel;
		PageScale = 1;
		TextContrast = 4;
		QualityMode = CompositingQuality.Default;
		SavedStates = new System.Collections.Stack();
		StateHolder = new GraphicsStateHolder();
		// The tree is built before the context is notified, so the renderer handed to the context
		// already has RootGroup and ContentGroup.
		InitializeLayers();
		if (ConverterHost != null) {
			ConverterHost.__n5feceb66ffc86f38d952786c(this);
		}
	}
	
	public abstract void Finish();
	
	public abstract Bitmap GetBitmap();
	
	public abstract void DrawImagePart(Image A_0, Rectangle A_1, int A_2, int A_3, int A_4, int A_5, GraphicsUnit A_6);
	
	/// <summary>
	/// Sink for every DrawString overload: gets the origin, a layout width and height (positive
	/// infinity when the caller gave only a point) and a format that may be null.
	/// </summary>
	protected abstract void DrawTextLayout(string A_0, Font A_1, Brush A_2, float A_3, float A_4, float A_5, float A_6, StringFormat A_7);

	public abstract void FillRegion(Brush A_0, Region A_1);
	
	public abstract BarLayer GetElements();
	
	/// <summary>
	/// Sink for every SetClip and CombineClip overload, which wrap rectangles and paths in a Region
	/// before calling it.
	/// </summary>
	protected abstract void CombineClipRegion2(Region A_0, CombineMode A_1);
	
	protected abstract void DrawImageRect(float A_0, float A_1, float A_2, float A_3, Image A_4);

	/// <summary>
	/// Conversion applied to each coordinate and size before it is stored; the two-argument form
	/// also takes a DPI, as TranslateTransform uses it.
	/// </summary>
	internal abstract float ToPixels(float A_0, float A_1);
	
	internal abstract float ToPixels(float A_0);

	[System.Runtime.CompilerServices.SpecialName]
	public int GetWidthPixels() {
		return WidthPixels;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetHeightPixels() {
		return HeightPixels;
	}
	
	/// <summary>
	/// Creates RootGroup with a scale of 1/ScaleFactor and nests one ContentGroup under it, so
	/// every shape added later sits under the scaled root.
	/// </summary>
	private void InitializeLayers() {
		LayerStates = new System.Collections.Stack();
		RootGroup = new BarLayer();
		Matrix a = new Matrix();
		// The reciprocal is computed in double and narrowed to float.
		a.Scale((float) (1.0 / (double) ScaleFactor), (float) (1.0 / (double) ScaleFactor));
		RootGroup.__nad48ff99415b2f007dc35b7e(ToSpireMatrix(a));
		ContentGroup = new BarLayer();
		((IElementContainer)RootGroup).__n7b1a278f5abe8e9da907fc9c(ContentGroup);
	}
	
	/// <summary>
	/// Copies Matrix.Elements in their standard order (m11, m12, m21, m22, dx, dy) into an
	/// AffineMatrix; the Matrix argument is only read.
	/// </summary>
	public static AffineMatrix ToSpireMatrix(Matrix A_0) {
		return new AffineMatrix(A_0.Elements[0], A_0.Elements[1], A_0.Elements[2], A_0.Elements[3], A_0.Elements[4], A_0.Elements[5]);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ConverterBackend GetBackend() {
		return BackendTarget;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBackend(ConverterBackend A_0) {
		BackendTarget = A_0;
	}
	
	/// <summary>
	/// Background colour cannot be changed on this renderer; the call always throws.
	/// </summary>
	public void SetBackColor(System.Drawing.Color A_0) {
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// Requires SetBackend to have run; Flush below does the same under the Graphics-style name.
	/// </summary>
	public void FlushBackend() {
		BackendTarget.__nd4735e3a265e16eee03f5971();
	}
	
	public void Flush() {
		FlushBackend();
	}
	
	/// <summary>
	/// Integer-rectangle overload forwarding to the float DrawArc, which chooses between custom-cap
	/// and plain arc handling.
	/// </summary>
	public void DrawArc(Pen A_0, Rectangle A_1, float A_2, float A_3) {
		DrawArc(A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height, A_2, A_3);
	}
	
	/// <summary>
	/// Forwards to DrawArc with the rectangle bounds and both angles, so it records an arc, not a
	/// rectangle.
	/// </summary>
	public void DrawRectangleScaled(Pen A_0, RectangleF A_1, float A_2, float A_3) {
		DrawArc(A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height, A_2, A_3);
	}
	
	public void DrawArcSegment(Pen A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6) {
		DrawArc(A_0, (float) A_1, (float) A_2, (float) A_3, (float) A_4, (float) A_5, (float) A_6);
	}

	/// <summary>
	/// Angles pass through unchanged; only the bounds are converted with ToPixels, inside
	/// AddArcShape.
	/// </summary>
	public void DrawArc(Pen A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6) {
		// Custom-cap pens go to CustomCapRenderer with raw coordinates; ExtractCustomCaps also
		// resets those caps to Flat on the caller's pen.
		if (HasCustomCap(A_0)) {
			CustomCapState a = ExtractCustomCaps(A_0);
			CustomCapRenderer.__n5feceb66ffc86f38d952786c(this, a.avwh(), a.avwj(), a.avwi(), A_1, A_2, A_3, A_4, A_5, A_6);
		}
		else {
			AddArcShape(A_0, null, A_1, A_2, A_3, A_4, A_5, A_6);
		}
	}
	
	public void DrawBezier(Pen A_0, Point A_1, Point A_2, Point A_3, Point A_4) {
		throw new NotSupportedException();
	}
	
	public void DrawBezier(Pen A_0, PointF A_1, PointF A_2, PointF A_3, PointF A_4) {
		throw new NotSupportedException();
	}
	
	public void DrawBezier2(Pen A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8) {
		throw new NotSupportedException();
	}
	
	public void DrawCurve2(Pen A_0, Point[] A_1) {
		throw new NotSupportedException();
	}

	public void DrawCurve2(Pen A_0, PointF[] A_1) {
		throw new NotSupportedException();
	}
	
	public void DrawPolygon(Pen A_0, Point[] A_1) {
		throw new NotSupportedException();
	}
	
	public void DrawPolygon(Pen A_0, PointF[] A_1) {
		throw new NotSupportedException();
	}
	
	public void DrawClosedCurve(Pen A_0, Point[] A_1, float A_2, FillMode A_3) {
		throw new NotSupportedException();
	}
	
	public void DrawClosedCurve(Pen A_0, PointF[] A_1, float A_2, FillMode A_3) {
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// Tension 0.5 is the GDI+ default; the whole array is drawn, starting at index 0 with Length -
	/// 1 segments.
	/// </summary>
	public void DrawCurve(Pen A_0, Point[] A_1) {
		DrawCurve(A_0, A_1, 0.5f);
	}

	public void DrawCurve(Pen A_0, PointF[] A_1) {
		DrawCurve(A_0, A_1, 0.5f);
	}
	
	public void DrawCurve(Pen A_0, Point[] A_1, float A_2) {
		DrawCurveSegment(A_0, A_1, 0, A_1.Length - 1, A_2);
	}

	public void DrawCurve(Pen A_0, PointF[] A_1, float A_2) {
		DrawCurveSegment(A_0, A_1, 0, A_1.Length - 1, A_2);
	}
	
	public void DrawCurveSegment(Pen A_0, PointF[] A_1, int A_2, int A_3) {
		DrawCurveSegment(A_0, A_1, A_2, A_3, 0.5f);
	}
	
	/// <summary>
	/// Widens integer points to PointF and forwards; a null or empty array draws nothing.
	/// </summary>
	public void DrawCurveSegment(Pen A_0, Point[] A_1, int A_2, int A_3, float A_4) {
		if (A_1 == null || A_1.Length == 0) {
			return;
		}
		PointF[] a = new PointF[A_1.Length];
		for (int i = 0; i < A_1.Length; i++) {
			PointF pointf = default(PointF);
			pointf.X = (float) (A_1[i].X);
			pointf.Y = (float) (A_1[i].Y);
			a[i] = pointf;
		}
		DrawCurveSegment(A_0, a, A_2, A_3, A_4);
	}
	
	/// <summary>
	/// A_2 is the index of the first point used and A_3 the number of segments, as AddCurvePath
	/// reads them.
	/// </summary>
	public void DrawCurveSegment(Pen A_0, PointF[] A_1, int A_2, int A_3, float A_4) {
		if (HasCustomCap(A_0)) {
			CustomCapState a = ExtractCustomCaps(A_0);
			CustomCapRenderer.__n5feceb66ffc86f38d952786c(this, a.avwh(), a.avwj(), a.avwi(), A_1, A_2, A_3, A_4);
		}
		else {
			AddCurvePath(A_0, A_1, A_2, A_3, A_4, false);
		}
	}
	
	/// <summary>
	/// These four overloads build through AddShapeFromBounds, whereas DrawRectangle(Pen,
	/// Rectangle), DrawRectangle(Pen, int...) and DrawRectangleOutline use AddRectangleShape; the
	/// two builders create the shape with different BarShape factory methods.
	/// </summary>
	public void DrawRectangle2(Pen A_0, Rectangle A_1) {
		AddShapeFromBounds(A_0, null, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}

	public void DrawRectangle(Pen A_0, RectangleF A_1) {
		AddShapeFromBounds(A_0, null, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}
	
	public void DrawRectangle2(Pen A_0, int A_1, int A_2, int A_3, int A_4) {
		AddShapeFromBounds(A_0, null, A_1, A_2, A_3, A_4);
	}
	
	public void DrawRectangle(Pen A_0, float A_1, float A_2, float A_3, float A_4) {
		AddShapeFromBounds(A_0, null, A_1, A_2, A_3, A_4);
	}

	/// <summary>
	/// Point-only overloads use the image's own Width and Height as the destination size.
	/// </summary>
	public void DrawImage(Image A_0, Point A_1) {
		DrawImageAt(A_0, A_1.X, A_1.Y, A_0.Width, A_0.Height);
	}

	public void DrawImage(Image A_0, PointF A_1) {
		DrawImageAt(A_0, A_1.X, A_1.Y, A_0.Width, A_0.Height);
	}

	public void DrawImage(Image A_0, Rectangle A_1) {
		DrawImageAt(A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}
	
	public void DrawImage(Image A_0, RectangleF A_1) {
		DrawImageAt(A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}
	
	public void DrawImage(Image A_0, int A_1, int A_2) {
		DrawImageAt(A_0, A_1, A_2, A_0.Width, A_0.Height);
	}
	
	public void DrawImage(Image A_0, float A_1, float A_2) {
		DrawImageAt(A_0, A_1, A_2, A_0.Width, A_0.Height);
	}
	
	/// <summary>
	/// The float source values are truncated toward zero by the int casts, e.g. 10.7 becomes 10 and
	/// -0.5 becomes 0.
	/// </summary>
	public void DrawImageScaled(Image A_0, Rectangle A_1, float A_2, float A_3, float A_4, float A_5, GraphicsUnit A_6) {
		DrawImagePart(A_0, A_1, (int) A_2, (int) A_3, (int) A_4, (int) A_5, A_6);
	}

	public void DrawImageSource(Image A_0, Rectangle A_1, Rectangle A_2, GraphicsUnit A_3) {
		DrawImagePart(A_0, A_1, A_2.X, A_2.Y, A_2.Width, A_2.Height, A_3);
	}
	
	/// <summary>
	/// The destination rectangle is truncated to integers the same way before forwarding.
	/// </summary>
	public void DrawImageSource(Image A_0, RectangleF A_1, RectangleF A_2, GraphicsUnit A_3) {
		DrawImageScaled(A_0, new Rectangle((int) A_1.X, (int) A_1.Y, (int) A_1.Width, (int) A_1.Height), A_2.X, A_2.Y, A_2.Width, A_2.Height, A_3);
	}
	
	public void DrawImageAttributes(Image A_0, Rectangle A_1, int A_2, int A_3, int A_4, int A_5, GraphicsUnit A_6, ImageAttributes A_7) {
	}
	
	/// <summary>
	/// All DrawImage overloads end here; the abstract DrawImageRect takes x, y, width and height
	/// first and the image last.
	/// </summary>
	public void DrawImageAt(Image A_0, int A_1, int A_2, int A_3, int A_4) {
		DrawImageRect(A_1, A_2, A_3, A_4, A_0);
	}
	
	public void DrawImageAt(Image A_0, float A_1, float A_2, float A_3, float A_4) {
		DrawImageRect(A_1, A_2, A_3, A_4, A_0);
	}
	
	public void DrawLine(Pen A_0, Point A_1, Point A_2) {
		DrawLine(A_0, A_1.X, A_1.Y, A_2.X, A_2.Y);
	}
	
	public void DrawLine(Pen A_0, PointF A_1, PointF A_2) {
		DrawLine(A_0, A_1.X, A_1.Y, A_2.X, A_2.Y);
	}
	
	public void DrawLine(Pen A_0, int A_1, int A_2, int A_3, int A_4) {
		DrawLine(A_0, (float) A_1, (float) A_2, (float) A_3, (float) A_4);
	}
	
	/// <summary>
	/// Plain pens reach AddLineShape, which converts both endpoints with ToPixels; custom-cap pens
	/// go to CustomCapRenderer with the unconverted coordinates.
	/// </summary>
	public void DrawLine(Pen A_0, float A_1, float A_2, float A_3, float A_4) {
		if (HasCustomCap(A_0)) {
			CustomCapState a = ExtractCustomCaps(A_0);
			CustomCapRenderer.__n5feceb66ffc86f38d952786c(this, a.avwh(), a.avwj(), a.avwi(), A_1, A_2, A_3, A_4);
		}
		else {
			AddLineShape(A_0, A_1, A_2, A_3, A_4);
		}
	}
	
	public void DrawLines(Pen A_0, Point[] A_1) {
		throw new NotSupportedException();
	}
	
	public void DrawLines(Pen A_0, PointF[] A_1) {
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// For ordinary pens the shape is built by PathConverter.nmd, which also receives this
	/// renderer.
	/// </summary>
	public void DrawPath(Pen A_0, GraphicsPath A_1) {
		if (HasCustomCap(A_0)) {
			CustomCapState a = ExtractCustomCaps(A_0);
			CustomCapRenderer.__n5feceb66ffc86f38d952786c(this, a.avwh(), a.avwj(), a.avwi(), A_1);
		}
		else {
			AddPathShape(A_0, null, A_1);
		}
	}
	
	/// <summary>
	/// Forwards to DrawArc2, so this route builds through AddPieShape rather than AddArcShape.
	/// </summary>
	public void DrawRectangleScaled(Pen A_0, Rectangle A_1, float A_2, float A_3) {
		DrawArc2(A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height, A_2, A_3);
	}
	
	public void DrawRectangleScaled2(Pen A_0, RectangleF A_1, float A_2, float A_3) {
		DrawArc2(A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height, A_2, A_3);
	}
	
	/// <summary>
	/// Integer-angle DrawArc takes the AddPieShape route through DrawArc2, while the float DrawArc
	/// overload uses AddArcShape or the custom-cap renderer.
	/// </summary>
	public void DrawArc(Pen A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6) {
		DrawArc2(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
	}
	
	public void DrawArc2(Pen A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6) {
		AddPieShape(A_0, null, A_1, A_2, A_3, A_4, A_5, A_6);
	}
	
	/// <summary>
	/// Flattens points into x,y pairs, e.g. {(1,2),(3,4)} becomes {1,2,3,4}; the FillMode passed is
	/// not applied, since AddPolygonShape sets a fill mode only together with a brush.
	/// </summary>
	public void DrawPolygonPath(Pen A_0, Point[] A_1) {
		if (A_1 == null || A_1.Length == 0) {
			return;
		}
		float[] a = new float[A_1.Length * 2];
		for (int i = 0; i < A_1.Length; i++) {
			a[i * 2] = A_1[i].X;
			a[i * 2 + 1] = A_1[i].Y;
		}
		AddPolygonShape(A_0, null, a, FillMode.Alternate);
	}

	public void DrawPolygonPath(Pen A_0, PointF[] A_1) {
		if (A_1 == null || A_1.Length == 0) {
			return;
		}
		float[] a = new float[A_1.Length * 2];
		for (int i = 0; i < A_1.Length; i++) {
			a[i * 2] = A_1[i].X;
			a[i * 2 + 1] = A_1[i].Y;
		}
		AddPolygonShape(A_0, null, a, FillMode.Alternate);
	}
	
	public void DrawRectangle(Pen A_0, Rectangle A_1) {
		AddRectangleShape(A_0, null, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}

	public void DrawRectangle(Pen A_0, int A_1, int A_2, int A_3, int A_4) {
		AddRectangleShape(A_0, null, A_1, A_2, A_3, A_4);
	}

	public void DrawRectangleOutline(Pen A_0, float A_1, float A_2, float A_3, float A_4) {
		AddRectangleShape(A_0, null, A_1, A_2, A_3, A_4);
	}
	
	public void DrawRectangles(Pen A_0, Rectangle[] A_1) {
		throw new NotSupportedException();
	}
	
	public void DrawRectangles(Pen A_0, RectangleF[] A_1) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Point overloads pass positive infinity as width and height, so DrawTextLayout receives no
	/// finite layout box; the format is null when the caller gave none.
	/// </summary>
	public void DrawString(string A_0, Font A_1, Brush A_2, PointF A_3) {
		DrawTextLayout(A_0, A_1, A_2, A_3.X, A_3.Y, float.PositiveInfinity, float.PositiveInfinity, null);
	}
	
	public void DrawString(string A_0, Font A_1, Brush A_2, RectangleF A_3) {
		DrawTextLayout(A_0, A_1, A_2, A_3.X, A_3.Y, A_3.Width, A_3.Height, null);
	}
	
	public void DrawString(string A_0, Font A_1, Brush A_2, PointF A_3, StringFormat A_4) {
		DrawTextLayout(A_0, A_1, A_2, A_3.X, A_3.Y, float.PositiveInfinity, float.PositiveInfinity, A_4);
	}
	
	public void DrawString(string A_0, Font A_1, Brush A_2, RectangleF A_3, StringFormat A_4) {
		DrawTextLayout(A_0, A_1, A_2, A_3.X, A_3.Y, A_3.Width, A_3.Height, A_4);
	}
	
	public void DrawString(string A_0, Font A_1, Brush A_2, float A_3, float A_4) {
		DrawTextLayout(A_0, A_1, A_2, A_3, A_4, float.PositiveInfinity, float.PositiveInfinity, null);
	}

	public void DrawString(string A_0, Font A_1, Brush A_2, float A_3, float A_4, StringFormat A_5) {
		DrawTextLayout(A_0, A_1, A_2, A_3, A_4, float.PositiveInfinity, float.PositiveInfinity, A_5);
	}
	
	/// <summary>
	/// The integer rectangle is widened to RectangleF and routed through the RectangleF overload.
	/// </summary>
	public void DrawString(string A_0, Font A_1, Brush A_2, Rectangle A_3) {
		RectangleF a = new RectangleF((float) A_3.X, (float) A_3.Y, (float) A_3.Width, (float) A_3.Height);
		DrawString(A_0, A_1, A_2, a);
	}

	public void DrawString(string A_0, Font A_1, Brush A_2, Rectangle A_3, StringFormat A_4) {
		RectangleF a = new RectangleF((float) A_3.X, (float) A_3.Y, (float) A_3.Width, (float) A_3.Height);
		DrawString(A_0, A_1, A_2, a, A_4);
	}
	
	public void SetClipRect(Rectangle A_0) {
		throw new NotSupportedException();
	}
	
	public void SetClipRegion(Region A_0) {
		throw new NotSupportedException();
	}
	
	public void FillPolygon(Brush A_0, Point[] A_1) {
		throw new NotSupportedException();
	}
	
	public void FillPolygon(Brush A_0, PointF[] A_1) {
		throw new NotSupportedException();
	}
	
	public void FillPolygon(Brush A_0, Point[] A_1, FillMode A_2) {
		throw new NotSupportedException();
	}
	
	public void FillPolygon(Brush A_0, PointF[] A_1, FillMode A_2) {
		throw new NotSupportedException();
	}

	public void FillClosedCurve(Brush A_0, Point[] A_1, FillMode A_2, float A_3) {
		throw new NotSupportedException();
	}
	
	public void FillClosedCurve(Brush A_0, PointF[] A_1, FillMode A_2, float A_3) {
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// FillRectangle overloads build through AddShapeFromBounds; the FillRectangle2 overloads
	/// further down use AddRectangleShape.
	/// </summary>
	public void FillRectangle(Brush A_0, Rectangle A_1) {
		AddShapeFromBounds(null, A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}
	
	public void FillRectangle(Brush A_0, RectangleF A_1) {
		AddShapeFromBounds(null, A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}
	
	public void FillRectangle(Brush A_0, int A_1, int A_2, int A_3, int A_4) {
		AddShapeFromBounds(null, A_0, A_1, A_2, A_3, A_4);
	}
	
	public void FillRectangle(Brush A_0, float A_1, float A_2, float A_3, float A_4) {
		AddShapeFromBounds(null, A_0, A_1, A_2, A_3, A_4);
	}
	
	/// <summary>
	/// Fill only: the pen is null, so no stroke style is attached; the brush must be a SolidBrush
	/// or the cast in AddPathShape throws.
	/// </summary>
	public void FillPath(Brush A_0, GraphicsPath A_1) {
		AddPathShape(null, A_0, A_1);
	}

	/// <summary>
	/// Forwards the bounds and both angles to FillArc, so this records through AddPieShape.
	/// </summary>
	public void FillRectangleScaled(Brush A_0, Rectangle A_1, float A_2, float A_3) {
		FillArc(A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height, A_2, A_3);
	}
	
	public void FillArc(Brush A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6) {
		FillArc(A_0, (float) A_1, (float) A_2, (float) A_3, (float) A_4, (float) A_5, (float) A_6);
	}
	
	public void FillArc(Brush A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6) {
		AddPieShape(null, A_0, A_1, A_2, A_3, A_4, A_5, A_6);
	}
	
	/// <summary>
	/// Fill mode defaults to Alternate, the same default as GDI+ FillPolygon.
	/// </summary>
	public void FillPolygon2(Brush A_0, Point[] A_1) {
		FillPolygon2(A_0, A_1, FillMode.Alternate);
	}

	public void FillPolygon2(Brush A_0, PointF[] A_1) {
		FillPolygon2(A_0, A_1, FillMode.Alternate);
	}

	/// <summary>
	/// Null or empty arrays draw nothing; a single point still gives two floats and passes
	/// AddPolygonShape's Length &gt; 1 test.
	/// </summary>
	public void FillPolygon2(Brush A_0, Point[] A_1, FillMode A_2) {
		if (A_1 == null || A_1.Length == 0) {
			return;
		}
		float[] a = new float[A_1.Length * 2];
		for (int i = 0; i < A_1.Length; i++) {
			a[i * 2] = A_1[i].X;
			a[i * 2 + 1] = A_1[i].Y;
		}
		AddPolygonShape(null, A_0, a, A_2);
	}
	
	public void FillPolygon2(Brush A_0, PointF[] A_1, FillMode A_2) {
		if (A_1 == null || A_1.Length == 0) {
			return;
		}
		float[] a = new float[A_1.Length * 2];
		for (int i = 0; i < A_1.Length; i++) {
			a[i * 2] = A_1[i].X;
			a[i * 2 + 1] = A_1[i].Y;
		}
		AddPolygonShape(null, A_0, a, A_2);
	}
	
	public void FillRectangle2(Brush A_0, Rectangle A_1) {
		AddRectangleShape(null, A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}
	
	public void FillRectangle2(Brush A_0, RectangleF A_1) {
		AddRectangleShape(null, A_0, A_1.X, A_1.Y, A_1.Width, A_1.Height);
	}
	
	public void FillRectangle2(Brush A_0, int A_1, int A_2, int A_3, int A_4) {
		AddRectangleShape(null, A_0, A_1, A_2, A_3, A_4);
	}
	
	public void FillRectangle2(Brush A_0, float A_1, float A_2, float A_3, float A_4) {
		AddRectangleShape(null, A_0, A_1, A_2, A_3, A_4);
	}
	
	public void FillRectangles(Brush A_0, Rectangle[] A_1) {
		throw new NotSupportedException();
	}
	
	public void FillRectangles(Brush A_0, RectangleF[] A_1) {
		throw new NotSupportedException();
	}
	
	public void ClearCanvas() {
		throw new NotSupportedException();
	}
	
	public void FlushAndWait(System.Drawing.Drawing2D.FlushIntention A_0) {
		throw new NotSupportedException();
	}
	
	public Color ConvertColor(Color A_0) {
		throw new NotSupportedException();
	}
	
	public void IntersectClipRect(Rectangle A_0) {
		throw new NotSupportedException();
	}
	
	public void SetClipRectangleF(RectangleF A_0) {
		throw new NotSupportedException();
	}
	
	public void IntersectClipRegion(Region A_0) {
		throw new NotSupportedException();
	}
	
	public bool IsVisible(Point A_0) {
		throw new NotSupportedException();
	}
	
	public bool IsVisible(PointF A_0) {
		throw new NotSupportedException();
	}
	
	public bool IsVisible(Rectangle A_0) {
		throw new NotSupportedException();
	}
	
	public bool IsVisible(RectangleF A_0) {
		throw new NotSupportedException();
	}
	
	public bool IsVisible(int A_0, int A_1) {
		throw new NotSupportedException();
	}
	
	public bool IsVisible(float A_0, float A_1) {
		throw new NotSupportedException();
	}

	public bool IsVisible(int A_0, int A_1, int A_2, int A_3) {
		throw new NotSupportedException();
	}
	
	public bool IsVisible(float A_0, float A_1, float A_2, float A_3) {
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// Measuring is delegated entirely to BackendTarget; each overload calls the backend overload
	/// with the same parameter list.
	/// </summary>
	public Region[] MeasureCharacterRanges(string A_0, Font A_1, RectangleF A_2, StringFormat A_3) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
	}

	public SizeF MeasureString(string A_0, Font A_1) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1);
	}
	
	public SizeF MeasureString(string A_0, Font A_1, SizeF A_2) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
	}
	
	public SizeF MeasureString(string A_0, Font A_1, int A_2) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
	}
	
	public SizeF MeasureString(string A_0, Font A_1, PointF A_2, StringFormat A_3) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
	}
	
	public SizeF MeasureString(string A_0, Font A_1, SizeF A_2, StringFormat A_3) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
	}
	
	public SizeF MeasureString(string A_0, Font A_1, int A_2, StringFormat A_3) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
	}

	public SizeF MeasureString(string A_0, Font A_1, SizeF A_2, StringFormat A_3, out int A_4, out int A_5) {
		return BackendTarget.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3, out A_4, out A_5);
	}

	/// <summary>
	/// Multiplies the matrix returned by StateHolder.glb(); without an order argument
	/// Matrix.Multiply prepends.
	/// </summary>
	public void MultiplyTransform(Matrix A_0) {
		StateHolder.glb().Multiply(A_0);
	}

	public void MultiplyTransform(Matrix A_0, MatrixOrder A_1) {
		StateHolder.glb().Multiply(A_0, A_1);
	}

	public void ResetClip() {
		throw new NotSupportedException();
	}

	public void ResetTransform() {
		StateHolder.glb().Reset();
	}

	/// <summary>
	/// The GraphicsState argument is ignored: the most recent snapshot is popped and handed to
	/// StateHolder.gla, and an empty stack throws InvalidOperationException. Nested saves come back
	/// in reverse order, e.g. save A, save B, restore gives B's state.
	/// </summary>
	public void RestoreState(GraphicsState A_0) {
		if (SavedStates.Count == 0) {
			throw new InvalidOperationException();
		}
		GraphicsStateHolder a = (GraphicsStateHolder)SavedStates.Pop();
		StateHolder.gla(a);
	}

	/// <summary>
	/// Prepend matches the default order of Graphics.RotateTransform.
	/// </summary>
	public void RotateTransform(float A_0) {
		RotateTransform(A_0, System.Drawing.Drawing2D.MatrixOrder.Prepend);
	}

	public void RotateTransform(float A_0, MatrixOrder A_1) {
		StateHolder.glb().Rotate(A_0, A_1);
	}
	
	/// <summary>
	/// Pushes the result of StateHolder.gkz() and returns null, so callers get no token; each call
	/// should be paired with one RestoreState.
	/// </summary>
	public GraphicsState SaveState() {
		SavedStates.Push(StateHolder.gkz());
		return (null);
	}

	public void ScaleTransform(float A_0, float A_1) {
		StateHolder.glb().Scale(A_0, A_1);
	}
	
	public void ScaleTransform(float A_0, float A_1, MatrixOrder A_2) {
		StateHolder.glb().Scale(A_0, A_1, A_2);
	}
	
	public void SetClipPath(GraphicsPath A_0) {
		throw new NotSupportedException();
	}
	
	public void SetClipFromTarget(Canvas A_0) {
		CombineClipRegion(A_0.__nef2d127de37b942baad06145(), CombineMode.Replace);
	}

	public void SetClip(Rectangle A_0) {
		CombineClipRegion(new Region(A_0), CombineMode.Replace);
	}

	public void SetClipRectF(RectangleF A_0) {
		CombineClipRegion(new Region(A_0), CombineMode.Replace);
	}

	public void CombineClipPath(GraphicsPath A_0, CombineMode A_1) {
		CombineClipRegion(new Region(A_0), A_1);
	}

	public void CombineClipFrom(Canvas A_0, CombineMode A_1) {
		CombineClipRegion(A_0.__nef2d127de37b942baad06145(), A_1);
	}

	public void CombineClipRect(Rectangle A_0, CombineMode A_1) {
		CombineClipRegion(new Region(A_0), A_1);
	}
	
	public void CombineClipRect(RectangleF A_0, CombineMode A_1) {
		CombineClipRegion(new Region(A_0), A_1);
	}
	
	/// <summary>
	/// Every SetClip and CombineClip overload ends here and is passed unchanged to the subclass's
	/// CombineClipRegion2.
	/// </summary>
	public void CombineClipRegion(Region A_0, CombineMode A_1) {
		CombineClipRegion2(A_0, A_1);
	}
	
	public void TransformPoints(CoordinateSpace A_0, CoordinateSpace A_1, Point[] A_2) {
		throw new NotSupportedException();
	}
	
	public void TransformPoints(CoordinateSpace A_0, CoordinateSpace A_1, PointF[] A_2) {
		throw new NotSupportedException();
	}
	
	public void TranslateClip(int A_0, int A_1) {
		throw new NotSupportedException();
	}
	
	public void TranslateTransform2(float A_0, float A_1) {
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// Prepend is the default order, as for rotation.
	/// </summary>
	public void TranslateTransform(float A_0, float A_1) {
		TranslateTransform(A_0, A_1, System.Drawing.Drawing2D.MatrixOrder.Prepend);
	}
	
	/// <summary>
	/// Offsets go through ToPixels with the matching DPI, unlike the angles and scale factors of
	/// the other transform calls, which pass through unchanged.
	/// </summary>
	public void TranslateTransform(float A_0, float A_1, MatrixOrder A_2) {
		StateHolder.glb().Translate(this.ToPixels(A_0, GetDpiX()), this.ToPixels(A_1, GetDpiY()), A_2);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public Region GetClip() {
		return StateHolder.glc();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetClip(Region A_0) {
		CombineClipRegion(A_0, CombineMode.Replace);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF GetClipBounds() {
		// The bounds of the current clip region are computed by the backend, so SetBackend must
		// precede this call.
		return BackendTarget.__n5feceb66ffc86f38d952786c(StateHolder.glc());
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public float GetDpiX() {
		return DpiX;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public float GetDpiY() {
		return DpiY;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsClipEmpty() {
		throw new NotSupportedException();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisibleClipEmpty() {
		throw new NotSupportedException();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public GraphicsUnit GetPageUnit() {
		return PageUnit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPageUnit(GraphicsUnit A_0) {
		// Only Display, Point and Pixel are accepted; any other unit, such as Inch or Millimeter,
		// throws ArgumentException and leaves PageUnit unchanged.
		if (A_0 == GraphicsUnit.Display || A_0 == GraphicsUnit.Point || A_0 == GraphicsUnit.Pixel) {
			PageUnit = A_0;
		}
		else {
			throw new ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("㇛䋝䑟彡⼣", 14));
		}
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public float GetPageScale() {
		return PageScale;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetPageScale(float A_0) {
		// Stored without checks, so zero or negative scales are kept as given.
		PageScale = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point GetRenderingOrigin() {
		return StateHolder.gla();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRenderingOrigin(Point A_0) {
		StateHolder.gla(A_0);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public SmoothingMode GetAntiAliasMode() {
		return AntiAliasMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAntiAliasMode(SmoothingMode A_0) {
		AntiAliasMode = A_0;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public TextRenderingHint GetTextHint() {
		return TextHintSetting;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTextHint(TextRenderingHint A_0) {
		TextHintSetting = A_0;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public Matrix GetTransform() {
		// Returns a clone, so editing the result leaves the renderer's transform unchanged;
		// SetTransform is the way to apply a new matrix.
		return StateHolder.glb().Clone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTransform(Matrix A_0) {
		StateHolder.gla(A_0);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF GetVisibleBounds() {
		throw new NotSupportedException();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CompositingQuality GetQualityMode() {
		return QualityMode;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetQualityMode(CompositingQuality A_0) {
		QualityMode = A_0;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int GetTextContrast() {
		return TextContrast;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetTextContrast(int A_0) {
		TextContrast = A_0;
	}

	/// <summary>
	/// Builds a shape with one subpath holding one RectangleGeometry: origin and size are converted
	/// with ToPixels and both angles stored as given. The subpath's start point is read from the
	/// geometry before the geometry is added. Pen and brush are each optional; a brush that is not
	/// a SolidBrush throws InvalidCastException at the cast.
	/// </summary>
	private void AddArcShape(Pen A_0, Brush A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7) {
		BarShape a = new BarShape();
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)(StateHolder.glb()).Clone()));
		SubpathElement b = new SubpathElement();
		RectangleGeometry c = new RectangleGeometry();
		c.__nad48ff99415b2f007dc35b7e(new PointF(this.ToPixels(A_2), this.ToPixels(A_3)));
		c.__nad48ff99415b2f007dc35b7e(new SizeF(this.ToPixels(A_4), this.ToPixels(A_5)));
		c.__n29db0c6782dbd5000559ef4d(A_6);
		c.__nd6d824abba4afde81129c71d(A_7);
		b.__nad48ff99415b2f007dc35b7e(c.__n8c1f1046219ddd216a023f79());
		((IElementContainer)b).__n7b1a278f5abe8e9da907fc9c(c);
		((IElementContainer)a).__n7b1a278f5abe8e9da907fc9c(b);
		if (A_0 != null) {
			a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		}
		if (A_1 != null) {
			// The brush is cloned before its colour is read, and the colour goes through
			// ColorHelper before it becomes a SolidFill.
			a.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)A_1.Clone()).Color)));
		}
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
	}

	/// <summary>
	/// Same geometry as AddArcShape, but the subpath also gets a PointListElement of two points
	/// read back from the geometry, and its start point is set only after both children are added.
	/// </summary>
	private void AddPieShape(Pen A_0, Brush A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7) {
		BarShape a = new BarShape();
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)(StateHolder.glb()).Clone()));
		SubpathElement b = new SubpathElement();
		RectangleGeometry c = new RectangleGeometry();
		c.__nad48ff99415b2f007dc35b7e(new PointF(this.ToPixels(A_2), this.ToPixels(A_3)));
		c.__nad48ff99415b2f007dc35b7e(new SizeF(this.ToPixels(A_4), this.ToPixels(A_5)));
		c.__n29db0c6782dbd5000559ef4d(A_6);
		c.__nd6d824abba4afde81129c71d(A_7);
		((IElementContainer)b).__n7b1a278f5abe8e9da907fc9c(c);
		// Four floats, read in x,y pairs from two getters of the geometry after its bounds and
		// angles are set.
		float[] array = new float[] {
			c.__nad48ff99415b2f007dc35b7e().X,
			c.__nad48ff99415b2f007dc35b7e().Y,
			c.__n37834f2f25762f23e1f74a53().X,
			c.__n37834f2f25762f23e1f74a53().Y
		};
		PointListElement points = new PointListElement(array);
		((IElementContainer)b).__n7b1a278f5abe8e9da907fc9c(points);
		b.__nad48ff99415b2f007dc35b7e(c.__n8c1f1046219ddd216a023f79());
		((IElementContainer)a).__n7b1a278f5abe8e9da907fc9c(b);
		if (A_0 != null) {
			a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		}
		if (A_1 != null) {
			a.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)A_1.Clone()).Color)));
		}
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
	}
	
	private void AddLineShape(Pen A_0, float A_1, float A_2, float A_3, float A_4) {
		// Always sets the stroke style; the pen cannot be null here, because DrawLine has already
		// read its caps.
		BarShape a = BarShape.__n7b1a278f5abe8e9da907fc9c(new PointF(this.ToPixels(A_1), this.ToPixels(A_2)), new PointF(this.ToPixels(A_3), this.ToPixels(A_4)));
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)(StateHolder.glb()).Clone()));
		a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
	}
	
	/// <summary>
	/// x, y, width and height are each converted with ToPixels separately, so width and height are
	/// scaled as lengths rather than derived from converted corners.
	/// </summary>
	private void AddShapeFromBounds(Pen A_0, Brush A_1, float A_2, float A_3, float A_4, float A_5) {
		BarShape a = BarShape.__nad48ff99415b2f007dc35b7e(new RectangleF(this.ToPixels(A_2), this.ToPixels(A_3), this.ToPixels(A_4), this.ToPixels(A_5)));
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)StateHolder.glb().Clone()));
		if (A_0 != null) {
			a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		}
		if (A_1 != null) {
			a.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)A_1.Clone()).Color)));
		}
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
	}

	/// <summary>
	/// PathConverter.nmd builds the shape first; then the transform, an optional stroke and an
	/// optional solid fill are attached, the fill requiring a SolidBrush.
	/// </summary>
	private void AddPathShape(Pen A_0, Brush A_1, GraphicsPath A_2) {
		BarShape a = PathConverter.nmd(A_2, this);
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)StateHolder.glb().Clone()));
		if (A_0 != null) {
			a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		}
		if (A_1 != null) {
			a.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)A_1.Clone()).Color)));
		}
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
	}
	
	/// <summary>
	/// Converts the flat x,y array in place, so the array holds converted values afterwards;
	/// callers in this class always pass a freshly built array. A null array or one with fewer than
	/// two values adds nothing.
	/// </summary>
	private void AddPolygonShape(Pen A_0, Brush A_1, float[] A_2, FillMode A_3) {
		if (A_2 != null) {
			if (A_2.Length > 1) {
				for (int i = 0; i < A_2.Length; i++) {
					A_2[i] = this.ToPixels(A_2[i]);
				}
				BarShape a = new BarShape();
				a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)(StateHolder.glb()).Clone()));
				if (A_0 != null) {
					a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
				}
				if (A_1 != null) {
					a.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)A_1.Clone()).Color)));
					// The fill mode is set only together with a brush, so a pen-only polygon never
					// receives it.
					a.__nad48ff99415b2f007dc35b7e(A_3);
				}
				SubpathElement b = new SubpathElement();
				// The start point is the first converted pair; the full list, including that pair,
				// also becomes the subpath's point list.
				b.__nad48ff99415b2f007dc35b7e(new PointF(A_2[0], A_2[1]));
				b.__nad48ff99415b2f007dc35b7e(true);
				PointListElement points = new PointListElement(A_2);
				((IElementContainer)b).__n7b1a278f5abe8e9da907fc9c(points);
				((IElementContainer)a).__n7b1a278f5abe8e9da907fc9c(b);
				((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
			}
		}
	}
	
	/// <summary>
	/// Same steps as AddShapeFromBounds, but the shape comes from BarShape's other factory method.
	/// </summary>
	private void AddRectangleShape(Pen A_0, Brush A_1, float A_2, float A_3, float A_4, float A_5) {
		BarShape a = BarShape.__n7b1a278f5abe8e9da907fc9c(new RectangleF(this.ToPixels(A_2), this.ToPixels(A_3), this.ToPixels(A_4), this.ToPixels(A_5)));
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)(StateHolder.glb()).Clone()));
		if (A_0 != null) {
			a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		}
		if (A_1 != null) {
			a.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)A_1.Clone()).Color)));
		}
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
	}
	
	/// <summary>
	/// Copies the points used into a buffer with one extra point before and one after, so
	/// RecordBezierPath can compute a tangent at every real point, including both ends.
	/// </summary>
	private void AddCurvePath(Pen A_0, PointF[] A_1, int A_2, int A_3, float A_4, bool A_5) {
		// a is the number of points used (segments + 1), and the buffer holds them plus the two
		// extra points: 2 * a + 4 floats.
		int a = A_3 + 1;
		int b = a * 2 + 4;
		float[] array = new float[b];
		int i = A_2 + a;
		// When the run reaches the end of the array there is no point after it, so the last point
		// is written twice into the final slot; e.g. three points at offset 0 give i = 3 = Length.
		if (i == A_1.Length) {
			i--;
			array[--b] = A_1[i].Y;
			array[--b] = A_1[i].X;
		}
		// Fills backwards from the last point used toward the front of the buffer; with offset 1
		// and one segment over four points it copies P0, P1, P2, P3 and fills every slot with real
		// neighbours.
		while (b > 0 && i >= 0) {
			array[--b] = A_1[i].Y;
			array[--b] = A_1[i].X;
			i--;
		}
		// At offset 0 the loop runs out of points one pair short, and that front pair becomes the
		// first point again, so P0, P1, P2 give the buffer P0, P0, P1, P2, P2.
		if (b > 0) {
			array[1] = A_1[0].Y;
			array[0] = A_1[0].X;
		}
		RecordBezierPath(A_0, array, A_4, A_5);
	}

	/// <summary>
	/// Turns the padded buffer into one cubic Bezier per pair of consecutive real points by the
	/// cardinal-spline rule: the control points next to a point lie at tension/3 times the vector
	/// between that point's two neighbours. Tangents are computed in input units and only the
	/// emitted points pass through ToPixels. The shape is added to ContentGroup first and filled in
	/// afterwards.
	/// </summary>
	protected void RecordBezierPath(Pen A_0, float[] A_1, float A_2, bool A_3) {
		BarShape a = new BarShape();
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)(StateHolder.glb()).Clone()));
		if (A_0 != null) {
			a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		}
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
		SubpathElement b = new SubpathElement();
		b.__nad48ff99415b2f007dc35b7e(A_3);
		// The subpath starts at the first real point, indices 2 and 3, not at the padded point
		// before it.
		b.__nad48ff99415b2f007dc35b7e(new PointF(this.ToPixels(A_1[2]), this.ToPixels(A_1[3])));
		((IElementContainer)a).__n7b1a278f5abe8e9da907fc9c(b);
		BezierSegment c = new BezierSegment();
		((IElementContainer)b).__n7b1a278f5abe8e9da907fc9c(c);
		float num = A_1[2];
		float num2 = A_1[3];
		// Tension is divided by 3 once; with the default 0.5 the factor is about 0.1667.
		A_2 /= 3f;
		// First outgoing control point: start plus factor times (next point minus previous point),
		// where the previous point at the ends is the padded duplicate.
		float num3 = A_1[4] - A_1[0];
		float num4 = A_1[5] - A_1[1];
		float num5 = A_1[2] + A_2 * num3;
		float num6 = A_1[3] + A_2 * num4;
		// Trace for P0=(0,0), P1=(30,0), P2=(60,0) at tension 0.5: the buffer is
		// 0,0,0,0,30,0,60,0,60,0, the loop runs at i = 2 and 4, and it emits
		// (0,0),(5,0),(20,0),(30,0), then (30,0),(40,0),(55,0),(60,0).
		for (int i = 2; i < A_1.Length - 4; i += 2) {
			float num12 = A_1[i + 4] - A_1[i];
			float num13 = A_1[i + 5] - A_1[i + 1];
			// The incoming control point backs off from the segment end by the factor times (point
			// after the end minus segment start).
			float end_x1 = A_1[i + 2] - A_2 * num12;
			float end_y1 = A_1[i + 3] - A_2 * num13;
			BezierCurve curve = default(BezierCurve);
			curve.__nef2d127de37b942baad06145(new PointF(this.ToPixels(num), this.ToPixels(num2)));
			curve.__n7902699be42c8a8e46fbbb45(new PointF(this.ToPixels(num5), this.ToPixels(num6)));
			curve.__ne7f6c011776e8db7cd330b54(new PointF(this.ToPixels(end_x1), this.ToPixels(end_y1)));
			curve.__n4b227777d4dd1fc61c6f884f(new PointF(this.ToPixels(A_1[i + 2]), this.ToPixels(A_1[i + 3])));
			c.__nad48ff99415b2f007dc35b7e(curve);
			// The end point and its outgoing control become the next segment's start, so both
			// curves at a joint share one tangent line.
			num = A_1[i + 2];
			num2 = A_1[i + 3];
			num5 = A_1[i + 2] + A_2 * num12;
			num6 = A_1[i + 3] + A_2 * num13;
		}
	}
	
	/// <summary>
	/// Null pens give null. Solid-colour pens build the style from Color, others from the pen's
	/// Brush; the width is used as given, not through ToPixels. Any exception in the try is
	/// swallowed and the style set so far is returned, or null if the constructor itself threw; a
	/// pen whose Brush is not a SolidBrush stops at the cast below with only colour or brush and
	/// width set.
	/// </summary>
	public static StrokeStyle ToStrokeStyle(Pen A_0) {
		if (A_0 == null) {
			return null;
		}
		StrokeStyle a = null;
		try {
			if (A_0.PenType != System.Drawing.Drawing2D.PenType.SolidColor) {
				a = new StrokeStyle(A_0.Brush, A_0.Width);
			}
			else {
				a = new StrokeStyle(A_0.Color, A_0.Width);
			}
			// Sets a solid fill from the pen brush's colour; the cast succeeds only for a
			// SolidBrush.
			if (A_0.Brush != null) {
				a.__n3fdba35f04dc8c462986c992(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(((SolidBrush)A_0.Brush.Clone()).Color)));
			}
			a.__n3fdba35f04dc8c462986c992(A_0.StartCap);
			a.__n8527a891e224136950ff32ca(A_0.EndCap);
			a.__n3fdba35f04dc8c462986c992(A_0.DashCap);
			a.__n8527a891e224136950ff32ca(A_0.DashOffset);
			// The dash pattern is read only when the dash style is not Solid.
			if (A_0.DashStyle != System.Drawing.Drawing2D.DashStyle.Solid) {
				a.__n8527a891e224136950ff32ca(A_0.DashPattern);
			}
			a.__n3fdba35f04dc8c462986c992(A_0.DashStyle);
			a.__n3fdba35f04dc8c462986c992(A_0.LineJoin);
			a.__n3fdba35f04dc8c462986c992(A_0.MiterLimit);
			a.__nb17ef6d19c7a5b1ee83b907c = A_0.PenType;
		}
		catch {
		}
		return a;
	}

	/// <summary>
	/// One cubic curve from four point pairs (start, two control points, end), each converted with
	/// ToPixels, with the subpath starting at the first pair; the public DrawBezier overloads do
	/// not call it and throw instead.
	/// </summary>
	protected void DrawBezier(Pen A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8) {
		BarShape a = new BarShape();
		a.__nad48ff99415b2f007dc35b7e(ToSpireMatrix((Matrix)(StateHolder.glb()).Clone()));
		if (A_0 != null) {
			a.__nad48ff99415b2f007dc35b7e(ToStrokeStyle(A_0));
		}
		((IElementContainer)ContentGroup).__n7b1a278f5abe8e9da907fc9c(a);
		SubpathElement b = new SubpathElement();
		b.__nad48ff99415b2f007dc35b7e(false);
		b.__nad48ff99415b2f007dc35b7e(new PointF(this.ToPixels(A_1), this.ToPixels(A_2)));
		((IElementContainer)a).__n7b1a278f5abe8e9da907fc9c(b);
		BezierSegment c = new BezierSegment();
		((IElementContainer)b).__n7b1a278f5abe8e9da907fc9c(c);
		BezierCurve curve = default(BezierCurve);
		curve.__nef2d127de37b942baad06145(new PointF(this.ToPixels(A_1), this.ToPixels(A_2)));
		curve.__n7902699be42c8a8e46fbbb45(new PointF(this.ToPixels(A_3), this.ToPixels(A_4)));
		curve.__ne7f6c011776e8db7cd330b54(new PointF(this.ToPixels(A_5), this.ToPixels(A_6)));
		curve.__n4b227777d4dd1fc61c6f884f(new PointF(this.ToPixels(A_7), this.ToPixels(A_8)));
		c.__nad48ff99415b2f007dc35b7e(curve);
	}

	/// <summary>
	/// True when either end uses LineCap.Custom; e.g. a Custom start with a Round end gives true,
	/// Round at both ends gives false.
	/// </summary>
	private bool HasCustomCap(Pen A_0) {
		if (A_0.StartCap != LineCap.Custom) {
			if (A_0.EndCap != LineCap.Custom) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Moves custom caps off the caller's pen: each Custom cap is stored in the state and reset to
	/// Flat on the pen itself, so drawing with the same pen again takes the plain branch.
	/// </summary>
	private CustomCapState ExtractCustomCaps(Pen A_0) {
		CustomCapState capState = new CustomCapState();
		if (A_0.StartCap == LineCap.Custom) {
			capState.avwh(A_0.CustomStartCap);
			A_0.StartCap = LineCap.Flat;
		}
		if (A_0.EndCap == LineCap.Custom) {
			capState.avwi(A_0.CustomEndCap);
			A_0.EndCap = LineCap.Flat;
		}
		// Cloned after the reset, so the stored pen carries Flat in place of each custom cap.
		capState.avwi(A_0.Clone() as Pen);
		return capState;
	}
}
