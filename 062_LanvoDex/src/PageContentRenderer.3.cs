/*
 * Turns parsed content-stream operands into drawing on the GDI+ canvas. The colour setters store
 * fill and stroke colours in CurrentState(), and ApplyNamedResource builds a pattern brush in the
 * shared fillBrush field. The path painters then draw CurrentPath() with those colours or that
 * brush and reset the path afterwards. FillPathWithBrush uses a pending fillBrush only once and
 * then disposes it, so a pattern fill needs ApplyNamedResource to run before each fill.
 * ProcessGraphicsState renders a named XObject from the resources inside a saved and restored
 * canvas state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class PageContentRenderer : IDisposable, IContentRenderer {
	/// <summary>
	/// Strokes CurrentPath() with a pen coloured by FillColor() and as wide as FontSize(), using
	/// A_0 as the path's fill mode.
	/// </summary>
	private void StrokePath(FillMode A_0) {
		Pen p = new Pen(FillColor()) {
			Width = FontSize()
		};
		if ((dashArray != null) && (dashArray.Length > 0)) {
			// When transform element 1 is positive and element 2 is negative, the dash pattern is
			// scaled by 1; otherwise it is scaled by the horizontal scale element 0.
			if ((graphics.Transform.Elements[1] > 0f) && (graphics.Transform.Elements[2] < 0f))
				p.DashPattern = ScaleDashPattern(1f);
			else
				p.DashPattern = ScaleDashPattern(graphics.Transform.Elements[0]);
		}
		if (CurrentPath() != null) {
			// Drawing errors are swallowed, and the path is reset either way so the next path
			// starts empty.
			try {
				CurrentPath().FillMode = A_0;
				Canvas().DrawPath(p, CurrentPath());
			} catch {
			}
			CurrentPath().Reset();
		}
	}
	/// <summary>
	/// Strokes first and then fills with BrushColor(), so the fill covers the inner half of the
	/// stroke.
	/// </summary>
	private void StrokeAndFillPath(FillMode A_0) {
		Pen p = new Pen(FillColor()) {
			Width = FontSize()
		};
		Brush b = new SolidBrush(BrushColor());
		if (CurrentPath() != null) {
			try {
				CurrentPath().FillMode = A_0;
				Canvas().DrawPath(p, CurrentPath());
				Canvas().FillPath(b, CurrentPath());
			} catch {
			}
			CurrentPath().Reset();
		}
		p.Dispose();
		b.Dispose();
	}
	/// <summary>
	/// Fills CurrentPath() with a pending fillBrush if there is one, or else with a solid
	/// BrushColor() fill. The flag b means the path is already painted or a solid fill must be
	/// skipped.
	/// </summary>
	private void FillPathWithBrush(FillMode A_0) {
		if (CurrentPath() == null)
			return;
		try {
			CurrentPath().FillMode = A_0;
			Color p = BrushColor();
			bool b = false;
			// A solid fill is suppressed when the resources hold a name entry equal to this key
			// and CurrentText is non-empty and differs from that key.
			if (Resources != null && Resources.ContainsKey(PdfNamedAction.DecryptString("", 13))) {
				PdfObject c = Resources.GetValue(PdfNamedAction.DecryptString("", 13));
				if (c is PdfName) {
					if ((c as PdfName).Value() == PdfNamedAction.DecryptString("", 13)) {
						if (CurrentText != "" && CurrentText != PdfNamedAction.DecryptString("", 13))
							b = true;
					}
				}
			}
			if (fillBrush is TextureBrush)
			{
				TextureBrush tb = fillBrush as TextureBrush;
				float[] elements = tb.Transform.Elements;
				PointF[] points = CurrentPath().PathPoints;
				// The brush transform uses the default prepend order, so the offset is divided by
				// the brush scale. For example, with scale 2 and a first point at x=100, the
				// offset is 50, which the scale brings back to 100 on the canvas, so the tile
				// starts at the path's first point.
				tb.TranslateTransform(points[0].X / elements[0], points[0].Y / elements[3]);
				Canvas().FillPath(tb, CurrentPath());
				// The brush is disposed after one fill. An empty path makes points[0] throw, and
				// the catch below still resets the path.
				fillBrush.Dispose();
				fillBrush = null;
				b = true;
			}
			else if (fillBrush != null) {
				Canvas().FillPath(fillBrush, CurrentPath());
				fillBrush.Dispose();
				fillBrush = null;
				b = true;
			}
			if (!b) {
				if (hasOpacity) {
					// The alpha is capped by the smaller of lastAlpha and alphaScale.
					int opacity = Math.Min(lastAlpha, alphaScale);
					Brush br = new SolidBrush(Color.FromArgb(opacity, p));
					Canvas().FillPath(br, CurrentPath());
				} else
					Canvas().FillPath(new Pen(p).Brush, CurrentPath());
			}
			CurrentPath().Reset();
		} catch (Exception) {
			CurrentPath().Reset();
		}
	}
	private void SetStrokeWidth(string[] A_0) {
		// float.Parse uses the current culture and throws on a non-numeric or missing operand. The
		// value is stored in characterSpacing2.
		float f = float.Parse(A_0[0]);
		characterSpacing2 = f;
	}
	/// <summary>
	/// Returns null instead of throwing when the colour space can't be resolved against the page
	/// resources, the current resources or backgroundPage.
	/// </summary>
	private PDFColorSpace ParseColorSpace(string[] A_0) {
		string str = A_0[0];
		str = str.Replace(PdfNamedAction.DecryptString("", 10), string.Empty);
		PDFColorSpace f = null;
		try {
			f = PDFColorSpace.Parse(new PdfName(str) as PdfObject, currentPage.Page().GetResources() as PdfDictionary, resources, backgroundPage);
		} catch (Exception) {
		}
		return f;
	}
	private void SetColor(string[] A_0, string A_1, PDFColorSpace A_2) {
		// Returns early only when the colour space is RGB and the operand count is neither 3 nor
		// 4.
		if ((A_0.Length != 3) && (A_0.Length != 4) && (A_2 != null) && (A_2.colorSpaceType == ColorSpaceType.RGB))
			return;
		float[] r = new float[3];
		if (A_2 != null) {
			CultureInfo ci = Thread.CurrentThread.CurrentCulture;
			// The invariant culture is set during parsing so that "0.5" reads as one half in any
			// locale. Operands that fail to parse stay 0.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			float[] floats_arryas = new float[A_0.Length];
			for (int i = 0; i < A_0.Length; i++)
				float.TryParse(A_0[i], out floats_arryas[i]);
			if (A_2.ColorSpace != ColorSpaceType.RGB)
				r = A_2.ToRGB(floats_arryas);
			else if ((floats_arryas.Length == 1) || (A_2 is CalRGBColor))
				r = A_2.ToRGB(floats_arryas);
			else {
				// Components are stored in reverse order because the red channel is taken from
				// r[2] below. For example, "1 0.5 0" gives red 255, green 127 (0.5*255 truncated)
				// and blue 0.
				r[2] = floats_arryas[0];
				r[1] = floats_arryas[1];
				r[0] = floats_arryas[2];
			}
			Thread.CurrentThread.CurrentCulture = ci;
		} else {
			string str = string.Join("", A_0);
			// An operand starting with this key selects a named pattern resource. If no brush
			// results, the colour falls back to white.
			if (str.Substring(0, 1) == PdfNamedAction.DecryptString("", 12)) {
				ApplyNamedResource(str.TrimStart(new char[]{'/'}));
				if (fillBrush == null)
					r = new float[]{1f, 1f, 1f};
			} else {
				float[] values = new float[A_0.Length];
				for (int i = 0; i < A_0.Length; i++) {
					float.TryParse(A_0[i], out values[i]);
				}
				// Without a colour space, the first operand is treated as a grey level and copied
				// to all three channels.
				r = new float[]{values[0], values[0], values[0]};
			}
		}
		float g = r[2] * 255;
		float b = r[1] * 255;
		float r1 = r[0] * 255;
		if (A_1 == PdfNamedAction.DecryptString("", 12)) {
			// An empty colour gets full opacity; otherwise the existing alpha is kept and only the
			// RGB channels change.
			if (CurrentState().FillColor == Color.Empty)
				CurrentState().FillColor = Color.FromArgb(255, (byte)g, (byte)b, (byte)r1);
			else
			{
				ColorState istate = CurrentState();
				istate.FillColor = Color.FromArgb((int)CurrentState().FillColor.A, (byte)g, (byte)b, (byte)r1);
			}
		}
		else {
			if (CurrentState().StrokeColor == Color.Empty)
				CurrentState().StrokeColor = Color.FromArgb(255, (byte)g, (byte)b, (byte)r1);
			else
			{
				ColorState istate = CurrentState();
				istate.StrokeColor = Color.FromArgb((int)CurrentState().StrokeColor.A, (byte)g, (byte)b, (byte)r1);
			}
		}
	}
	/// <summary>
	/// Replaces any previous fillBrush with a brush built from the named object, found either
	/// directly in resources or in the sub-dictionary under the key below.
	/// </summary>
	private void ApplyNamedResource(string A_0) {
		PdfDictionary rs = null;
		ImageXObject o = null;
		ResourceTable p = null;
		if (fillBrush != null) {
			fillBrush.Dispose();
			fillBrush = null;
		}
		if (resources.ContainsKey(PdfNamedAction.DecryptString("", 8)))
			rs = resources.GetObject(PdfNamedAction.DecryptString("", 8)) as PdfDictionary;
		if ((resources != null && resources.ContainsKey(A_0)) || (rs != null && rs.ContainsKey(A_0))) {
			o = resources.GetObject(A_0) as ImageXObject;
			if (o == null && rs.GetValue(A_0) is PdfReference)
				o = new ImageXObject((rs.GetValue(A_0) as PdfReference).Resolve() as PdfDictionary, A_0);
		}
		if (o == null)
			return;
		p = o.GetResourceMap();
		// When the object's resource map holds a dictionary here, the object is rendered into a
		// bitmap sized from its numbers and wrapped in a TextureBrush, scaled by matrix elements 0
		// and 3.
		if (p.ContainsKey(PdfNamedAction.DecryptString("", 8)) && p.Items()[PdfNamedAction.DecryptString("", 8)] is PdfDictionary) {
			PdfDictionary d = p.Items()[PdfNamedAction.DecryptString("", 8)] as PdfDictionary;
			Bitmap image = CreatePatternBitmap(((d.GetValue(PdfNamedAction.DecryptString("", 8)) as PdfNumber).GetStatus()), ((d.GetValue(PdfNamedAction.DecryptString("", 8)) as PdfNumber).GetStatus()));
			if (image == null)
				return;
			Graphics g = Graphics.FromImage(image);
			try {
				g.PageUnit = GraphicsUnit.Point;
				o.RenderImage(g, resources, PageContext());
			}
			finally {
				if (g != null)
				g.Dispose();
			}
			TextureBrush tb = new TextureBrush(image);
			PdfObject shMatrix = o.FindResourceObject(PdfNamedAction.DecryptString("", 8));
			if (shMatrix is PdfArray) {
				PdfArray matrix = shMatrix as PdfArray;
				tb.ScaleTransform((matrix.GetAt(0) as PdfNumber).GetIndex(), (matrix.GetAt(3) as PdfNumber).GetIndex());
			}
			fillBrush = tb;
			return;
		}
		if (!o.Resources().ContainsKey(new PdfName(PdfNamedAction.DecryptString("", 8))))
			return;
		PdfDictionary resource = o.Resources();
		PdfNumber patternType = resource.GetValue(new PdfName(PdfNamedAction.DecryptString("", 8))) as PdfNumber;
		// Pattern type 2 builds a shading brush through ColorPatternBinding; type 1 renders a tile
		// through DrawTilingPattern.
		if (patternType != null && patternType.GetStatus() == 2) {
			object get = resource.GetValue(PdfNamedAction.DecryptString("", 8));
			PdfDictionary shading = null;
			if (get is PdfReference)
				shading = (get as PdfReference).Resolve() as PdfDictionary;
			else
				shading = get as PdfDictionary;
			if (!shading.ContainsKey(PdfNamedAction.DecryptString("", 8)))
				return;
			PdfName cs = shading.GetValue(PdfNamedAction.DecryptString("", 8)) as PdfName;
			if (cs != null) {
				PDFColorSpace pdfClrSpace = ParseColorSpace(new string[]{cs.Value()});
				ColorPatternBinding sh = new ColorPatternBinding(shading, pdfClrSpace, false);
				Brush br = sh.CreateBrush(resource.GetValue(PdfNamedAction.DecryptString("", 8)));
				fillBrush = br;
			}
		} else if (patternType != null && patternType.GetStatus() == 1) {
			o.Alias(PdfNamedAction.DecryptString("", 8));
			DrawTilingPattern(o);
		}
	}
	private void DrawTilingPattern(ImageXObject A_0) {
		if (A_0.Resources().ContainsKey(PdfNamedAction.DecryptString("", 16))) {
			float xscale = 0;
			float yscale = 0;
			Image image = null;
			Graphics g = null;
			PdfDictionary res = A_0.Resources();
			PdfArray rect = res.GetValue(PdfNamedAction.DecryptString("", 16)) as PdfArray;
			RectangleF r = rect.ToRectangleF();
			// Rejects bounds smaller than 1 or larger than int.MaxValue before they are truncated
			// to whole pixels.
			if (!(r.Width >= 1f && r.Height >= 1f && r.Width <= int.MaxValue && r.Height <= int.MaxValue))
				return;
			int width = (int)r.Width;
			int height = (int)r.Height;
			xscale = (float)Units.PointsToDpi((double)width, 96d);
			yscale = (float)Units.PointsToDpi((double)height, 96d);
			image = CreatePatternBitmap(width, height);
			if (image == null)
				return;
			g = Graphics.FromImage(image);
			try {
				g.PageUnit = GraphicsUnit.Point;
				g.FillRectangle(Brushes.White, g.VisibleClipBounds);
				// The scale maps the pattern's units onto the bitmap, and the translation by
				// height moves the origin to the bottom edge before the object renders with this
				// renderer.
				g.ScaleTransform(width / xscale, height / yscale);
				g.TranslateTransform(0, height);
				A_0.Page(PageContext().Page());
				A_0.IsVisible(IsClipApplied());
				A_0.RenderImageLayout(g, resources, this);
			}
			finally {
				if (g != null)
					g.Dispose();
			}
			// The tiled brush is left in fillBrush for the next FillPathWithBrush call.
			TextureBrush tb = new TextureBrush(image, new RectangleF(0, 0, image.Width, image.Height));
			tb.WrapMode = WrapMode.Tile;
			fillBrush = tb;
		}
	}
	/// <summary>
	/// Returns null for non-positive sizes or a failed allocation, and every caller here checks for
	/// that. Pixels are premultiplied 32-bit ARGB.
	/// </summary>
	private static Bitmap CreatePatternBitmap(int width, int height) {
		if (width <= 0 || height <= 0)
			return null;
		try {
			return new Bitmap(width, height, PixelFormat.Format32bppPArgb);
		} catch (ArgumentException) {
			return null;
		} catch (OutOfMemoryException) {
			return null;
		}
	}
	private void SetHorizontalScale(string[] A_0) {
		horizontalScale = float.Parse(A_0[0]);
	}
	private void SetLeading(string[] A_0) {
		leading = float.Parse(A_0[0]);
	}
	private void ProcessGraphicsState(string[] A_0) {
		if (A_0.Length > 0) {
			// Saves the canvas state and restores it after rendering, so the one-unit offset and
			// any transforms made by the XObject don't reach later drawing.
			System.Drawing.Drawing2D.GraphicsState gs = Canvas().Save();
			if (flipHorizontal)
				Canvas().TranslateTransform(-1, 0);
			else
				Canvas().TranslateTransform(0, -1);
			string str = A_0[0].Replace(PdfNamedAction.DecryptString("", 2), "");
			if (resources.ContainsKey(str)) {
				var a = resources.GetObject(str) as ImageXObject;
				if (a == null)
					a = new ImageXObject(resources.GetObject(str) as PdfDictionary, str);
				// The masked flag is passed only while fill isn't suspended.
				if (!IsFillSuspended())
					a.IsMasked(IsInTextObject());
				a.Page(PageContext().Page());
				a.IsVisible(IsClipApplied());
				a.RenderImageLayout(Canvas(), resources, this);
			}
			Canvas().Restore(gs);
		}
	}
}
