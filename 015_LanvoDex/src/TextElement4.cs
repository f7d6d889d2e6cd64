/*
 * Builds a drawable text element in the constructor. It resolves font metrics from a static cache
 * of embedded TrueType fonts, or else from a supplied or shared font cache, then picks colours and
 * measures the text. It builds a TextElement5 and gives it either a plain location or a full
 * transform. Count returns that element, and ClearCache empties the cache shared by all instances.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;

internal class TextElement4 : FontLayout, IDrawable
{
	private static readonly Hashtable metricsCache;

	public TextElement4(LayerContext context, string text, ValueBase[] values, byte[] data, int index, double width, Hashtable resources, double height, LanvoDex.General.Render.ViewLayer.Entities.FontFlags flags, double reserved, double tint, ITransformMatrix matrix, bool option, bool skipLayout, ITextRun run, FontCache3 cache, bool useDefaultColors)
		: base(context, text, values, data, index, width, resources, height, flags, tint, matrix, option, skipLayout, run, cache)
	{
		int num = 15;
		if (skipLayout)
		{
			return;
		}
		if (context == null)
		{
			throw new ArgumentNullException("rendering");
		}
		if (data == null)
		{
			throw new ArgumentNullException("rendering");
		}
		// Clones the path state so that making a negative horizontal scale positive leaves the
		// context unchanged; GetFontSize still reads the context, so the size keeps its sign.
		ITextState textState = (ITextState)context.Paths().Clone();
		if (textState.HorizontalScale() < 0.0)
		{
			textState.SetHorizontalScale(Math.Abs(textState.HorizontalScale()));
		}
		string fontName;
		if (Content.Name() == null)
		{
			fontName = PdfNamedAction.b("", num);
		}
		else
		{
			fontName = Content.Name();
		}
		float fontSize = GetFontSize(context);
		// A negative size marks mirrored text: it is made positive here, and a (1,0,0,-1) flip is
		// prepended to the transform later.
		bool flipped = fontSize < 0f;
		if (flipped)
		{
			fontSize = Math.Abs(fontSize);
		}
		FontStyle style = GraphicsConverter.ToDrawingFontStyle(Content.Style());
		PostScriptLayer layer = (object)context as PostScriptLayer;
		ScaledFont metrics = null;
		// Embedded metrics are tried only for a PostScriptLayer using embedded fonts with a named
		// OpenTypeFace; the key combines name, size and style.
		if (layer != null && layer.UseEmbeddedFonts && Content.Name() != null && (object)Content is OpenTypeFace)
		{
			string key = string.Format(PdfNamedAction.b("", num), Content.Name(), fontSize, Content.Style());
			if (metricsCache.ContainsKey(key))
			{
				metrics = metricsCache[key] as ScaledFont;
			}
			else
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					try
					{
						OpenTypeFace font = (object)Content as OpenTypeFace;
						// Parses the encoding's first file as TrueType. Any failure is swallowed,
						// which leaves metrics null for the fallback and caches nothing, so the
						// load is retried next time.
						if (font.Encoding() != null)
						{
							FileEntry entry = font.Encoding().Files()[0];
							DataUtilities.CopyStream(entry.Source.OpenStream(), memoryStream);
							StreamSource source = new StreamContentSource(memoryStream.ToArray());
							TrueTypeFontReader reader = new TrueTypeFontReader();
							FontDescriptor descriptor = reader.Load(source, Content.Name());
							metrics = new ScaledFont(fontSize, style, descriptor);
							metricsCache[key] = metrics;
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}
		if (metrics == null)
		{
			// With no caller-supplied cache, the shared PdfFontCache instance is used.
			if (cache == null)
			{
				metrics = PdfFontCache.GetInstance().GetFont(fontName, fontSize, style);
			}
			else
			{
				metrics = cache.GetFont(fontName, fontSize, style);
			}
		}
		ArgbColor fillColor = null;
		ArgbColor strokeColor = null;
		if (useDefaultColors)
		{
			strokeColor = new ArgbColor(0, 2, 2, 2);
			fillColor = new ArgbColor(0, 2, 2, 2);
		}
		else
		{
			strokeColor = GraphicsConverter.ToRgbColor(context.Graphics().StrokeColor(), 1.0);
			fillColor = GraphicsConverter.ToRgbColor(context.Graphics().FillColor(), 1.0);
		}
		SizeF sizeF = metrics.MeasureSize(text);
		// A nonzero width replaces the measured one, scaled by the text and current matrix scales:
		// 100 * 0.5 * 2 gives 100.
		if (width != 0.0)
		{
			sizeF.Width = (float)ScaleWidth(width, context);
		}
		metrics.Style;
		element = new TextElement5(metrics, fillColor, strokeColor, GetOffset(context), text, sizeF, (float)textState.CharSpacing(), (float)textState.Rise());
		context.Graphics().Reset();
		TransformMatrix origin = Origin.NativeMatrix() as TransformMatrix;
		// Cloning keeps Origin unchanged while the flip, current matrix and word spacing are
		// folded in.
		TransformMatrix transform = origin.Clone();
		if (flipped)
		{
			transform.Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
		}
		transform.Multiply(context.Graphics().CurrentMatrix().NativeMatrix() as TransformMatrix, MatrixOrder.Append);
		// WordSpacing acts as a percentage horizontal stretch: 150, or -150, prepends an x scale
		// of 1.5.
		if (textState.WordSpacing() != 100.0)
		{
			transform.Multiply(new TransformMatrix((float)(Math.Abs(textState.WordSpacing()) / 100.0), 0f, 0f, 1f, 0f, 0f), MatrixOrder.Prepend);
		}
		// An identity linear part needs only the offsets as a location; any other matrix is set
		// whole.
		if (transform.M11() == 1f && transform.M12() == 0f && transform.M21() == 0f && transform.M22() == 1f)
		{
			element.Location(new PointF(transform.OffsetX(), transform.OffsetY()));
		}
		else
		{
			element.Transform(transform);
		}
		element.IsVisible(useDefaultColors);
	}

	internal static void ClearCache()
	{
		metricsCache.Clear();
	}

	private PointF GetOffset(LayerContext context)
	{
		return new PointF(0f, 0f);
	}

	private float GetFontSize(LayerContext context)
	{
		return (float)context.Paths().HorizontalScale();
	}

	private double ScaleWidth(double lineWidth, LayerContext context)
	{
		return lineWidth * context.Paths().TextMatrix().Scale() * context.Graphics().CurrentMatrix().Scale();
	}

	public override string ToString5()
	{
		int num = 13;
		return string.Format(PdfNamedAction.b("\0\0\0\0", num), Name, MinX, MinY, Origin.TranslateY(), Origin.Rotation());
	}

	public object Count()
	{
		return element;
	}

	static TextElement4()
	{
		metricsCache = new Hashtable();
	}
}
