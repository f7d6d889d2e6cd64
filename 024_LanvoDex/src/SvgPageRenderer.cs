/*
 * Converts a page tree of vector paths, text, images and groups into one SVG document string, and
 * can also hand that string and its images to a resource sink. The three static entry points each
 * create a fresh renderer and call BuildContent. BuildContent may first run YFlipVisitor over the
 * tree, then walks the top-level groups through RenderGroup. RenderGroup dispatches each child to
 * a per-kind renderer. Gradients, patterns and clip paths are collected in the shared definitions
 * string, and fonts that are not installed are collected in embeddedFonts; both are emitted in a
 * single defs block ahead of the content. Numbers are written with the invariant culture, both
 * through the culture field and by swapping the thread culture during BuildContent.
 */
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
using LanvoDex.General.Paper.Svg;

internal class SvgPageRenderer {
	/// <summary>
	/// A CultureInfo built from an empty name is the invariant culture, so numbers written with it
	/// always use a dot as the decimal separator.
	/// </summary>
	private static CultureInfo culture;
	/// <summary>
	/// When null, images and texture patterns are embedded inline as base64; otherwise they are
	/// saved through the sink and referenced by the name it returns.
	/// </summary>
	private SvgResourceSink resourceSink;
	private bool useOriginalSize;
	private bool enabled;
	private bool bordered;
	private float forcedWidth;
	private float forcedHeight;
	/// <summary>
	/// Per-renderer counter used to number images saved through the sink; each image or texture
	/// increments it first, so the first saved image uses 1.
	/// </summary>
	private int imageCounter;
	/// <summary>
	/// Thread-static, so every thread numbers its pages independently; ResetCounter only resets the
	/// calling thread's counter.
	/// </summary>
	[ThreadStatic]
	private static int pageCounter;
	private string fontPrefix;
	/// <summary>
	/// Static and not thread-static, so embedded font ids keep increasing across every renderer and
	/// thread in the process.
	/// </summary>
	internal static int fontCounter;
	/// <summary>
	/// Maps a font name to the id assigned to it, so repeated text in the same font reuses one
	/// embedded font within this renderer.
	/// </summary>
	private Dictionary<string, string> fontIds;
	private Dictionary<string, EmfFont> embeddedFonts;
	/// <summary>
	/// Filled once per process by the static constructor and afterwards only read by RenderText.
	/// </summary>
	private static List<string> installedFonts;
	/// <summary>
	/// Shared numbering for clip-path ids; static, so ids stay distinct across pages rendered in
	/// the same process.
	/// </summary>
	internal static int groupCounter;
	/// <summary>
	/// Accumulates gradient, pattern and clip-path markup while content is rendered; BuildContent
	/// writes it into the defs block and clears it in its finally block.
	/// </summary>
	private string definitions;

	static SvgPageRenderer()
	{
		culture = new CultureInfo("");
		pageCounter = 0;
		fontCounter = 0;
		installedFonts = new List<string>();
		groupCounter = 0;
		// InstalledFontCollection is disposable, so the family names are copied out before it is
		// released.
		using (InstalledFontCollection fontCollection = new InstalledFontCollection())
		{
			foreach (FontFamily family in fontCollection.Families)
			{
				installedFonts.Add(family.Name);
			}
		}
	}

	internal bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	internal bool Bordered
	{
		get { return bordered; }
		set { bordered = value; }
	}

	internal float ForcedWidth
	{
		get { return forcedWidth; }
		set { forcedWidth = value; }
	}

	internal float ForcedHeight
	{
		get { return forcedHeight; }
		set { forcedHeight = value; }
	}

	/// <summary>
	/// Requires a sink; the renderer keeps its default enabled state and has no forced size, so the
	/// page size comes from the context or from the minimums in BuildContent.
	/// </summary>
	public static void WritePage(ref RenderContext2 context, bool flipY, SvgResourceSink sink) {
		if (sink == null)
		{
			throw new ArgumentException("");
		}
		SvgPageRenderer renderer = new SvgPageRenderer();
		renderer.resourceSink = sink;
		// BuildContent runs before the write, so images are saved to the sink while content is
		// built and before the SVG bytes are written.
		string s = renderer.BuildContent(ref context, flipY);
		sink.Write(Encoding.UTF8.GetBytes(s), "");
	}

	/// <summary>
	/// Has no sink, so every image and texture in the result is inlined as base64. Pass -1 for
	/// width or height to keep the size taken from the context.
	/// </summary>
	public static string RenderPage(ref RenderContext2 context, bool flipY, bool enabled, bool bordered, float width, float height)
	{
		SvgPageRenderer renderer = new SvgPageRenderer();
		renderer.Enabled = enabled;
		renderer.Bordered = bordered;
		renderer.ForcedWidth = width;
		renderer.ForcedHeight = height;
		return renderer.BuildContent(ref context, flipY);
	}

	/// <summary>
	/// Same as WritePage, but the sink, the original-size choice and the flip flag all come from
	/// the page source.
	/// </summary>
	public static void WritePageFromSource(ref RenderContext2 context, PageSource source)
	{
		if (source.GetSink() == null)
		{
			throw new ArgumentException("");
		}
		SvgPageRenderer renderer = new SvgPageRenderer();
		renderer.resourceSink = source.GetSink();
		renderer.useOriginalSize = source.UseOriginalSize();
		string s = renderer.BuildContent(ref context, source.FlipY());
		source.GetSink().Write(Encoding.UTF8.GetBytes(s), "");
	}

	public static void ResetCounter()
	{
		pageCounter = 0;
	}

	internal string BuildContent(ref RenderContext2 context, bool flipY)
	{
		// Kept outside the try so the finally block can tell whether the culture was actually
		// swapped before restoring it.
		CultureInfo previousCulture = null;
		try
		{
			previousCulture = Thread.CurrentThread.CurrentCulture;
			// Switching the thread culture covers formatting that does not pass the culture field
			// explicitly, such as string.Format and Convert.ToString of floats.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("");
			if (flipY)
			{
				// The visitor changes positions and transforms in the context tree itself, so a
				// flipped context stays flipped after this call returns.
				YFlipVisitor visitor = new YFlipVisitor();
				((PdfElement2)context).Accept(visitor);
			}
			float width = context.GetWidth();
			float height = context.GetHeight();
			// Small pages are raised to a minimum: a width of 250 becomes 600 and a height of 250
			// becomes 300. The clamped values are also used later when forced sizes are turned
			// into scale factors.
			if (width < 300f)
			{
				width = 600f;
			}
			if (height < 300f)
			{
				height = 300f;
			}
			StringBuilder builder = new StringBuilder();
			if (Enabled)
			{
				builder.Append("");
				builder.Append("");
			}
			builder.Append("");
			// The counter is incremented before it is appended, so the first page on a thread
			// after ResetCounter gets 1.
			builder.Append(++pageCounter).Append("");
			if (useOriginalSize)
			{
				builder.AppendFormat("", width, height);
			}
			else
			{
				// A value of -1 means the dimension is not forced, so the context size is used
				// instead.
				builder.AppendFormat("", forcedWidth == -1f ? width : forcedWidth);
				builder.AppendFormat("", forcedHeight == -1f ? height : forcedHeight);
			}
			builder.Append("");
			string content = "";
			int depth = 1;
			for (int i = 0; i < context.GetChildCount(); i++)
			{
				if (context.GetChild(i) is PdfAnnotation)
				{
					PdfAnnotation annotation = (PdfAnnotation)context.GetChild(i);
					// Only the first child gets the default uniform scale, and only when it has no
					// transform of its own.
					if (AffineMatrix3.AreEqual(annotation.Root(), null) && i == 0)
					{
						annotation.SetDictionary(new AffineMatrix3(1.3333334f, 0f, 0f, 1.3333334f, 0f, 0f));
					}
					if (forcedWidth != -1f)
					{
						// Scales the group so the content fills the forced size: with a forced
						// width of 800 and a page width of 600 the horizontal factor is 800/600 ≈
						// 1.333.
						annotation.Root().Scale(forcedWidth / width, 1f);
					}
					if (forcedHeight != -1f)
					{
						annotation.Root().Scale(1f, forcedHeight / height);
					}
					// Rendering fills definitions as a side effect, so it must finish before the
					// defs block below is assembled.
					content = RenderGroup(context, annotation, depth);
				}
			}
			if (bordered)
			{
				content += "";
			}
			// Embedded fonts are written only inside this block, so they appear in the output only
			// when definitions is non-empty.
			if (!string.IsNullOrEmpty(definitions))
			{
				builder.Append(Indent(depth) + "");
				if (embeddedFonts != null && embeddedFonts.Count > 0)
				{
					builder.Append(Indent(depth + 1) + "");
					builder.Append(RenderFonts(embeddedFonts, depth + 1));
					builder.Append("" + Indent(depth + 1) + "");
				}
				builder.Append(definitions);
				builder.Append(Indent(depth) + "");
			}
			builder.Append(content);
			builder.Append("");
			return builder.ToString();
		}
		finally
		{
			// Clearing in finally keeps definitions from one call from reaching the next page
			// rendered by the same instance, even when rendering throws.
			definitions = string.Empty;
			if (previousCulture != null)
			{
				Thread.CurrentThread.CurrentCulture = previousCulture;
			}
		}
	}

	/// <summary>
	/// Returns the indentation unit repeated depth times; depth 0 gives an empty string.
	/// </summary>
	private static string Indent(int depth)
	{
		string indent = "";
		for (int i = 0; i < depth; i++)
		{
			indent += "";
		}
		return indent;
	}

	/// <summary>
	/// Draws the source shifted by the negative area origin, so the area's top-left corner lands at
	/// 0,0 of the new bitmap. Convert.ToInt32 rounds to even, so an area width of 2.5 gives a
	/// 2-pixel bitmap.
	/// </summary>
	internal static Bitmap CropBitmap(Bitmap source, RectangleF area)
	{
		Bitmap result = new Bitmap(Convert.ToInt32(area.Width), Convert.ToInt32(area.Height));
		Graphics graphics = Graphics.FromImage(result);
		graphics.DrawImage(source, -area.X, -area.Y);
		return result;
	}

	private string RenderImage(ImageElement element, int depth)
	{
		// The stream stays open for the image's lifetime, which GDI+ requires for images loaded
		// from a stream.
		Image image = Image.FromStream(new MemoryStream(element.GetImageData()));
		Bitmap bitmap = null;
		try
		{
			// WMF and EMF metafiles are rasterized to a bitmap at their own size so they can be
			// cropped and re-encoded as PNG. Other formats are used as the bitmap directly, so the
			// finally block disposes the loaded image itself.
			if (ImageFormat.Wmf.Equals(image.RawFormat) || ImageFormat.Emf.Equals(image.RawFormat))
			{
				bitmap = new Bitmap(image, image.Width, image.Height);
			}
			else
			{
				bitmap = (Bitmap)image;
			}
			StringBuilder builder = new StringBuilder(string.Format("", Indent(depth)));
			float width = element.GetSize().Width;
			float height = element.GetSize().Height;
			builder.Append(string.Format("", element.GetLocation().X.ToString(culture), element.GetLocation().Y.ToString(culture)));
			byte[] data;
			// A crop transform that is not the identity maps the image bounds to the visible area,
			// and only that area is cut out and saved as PNG.
			if (element.GetCropper() != null && !element.GetCropper().IsIdentity())
			{
				HashProvider cropper = element.GetCropper();
				GraphicsUnit unit = GraphicsUnit.Pixel;
				RectangleF bounds = image.GetBounds(ref unit);
				element.PrepareBounds();
				bounds = cropper.Transform(bounds);
				using (Bitmap cropped = CropBitmap(bitmap, bounds))
				{
					MemoryStream stream = new MemoryStream();
					cropped.Save(stream, ImageFormat.Png);
					data = stream.ToArray();
				}
			}
			else if (ImageFormat.Png.Equals(image.RawFormat))
			{
				data = element.GetImageData();
			}
			else
			{
				MemoryStream stream = new MemoryStream();
				bitmap.Save(stream, ImageFormat.Png);
				data = stream.ToArray();
			}
			if (resourceSink == null)
			{
				builder.Append("");
				builder.Append("");
				builder.Append("");
				builder.Append(Convert.ToBase64String(data) + "");
			}
			else
			{
				// The name passed to the sink carries the pre-incremented image counter, so each
				// image saved by this renderer gets a distinct number.
				string imageName = resourceSink.SaveImage(data, SvgImageType.Png, "" + (++imageCounter) + "");
				builder.Append("").Append("").Append(imageName).Append("");
			}
			builder.Append(string.Format("", width.ToString(culture), height.ToString(culture)));
			builder.Append("");
			builder.Append("");
			return builder.ToString();
		}
		finally
		{
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
	}

	/// <summary>
	/// Clip-path markup goes into definitions at a fixed indentation; the group itself only refers
	/// to it by the current groupCounter value.
	/// </summary>
	private string RenderGroup(RenderContext2 context, PdfAnnotation annotation, int depth)
	{
		if (annotation.GetClipPath() != null && annotation.GetClipPath().GetChildCount() > 0)
		{
			groupCounter++;
			definitions += string.Format("", Indent(2), "" + groupCounter);
			definitions += RenderPath(context, annotation.GetClipPath(), false, 3);
			definitions += string.Format("", Indent(2));
		}
		SvgWriter writer = new SvgWriter();
		writer.NewLine().Indent(depth).BeginGroup();
		if (AffineMatrix3.AreNotEqual(annotation.Root(), null))
		{
			writer.WriteTransform(annotation.Root());
		}
		if (annotation.GetClipPath() != null && annotation.GetClipPath().GetChildCount() > 0)
		{
			writer.WriteRaw(string.Format("", "" + groupCounter));
		}
		writer.CloseStartTag();
		// Each child is tested against every kind with separate if statements, so a child matching
		// several kinds is rendered once per match. Nested groups recurse with depth + 1.
		for (int i = 0; i < annotation.GetChildCount(); i++)
		{
			if (annotation.GetChild(i) is BezierShape)
			{
				writer.WriteRaw(RenderBezier(i, context, (BezierShape)annotation.GetChild(i), depth + 1));
			}
			if (annotation.GetChild(i) is GraphicsPath3)
			{
				writer.WriteRaw(RenderPath(context, (GraphicsPath3)annotation.GetChild(i), true, depth + 1));
			}
			if (annotation.GetChild(i) is IPointList)
			{
				writer.WriteRaw(RenderPointList(context, (IPointList)annotation.GetChild(i), depth + 1));
			}
			if (annotation.GetChild(i) is PdfText)
			{
				writer.WriteRaw(RenderText(context, (PdfText)annotation.GetChild(i), depth + 1));
			}
			if (annotation.GetChild(i) is PdfAnnotation)
			{
				writer.WriteRaw(RenderGroup(context, (PdfAnnotation)annotation.GetChild(i), depth + 1));
			}
			if (annotation.GetChild(i) is ImageElement)
			{
				writer.WriteRaw(RenderImage((ImageElement)annotation.GetChild(i), depth + 1));
			}
			if (annotation.GetChild(i) is AnnotationElement)
			{
				writer.WriteRaw(RenderAnnotationElement(context, (AnnotationElement)annotation.GetChild(i), true, depth + 1));
			}
		}
		writer.NewLine().Indent(depth).EndElement();
		return writer.GetOutput();
	}

	/// <summary>
	/// Emits one path element whose data comes from BuildBezierPath for a single curve.
	/// </summary>
	private static string RenderBezier(int index, RenderContext2 context, BezierShape shape, int depth)
	{
		StringBuilder builder = new StringBuilder(string.Format("", Indent(depth)));
		builder.Append(BuildBezierPath(index, context, shape) + "");
		builder.Append("");
		builder.Append("");
		return builder.ToString();
	}

	/// <summary>
	/// Returns y unchanged; any flip has already been applied to positions and transforms by
	/// YFlipVisitor before rendering.
	/// </summary>
	private static float TransformY(RenderContext2 context, float y)
	{
		return y;
	}

	private static string BuildBezierPath(int index, RenderContext2 context, BezierShape shape)
	{
		SvgWriter writer = new SvgWriter();
		// The last argument is whether index is nonzero, so the first curve of a path is written
		// differently from the ones after it.
		writer.WriteBezier(shape.GetCurve().GetStart(), shape.GetCurve().GetControl1(), shape.GetCurve().GetControl2(), shape.GetCurve().GetEnd(), index != 0);
		return writer.GetOutput();
	}

	/// <summary>
	/// Wraps the element's start and end points in a point list inside a new path built from its
	/// path data, then renders it like any other path.
	/// </summary>
	private string RenderAnnotationElement(RenderContext2 context, AnnotationElement element, bool styled, int depth)
	{
		IPointList points = new IPointList(element.Start, element.End);
		GraphicsPath3 path = new GraphicsPath3(element.PathData);
		path.AddChild(points);
		return RenderPath(context, path, styled, depth);
	}

	/// <summary>
	/// When styled is false, as for clip paths, no stroke, fill or opacity attributes are written;
	/// only the clip reference, geometry and transform are emitted.
	/// </summary>
	private string RenderPath(RenderContext2 context, GraphicsPath3 path, bool styled, int depth)
	{
		StringBuilder builder = new StringBuilder("");
		builder.Append(string.Format("", Indent(depth)));
		if (styled)
		{
			float strokeOpacity = 1f;
			float fillOpacity = 1f;
			if (path.GetPen() != null && path.GetPen().GetBrush() != null)
			{
				// A solid pen with a color gives stroke color, width, cap and dash attributes.
				// Gradient and texture pens are instead written as definitions and referenced by
				// id.
				if (path.GetPen().GetBrush() is EmfSolidBrush && ActionValue.AreNotEqual(((EmfSolidBrush)path.GetPen().GetBrush()).GetColor(), null))
				{
					EmfSolidBrush stroke = (EmfSolidBrush)path.GetPen().GetBrush();
					builder.Append(string.Concat("", ColorFormatter.ToHex(stroke.GetColor().GetR()), ColorFormatter.ToHex(stroke.GetColor().GetG()), ColorFormatter.ToHex(stroke.GetColor().GetB()), ""));
					builder.Append(string.Format("", path.GetPen().GetWidth()));
					if (stroke.GetColor().GetA() != 1)
					{
						// Alpha is scaled to 0..1: an alpha of 128 gives 128/255 ≈ 0.502.
						strokeOpacity = stroke.GetColor().GetA() / 255f;
					}
					// Only square and round caps produce an attribute; any other cap writes
					// nothing, so the SVG default applies.
					switch (path.GetPen().GetLineCap())
					{
					case LineCap.Square:
						builder.Append("");
						break;
					case LineCap.Round:
						builder.Append("");
						break;
					}
					if (path.GetPen().GetDashPattern().Length > 0)
					{
						builder.Append("");
						for (int i = 0; i < path.GetPen().GetDashPattern().Length; i++)
						{
							if (i > 0)
							{
								builder.Append("");
							}
							// Convert.ToString follows the thread culture, which BuildContent has
							// set to invariant, so dash lengths use a dot.
							builder.Append(Convert.ToString(path.GetPen().GetDashPattern()[i]));
						}
						builder.Append("");
					}
				}
				else if (path.GetPen().GetBrush() is EmfLinearGradientBrush)
				{
					EmfLinearGradientBrush gradient = path.GetPen().GetBrush() as EmfLinearGradientBrush;
					// The id is derived from the current length of definitions, for example 121
					// when definitions holds 120 characters. Because definitions grows right
					// after, the next gradient or pattern gets a different id.
					string gradientId = (definitions.Length + 1).ToString();
					string gradientDefinition = Indent(1) + "";
					if (AffineMatrix3.AreNotEqual(gradient.GetTransform(), null))
					{
						gradientDefinition = gradientDefinition + string.Format("",
							gradient.GetTransform().GetM11().ToString(culture),
							gradient.GetTransform().GetM12().ToString(culture),
							gradient.GetTransform().GetM21().ToString(culture),
							gradient.GetTransform().GetM22().ToString(culture),
							gradient.GetTransform().GetOffsetX().ToString(culture),
							gradient.GetTransform().GetOffsetY().ToString(culture));
					}
					gradientDefinition = gradientDefinition + string.Format("", gradientId,
						gradient.GetRectangle().Left.ToString(culture),
						gradient.GetRectangle().Bottom.ToString(culture),
						gradient.GetRectangle().Height.ToString(culture));
					gradientDefinition += string.Format("", Indent(2), FormatColor(gradient.GetStartColor()));
					gradientDefinition += string.Format("", Indent(2), FormatColor(gradient.GetEndColor()));
					gradientDefinition += string.Format("", Indent(1));
					definitions = definitions + gradientDefinition + "";
					builder.Append(string.Format("", gradientId));
				}
				else if (path.GetPen().GetBrush() is EmfTextureBrush)
				{
					EmfTextureBrush texture = path.GetPen().GetBrush() as EmfTextureBrush;
					// The texture's pixel size sets the pattern tile and image size, so each
					// repetition shows the whole texture once.
					BoxDimensions dimensions = PaperFormatLoader.LoadImageBytes(texture.GetImageData());
					RectangleF area = new RectangleF(0f, 0f, (float)dimensions.Width(), (float)dimensions.Height());
					string patternId = (definitions.Length + 1).ToString();
					StringBuilder pattern = new StringBuilder();
					pattern.Append(Indent(1)).Append("");
					if (AffineMatrix3.AreNotEqual(texture.GetTransform(), null))
					{
						pattern.AppendFormat("",
							texture.GetTransform().GetM11().ToString(culture),
							texture.GetTransform().GetM12().ToString(culture),
							texture.GetTransform().GetM21().ToString(culture),
							texture.GetTransform().GetM22().ToString(culture),
							texture.GetTransform().GetOffsetX().ToString(culture),
							texture.GetTransform().GetOffsetY().ToString(culture));
					}
					pattern.AppendFormat("", patternId, area.Width.ToString(culture), area.Height.ToString(culture));
					pattern.AppendFormat("", Indent(2));
					pattern.Append("");
					pattern.Append(string.Format("", area.Width.ToString(culture), area.Height.ToString(culture)));
					if (resourceSink == null)
					{
						pattern.Append("");
						pattern.Append("");
						pattern.Append("");
						pattern.Append(Convert.ToBase64String(texture.GetImageData()) + "");
					}
					else
					{
						string imageName = resourceSink.SaveImage(texture.GetImageData(), SvgImageType.Png, "" + (++imageCounter) + "");
						pattern.Append("").Append("").Append(imageName).Append("");
					}
					pattern.Append("");
					pattern.AppendFormat("", Indent(1)).Append("");
					definitions += pattern.ToString();
					builder.AppendFormat("", patternId);
				}
			}
			else
			{
				builder.Append("");
			}
			// A path without a fill brush gets a no-fill attribute, so stroke-only shapes are not
			// filled by default.
			if (path.GetBrush() == null)
			{
				builder.Append("");
			}
			else if (path.GetBrush() is EmfSolidBrush)
			{
				EmfSolidBrush fill = (EmfSolidBrush)path.GetBrush();
				builder.Append(string.Format("", ColorFormatter.ToHex(fill.GetColor().GetR()), ColorFormatter.ToHex(fill.GetColor().GetG()), ColorFormatter.ToHex(fill.GetColor().GetB())));
				if (fill.GetColor().GetA() != 1)
				{
					fillOpacity = fill.GetColor().GetA() / 255f;
				}
				// The fill rule follows the GDI+ fill mode. Alternate and Winding are handled
				// separately because they select different SVG rules.
				switch (path.GetFillMode())
				{
				case FillMode.Alternate:
					builder.Append("");
					break;
				case FillMode.Winding:
					builder.Append("");
					break;
				}
			}
			else if (path.GetBrush() is EmfLinearGradientBrush)
			{
				EmfLinearGradientBrush gradient = path.GetBrush() as EmfLinearGradientBrush;
				string gradientId = (definitions.Length + 1).ToString();
				string gradientDefinition = Indent(1) + "";
				if (AffineMatrix3.AreNotEqual(gradient.GetTransform(), null))
				{
					gradientDefinition = gradientDefinition + string.Format("",
						gradient.GetTransform().GetM11().ToString(culture),
						gradient.GetTransform().GetM12().ToString(culture),
						gradient.GetTransform().GetM21().ToString(culture),
						gradient.GetTransform().GetM22().ToString(culture),
						gradient.GetTransform().GetOffsetX().ToString(culture),
						gradient.GetTransform().GetOffsetY().ToString(culture));
				}
				// An angle of 0 is stored back on the brush as 360, so after subtracting 180 it
				// falls into the 90 to 180 band instead of the first band.
				if (gradient.GetAngle() == 0d)
				{
					gradient.SetAngle(360d);
				}
				// Angle 360 becomes 180: x1 and y1 are 0, x2 is cos 0 = 1 and y2 is sin 0 = 0,
				// which gives a left-to-right gradient. Angle 270 becomes 90: x1 and y1 are about
				// 0 and 1, and the end point is the origin.
				double angle = gradient.GetAngle() - 180d;
				double degreesToRadians = 0.017453292519943295;
				double x1 = 0d;
				double y1 = 0d;
				double x2 = 0d;
				double y2 = 0d;
				if (angle >= 0d && angle <= 90d)
				{
					x2 = y2 = 0d;
					x1 = Math.Cos(angle * degreesToRadians);
					y1 = Math.Sin(angle * degreesToRadians);
				}
				else if (angle > 90d && angle <= 180d)
				{
					x1 = y1 = 0d;
					x2 = Math.Cos((180d - angle) * degreesToRadians);
					y2 = Math.Sin((180d - angle) * degreesToRadians);
				}
				else if (angle > 180d && angle <= 270d)
				{
					x1 = y1 = 0d;
					x2 = Math.Cos((angle - 180d) * degreesToRadians);
					y2 = Math.Sin((angle - 180d) * degreesToRadians);
				}
				else
				{
					x2 = y2 = 0d;
					x1 = Math.Cos(angle * degreesToRadians);
					x2 = Math.Abs(Math.Sin(angle * degreesToRadians));
				}
				// Casting to decimal keeps tiny results such as cos 90°, about 6.1E-17 as a
				// double, out of exponent notation, because decimal never formats in scientific
				// form.
				gradientDefinition = gradientDefinition + string.Format("", gradientId,
					((decimal)x1).ToString(culture),
					((decimal)y1).ToString(culture),
					((decimal)x2).ToString(culture),
					((decimal)y2).ToString(culture));
				// Explicit color stops take precedence; without them the start and end colors are
				// written as the two stops.
				if (gradient.GetColorStops() != null)
				{
					for (int i = 0; i < gradient.GetColorStops().Length; i++)
					{
						gradientDefinition += string.Format("", Indent(2), FormatColor(gradient.GetColorStops()[i].GetColor()), gradient.GetColorStops()[i].GetPosition());
					}
				}
				else
				{
					gradientDefinition = gradientDefinition + string.Format("", string.Concat(gradient.GetStartColor().GetR(), "", gradient.GetStartColor().GetG(), "", gradient.GetStartColor().GetB()));
					gradientDefinition = gradientDefinition + string.Format("", string.Concat(gradient.GetEndColor().GetR(), "", gradient.GetEndColor().GetG(), "", gradient.GetEndColor().GetB()));
				}
				gradientDefinition += string.Format("", Indent(1));
				definitions = definitions + gradientDefinition + "";
				builder.Append(string.Format("", gradientId));
			}
			else if (path.GetBrush() is EmfTextureBrush)
			{
				EmfTextureBrush texture = path.GetBrush() as EmfTextureBrush;
				BoxDimensions dimensions = PaperFormatLoader.LoadImageBytes(texture.GetImageData());
				RectangleF area = new RectangleF(0f, 0f, (float)dimensions.Width(), (float)dimensions.Height());
				string patternId = (definitions.Length + 1).ToString();
				StringBuilder pattern = new StringBuilder();
				pattern.Append(Indent(1)).Append("");
				if (AffineMatrix3.AreNotEqual(texture.GetTransform(), null))
				{
					pattern.AppendFormat("",
						texture.GetTransform().GetM11().ToString(culture),
						texture.GetTransform().GetM12().ToString(culture),
						texture.GetTransform().GetM21().ToString(culture),
						texture.GetTransform().GetM22().ToString(culture),
						texture.GetTransform().GetOffsetX().ToString(culture),
						texture.GetTransform().GetOffsetY().ToString(culture));
				}
				pattern.AppendFormat("", patternId, area.Width.ToString(culture), area.Height.ToString(culture));
				pattern.AppendFormat("", Indent(2));
				pattern.Append("");
				pattern.Append(string.Format("", area.Width.ToString(culture), area.Height.ToString(culture)));
				if (resourceSink == null)
				{
					pattern.Append("");
					pattern.Append("");
					pattern.Append("");
					pattern.Append(Convert.ToBase64String(texture.GetImageData()) + "");
				}
				else
				{
					string imageName = resourceSink.SaveImage(texture.GetImageData(), SvgImageType.Png, "" + (++imageCounter) + "");
					pattern.Append("").Append("").Append(imageName).Append("");
				}
				pattern.Append("");
				pattern.AppendFormat("", Indent(1)).Append("");
				definitions += pattern.ToString();
				builder.AppendFormat("", patternId);
			}
			// When stroke and fill share the same non-opaque value, a single attribute is written.
			// Otherwise each value other than 1 gets its own attribute.
			if (strokeOpacity == fillOpacity && fillOpacity != 1f)
			{
				builder.Append(string.Format("", fillOpacity));
			}
			else
			{
				if (strokeOpacity != 1f)
				{
					builder.Append(string.Format("", strokeOpacity.ToString(culture)));
				}
				if (fillOpacity != 1f)
				{
					builder.Append(string.Format("", fillOpacity.ToString(culture)));
				}
			}
		}
		// A per-path clip is defined one level deeper than the path and referenced by the
		// incremented groupCounter.
		if (path.GetClipPath() != null)
		{
			groupCounter++;
			builder.Append(string.Format("", groupCounter));
			definitions += string.Format("", Indent(depth + 1), groupCounter);
			definitions += RenderPath(context, path.GetClipPath(), false, depth + 2);
			definitions += string.Format("", Indent(depth + 1));
		}
		builder.Append("");
		// Sub-path segments render their inner curves and point lists with inner indexes starting
		// at 0, so each segment's first point list begins with a move. A closed segment then gets
		// a close command.
		for (int i = 0; i < path.GetChildCount(); i++)
		{
			if (path.GetChild(i) is BezierSegment2)
			{
				BezierSegment2 segment = (BezierSegment2)path.GetChild(i);
				BezierSegment2 previous = null;
				if (i > 0)
				{
					previous = (BezierSegment2)path.GetChild(i - 1);
				}
				if (previous != null)
				{
					previous.IsClosed();
				}
				for (int j = 0; j < segment.GetChildCount(); j++)
				{
					if (segment.GetChild(j) is BezierShape)
					{
						builder.Append(BuildBezierPath(j, context, (BezierShape)segment.GetChild(j)));
					}
					if (segment.GetChild(j) is IPointList)
					{
						builder.Append(BuildPolylinePath(j, context, (IPointList)segment.GetChild(j)));
					}
				}
				if (segment.IsClosed())
				{
					builder.Append("");
				}
			}
			else
			{
				if (path.GetChild(i) is BezierShape)
				{
					builder.Append(BuildBezierPath(i, context, (BezierShape)path.GetChild(i)));
				}
				if (path.GetChild(i) is IPointList)
				{
					builder.Append(BuildPolylinePath(i, context, (IPointList)path.GetChild(i)));
				}
			}
		}
		builder.Append("");
		// The path's transform is written after its data; for flipped pages this carries the
		// vertical mirror that YFlipVisitor added.
		if (AffineMatrix3.AreNotEqual(path.Root(), null))
		{
			builder.Append(string.Format("",
				path.Root().GetM11().ToString(culture),
				path.Root().GetM12().ToString(culture),
				path.Root().GetM21().ToString(culture),
				path.Root().GetM22().ToString(culture),
				path.Root().GetOffsetX().ToString(culture),
				path.Root().GetOffsetY().ToString(culture)));
		}
		builder.Append("");
		return builder.ToString();
	}

	/// <summary>
	/// Writes each point as X then Y with the invariant culture, in list order.
	/// </summary>
	private static string FormatPoints(RenderContext2 context, IPointList points)
	{
		StringBuilder builder = new StringBuilder("");
		for (int i = 0; i < points.GetPoints().Count; i++)
		{
			PointF point = (PointF)points.GetPoints()[i];
			builder.Append(string.Format("", point.X.ToString(culture), TransformY(context, point.Y).ToString(culture)));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Renders a standalone point list as one element built from the formatted points.
	/// </summary>
	private static string RenderPointList(RenderContext2 context, IPointList points, int depth)
	{
		string result = string.Format("", Indent(depth), FormatPoints(context, points));
		result += "";
		result += "";
		result += "";
		return result;
	}

	/// <summary>
	/// Concatenates the hex forms of red, green and blue; alpha is not included.
	/// </summary>
	private static string FormatColor(ActionValue color)
	{
		string result = "";
		result += ColorFormatter.ToHex(color.GetR());
		result += ColorFormatter.ToHex(color.GetG());
		result += ColorFormatter.ToHex(color.GetB());
		return result;
	}

	private string RenderText(RenderContext2 context, PdfText text, int depth)
	{
		// Hidden text, and text containing the given marker, yield nothing, so they leave no empty
		// text elements.
		if (text.IsHidden())
		{
			return string.Empty;
		}
		if (text.GetText().Contains(""))
		{
			return string.Empty;
		}
		SvgWriter writer = new SvgWriter();
		writer.NewLine().Indent(depth).BeginText();
		FontBuilder fontBuilder = writer.GetFontBuilder();
		fontBuilder.SetFill(text.GetFill());
		Font font = new Font(text.GetFont().GetName(), text.GetFont().GetSize());
		// A font counts as installed if its own name matches, or if the non-empty name GDI+
		// resolved for it matches an installed family.
		if (installedFonts.Contains(text.GetFont().GetName()) || (installedFonts.Contains(font.Name) && font.Name != ""))
		{
			fontBuilder.SetFamily(text.GetFont().GetName());
		}
		else
		{
			// The first use of an uninstalled font gets an id from fontPrefix and the static
			// fontCounter and is queued for embedding; later uses reuse that id.
			if (!fontIds.ContainsKey(text.GetFont().GetName()))
			{
				fontIds.Add(text.GetFont().GetName(), string.Format("", fontPrefix, fontCounter++));
				embeddedFonts.Add(fontIds[text.GetFont().GetName()], text.GetFont());
			}
			fontBuilder.SetFamily(fontIds[text.GetFont().GetName()]);
		}
		if (text.GetFont().GetDescriptor().IsBold())
		{
			fontBuilder.SetFontWeight("");
		}
		if (text.GetFont().GetDescriptor().IsItalic())
		{
			fontBuilder.SetFontStyle("");
		}
		fontBuilder.GetWriter().WriteAttribute("", text.GetFont().GetSize());
		if (AffineMatrix3.AreNotEqual(text.Root(), null))
		{
			writer.WriteTransform(text.Root());
		}
		// Character and word spacing are written only when nonzero, so the SVG defaults apply
		// otherwise.
		writer.WriteAttribute("", text.GetPosition().X).WriteAttribute("", TransformY(context, text.GetPosition().Y));
		if (text.GetCharSpacing() != 0f)
		{
			writer.WriteAttribute("", text.GetCharSpacing());
		}
		if (text.GetWordSpacing() != 0f)
		{
			writer.WriteAttribute("", text.GetWordSpacing());
		}
		writer.CloseStartTag().WriteText(text.GetText()).EndElement();
		return writer.GetOutput();
	}

	private static string BuildPolylinePath(int index, RenderContext2 context, IPointList points)
	{
		SvgWriter writer = new SvgWriter();
		for (int i = 0; i < points.GetPoints().Count; i++)
		{
			PointF point = (PointF)points.GetPoints()[i];
			// Only the first point of the child at index 0 starts with a move; every other point
			// draws a line, so consecutive point lists continue the same sub-path.
			if (index == 0 && i == 0)
			{
				writer.MoveTo(point);
			}
			else
			{
				writer.LineTo(point);
			}
		}
		return writer.GetOutput();
	}

	/// <summary>
	/// For each queued font, writes its id, the compressed font file as base64, and italic and bold
	/// flags taken from its descriptor.
	/// </summary>
	private string RenderFonts(Dictionary<string, EmfFont> fonts, int depth)
	{
		if (fonts == null || fonts.Count == 0)
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		foreach (KeyValuePair<string, EmfFont> pair in fonts)
		{
			builder.Append("" + Indent(depth) + "");
			builder.Append(pair.Key);
			builder.Append("");
			builder.Append(Convert.ToBase64String(ByteCompressor.Compress(pair.Value.GetDescriptor().GetFontFile().GetData())));
			builder.Append("");
			if (pair.Value.GetDescriptor().IsItalic())
			{
				builder.Append("");
			}
			if (pair.Value.GetDescriptor().IsBold())
			{
				builder.Append("");
			}
			builder.Append("");
		}
		return builder.ToString();
	}

	public SvgPageRenderer()
	{
		enabled = true;
		// -1 marks a dimension as not forced; BuildContent and RenderPage rely on this exact
		// value.
		forcedWidth = -1f;
		forcedHeight = -1f;
		fontPrefix = "";
		fontIds = new Dictionary<string, string>();
		embeddedFonts = new Dictionary<string, EmfFont>();
		definitions = "";
	}

	/// <summary>
	/// Mirrors the tree vertically in place so coordinates measured from the bottom of the page
	/// render correctly in SVG. The other visits read pageHeight, which the context visit sets.
	/// </summary>
	internal class YFlipVisitor : RenderState {
		public override void Visit(RenderContext2 context)
		{
			pageHeight = context.GetPageHeight();
		}

		public override void Visit(PdfText text)
		{
			// Text without a transform just has its y mirrored: on an 800-high page, y 100 becomes
			// 700.
			if (AffineMatrix3.AreEqual(text.Root(), null))
			{
				text.SetPosition(new PointF(text.GetPosition().X, pageHeight - text.GetPosition().Y));
				return;
			}
			// Prepending a mirror keeps glyphs upright in their local space, while the appended
			// mirror plus pageHeight offset moves the text to the flipped page position.
			text.Root().Multiply(new AffineMatrix3(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
			text.Root().Multiply(new AffineMatrix3(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
		}

		public override void Visit(ImageElement image)
		{
			SizeF sizeF = image.GetSize();
			// A negative height marks an image stored upside down, so its parent group gets a
			// vertical mirror, created from an identity matrix if it had no transform.
			if (sizeF.Height < 0f)
			{
				PdfAnnotation parent = image.GetParent() as PdfAnnotation;
				if (parent == null)
				{
					return;
				}
				if (AffineMatrix3.AreEqual(parent.Root(), null))
				{
					parent.SetDictionary(new AffineMatrix3());
				}
				parent.Root().Multiply(new AffineMatrix3(1f, 0f, 0f, -1f, 0f, 0f));
			}
		}

		public override void Visit(GraphicsPath3 path)
		{
			if (AffineMatrix3.AreEqual(path.Root(), null))
			{
				// Paths without a transform get an identity first, so the appended mirror y' =
				// pageHeight − y always has a matrix to act on.
				path.SetTransform(new AffineMatrix3(1f, 0f, 0f, 1f, 0f, 0f));
			}
			path.Root().Multiply(new AffineMatrix3(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
		}

		public override void Visit(PdfAnnotation annotation)
		{
			if (!AffineMatrix3.AreNotEqual(annotation.Root(), null))
			{
				return;
			}
			if (annotation.GetChildCount() != 1)
			{
				return;
			}
			ImageElement image = annotation.GetChild(0) as ImageElement;
			if (image != null)
			{
				// For a transformed group holding a single image, the prepended matrix scales the
				// image into a unit square and flips it within that square. The appended matrix
				// then mirrors the result onto the page.
				annotation.Root().Multiply(new AffineMatrix3(1f / image.GetSize().Width, 0f, 0f, -1f / image.GetSize().Height, 0f, 1f), MatrixOrder.Prepend);
				annotation.Root().Multiply(new AffineMatrix3(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
			}
		}

		private float pageHeight;
	}
}
