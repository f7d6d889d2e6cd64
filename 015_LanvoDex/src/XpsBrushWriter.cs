/*
 * Writes a brush as markup elements on a content stream. WriteBrush picks a writer by brush kind.
 * Solid and gradient brushes become attribute elements with gradient stops. Hatch and texture
 * brushes are first turned into image bytes and then passed to WriteImageData, which registers
 * them with the page context. Path gradients are converted by BrushFactory and passed back through
 * WriteBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exporting.XPS.Resources;
using LanvoDex.General.Paper.General;
using LanvoDex.General.Paper.Graphics;

internal class XpsBrushWriter
{
	private XpsBrushWriter()
	{
	}

	internal static void WriteBrush(ContentStream3 stream, PageContext context, PsBrush brush)
	{
		// GradientBrush2 is tested before BrushType, so it wins over whatever type that brush
		// reports.
		if (brush is GradientBrush2)
		{
			WriteRadialGradient(stream, (GradientBrush2)brush);
			return;
		}
		LanvoDex.General.Paper.Drawing.PsBrushType psBrushType = brush.BrushType;
		switch (psBrushType)
		{
		case LanvoDex.General.Paper.Drawing.PsBrushType.Solid:
			WriteSolidBrush(stream, (BorderSegment)brush);
			return;
		case LanvoDex.General.Paper.Drawing.PsBrushType.Hatch:
			WriteHatchBrush(stream, context, (HatchBrush2)brush);
			return;
		case LanvoDex.General.Paper.Drawing.PsBrushType.Texture:
			WriteTextureBrush(stream, context, (BrushSource)brush);
			return;
		case LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient:
			WriteLinearGradient(stream, (LinearGradientBrush3)brush);
			return;
		case LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient:
			// Recurses on the converted brush, which then goes through the same checks.
			WriteBrush(stream, context, BrushFactory.Create((PathGradientBrush2)brush));
			return;
		// Any other brush type throws instead of writing nothing.
		default:
			throw new NotSupportedException(PdfNamedAction.b("갚譩ᅃᨵ钣僧⢩瞫’爭鉭達ꭩ萫騭ถ路骱賳褵읷㹹ܻ롽瘿睁첃䳅雇쯉矋銍꾏坑羓䷕飗쾙槛蛝麟猡쒣輥", 13));
		}
	}

	internal static void WriteImageData(ContentStream3 stream, PageContext context, byte[] imageData, ImageClip clip, RectangleF viewport, WrapMode wrapMode, TransformMatrix2 transform)
	{
		// The context owns the image; only the resource name and metrics are used here.
		ImageResource resource = context.AddImage(imageData, clip);
		stream.BeginElement(PdfNamedAction.b("賮훨雘魚", 7));
		stream.WriteAttribute(PdfNamedAction.b("橴訑Ᏽ", 7), resource.Name);
		ImageMetrics metrics = resource.Metrics;
		// Source bounds are the image's size in points, converted to pixels.
		RectangleF bounds = new RectangleF(0f, 0f, (float)XpsValueFormatter.ToPixels(metrics.WidthInPoints), (float)XpsValueFormatter.ToPixels(metrics.HeightInPoints));
		stream.WriteAttribute(PdfNamedAction.b("黼鵸ᒾ", 7), bounds);
		if (!ImageClip.IsNullOrEmpty(clip))
		{
			viewport = clip.Transform(viewport);
		}
		// A width or height of zero or less falls back to the image's point size. An empty
		// viewport therefore becomes (0, 0, widthPts, heightPts).
		RectangleF rect = new RectangleF(viewport.X, viewport.Y, viewport.Width > 0f ? viewport.Width : (float)metrics.WidthInPoints, viewport.Height > 0f ? viewport.Height : (float)metrics.HeightInPoints);
		stream.WriteAttribute(PdfNamedAction.b("躠鏢蛤", 7), rect);
		stream.WriteAttribute(PdfNamedAction.b("츠霤옪", 7), PdfNamedAction.b("술ퟱ", 7));
		stream.WriteAttribute(PdfNamedAction.b("鞾鞰蝲鍴", 7), PdfNamedAction.b("쯼ퟁ", 7));
		if (transform != null)
		{
			stream.WriteAttribute(PdfNamedAction.b("", 7), transform);
		}
		stream.WriteAttribute(PdfNamedAction.b("뻄ᩈ츊홌", 7), XpsValueFormatter.WrapModeToName(wrapMode));
		stream.EndElement();
	}

	private static void WriteSolidBrush(ContentStream3 stream, BorderSegment brush)
	{
		stream.BeginElement(PdfNamedAction.b("贜譙蟫", 13));
		stream.WriteAttribute(PdfNamedAction.b("絘溄꺌", 13), brush.Color);
		stream.EndElement();
	}

	private static void WriteLinearGradient(ContentStream3 stream, LinearGradientBrush3 brush)
	{
		stream.BeginElement(PdfNamedAction.b("", 18));
		stream.WriteAttribute(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
		PointF startPoint = brush.StartPoint;
		// A start or end point at (0, 0) counts as missing. In that case the gradient runs along
		// the top edge of the rectangle: for (10, 20, 100, 50) it goes from (10, 20) to (110, 20).
		if (startPoint.IsEmpty || brush.EndPoint.IsEmpty)
		{
			RectangleF rectangle = brush.Rectangle;
			stream.WriteAttribute(PdfNamedAction.b("", 18), rectangle.X, rectangle.Y);
			stream.WriteAttribute(PdfNamedAction.b("", 18), rectangle.Right, rectangle.Top);
		}
		else
		{
			stream.WriteAttribute(PdfNamedAction.b("", 18), brush.StartPoint.X, brush.StartPoint.Y);
			stream.WriteAttribute(PdfNamedAction.b("", 18), brush.EndPoint.X, brush.EndPoint.Y);
		}
		stream.WriteAttribute(PdfNamedAction.b("烲\ue253읇㊉毻⯅群詻", 18), PdfNamedAction.b("䉀䵂慄뻆\uf7c8ዊ꼌\u02ce㱐恒賔뻖ᰘ\u1c9a娜浞駠꼢\uf2a4⛦毨苪", 18));
		if (brush.Transform != null)
		{
			stream.WriteAttribute(PdfNamedAction.b("", 18), brush.Transform);
		}
		stream.BeginElement(PdfNamedAction.b("", 18));
		if (brush.Stops != null)
		{
			// Each stop takes its color from Style and its offset from Width.
			foreach (PsPenStyle stop in brush.Stops)
			{
				WriteGradientStop(stream, stop.Style, stop.Width);
			}
		}
		else
		{
			// With no stop list, the start and end colors become stops at offsets 0 and 1.
			WriteGradientStop(stream, brush.StartColor, 0f);
			WriteGradientStop(stream, brush.EndColor, 1f);
		}
		// The first call closes the stop collection, and the second closes the brush element.
		stream.EndElement();
		stream.EndElement();
	}

	private static void WriteRadialGradient(ContentStream3 stream, GradientBrush2 brush)
	{
		stream.BeginElement(PdfNamedAction.b("", 4));
		stream.WriteAttribute(PdfNamedAction.b("烢鈤栦럨닪趬", 4), PdfNamedAction.b("", 4));
		stream.WriteAttribute(PdfNamedAction.b("宎镈ᔒ䲔", 4), brush.StartPoint.X, brush.StartPoint.Y);
		stream.WriteAttribute(PdfNamedAction.b("鼂쵈꿊첌猎쫐ﰒ", 4), brush.EndPoint.X, brush.EndPoint.Y);
		stream.WriteAttribute(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
		stream.BeginElement(PdfNamedAction.b("", 4));
		// These colors are System.Drawing colors, so they are converted to Color2 first.
		WriteGradientStop(stream, Color2.FromColor(brush.StartColor), 0f);
		WriteGradientStop(stream, Color2.FromColor(brush.EndColor), 1f);
		stream.EndElement();
		stream.EndElement();
	}

	private static void WriteGradientStop(ContentStream3 stream, Color2 color, float offset)
	{
		stream.BeginElement(PdfNamedAction.b("烲\ue253읇㊉毹⮅群詻", 13));
		stream.WriteAttribute(PdfNamedAction.b("䉀䵂慄", 13), color);
		stream.WriteAttribute(PdfNamedAction.b("贂镊蒌䶎㲐", 13), offset);
		stream.EndElement();
	}

	private static void WriteHatchBrush(ContentStream3 stream, PageContext context, HatchBrush2 brush)
	{
		byte[] array = HatchImageRenderer.Render(brush);
		// There is no clip or transform, and the empty viewport makes WriteImageData use the
		// image's own size. The hatch is tiled.
		WriteImageData(stream, context, array, null, RectangleF.Empty, WrapMode.Tile, null);
	}

	private static void WriteTextureBrush(ContentStream3 stream, PageContext context, BrushSource brush)
	{
		using (RasterImage image = new RasterImage(brush))
		{
			// The encoded bytes are read back so the viewport matches the encoded image's width
			// and height. The raster image is disposed after encoding.
			byte[] array = context.ImageEncoder.Encode(image);
			ImageMetrics metrics = ImageFormatDetector.LoadImageFromBytes(array);
			RectangleF rect = new RectangleF(0f, 0f, (float)metrics.Width, (float)metrics.Height);
			WriteImageData(stream, context, array, null, rect, brush.WrapMode, brush.Transform.ToTransformMatrix());
		}
	}
}
