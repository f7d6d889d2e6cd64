/*
 * Converts XPS-schema page elements and brushes into PDF drawing objects. RenderElement sends
 * Path, Glyphs and Canvas elements to their renderers. The two tiling-brush builders reuse those
 * renderers by pointing the shared canvas field at a tile's graphics, so anything drawn in the
 * meantime lands in the pattern tile instead of the page. The field is switched back at the end of
 * each builder. The gradient builders parse points and stops from attribute strings and map the
 * XPS spread method to PDF extend flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using Matrix = System.Drawing.Drawing2D.Matrix;

internal partial class GlyphRenderer : IDisposable
{
	/// <summary>
	/// Anything other than a Path, Glyphs or Canvas, including null, fails every type test and is
	/// ignored without error.
	/// </summary>
	private void RenderElement(object element)
	{
		if (element is Path)
		{
			this.RenderPath(element as Path);
		}
		else
		{
			if (element is Glyphs)
			{
				this.RenderGlyphs(element as Glyphs);
				return;
			}
			if (element is Canvas)
			{
				this.RenderCanvas(element as Canvas);
			}
		}
	}
	/// <summary>
	/// Returns null when TileMode is None. Otherwise it builds a pattern tile holding the image
	/// once, or with mirrored copies for the flip modes.
	/// </summary>
	private PdfTilingBrush CreateImageTilingBrush(Path path, ImageBrush brush, PdfImage image)
	{
		PdfTilingBrush result = null;
		if (brush.TileMode != TileMode.None)
		{
			// Viewport is the tile's size on the page and Viewbox is the image area in drawing
			// units.
			RectangleF rectangleF = ParseRect(brush.Viewport);
			RectangleF rectangleF2 = ParseRect(brush.Viewbox);
			PdfTilingBrush pdfTilingBrush;
			// Flip modes double the tile along each flipped axis to hold the original and its
			// mirror; for example, a 50 by 30 viewport under FlipXY gives a 100 by 60 tile.
			if (brush.TileMode == TileMode.FlipX)
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * rectangleF.Width, rectangleF.Height));
			}
			else if (brush.TileMode == TileMode.FlipY)
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(rectangleF.Width, 2f * rectangleF.Height));
			}
			else if (brush.TileMode == TileMode.FlipXY)
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * rectangleF.Width, 2f * rectangleF.Height));
			}
			else
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(rectangleF.Width, rectangleF.Height));
			}
			string text = brush.Transform;
			// Maps drawing units to tile units: a 100-wide viewbox in a 50-wide viewport scales x
			// by 0.5, so later draws can use viewbox sizes.
			pdfTilingBrush.Graphics.ScaleTransform(rectangleF.Width / rectangleF2.Width, rectangleF.Height / rectangleF2.Height);
			// The pattern starts from the current graphics matrix so tiles line up with the page,
			// and cloning makes the Translate and Multiply below act on a separate Matrix.
			Matrix matrix3 = GetGraphicsState().Matrix.ToMatrix().Clone();
			Matrix matrix4 = new Matrix();
			if (text != null)
			{
				matrix4 = ParseMatrix(text);
			}
			// Elements[3] is the vertical scale, so num is the image height, converted by ToFloat,
			// after scaling; with height 200 and scale 0.5 it is 100.
			float num = this.ToFloat((double)image.Height) * matrix4.Elements[3];
			// The y offset is negated and shifted down by one scaled height, or two when the tile
			// is doubled vertically; with OffsetY 10 and num 100, FlipY gives -210 and the other
			// modes give -110.
			if (brush.TileMode == TileMode.FlipY || brush.TileMode == TileMode.FlipXY)
			{
				matrix3.Translate(matrix4.OffsetX, -matrix4.OffsetY - 2f * num);
			}
			else
			{
				matrix3.Translate(matrix4.OffsetX, -matrix4.OffsetY - num);
			}
			// Only the linear part of the brush transform is multiplied in, with its offset
			// zeroed, because the offset was already applied by the Translate above.
			matrix3.Multiply(new Matrix(matrix4.Elements[0], matrix4.Elements[1], matrix4.Elements[2], matrix4.Elements[3], 0f, 0f));
			pdfTilingBrush.SetTransform(matrix3);
			// The draw calls below land in whatever canvas holds, so swapping it sends them into
			// the tile until it is restored before returning.
			PdfCanvas pdfCanvas = canvas;
			canvas = pdfTilingBrush.Graphics;
			// Draws the image at the origin, then mirrors it: translating by twice the viewbox
			// width and flipping x maps x to 2w - x. The copy therefore fills w to 2w. Save and
			// Restore keep each copy's transform from leaking into the next.
			if (brush.TileMode == TileMode.FlipX)
			{
				canvas.Save();
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
				canvas.Save();
				Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
				canvas.TranslateTransform(rectangleF2.Width * 2f, 0f);
				GlyphCache flip = this.CreateFlippedMatrix(matrix);
				canvas.ApplyTransform(flip);
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
			}
			else if (brush.TileMode == TileMode.FlipY)
			{
				// Vertical counterpart: y maps to 2h - y, so the mirrored copy fills h to 2h.
				canvas.Save();
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
				canvas.Save();
				Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
				canvas.TranslateTransform(0f, rectangleF2.Height * 2f);
				GlyphCache flip = this.CreateFlippedMatrix(matrix);
				canvas.ApplyTransform(flip);
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
			}
			else if (brush.TileMode == TileMode.FlipXY)
			{
				// Four copies fill the quadrants of the doubled tile: the original, the x-mirror,
				// the y-mirror, and the copy mirrored on both axes about the point (2w, 2h).
				canvas.Save();
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
				canvas.Save();
				Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
				canvas.TranslateTransform(rectangleF2.Width * 2f, 0f);
				GlyphCache flip2 = this.CreateFlippedMatrix(matrix2);
				canvas.ApplyTransform(flip2);
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
				canvas.Save();
				matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
				canvas.TranslateTransform(0f, rectangleF2.Height * 2f);
				GlyphCache flip3 = this.CreateFlippedMatrix(matrix2);
				canvas.ApplyTransform(flip3);
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
				canvas.Save();
				matrix2 = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
				canvas.TranslateTransform(rectangleF2.Width * 2f, rectangleF2.Height * 2f);
				GlyphCache flip4 = this.CreateFlippedMatrix(matrix2);
				canvas.ApplyTransform(flip4);
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
				canvas.Restore();
			}
			else
			{
				canvas.DrawImage(image, new PointF(0f, 0f), new SizeF(rectangleF2.Width, rectangleF2.Height));
			}
			canvas = pdfCanvas;
			result = pdfTilingBrush;
		}
		return result;
	}
	/// <summary>
	/// Builds the tile the same way as the image version, but fills it by rendering the inline
	/// visual through RenderElement. Returns null when TileMode is None or there is no inline
	/// visual.
	/// </summary>
	private PdfTilingBrush CreateVisualTilingBrush(Path path, VisualBrush brush)
	{
		PdfTilingBrush result = null;
		if (brush.TileMode != TileMode.None && brush.VisualBrushVisual != null)
		{
			RectangleF rectangleF = ParseRect(brush.Viewport);
			RectangleF rectangleF2 = ParseRect(brush.Viewbox);
			PdfTilingBrush pdfTilingBrush;
			if (brush.TileMode == TileMode.FlipX)
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * rectangleF.Width, rectangleF.Height));
			}
			else if (brush.TileMode == TileMode.FlipY)
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(rectangleF.Width, 2f * rectangleF.Height));
			}
			else if (brush.TileMode == TileMode.FlipXY)
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * rectangleF.Width, 2f * rectangleF.Height));
			}
			else
			{
				pdfTilingBrush = new PdfTilingBrush(new SizeF(rectangleF.Width, rectangleF.Height));
			}
			string text = brush.Transform;
			pdfTilingBrush.Graphics.ScaleTransform(rectangleF.Width / rectangleF2.Width, rectangleF.Height / rectangleF2.Height);
			// Unlike the image brush, the pattern matrix starts from identity, then takes the
			// path's RenderTransform followed by the brush transform.
			Matrix matrix3 = new Matrix();
			if (path.RenderTransform != null)
			{
				Matrix matrix5 = ParseMatrix(path.RenderTransform);
				matrix3.Multiply(matrix5);
			}
			// An empty Transform is skipped. When the visual is a Path, its transform first gets
			// an extra 90-degree rotation.
			if (!string.IsNullOrEmpty(text))
			{
				Matrix matrix4 = ParseMatrix(text);
				if (brush.VisualBrushVisual.Item is Path)
				{
					matrix4.Rotate(90f);
				}
				matrix3.Multiply(matrix4);
			}
			pdfTilingBrush.SetTransform(matrix3);
			PdfCanvas pdfCanvas = canvas;
			canvas = pdfTilingBrush.Graphics;
			if (brush.TileMode == TileMode.FlipX)
			{
				canvas.Save();
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
				canvas.Save();
				Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
				canvas.TranslateTransform(rectangleF2.Width * 2f, 0f);
				GlyphCache flip = this.CreateFlippedMatrix(matrix);
				canvas.ApplyTransform(flip);
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
			}
			else if (brush.TileMode == TileMode.FlipY)
			{
				canvas.Save();
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
				canvas.Save();
				Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
				canvas.TranslateTransform(0f, rectangleF2.Height * 2f);
				GlyphCache flip = this.CreateFlippedMatrix(matrix);
				canvas.ApplyTransform(flip);
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
			}
			else if (brush.TileMode == TileMode.FlipXY)
			{
				canvas.Save();
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
				canvas.Save();
				Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
				canvas.TranslateTransform(rectangleF2.Width * 2f, 0f);
				GlyphCache flip2 = this.CreateFlippedMatrix(matrix2);
				canvas.ApplyTransform(flip2);
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
				canvas.Save();
				matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
				canvas.TranslateTransform(0f, rectangleF2.Height * 2f);
				GlyphCache flip3 = this.CreateFlippedMatrix(matrix2);
				canvas.ApplyTransform(flip3);
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
				canvas.Save();
				matrix2 = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
				canvas.TranslateTransform(rectangleF2.Width * 2f, rectangleF2.Height * 2f);
				GlyphCache flip4 = this.CreateFlippedMatrix(matrix2);
				canvas.ApplyTransform(flip4);
				RenderElement(brush.VisualBrushVisual.Item);
				canvas.Restore();
			}
			else
			{
				RenderElement(brush.VisualBrushVisual.Item);
			}
			canvas = pdfCanvas;
			result = pdfTilingBrush;
		}
		return result;
	}
	/// <summary>
	/// Returns without drawing when Key is exactly "Canvas". Otherwise it applies the brush
	/// transform to the current state, and nothing here reverts it.
	/// </summary>
	private void RenderVisualBrush2(VisualBrush brush)
	{
		object obj = null;
		if (brush.Key != null && brush.Key == "Canvas")
		{
			return;
		}
		if (brush.Transform != null)
		{
			ApplyRenderTransform(brush.Transform);
		}
		this.RenderVisualBrush(brush);
		// An inline visual takes precedence. Failing that, a Visual string containing "Canvas" is
		// looked up with ResolveResource, and any other string leaves obj null, so nothing is
		// drawn.
		if (brush.VisualBrushVisual == null)
		{
			if (!string.IsNullOrEmpty(brush.Visual) && brush.Visual.Contains("Canvas"))
			{
				obj = ResolveResource(brush.Visual);
			}
		}
		else
		{
			obj = brush.VisualBrushVisual.Item;
		}
		if (obj is Canvas)
		{
			this.RenderCanvas(obj as Canvas);
		}
		else if (obj is Glyphs)
		{
			this.RenderGlyphs(obj as Glyphs);
		}
		else if (obj is Path)
		{
			this.RenderPath(obj as Path);
		}
	}
	/// <summary>
	/// Builds a linear gradient from the StartPoint and EndPoint strings, converted by ToFloat, and
	/// the brush's gradient stops.
	/// </summary>
	private PdfLinearGradientBrush CreateLinearGradientBrush(LinearGradientBrush brush)
	{
		PdfLinearGradientBrush pdfLinearGradientBrush = null;
		DashArrayParser startParser = new DashArrayParser(brush.StartPoint);
		PointF point;
		startParser.ReadPoint(out point);
		PointF pointF = new PointF(this.ToFloat(point.X), this.ToFloat(point.Y));
		DashArrayParser endParser = new DashArrayParser(brush.EndPoint);
		endParser.ReadPoint(out point);
		PointF endPoint = new PointF(this.ToFloat(point.X), this.ToFloat(point.Y));
		List<object> offsets;
		List<PdfRGBColor> list;
		// Offsets come back as objects, so each one is turned into text and parsed into the float
		// position at the same index as its color.
		this.ReadGradientStops(brush.LinearGradientBrushGradientStops, out offsets, out list);
		float[] array = new float[offsets.Count];
		int num = 0;
		foreach (object current in offsets)
		{
			array[num] = ParseFloat(current.ToString());
			num++;
		}
		// The first and last stop colors serve as endpoints. An empty stop list makes list[0]
		// throw ArgumentOutOfRangeException.
		pdfLinearGradientBrush = new PdfLinearGradientBrush(pointF, endPoint, list[0], list[list.Count - 1]);
		// Pad and Reflect both extend beyond the endpoints and Repeat does not. Any other value
		// keeps the constructor's default.
		if (brush.SpreadMethod == SpreadMethod.Pad)
		{
			pdfLinearGradientBrush.Extend = PdfExtend.Both;
		}
		else if (brush.SpreadMethod == SpreadMethod.Repeat)
		{
			pdfLinearGradientBrush.Extend = PdfExtend.None;
		}
		else if (brush.SpreadMethod == SpreadMethod.Reflect)
		{
			pdfLinearGradientBrush.Extend = PdfExtend.Both;
		}
		// The color blend replaces the two-color gradient with every stop, pairing Positions[i]
		// with Colors[i].
		PdfColorBlend pdfColorBlend = new PdfColorBlend(pdfLinearGradientBrush);
		pdfColorBlend.Positions = array;
		pdfColorBlend.Colors = list.ToArray();
		pdfLinearGradientBrush.InterpolationColors = pdfColorBlend;
		return pdfLinearGradientBrush;
	}
	private PdfRadialGradientBrush CreateRadialGradientBrush(RadialGradientBrush brush)
	{
		float radiusX = this.ToFloat(brush.RadiusX);
		float num = this.ToFloat(brush.RadiusY);
		// A zero radius on either axis collapses both to zero; for example, RadiusX 10 with
		// RadiusY 0 gives 0 and 0.
		if (radiusX == 0f || num == 0f)
		{
			radiusX = (num = 0f);
		}
		DashArrayParser originParser = new DashArrayParser(brush.GradientOrigin);
		PointF point;
		originParser.ReadPoint(out point);
		PointF pointF = new PointF(this.ToFloat(point.X), this.ToFloat(point.Y));
		DashArrayParser centerParser = new DashArrayParser(brush.Center);
		centerParser.ReadPoint(out point);
		PointF f = new PointF(this.ToFloat(point.X), this.ToFloat(point.Y));
		List<object> list;
		List<PdfRGBColor> colors;
		this.ReadGradientStops(brush.RadialGradientBrushGradientStops, out list, out colors);
		float[] array = new float[list.Count];
		int num2 = 0;
		foreach (object current in list)
		{
			array[num2] = ParseFloat(current.ToString());
			num2++;
		}
		// The arguments are the center, RadiusX, the gradient origin, RadiusY, then the stop
		// colors and positions.
		PdfRadialGradientBrush pdfRadialGradientBrush = new PdfRadialGradientBrush(f, radiusX, pointF, num, colors.ToArray(), array);
		// Unlike the linear brush, only Pad extends here, while Repeat and Reflect both turn
		// extension off.
		if (brush.SpreadMethod == SpreadMethod.Pad)
		{
			pdfRadialGradientBrush.Extend = PdfExtend.Both;
		}
		else if (brush.SpreadMethod == SpreadMethod.Repeat)
		{
			pdfRadialGradientBrush.Extend = PdfExtend.None;
		}
		else if (brush.SpreadMethod == SpreadMethod.Reflect)
		{
			pdfRadialGradientBrush.Extend = PdfExtend.None;
		}
		PdfColorBlend pdfColorBlend = new PdfColorBlend(pdfRadialGradientBrush);
		pdfColorBlend.Positions = array;
		pdfColorBlend.Colors = colors.ToArray();
		pdfRadialGradientBrush.InterpolationColors = pdfColorBlend;
		return pdfRadialGradientBrush;
	}
	/// <summary>
	/// Returns false at the first figure whose IsFilled is false. Returns true when every figure is
	/// filled, when the array is empty, or when the geometry or its figure array is null.
	/// </summary>
	private bool HasFilledFigure(PathGeometry geometry)
	{
		PathFigure[] array = null;
		bool result = true;
		if (geometry != null && geometry.PathFigure != null)
		{
			array = geometry.PathFigure;
			PathFigure[] array2 = array;
			int num = 0;
			while (num < array2.Length)
			{
				PathFigure pathFigure = array2[num];
				if (pathFigure.IsFilled)
				{
					num++;
					continue;
				}
				return pathFigure.IsFilled;
			}
		}
		return result;
	}
}
