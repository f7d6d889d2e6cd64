/*
 * Writes brush fills as nested entries into a ContentStream3. The internal Paint entry checks for
 * rectangular gradients first, then dispatches on rvy() to overloads for solid colours and linear
 * gradients. Hatch, texture and path-gradient brushes are turned into image bytes and sent through
 * the shared image overload. Every alsy call is matched by an altb call, so nested blocks such as
 * gradient stops close before their parent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class PdfPainter
{
	private PdfPainter()
	{
	}

	internal static void Paint(ContentStream3 stream, DocumentContext3 context, BrushElement brush)
	{
		// Checked before the type switch, so such a brush is written as a two-stop gradient
		// whatever rvy() reports.
		if (brush is IRectangularGradientDescriptor)
		{
			Paint(stream, (IRectangularGradientDescriptor)brush);
			return;
		}
		switch (brush.rvy())
		{
		case PsBrushType.Solid:
			Paint(stream, (ChildInfo)brush);
			break;
		case PsBrushType.Hatch:
			Paint(stream, context, (HatchBrush2)brush);
			break;
		case PsBrushType.Texture:
			Paint(stream, context, (TextureBrush2)brush);
			break;
		case PsBrushType.LinearGradient:
			Paint(stream, (LinearGradientBrush2)brush);
			break;
		case PsBrushType.PathGradient:
			// The path gradient is rendered to an image tile and written as an image fill.
			Paint(stream, context, BrushFactory.RenderGradientTile((IPathGradientDescriptor)brush));
			break;
		default:
			// Nothing has been written to the stream yet when an unknown type throws.
			throw new NotSupportedException(spr10061.aets());
		}
	}

	/// <summary>
	/// Registers the bytes with the context, then writes the image reference, its natural size, the
	/// target rectangle, an optional matrix and the wrap mode inside one block.
	/// </summary>
	internal static void Paint(ContentStream3 stream, DocumentContext3 context, byte[] imageData, ImageAttributes2 attributes, RectangleF bounds, WrapMode wrapMode, TransformMatrix2 matrix)
	{
		ImageSource2 imageSource = context.yrl(imageData, attributes);
		stream.alsy(spr10061.aets());
		stream.galtenix(spr10061.aets(), imageSource.yqv());
		ImageFrame frame = imageSource.yqw();
		RectangleF imageBounds = new RectangleF(0f, 0f, (float)PdfFormatter.Format(frame.PhysicalWidth()), (float)PdfFormatter.Format(frame.PhysicalHeight()));
		stream.asyz(spr10061.aets(), imageBounds);
		if (!ImageAttributes2.adsq(attributes))
		{
			bounds = attributes.adsq(bounds);
		}
		// A zero or negative size falls back to the frame's physical size. For example,
		// RectangleF.Empty from the hatch overload becomes origin 0,0 with the full image width
		// and height.
		RectangleF rectangleF = new RectangleF
		{
			X = bounds.X,
			Y = bounds.Y,
			Width = ((bounds.Width > 0f) ? bounds.Width : ((float)frame.PhysicalWidth())),
			Height = ((bounds.Height > 0f) ? bounds.Height : ((float)frame.PhysicalHeight()))
		};
		stream.asyz(spr10061.aets(), rectangleF);
		stream.galtenix(spr10061.aets(), spr10061.aets());
		stream.galtenix(spr10061.aets(), spr10061.aets());
		if (TransformMatrix2.alhe(matrix, null))
		{
			stream.asyz(spr10061.aets(), matrix);
		}
		stream.galtenix(spr10061.aets(), PdfFormatter.Format(wrapMode));
		stream.altb();
	}

	private static void Paint(ContentStream3 stream, ChildInfo info)
	{
		stream.alsy(spr10061.aets());
		stream.asyz(spr10061.aets(), info.abaz());
		stream.altb();
	}

	private static void Paint(ContentStream3 stream, LinearGradientBrush2 brush)
	{
		stream.alsy(spr10061.aets());
		stream.galtenix(spr10061.aets(), spr10061.aets());
		PointF pointF = brush.StartPoint();
		// Both points must be non-empty, and a PointF at (0,0) counts as empty. So a gradient
		// starting at the origin uses the bounds instead.
		if (!pointF.IsEmpty && !brush.EndPoint().IsEmpty)
		{
			pointF = brush.StartPoint();
			stream.asyz(spr10061.aets(), pointF.X, pointF.Y);
			pointF = brush.EndPoint();
			stream.asyz(spr10061.aets(), pointF.X, pointF.Y);
		}
		else
		{
			// The line runs from (X, Y) to (Right, Top). For example, bounds 10,20,100,50 give
			// 10,20 to 110,20, which is a horizontal line.
			RectangleF rectangleF = brush.Bounds();
			float x = rectangleF.X;
			rectangleF = brush.Bounds();
			stream.asyz(spr10061.aets(), x, rectangleF.Y);
			rectangleF = brush.Bounds();
			float right = rectangleF.Right;
			rectangleF = brush.Bounds();
			stream.asyz(spr10061.aets(), right, rectangleF.Top);
		}
		stream.galtenix(spr10061.aets(), spr10061.aets());
		if (TransformMatrix2.alhe(brush.rwc(), null))
		{
			stream.asyz(spr10061.aets(), brush.rwc());
		}
		stream.alsy(spr10061.aets());
		ColorStop[] array = brush.wuh();
		// Explicit colour stops are used when present. Otherwise EndColor is written at offset 0
		// and StartColor at offset 1.
		if (array != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				ColorStop stop = array[i];
				Paint(stream, stop.rwp(), stop.rwq());
			}
		}
		else
		{
			Paint(stream, brush.EndColor(), 0f);
			Paint(stream, brush.StartColor(), 1f);
		}
		// These close the stop list and then the gradient block, matching the two alsy opens
		// above.
		stream.altb();
		stream.altb();
	}

	private static void Paint(ContentStream3 stream, IRectangularGradientDescriptor gradient)
	{
		stream.alsy(spr10061.aets());
		stream.galtenix(spr10061.aets(), spr10061.aets());
		PointF pointF = gradient.apbe();
		float x = pointF.X;
		pointF = gradient.apbe();
		stream.asyz(spr10061.aets(), x, pointF.Y);
		pointF = gradient.apbd();
		float x2 = pointF.X;
		pointF = gradient.apbd();
		stream.asyz(spr10061.aets(), x2, pointF.Y);
		stream.galtenix(spr10061.aets(), spr10061.aets());
		stream.alsy(spr10061.aets());
		Paint(stream, ArgbColor.abhg(gradient.apbc()), 0f);
		Paint(stream, ArgbColor.abhg(gradient.apbb()), 1f);
		stream.altb();
		stream.altb();
	}

	private static void Paint(ContentStream3 stream, ArgbColor color, float offset)
	{
		stream.alsy(spr10061.aets());
		stream.asyz(spr10061.aets(), color);
		stream.asyz(spr10061.aets(), offset);
		stream.altb();
	}

	private static void Paint(ContentStream3 stream, DocumentContext3 context, HatchBrush2 brush)
	{
		// The hatch pattern comes from ThumbnailCache as image bytes and is tiled at its natural
		// size, with no attributes or matrix.
		byte[] bytes = ThumbnailCache.GetCachedImage(brush);
		Paint(stream, context, bytes, null, RectangleF.Empty, WrapMode.Tile, null);
	}

	private static void Paint(ContentStream3 stream, DocumentContext3 context, TextureBrush2 brush)
	{
		// The bitmap is disposed once its encoded bytes are obtained. Those bytes are decoded
		// again to get the pixel size used as tile bounds, alongside the brush's wrap mode and
		// transform.
		using (BitmapImage image = new BitmapImage(brush))
		{
			byte[] array = context.yrn().wmr(image);
			ImageFrame frame = ImageFormatHelper.LoadImageBytesDetected(array);
			RectangleF rectangleF = new RectangleF(0f, 0f, (float)frame.Width(), (float)frame.Height());
			Paint(stream, context, array, null, rectangleF, brush.rwe(), brush.rwc().alho());
		}
	}
}
