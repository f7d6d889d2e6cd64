/*
 * Writes a fixed-page description through a ContentStream3 writer. WritePage opens the page,
 * writes its size and index attributes and adds a 4/3 scale transform. WriteElement, WriteShape,
 * WriteText and WriteDestination then each write one element's attributes and geometry, and
 * EndContent closes the page. isStandalone decides which call opens the page, adds attributes, and
 * changes how the page closes and how jump links are formatted. WriteState records whether
 * graphics state was written, so Flush writes the closing part only in that case.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class FixedPageWriter
{
	/// <summary>
	/// Lower bound for page width and height, in the units that sprῆ.ToPixels returns.
	/// </summary>
	private const double MinPageSize = 48d;

	private readonly PageContext context;

	private readonly ContentStream3 writer;

	private readonly bool isStandalone;

	/// <summary>
	/// When true, geometry is written with ArrayFormatter; otherwise it is written as
	/// PathDataWriter fill-path strings.
	/// </summary>
	internal bool ClipToBounds;

	private int pageIndex;

	private bool stateWritten;

	internal FixedPageWriter(PageContext context, ContentStream3 writer, bool isStandalone)
	{
		this.context = context;
		this.writer = writer;
		this.isStandalone = isStandalone;
	}

	/// <summary>
	/// Leaves the page open; EndContent must be called after all of the page's elements.
	/// </summary>
	internal void WritePage(int pageIndex, float width, float height)
	{
		this.pageIndex = pageIndex;
		if (isStandalone)
		{
			writer.ᜇ("-");
		}
		else
		{
			writer.ᜉ("-");
		}
		if (isStandalone)
		{
			writer.ᜀ("-", "-");
			writer.ᜀ("-", "-");
		}
		writer.ᜀ("-", "-");
		writer.ᜀ("-", ClampPageSize(width));
		writer.ᜀ("-", ClampPageSize(height));
		writer.ᜀ("-", string.Format("-", pageIndex));
		// The name comment is written only for standalone output whose name passes the
		// NameComparer check.
		if (NameComparer.ᜋ(context.ᜄ().ᜀ()) && isStandalone)
		{
			writer.ᜃ().WriteComment(string.Format("-", context.ᜄ().ᜀ()));
		}
		writer.ᜉ("-");
		TransformMatrix2 scale = new TransformMatrix2();
		// Prepending a uniform 4/3 scale makes every coordinate written later scale by that
		// factor.
		scale.ᜁ(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
		writer.ᜀ("-", scale);
	}

	private static double ClampPageSize(float size)
	{
		double pixels = sprῆ.ToPixels(size);
		// The negated comparison also turns NaN into 48; a size that converts to 30 gives 48, and
		// one that converts to 100 stays 100.
		if (!(pixels > MinPageSize))
		{
			return MinPageSize;
		}
		return pixels;
	}

	/// <summary>
	/// In non-standalone mode this closes the two elements that WritePage opened with ᜉ. In
	/// standalone mode it closes one and then calls ᜂ.
	/// </summary>
	internal void EndContent()
	{
		writer.ᜄ();
		if (isStandalone)
		{
			writer.ᜂ();
			return;
		}
		writer.ᜄ();
	}

	/// <summary>
	/// Opens an element and leaves it open, even on the early returns; the caller must close it
	/// with EndBlock.
	/// </summary>
	internal void WriteElement(ContentStream element)
	{
		writer.ᜉ("-");
		if (element.ᜁ() != null)
		{
			RegisterHyperlink(element.ᜁ());
			writer.ᜀ("-", GetHyperlinkTarget(element.ᜁ()));
		}
		if (TransformMatrix2.ᜀ(element.ᜀ(), (TransformMatrix2)null))
		{
			// With a nonzero qrh, and a first child that is a ShapePath with an sprᩬ outline, the
			// ᜊ component of the transform is shifted by the X offset that matrix.ᜁ computes.
			if (element.ᜀ().qrh() != 0f)
			{
				sprᮤ group = element;
				if (group != null && group.ᜋ() > 0)
				{
					ShapePath firstPath = group.ᜀ(0) as ShapePath;
					if (firstPath != null && firstPath.Outline() is sprᩬ)
					{
						TransformMatrix2 matrix = element.ᜀ();
						PointF offset = matrix.ᜁ(matrix.qrh());
						element.ᜀ(new TransformMatrix2(matrix.ᜐ(), matrix.qrh(), matrix.qri(), matrix.ᜌ(), matrix.ᜊ() + offset.X, matrix.ᜍ()));
					}
				}
			}
			writer.ᜀ("-", element.ᜀ());
		}
		// Elements that ElementTester rejects keep their attributes but get no geometry.
		if (!ElementTester.ᜀ((ElementFilter)element))
		{
			return;
		}
		if (element.ᜃ() != null && element.ᜃ().ᜊ().Count > 0)
		{
			ArrayList figures = element.ᜃ().ᜊ();
			PathFigure2 firstFigure = (PathFigure2)figures[0];
			// A first point beyond 1e7 on either axis, for example X = 2e7, skips the geometry.
			if (Math.Abs(firstFigure.ᜂ().X) > 1e7)
			{
				return;
			}
			if (Math.Abs(firstFigure.ᜂ().Y) > 1e7)
			{
				return;
			}
		}
		if (ClipToBounds)
		{
			ArrayFormatter formatter = new ArrayFormatter();
			writer.ᜀ("-", formatter.ᜀ(element.ᜃ(), true));
			return;
		}
		PathDataWriter pathWriter = new PathDataWriter();
		writer.ᜀ("-", pathWriter.ConvertFillPath(element.ᜃ()));
	}

	internal void EndBlock()
	{
		writer.ᜄ();
	}

	internal void WriteState(ShapePath path)
	{
		stateWritten = GraphicsStateWriter.ᜀ(writer, context, path, ClipToBounds);
	}

	internal void Flush()
	{
		if (stateWritten)
		{
			GraphicsStateWriter.ᜀ((DocumentInfoTarget)writer);
		}
	}

	/// <summary>
	/// Clips to a rectangle built from ᜁ and ᜊ, writes the optional masked image, then writes the
	/// image data in a nested element and closes both elements.
	/// </summary>
	internal void WriteShape(BitmapElement element)
	{
		writer.ᜉ("-");
		if (element.ᜃ() != null)
		{
			RegisterHyperlink(element.ᜃ());
			writer.ᜀ("-", GetHyperlinkTarget(element.ᜃ()));
		}
		ShapePath bounds = ShapePath.FromRectangleFigure(new RectangleF(element.ᜁ(), element.ᜊ()));
		if (ClipToBounds)
		{
			ArrayFormatter formatter = new ArrayFormatter();
			writer.ᜀ("-", formatter.ᜀ(bounds, false));
		}
		else
		{
			PathDataWriter pathWriter = new PathDataWriter();
			writer.ᜀ("-", pathWriter.ConvertFillPath(bounds));
		}
		if (element.ᜇ() != null)
		{
			// WriteMaskedImage opens and closes its own element before the plain image is written.
			WriteMaskedImage(element);
		}
		writer.ᜉ("-");
		sprỲ.WriteImageData(writer, context, element.ᜉ(), element.ᜄ(), element.ᜂ(), WrapMode.Clamp, (TransformMatrix2)null);
		writer.ᜄ();
		writer.ᜄ();
	}

	internal void WriteText(FloatingElement element)
	{
		string text = writer.ᜈ(element.__n9ba8e90e2376b82eff7294a5());
		text = context.ᜀ(element.ᜑ().ᜊ(), text);
		string fontName = context.ᜁ(element.ᜑ().ᜊ(), text);
		// If the mapped text fails the NameComparer check, nothing is written and no element is
		// opened.
		if (!NameComparer.ᜋ(text))
		{
			return;
		}
		// Text that begins with this prefix has the prefix added a second time.
		if (text.StartsWith("-"))
		{
			text = "-" + text;
		}
		writer.ᜉ("-");
		writer.ᜀ("-", element.ᜀ().X);
		writer.ᜀ("-", element.ᜀ().Y);
		writer.ᜀ("-", text);
		if (element.ᜈ() != null)
		{
			NameEncoder encoder = new NameEncoder(element.ᜈ());
			writer.ᜀ("-", encoder.ᜀ(element.ᜑ().ᜐ()));
		}
		if (element.ᜇ() != "")
		{
			writer.ᜀ("-", element.ᜇ());
		}
		if (NameComparer.ᜋ(fontName))
		{
			writer.ᜀ("-", fontName);
		}
		// Uses gkd unless it reports ᜇ, then ᜍ, and falls back to Color2.ᜋ when both report ᜇ.
		Color2 color;
		if (!element.gkd().ᜇ())
		{
			color = element.gkd();
		}
		else if (element.ᜍ().ᜇ())
		{
			color = Color2.ᜋ;
		}
		else
		{
			color = element.ᜍ();
		}
		writer.ᜀ("-", color);
		writer.ᜀ("-", element.ᜑ().ᜐ());
		string fontUri = context.ᜀ(element.ᜑ().ᜊ());
		writer.ᜀ("-", fontUri);
		string simulation = GetStyleSimulation(element.ᜑ());
		if (NameComparer.ᜋ(simulation))
		{
			writer.ᜀ("-", simulation);
		}
		if (TransformMatrix2.ᜀ(element.ᜃ(), (TransformMatrix2)null))
		{
			writer.ᜀ("-", element.ᜃ());
		}
		if (element.ᜐ() != null)
		{
			if (ClipToBounds)
			{
				ArrayFormatter formatter = new ArrayFormatter();
				writer.ᜀ("-", formatter.ᜀ(element.ᜐ(), true));
			}
			else
			{
				PathDataWriter pathWriter = new PathDataWriter();
				writer.ᜀ("-", pathWriter.ConvertFillPath(element.ᜐ()));
			}
		}
		if (element.ᜆ() != null)
		{
			RegisterHyperlink(element.ᜆ());
			writer.ᜀ("-", GetHyperlinkTarget(element.ᜆ()));
		}
		writer.ᜄ();
	}

	/// <summary>
	/// The element is opened and closed here, so it needs no EndBlock.
	/// </summary>
	internal void WriteDestination(string name, PointF location)
	{
		writer.ᜉ("-");
		writer.ᜀ("-", name);
		string data = string.Format("-", sprᴖ.FormatFloatPattern16(location.X), sprᴖ.FormatFloatPattern16(location.Y));
		writer.ᜀ("-", data);
		writer.ᜀ("-", Color2.Empty2);
		writer.ᜄ();
	}

	/// <summary>
	/// Both flags give the combined value and one flag gives its own value. With neither flag the
	/// result is an empty string, which WriteText skips.
	/// </summary>
	private static string GetStyleSimulation(CodeKey key)
	{
		if (key.ᜋ() && key.ᜍ())
		{
			return "-";
		}
		if (key.ᜋ())
		{
			return "-";
		}
		if (key.ᜍ())
		{
			return "-";
		}
		return "";
	}

	private string GetHyperlinkTarget(PsHyperlink link)
	{
		if (!link.IsJump())
		{
			return link.Target();
		}
		// Jump links are resolved through context.ᜁ and formatted differently in standalone mode.
		string format = isStandalone ? "-" : "-";
		return string.Format(format, context.ᜁ(link.Target()));
	}

	private void WriteMaskedImage(BitmapElement element)
	{
		writer.ᜉ("-");
		// The mask is applied to a decoded copy, which is then re-encoded as PNG bytes; both the
		// image and the stream are disposed afterwards.
		using (RasterImage image = new RasterImage(element.ᜉ()))
		{
			image.ApplyMask(element.ᜇ());
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, LanvoDex.General.Paper.Base.FileFormat.Png);
				sprỲ.WriteImageData(writer, context, stream.ToArray(), element.ᜄ(), element.ᜂ(), WrapMode.Clamp, (TransformMatrix2)null);
			}
		}
		writer.ᜄ();
	}

	private void RegisterHyperlink(PsHyperlink link)
	{
	}
}
