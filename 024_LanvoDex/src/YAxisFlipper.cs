/*
 * Serialises a PageSnapshot into SVG markup, which is either returned as a string or encoded as
 * UTF-8 and handed to an spr3251 writer. Each entry point builds a fresh SvgExporter and calls
 * BuildSvg. BuildSvg can first run YAxisFlipper over the page to mirror its coordinates, then
 * walks PageObject groups recursively through WriteGroup into WriteShape, WriteImage,
 * WritePolyline and WriteFormField. While the body is written, clip paths, gradients, patterns and
 * font faces collect in the definitions field and embeddedFonts, and BuildSvg emits them ahead of
 * the body once it is done. LabelCounter and FontSequence are static and keep growing across
 * exporters, while documentCounter is per thread and is reset only by ResetElementCounter.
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
using LanvoDex.Actions;
using LanvoDex.General.Paper.Svg;

internal class SvgExporter
{
	/// <summary>
	/// Culture passed to ToString for coordinates, sizes and matrix components, independent of the
	/// thread culture that BuildSvg swaps in.
	/// </summary>
	private static CultureInfo formatCulture;
	/// <summary>
	/// When set, image and pattern bytes are handed to this writer and referenced by the name it
	/// returns; when null they are embedded inline as base64. Only WritePage and WriteWithOptions
	/// set it.
	/// </summary>
	private spr3251 imageWriter;
	/// <summary>
	/// Set only by WriteWithOptions; when true the root size is written from the page size in one
	/// format call and the forced values are not used for it.
	/// </summary>
	private bool useFixedSize;
	private bool emitPaths;
	private bool useIndent;
	/// <summary>
	/// -1 means unset; any other value replaces the root width and scales first-level groups
	/// horizontally by forcedWidth / width.
	/// </summary>
	private float forcedWidth;
	private float forcedHeight;
	/// <summary>
	/// Per-exporter number given to each image or pattern tile handed to imageWriter; shared by
	/// WriteImage and both pattern branches of WriteShape.
	/// </summary>
	private int imageCounter;
	/// <summary>
	/// Each thread keeps its own count, which is incremented once per BuildSvg and written into the
	/// root element.
	/// </summary>
	[ThreadStatic]
	private static int documentCounter;
	/// <summary>
	/// Prefix for generated names of fonts that are not installed, combined with FontSequence in
	/// WriteFormField.
	/// </summary>
	private string fontPrefix;
	/// <summary>
	/// Static and never reset here, so generated font names keep counting across exporters and
	/// documents.
	/// </summary>
	internal static int FontSequence;
	/// <summary>
	/// Maps a requested font name to its generated name, so repeat uses of one missing font share a
	/// single embedded face.
	/// </summary>
	private Dictionary<string, string> fontNames;
	/// <summary>
	/// Generated font name to font data, consumed by WriteFontFaces when BuildSvg writes the
	/// definitions block.
	/// </summary>
	private Dictionary<string, BorderFlags> embeddedFonts;
	private static List<string> installedFontNames;
	/// <summary>
	/// Static id source for clip definitions; WriteGroup and WriteShape both increment it and reuse
	/// the new value for the reference.
	/// </summary>
	internal static int LabelCounter;
	/// <summary>
	/// Collects definition markup while the body is written. BuildSvg places it before the body and
	/// clears it in its finally block, and gradient and pattern ids are derived from its current
	/// length.
	/// </summary>
	private string definitions;

	/// <summary>
	/// Fills installedFontNames with the installed family names once per process; WriteFormField
	/// uses the list to decide whether a font must be embedded.
	/// </summary>
	static SvgExporter()
	{
		formatCulture = new CultureInfo(PdfNamedAction.b("", 6));
		documentCounter = 0;
		FontSequence = 0;
		installedFontNames = new List<string>();
		LabelCounter = 0;
		using (InstalledFontCollection fonts = new InstalledFontCollection())
		{
			foreach (FontFamily family in fonts.Families)
			{
				installedFontNames.Add(family.Name);
			}
		}
	}

	/// <summary>
	/// Width and height start at -1, the value BuildSvg tests for to mean no forced size.
	/// </summary>
	public SvgExporter()
	{
		emitPaths = true;
		forcedWidth = -1f;
		forcedHeight = -1f;
		fontPrefix = PdfNamedAction.b("", 13);
		fontNames = new Dictionary<string, string>();
		embeddedFonts = new Dictionary<string, BorderFlags>();
		definitions = "";
	}

	internal bool EmitPaths
	{
		get { return emitPaths; }
		set { emitPaths = value; }
	}

	internal bool UseIndent
	{
		get { return useIndent; }
		set { useIndent = value; }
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
	/// Exports with a writer attached, so images go to output instead of inline, then passes the
	/// UTF-8 bytes of the finished SVG to output. A null output throws ArgumentException before any
	/// work is done.
	/// </summary>
	public static void WritePage(ref PageSnapshot page, bool flipY, spr3251 output)
	{
		if (output == null)
		{
			throw new ArgumentException(PdfNamedAction.b("", 2));
		}
		SvgExporter exporter = new SvgExporter();
		exporter.imageWriter = output;
		string svg = exporter.BuildSvg(ref page, flipY);
		output.__n6b86b273ff34fce19d6b804e(Encoding.UTF8.GetBytes(svg), PdfNamedAction.b("", 2));
	}

	/// <summary>
	/// No imageWriter is set, so all image and pattern data end up inline as base64 in the returned
	/// string. Pass -1 for width or height to keep the page's own size.
	/// </summary>
	public static string ConvertPage(ref PageSnapshot page, bool flipY, bool emitPaths, bool useIndent, float width, float height)
	{
		SvgExporter exporter = new SvgExporter();
		exporter.EmitPaths = emitPaths;
		exporter.UseIndent = useIndent;
		exporter.ForcedWidth = width;
		exporter.ForcedHeight = height;
		return exporter.BuildSvg(ref page, flipY);
	}

	/// <summary>
	/// The options supply the writer (ahve), the fixed-size flag (ahvf) and the flip flag (ahvd); a
	/// null writer throws before the exporter is built.
	/// </summary>
	public static void WriteWithOptions(ref PageSnapshot page, spr3022 options)
	{
		if (options.ahve() == null)
		{
			throw new ArgumentException(PdfNamedAction.b("", 1));
		}
		SvgExporter exporter = new SvgExporter();
		exporter.imageWriter = options.ahve();
		exporter.useFixedSize = options.ahvf();
		string svg = exporter.BuildSvg(ref page, options.ahvd());
		options.ahve().__n6b86b273ff34fce19d6b804e(Encoding.UTF8.GetBytes(svg), PdfNamedAction.b("", 1));
	}

	/// <summary>
	/// Clears only the calling thread's documentCounter; other threads keep their counts.
	/// </summary>
	public static void ResetElementCounter()
	{
		documentCounter = 0;
	}

	/// <summary>
	/// Produces the full SVG text. The thread culture is swapped for the duration and restored in
	/// finally even on failure, and definitions is cleared there so a reused exporter starts empty.
	/// Flipping changes the snapshot's elements in place, so exporting the same snapshot twice with
	/// flipY applies the flip twice.
	/// </summary>
	internal string BuildSvg(ref PageSnapshot page, bool flipY)
	{
		CultureInfo previousCulture = null;
		try
		{
			previousCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo(PdfNamedAction.b("", 5));
			// The flip runs through the page's visitor method before any size is read or any
			// markup is written.
			if (flipY)
			{
				YAxisFlipper flipper = new YAxisFlipper();
				page.__n454f63ac30c8322997ef025e((ElementVisitor)flipper);
			}
			float width = page.RoundedWidth();
			float height = page.RoundedHeight();
			// Sizes below 300 are replaced: a 250×120 page becomes 600×300, while a 500×200 page
			// becomes 500×300.
			if (width < 300f)
			{
				width = 600f;
			}
			if (height < 300f)
			{
				height = 300f;
			}
			StringBuilder svg = new StringBuilder();
			if (EmitPaths)
			{
				svg.Append(PdfNamedAction.b("", 5));
				svg.Append(PdfNamedAction.b("", 5));
			}
			svg.Append(PdfNamedAction.b("", 5));
			// The counter is incremented before use, so the first document on a thread gets 1.
			documentCounter = documentCounter + 1;
			svg.Append(documentCounter).Append(PdfNamedAction.b("", 5));
			// Fixed size writes both page dimensions; otherwise each dimension uses its forced
			// value unless that value is -1.
			if (useFixedSize)
			{
				svg.AppendFormat(PdfNamedAction.b("", 5), width, height);
			}
			else
			{
				svg.AppendFormat(PdfNamedAction.b("", 5), forcedWidth == -1f ? width : forcedWidth);
				svg.AppendFormat(PdfNamedAction.b("", 5), forcedHeight == -1f ? height : forcedHeight);
			}
			svg.Append(PdfNamedAction.b("", 5));
			string body = "";
			// Top-level groups are indented one level inside the root element.
			int depth = 1;
			for (int index = 0; index < page.ihn(); index++)
			{
				if (page.ihm(index) is PageObject)
				{
					PageObject pageObject = (PageObject)page.ihm(index);
					// Only the first child, and only when its target fails the akpq check against
					// null, receives a uniform 1.3333334 scale matrix.
					if (TransformMatrix.akpq(pageObject.GetTarget(), null) && index == 0)
					{
						pageObject.SetTarget(new TransformMatrix(1.3333334f, 0f, 0f, 1.3333334f, 0f, 0f));
					}
					// With a forced size, the group's target gets the ratio: forcing width 1000 on
					// a 500-wide page passes 2 along x and 1 along y.
					if (forcedWidth != -1f)
					{
						pageObject.GetTarget().akpq(forcedWidth / width, 1f);
					}
					if (forcedHeight != -1f)
					{
						pageObject.GetTarget().akpq(1f, forcedHeight / height);
					}
					body = WriteGroup(page, pageObject, depth);
				}
			}
			if (useIndent)
			{
				body += PdfNamedAction.b("", 5);
			}
			// The definitions block is emitted only when the body produced definitions, and
			// embedded font faces are written inside it. The block comes before the body even
			// though it was filled while the body was generated.
			if (!string.IsNullOrEmpty(definitions))
			{
				svg.Append(string.Concat(Indent(depth), PdfNamedAction.b("", 5)));
				if (embeddedFonts != null && embeddedFonts.Count > 0)
				{
					svg.Append(string.Concat(Indent(depth + 1), PdfNamedAction.b("", 5)));
					svg.Append(WriteFontFaces(embeddedFonts, depth + 1));
					svg.Append(string.Concat(PdfNamedAction.b("", 5), Indent(depth + 1), PdfNamedAction.b("", 5)));
				}
				svg.Append(definitions);
				svg.Append(string.Concat(Indent(depth), PdfNamedAction.b("", 5)));
			}
			svg.Append(body);
			svg.Append(PdfNamedAction.b("", 5));
			return svg.ToString();
		}
		finally
		{
			definitions = string.Empty;
			if (previousCulture != null)
			{
				Thread.CurrentThread.CurrentCulture = previousCulture;
			}
		}
	}

	/// <summary>
	/// Repeats the unit string level times; a level of 0 or less yields an empty string.
	/// </summary>
	private static string Indent(int level)
	{
		string indent = "";
		for (int index = 0; index < level; index++)
		{
			indent += PdfNamedAction.b("", 3);
		}
		return indent;
	}

	/// <summary>
	/// Returns a bitmap of the area's size, with Convert.ToInt32 rounding to nearest and halves to
	/// even. The source is drawn shifted by -X,-Y so the area's top-left lands at the origin. For
	/// the area (10,20,50,30) the result is 50×30 pixels showing source pixels from (10,20).
	/// </summary>
	internal static Bitmap CropBitmap(Bitmap source, RectangleF area)
	{
		Bitmap result = new Bitmap(Convert.ToInt32(area.Width), Convert.ToInt32(area.Height));
		Graphics graphics = Graphics.FromImage(result);
		graphics.DrawImage(source, -area.X, -area.Y);
		return result;
	}

	/// <summary>
	/// Returns the six components as strings in formatCulture, in the order akph through akpm, for
	/// use as format arguments {0} to {5}.
	/// </summary>
	private static object[] MatrixValues(TransformMatrix matrix)
	{
		return new object[]
		{
			matrix.akph().ToString(formatCulture),
			matrix.akpi().ToString(formatCulture),
			matrix.akpj().ToString(formatCulture),
			matrix.akpk().ToString(formatCulture),
			matrix.akpl().ToString(formatCulture),
			matrix.akpm().ToString(formatCulture)
		};
	}

	/// <summary>
	/// Writes one image element at the image's location and size. Metafiles (WMF or EMF) are first
	/// rasterised to a bitmap of the same pixel size; other images are used as loaded.
	/// </summary>
	private string WriteImage(PaperImage image, int depth)
	{
		Image picture = Image.FromStream(new MemoryStream(image.Data));
		Bitmap bitmap = null;
		try
		{
			if (ImageFormat.Wmf.Equals(picture.RawFormat) || ImageFormat.Emf.Equals(picture.RawFormat))
			{
				bitmap = new Bitmap(picture, picture.Width, picture.Height);
			}
			else
			{
				// The cast makes bitmap the loaded image itself, so the finally block disposes it.
				bitmap = (Bitmap)picture;
			}
			StringBuilder element = new StringBuilder(string.Format(PdfNamedAction.b("", 8), Indent(depth)));
			float width = image.Size.Width;
			float height = image.Size.Height;
			element.Append(string.Format(PdfNamedAction.b("", 8), image.Location.X.ToString(formatCulture), image.Location.Y.ToString(formatCulture)));
			byte[] data;
			// Data is chosen in this order: a crop region that adbc() does not reject is cut out
			// and re-encoded as PNG; uncropped PNG input keeps its original bytes; anything else
			// is re-encoded as PNG.
			if (image.Container != null && !image.Container.adbc())
			{
				CropInfo crop = image.Container;
				GraphicsUnit unit = GraphicsUnit.Pixel;
				// Bounds are taken in pixels and mapped through the crop's adbf before cutting.
				RectangleF bounds = picture.GetBounds(ref unit);
				bounds = crop.adbf(bounds);
				using (Bitmap cropped = CropBitmap(bitmap, bounds))
				{
					MemoryStream stream = new MemoryStream();
					cropped.Save(stream, ImageFormat.Png);
					data = stream.ToArray();
				}
			}
			else if (ImageFormat.Png.Equals(picture.RawFormat))
			{
				data = image.Data;
			}
			else
			{
				MemoryStream stream = new MemoryStream();
				bitmap.Save(stream, ImageFormat.Png);
				data = stream.ToArray();
			}
			// Without a writer the PNG bytes are embedded as base64; with one, imageCounter
			// advances and the name the writer returns is referenced instead.
			if (imageWriter == null)
			{
				element.Append(PdfNamedAction.b("", 8));
				element.Append(PdfNamedAction.b("", 8));
				element.Append(PdfNamedAction.b("", 8));
				element.Append(string.Concat(Convert.ToBase64String(data), PdfNamedAction.b("", 8)));
			}
			else
			{
				imageCounter = imageCounter + 1;
				string imageName = imageWriter.__n5feceb66ffc86f38d952786c(data, SvgImageType.Png, string.Concat(PdfNamedAction.b("", 8), imageCounter, PdfNamedAction.b("", 8)));
				element.Append(PdfNamedAction.b("", 8)).Append(PdfNamedAction.b("", 8)).Append(imageName).Append(PdfNamedAction.b("", 8));
			}
			element.Append(string.Format(PdfNamedAction.b("", 8), width.ToString(formatCulture), height.ToString(formatCulture)));
			element.Append(PdfNamedAction.b("", 8));
			element.Append(PdfNamedAction.b("", 8));
			return element.ToString();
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
	/// Writes one group element at the given depth and recurses into nested PageObject children at
	/// depth + 1. A non-empty clip child becomes a definition written at fixed indents 2 and 3, and
	/// the group refers to it through the LabelCounter value just assigned.
	/// </summary>
	private string WriteGroup(PageSnapshot page, PageObject group, int depth)
	{
		if (group.__n4e07408562bedb8b60ce05c1() != null && group.__n4e07408562bedb8b60ce05c1().ihn() > 0)
		{
			LabelCounter++;
			definitions += string.Format(PdfNamedAction.b("", 19), Indent(2), string.Concat(PdfNamedAction.b("", 19), LabelCounter));
			definitions += WriteShape(page, group.__n4e07408562bedb8b60ce05c1(), false, 3);
			definitions += string.Format(PdfNamedAction.b("", 19), Indent(2));
		}
		spr5382 writer = new spr5382();
		writer.anro().anrm(depth).anrn();
		// The group's target matrix is written only when the akpo check against null passes.
		if (TransformMatrix.akpo(group.GetTarget(), null))
		{
			writer.anrm(group.GetTarget());
		}
		if (group.__n4e07408562bedb8b60ce05c1() != null && group.__n4e07408562bedb8b60ce05c1().ihn() > 0)
		{
			writer.anrl(string.Format(PdfNamedAction.b("", 19), string.Concat(PdfNamedAction.b("", 19), LabelCounter)));
		}
		writer.anrr();
		// Each child is tested against every type separately and appended in child order; a child
		// that matches none of the types is left out.
		for (int index = 0; index < group.ihn(); index++)
		{
			if (group.ihm(index) is BezierSegment)
			{
				writer.anrl(WriteSegmentElement(index, page, (BezierSegment)group.ihm(index), depth + 1));
			}
			if (group.ihm(index) is TextElement)
			{
				writer.anrl(WriteShape(page, (TextElement)group.ihm(index), true, depth + 1));
			}
			if (group.ihm(index) is PathElement)
			{
				writer.anrl(WritePolyline(page, (PathElement)group.ihm(index), depth + 1));
			}
			if (group.ihm(index) is FormFieldInfo)
			{
				writer.anrl(WriteFormField(page, (FormFieldInfo)group.ihm(index), depth + 1));
			}
			if (group.ihm(index) is PageObject)
			{
				writer.anrl(WriteGroup(page, (PageObject)group.ihm(index), depth + 1));
			}
			if (group.ihm(index) is PaperImage)
			{
				writer.anrl(WriteImage((PaperImage)group.ihm(index), depth + 1));
			}
			if (group.ihm(index) is LineSegment3)
			{
				writer.anrl(WriteShape(page, (LineSegment3)group.ihm(index), true, depth + 1));
			}
		}
		writer.anro().anrm(depth).anrs();
		return writer.anrq();
	}

	/// <summary>
	/// Wraps the path data of a single Bezier segment in its own element; through WritePathData,
	/// the index decides how the segment starts.
	/// </summary>
	private static string WriteSegmentElement(int index, PageSnapshot page, BezierSegment segment, int depth)
	{
		StringBuilder element = new StringBuilder(string.Format(PdfNamedAction.b("", 7), Indent(depth)));
		element.Append(string.Concat(WritePathData(index, page, segment), PdfNamedAction.b("", 7)));
		element.Append(PdfNamedAction.b("", 7));
		element.Append(PdfNamedAction.b("", 7));
		return element.ToString();
	}

	/// <summary>
	/// Returns y unchanged, so coordinates passed through it are written as stored in the snapshot.
	/// </summary>
	private static float MapY(PageSnapshot page, float y)
	{
		return y;
	}

	/// <summary>
	/// Passes the segment's four points (ashj, ashl, ashm, ashn) to the writer, with a flag that is
	/// false only for index 0.
	/// </summary>
	private static string WritePathData(int index, PageSnapshot page, BezierSegment segment)
	{
		spr5382 writer = new spr5382();
		writer.anrm(segment.aply().ashj(), segment.aply().ashl(), segment.aply().ashm(), segment.aply().ashn(), index != 0);
		return writer.anrq();
	}

	/// <summary>
	/// Adapts a LineSegment3 to the general overload: a two-point PathElement from Start to End
	/// inside a new TextElement that carries the line's style.
	/// </summary>
	private string WriteShape(PageSnapshot page, LineSegment3 line, bool applyStyle, int depth)
	{
		PathElement path = new PathElement(line.Start, line.End);
		TextElement shape = new TextElement(line.Style);
		shape.iho((IElement)path);
		return WriteShape(page, shape, applyStyle, depth);
	}

	/// <summary>
	/// Writes one path element. With applyStyle false, as for clip content, stroke, fill and
	/// opacity are skipped and only clipping, path data and transform are written. Gradients and
	/// patterns found in the style are appended to definitions and referenced by id.
	/// </summary>
	private string WriteShape(PageSnapshot page, TextElement shape, bool applyStyle, int depth)
	{
		StringBuilder element = new StringBuilder("");
		element.Append(string.Format(PdfNamedAction.b("", 6), Indent(depth)));
		if (applyStyle)
		{
			float strokeOpacity = 1f;
			float fillOpacity = 1f;
			// The stroke is handled only when a style and its stroke (yhr) both exist. Its kind
			// picks one of three branches, and a stroke of any other kind writes nothing.
			if (shape.ihx() != null && shape.ihx().yhr() != null)
			{
				if (shape.ihx().yhr() is Brush2 && ColorValue.aapp(((Brush2)shape.ihx().yhr()).aajg(), null))
				{
					Brush2 stroke = (Brush2)shape.ihx().yhr();
					element.Append(string.Concat(new string[]
					{
						PdfNamedAction.b("", 6),
						NumberFormat2.FormatIntegerSpec11Alt(stroke.aajg().aapl()),
						NumberFormat2.FormatIntegerSpec11Alt(stroke.aajg().aapm()),
						NumberFormat2.FormatIntegerSpec11Alt(stroke.aajg().aapn()),
						PdfNamedAction.b("", 6)
					}));
					element.Append(string.Format(PdfNamedAction.b("", 6), shape.ihx().yhk()));
					// Alpha is scaled by 255: an alpha of 128 gives 128/255 ≈ 0.502.
					if (stroke.aajg().aapk() != 1)
					{
						strokeOpacity = stroke.aajg().aapk() / 255f;
					}
					LineCap cap = shape.ihx().yhn();
					// Only Square and Round add text; other cap values write nothing.
					switch (cap)
					{
						case LineCap.Square:
							element.Append(PdfNamedAction.b("", 6));
							break;
						case LineCap.Round:
							element.Append(PdfNamedAction.b("", 6));
							break;
					}
					// Dash lengths are joined with a separator and formatted by Convert.ToString,
					// which follows the thread culture set in BuildSvg rather than formatCulture.
					if (shape.ihx().yhv().Length > 0)
					{
						element.Append(PdfNamedAction.b("", 6));
						for (int dash = 0; dash < shape.ihx().yhv().Length; dash++)
						{
							if (dash > 0)
							{
								element.Append(PdfNamedAction.b("", 6));
							}
							element.Append(Convert.ToString(shape.ihx().yhv()[dash]));
						}
						element.Append(PdfNamedAction.b("", 6));
					}
				}
				else if (shape.ihx().yhr() is FrameElement)
				{
					FrameElement frame = shape.ihx().yhr() as FrameElement;
					// The id is one more than the current length of definitions: with 0 characters
					// so far it is "1", and after definitions reaches 240 characters the next id
					// is "241".
					int nextId = definitions.Length + 1;
					string frameId = nextId.ToString();
					string frameText = string.Concat(Indent(1), PdfNamedAction.b("", 6));
					if (TransformMatrix.akpo(frame.reg(), null))
					{
						frameText = string.Concat(frameText, string.Format(PdfNamedAction.b("", 6), MatrixValues(frame.reg())));
					}
					// The frame's rectangle supplies Left, Bottom and Height, and its two colours
					// come from adat and adau through ColorHex.
					frameText = string.Concat(frameText, string.Format(PdfNamedAction.b("", 6), new object[]
					{
						frameId,
						frame.adar().Left.ToString(formatCulture),
						frame.adar().Bottom.ToString(formatCulture),
						frame.adar().Height.ToString(formatCulture)
					}));
					frameText += string.Format(PdfNamedAction.b("", 6), Indent(2), ColorHex(frame.adat()));
					frameText += string.Format(PdfNamedAction.b("", 6), Indent(2), ColorHex(frame.adau()));
					frameText += string.Format(PdfNamedAction.b("", 6), Indent(1));
					definitions = string.Concat(definitions, frameText, PdfNamedAction.b("", 6));
					element.Append(string.Format(PdfNamedAction.b("", 6), frameId));
				}
				else if (shape.ihx().yhr() is PsBrush)
				{
					PsBrush pattern = shape.ihx().yhr() as PsBrush;
					// The pattern tile is sized from the pixel dimensions that ImageReader.irw
					// reads from the pattern's image bytes.
					ImageBounds imageSize = ImageReader.irw(pattern.ren());
					RectangleF area = new RectangleF(0f, 0f, (float)imageSize.Width(), (float)imageSize.Height());
					int nextId = definitions.Length + 1;
					string patternId = nextId.ToString();
					StringBuilder patternText = new StringBuilder();
					patternText.Append(Indent(1)).Append(PdfNamedAction.b("", 6));
					if (TransformMatrix.akpo(pattern.reg(), null))
					{
						patternText.AppendFormat(PdfNamedAction.b("", 6), MatrixValues(pattern.reg()));
					}
					patternText.AppendFormat(PdfNamedAction.b("", 6), patternId, area.Width.ToString(formatCulture), area.Height.ToString(formatCulture));
					patternText.AppendFormat(PdfNamedAction.b("", 6), Indent(2));
					patternText.Append(PdfNamedAction.b("", 6));
					patternText.Append(string.Format(PdfNamedAction.b("", 6), area.Width.ToString(formatCulture), area.Height.ToString(formatCulture)));
					// As in WriteImage, the tile is inlined as base64 when there is no writer, and
					// is handed to the writer under a new imageCounter number when one is set.
					if (imageWriter == null)
					{
						patternText.Append(PdfNamedAction.b("", 6));
						patternText.Append(PdfNamedAction.b("", 6));
						patternText.Append(PdfNamedAction.b("", 6));
						patternText.Append(string.Concat(Convert.ToBase64String(pattern.ren()), PdfNamedAction.b("", 6)));
					}
					else
					{
						imageCounter = imageCounter + 1;
						string imageName = imageWriter.__n5feceb66ffc86f38d952786c(pattern.ren(), SvgImageType.Png, string.Concat(PdfNamedAction.b("", 6), imageCounter, PdfNamedAction.b("", 6)));
						patternText.Append(PdfNamedAction.b("", 6)).Append(PdfNamedAction.b("", 6)).Append(imageName).Append(PdfNamedAction.b("", 6));
					}
					patternText.Append(PdfNamedAction.b("", 6));
					patternText.AppendFormat(PdfNamedAction.b("", 6), Indent(1)).Append(PdfNamedAction.b("", 6));
					definitions += patternText.ToString();
					element.AppendFormat(PdfNamedAction.b("", 6), patternId);
				}
			}
			else
			{
				element.Append(PdfNamedAction.b("", 6));
			}

			// A null fill writes a fixed value, and a Brush2 writes its colour and fill mode.
			// FrameElement and PsBrush fills become definitions in the same way as the stroke
			// ones.
			if (shape.ihy() == null)
			{
				element.Append(PdfNamedAction.b("", 6));
			}
			else if (shape.ihy() is Brush2)
			{
				Brush2 fill = (Brush2)shape.ihy();
				element.Append(string.Format(PdfNamedAction.b("", 6), NumberFormat2.FormatIntegerSpec11Alt(fill.aajg().aapl()), NumberFormat2.FormatIntegerSpec11Alt(fill.aajg().aapm()), NumberFormat2.FormatIntegerSpec11Alt(fill.aajg().aapn())));
				if (fill.aajg().aapk() != 1)
				{
					fillOpacity = fill.aajg().aapk() / 255f;
				}
				FillMode mode = shape.iia();
				switch (mode)
				{
					case FillMode.Alternate:
						element.Append(PdfNamedAction.b("", 6));
						break;
					case FillMode.Winding:
						element.Append(PdfNamedAction.b("", 6));
						break;
				}
			}
			else if (shape.ihy() is FrameElement)
			{
				FrameElement gradient = shape.ihy() as FrameElement;
				int nextId = definitions.Length + 1;
				string gradientId = nextId.ToString();
				string gradientText = string.Concat(Indent(1), PdfNamedAction.b("", 6));
				if (TransformMatrix.akpo(gradient.reg(), null))
				{
					gradientText = string.Concat(gradientText, string.Format(PdfNamedAction.b("", 6), MatrixValues(gradient.reg())));
				}
				// A stored angle of 0 is written back to the gradient as 360, so 0 and 360 give
				// the same result; the gradient object itself is changed.
				if (gradient.adas() == 0d)
				{
					gradient.adas(360d);
				}
				// The angle is shifted by 180, and its range decides which end of the vector gets
				// the cosine and sine. An angle of 225 gives 45, start (0.7071, 0.7071) and end
				// (0, 0). An angle of 0 becomes 360, which gives 180, end (1, 0) and start (0, 0).
				double angle = gradient.adas() - 180d;
				double toRadians = 0.017453292519943295;
				double startX = 0d;
				double startY = 0d;
				double endX = 0d;
				double endY = 0d;
				if (angle >= 0d && angle <= 90d)
				{
					startX = Math.Cos(angle * toRadians);
					startY = Math.Sin(angle * toRadians);
				}
				else if (angle > 90d && angle <= 180d)
				{
					endX = Math.Cos((180d - angle) * toRadians);
					endY = Math.Sin((180d - angle) * toRadians);
				}
				else if (angle > 180d && angle <= 270d)
				{
					endX = Math.Cos((angle - 180d) * toRadians);
					endY = Math.Sin((angle - 180d) * toRadians);
				}
				else
				{
					startX = Math.Cos(angle * toRadians);
					endX = Math.Abs(Math.Sin(angle * toRadians));
				}
				// The values are cast to decimal before formatting, so tiny results such as cos
				// 90° (about 6.1E-17) print as plain digits rather than in exponent notation.
				gradientText = string.Concat(gradientText, string.Format(PdfNamedAction.b("", 6), new object[]
				{
					gradientId,
					((decimal)startX).ToString(formatCulture),
					((decimal)startY).ToString(formatCulture),
					((decimal)endX).ToString(formatCulture),
					((decimal)endY).ToString(formatCulture)
				}));
				// With explicit stops (wco), each stop gives a colour and an offset; without them,
				// the two colours adat and adau are written as channel lists joined by a
				// separator.
				if (gradient.wco() != null)
				{
					for (int stop = 0; stop < gradient.wco().Length; stop++)
					{
						gradientText += string.Format(PdfNamedAction.b("", 6), Indent(2), ColorHex(gradient.wco()[stop].ret()), gradient.wco()[stop].reu());
					}
				}
				else
				{
					gradientText = string.Concat(gradientText, string.Format(PdfNamedAction.b("", 6), string.Concat(new object[]
					{
						gradient.adat().aapl(),
						PdfNamedAction.b("", 6),
						gradient.adat().aapm(),
						PdfNamedAction.b("", 6),
						gradient.adat().aapn()
					})));
					gradientText = string.Concat(gradientText, string.Format(PdfNamedAction.b("", 6), string.Concat(new object[]
					{
						gradient.adau().aapl(),
						PdfNamedAction.b("", 6),
						gradient.adau().aapm(),
						PdfNamedAction.b("", 6),
						gradient.adau().aapn()
					})));
				}
				gradientText += string.Format(PdfNamedAction.b("", 6), Indent(1));
				definitions = string.Concat(definitions, gradientText, PdfNamedAction.b("", 6));
				element.Append(string.Format(PdfNamedAction.b("", 6), gradientId));
			}
			else if (shape.ihy() is PsBrush)
			{
				PsBrush pattern = shape.ihy() as PsBrush;
				ImageBounds imageSize = ImageReader.irw(pattern.ren());
				RectangleF area = new RectangleF(0f, 0f, (float)imageSize.Width(), (float)imageSize.Height());
				int nextId = definitions.Length + 1;
				string patternId = nextId.ToString();
				StringBuilder patternText = new StringBuilder();
				patternText.Append(Indent(1)).Append(PdfNamedAction.b("", 6));
				if (TransformMatrix.akpo(pattern.reg(), null))
				{
					patternText.AppendFormat(PdfNamedAction.b("", 6), MatrixValues(pattern.reg()));
				}
				patternText.AppendFormat(PdfNamedAction.b("", 6), patternId, area.Width.ToString(formatCulture), area.Height.ToString(formatCulture));
				patternText.AppendFormat(PdfNamedAction.b("", 6), Indent(2));
				patternText.Append(PdfNamedAction.b("", 6));
				patternText.Append(string.Format(PdfNamedAction.b("", 6), area.Width.ToString(formatCulture), area.Height.ToString(formatCulture)));
				if (imageWriter == null)
				{
					patternText.Append(PdfNamedAction.b("", 6));
					patternText.Append(PdfNamedAction.b("", 6));
					patternText.Append(PdfNamedAction.b("", 6));
					patternText.Append(string.Concat(Convert.ToBase64String(pattern.ren()), PdfNamedAction.b("", 6)));
				}
				else
				{
					imageCounter = imageCounter + 1;
					string imageName = imageWriter.__n5feceb66ffc86f38d952786c(pattern.ren(), SvgImageType.Png, string.Concat(PdfNamedAction.b("", 6), imageCounter, PdfNamedAction.b("", 6)));
					patternText.Append(PdfNamedAction.b("", 6)).Append(PdfNamedAction.b("", 6)).Append(imageName).Append(PdfNamedAction.b("", 6));
				}
				patternText.Append(PdfNamedAction.b("", 6));
				patternText.AppendFormat(PdfNamedAction.b("", 6), Indent(1)).Append(PdfNamedAction.b("", 6));
				definitions += patternText.ToString();
				element.AppendFormat(PdfNamedAction.b("", 6), patternId);
			}

			// When stroke and fill opacity match and are not 1, one combined value is written
			// using the thread culture; otherwise each opacity that is not 1 is written on its own
			// with formatCulture.
			if (strokeOpacity == fillOpacity && fillOpacity != 1f)
			{
				element.Append(string.Format(PdfNamedAction.b("", 6), fillOpacity));
			}
			else
			{
				if (strokeOpacity != 1f)
				{
					element.Append(string.Format(PdfNamedAction.b("", 6), strokeOpacity.ToString(formatCulture)));
				}
				if (fillOpacity != 1f)
				{
					element.Append(string.Format(PdfNamedAction.b("", 6), fillOpacity.ToString(formatCulture)));
				}
			}
		}

		// A clip shape gets a fresh LabelCounter id. The reference goes on this element, and the
		// clip definition, written recursively without style two levels deeper, goes into
		// definitions.
		if (shape.__n4e07408562bedb8b60ce05c1() != null)
		{
			LabelCounter++;
			element.Append(string.Format(PdfNamedAction.b("", 6), LabelCounter));
			definitions += string.Format(PdfNamedAction.b("", 6), Indent(depth + 1), LabelCounter);
			definitions += WriteShape(page, shape.__n4e07408562bedb8b60ce05c1(), false, depth + 2);
			definitions += string.Format(PdfNamedAction.b("", 6), Indent(depth + 1));
		}
		element.Append(PdfNamedAction.b("", 6));
		// FigurePath parts are numbered from 0 within their figure, so each figure's first part
		// starts afresh, and a closed figure appends a closing string. Loose segments use their
		// index in the shape instead.
		for (int index = 0; index < shape.ihn(); index++)
		{
			if (shape.ihm(index) is FigurePath)
			{
				FigurePath figure = (FigurePath)shape.ihm(index);
				for (int part = 0; part < figure.ihn(); part++)
				{
					if (figure.ihm(part) is BezierSegment)
					{
						element.Append(WritePathData(part, page, (BezierSegment)figure.ihm(part)));
					}
					if (figure.ihm(part) is PathElement)
					{
						element.Append(WritePathData(part, page, (PathElement)figure.ihm(part)));
					}
				}
				if (figure.IsClosed())
				{
					element.Append(PdfNamedAction.b("", 6));
				}
			}
			else
			{
				if (shape.ihm(index) is BezierSegment)
				{
					element.Append(WritePathData(index, page, (BezierSegment)shape.ihm(index)));
				}
				if (shape.ihm(index) is PathElement)
				{
					element.Append(WritePathData(index, page, (PathElement)shape.ihm(index)));
				}
			}
		}
		element.Append(PdfNamedAction.b("", 6));
		// The shape's own matrix is written only when the akpo check against null passes.
		if (TransformMatrix.akpo(shape.__nd4735e3a265e16eee03f5971(), null))
		{
			element.Append(string.Format(PdfNamedAction.b("", 6), MatrixValues(shape.__nd4735e3a265e16eee03f5971())));
		}
		element.Append(PdfNamedAction.b("", 6));
		return element.ToString();
	}

	/// <summary>
	/// Formats each point's X and Y with formatCulture into one string in point order; Y passes
	/// through MapY and so stays unchanged.
	/// </summary>
	private static string FormatPoints(PageSnapshot page, PathElement path)
	{
		StringBuilder points = new StringBuilder("");
		for (int index = 0; index < path.acti().Count; index++)
		{
			PointF point = (PointF)path.acti()[index];
			float y = MapY(page, point.Y);
			points.Append(string.Format(PdfNamedAction.b("", 15), point.X.ToString(formatCulture), y.ToString(formatCulture)));
		}
		return points.ToString();
	}

	/// <summary>
	/// Builds a polyline element from all points of the path at the given indent, followed by three
	/// fixed strings.
	/// </summary>
	private static string WritePolyline(PageSnapshot page, PathElement path, int depth)
	{
		string element = string.Format(PdfNamedAction.b("", 2), Indent(depth), FormatPoints(page, path));
		element += PdfNamedAction.b("", 2);
		element += PdfNamedAction.b("", 2);
		element += PdfNamedAction.b("", 2);
		return element;
	}

	/// <summary>
	/// Concatenates a fixed prefix with the channel values aapl, aapm and aapn, each formatted by
	/// NumberFormat2.FormatIntegerSpec11Alt; alpha is not included.
	/// </summary>
	private static string ColorHex(ColorValue color)
	{
		string text = PdfNamedAction.b("", 19);
		text += NumberFormat2.FormatIntegerSpec11Alt(color.aapl());
		text += NumberFormat2.FormatIntegerSpec11Alt(color.aapm());
		text += NumberFormat2.FormatIntegerSpec11Alt(color.aapn());
		return text;
	}

	/// <summary>
	/// Writes a text element for a field, or returns an empty string when ijn() is true or the
	/// field text contains a fixed marker string. Installed fonts are referenced by their own name;
	/// others get a generated name and are queued in embeddedFonts for WriteFontFaces.
	/// </summary>
	private string WriteFormField(PageSnapshot page, FormFieldInfo field, int depth)
	{
		if (field.ijn())
		{
			return string.Empty;
		}
		if (field.__n6affdae3b3c1aa6aa7689e9b().Contains(PdfNamedAction.b("", 4)))
		{
			return string.Empty;
		}
		spr5382 writer = new spr5382();
		writer.anro().anrm(depth).anrt();
		spr2403 textStyle = writer.anru();
		textStyle.agel(field.iiz());
		Font font = new Font(field.iix().yiq(), field.iix().yir());
		string fontName = field.iix().yiq();
		// font.Name is the family GDI+ actually resolved for the request, which can differ from
		// it, so a match on that name counts only when it is not the excluded name.
		if (installedFontNames.Contains(fontName) || (installedFontNames.Contains(font.Name) && font.Name != PdfNamedAction.b("", 4)))
		{
			textStyle.agen(fontName);
		}
		else
		{
			if (!fontNames.ContainsKey(fontName))
			{
				// FontSequence is read before it is incremented, so the first generated name in
				// the process uses 0. A later field with the same missing font reuses the entry
				// instead of adding a duplicate key.
				fontNames.Add(fontName, string.Format(PdfNamedAction.b("", 4), fontPrefix, FontSequence++));
				embeddedFonts.Add(fontNames[fontName], field.iix());
			}
			textStyle.agen(fontNames[fontName]);
		}
		if (field.iix().yij().wfu())
		{
			textStyle.agel(PdfNamedAction.b("", 4));
		}
		if (field.iix().yij().wft())
		{
			textStyle.ageo(PdfNamedAction.b("", 4));
		}
		textStyle.agel().anrm(PdfNamedAction.b("", 4), field.iix().yir());
		if (TransformMatrix.akpo(field.__nd4735e3a265e16eee03f5971(), null))
		{
			writer.anrm(field.__nd4735e3a265e16eee03f5971());
		}
		// The position comes from iiy. Its Y passes through MapY and is therefore written as
		// stored, already flipped if BuildSvg ran YAxisFlipper.
		PointF location = field.iiy();
		spr5382 positioned = writer.anrm(PdfNamedAction.b("", 4), location.X);
		positioned.anrm(PdfNamedAction.b("", 4), MapY(page, field.iiy().Y));
		// The two optional values iji and ijj are written only when they are non-zero.
		if (field.iji() != 0f)
		{
			writer.anrm(PdfNamedAction.b("", 4), field.iji());
		}
		if (field.ijj() != 0f)
		{
			writer.anrm(PdfNamedAction.b("", 4), field.ijj());
		}
		writer.anrr().anrn(field.__n6affdae3b3c1aa6aa7689e9b()).anrs();
		return writer.anrq();
	}

	/// <summary>
	/// Only point 0 of element 0 goes through anrm; every other point, including the first point of
	/// later elements, goes through anrl.
	/// </summary>
	private static string WritePathData(int index, PageSnapshot page, PathElement path)
	{
		spr5382 writer = new spr5382();
		for (int point = 0; point < path.acti().Count; point++)
		{
			PointF location = (PointF)path.acti()[point];
			if (index == 0 && point == 0)
			{
				writer.anrm(location);
			}
			else
			{
				writer.anrl(location);
			}
		}
		return writer.anrq();
	}

	/// <summary>
	/// For each embedded font, writes its generated name and the base64 of the bytes
	/// FontExtractor.ExtractFont returns for that font's data, adding extra strings when the wft
	/// and wfu flags are set. Dictionary enumeration order decides the output order.
	/// </summary>
	private string WriteFontFaces(Dictionary<string, BorderFlags> fonts, int depth)
	{
		if (fonts == null || fonts.Count == 0)
		{
			return string.Empty;
		}
		StringBuilder faces = new StringBuilder();
		foreach (KeyValuePair<string, BorderFlags> entry in fonts)
		{
			faces.Append(PdfNamedAction.b("", 4) + Indent(depth) + PdfNamedAction.b("", 4));
			faces.Append(entry.Key);
			faces.Append(PdfNamedAction.b("", 4));
			faces.Append(Convert.ToBase64String(FontExtractor.ExtractFont(entry.Value.yij().wgt().__n4e07408562bedb8b60ce05c1())));
			faces.Append(PdfNamedAction.b("", 4));
			if (entry.Value.yij().wft())
			{
				faces.Append(PdfNamedAction.b("", 4));
			}
			if (entry.Value.yij().wfu())
			{
				faces.Append(PdfNamedAction.b("", 4));
			}
			faces.Append(PdfNamedAction.b("", 4));
		}
		return faces.ToString();
	}

	/// <summary>
	/// A visitor that rewrites positions and matrices in place to mirror the page vertically.
	/// pageHeight is set only by Visit(PageSnapshot) and is 0 until that runs.
	/// </summary>
	internal class YAxisFlipper : ElementVisitor
	{
		private float pageHeight;

		public override void Visit(PageSnapshot A_0)
		{
			pageHeight = A_0.Height();
		}

		/// <summary>
		/// In the akpq branch only the anchor moves: y becomes pageHeight - y, so 100 on a 792-high
		/// page becomes 692. Otherwise a plain mirror is prepended and a mirror offset by
		/// pageHeight is appended around the field's existing transform.
		/// </summary>
		public override void Visit(FormFieldInfo A_0)
		{
			if (TransformMatrix.akpq(A_0.__nd4735e3a265e16eee03f5971(), null))
			{
				A_0.iiy(new PointF(A_0.iiy().X, pageHeight - A_0.iiy().Y));
				return;
			}
			A_0.__nd4735e3a265e16eee03f5971().akpo(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
			A_0.__nd4735e3a265e16eee03f5971().akpo(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
		}

		/// <summary>
		/// An image with negative height adds a plain mirror to its owning PageObject's target,
		/// creating a target first when akpq finds none. Images whose owner is not a PageObject, or
		/// whose height is not negative, are left alone.
		/// </summary>
		public override void Visit(PaperImage A_0)
		{
			SizeF size = A_0.Size;
			if (size.Height < 0f)
			{
				PageObject owner = A_0.ihk() as PageObject;
				if (owner != null)
				{
					if (TransformMatrix.akpq(owner.GetTarget(), null))
					{
						owner.SetTarget(new TransformMatrix());
					}
					owner.GetTarget().akpq(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f));
				}
			}
		}

		/// <summary>
		/// A shape without a transform first gets an identity matrix through ihx; the page mirror
		/// is then appended, mapping y to pageHeight - y after the shape's own transform.
		/// </summary>
		public override void Visit(TextElement A_0)
		{
			if (TransformMatrix.akpq(A_0.__nd4735e3a265e16eee03f5971(), null))
			{
				A_0.ihx(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
			}
			A_0.__nd4735e3a265e16eee03f5971().akpo(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
		}

		/// <summary>
		/// A group holding exactly one image and a transform is rebased: the prepended matrix maps
		/// the image box to a unit square with y reversed, and the page mirror is then appended.
		/// For a 200×100 image, (0,0) maps to (0,1) and (200,100) maps to (1,0).
		/// </summary>
		public override void Visit(PageObject A_0)
		{
			if (TransformMatrix.akpo(A_0.GetTarget(), null) && A_0.ihn() == 1 && A_0.ihm(0) is PaperImage)
			{
				PaperImage image = A_0.ihm(0) as PaperImage;
				A_0.GetTarget().akpo(new TransformMatrix(1f / image.Size.Width, 0f, 0f, -1f / image.Size.Height, 0f, 1f), MatrixOrder.Prepend);
				A_0.GetTarget().akpo(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
			}
		}
	}
}
