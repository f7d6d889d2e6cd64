/*
 * Holds the drawing state that a metafile player keeps while it replays records: colours, modes,
 * the selected pen, brush and font, the device-context mapping and the clip region. Set methods
 * store new values. Pen, brush and font are built lazily from the selected objects and kept in
 * fields, and the set methods clear those fields so the next read rebuilds them. CloneState copies
 * the whole state for a save, and it deep-copies the mapping and the clip so that later changes do
 * not leak back. Helper methods combine the current mapping with text alignment, font rotation and
 * mirroring to place text and images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal partial class MetafileRenderState {
	/// <summary>
	/// Chosen once in the constructor: true builds a MetafileMappingContext in Initialize, false
	/// builds a MapModeTransform.
	/// </summary>
	private readonly bool useMappingContext;
	private readonly MetafileImage image;
	private readonly MetafileObjectTable objectTable;
	private int saveCount;
	private ArgbColor backgroundColor;
	private GdiBackgroundMode backgroundMode;
	private GdiBinaryRasterOperation rasterOperation;
	/// <summary>
	/// Cached brush. It is cleared by UpdateBrushBackground and rebuilt from brushObject on the
	/// next GetBrush read.
	/// </summary>
	private PsBrush brush;
	private int textCharExtra;
	private GdiCompositingMode compositingMode;
	private GdiCompositingQuality compositingQuality;
	private GdiFillMode fillMode;
	/// <summary>
	/// Cached font metrics. It is cleared when a new font object is selected.
	/// </summary>
	private FontMetrics font;
	private GdiDeviceContext deviceContext;
	private GdiIcmMode icmMode;
	private GdiInterpolationMode interpolationMode;
	private GdiBrushObject brushObject;
	private MfFontRecord fontObject;
	private PenObject penObject;
	/// <summary>
	/// Cached pen. It is cleared when the pen object or the raster operation changes. Initialize
	/// seeds it directly rather than from penObject.
	/// </summary>
	private PenSettings pen;
	private GdiPixelOffsetMode pixelOffsetMode;
	private GdiStretchBltMode stretchMode;
	private GdiTextAlign textAlign;
	private ArgbColor textColor;
	private int miterLimit;
	private GdiTextRenderingHint textRenderingHint;
	internal MetafileRenderState(MetafileObjectTable objectTable, MetafileImage image, bool useMappingContext) {
		this.objectTable = objectTable;
		this.image = image;
		this.useMappingContext = useMappingContext;
		Initialize();
	}
	private bool IsMirrored {
		get {
			// A negative scale on either axis counts as mirrored, for example M11 = -1 with M22 =
			// 1.
			return PageTransform.Mapping.M11 < 0f || PageTransform.Mapping.M22 < 0f;
		}
	}
	
	/// <summary>
	/// Gets the current device context.
	/// </summary>
	public GdiDeviceContext PageTransform {
		get {
			return deviceContext;
		}
	}
	
	/// <summary>
	/// Gets the horizontal direction indicator of the coordinate space (+1 if left-to-right, -1 is right-to-left)
	/// </summary>
	public float ScaleX {
		get {
			// Math.Sign yields 0 when M11 is exactly zero, so the result can be 0 as well as +1 or
			// -1.
			return Math.Sign(PageTransform.Mapping.M11);
		}
	}
	
	/// <summary>
	/// Gets the vertical direction indicator of the coordinate space (+1 if bottom-to-top, -1 is top-to-bottom)
	/// </summary>
	public float ScaleY {
		get {
			return Math.Sign(PageTransform.Mapping.M22);
		}
	}
	
	/// <summary>
	/// Gets the pen object.
	/// </summary>
	internal PenSettings GetPen {
		get {
			// With a Nop raster operation no pen is returned, so callers get null and must skip
			// stroking.
			if (rasterOperation == GdiBinaryRasterOperation.Nop) {
				return null;
			}
			
			if (pen == null) {
				// The pen is built with the effective background colour, so it depends on the
				// background mode at the time it is built. Changing the mode later does not
				// rebuild an already cached pen.
				pen = penObject.CreatePen(EffectiveBackgroundColor);
			}
			
			return pen;
		}
	}
	
	/// <summary>
	/// Gets the brush object.
	/// </summary>
	internal PsBrush GetBrush {
		get {
			if (brush == null) {
				// The brush is created with the current page mapping scaled by the image size, so
				// a cached brush keeps the mapping that was in force when it was first read.
				brush = brushObject.CreateBrush(BrushTransform);
			}
			
			return brush;
		}
	}
	
	/// <summary>
	/// Gets the font object.
	/// </summary>
	internal MfFontRecord CurrentFontObject {
		get {return fontObject;}
	}
	
	/// <summary>
	/// Gets the font metrics object.
	/// </summary>
	internal FontMetrics GetFont {
		get {
			if (font == null) {
				font = fontObject.CreateFont();
			}
			
			return font;
		}
	}
	
	/// <summary>
	/// Gets a color appropriate for filling the background.
	/// </summary>
	internal ArgbColor EffectiveBackgroundColor {
		get {
			// In transparent mode the stored colour is not returned. It is passed to new
			// ArgbColor(0, backgroundColor) together with 0 instead.
			return backgroundMode == GdiBackgroundMode.Transparent ? new ArgbColor(0, backgroundColor) : backgroundColor;
		}
	}
	
	/// <summary>
	/// Sets the background color.
	/// </summary>
	/// <param name="color"> Color.</param>
	internal void SetBackgroundColor(ArgbColor color) {
		backgroundColor = color;
		// The brush cache is cleared because a hatched brush takes its back colour from the
		// background settings.
		UpdateBrushBackground();
	}
	
	/// <summary>
	/// Gets the background mode.
	/// </summary>
	internal GdiBackgroundMode BackgroundMode {
		get {return backgroundMode;}
	}
	
	internal void SetBackgroundMode(GdiBackgroundMode value) {
		backgroundMode = value;
		UpdateBrushBackground();
	}
	
	/// <summary>
	/// Gets the text color.
	/// </summary>
	internal ArgbColor TextColor {
		get {return textColor;}
	}
	
	internal void SetTextColor(ArgbColor value) {
		textColor = value;
	}
	
	/// <summary>
	/// Gets the text alignment mode.
	/// </summary>
	internal GdiTextAlign TextAlign {
		get {return textAlign;}
	}
	
	internal void SetTextAlign(GdiTextAlign value) {
		textAlign = value;
	}
	
	/// <summary>
	/// Gets the fill mode.
	/// </summary>
	internal GdiFillMode FillMode {
		get {return fillMode;}
	}
	
	internal void SetFillMode(GdiFillMode value) {
		fillMode = value;
	}
	
	/// <summary>
	/// Gets the ICM mode.
	/// </summary>
	internal GdiIcmMode IcmMode {
		get {return icmMode;}
	}
	
	internal void SetIcmMode(GdiIcmMode value) {
		icmMode = value;
	}
	
	/// <summary>
	/// Gets the raster operation mode.
	/// </summary>
	internal GdiBinaryRasterOperation BinaryRasterOperation {
		get {return rasterOperation;}
	}
	
	internal void SetBinaryRasterOperation(GdiBinaryRasterOperation value) {
		// The pen cache is cleared only when the value really changes, so repeating the same
		// operation keeps the cached pen.
		if (value != rasterOperation) {
			rasterOperation = value;
			pen = null;
		}
	}
	
	/// <summary>
	/// Gets the stretch mode.
	/// </summary>
	internal GdiStretchBltMode StretchBltMode {
		get {return stretchMode;}
	}
	
	internal void SetStretchBltMode(GdiStretchBltMode value) {
		stretchMode = value;
	}
	
	/// <summary>
	/// Gets the spacing between characters.
	/// </summary>
	internal int TextCharExtra {
		get {return textCharExtra;}
	}
	
	internal void SetTextCharExtra(int value) {
		textCharExtra = value;
	}
	
	/// <summary>
	/// Gets the interpolation mode.
	/// </summary>
	internal GdiInterpolationMode InterpolationMode {
		get {return interpolationMode;}
	}
	
	internal void SetInterpolationMode(GdiInterpolationMode value) {
		interpolationMode = value;
	}
	
	/// <summary>
	/// Gets the compositing mode.
	/// </summary>
	internal GdiCompositingMode CompositingMode {
		get {return compositingMode;}
	}
	
	internal void SetCompositingMode(GdiCompositingMode value) {
		compositingMode = value;
	}
	
	/// <summary>
	/// Gets the compositing quality.
	/// </summary>
	internal GdiCompositingQuality CompositingQuality {
		get {return compositingQuality;}
	}
	
	internal void SetCompositingQuality(GdiCompositingQuality value) {
		compositingQuality = value;
	}
	
	/// <summary>
	/// Gets the text rendering hint.
	/// </summary>
	internal GdiTextRenderingHint TextRenderingHint {
		get {return textRenderingHint;}
	}
	
	internal void SetTextRenderingHint(GdiTextRenderingHint value) {
		textRenderingHint = value;
	}
	
	/// <summary>
	/// Gets the miter limit.
	/// </summary>
	internal int MiterLimit {
		get {return miterLimit;}
	}
	
	internal void SetMiterLimit(int value) {
		miterLimit = value;
	}
	
	/// <summary>
	/// Gets the pixel offset mode.
	/// </summary>
	internal GdiPixelOffsetMode PixelOffsetMode {
		get {return pixelOffsetMode;}
	}
	
	internal void SetPixelOffsetMode(GdiPixelOffsetMode value) {
		pixelOffsetMode = value;
	}
	
	/// <summary>
	/// Gets the save count.
	/// </summary>
	internal int SaveCount {
		get {return saveCount;}
	}
	
	internal void SetSaveCount(int value) {
		saveCount = value;
	}
	
	internal PathGeometry2 GetClipRegion {
		get {
			return ppn.GetClipRegion;
		}
	}
	
	public SizeF MeasureString(string text) {
		SizeF size = GetFont.MeasureSize(text);
		// Each code counted by TextCodeEnumerator adds textCharExtra to the width. For example, a
		// measured width of 50 with 5 codes and an extra of 2 gives 60. The height is unchanged.
		return new SizeF(size.Width + TextCodeEnumerator.CountCodes(text) * textCharExtra, size.Height);
	}
	
	internal void SelectObject(int index) {
		MfGdiObjectType objectType;
		MfObject selected = objectTable.GetObject(index);
		// An index the object table resolves to null is ignored, and the current selection stays
		// as it is.
		if (selected == null) {
			return;
		}
		objectType = selected.ObjectType;
		switch (objectType) {
			case MfGdiObjectType.Brush:
				brushObject = (GdiBrushObject)selected;
				UpdateBrushBackground();
				return;
			case MfGdiObjectType.Pen:
				penObject = (PenObject)selected;
				pen = null;
				return;
			case MfGdiObjectType.Font:
				fontObject = (MfFontRecord)selected;
				font = null;
				return;
			case MfGdiObjectType.Region:
			case MfGdiObjectType.Palette:
			// Selecting a region, palette or current object does not change this state.
			case MfGdiObjectType.Current:
				return;
			default:
				throw new System.InvalidOperationException("Index isn't specific properties.");
		}
	}
	internal MetafileRenderState CloneState() {
		// MemberwiseClone shares the selected pen, brush and font objects and the cached pen,
		// brush and font between the copies. Only the device context and the clip region are
		// cloned separately below.
		MetafileRenderState copy = (MetafileRenderState)MemberwiseClone();
		if (deviceContext != null) {
			copy.deviceContext = deviceContext.Clone();
		}
		copy.ppn = ppn.Clone();
		return copy;
	}
	internal PsBrush GetBrushFromObject(int index) {
		// Builds a fresh brush for a one-off fill. It neither selects the object nor touches the
		// brush cache.
		var brushRecord = (GdiBrushObject)objectTable.GetObject(index);
		return brushRecord.CreateBrush(BrushTransform);
	}
	internal TransformMatrix BuildDrawTransform(PointF location, SizeF size, GdiGraphicsMode graphicsMode, float scaleX, float scaleY) {
		// Steps in order: shift by the alignment offset, move to the location, apply the page
		// mapping, then rotate about the mapped location and, in compatible mode, mirror about it.
		// Finally move back from that point.
		SizeF offset = GetAlignmentOffset(size);
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(offset.Width, offset.Height, MatrixOrder.Append);
		matrix.Translate(location.X, location.Y, MatrixOrder.Append);
		matrix.Multiply(PageTransform.Mapping, MatrixOrder.Append);
		PointF center = PageTransform.Mapping.TransformPoint(location);
		matrix.Translate(-center.X, -center.Y, MatrixOrder.Append);
		// The rotation angle is the negated PointSize of the selected font object, applied in
		// device space around the mapped point.
		matrix.Rotate(-fontObject.PointSize, MatrixOrder.Append);
		if (graphicsMode == GdiGraphicsMode.Compatible) {
			ApplyMirror(matrix, scaleX, scaleY);
		}
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		return matrix;
	}
	
	private SizeF GetAlignmentOffset(SizeF size) {
		float x, y;
		// Masking with Center picks the horizontal bits. For example, a text 40 units wide gives
		// -40 for Right, -20 for Center and 0 otherwise.
		GdiTextAlign horizontal = GdiTextAlign.Center & textAlign;
		switch (horizontal) {
			case GdiTextAlign.Right:
				x = -size.Width;
				break;
			case GdiTextAlign.Center:
				x = -size.Width / 2f;
				break;
			default:
				x = 0f;
				break;
		}
		GdiTextAlign vertical = GdiTextAlign.Baseline & textAlign;
		// After masking with Baseline, the NoUpdateCP value moves the text down by the ascent and
		// Bottom moves it up by the descent. Every other value leaves y at 0.
		if (vertical == GdiTextAlign.NoUpdateCP) {
			y = GetFont.Ascent;
		} else if (vertical == GdiTextAlign.Bottom) {
			y = -GetFont.Descent;
		} else {
			y = 0f;
		}
		return new SizeF(x, y);
	}
	private void ApplyMirror(TransformMatrix matrix, float scaleX, float scaleY) {
		// Only the signs of the given scales are applied, and only when the page mapping is
		// mirrored.
		if (IsMirrored) {
			matrix.Scale(Math.Sign(scaleX), Math.Sign(scaleY), MatrixOrder.Append);
		}
	}
	internal TransformMatrix BuildScaledTransform(PointF location, GdiGraphicsMode graphicsMode, float scaleX, float scaleY) {
		TransformMatrix matrix = new TransformMatrix();
		if (graphicsMode == GdiGraphicsMode.Compatible) {
			// In compatible mode x is scaled by the ratio of the scales and y by a sign. For
			// example, with scaleX = 2, scaleY = -3 and no mirroring, the ratio is 1.5, giving x =
			// 1.5 and y = -1. When the mapping is mirrored, the signs become 1.
			float ratio = Math.Abs(scaleY / scaleX);
			matrix.Scale((!IsMirrored ? Math.Sign(scaleX) : 1f) * ratio, !IsMirrored ? Math.Sign(scaleY) : 1f, MatrixOrder.Append);
		}
		matrix.Translate(location.X, location.Y, MatrixOrder.Append);
		return matrix;
	}
	private void Initialize() {
		backgroundMode = GdiBackgroundMode.Opaque;
		backgroundColor = ArgbColor.ArgbMinus1;
		textColor = ArgbColor.ArgbMinus16777216;
		textAlign = GdiTextAlign.NoUpdateCP;
		textCharExtra = 0;
		fillMode = GdiFillMode.Alternate;
		icmMode = GdiIcmMode.Off;
		rasterOperation = GdiBinaryRasterOperation.CopyPen;
		stretchMode = GdiStretchBltMode.ColorOnColor;
		interpolationMode = GdiInterpolationMode.Default;
		compositingMode = GdiCompositingMode.SourceCopy;
		compositingQuality = GdiCompositingQuality.Default;
		textRenderingHint = GdiTextRenderingHint.SystemDefault;
		pixelOffsetMode = GdiPixelOffsetMode.GdiDefault;
		miterLimit = 4;
		// The save count starts at 1 instead of 0.
		saveCount = 1;
		// The clip starts as the image bounds.
		ppn = new ClipRegion2(image.GetBounds);
		penObject = new PenObject();
		brushObject = new GdiBrushObject();
		fontObject = new MfFontRecord();
		// The starting pen and brush are built here rather than from the new default objects, and
		// they stay in use until a selection or mode change clears them.
		pen = new PenSettings(textColor);
		pen.StartCap = LineCap.Round;
		pen.EndCap = LineCap.Round;
		pen.LineJoin = LineJoin.Round;
		brush = new SolidPaintBrush(backgroundColor);
		// Font metrics come from the image's owner when there is one, and from the shared
		// FontResolver otherwise. Both are asked for the same face at size 12 with regular style.
		if (image.GetOwner == null) {
			font = FontResolver.GetInstance.GetFontMetrics(_len.b("\u0012快伔攖氘洚戞椠\u04512\u3f54"), 12f, System.Drawing.FontStyle.Regular);
		} else {
			font = image.GetOwner.GetFontMetrics(_len.b("\u0012快伔攖氘洚戞椠\u04512\u3f54"), 12f, System.Drawing.FontStyle.Regular);
		}
		if (!useMappingContext) {
			deviceContext = new MapModeTransform(image.GetNativeSize, Origin, image.GetSize, image.GetWidth, image.GetHeight);
		} else {
			deviceContext = new MetafileMappingContext(image.GetNativeSize, image.GetRawWidth, image.GetRawHeight);
		}
	}
	private PointF Origin {
		get {
			// Only placeable images offset the mapping by their bounds location. All others use
			// (0, 0).
			return image.IsPlaceable ? image.GetBounds.Location : default(PointF);
		}
	}
	private void UpdateBrushBackground() {
		GdiBrushObject current = brushObject;
		if (current != null && current.BrushStyle == GdiBrushStyle.Hatched) {
			// Only hatched brushes get a back colour. It is the background colour in opaque mode
			// and ArgbZero in any other mode. This changes the selected object itself, which also
			// comes from the object table.
			current.BackColor = BackgroundMode == GdiBackgroundMode.Opaque ? backgroundColor : ArgbColor.ArgbZero;
		}
		brush = null;
	}
	private TransformMatrix BrushTransform {
		get {
			// The mapping is cloned so that the scaling does not change the live page transform.
			TransformMatrix matrix = PageTransform.Mapping.Clone();
			matrix.Scale(image.GetWidth, image.GetHeight);
			return matrix;
		}
	}
	internal void IntersectClipRect(RectangleF rect) {
		Region region = new Region(rect);
		// The rectangle is given in logical units and is moved into device space through the page
		// mapping before it is combined, as in ExcludeClipRect.
		region.Transform(TransformHelper.ToSystemMatrix(PageTransform.Mapping));
		ppn.CombineClip(region, GdiRegionMode.And);
	}
	internal void ExcludeClipRect(RectangleF rect) {
		Region region = new Region(rect);
		region.Transform(TransformHelper.ToSystemMatrix(PageTransform.Mapping));
		ppn.CombineClip(region, GdiRegionMode.Diff);
	}
	internal void CombineClipRegion(PathGeometry2 path, GdiRegionMode mode) {
		PathBuilder3 builder = new PathBuilder3();
		path.Accept(builder);
		Region region = new Region(builder.Path);
		// The path's Effect transform is applied only when it is not equal to null. Otherwise the
		// region stays in the path's own coordinates.
		if (!TransformMatrix.AreEqual(path.Effect, null)) {
			region.Transform(TransformHelper.ToSystemMatrix(path.Effect));
		}
		ppn.CombineClip(region, mode);
	}
	internal void ApplyClipRegion(Region region, GdiRegionMode mode) {
		ppn.CombineClip(region, mode);
	}
	internal void ResetClip() {
		ppn.CommitClip();
	}
	internal void ClipToSize(SizeF size) {
		// The size is mapped as a point, so the clip moves by the device position of (width,
		// height) and not by a plain size.
		PointF offset = PageTransform.Mapping.TransformPoint(new PointF(size.Width, size.Height));
		ppn.Translate(offset);
	}
	internal void ClearClip() {
		ppn.ClearClip();
	}
}
