/*
 * Converts XPS page elements and brushes into PDF drawing calls on a shared canvas. RenderElement
 * sends a Path, Glyphs or Canvas to its renderer and is reused to draw the content of visual
 * brushes. Image and visual brushes become PdfTilingBrush pattern cells that hold one, two or four
 * mirrored copies of their content, chosen by TileMode. CreateVisualTilingBrush points the shared
 * canvas field at the brush's own graphics while it draws, then points it back. Linear gradient
 * brushes map their stops onto a PdfColorBlend.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using Matrix = System.Drawing.Drawing2D.Matrix;

internal partial class XpsPageRenderer : IDisposable {
	/// <summary>
	/// Elements of any other type are ignored, with nothing drawn.
	/// </summary>
	private void RenderElement(object element) {
		if (element is Path) {
			this.RenderPath(element as Path);
			return;
		}
		if (element is Glyphs) {
			this.DrawGlyphs(element as Glyphs);
			return;
		}
		if (element is Canvas) {
			this.RenderCanvas(element as Canvas);
		}
	}

	/// <summary>
	/// Builds a pattern cell for an image brush. The brush's viewbox is mapped onto its viewport
	/// and Y values are negated to match the cell's coordinates. A null image gives an empty
	/// zero-size brush instead of a drawn one. The outline comes from the path's Data string or,
	/// failing that, from its PathGeometry; only TileMode.None uses its bounds.
	/// </summary>
	private PdfTilingBrush CreateImageTilingBrush(Path path, ImageBrush brush, PdfImage image) {
		PdfTilingBrush tilingBrush = null;
		if (image == null) {
			tilingBrush = new PdfTilingBrush(new RectangleF(0f, 0f, 0f, 0f));
			return tilingBrush;
		}

		PdfPath pdfPath = ParsePathData(path.Data);
		if (pdfPath == null && path.PathData != null) {
			pdfPath = this.ConvertPathGeometry(path.PathData.PathGeometry);
		}

		RectangleF viewbox = ParseRectangle(brush.Viewbox);
		RectangleF viewport = ParseRectangle(brush.Viewport);
		string transform = brush.Transform;
		RectangleF bounds = pdfPath.GetBounds();
		// Mirrors the rectangle across the X axis by negating its far edge: Y=10, Height=20
		// becomes Y=-30, Height=20.
		bounds = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
		RectangleF box = new RectangleF(viewbox.X, -viewbox.Y - viewbox.Height, viewbox.Width, viewbox.Height);
		RectangleF port = new RectangleF(viewport.X, -viewport.Y - viewport.Height, viewport.Width, viewport.Height);
		// With no brush transform, an empty PageContext is multiplied in at each tile mode's
		// start.
		PageContext context = new PageContext();
		if (transform != null) {
			context = this.CreateTransform(ToDrawingMatrix(transform));
		}

		// Viewport-to-viewbox ratio: a 100x50 viewbox drawn into a 200x100 viewport gives scaleX =
		// scaleY = 2.
		float scaleX = port.Width / box.Width;
		float scaleY = port.Height / box.Height;

		if (brush.TileMode == TileMode.FlipX) {
			// FlipX needs a cell twice the viewport width: the left half holds the image as given
			// and the right half holds it mirrored.
			RectangleF area = new RectangleF(port.X, port.Y, 2f * port.Width, port.Height);
			tilingBrush = new PdfTilingBrush(area);
			tilingBrush.Graphics.Save();
			// Moves the origin down by the cell height, which pairs with the negated Y values
			// above. The outer Save keeps this shift and the brush transform for every copy drawn
			// below.
			tilingBrush.Graphics.TranslateTransform(0f, area.Height);
			tilingBrush.Graphics.MultiplyTransform(context);
			tilingBrush.Graphics.Save();
			// Maps the viewbox origin onto the viewport origin after scaling: viewbox X=10,
			// viewport X=0 and scale 2 give a shift of -20.
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			// The clip uses the viewbox as parsed, not Y-negated, because it applies in image
			// space after the scale.
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Save();
			// The second copy is shifted one viewport width right into the cell's right half.
			tilingBrush.Graphics.TranslateTransform(port.Width, 0f);
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			// Translating by the box width and then scaling X by -1 maps image x to box.Width - x,
			// so the copy is mirrored inside its own half.
			tilingBrush.Graphics.TranslateTransform(box.Width, 0f);
			tilingBrush.Graphics.ScaleTransform(-1f, 1f);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Restore();
		} else if (brush.TileMode == TileMode.FlipY) {
			RectangleF area = new RectangleF(port.X, port.Y, port.Width, 2f * port.Height);
			tilingBrush = new PdfTilingBrush(area);
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(0f, area.Height);
			tilingBrush.Graphics.MultiplyTransform(context);
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Save();
			// FlipY puts the mirrored copy one viewport height away; with Y negated this means a
			// negative shift.
			tilingBrush.Graphics.TranslateTransform(0f, -port.Height);
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.TranslateTransform(0f, box.Height);
			tilingBrush.Graphics.ScaleTransform(1f, -1f);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Restore();
		} else if (brush.TileMode == TileMode.FlipXY) {
			RectangleF area = new RectangleF(port.X, port.Y, 2f * port.Width, 2f * port.Height);
			tilingBrush = new PdfTilingBrush(area);
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(0f, area.Height);
			tilingBrush.Graphics.MultiplyTransform(context);
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(port.Width, 0f);
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.TranslateTransform(box.Width, 0f);
			tilingBrush.Graphics.ScaleTransform(-1f, 1f);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(0f, -port.Height);
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.TranslateTransform(0f, box.Height);
			tilingBrush.Graphics.ScaleTransform(1f, -1f);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Save();
			// The fourth FlipXY copy is shifted diagonally and mirrored on both axes, filling the
			// last quarter of the 2x2 cell.
			tilingBrush.Graphics.TranslateTransform(port.Width, -port.Height);
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.TranslateTransform(box.Width, box.Height);
			tilingBrush.Graphics.ScaleTransform(-1f, -1f);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
			tilingBrush.Graphics.Restore();
		} else if (brush.TileMode == TileMode.Tile) {
			// Tile uses one plain copy in a cell exactly the size of the viewport.
			RectangleF area = port;
			tilingBrush = new PdfTilingBrush(area);
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(0f, area.Height);
			tilingBrush.Graphics.MultiplyTransform(context);
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
		} else if (brush.TileMode == TileMode.None) {
			// TileMode.None sizes the cell to the path's bounds grown by 5 on each side: bounds
			// 0,0,100,40 give -5,-5,110,50.
			RectangleF area = new RectangleF(bounds.X - 5f, bounds.Y - 5f, bounds.Width + 10f, bounds.Height + 10f);
			tilingBrush = new PdfTilingBrush(area);
			tilingBrush.Graphics.Save();
			tilingBrush.Graphics.TranslateTransform(0f, area.Height);
			tilingBrush.Graphics.MultiplyTransform(context);
			tilingBrush.Graphics.TranslateTransform(port.X - box.X * scaleX, -(port.Y - box.Y * scaleY));
			tilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
			tilingBrush.Graphics.SetClip(viewbox);
			tilingBrush.Graphics.DrawImage(image, PointF.Empty);
			tilingBrush.Graphics.Restore();
		}

		// The pattern is placed with the canvas matrix as it stands at this call.
		tilingBrush.SetTransformation(this.GetCanvas().Matrix.Clone());
		return tilingBrush;
	}

	/// <summary>
	/// Returns null when TileMode is None or the brush has no visual, so callers must handle a
	/// missing brush. Otherwise it redraws the visual into a new pattern cell, once per tile copy.
	/// </summary>
	private PdfTilingBrush CreateVisualTilingBrush(Path path, VisualBrush brush) {
		PdfTilingBrush result = null;
		if (brush.TileMode == TileMode.None) {
			return result;
		}
		if (brush.VisualBrushVisual == null) {
			return result;
		}

		RectangleF viewport = ParseRectangle(brush.Viewport);
		RectangleF viewbox = ParseRectangle(brush.Viewbox);
		PdfTilingBrush tilingBrush = null;
		if (brush.TileMode == TileMode.FlipX) {
			// The cell is sized from the viewport and doubled along each flipped axis, as in the
			// image brush.
			tilingBrush = new PdfTilingBrush(new SizeF(2f * viewport.Width, viewport.Height));
		} else if (brush.TileMode == TileMode.FlipY) {
			tilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, 2f * viewport.Height));
		} else if (brush.TileMode == TileMode.FlipXY) {
			tilingBrush = new PdfTilingBrush(new SizeF(2f * viewport.Width, 2f * viewport.Height));
		} else {
			tilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, viewport.Height));
		}

		string transform = brush.Transform;
		// Scales viewbox units to viewport units: a 100-wide viewbox in a 200-wide viewport gives
		// scale 2.
		tilingBrush.Graphics.ScaleTransform(viewport.Width / viewbox.Width, viewport.Height / viewbox.Height);
		Matrix matrix = new Matrix();
		// The path's own RenderTransform comes first, then the brush transform, and both form the
		// pattern's placement matrix.
		if (path.RenderTransform != null) {
			Matrix renderMatrix = ToDrawingMatrix(path.RenderTransform);
			matrix.Multiply(renderMatrix);
		}
		// The brush transform is skipped when null or equal to the string from
		// PdfNamedAction.GetString. When the visual is a Path, it also gets an extra 90 degree
		// rotation.
		if (transform != null && transform != PdfNamedAction.GetString("", 19)) {
			Matrix brushMatrix = ToDrawingMatrix(transform);
			if (brush.VisualBrushVisual.Item is Path) {
				brushMatrix.Rotate(90f);
			}
			matrix.Multiply(brushMatrix);
		}

		tilingBrush.SetTransformation(matrix);
		// RenderElement and the renderers it calls draw into the canvas field, so re-pointing it
		// sends their output into the pattern cell. It is set back below.
		PdfCanvas previousCanvas = canvas;
		canvas = tilingBrush.Graphics;
		if (brush.TileMode == TileMode.FlipX) {
			canvas.Save();
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
			canvas.Save();
			// Translating by twice the viewbox width, then scaling X by -1, maps x to 2w - x: for
			// w=50, x=10 lands at 90, in the right half.
			Matrix flipX = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
			canvas.TranslateTransform(viewbox.Width * 2f, 0f);
			PageContext flipXContext = this.CreateTransform(flipX);
			canvas.MultiplyTransform(flipXContext);
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
		} else if (brush.TileMode == TileMode.FlipY) {
			canvas.Save();
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
			canvas.Save();
			Matrix flipY = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
			canvas.TranslateTransform(0f, viewbox.Height * 2f);
			PageContext flipYContext = this.CreateTransform(flipY);
			canvas.MultiplyTransform(flipYContext);
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
		} else if (brush.TileMode == TileMode.FlipXY) {
			canvas.Save();
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
			canvas.Save();
			Matrix flip = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
			canvas.TranslateTransform(viewbox.Width * 2f, 0f);
			PageContext flipContext = this.CreateTransform(flip);
			canvas.MultiplyTransform(flipContext);
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
			canvas.Save();
			// The second flip reuses the variable, and each copy starts from the unflipped state
			// because of its own Save and Restore.
			flip = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
			canvas.TranslateTransform(0f, viewbox.Height * 2f);
			flipContext = this.CreateTransform(flip);
			canvas.MultiplyTransform(flipContext);
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
			canvas.Save();
			flip = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
			canvas.TranslateTransform(viewbox.Width * 2f, viewbox.Height * 2f);
			flipContext = this.CreateTransform(flip);
			canvas.MultiplyTransform(flipContext);
			RenderElement(brush.VisualBrushVisual.Item);
			canvas.Restore();
		} else {
			// Tile draws the visual once, with no Save or Restore of its own.
			RenderElement(brush.VisualBrushVisual.Item);
		}

		canvas = previousCanvas;
		result = tilingBrush;
		return result;
	}

	/// <summary>
	/// Draws a visual brush's content directly onto the current canvas instead of into a pattern.
	/// It returns early when the key equals the string from PdfNamedAction.GetString. The brush
	/// transform, when present, is applied first through SetRenderTransform.
	/// </summary>
	private void RenderVisualBrush(VisualBrush brush) {
		object visual = null;
		if (brush.Key != null && brush.Key == PdfNamedAction.GetString("", 5)) {
			return;
		}
		if (brush.Transform != null) {
			SetRenderTransform(brush.Transform);
		}

		visual = null;
		this.RenderVisualBrush2(brush);
		// An inline visual takes priority. Otherwise a Visual string containing the string from
		// PdfNamedAction.GetString is resolved through FindResource.
		if (brush.VisualBrushVisual != null) {
			visual = brush.VisualBrushVisual.Item;
		} else if (!string.IsNullOrEmpty(brush.Visual) && brush.Visual.Contains(PdfNamedAction.GetString("", 5))) {
			visual = FindResource(brush.Visual);
		}

		if (visual == null) {
			return;
		}
		// Dispatch matches RenderElement: visuals of other types, or a reference that resolves to
		// nothing, draw nothing.
		if (visual is Canvas) {
			this.RenderCanvas(visual as Canvas);
			return;
		}
		if (visual is Glyphs) {
			this.DrawGlyphs(visual as Glyphs);
			return;
		}
		if (visual is Path) {
			this.RenderPath(visual as Path);
		}
	}

	/// <summary>
	/// Builds a PDF linear gradient from an XPS brush. Start and end points are parsed as
	/// coordinate pairs and converted with ToPoints. The stops are split into parallel offset and
	/// color lists that fill the color blend.
	/// </summary>
	private PdfLinearGradientBrush CreateLinearGradientBrush(LinearGradientBrush brush) {
		PdfLinearGradientBrush gradientBrush;
		PointF point;
		DashArrayParser parser;
		PointF startPoint, endPoint;
		List<object> offsets;
		List<PdfRGBColor> colors;
		float[] positions;
		int index;
		PdfColorBlend blend;

		parser = new DashArrayParser(brush.StartPoint);
		parser.ReadPoint(out point);
		startPoint = new PointF(this.ToPoints((double)point.X), this.ToPoints((double)point.Y));
		parser = new DashArrayParser(brush.EndPoint);
		parser.ReadPoint(out point);
		endPoint = new PointF(this.ToPoints((double)point.X), this.ToPoints((double)point.Y));
		this.SplitGradientStops(brush.LinearGradientBrushGradientStops, out offsets, out colors);
		// Each stop offset becomes one float position, in stop order, so positions and colors line
		// up index by index.
		positions = new float[offsets.Count];
		index = 0;
		foreach (object offset in offsets) {
			positions[index] = ParseFloat(offset.ToString());
			index++;
		}

		// The first and last stop colors become the brush's two end colors. The full stop list is
		// then set through InterpolationColors.
		gradientBrush = new PdfLinearGradientBrush(startPoint, endPoint, colors[0], colors[colors.Count - 1]);
		// Pad and Reflect both set Extend to Both; Repeat sets it to None.
		if (brush.SpreadMethod == SpreadMethod.Pad) {
			gradientBrush.Extend = PdfExtend.Both;
		} else if (brush.SpreadMethod == SpreadMethod.Repeat) {
			gradientBrush.Extend = PdfExtend.None;
		} else if (brush.SpreadMethod == SpreadMethod.Reflect) {
			gradientBrush.Extend = PdfExtend.Both;
		}

		blend = new PdfColorBlend(gradientBrush);
		blend.Positions = positions;
		blend.Colors = colors.ToArray();
		gradientBrush.InterpolationColors = blend;
		return gradientBrush;
	}
}
