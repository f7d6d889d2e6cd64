/*
 * Turns XPS brush descriptions into PDF brushes and draws nested XPS visuals. Image and visual
 * brushes become tiling brushes. Depending on the tile mode, a tile holds one copy of its content
 * or a mirrored 2×1, 1×2 or 2×2 arrangement. Linear and radial gradients become PDF gradient
 * brushes that carry per-stop positions and colors. RenderElement picks the canvas, path or glyph
 * renderer by the element's runtime type. CreateVisualTile points the shared canvas field at the
 * tile's graphics while those renderers run, then restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex;
using LanvoDex.Exporting.XPS;
using LinearGradientBrush = LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;
using Matrix = System.Drawing.Drawing2D.Matrix;


internal partial class GlyphsRenderer : IDisposable
{
	#region Methods

	/// <summary>
	/// Type tests run in order Canvas, Path, Glyphs; any other object, or null, is skipped without
	/// error.
	/// </summary>
	void RenderElement(object element)
	{
		if(element is Canvas)
		{
			RenderCanvas(element as Canvas);
		}
		else if(element is Path)
		{
			RenderPath(element as Path);
		}
		else if(element is Glyphs)
		{
			RenderGlyphs(element as Glyphs);
		}
	}

	/// <summary>
	/// Paints the image into a tiling brush whose cell is the viewport, doubled along each mirrored
	/// axis, or the padded path bounds when the mode is None.
	/// </summary>
	PdfTilingBrush CreateImageTile(Path pathElement, ImageBrush imageBrush, PdfImage image)
	{
		PdfTilingBrush retVal;
		PdfPath path;
		RectangleF viewbox, viewport, bbox;
		string transformationValue;
		PatternResource XPStoZalviTraer;

		retVal = null;
		// A null image yields an empty zero-sized tiling brush instead of null.
		if(image == null)
		{
			retVal = new PdfTilingBrush(new RectangleF(0, 0, 0, 0));
			return retVal;
		}
		// Geometry from the Data markup wins; the PathData geometry is parsed only when that gives
		// null. The path is used only for its bounds in the None case.
		path = BuildPath(pathElement.Data);
		if(path == null && pathElement.PathData != null)
		{
			path = ConvertPathGeometry(pathElement.PathData.PathGeometry);
		}
		viewbox = ParseRect(imageBrush.Viewbox);
		viewport = ParseRect(imageBrush.Viewport);
		transformationValue = imageBrush.Transform;
		bbox = path.GetBounds();
		// Rectangles are mirrored about the x axis with y' = -y - height; for example y = 10,
		// height = 20 becomes y = -30, height 20.
		bbox = new RectangleF(bbox.X, -bbox.Y - bbox.Height, bbox.Width, bbox.Height);
		var flippedViewbox = new RectangleF(viewbox.X, -viewbox.Y - viewbox.Height, viewbox.Width, viewbox.Height);
		var flippedViewport = new RectangleF(viewport.X, -viewport.Y - viewport.Height, viewport.Width, viewport.Height);
		// Starts as an empty pattern resource so that the Transform calls below always receive a
		// value when the brush has no transform.
		XPStoZalviTraer = new PatternResource();
		if(transformationValue != null)
		{
			XPStoZalviTraer = ConvertMatrix(ParseMatrix(transformationValue));
		}

		// Viewbox-to-viewport scale; for example, a 100-unit-wide viewbox shown in a 50-unit
		// viewport gives 0.5.
		double tileScaleX = flippedViewport.Width / flippedViewbox.Width;
		double tileScaleY = flippedViewport.Height / flippedViewbox.Height;

		switch (imageBrush.TileMode)
		{
			case TileMode.FlipX:

				// Double-width cell: the left half holds the image as is and the right half a
				// horizontal mirror of it.
				RectangleF tileRectFlipX = new RectangleF(flippedViewport.X, flippedViewport.Y, 2 *flippedViewport.Width, flippedViewport.Height);

				retVal = new PdfTilingBrush(tileRectFlipX);
				retVal.Graphics.Save();
				// Each case first shifts down by the cell height and then applies the brush
				// transform inside an outer Save, which the last Restore of the case closes.
				retVal.Graphics.TranslateTransform(0, tileRectFlipX.Height);
				retVal.Graphics.Transform(XPStoZalviTraer);

				retVal.Graphics.Save();
				// Moves the viewbox origin onto the viewport origin after scaling: viewport X 10,
				// viewbox X 20, scale 0.5 gives 10 - 20 × 0.5 = 0. The y term is negated for the
				// flipped axis.
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				// The clip uses the unflipped viewbox in the scaled space, so only the viewbox
				// part of the image is drawn.
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();

				retVal.Graphics.Save();
				// The mirrored copy is shifted one viewport width to the right. Within the scaled
				// space, a shift by the viewbox width followed by a -1 x-scale reflects the image
				// about the viewbox's right edge.
				retVal.Graphics.TranslateTransform(flippedViewport.Width, 0);
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.TranslateTransform(flippedViewbox.Width, 0);
				retVal.Graphics.ScaleTransform(-1f, 1f);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();
				// Closes the outer Save opened before the brush transform.
				retVal.Graphics.Restore();
				break;
			case TileMode.FlipY:

				RectangleF tileRectFlipY = new RectangleF(flippedViewport.X, flippedViewport.Y, flippedViewport.Width, 2 *flippedViewport.Height);

				retVal = new PdfTilingBrush(tileRectFlipY);
				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(0, tileRectFlipY.Height);
				retVal.Graphics.Transform(XPStoZalviTraer);

				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();

				retVal.Graphics.Save();
				// The second row goes one viewport height in the negative y direction, which is
				// the flipped axis, and is reflected vertically about the viewbox height.
				retVal.Graphics.TranslateTransform(0, -flippedViewport.Height);
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.TranslateTransform(0, flippedViewbox.Height);
				retVal.Graphics.ScaleTransform(1f, -1f);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();
				retVal.Graphics.Restore();

				break;
			case TileMode.FlipXY:
				RectangleF tileRectFlipXY = new RectangleF(flippedViewport.X, flippedViewport.Y, 2 *flippedViewport.Width, 2 *flippedViewport.Height);

				retVal = new PdfTilingBrush(tileRectFlipXY);
				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(0, tileRectFlipXY.Height);
				retVal.Graphics.Transform(XPStoZalviTraer);

				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();

				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(flippedViewport.Width, 0);
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.TranslateTransform(flippedViewbox.Width, 0);
				retVal.Graphics.ScaleTransform(-1f, 1f);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();

				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(0, -flippedViewport.Height);
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.TranslateTransform(0, flippedViewbox.Height);
				retVal.Graphics.ScaleTransform(1f, -1f);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();

				retVal.Graphics.Save();
				// The diagonal cell is offset on both axes and reflected on both, so the four
				// quadrants are original, x-mirror, y-mirror and xy-mirror.
				retVal.Graphics.TranslateTransform(flippedViewport.Width, -flippedViewport.Height);
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.TranslateTransform(flippedViewbox.Width, flippedViewbox.Height);
				retVal.Graphics.ScaleTransform(-1f, -1f);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();
				retVal.Graphics.Restore();
				break;
			case TileMode.Tile:

				// Plain tiling uses the viewport itself as the cell and draws a single copy, so it
				// needs only one Save/Restore pair.
				RectangleF tileRectTile = flippedViewport;

				retVal = new PdfTilingBrush(tileRectTile);
				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(0, tileRectTile.Height);
				retVal.Graphics.Transform(XPStoZalviTraer);
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();

				break;
			case TileMode.None:
				// The cell is the path bounds padded by 5 on every side; bounds (0, -50, 100, 50)
				// become (-5, -55, 110, 60).
				RectangleF tileRectNone = new RectangleF(bbox.X - 5, bbox.Y - 5, bbox.Width + 10, bbox.Height + 10);

				retVal = new PdfTilingBrush(tileRectNone);
				retVal.Graphics.Save();
				retVal.Graphics.TranslateTransform(0, tileRectNone.Height);
				retVal.Graphics.Transform(XPStoZalviTraer);
				retVal.Graphics.TranslateTransform(flippedViewport.X - flippedViewbox.X * (float)tileScaleX, -(flippedViewport.Y - flippedViewbox.Y * (float)tileScaleY));
				retVal.Graphics.ScaleTransform((float)tileScaleX, (float)tileScaleY);
				retVal.Graphics.SetClip(viewbox);
				retVal.Graphics.DrawImage(image, PointF.Empty);
				retVal.Graphics.Restore();
				break;
		}

		// The pattern takes the page canvas's current matrix, so pattern space follows the page
		// transformation.
		retVal.SetMatrix(GetPageCanvas().Matrix.ToMatrix());
		return retVal;
	}

	/// <summary>
	/// Returns null for TileMode.None or when the brush has no inline visual, so callers must
	/// handle a missing brush.
	/// </summary>
	PdfTilingBrush CreateVisualTile(Path pathElement, VisualBrush visualBrush)
	{
		PdfTilingBrush retVal;
		object visul;
		RectangleF viewport, viewbox;
		string transformationValue;
		Matrix transformationMatrix, renderTransformMatrix, brushTransformMatrix, transFlip;
		PatternResource flipXPStoZalviTraer;
		PdfCanvas oldGraphics;

		if (visualBrush.TileMode == TileMode.None || visualBrush.VisualBrushVisual == null)
		{
			return null;
		}

		visul = visualBrush.VisualBrushVisual.Item;
		viewport = ParseRect(visualBrush.Viewport);
		viewbox = ParseRect(visualBrush.Viewbox);
		switch (visualBrush.TileMode)
		{
			case TileMode.FlipX:

				// The cell size comes from the viewport alone, doubled along each mirrored axis.
				retVal = new PdfTilingBrush(new SizeF(2 * viewport.Width, viewport.Height));
				break;

			case TileMode.FlipY:

				retVal = new PdfTilingBrush(new SizeF(viewport.Width, 2 * viewport.Height));
				break;

			case TileMode.FlipXY:

				retVal = new PdfTilingBrush(new SizeF(2 * viewport.Width, 2 * viewport.Height));
				break;

			default:

				retVal = new PdfTilingBrush(new SizeF(viewport.Width, viewport.Height));
				break;
		}

		transformationValue = visualBrush.Transform;
		// Content is drawn in viewbox units and scaled to viewport units; a 100-unit viewbox in a
		// 200-unit viewport scales by 2.
		retVal.Graphics.ScaleTransform((float)(viewport.Width/viewbox.Width),(float)(viewport.Height/viewbox.Height));
		transformationMatrix = new Matrix();
		// The pattern matrix starts as identity. The path's RenderTransform is multiplied in
		// first, then the brush transform, using the GDI+ default order, which prepends.
		if (pathElement.RenderTransform != null)
		{
			renderTransformMatrix = ParseMatrix(pathElement.RenderTransform);
			transformationMatrix.Multiply(renderTransformMatrix);
		}
		if (transformationValue != null && transformationValue != "")
		{
			brushTransformMatrix = ParseMatrix(transformationValue);
			// For a Path visual, the brush matrix is rotated 90 degrees before it is combined.
			if (visul is Path)
			{
				brushTransformMatrix.Rotate(90);
			}
			transformationMatrix.Multiply(brushTransformMatrix);
		}
		retVal.SetMatrix(transformationMatrix);

		oldGraphics = canvas;
		canvas = retVal.Graphics;

		switch (visualBrush.TileMode)
		{
			case TileMode.FlipX:
				canvas.Save();
				RenderElement(visul);
				canvas.Restore();

				canvas.Save();
				// The reflection is x -> -x after a shift of twice the viewbox width, so x maps to
				// 2w - x. With w = 50, a point at x = 10 lands at 90, in the right half.
				transFlip = new Matrix(-1, 0, 0, 1, 0, 0);
				canvas.TranslateTransform(viewbox.Width * 2, 0);
				flipXPStoZalviTraer = ConvertMatrix(transFlip);
				canvas.Transform(flipXPStoZalviTraer);
				RenderElement(visul);
				canvas.Restore();
				break;

			case TileMode.FlipY:
				canvas.Save();
				RenderElement(visul);
				canvas.Restore();

				canvas.Save();
				transFlip = new Matrix(1, 0, 0, -1, 0, 0);
				// Same construction on the vertical axis, giving y -> 2h - y for the lower half.
				canvas.TranslateTransform(0, viewbox.Height * 2);
				flipXPStoZalviTraer = ConvertMatrix(transFlip);
				canvas.Transform(flipXPStoZalviTraer);
				RenderElement(visul);
				canvas.Restore();
				break;

			case TileMode.FlipXY:
				canvas.Save();
				RenderElement(visul);
				canvas.Restore();

				canvas.Save();
				transFlip = new Matrix(-1, 0, 0, 1, 0, 0);
				canvas.TranslateTransform(viewbox.Width * 2, 0);
				flipXPStoZalviTraer = ConvertMatrix(transFlip);
				canvas.Transform(flipXPStoZalviTraer);
				RenderElement(visul);
				canvas.Restore();

				canvas.Save();
				transFlip = new Matrix(1, 0, 0, -1, 0, 0);
				canvas.TranslateTransform(0, viewbox.Height * 2);
				flipXPStoZalviTraer = ConvertMatrix(transFlip);
				canvas.Transform(flipXPStoZalviTraer);
				RenderElement(visul);
				canvas.Restore();

				canvas.Save();
				// Reflecting both axes with a shift of twice the viewbox width and height fills
				// the diagonal quadrant.
				transFlip = new Matrix(-1, 0, 0, -1, 0, 0);
				canvas.TranslateTransform(viewbox.Width * 2, viewbox.Height * 2);
				flipXPStoZalviTraer = ConvertMatrix(transFlip);
				canvas.Transform(flipXPStoZalviTraer);
				RenderElement(visul);
				canvas.Restore();
				break;

			default:
				// Tile, and any other remaining mode, draws the visual once with no mirroring.
				RenderElement(visul);
				break;
		}

		canvas = oldGraphics;
		return retVal;
	}

	/// <summary>
	/// Draws the brush's visual straight onto the current canvas, with no tiling brush involved.
	/// </summary>
	void RenderVisualBrush(VisualBrush visualBrush)
	{
		object item = null;

		// A Key that is present but empty stops rendering before any transform is applied.
		if(visualBrush.Key != null && visualBrush.Key == "")
		{
			return;
		}

		// The brush transform is applied to the current canvas before any content is resolved, so
		// it affects whatever the visual draws.
		if(visualBrush.Transform != null)
		{
			ApplyTransform(visualBrush.Transform);
		}
		IsBelowOne(visualBrush);

		// The inline visual takes precedence. Only when it is absent is the Visual attribute
		// looked up through ResolveResource.
		if(visualBrush.VisualBrushVisual != null)
		{
			item = visualBrush.VisualBrushVisual.Item;
		}
		else if(!string.IsNullOrEmpty(visualBrush.Visual) && visualBrush.Visual.Contains(""))
		{
			item = ResolveResource(visualBrush.Visual);
		}

		if(item == null)
		{
			return;
		}

		if(item is Canvas)
		{
			RenderCanvas(item as Canvas);
		}
		else if(item is Path)
		{
			RenderPath(item as Path);
		}
		else if(item is Glyphs)
		{
			RenderGlyphs(item as Glyphs);
		}
	}

	/// <summary>
	/// Start and end points are parsed as points and converted with ToPoints. The stops are split
	/// into parallel offset and color lists, and offsets become floats through their string form.
	/// </summary>
	PdfLinearGradientBrush CreateLinearGradient(LinearGradientBrush gradientBrush)
	{
		PdfLinearGradientBrush linearBrush;

		DashArrayConverter LCPoint = new DashArrayConverter(gradientBrush.StartPoint);
		PointF point;
		LCPoint.ToPoint(out point);
		System.Drawing.PointF startPoint = new PointF(ToPoints((double) point.X), ToPoints((double) point.Y));
		LCPoint = new DashArrayConverter(gradientBrush.EndPoint);
		LCPoint.ToPoint(out point);
		var endPoint = new PointF(ToPoints((double) point.X), ToPoints((double) point.Y));
		List<object> offsetsCollection;
		List<PdfRGBColor> colorCollection;
		BuildGradientStops(gradientBrush.LinearGradientBrushGradientStops, out offsetsCollection, out colorCollection);
		float[] positions = new float[offsetsCollection.Count];
		var i = 0;
		foreach(var obj in offsetsCollection)
		{
			positions[i] = ParseFloat(obj.ToString());
			i++;
		}
		// The constructor takes only the first and last colors. At least one stop is required
		// because index 0 is read. The full stop list is installed afterwards through the color
		// blend.
		linearBrush = new PdfLinearGradientBrush(startPoint, endPoint, colorCollection[0], colorCollection[colorCollection.Count - 1]);
		// Repeat maps to no extension; Reflect and Pad both extend at both ends.
		if(gradientBrush.SpreadMethod == SpreadMethod.Repeat)
		{
			linearBrush.Extend = PdfExtend.None;
		}
		else if(gradientBrush.SpreadMethod == SpreadMethod.Reflect)
		{
			linearBrush.Extend = PdfExtend.Both;
		}
		else if(gradientBrush.SpreadMethod == SpreadMethod.Pad)
		{
			linearBrush.Extend = PdfExtend.Both;
		}

		// positions[i] pairs with colorCollection[i], so the blend interpolates through every stop
		// and not just the two end colors.
		PdfColorBlend interpolationColor = new PdfColorBlend(linearBrush);
		interpolationColor.Positions = positions;
		interpolationColor.Colors = colorCollection.ToArray();
		linearBrush.InterpolationColors = interpolationColor;

		return linearBrush;
	}

	PdfRadialGradientBrush CreateRadialGradient(RadialGradientBrush gradientBrush)
	{
		PdfRadialGradientBrush radialBrush;
		float radiusX, radiusY;

		// Both radii are converted with ToPoints.
		radiusX = ToPoints((double) gradientBrush.RadiusX);
		radiusY = ToPoints((double) gradientBrush.RadiusY);

		// A zero radius on either axis collapses both to zero.
		if(radiusX == 0 || radiusY == 0)
		{
			radiusX = radiusY = 0;
		}



		DashArrayConverter LCPoint;
		PointF point;

			// The gradient origin and center are parsed the same way as the linear endpoints.
			LCPoint = new DashArrayConverter(gradientBrush.GradientOrigin);
			LCPoint.ToPoint(out point);
			PointF gradientOriginPoint = new PointF(ToPoints((double) point.X), ToPoints((double) point.Y));
			LCPoint = new DashArrayConverter(gradientBrush.Center);
			LCPoint.ToPoint(out point);
			PointF centerPoint = new PointF(ToPoints((double) point.X), ToPoints((double) point.Y));
			List<object> offsetsCollection;
			List<PdfRGBColor> colorCollection;


		BuildGradientStops(gradientBrush.RadialGradientBrushGradientStops, out offsetsCollection,
			out colorCollection);
		float[] positions = new float[offsetsCollection.Count];
		var i = 0;
		foreach(var obj in offsetsCollection)
		{
			positions[i] = ParseFloat(obj.ToString());
			i++;
		}
		// Arguments go in the order center, radiusX, origin, radiusY, followed by the colors and
		// their positions.
		radialBrush = new PdfRadialGradientBrush(centerPoint, radiusX, gradientOriginPoint, radiusY,
			colorCollection.ToArray(), positions);

		// Repeat and Reflect both map to no extension; only Pad extends at both ends.
		if(gradientBrush.SpreadMethod == SpreadMethod.Repeat)
		{
			radialBrush.Extend = PdfExtend.None;
		}
		else if(gradientBrush.SpreadMethod == SpreadMethod.Reflect)
		{
			radialBrush.Extend = PdfExtend.None;
		}
		else if(gradientBrush.SpreadMethod == SpreadMethod.Pad)
		{
			radialBrush.Extend = PdfExtend.Both;
		}

		// Sets the same color blend as the constructor's arrays, so InterpolationColors holds the
		// full stop list as well.
		PdfColorBlend interpolationColor = new PdfColorBlend(radialBrush);
		interpolationColor.Positions = positions;
		interpolationColor.Colors = colorCollection.ToArray();
		radialBrush.InterpolationColors = interpolationColor;

		return radialBrush;
	}
	#endregion
}
