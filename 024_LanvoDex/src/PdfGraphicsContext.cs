/// <summary>
/// Forwards drawing, path, clipping, text and image commands to a single FontResource2 content
/// object, mostly by reading or writing its graphics state or text state. With initialize set, the
/// constructor first computes a page transform from the page bounds and rotation at 72 units per
/// inch. It then stores the resulting page size on the page context, creates the content layer from
/// that transform and intersects its clip region with the page rectangle. With initialize false the
/// content stays null, so SetContent must be called before any forwarding method, or a
/// NullReferenceException follows. Eight of the painting and clipping methods reset the path right
/// after their call; FillPath, EndPath, ClipPath and EndClipPath do not.
/// </summary>
internal class PdfGraphicsContext {
	private FontResource2 content;
	/// <summary>
	/// Kept only for callers; nothing in this class reads or sets it apart from its two accessors.
	/// </summary>
	private bool hasOpenPath;

	internal FontResource2 GetContent() {
		return content;
	}

	internal void SetContent(FontResource2 value) {
		content = value;
	}

	internal IRenderState GetGraphicsState() {
		return GetContent().GetGraphicsState();
	}

	internal FontMetrics GetTextState() {
		return GetContent().GetTextState();
	}

	internal bool GetHasOpenPath() {
		return hasOpenPath;
	}

	internal void SetHasOpenPath(bool value) {
		hasOpenPath = value;
	}

	/// <summary>
	/// Throws InvalidCastException if the stored value is some other IColorSpace type, while a null
	/// passes through; the stroke getter below behaves the same way.
	/// </summary>
	internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetFillColorSpace() {
		return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)GetContent().GetGraphicsState().FillColorSpace;
	}

	internal void SetFillColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace value) {
		GetContent().GetGraphicsState().FillColorSpace = (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)value;
	}

	internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetStrokeColorSpace() {
		return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)GetContent().GetGraphicsState().StrokeColorSpace;
	}

	internal void SetStrokeColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace value) {
		GetContent().GetGraphicsState().StrokeColorSpace = (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)value;
	}

	public PdfGraphicsContext(PageImage page, IPageContext pageContext, bool initialize) {
		ColorValue5 transform, pageTransform;
		double width, height;
		// Fixed at 1, so the multiplications below leave M11 and M22 unchanged.
		float scale = 1f;

		if(initialize) {
			// Resolution 72 by 72 with zero offsets and an extraRotation of 0, so the orientation
			// step is skipped and keepLandscape has no effect here.
			ComputePageTransform(page, pageContext, new PdfSizeF(72f, 72f), 0f, 0f, true, 0, out width, out height, out pageTransform);
			transform = LayerFactory.CreateBackendFromBounds((float)pageTransform.GetM11() * scale, pageTransform.GetM12(), pageTransform.GetM21(), (float)pageTransform.GetM22() * scale, pageTransform.GetOffsetX(), pageTransform.GetOffsetY(), pageContext.GetLayerType());
			// The page size is truncated to whole units; for example, 612.7 by 792.4 gives 612 by
			// 792.
			pageContext.SetPageSize(new PageSettings2((int)(width * scale), (int)(height * scale)));
			// Falls back to an identity transform when the factory returns null.
			if(transform == null) {
				transform = LayerFactory.CreateBackendFromBounds(1f, 0f, 0f, 1f, 0f, 0f, pageContext.GetLayerType());
			}

			SetContent(LayerFactory.CreatePsLayerWithOptions(pageContext, transform));
			System.Drawing.RectangleF bounds = page.GetPageBounds();
			// Traces the page rectangle from left-top to left-bottom, right-bottom and right-top,
			// back to left-top, and then closes the figure.
			GraphicsPath2 clipPath = LayerFactory.CreateRasterLayer(pageContext.GetLayerType());
			clipPath.MoveTo(bounds.Left, bounds.Top);
			clipPath.LineTo(bounds.Left, bounds.Bottom);
			clipPath.LineTo(bounds.Right, bounds.Bottom);
			clipPath.LineTo(bounds.Right, bounds.Top);
			clipPath.LineTo(bounds.Left, bounds.Top);
			clipPath.CloseFigure();
			GetContent().MoveTo(bounds.Left, bounds.Top);
			GetContent().GetClipRegion().Intersect(clipPath);
			GetContent().RestoreState();
		}
	}

	/// <summary>
	/// Sorts the bounds into a valid box and turns it by the page rotation, pivoting on the box's
	/// right and bottom edges. It then takes the bounding box of the turned corners and composes a
	/// scale of resolution/72 plus the offsets with a shift by the negative minimum corner and the
	/// rotation.
	/// </summary>
	private void ComputePageTransform(PageImage page, IPageContext pageContext, PdfSizeF resolution, float offsetX, float offsetY, bool keepLandscape, int extraRotation, out double width, out double height, out ColorValue5 transform) {
		ColorValue5 rotation;
		double angle = 0d;
		System.Drawing.RectangleF bounds = page.GetPageBounds();
		// The min/max pairs give a valid box even when the bounds run backwards; for example, Left
		// 600 and Right 0 give left 0 and right 600.
		float right = System.Math.Max(bounds.Right, bounds.Left);
		float bottom = System.Math.Max(bounds.Bottom, bounds.Top);
		float left = System.Math.Min(bounds.Left, bounds.Right);
		float top = System.Math.Min(bounds.Top, bounds.Bottom);
		float boxWidth = right - left;
		float boxHeight = bottom - top;
		LanvoDex.PdfPageRotateAngle rotate = page.GetRotation();

		if(rotate != LanvoDex.PdfPageRotateAngle.RotateAngle0) {
			// Quarter turns become degrees and are wrapped into 0 to 359; for example, a product
			// of -90 becomes 270 and one of 450 becomes 90.
			angle = (int)rotate * 90;
			while(angle < 0d) {
				angle += 360d;
			}
			while(angle >= 360d) {
				angle -= 360d;
			}
		}

		if(extraRotation != 0) {
			// Swaps the sides once per quarter turn, so 90 and 270 end swapped and 180 ends as it
			// started; the swapped shape then decides whether extraRotation is added.
			for(int turn = 0; turn < angle / 90d; turn++) {
				float swap = boxWidth;
				boxWidth = boxHeight;
				boxHeight = swap;
			}

			if(keepLandscape) {
				if(boxWidth > boxHeight) {
					angle += extraRotation;
				}
			}
			else if(boxHeight > boxWidth) {
				angle += extraRotation;
			}
		}

		// An unturned page uses identity; otherwise right and bottom are handed to
		// BuildRotationMatrix as its width and height.
		if(angle == 0d) {
			rotation = LayerFactory.CreateBackendFromBounds(1f, 0f, 0f, 1f, 0f, 0f, pageContext.GetLayerType());
		}
		else {
			rotation = CreateRotationTransform(angle, right, bottom, pageContext.GetLayerType());
		}

		// Both corners are mapped and then re-sorted, because a turn can change which corner is
		// the minimum.
		rotation.TransformPoint(left, top, out left, out top);
		rotation.TransformPoint(right, bottom, out right, out bottom);
		float maxX = System.Math.Max(right, left);
		float maxY = System.Math.Max(bottom, top);
		float minX = System.Math.Min(left, right);
		float minY = System.Math.Min(top, bottom);
		double rotatedWidth = maxX - minX;
		double rotatedHeight = maxY - minY;
		// At the 72 the constructor passes, width equals the turned extent and scaleX is 1; at
		// 144, width is twice the extent and scaleX is 2. A zero-size box gives 0/0, so scaleX or
		// scaleY becomes NaN.
		width = resolution.Width * rotatedWidth / 72d;
		height = resolution.Height * rotatedHeight / 72d;
		float scaleX = (float)(width / rotatedWidth);
		float scaleY = (float)(height / rotatedHeight);
		transform = LayerFactory.CreateBackendFromBounds(scaleX, 0f, 0f, scaleY, offsetX, offsetY, pageContext.GetLayerType());
		transform.Translate(-minX, -minY);
		transform.Multiply(rotation);
	}

	private ColorValue5 CreateRotationTransform(double angle, float width, float height, LanvoDex.General.Render.ViewLayer.LayerType layerType) {
		double[] elements = BuildRotationMatrix(angle, width, height);
		return LayerFactory.CreateBackendFromBounds((float)elements[0], (float)elements[1], (float)elements[2], (float)elements[3], (float)elements[4], (float)elements[5], layerType);
	}

	/// <summary>
	/// Wraps the angle into 0 to 359 and returns cos, -sin, sin, cos, offsetX and offsetY, with
	/// each trig value rounded through float. Only 90, 180 and 270 get offsets: 90 shifts Y by
	/// width, 180 shifts by both width and height, and 270 shifts X by height. For 90 the result is
	/// about 0, -1, 1, 0, 0, width.
	/// </summary>
	internal static double[] BuildRotationMatrix(double angle, float width, float height) {
		while(angle < 0d) {
			angle += 360d;
		}
		while(angle >= 360d) {
			angle -= 360d;
		}

		double radians = angle * System.Math.PI / 180d;
		float offsetX = 0f;
		float offsetY = 0f;
		// Truncation means an angle of 90.7 still selects the 90 case, though its trig values use
		// 90.7.
		int degrees = (int)angle;

		switch(degrees) {
			case 90:
				offsetY = width;
				break;
			case 180:
				offsetX = width;
				offsetY = height;
				break;
			case 270:
				offsetX = height;
				break;
		}

		return new double[] {
		(float)System.Math.Cos(radians),
		-(float)System.Math.Sin(radians),
		(float)System.Math.Sin(radians),
		(float)System.Math.Cos(radians),
		offsetX,
		offsetY
		};
	}

	public void RestoreState() {
		GetContent().RestoreState();
	}

	public void SaveState() {
		GetContent().SaveState();
	}

	public void SetStrokeColor(System.Drawing.Color color) {
		ColorValue4 value = new ColorValue3(color);
		GetContent().GetGraphicsState().Fill = value;
	}

	public void SetFillColor(System.Drawing.Color color) {
		ColorValue4 value = new ColorValue3(color);
		GetContent().GetGraphicsState().Pen = value;
	}

	internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetFillColorSpaceValue() {
		return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)GetContent().GetGraphicsState().StrokeColorSpace;
	}

	internal void SetStrokeColorSpaceValue(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value) {
		GetContent().GetGraphicsState().StrokeColorSpace = value;
	}

	internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetStrokeColorSpaceValue() {
		return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)GetContent().GetGraphicsState().FillColorSpace;
	}

	internal void SetFillColorSpaceValue(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value) {
		GetContent().GetGraphicsState().FillColorSpace = value;
	}

	/// <summary>
	/// Passes the six Elements values in the order m11, m12, m21, m22, dx, dy.
	/// </summary>
	public void ApplyMatrix(System.Drawing.Drawing2D.Matrix matrix) {
		GetContent().ConcatMatrix(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
	}

	internal void ConcatTransform(float a, float b, float c, float d) {
		GetContent().ConcatTransform(a, b, c, d);
	}

	internal void SetPathItem(IColorModel item) {
		GetContent().SetPathItem(item);
	}

	internal void AppendPathItem(IColorModel item) {
		GetContent().AppendPathItem(item);
	}

	public void FillPath() {
		GetContent().FillPath();
	}

	public void EndPath() {
		GetContent().EndPath();
	}

	public void SetLineWidth(float width) {
		GetContent().GetGraphicsState().Alpha = width;
	}

	/// <summary>
	/// The integer is cast straight to the enum with no range check, and SetLineJoin below does the
	/// same.
	/// </summary>
	public void SetLineCap(int lineCap) {
		GetContent().GetGraphicsState().LineCap = (LanvoDex.General.Render.ViewLayer.Entities.LineCap)lineCap;
	}

	/// <summary>
	/// An empty array sets the dash pattern to null, while a null array throws
	/// NullReferenceException at Length.
	/// </summary>
	public void SetDashPattern(float[] pattern) {
		if(pattern.Length > 0) {
			GetContent().GetGraphicsState().DashPattern = pattern;
			return;
		}

		GetContent().GetGraphicsState().DashPattern = null;
	}

	public void SetLineJoin(int lineJoin) {
		GetContent().GetGraphicsState().LineJoin = (LanvoDex.General.Render.ViewLayer.Entities.LineJoin)lineJoin;
	}

	public void SetLineWidthAndStroke(float value) {
		GetContent().GetGraphicsState().MiterLimit = value;
		GetContent().GetGraphicsState().Antialias = true;
	}

	public void SetMiterLimit(float value) {
		GetContent().GetGraphicsState().LineWidth = value;
	}

	/// <summary>
	/// Needs at least two elements; a shorter array throws IndexOutOfRangeException.
	/// </summary>
	public void MoveTo(float[] point) {
		GetContent().MoveTo(point[0], point[1]);
	}

	public void ClosePathFigure() {
		GetContent().ClosePath();
	}

	/// <summary>
	/// Paints and then calls ResetPath, the same pairing used by the combined paint and clip
	/// methods below.
	/// </summary>
	public void FillAndStroke() {
		GetContent().FillStroke();
		GetContent().ResetPath();
	}

	public void CloseAndStroke() {
		GetContent().CloseStroke();
		GetContent().ResetPath();
	}

	public void FillNonZero() {
		GetContent().FillNonZero();
		GetContent().ResetPath();
	}

	/// <summary>
	/// Unlike the clip methods around it, this one leaves the path in place.
	/// </summary>
	public void ClipPath() {
		GetContent().Clip();
	}

	public void ClipAndFill() {
		GetContent().ClipFill();
		GetContent().ResetPath();
	}

	public void ClipAndStroke() {
		GetContent().ClipStroke();
		GetContent().ResetPath();
	}

	public void ClipFillStroke() {
		GetContent().ClipFillStroke();
		GetContent().ResetPath();
		// This is the only method here that calls ApplyClip, and it does so after the path reset.
		GetContent().ApplyClip();
	}

	public void FillStrokeClip() {
		GetContent().FillStrokeClip();
		GetContent().ResetPath();
	}

	public void ReleaseClip() {
		GetContent().ReleaseClip();
		GetContent().ResetPath();
	}

	public void EndClipPath() {
		GetContent().EndClipPath();
		// Clears the Antialias flag that SetLineWidthAndStroke sets to true.
		GetContent().GetGraphicsState().Antialias = false;
	}

	public void BeginTextObject() {
		GetContent().BeginText();
	}

	public void LineTo(float[] point) {
		GetContent().MoveTextPosition(point[0], point[1]);
	}

	public void MoveTextNextLine(float[] offset) {
		float x = offset[0];
		float y = offset[1];
		GetContent().GetTextState().SetHorizontalScaling((double)(-y));
		GetContent().MoveTextPosition(x, y);
	}

	/// <summary>
	/// Moves zero horizontally and minus the current leading vertically; for example, a leading of
	/// 12 moves by (0, -12).
	/// </summary>
	public void MoveTextDownByLeading() {
		float leading = (float)GetContent().GetTextState().GetLeading();
		GetContent().MoveTextPosition(0f, -leading);
	}

	public void SetTextMatrix(float[] matrix) {
		GetContent().SetTextMatrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
	}

	public void SetCharacterSpacing(double spacing) {
		GetContent().GetTextState().SetCharacterSpacing(spacing);
	}

	public void SetWordSpacing(double spacing) {
		GetContent().GetTextState().SetWordSpacing(spacing);
	}

	internal void SetTextRenderingMode(int mode) {
		GetContent().GetTextState().SetRenderingMode((LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode)mode);
	}

	/// <summary>
	/// A numeric string is cast directly to RenderingIntents with no range check. Otherwise the
	/// name is compared in turn against strings decoded with key 5, and a null or unmatched name
	/// falls back to RelativeColorimetric.
	/// </summary>
	internal void SetRenderingIntent(string intent) {
		int key = 5;
		int parsed;

		if(int.TryParse(intent, out parsed)) {
			GetContent().GetGraphicsState().RenderingIntent = (LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents)parsed;
			return;
		}

		string name = intent;
		if(name != null) {
			if(name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
				GetContent().GetGraphicsState().RenderingIntent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.AbsoluteColorimetric;
				return;
			}

			if(name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
				GetContent().GetGraphicsState().RenderingIntent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.RelativeColorimetric;
				return;
			}

			if(name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
				GetContent().GetGraphicsState().RenderingIntent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.Saturation;
				return;
			}

			if(name == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)) {
				GetContent().GetGraphicsState().RenderingIntent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.Perceptual;
				return;
			}
		}

		GetContent().GetGraphicsState().RenderingIntent = LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents.RelativeColorimetric;
	}

	public void SetTextColor(FontResolver2 font, float size) {
		GetContent().GetTextState().SetFont(font);
		GetContent().GetTextState().SetSize((double)size);
	}

	public void SetHorizontalScaling(float scaling) {
		GetContent().GetTextState().SetHorizontalScaling((double)scaling);
	}

	public void SetLeading(float leading) {
		GetContent().GetTextState().SetLeading((double)leading);
	}

	public void SetFontSize(float size) {
		GetContent().GetTextState().SetFontSize((double)size);
	}

	/// <summary>
	/// Wraps the bitmap in a layer of the content's own layer type, passes isMask through, and
	/// draws that layer.
	/// </summary>
	public void DrawBitmap(System.Drawing.Bitmap bitmap, bool isMask) {
		ClipRegion2 layer = LayerFactory.CreateBitmapLayerSimple(GetContent().GetLayerType(), bitmap, isMask);
		GetContent().DrawLayer(layer);
	}

	public void DrawImage(System.Drawing.Image image, bool isMask) {
		// The as cast turns any image that is not a Bitmap, such as a Metafile, into null, and
		// that null is passed on to the factory.
		ClipRegion2 layer = LayerFactory.CreateBitmapLayerSimple(GetContent().GetLayerType(), image as System.Drawing.Bitmap, isMask);
		GetContent().DrawLayer(layer);
	}
}
