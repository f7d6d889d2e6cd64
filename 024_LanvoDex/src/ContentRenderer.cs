/*
 * Writes one page of content as markup through a PsTextWriter, using PdfResources2 for text
 * mapping, glyph indices, font URIs, images and link targets. WriteHeader must come first: it
 * opens either a whole document (standalone) or an outer element, writes the page size and
 * attributes, and then opens an inner element carrying a 4/3 scale transform. CloseGroup later
 * closes that inner element and then the document or the outer element. WriteImageElement,
 * WriteTextElement and WriteLocation each open and close their own element, while WriteElement
 * leaves its element open for Finish to close. isGrouped picks which of two path serializers is
 * used, and isStandalone picks the internal-link format and whether the metadata comment is
 * emitted.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class ContentRenderer
{
	/// <summary>
	/// Floor for the page width and height in pixels; ToClampedPixels raises any smaller value to
	/// this.
	/// </summary>
	private const double MinimumPixelSize = 48d;

	private readonly PdfResources2 resources;

	private readonly PsTextWriter writer;

	/// <summary>
	/// Fixed by the constructor; it decides whether WriteHeader and CloseGroup open and close a
	/// full document or just an outer element.
	/// </summary>
	private readonly bool isStandalone;

	/// <summary>
	/// Read on every path write: true serializes paths with ActionWriter.ToMarkup, false with
	/// ActionFormatter.Format.
	/// </summary>
	internal bool isGrouped;

	private int pageNumber;

	/// <summary>
	/// Result of the last WritePattern call; ReleaseClip finishes the stream only when this is
	/// true.
	/// </summary>
	private bool hasActionTree;

	internal ContentRenderer(PdfResources2 pdfResources, PsTextWriter textWriter, bool standalone)
	{
		resources = pdfResources;
		writer = textWriter;
		isStandalone = standalone;
	}

	/// <summary>
	/// Leaves two levels open (document or outer element, then the inner element), so it must be
	/// paired with exactly one CloseGroup.
	/// </summary>
	internal void WriteHeader(int pageIndex, float width, float height)
	{
		int num = 14;
		pageNumber = pageIndex;
		if (isStandalone)
		{
			writer.StartDocument(PdfNamedAction.DecodeString("߿ણ࠶", num));
			writer.WriteAttribute(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num));
			writer.WriteAttribute(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num));
		}
		else
		{
			writer.StartElement(PdfNamedAction.DecodeString("", num));
		}
		writer.WriteAttribute(PdfNamedAction.DecodeString("੃ശ೟ণ࣍஡෩ළ㫛㧝㳟⇡⧣㋥⫧⇙≫♭㿯㏱㟳㗵⇷㳹㥻㏽㟿㣁㗃㳅㧇㏉㟋㣍㗏㳑㧓㏕㟗㣙㗛㳝㧟㏡㟣㣥㗧㳩㧫㏭㟯㣱Ａ㲻㦽㐿㮁㱃", num), PdfNamedAction.DecodeString("ੵശ೗ଙआࣃ㿥㩧㏩㑫㭭㉯㭱㋳㱵㳷㧹㱻", num));
		// Both dimensions pass through ToClampedPixels, so a zero or tiny page still gets a
		// 48-pixel width or height.
		writer.WriteValue(PdfNamedAction.DecodeString("੃ശ೟ଙآࣃ㿥ࣇ㿥", num), ToClampedPixels(width));
		writer.WriteValue(PdfNamedAction.DecodeString("ੵശ೗ଙآࣃ㿥ࣇ㿥", num), ToClampedPixels(height));
		writer.WriteAttribute(PdfNamedAction.DecodeString("੃ശ೟ଙ࣍ఽϣמ", num), string.Format(PdfNamedAction.DecodeString("ࣕఽ੝ш಍ਟعਟот੝रਟ८఼࣍Ќ़ެ࣍੟ଙϥמᜁԑँͅࣇӫד", num), pageIndex));
		// The metadata comment is written only in standalone mode and only when it has a value.
		if (StringHelper.HasValue(resources.Metadata().Comment()) && isStandalone)
		{
			writer.Writer().WriteComment(string.Format(PdfNamedAction.DecodeString("఼࣑", num), resources.Metadata().Comment()));
		}
		writer.StartElement(PdfNamedAction.DecodeString("", num));
		TransformMatrix3 matrix = new TransformMatrix3();
		// Prepended, so the 4/3 scale applies before anything already in the matrix; for example,
		// a 72-unit length becomes 96.
		matrix.Scale(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
		writer.WriteValue(PdfNamedAction.DecodeString("ࣇఽ", num), matrix);
	}

	/// <summary>
	/// Converts with GraphicsFormatter.ToPixels and returns at least 48; because the test is
	/// negated, a NaN result also yields 48.
	/// </summary>
	private static double ToClampedPixels(float points)
	{
		double num = GraphicsFormatter.ToPixels(points);
		if (!(num > MinimumPixelSize))
		{
			return MinimumPixelSize;
		}
		return num;
	}

	internal void CloseGroup()
	{
		// Closes the inner element from WriteHeader first, then the document or the outer element,
		// mirroring the order in which they were opened.
		writer.EndElement();
		if (isStandalone)
		{
			writer.EndDocument();
			return;
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes the link and transform attributes, then the path data. It returns without closing the
	/// element, so the caller must call Finish afterwards.
	/// </summary>
	internal void WriteElement(ShapeGroup2 shape)
	{
		int num = 2;
		writer.StartElement(PdfNamedAction.DecodeString("ੳഃੵ", num));
		if (shape.Hyperlink() != null)
		{
			TrackLink(shape.Hyperlink());
			writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), FormatLink(shape.Hyperlink()));
		}
		if (TransformMatrix3.AreDifferent(shape.Transform(), null))
		{
			// A nonzero M12 with a first child that is a PdfPath2 owned by an ActionBase2 shifts
			// only OffsetX by GetOffset(M12).X. The other five components are kept, and
			// SetTransform stores the result, so the write below emits the adjusted matrix.
			if (shape.Transform().M12() != 0f)
			{
				ElementContainer graphicsClip = shape;
				if (graphicsClip.Count() > 0 && graphicsClip.ItemAt(0) is PdfPath2)
				{
					PdfPath2 firstPath = graphicsClip.ItemAt(0) as PdfPath2;
					if (firstPath.Owner() is ActionBase2)
					{
						TransformMatrix3 clipMatrix = shape.Transform();
						PointF offset = clipMatrix.GetOffset(clipMatrix.M12());
						shape.SetTransform(new TransformMatrix3(clipMatrix.M11(), clipMatrix.M12(), clipMatrix.M21(), clipMatrix.M22(), clipMatrix.OffsetX() + offset.X, clipMatrix.OffsetY()));
					}
				}
			}
			writer.WriteValue(PdfNamedAction.DecodeString("ੳഃੵ", num), shape.Transform());
		}
		// Path data is written only when IsEmpty reports true for the shape; otherwise the element
		// keeps only its link and transform.
		if (!PsObjectChecks.IsEmpty((ITransformable)shape))
		{
			return;
		}
		if (shape.Path() != null && shape.Path().Figures().Count > 0)
		{
			ArrayList figures = shape.Path().Figures();
			PathFigure2 firstFigure = (PathFigure2)figures[0];
			PointF startPoint = firstFigure.StartPoint();
			// A first start point beyond ten million in either axis, such as X = -2e7, skips the
			// path data entirely.
			if (Math.Abs(startPoint.X) > 10000000.0 || Math.Abs(startPoint.Y) > 10000000.0)
			{
				return;
			}
		}
		if (isGrouped)
		{
			ActionWriter pathWriter = new ActionWriter();
			writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), pathWriter.ToMarkup(shape.Path(), true));
			return;
		}
		ActionFormatter pathFormatter = new ActionFormatter();
		writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), pathFormatter.Format(shape.Path()));
	}

	/// <summary>
	/// Closes the element that WriteElement leaves open.
	/// </summary>
	internal void Finish()
	{
		writer.EndElement();
	}

	internal void WritePattern(PdfPath2 path)
	{
		// The return value is kept so that ReleaseClip knows whether there is a stream to finish.
		hasActionTree = ActionTreeWriter.WriteActionTree(writer, resources, path, isGrouped);
	}

	internal void ReleaseClip()
	{
		if (hasActionTree)
		{
			ActionTreeWriter.FinishStream(writer);
		}
	}

	/// <summary>
	/// Outlines the image with a rectangle built from its location and size. If a colour transform
	/// is present, a recoloured brush element is written first. Then the regular brush goes in a
	/// child element, and both that child and the outer element are closed.
	/// </summary>
	internal void WriteImageElement(ImageElement image)
	{
		int num = 19;
		writer.StartElement(PdfNamedAction.DecodeString("ੳഃੵ", num));
		if (image.Hyperlink() != null)
		{
			TrackLink(image.Hyperlink());
			writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), FormatLink(image.Hyperlink()));
		}
		PdfPath2 boundsPath = PdfPath2.FromRectangle(new RectangleF(image.Location(), image.Size()));
		if (isGrouped)
		{
			ActionWriter pathWriter = new ActionWriter();
			writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), pathWriter.ToMarkup(boundsPath, false));
		}
		else
		{
			ActionFormatter pathFormatter = new ActionFormatter();
			writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), pathFormatter.Format(boundsPath));
		}
		if (image.ColorTransform() != null)
		{
			WriteTransformedImage(image);
		}
		writer.StartElement(PdfNamedAction.DecodeString("ੳഃੵ", num));
		// The brush uses WrapMode.Clamp with the image's own viewbox and viewport.
		ObjectWriter.WriteImageBrush(writer, resources, image.ImageData(), image.Viewbox(), image.Viewport(), WrapMode.Clamp, null);
		writer.EndElement();
		writer.EndElement();
	}

	internal void WriteTextElement(TextElement2 textElement)
	{
		int num = 16;
		// The text is escaped and then mapped for the page font, and the glyph indices are taken
		// from the mapped text; if mapping leaves no value, the method returns before opening any
		// element.
		string text = writer.EscapeText(textElement.Text());
		text = resources.MapText(textElement.Page().Font(), text);
		string indices = resources.GetGlyphIndices(textElement.Page().Font(), text);
		if (!StringHelper.HasValue(text))
		{
			return;
		}
		if (text.StartsWith(PdfNamedAction.DecodeString("੃ശ೟ଙ࣍ఽϣמ", num)))
		{
			text = PdfNamedAction.DecodeString("੃ശ೟ଙ࣍ఽϣמ", num) + text;
		}
		writer.StartElement(PdfNamedAction.DecodeString("ੳഃੵ", num));
		writer.WriteValue(PdfNamedAction.DecodeString("੃ശ೟ଙ࣍ࡷҭ݇ւ۹ވ", num), textElement.Location().X);
		writer.WriteValue(PdfNamedAction.DecodeString("੃ശ೟ଙӍॹм", num), textElement.Location().Y);
		writer.WriteAttributeWithEscape(PdfNamedAction.DecodeString("੃ശ೟ଙ࣍. ؉മ", num), text, false);
		if (textElement.Link() != null)
		{
			PdfTextFormatter textFormatter = new PdfTextFormatter(textElement.Link());
			writer.WriteAttribute(PdfNamedAction.DecodeString("", num), textFormatter.BuildReport(textElement.Page().Size(), textElement.Text()));
		}
		if (textElement.Caption() != "")
		{
			writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), textElement.Caption());
		}
		if (StringHelper.HasValue(indices))
		{
			writer.WriteAttribute(PdfNamedAction.DecodeString("ੳഃੵ", num), indices);
		}
		// The fill colour wins, then the stroke colour, and DefaultColor is used only when both
		// are empty.
		ColorValue2 color;
		if (!textElement.FillColor().IsEmpty())
		{
			color = textElement.FillColor();
		}
		else if (!textElement.StrokeColor().IsEmpty())
		{
			color = textElement.StrokeColor();
		}
		else
		{
			color = ColorValue2.DefaultColor;
		}
		writer.WriteValue(PdfNamedAction.DecodeString("ੳഃੵ", num), color);
		writer.WriteValue(PdfNamedAction.DecodeString("ੳഃੵ", num), textElement.Page().Size());
		string fontUri = resources.GetFontUri(textElement.Page().Font());
		writer.WriteAttributeWithEscape(PdfNamedAction.DecodeString("ੳഃੵ", num), fontUri, false);
		// An empty style, meaning no bold or italic emulation, adds no attribute.
		string style = GetSimulationStyle(textElement.Page());
		if (StringHelper.HasValue(style))
		{
			writer.WriteAttributeWithEscape(PdfNamedAction.DecodeString("", num), style, false);
		}
		if (TransformMatrix3.AreDifferent(textElement.Transform(), null))
		{
			writer.WriteValue(PdfNamedAction.DecodeString("ੳഃੵ", num), textElement.Transform());
		}
		// The container path follows the same isGrouped choice of serializer as WriteElement.
		if (textElement.Container() != null)
		{
			if (isGrouped)
			{
				ActionWriter pathWriter = new ActionWriter();
				writer.WriteAttributeWithEscape(PdfNamedAction.DecodeString("ੁല࣍ಕ", num), pathWriter.ToMarkup(textElement.Container(), true), false);
			}
			else
			{
				ActionFormatter pathFormatter = new ActionFormatter();
				writer.WriteAttributeWithEscape(PdfNamedAction.DecodeString("ੳഃੵ", num), pathFormatter.Format(textElement.Container()), false);
			}
		}
		if (textElement.Style() != null)
		{
			TrackLink(textElement.Style());
			writer.WriteAttributeWithEscape(PdfNamedAction.DecodeString("ੳഃੵ", num), FormatLink(textElement.Style()), false);
		}
		writer.EndElement();
	}

	/// <summary>
	/// Emits a self-contained marker element named by name, with both coordinates formatted by
	/// FormatFloatPattern8 and drawn in MarkerColor.
	/// </summary>
	internal void WriteLocation(string name, PointF point)
	{
		int num = 7;
		writer.StartElement(PdfNamedAction.DecodeString("࣍ଙ", num));
		writer.WriteAttribute(PdfNamedAction.DecodeString("࣏", num), name);
		string position = string.Format(PdfNamedAction.DecodeString("ࣉऌ଑", num), NumberFormatter.FormatFloatPattern8(point.X), NumberFormatter.FormatFloatPattern8(point.Y));
		writer.WriteAttribute(PdfNamedAction.DecodeString("ࣇӫד", num), position);
		writer.WriteValue(PdfNamedAction.DecodeString("ҫح܅", num), ColorValue2.MarkerColor);
		writer.EndElement();
	}

	/// <summary>
	/// Both emulations give the combined value, then bold alone, then italic alone; the empty
	/// string means neither.
	/// </summary>
	private static string GetSimulationStyle(FontMetrics font)
	{
		int num = 10;
		if (font.NeedsBoldEmulation() && font.NeedsItalicEmulation())
		{
			return PdfNamedAction.DecodeString("ҫح࣍", num);
		}
		if (font.NeedsBoldEmulation())
		{
			return PdfNamedAction.DecodeString("ҫح", num);
		}
		if (font.NeedsItalicEmulation())
		{
			return PdfNamedAction.DecodeString("ҫؕ", num);
		}
		return "";
	}

	/// <summary>
	/// External links return their destination unchanged. Internal ones are resolved through
	/// resources and placed into one of two formats chosen by isStandalone.
	/// </summary>
	private string FormatLink(HyperlinkAnnotation link)
	{
		int num = 8;
		if (!link.IsInternal())
		{
			return link.Destination();
		}
		string format;
		if (isStandalone)
		{
			format = PdfNamedAction.DecodeString("", num);
		}
		else
		{
			format = PdfNamedAction.DecodeString("еਞীѴѮ", num);
		}
		return string.Format(format, resources.ResolveLinkTarget(link.Destination()));
	}

	/// <summary>
	/// Decodes the image data into a Bitmap2, applies the colour transform and re-encodes it as PNG
	/// in memory. The bitmap and the stream are disposed by their using blocks only after the brush
	/// has been written from the bytes.
	/// </summary>
	private void WriteTransformedImage(ImageElement image)
	{
		int num = 13;
		writer.StartElement(PdfNamedAction.DecodeString("ค༪ൎශ࢘ۢ", num));
		using (Bitmap2 bitmap = new Bitmap2(image.ImageData()))
		{
			bitmap.ApplyColorTransform(image.ColorTransform());
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bitmap.SaveToStream(memoryStream, FileFormat.Png);
				ObjectWriter.WriteImageBrush(writer, resources, memoryStream.ToArray(), image.Viewbox(), image.Viewport(), WrapMode.Clamp, null);
			}
		}
		writer.EndElement();
	}

	private void TrackLink(HyperlinkAnnotation link)
	{
	}
}
