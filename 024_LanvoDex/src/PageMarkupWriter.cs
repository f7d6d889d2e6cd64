/*
 * Turns a ClipRegion2 page tree into one markup string. Each static entry point creates a new
 * writer, sets it up and calls BuildPageMarkup. BuildPageMarkup can first flip coordinates with
 * CoordinateFlipper, then writes a size header and walks the visuals through WriteVisual, which
 * sends each child to the text, image, curve, polyline or shape-group writer. Clip paths,
 * gradients and image patterns collect in the instance's definitions string while the body is
 * built, and are emitted ahead of the body. Images are either inlined as base64 or passed to an
 * ImageStore. FootnoteCount and fontCounter are static and shared, while nestingLevel is kept per
 * thread.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Svg;

/// <summary>
/// One instance serves one page build; it holds the image store, size options, font tables and the
/// definitions buffer that the writer methods add to while recursing.
/// </summary>
internal class PageMarkupWriter
{
	/// <summary>
	/// Needs a store because images and the finished markup both go through it; the markup is saved
	/// as UTF-8 bytes under a fixed name after BuildPageMarkup returns.
	/// </summary>
	public static void SavePage(ref ClipRegion2 region, bool flipCoordinates, ImageStore store)
	{
		if (store == null)
		{
			throw new System.ArgumentException(PdfNamedAction.b("9CEAEFB1", 4));
		}

		PageMarkupWriter writer = new PageMarkupWriter();
		writer.imageStore = store;
		string markup = writer.BuildPageMarkup(ref region, flipCoordinates);
		store.SaveData(System.Text.Encoding.UTF8.GetBytes(markup), PdfNamedAction.b("9CEAEFB1", 4));
	}

	/// <summary>
	/// Sets no image store, so every image and image pattern is inlined as base64 and the markup is
	/// only returned. A width or height of -1 leaves that size to follow the page.
	/// </summary>
	public static string RenderPage(ref ClipRegion2 region, bool flipCoordinates, bool visible, bool bordered, float width, float height)
	{
		PageMarkupWriter writer = new PageMarkupWriter();
		writer.SetVisible(visible);
		writer.SetBordered(bordered);
		writer.SetFixedWidth(width);
		writer.SetFixedHeight(height);

		return writer.BuildPageMarkup(ref region, flipCoordinates);
	}

	/// <summary>
	/// Like SavePage, but the store, the keep-size flag and the flip flag all come from options;
	/// GetImageStore is checked for null before any work starts.
	/// </summary>
	public static void ExportPage(ref ClipRegion2 region, ExportOptions options)
	{
		if (options.GetImageStore() == null)
		{
			throw new System.ArgumentException(PdfNamedAction.b("9CEAEFB1", 6));
		}

		PageMarkupWriter writer = new PageMarkupWriter();
		writer.imageStore = options.GetImageStore();
		writer.keepPageSize = options.GetKeepPageSize();
		string markup = writer.BuildPageMarkup(ref region, options.GetFlipCoordinates());
		options.GetImageStore().SaveData(System.Text.Encoding.UTF8.GetBytes(markup), PdfNamedAction.b("9CEAEFB1", 6));
	}

	/// <summary>
	/// Only clears the counter of the calling thread, because nestingLevel is thread-static.
	/// </summary>
	public static void ResetNesting()
	{
		nestingLevel = 0;
	}

	/// <summary>
	/// Builds the complete page: header, then the definitions block, then the body. Instance state
	/// is reset only in part afterwards: definitions is cleared, but fontIds, fonts and
	/// imageCounter carry over if the same writer is used again.
	/// </summary>
	internal string BuildPageMarkup(ref ClipRegion2 region, bool flipCoordinates)
	{
		CultureInfo oldCulture = null;
		string result;
		try
		{
			// Sets en-US as the thread culture for the whole build, so that numbers written
			// through AppendFormat and Append use a '.' decimal separator; the finally block puts
			// the old culture back even when an exception is thrown.
			oldCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

			// The flipper changes the element tree in place, so after the call the caller's region
			// holds the flipped transforms and origins.
			if (flipCoordinates)
			{
				CoordinateFlipper flipper = new CoordinateFlipper();
				region.Accept(flipper);
			}

			float width = region.GetWidth();
			float height = region.GetHeight();

			// Small pages are enlarged to fixed minimums: a 200 x 250 region becomes 600 x 300.
			// The width is raised to 600, not to 300.
			if (width < 300)
			{
				width = 600;
			}

			if (height < 300)
			{
				height = 300;
			}

			StringBuilder stringBuilder = new StringBuilder();
			// The visible flag only adds two fixed strings in front of the header; it does not
			// affect the rest of the output.
			if (GetVisible())
			{
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 5));
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 5));
			}

			stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 5));
			// The counter goes up before it is written, so the first build on a thread writes 1,
			// the next 2, until ResetNesting sets it back to 0.
			stringBuilder.Append(++nestingLevel).Append(PdfNamedAction.b("9CEAEFB1", 5));

			// With keepPageSize the header uses the clamped page size and ignores fixedWidth and
			// fixedHeight. Otherwise a fixed size other than -1 takes the place of each dimension.
			if (keepPageSize)
			{
				stringBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 5), width, height);
			}
			else
			{
				// -1 is the "not set" marker that the constructor and the field initializers give
				// both fixed sizes.
				stringBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 5), (fixedWidth == -1f) ? width : fixedWidth);
				stringBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 5), (fixedHeight == -1f) ? height : fixedHeight);
			}

			stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 5));
			string text = "";
			int depth = 1;
			int index = 0;
			while (index < region.GetChildCount())
			{
				// Children that are not VisualElement are skipped, and text is replaced by the
				// markup of each visual in turn.
				VisualElement visual = region.GetChild(index) as VisualElement;
				if (visual != null)
				{
					// Only the first child gets a default transform, and only when it has none: a
					// 4/3 scale on both axes, so a point at (30, 60) ends up at (40, 80).
					if (ElementGroup.AreEqual(visual.Parent(), null) && index == 0)
					{
						visual.Parent(new ElementGroup(1.3333334f, 0f, 0f, 1.3333334f, 0f, 0f));
					}
					// Fixed sizes scale the visual's transform by the ratio to the clamped page
					// size: fixedWidth 300 on a 600-wide page passes 0.5 for x. A visual with no
					// transform would have none to scale here.
					if (fixedWidth != -1f)
					{
						visual.Parent().Scale(fixedWidth / width, 1f);
					}
					if (fixedHeight != -1f)
					{
						visual.Parent().Scale(1f, fixedHeight / height);
					}

					text = WriteVisual(region, visual, depth);
				}
				index++;
			}
			// The border string goes after the body markup, so it comes after all visuals in the
			// output.
			if (bordered)
			{
				text += PdfNamedAction.b("9CEAEFB1", 5);
			}
			// Definitions are filled while the body is written, so this block can only be written
			// after the loop. The font table is written only inside this block, so it appears only
			// when definitions is not empty.
			if (!string.IsNullOrEmpty(definitions))
			{
				stringBuilder.Append(Indent(depth) + PdfNamedAction.b("9CEAEFB1", 5));
				if (fonts != null && fonts.Count > 0)
				{
					stringBuilder.Append(Indent(depth + 1) + PdfNamedAction.b("9CEAEFB1", 5));
					stringBuilder.Append(this.WriteFonts(fonts, depth + 1));
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 5) + Indent(depth + 1) + PdfNamedAction.b("9CEAEFB1", 5));
				}
				stringBuilder.Append(definitions);
				stringBuilder.Append(Indent(depth) + PdfNamedAction.b("9CEAEFB1", 5));
			}
			stringBuilder.Append(text);
			stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 5));
			result = stringBuilder.ToString();
		}
		finally
		{
			// Clearing definitions here keeps clip, gradient and pattern markup from one build out
			// of the next build on the same writer.
			definitions = string.Empty;
			if (oldCulture != null)
			{
				Thread.CurrentThread.CurrentCulture = oldCulture;
			}
		}
		return result;
	}

	/// <summary>
	/// Repeats the indent unit depth times; a depth of 0 or less gives an empty string.
	/// </summary>
	private static string Indent(int depth)
	{
		string text = "";
		for (int i = 0; i < depth; i++)
		{
			text += PdfNamedAction.b("9CEAEFB1", 16);
		}

		return text;
	}

	/// <summary>
	/// Copies area out of source into a new bitmap of the area's size. Drawing the source at (-X,
	/// -Y) puts the area's top-left corner at the origin: area (20, 30, 100, 50) gives a 100 x 50
	/// bitmap with the source drawn at (-20, -30). Convert.ToInt32 rounds half to even, so a width
	/// of 10.5 becomes 10.
	/// </summary>
	internal static Bitmap CropBitmap(Bitmap source, RectangleF area)
	{
		Bitmap bitmap = new Bitmap(Convert.ToInt32(area.Width), Convert.ToInt32(area.Height));
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.DrawImage(source, -area.X, -area.Y);
		return bitmap;
	}

	/// <summary>
	/// Writes one image element at its location and size. The pixel data is either cropped and
	/// re-encoded, copied as is when the source is already PNG, or converted to PNG. It is then
	/// inlined as base64 or stored through imageStore.
	/// </summary>
	private string WriteImage(ImageElement imageElement, int depth)
	{
		Image image = Image.FromStream(new MemoryStream(imageElement.GetData()));
		Bitmap bitmap = null;
		string result;
		try
		{
			// Metafiles are drawn into a raster bitmap at their own size, because the later steps
			// crop and save a Bitmap.
			if (ImageFormat.Wmf.Equals(image.RawFormat) || ImageFormat.Emf.Equals(image.RawFormat))
			{
				bitmap = new Bitmap(image, image.Width, image.Height);
			}
			else
			{
				// For raster sources the bitmap is the decoded image itself, so the dispose in the
				// finally block frees that image.
				bitmap = (Bitmap)image;
			}

			StringBuilder stringBuilder = new StringBuilder(string.Format(PdfNamedAction.b("9CEAEFB1", 19), Indent(depth)));
			SizeF size = imageElement.GetSize();
			float width = size.Width;
			size = imageElement.GetSize();
			float height = size.Height;
			stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 19),
				imageElement.GetLocation().X.ToString(numberCulture),
				imageElement.GetLocation().Y.ToString(numberCulture)));

			byte[] data;
			// Non-empty options crop the image: GetCropRect works out the crop area from the full
			// pixel bounds, and the crop is always re-encoded as PNG.
			if (imageElement.GetOptions() != null && !imageElement.GetOptions().IsEmpty())
			{
				ImageOptions options = imageElement.GetOptions();
				GraphicsUnit unit = GraphicsUnit.Pixel;
				RectangleF bounds = image.GetBounds(ref unit);
				imageElement.Refresh();
				bounds = options.GetCropRect(bounds);
				Bitmap cropped = CropBitmap(bitmap, bounds);
				try
				{
					MemoryStream memoryStream = new MemoryStream();
					cropped.Save(memoryStream, ImageFormat.Png);
					data = memoryStream.ToArray();
				}
				finally
				{
					if (cropped != null)
					{
						cropped.Dispose();
					}
				}
			}
			else if (ImageFormat.Png.Equals(image.RawFormat))
			{
				// A PNG source with no crop keeps its original bytes and is not re-encoded.
				data = imageElement.GetData();
			}
			else
			{
				MemoryStream memoryStream = new MemoryStream();
				bitmap.Save(memoryStream, ImageFormat.Png);
				data = memoryStream.ToArray();
			}

			// Without a store the bytes are written inline as base64; with a store, each stored
			// image gets a name containing imageCounter, which goes up before use, so a writer's
			// first image uses 1.
			if (imageStore == null)
			{
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 19));
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 19));
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 19));
				stringBuilder.Append(Convert.ToBase64String(data) + PdfNamedAction.b("9CEAEFB1", 19));
			}
			else
			{
				string path = imageStore.StoreImage(data, SvgImageType.Png, PdfNamedAction.b("9CEAEFB1", 19) + ++imageCounter + PdfNamedAction.b("9CEAEFB1", 19));
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 19)).Append(PdfNamedAction.b("9CEAEFB1", 19)).Append(path).Append(PdfNamedAction.b("9CEAEFB1", 19));
			}
			stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 19), width.ToString(numberCulture), height.ToString(numberCulture)));
			stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 19));
			stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 19));
			result = stringBuilder.ToString();
		}
		finally
		{
			// The bitmap is disposed on both the success and the exception path.
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Writes a visual as a group element carrying its transform and an optional clip reference,
	/// then writes each child at depth + 1. Nested visuals come back here, so the depth grows one
	/// step per level.
	/// </summary>
	private string WriteVisual(ClipRegion2 region, VisualElement visual, int depth)
	{
		// A non-empty clip is written into definitions under the next FootnoteCount value. The
		// clip shape is written without style at a fixed depth of 3, whatever the depth of the
		// visual.
		if (visual.GetClip() != null && visual.GetClip().GetChildCount() > 0)
		{
			FootnoteCount++;
			definitions += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(2), PdfNamedAction.b("9CEAEFB1", 16) + FootnoteCount);
			definitions += this.WriteShapeGroup(region, visual.GetClip(), false, 3);
			definitions += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(2));
		}

		XmlBuilder builder = new XmlBuilder();
		builder.NewLine().Indent(depth).BeginGroup();
		if (ElementGroup.AreNotEqual(visual.Parent(), null))
		{
			builder.Transform(visual.Parent());
		}
		// The start tag refers to the clip by the FootnoteCount value that is current at this
		// point.
		if (visual.GetClip() != null && visual.GetClip().GetChildCount() > 0)
		{
			builder.AppendRaw(string.Format(PdfNamedAction.b("9CEAEFB1", 16), PdfNamedAction.b("9CEAEFB1", 16) + FootnoteCount));
		}
		builder.CloseStartTag();

		// The type tests are separate ifs, not else-ifs, so a child is written once for each type
		// it matches.
		for (int i = 0; i < visual.GetChildCount(); i++)
		{
			if (visual.GetChild(i) is CubicBezierSegment)
			{
				builder.AppendRaw(WriteBezier(i, region, (CubicBezierSegment)visual.GetChild(i), depth + 1));
			}
			if (visual.GetChild(i) is AxisShapeGroup)
			{
				builder.AppendRaw(this.WriteShapeGroup(region, (AxisShapeGroup)visual.GetChild(i), true, depth + 1));
			}
			if (visual.GetChild(i) is PointCollection)
			{
				builder.AppendRaw(WritePolyline(region, (PointCollection)visual.GetChild(i), depth + 1));
			}
			if (visual.GetChild(i) is TextElement)
			{
				builder.AppendRaw(this.WriteText(region, (TextElement)visual.GetChild(i), depth + 1));
			}
			if (visual.GetChild(i) is VisualElement)
			{
				builder.AppendRaw(this.WriteVisual(region, (VisualElement)visual.GetChild(i), depth + 1));
			}
			if (visual.GetChild(i) is ImageElement)
			{
				builder.AppendRaw(this.WriteImage((ImageElement)visual.GetChild(i), depth + 1));
			}
			if (visual.GetChild(i) is TextBoxElement)
			{
				builder.AppendRaw(this.WriteTextBox(region, (TextBoxElement)visual.GetChild(i), true, depth + 1));
			}
		}
		builder.NewLine().Indent(depth).EndElement();
		return builder.GetMarkup();
	}

	/// <summary>
	/// Writes one curve as its own element, using the path data from BezierPathData.
	/// </summary>
	private static string WriteBezier(int figureIndex, ClipRegion2 region, CubicBezierSegment segment, int depth)
	{
		StringBuilder stringBuilder = new StringBuilder(string.Format(PdfNamedAction.b("487FAA0E", 1), Indent(depth)));
		stringBuilder.Append(BezierPathData(figureIndex, region, segment) + PdfNamedAction.b("487FAA0E", 1));
		stringBuilder.Append(PdfNamedAction.b("487FAA0E", 1));
		stringBuilder.Append(PdfNamedAction.b("487FAA0E", 1));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns y unchanged; the region argument is not used. Any vertical flip has already been
	/// done by CoordinateFlipper.
	/// </summary>
	private static float TransformY(ClipRegion2 region, float y)
	{
		return y;
	}

	/// <summary>
	/// figureIndex != 0 is passed as CurveTo's last argument, the same rule PolylinePathData uses
	/// to choose between MoveTo and LineTo for the first point.
	/// </summary>
	private static string BezierPathData(int figureIndex, ClipRegion2 region, CubicBezierSegment segment)
	{
		XmlBuilder builder = new XmlBuilder();
		builder.CurveTo(segment.GetCurve().GetStart(), segment.GetCurve().GetControl1(), segment.GetCurve().GetControl2(), segment.GetCurve().GetEnd(), figureIndex != 0);
		return builder.GetMarkup();
	}

	/// <summary>
	/// Wraps the text box outline, with its point types, in a one-child shape group whose
	/// constructor gets textBox.Stroke, and writes it like any other shape group.
	/// </summary>
	private string WriteTextBox(ClipRegion2 region, TextBoxElement textBox, bool withStyle, int depth)
	{
		PointCollection points = new PointCollection(textBox.Outline, textBox.OutlineTypes);
		AxisShapeGroup group = new AxisShapeGroup(textBox.Stroke);
		group.AddChild(points);

		return WriteShapeGroup(region, group, withStyle, depth);
	}

	/// <summary>
	/// Writes one path element. With withStyle it adds stroke and fill attributes, putting
	/// gradients and image patterns into definitions. A clip adds a reference and a nested clip
	/// definition. The path data comes from the group's children, and the group's transform is
	/// written when it has one. Clip paths call it with withStyle false, so they carry geometry
	/// only.
	/// </summary>
	private string WriteShapeGroup(ClipRegion2 region, AxisShapeGroup shapeGroup, bool withStyle, int depth)
	{
		StringBuilder stringBuilder = new StringBuilder("");
		stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(depth)));
		// Both opacities start at 1 and are only lowered by a solid colour whose alpha is not 1.
		// Gradient and pattern brushes leave them at 1.
		if (withStyle)
		{
			float strokeOpacity = 1f;
			float fillOpacity = 1f;

			// A missing pen or pen brush writes a fixed stroke string in place of the colour,
			// width, cap and dash attributes.
			if (shapeGroup.GetPen() == null || shapeGroup.GetPen().GetBrush() == null)
			{
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
			}
			else if (shapeGroup.GetPen().GetBrush() is ColorSpaceInfo && ColorValue2.AreNotEqual(((ColorSpaceInfo)shapeGroup.GetPen().GetBrush()).GetColor(), null))
			{
				ColorSpaceInfo strokeColor = (ColorSpaceInfo)shapeGroup.GetPen().GetBrush();
				stringBuilder.Append(string.Concat(new string[]
				{
					PdfNamedAction.b("9CEAEFB1", 16),
					StringFormatter.ToHex(strokeColor.GetColor().GetR()),
					StringFormatter.ToHex(strokeColor.GetColor().GetG()),
					StringFormatter.ToHex(strokeColor.GetColor().GetB()),
					PdfNamedAction.b("9CEAEFB1", 16)
				}));
				stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), shapeGroup.GetPen().GetWidth()));
				// Any alpha other than 1 becomes alpha / 255: 128 gives about 0.502 and 255 gives
				// 1.
				if (strokeColor.GetColor().GetA() != 1)
				{
					strokeOpacity = strokeColor.GetColor().GetA() / 255f;
				}

				// Only square and round caps write an attribute; every other LineCap adds nothing.
				LineCap lineCap = shapeGroup.GetPen().GetLineCap();
				switch (lineCap)
				{
				case LineCap.Square:
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					break;
				case LineCap.Round:
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					break;
				}

				// Dash values are written one after another with a separator between them, each
				// formatted by Convert.ToString under the en-US culture set in BuildPageMarkup.
				if (shapeGroup.GetPen().GetDashPattern().Length > 0)
				{
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					for (int index = 0; index < shapeGroup.GetPen().GetDashPattern().Length; index++)
					{
						if (index > 0)
						{
							stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
						}
						stringBuilder.Append(Convert.ToString(shapeGroup.GetPen().GetDashPattern()[index]));
					}
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				}
			}
			else if (shapeGroup.GetPen().GetBrush() is LinearGradientSource)
			{
				LinearGradientSource gradient = shapeGroup.GetPen().GetBrush() as LinearGradientSource;
				// The id comes from the current length of definitions plus one, so it is "1" on an
				// empty buffer. Because each definition appended after this makes the buffer
				// longer, the next id taken is larger.
				string gradientId = (definitions.Length + 1).ToString();
				string gradientMarkup = string.Concat(Indent(1), PdfNamedAction.b("9CEAEFB1", 16));
				if (ElementGroup.AreNotEqual(gradient.GetTransform(), null))
				{
					gradientMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), new object[]
					{
						gradient.GetTransform().GetM11().ToString(numberCulture),
						gradient.GetTransform().GetM12().ToString(numberCulture),
						gradient.GetTransform().GetM21().ToString(numberCulture),
						gradient.GetTransform().GetM22().ToString(numberCulture),
						gradient.GetTransform().GetOffsetX().ToString(numberCulture),
						gradient.GetTransform().GetOffsetY().ToString(numberCulture)
					});
				}
				gradientMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), new object[]
				{
					gradientId,
					gradient.GetRect().Left.ToString(numberCulture),
					gradient.GetRect().Bottom.ToString(numberCulture),
					gradient.GetRect().Height.ToString(numberCulture)
				});
				gradientMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(2), ColorToHex(gradient.GetStartColor()));
				gradientMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(2), ColorToHex(gradient.GetEndColor()));
				gradientMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(1));
				definitions = definitions + gradientMarkup + PdfNamedAction.b("9CEAEFB1", 16);
				stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), gradientId));
			}
			else if (shapeGroup.GetPen().GetBrush() is ImageSource2)
			{
				ImageSource2 imageSource = shapeGroup.GetPen().GetBrush() as ImageSource2;
				ImageSize imageSize = BitmapFactory.GetSize(imageSource.GetData());
				// The pattern tile is the image's own pixel size at origin (0, 0), found by
				// BitmapFactory.GetSize from the raw bytes.
				RectangleF imageRect = new RectangleF(0f, 0f, imageSize.GetWidth(), imageSize.GetHeight());
				string patternId = (definitions.Length + 1).ToString();
				StringBuilder patternBuilder = new StringBuilder();
				patternBuilder.Append(Indent(1)).Append(PdfNamedAction.b("9CEAEFB1", 16));
				if (ElementGroup.AreNotEqual(imageSource.GetTransform(), null))
				{
					patternBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), new object[]
					{
						imageSource.GetTransform().GetM11().ToString(numberCulture),
						imageSource.GetTransform().GetM12().ToString(numberCulture),
						imageSource.GetTransform().GetM21().ToString(numberCulture),
						imageSource.GetTransform().GetM22().ToString(numberCulture),
						imageSource.GetTransform().GetOffsetX().ToString(numberCulture),
						imageSource.GetTransform().GetOffsetY().ToString(numberCulture)
					});
				}
				patternBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), patternId, imageRect.Width.ToString(numberCulture), imageRect.Height.ToString(numberCulture));
				patternBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), Indent(2));
				patternBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				patternBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), imageRect.Width.ToString(numberCulture), imageRect.Height.ToString(numberCulture)));
				// Same choice as in WriteImage: inline base64 without a store, otherwise a stored
				// file whose name uses the next imageCounter value. Here the bytes are never
				// converted to PNG first.
				if (imageStore == null)
				{
					patternBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					patternBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					patternBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					patternBuilder.Append(Convert.ToBase64String(imageSource.GetData()) + PdfNamedAction.b("9CEAEFB1", 16));
				}
				else
				{
					string path = imageStore.StoreImage(imageSource.GetData(), SvgImageType.Png, PdfNamedAction.b("9CEAEFB1", 16) + ++imageCounter + PdfNamedAction.b("9CEAEFB1", 16));
					patternBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16)).Append(PdfNamedAction.b("9CEAEFB1", 16)).Append(path).Append(PdfNamedAction.b("9CEAEFB1", 16));
				}
				patternBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				patternBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), Indent(1)).Append(PdfNamedAction.b("9CEAEFB1", 16));
				definitions += patternBuilder.ToString();
				stringBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), patternId);
			}

			// Fill works like stroke: no brush writes a fixed string, a solid colour writes hex
			// RGB with optional opacity and fill rule, and gradients and image patterns add
			// definitions and refer to them by id.
			if (shapeGroup.GetBrush() == null)
			{
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
			}
			else if (shapeGroup.GetBrush() is ColorSpaceInfo)
			{
				stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16),
					StringFormatter.ToHex(((ColorSpaceInfo)shapeGroup.GetBrush()).GetColor().GetR()),
					StringFormatter.ToHex(((ColorSpaceInfo)shapeGroup.GetBrush()).GetColor().GetG()),
					StringFormatter.ToHex(((ColorSpaceInfo)shapeGroup.GetBrush()).GetColor().GetB())));
				if (((ColorSpaceInfo)shapeGroup.GetBrush()).GetColor().GetA() != 1)
				{
					fillOpacity = ((ColorSpaceInfo)shapeGroup.GetBrush()).GetColor().GetA() / 255f;
				}
				// Only Alternate and Winding write a fill-rule attribute.
				FillMode fillMode = shapeGroup.GetFillMode();
				if (fillMode == FillMode.Alternate)
				{
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				}
				else if (fillMode == FillMode.Winding)
				{
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				}
			}
			else if (shapeGroup.GetBrush() is LinearGradientSource)
			{
				LinearGradientSource fillGradient = shapeGroup.GetBrush() as LinearGradientSource;
				string fillId = (definitions.Length + 1).ToString();
				string fillMarkup = string.Concat(Indent(1), PdfNamedAction.b("9CEAEFB1", 16));
				if (ElementGroup.AreNotEqual(fillGradient.GetTransform(), null))
				{
					fillMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), new object[]
					{
						fillGradient.GetTransform().GetM11().ToString(numberCulture),
						fillGradient.GetTransform().GetM12().ToString(numberCulture),
						fillGradient.GetTransform().GetM21().ToString(numberCulture),
						fillGradient.GetTransform().GetM22().ToString(numberCulture),
						fillGradient.GetTransform().GetOffsetX().ToString(numberCulture),
						fillGradient.GetTransform().GetOffsetY().ToString(numberCulture)
					});
				}
				// An angle of exactly 0 is written back to the gradient as 360, so the brush
				// object itself changes, and 0 then goes down the same path as 360.
				if (fillGradient.GetAngle() == 0d)
				{
					fillGradient.SetAngle(360d);
				}

				// The angle is shifted by 180 degrees and converted with π/180. For example, 225
				// becomes 45, giving x1 = y1 ≈ 0.7071 and x2 = y2 = 0; 300 becomes 120, giving x1
				// = y1 = 0, x2 = cos 60° = 0.5 and y2 = sin 60° ≈ 0.866.
				double angle = fillGradient.GetAngle() - 180d;
				double radians = 0.017453292519943295;
				double x1 = 0d;
				double y1 = 0d;
				double x2 = 0d;
				double y2 = 0d;
				if (angle >= 0d && angle <= 90d)
				{
					x2 = y2 = 0d;
					x1 = Math.Cos(angle * radians);
					y1 = Math.Sin(angle * radians);
				}
				else if (angle > 90d && angle <= 180d)
				{
					x1 = y1 = 0d;
					x2 = Math.Cos((180d - angle) * radians);
					y2 = Math.Sin((180d - angle) * radians);
				}
				else if (angle > 180d && angle <= 270d)
				{
					x1 = y1 = 0d;
					x2 = Math.Cos((angle - 180d) * radians);
					y2 = Math.Sin((angle - 180d) * radians);
				}
				else
				{
					x2 = y2 = 0d;
					x1 = Math.Cos(angle * radians);
					x2 = Math.Abs(Math.Sin(angle * radians));
				}
				// The values are cast to decimal before formatting, so very small results such as
				// cos 90° print as plain digits rather than in the E-17 form that double.ToString
				// uses.
				fillMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), new object[]
				{
					fillId,
					((decimal)x1).ToString(numberCulture),
					((decimal)y1).ToString(numberCulture),
					((decimal)x2).ToString(numberCulture),
					((decimal)y2).ToString(numberCulture)
				});

				// Explicit stops are written with their colour and position. Without stops, only
				// the start and end colours are written, as R, G and B numbers joined by a
				// separator.
				if (fillGradient.GetStops() != null)
				{
					for (int stop = 0; stop < fillGradient.GetStops().Length; stop++)
					{
						fillMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(2), ColorToHex(fillGradient.GetStops()[stop].GetColor()), fillGradient.GetStops()[stop].GetPosition());
					}
				}
				else
				{
					fillMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), string.Concat(new object[]
					{
						fillGradient.GetStartColor().GetR(),
						PdfNamedAction.b("9CEAEFB1", 16),
						fillGradient.GetStartColor().GetG(),
						PdfNamedAction.b("9CEAEFB1", 16),
						fillGradient.GetStartColor().GetB()
					}));
					fillMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), string.Concat(new object[]
					{
						fillGradient.GetEndColor().GetR(),
						PdfNamedAction.b("9CEAEFB1", 16),
						fillGradient.GetEndColor().GetG(),
						PdfNamedAction.b("9CEAEFB1", 16),
						fillGradient.GetEndColor().GetB()
					}));
				}
				fillMarkup += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(1));
				definitions = definitions + fillMarkup + PdfNamedAction.b("9CEAEFB1", 16);
				stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), fillId));
			}
			else if (shapeGroup.GetBrush() is ImageSource2)
			{
				ImageSource2 fillImage = shapeGroup.GetBrush() as ImageSource2;
				ImageSize fillSize = BitmapFactory.GetSize(fillImage.GetData());
				RectangleF fillRect = new RectangleF(0f, 0f, fillSize.GetWidth(), fillSize.GetHeight());
				string fillPatternId = (definitions.Length + 1).ToString();
				StringBuilder fillBuilder = new StringBuilder();
				fillBuilder.Append(Indent(1)).Append(PdfNamedAction.b("9CEAEFB1", 16));
				if (ElementGroup.AreNotEqual(fillImage.GetTransform(), null))
				{
					fillBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), new object[]
					{
						fillImage.GetTransform().GetM11().ToString(numberCulture),
						fillImage.GetTransform().GetM12().ToString(numberCulture),
						fillImage.GetTransform().GetM21().ToString(numberCulture),
						fillImage.GetTransform().GetM22().ToString(numberCulture),
						fillImage.GetTransform().GetOffsetX().ToString(numberCulture),
						fillImage.GetTransform().GetOffsetY().ToString(numberCulture)
					});
				}
				fillBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), fillPatternId, fillRect.Width.ToString(numberCulture), fillRect.Height.ToString(numberCulture));
				fillBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), Indent(2));
				fillBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				fillBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), fillRect.Width.ToString(numberCulture), fillRect.Height.ToString(numberCulture)));
				if (imageStore == null)
				{
					fillBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					fillBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					fillBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
					fillBuilder.Append(Convert.ToBase64String(fillImage.GetData()) + PdfNamedAction.b("9CEAEFB1", 16));
				}
				else
				{
					string path = imageStore.StoreImage(fillImage.GetData(), SvgImageType.Png, PdfNamedAction.b("9CEAEFB1", 16) + ++imageCounter + PdfNamedAction.b("9CEAEFB1", 16));
					fillBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16)).Append(PdfNamedAction.b("9CEAEFB1", 16)).Append(path).Append(PdfNamedAction.b("9CEAEFB1", 16));
				}
				fillBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				fillBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), Indent(1)).Append(PdfNamedAction.b("9CEAEFB1", 16));
				definitions += fillBuilder.ToString();
				stringBuilder.AppendFormat(PdfNamedAction.b("9CEAEFB1", 16), fillPatternId);
			}

			// Equal opacities below 1 share a single attribute; otherwise each opacity other than
			// 1 gets its own attribute. Two opacities of 1 write nothing.
			if (strokeOpacity == fillOpacity && fillOpacity != 1f)
			{
				stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), fillOpacity));
			}
			else
			{
				if (strokeOpacity != 1f)
				{
					stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), strokeOpacity.ToString(numberCulture)));
				}
				if (fillOpacity != 1f)
				{
					stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), fillOpacity.ToString(numberCulture)));
				}
			}
		}

		// The group's own clip gets a new FootnoteCount id. The reference to it goes into this
		// element, and the clip geometry goes into definitions, written without style two levels
		// deeper.
		if (shapeGroup.GetClip() != null)
		{
			FootnoteCount++;
			stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), FootnoteCount));
			definitions += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(depth + 1), FootnoteCount);
			definitions += this.WriteShapeGroup(region, shapeGroup.GetClip(), false, depth + 2);
			definitions += string.Format(PdfNamedAction.b("9CEAEFB1", 16), Indent(depth + 1));
		}

		stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
		// Path data is built by concatenation. Inside a figure, the segment index decides whether
		// a segment starts with a move, so each figure's first segment moves. A loose child uses
		// its index in the group, so only child 0 moves.
		for (int child = 0; child < shapeGroup.GetChildCount(); child++)
		{
			if (shapeGroup.GetChild(child) is PathFigure2)
			{
				PathFigure2 figure = (PathFigure2)shapeGroup.GetChild(child);
				PathFigure2 previous = null;
				if (child > 0)
				{
					previous = (PathFigure2)shapeGroup.GetChild(child - 1);
				}
				if (previous != null)
				{
					previous.IsClosed();
				}
				// Curves and point runs are the only segment types written; any other child of the
				// figure adds nothing.
				for (int segment = 0; segment < figure.GetChildCount(); segment++)
				{
					if (figure.GetChild(segment) is CubicBezierSegment)
					{
						stringBuilder.Append(BezierPathData(segment, region, (CubicBezierSegment)figure.GetChild(segment)));
					}
					if (figure.GetChild(segment) is PointCollection)
					{
						stringBuilder.Append(PolylinePathData(segment, region, (PointCollection)figure.GetChild(segment)));
					}
				}
				// A closed figure ends with a close token after its last segment.
				if (figure.IsClosed())
				{
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
				}
			}
			else
			{
				// Children that are not figures must be curves or point collections to write
				// anything.
				if (shapeGroup.GetChild(child) is CubicBezierSegment)
				{
					stringBuilder.Append(BezierPathData(child, region, (CubicBezierSegment)shapeGroup.GetChild(child)));
				}
				if (shapeGroup.GetChild(child) is PointCollection)
				{
					stringBuilder.Append(PolylinePathData(child, region, (PointCollection)shapeGroup.GetChild(child)));
				}
			}
		}
		stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));

		// The transform is written from its six matrix values, each formatted with the en-US
		// number culture.
		if (ElementGroup.AreNotEqual(shapeGroup.Parent(), null))
		{
			stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 16), new object[]
			{
				shapeGroup.Parent().GetM11().ToString(numberCulture),
				shapeGroup.Parent().GetM12().ToString(numberCulture),
				shapeGroup.Parent().GetM21().ToString(numberCulture),
				shapeGroup.Parent().GetM22().ToString(numberCulture),
				shapeGroup.Parent().GetOffsetX().ToString(numberCulture),
				shapeGroup.Parent().GetOffsetY().ToString(numberCulture)
			}));
		}
		stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 16));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes each point as an x,y pair under the en-US number culture; an empty collection gives
	/// an empty string.
	/// </summary>
	private static string PointsData(ClipRegion2 region, PointCollection points)
	{
		StringBuilder stringBuilder = new StringBuilder("");
		for (int i = 0; i < points.GetPoints().Count; i++)
		{
			PointF pointF = (PointF)points.GetPoints()[i];
			stringBuilder.Append(string.Format(PdfNamedAction.b("9CEAEFB1", 1), pointF.X.ToString(numberCulture), TransformY(region, pointF.Y).ToString(numberCulture)));
		}

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes a standalone polyline element whose points come from PointsData, followed by fixed
	/// attribute strings.
	/// </summary>
	private static string WritePolyline(ClipRegion2 region, PointCollection points, int depth)
	{
		string text = string.Format(PdfNamedAction.b("9CEAEFB1", 12), Indent(depth), PointsData(region, points));
		text += PdfNamedAction.b("9CEAEFB1", 12);
		text += PdfNamedAction.b("9CEAEFB1", 12);
		text += PdfNamedAction.b("9CEAEFB1", 12);
		return text;
	}

	/// <summary>
	/// Writes a prefix and then the two-digit hex forms of R, G and B; alpha is left out.
	/// </summary>
	private static string ColorToHex(ColorValue2 color)
	{
		string text = PdfNamedAction.b("9CEAEFB1", 17);
		string prefix = text;
		text = string.Concat(new string[]
		{
			prefix,
			StringFormatter.ToHex(color.GetR()),
			StringFormatter.ToHex(color.GetG()),
			StringFormatter.ToHex(color.GetB())
		});
		return text;
	}

	/// <summary>
	/// Writes one text run with font family, size, transform, position and optional spacing. It
	/// returns an empty string for hidden text and for text that contains a set marker string.
	/// </summary>
	private string WriteText(ClipRegion2 region, TextElement textElement, int depth)
	{
		if (textElement.IsHidden())
		{
			return string.Empty;
		}
		if (textElement.GetText().Contains(PdfNamedAction.b("4A5CE91A", 1)))
		{
			return string.Empty;
		}

		XmlBuilder builder = new XmlBuilder();
		builder.NewLine().Indent(depth).BeginText();
		FontElement fontElement = builder.GetFont();
		fontElement.AddStyle(textElement.GetStyle());
		// GDI+ can substitute another family for a name it does not find, so font.Name may differ
		// from the requested name. Both names are checked against the installed list.
		Font font = new Font(textElement.GetFont().GetName(), textElement.GetFont().GetSize());
		if (installedFonts.Contains(textElement.GetFont().GetName())
			|| (installedFonts.Contains(font.Name) && font.Name != PdfNamedAction.b("4A5CE91A", 1)))
		{
			fontElement.SetFamily(textElement.GetFont().GetName());
		}
		else
		{
			// A font that is not installed is registered once under a generated id: the prefix
			// plus the static fontCounter, which goes up for every new name in any writer. Its
			// handle goes into fonts for WriteFonts.
			if (!fontIds.ContainsKey(textElement.GetFont().GetName()))
			{
				fontIds.Add(textElement.GetFont().GetName(), string.Format(PdfNamedAction.b("4A5CE91A", 1), fontIdPrefix, fontCounter++));
				fonts.Add(fontIds[textElement.GetFont().GetName()], textElement.GetFont());
			}
			fontElement.SetFamily(fontIds[textElement.GetFont().GetName()]);
		}
		// Embedded and standard fonts can each add their own attribute, so a font with both flags
		// gets both.
		if (textElement.GetFont().GetFontData().IsEmbedded())
		{
			fontElement.AddStyle(PdfNamedAction.b("4A5CE91A", 1));
		}
		if (textElement.GetFont().GetFontData().IsStandard())
		{
			fontElement.SetGenericFamily(PdfNamedAction.b("4A5CE91A", 1));
		}
		fontElement.GetBuilder().Attribute(PdfNamedAction.b("4A5CE91A", 1), textElement.GetFont().GetSize());
		if (ElementGroup.AreNotEqual(textElement.Parent(), null))
		{
			builder.Transform(textElement.Parent());
		}
		// The x and y attributes come from the element's origin, which CoordinateFlipper may
		// already have changed.
		builder.Attribute(PdfNamedAction.b("4A5CE91A", 1), textElement.GetOrigin().X)
			.Attribute(PdfNamedAction.b("4A5CE91A", 1), TransformY(region, textElement.GetOrigin().Y));
		// Spacing attributes are written only when they are not zero.
		if (textElement.GetCharSpacing() != 0f)
		{
			builder.Attribute(PdfNamedAction.b("4A5CE91A", 1), textElement.GetCharSpacing());
		}
		if (textElement.GetWordSpacing() != 0f)
		{
			builder.Attribute(PdfNamedAction.b("4A5CE91A", 1), textElement.GetWordSpacing());
		}
		builder.CloseStartTag().AppendText(textElement.GetText()).EndElement();
		return builder.GetMarkup();
	}

	/// <summary>
	/// Turns a point run into path commands. The first point becomes a move only when figureIndex
	/// is 0; otherwise the run continues the current path. For example, figureIndex 2 with points
	/// A, B, C gives LineTo A, LineTo B, LineTo C.
	/// </summary>
	private static string PolylinePathData(int figureIndex, ClipRegion2 region, PointCollection points)
	{
		XmlBuilder builder = new XmlBuilder();
		int i = 0;
		while (i < points.GetPoints().Count)
		{
			PointF pointF = (PointF)points.GetPoints()[i];
			if (i == 0)
			{
				if (figureIndex != 0)
				{
					builder.LineTo(pointF);
				}
				else
				{
					builder.MoveTo(pointF);
				}
			}
			else
			{
				builder.LineTo(pointF);
			}
			i++;
		}
		return builder.GetMarkup();
	}

	/// <summary>
	/// Writes one entry per registered font: its generated id, its font program bytes after
	/// Base64Encoder.Encode and then Convert.ToBase64String, and optional standard and embedded
	/// markers. A null or empty table gives an empty string.
	/// </summary>
	private string WriteFonts(Dictionary<string, FontHandle> fontTable, int depth)
	{
		string result;
		if (fontTable == null || fontTable.Count == 0)
		{
			result = string.Empty;
		}
		else
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (KeyValuePair<string, FontHandle> current in fontTable)
			{
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 13) + Indent(depth) + PdfNamedAction.b("9CEAEFB1", 13));
				stringBuilder.Append(current.Key);
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 13));
				stringBuilder.Append(System.Convert.ToBase64String(Base64Encoder.Encode(current.Value.GetFontData().GetFontProgram().GetData())));
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 13));
				if (current.Value.GetFontData().IsStandard())
				{
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 13));
				}
				if (current.Value.GetFontData().IsEmbedded())
				{
					stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 13));
				}
				stringBuilder.Append(PdfNamedAction.b("9CEAEFB1", 13));
			}
			result = stringBuilder.ToString();
		}
		return result;
	}

	/// <summary>
	/// Sets the same defaults as the field initializers: visible on, both fixed sizes at the -1
	/// marker, empty font tables and empty definitions.
	/// </summary>
	public PageMarkupWriter()
	{
		visible = true;
		fixedWidth = -1f;
		fixedHeight = -1f;
		fontIdPrefix = PdfNamedAction.b("9CEAEFB1", 1);
		fontIds = new Dictionary<string, string>();
		fonts = new Dictionary<string, FontHandle>();
		definitions = "";
	}

	internal bool GetVisible()
	{
		return visible;
	}

	internal void SetVisible(bool value)
	{
		visible = value;
	}

	internal bool GetBordered()
	{
		return bordered;
	}

	internal void SetBordered(bool value)
	{
		bordered = value;
	}

	internal float GetFixedWidth()
	{
		return fixedWidth;
	}

	internal void SetFixedWidth(float value)
	{
		fixedWidth = value;
	}

	internal float GetFixedHeight()
	{
		return fixedHeight;
	}

	internal void SetFixedHeight(float value)
	{
		fixedHeight = value;
	}

	/// <summary>
	/// Passed to the numeric ToString calls so they always use '.' decimals, whatever culture the
	/// thread has.
	/// </summary>
	private static CultureInfo numberCulture = new CultureInfo("en-US");

	/// <summary>
	/// When this is null, every image and image pattern is inlined as base64.
	/// </summary>
	private ImageStore imageStore;

	private bool keepPageSize;

	private bool visible = true;

	private bool bordered;

	/// <summary>
	/// -1 means not set; any other value overrides the header size and scales each visual's
	/// transform.
	/// </summary>
	private float fixedWidth = -1f;

	private float fixedHeight = -1f;

	/// <summary>
	/// Counts images stored through imageStore by this writer; it is never reset, so names stay
	/// distinct on a reused writer.
	/// </summary>
	private int imageCounter;

	/// <summary>
	/// The = 0 initializer only runs on the first thread, but 0 is already the default value on
	/// every thread.
	/// </summary>
	[ThreadStatic]
	private static int nestingLevel = 0;

	private string fontIdPrefix = PdfNamedAction.b("9CEAEFB1", 1);

	/// <summary>
	/// Static, so font ids from all writers share one sequence; nothing in this class resets it.
	/// </summary>
	internal static int fontCounter = 0;

	/// <summary>
	/// Maps a requested font name to its generated id, so repeated uses of one font share a single
	/// entry.
	/// </summary>
	private Dictionary<string, string> fontIds = new Dictionary<string, string>();

	/// <summary>
	/// Maps each generated id to the font handle whose program WriteFonts writes.
	/// </summary>
	private Dictionary<string, FontHandle> fonts = new Dictionary<string, FontHandle>();

	/// <summary>
	/// Filled once by the static constructor with the names of the installed font families;
	/// WriteText checks names against it with a linear search.
	/// </summary>
	private static List<string> installedFonts = new List<string>();

	/// <summary>
	/// Static and shared by all writers and threads. It numbers clip definitions and the references
	/// to them, and nothing in this class resets it.
	/// </summary>
	internal static int FootnoteCount = 0;

	/// <summary>
	/// Collects clip, gradient and pattern markup while the body is written. BuildPageMarkup emits
	/// it before the body and clears it when it ends.
	/// </summary>
	private string definitions = "";

	/// <summary>
	/// Reads the installed font families once per application domain, before the class is first
	/// used.
	/// </summary>
	static PageMarkupWriter()
	{
		using (InstalledFontCollection installedFontCollection = new InstalledFontCollection())
		{
			FontFamily[] families = installedFontCollection.Families;
			FontFamily[] array = families;
			for (int i = 0; i < array.Length; i++)
			{
				FontFamily fontFamily = array[i];
				installedFonts.Add(fontFamily.Name);
			}
		}
	}

	/// <summary>
	/// Changes the element tree in place so that y runs from the page bottom upward, using the page
	/// height taken from the region. It mirrors origins or transforms and does not touch path
	/// points.
	/// </summary>
	internal class CoordinateFlipper : ElementVisitor
	{
		/// <summary>
		/// Stays 0 until the region itself is visited; the other Visit methods use whatever value
		/// it holds at the time.
		/// </summary>
		private float pageHeight;

		public override void Visit(ClipRegion2 region)
		{
			pageHeight = region.GetTotalHeight();
		}

		/// <summary>
		/// A text element without a transform moves only its origin: with pageHeight 792, a y of
		/// 100 becomes 692. A text element with a transform gets a flip before and a
		/// flip-plus-offset after its matrix. The first flip undoes the mirroring that the page
		/// flip would put on the glyphs, while the position still ends at pageHeight - y.
		/// </summary>
		public override void Visit(TextElement textElement)
		{
			if (ElementGroup.AreEqual(textElement.Parent(), null))
			{
				textElement.SetOrigin(new PointF(textElement.GetOrigin().X, pageHeight - textElement.GetOrigin().Y));
			}
			else
			{
				textElement.Parent().Multiply(new ElementGroup(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
				textElement.Parent().Multiply(new ElementGroup(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
			}
		}

		/// <summary>
		/// Only images with a negative height change anything: the owning visual's transform gets a
		/// vertical flip, and an empty ElementGroup is created when the visual has none.
		/// </summary>
		public override void Visit(ImageElement imageElement)
		{
			SizeF sizeF = imageElement.GetSize();
			if (sizeF.Height < 0f)
			{
				VisualElement owner = imageElement.GetOwner() as VisualElement;
				if (owner != null)
				{
					if (ElementGroup.AreEqual(owner.Parent(), null))
					{
						owner.Parent(new ElementGroup());
					}
					owner.Parent().Multiply(new ElementGroup(1f, 0f, 0f, -1f, 0f, 0f));
				}
			}
		}

		/// <summary>
		/// A group without a transform first gets the identity. Appending (1, 0, 0, -1, 0,
		/// pageHeight) then maps y to pageHeight - y: with pageHeight 800, y 50 becomes 750.
		/// </summary>
		public override void Visit(AxisShapeGroup shapeGroup)
		{
			if (ElementGroup.AreEqual(shapeGroup.Parent(), null))
			{
				shapeGroup.SetTransform(new ElementGroup(1f, 0f, 0f, 1f, 0f, 0f));
			}
			shapeGroup.Parent().Multiply(new ElementGroup(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
		}

		/// <summary>
		/// Only affects a visual that has a transform and exactly one child, which is an image. The
		/// prepended matrix maps the image's w x h box onto a flipped unit square, y' = 1 - y/h:
		/// with w 200 and h 100, (100, 50) goes to (0.5, 0.5). The page flip is then appended.
		/// </summary>
		public override void Visit(VisualElement visual)
		{
			if (ElementGroup.AreNotEqual(visual.Parent(), null) && visual.GetChildCount() == 1 && visual.GetChild(0) is ImageElement)
			{
				ImageElement image = visual.GetChild(0) as ImageElement;
				visual.Parent().Multiply(new ElementGroup(1f / image.GetSize().Width, 0f, 0f, -1f / image.GetSize().Height, 0f, 1f), MatrixOrder.Prepend);
				visual.Parent().Multiply(new ElementGroup(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
			}
		}
	}
}
