/*
 * Turns a stroked LineShape into layered content whose edge grades from faint to full.
 * BuildScaledContent scales the shape about its centre, stacks ever narrower strokes from
 * SplitIntoTiles whose summed alpha rises layer by layer, and adds a pen-less filled layer. When
 * the colour is not fully opaque, the whole stack is built opaque and then rasterized with the
 * original alpha applied once. ConvertUnits, RasterizeContent and RenderToPng perform that raster
 * step, while ComputeLayerAlpha and BlendAlpha track the running coverage of the stacked layers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class ImageRenderer
{
	private ImageRenderer()
	{
	}

	internal static LayoutElement2 SplitIntoTiles(LineShape shape, double lineWidth, ArgbColor color)
	{
		LayoutElement2 result = new LayoutElement2();
		// One layer per whole step of line width, with at least one layer; each pass narrows the
		// pen by one step.
		float step = UnitConverter.PointsToEmu(1.0);
		int count = (int)(lineWidth / (double)step);
		if (count == 0)
		{
			count++;
		}
		// Layer i aims for a total coverage of (i + 1) / count of the maximum alpha. Example:
		// count 4 and max 255 give a first layer of 63 and a second of 85, which stack to 127,
		// about half.
		double fraction = 1.0 / count;
		float currentWidth = (float)lineWidth;
		int accumulated = 0;
		int alpha = ComputeLayerAlpha(fraction, color.abhd(), accumulated);
		accumulated = BlendAlpha(accumulated, alpha);
		for (int i = 0; i < count; i++)
		{
			// Layers whose computed alpha is zero are skipped, but the width still shrinks for the
			// next one.
			if (alpha != 0)
			{
				LineShape layer = shape.izr(true);
				layer.izr((BrushElement)null);
				layer.izr(new Pen2(new ArgbColor(alpha, color), currentWidth));
				layer.izq().yzf(LineJoin.Round);
				result.Add3(layer);
			}
			currentWidth -= step;
			alpha = ComputeLayerAlpha((i + 2) * fraction, color.abhd(), accumulated);
			accumulated = BlendAlpha(accumulated, alpha);
		}
		return result;
	}

	internal static LayoutElement2 BuildScaledContent(LineShape shape, double lineWidth, ArgbColor color, PsUnits units, bool expand)
	{
		// When MathUtil2.ajqv(lineWidth) is true, the shape is returned alone with no layers.
		if (MathUtil2.ajqv(lineWidth))
		{
			LayoutElement2 single = new LayoutElement2();
			single.Add3(shape);
			return single;
		}
		InflateShape(shape, lineWidth, expand);
		int alpha = color.abhd();
		// Layers and fill are built fully opaque; the original alpha is applied once to the
		// rasterized image rather than to each overlapping layer.
		color = new ArgbColor(255, color);
		LayoutElement2 content = SplitIntoTiles(shape, lineWidth, color);
		LineShape fill = shape.izr(true);
		fill.izr((Pen2)null);
		fill.izr((BrushElement)new ChildInfo(color));
		content.Add3(fill);
		// An opaque colour needs no raster step.
		if (alpha == 255)
		{
			return content;
		}
		return ConvertUnits(content, alpha, units);
	}

	private static void InflateShape(LineShape shape, double lineWidth, bool expand)
	{
		BoundsMeasurer measurer = new BoundsMeasurer();
		RectangleF bounds = measurer.MeasureBounds(shape);
		PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
		float halfWidth = (float)lineWidth / 2f;
		float direction = expand ? 1f : -1f;
		float factorX;
		// A side no longer than the line width keeps factor 1. Example: width 100, lineWidth 10
		// and expand true give 1 + 5 / 95, about 1.053.
		if (bounds.Width <= lineWidth)
		{
			factorX = 1f;
		}
		else
		{
			factorX = 1f + direction * halfWidth / (bounds.Width - halfWidth);
		}
		float factorY;
		if (bounds.Height <= lineWidth)
		{
			factorY = 1f;
		}
		else
		{
			factorY = 1f + direction * halfWidth / (bounds.Height - halfWidth);
		}
		// The larger factor wins, so when shrinking, the side that shrinks least decides the
		// uniform scale.
		float factor = Math.Max(factorX, factorY);
		TransformMatrix2 matrix = new TransformMatrix2();
		matrix.alhe(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		matrix.alhg(factor, factor, MatrixOrder.Append);
		matrix.alhe(center.X, center.Y, MatrixOrder.Append);
		// If the shape already has a matrix from Page(), the scale is appended to it; otherwise
		// izv receives the new matrix.
		if (!TransformMatrix2.alhg(shape.Page(), (TransformMatrix2)null))
		{
			shape.Page().alhe(matrix, MatrixOrder.Append);
		}
		else
		{
			shape.izv(matrix);
		}
	}

	internal static LayoutElement2 ConvertUnits(LayoutElement2 content, int alpha, PsUnits units)
	{
		PsUnits pointUnits = PsUnits.Pt;
		// Ratio of the enum values of Pt and the given units; content is scaled by it before
		// rendering and the resulting image is scaled back by its inverse.
		float ratio = (float)((double)(int)pointUnits / (double)(int)units);
		// A matrix must exist before a scale can be appended to it.
		if (TransformMatrix2.alhg(content.Page(), (TransformMatrix2)null))
		{
			content.SetParentElement(new TransformMatrix2());
		}
		content.Page().alhg(ratio, ratio, MatrixOrder.Append);
		LayoutElement2 result = RasterizeContent(content, alpha);
		result.SetParentElement(new TransformMatrix2());
		result.Page().alhg(1f / ratio, 1f / ratio);
		return result;
	}

	private static LayoutElement2 RasterizeContent(LayoutElement2 content, int alpha)
	{
		BoundsMeasurer measurer = new BoundsMeasurer();
		RectangleF bounds = measurer.MeasureBounds(content);
		byte[] imageData = RenderToPng(bounds, content, alpha);
		ImageFrame frame = ImageFormatHelper.LoadImageBytesDetected(imageData);
		SizeF size = new SizeF((float)frame.PhysicalWidth(), (float)frame.PhysicalHeight());
		// Centres the image on the measured bounds. Example: bounds 10 wide at X 0 and an image 12
		// wide give a left edge of -1.
		float left = bounds.X - (size.Width - bounds.Width) / 2f;
		float top = bounds.Y - (size.Height - bounds.Height) / 2f;
		LayoutElement2 result = new LayoutElement2();
		result.Add3(new PaperImage(new PointF(left, top), size, imageData));
		return result;
	}

	private static byte[] RenderToPng(RectangleF bounds, LayoutElement2 content, int alpha)
	{
		int width = UnitConverter.PointsToPixelsInt(bounds.Width);
		int height = UnitConverter.PointsToPixelsInt(bounds.Height);
		if (TransformMatrix2.alhg(content.Page(), (TransformMatrix2)null))
		{
			content.SetParentElement(new TransformMatrix2());
		}
		// Shifts the content so the top-left of the bounds lands on the bitmap origin.
		content.Page().alhe(0f - bounds.X, 0f - bounds.Y, MatrixOrder.Append);
		using (BitmapImage bitmap = new BitmapImage(width, height))
		{
			using (GraphicsScope scope = new GraphicsScope(bitmap))
			{
				GraphicsRenderer renderer = new GraphicsRenderer();
				renderer.uqg((TreeNode)content, scope.GetGraphics());
			}
			ImageEditor editor = new ImageEditor(bitmap);
			editor.RenderState.aqpe(AdjustmentFactory.rwt(alpha));
			editor.Flush();
			return editor.ToPngBytes();
		}
	}

	/// <summary>
	/// Finds the layer alpha that, composited over the accumulated alpha, brings the total to
	/// maxAlpha * fraction: (target - accumulated) / (1 - accumulated), all as ratios of 255.
	/// </summary>
	private static int ComputeLayerAlpha(double fraction, int maxAlpha, int accumulatedAlpha)
	{
		double maxRatio = (double)maxAlpha / 255.0;
		double accumulatedRatio = (double)accumulatedAlpha / 255.0;
		double target = maxRatio * fraction;
		int layerAlpha = (int)((target - accumulatedRatio) / (1.0 - accumulatedRatio) * 255.0);
		if (layerAlpha >= 0)
		{
			return layerAlpha;
		}
		if (layerAlpha > maxAlpha)
		{
			return maxAlpha;
		}
		return layerAlpha;
	}

	private static int BlendAlpha(int baseAlpha, int layerAlpha)
	{
		double baseRatio = (double)baseAlpha / 255.0;
		double layerRatio = (double)layerAlpha / 255.0;
		// Alpha over compositing, a + b(1 - a). Example: 63 and 85 give (0.247 + 0.333 * 0.753) *
		// 255, truncated to 127.
		return (int)((baseRatio + layerRatio * (1.0 - baseRatio)) * 255.0);
	}
}
