/*
 * Converts XPS page content into PDF resources: images, fonts, brushes, colors and coordinates.
 * Images, TrueType fonts and font streams are kept in the shared cache object, and ICC color
 * spaces in colorSpaces, so repeated references reuse one instance. Sizes and points pass through
 * ToPoints, which rescales 1/96-inch XPS units to 1/72-inch PDF points. CreateBrush sends color
 * text to resource lookup, ICC parsing or HTML color parsing, and ParseBrush with Clamp01
 * normalizes each numeric component. Dispose drops the renderer's references and disposes the
 * current matrix.
 */
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

internal partial class XpsPageRenderer : IDisposable
{
	/// <summary>
	/// Returns the cached image for the path, or decodes it from the part stream and stores it.
	/// Paths whose extension equals the tested string return null and are never cached, so they are
	/// checked again on every call.
	/// </summary>
	private PdfImage LoadImage(string imagePath)
	{
		PdfImage pdfImage;
		if (!this.cache.Images().ContainsKey(imagePath))
		{
			if (System.IO.Path.GetExtension(imagePath) == PdfNamedAction.b("", 11))
			{
				pdfImage = null;
			}
			else
			{
				// The image is stored only after FromStream returns, so a decode that throws
				// leaves nothing in the cache.
				pdfImage = PdfImage.FromStream(this.cache.GetPartStream(imagePath));
				this.cache.Images()[imagePath] = pdfImage;
			}
		}
		else
		{
			pdfImage = this.cache.Images()[imagePath];
		}
		return pdfImage;
	}

	/// <summary>
	/// Resolves a PDF font for a glyph run. An embedded font named by FontUri takes precedence over
	/// DeviceFontName, and null is returned when neither is set.
	/// </summary>
	private PdfFontBase CreateFont(Glyphs glyphs)
	{
		PdfTrueTypeFont pdfTrueTypeFont = null;
		bool isStreamCached = glyphs.FontUri != null && this.cache.PartStreams().ContainsKey(glyphs.FontUri);
		bool hasDeviceFont = glyphs.DeviceFontName != null;
		System.Drawing.Font font = null;
		float emSize = this.ToPoints(glyphs.FontRenderingEmSize);
		System.Drawing.FontStyle fontStyle = this.ToFontStyle(glyphs.StyleSimulations);
		string fontUri = glyphs.FontUri;
		if (fontUri != null)
		{
			// Font instances are keyed by the URI and em size concatenated as text, so URI "u" at
			// size 9 gives key "u9" and each size gets its own font object. The raw stream is
			// keyed by URI alone and shared across sizes.
			bool isFontCached = this.cache.TrueTypeFonts().ContainsKey(fontUri + emSize);
			if (isFontCached)
			{
				pdfTrueTypeFont = this.cache.TrueTypeFonts()[fontUri + emSize];
			}
			else if (isStreamCached)
			{
				// An earlier font construction may have read the shared stream, so its position is
				// rewound before reuse.
				MemoryStream memoryStream = (MemoryStream)this.cache.PartStreams()[fontUri];
				memoryStream.Position = 0L;
				memoryStream.Position = 0L;
				pdfTrueTypeFont = new PdfTrueTypeFont(memoryStream, emSize, fontUri);
				this.cache.TrueTypeFonts().Add(fontUri + emSize, pdfTrueTypeFont);
			}
			else
			{
				// On the first use of this URI, the stream is fetched once and stored in both
				// caches, so later sizes take the branch above.
				MemoryStream fontStream = (MemoryStream)this.cache.GetFontStream(fontUri);
				fontStream.Position = 0L;
				fontStream.Position = 0L;
				pdfTrueTypeFont = new PdfTrueTypeFont(fontStream, emSize, fontUri);
				this.cache.PartStreams().Add(fontUri, fontStream);
				this.cache.TrueTypeFonts().Add(fontUri + emSize, pdfTrueTypeFont);
			}
		}
		else if (hasDeviceFont)
		{
			// Device fonts are built through System.Drawing and are not cached, so each call
			// creates a new Font.
			font = new System.Drawing.Font(glyphs.DeviceFontName, emSize, fontStyle);
			pdfTrueTypeFont = new PdfTrueTypeFont(font, true);
		}
		return pdfTrueTypeFont;
	}

	/// <summary>
	/// Wraps the bytes in a byte-array source, casts the result of the service chain to
	/// TrueTypeFont and writes it through ContentWriter into a memory stream. The returned array is
	/// that rewritten output, not the input.
	/// </summary>
	private byte[] TransformBytes(byte[] data)
	{
		byte[] array = data;
		TrueTypeFont font = (TrueTypeFont)ServiceLocator.amya().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c((KeyedObject)FontInfoProvider.ogx(), (IByteSource)new ByteArrayStreamSource(array));
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			ContentWriter writer = ContentWriter.aeun((ContentStream4)font, memoryStream);
			writer.aeun();
			data = memoryStream.ToArray();
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return data;
	}

	/// <summary>
	/// Maps an XPS brush attribute to a PDF brush; null input yields null.
	/// </summary>
	private PdfBrush CreateBrush(string value)
	{
		bool isNull = value == null;
		PdfBrush result;
		if (isNull)
		{
			result = null;
		}
		else
		{
			PdfBrush pdfBrush = null;
			bool isResource = value.Contains(PdfNamedAction.b("", 11));
			if (isResource)
			{
				// Transparent stays as the result when the resource holds a brush kind other than
				// solid, linear gradient or radial gradient.
				pdfBrush = PdfBrushes.Transparent;
				LanvoDex.Exporting.XPS.Schema.Brush brush = this.FindResourceByKey(value) as LanvoDex.Exporting.XPS.Schema.Brush;
				bool isSolid = brush.Item is SolidColorBrush;
				if (isSolid)
				{
					pdfBrush = new PdfSolidBrush(new PdfRGBColor(this.ParseColor((brush.Item as SolidColorBrush).Color)));
				}
				else
				{
					bool isLinear = brush.Item is LinearGradientBrush;
					if (isLinear)
					{
						pdfBrush = this.CreateLinearGradientBrush(brush.Item as LinearGradientBrush);
					}
					else
					{
						bool isRadial = brush.Item is RadialGradientBrush;
						if (isRadial)
						{
							pdfBrush = this.CreateRadialGradientBrush(brush.Item as RadialGradientBrush);
						}
					}
				}
			}
			else
			{
				// ICC colors are parsed with a local alpha that is then discarded, so their
				// opacity does not reach the returned brush.
				bool isIcc = value.StartsWith(PdfNamedAction.b("", 11));
				if (isIcc)
				{
					double alpha = 1.0;
					pdfBrush = this.ParseIccBrush(value, ref alpha);
				}
				else
				{
					// Any other text goes to ColorTranslator.FromHtml, which accepts forms such as
					// #RRGGBB and known color names.
					pdfBrush = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(value)));
				}
			}
			result = pdfBrush;
		}
		return result;
	}

	/// <summary>
	/// Only the three exact simulation values map to a style; any other value, including no
	/// simulation, gives Regular.
	/// </summary>
	private System.Drawing.FontStyle ToFontStyle(StyleSimulations simulations)
	{
		System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
		StyleSimulations styleSimulations = simulations;
		if (styleSimulations != StyleSimulations.ItalicSimulation)
		{
			if (styleSimulations != StyleSimulations.BoldSimulation)
			{
				if (styleSimulations == StyleSimulations.BoldItalicSimulation)
				{
					result = (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
				}
			}
			else
			{
				result = System.Drawing.FontStyle.Bold;
			}
		}
		else
		{
			result = System.Drawing.FontStyle.Italic;
		}
		return result;
	}

	/// <summary>
	/// Each PDF style flag is tested separately and ORed in, so Bold|Underline becomes
	/// FontStyle.Bold|FontStyle.Underline.
	/// </summary>
	private System.Drawing.FontStyle ToFontStyleFlags(PdfFontStyle style)
	{
		System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
		bool isStrikeout = (style & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout;
		if (isStrikeout)
		{
			result |= System.Drawing.FontStyle.Strikeout;
		}
		bool isUnderline = (style & PdfFontStyle.Underline) == PdfFontStyle.Underline;
		if (isUnderline)
		{
			result |= System.Drawing.FontStyle.Underline;
		}
		bool isBold = (style & PdfFontStyle.Bold) == PdfFontStyle.Bold;
		if (isBold)
		{
			result |= System.Drawing.FontStyle.Bold;
		}
		bool isItalic = (style & PdfFontStyle.Italic) == PdfFontStyle.Italic;
		if (isItalic)
		{
			result |= System.Drawing.FontStyle.Italic;
		}
		return result;
	}

	/// <summary>
	/// Converts 1/96-inch units to 1/72-inch points: 96 becomes 72 and 16 becomes 12.
	/// </summary>
	private float ToPoints(double value)
	{
		return (float)value * 72f / 96f;
	}

	private PointF ConvertPoint(PointF point)
	{
		return new PointF(this.ToPoints((double)point.X), this.ToPoints((double)point.Y));
	}

	/// <summary>
	/// Scans the private font families in order for an exact, case-sensitive name match and returns
	/// the first index, or -1 when no name matches.
	/// </summary>
	private int FindFontFamilyIndex(string familyName)
	{
		int result = -1;
		int i = 0;
		while (i < this.GetPrivateFonts().Families.Length)
		{
			bool found = this.GetPrivateFonts().Families[i].Name == familyName;
			if (found)
			{
				result = i;
				break;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// Parses a comma-separated numeric color after removing a marker string. Four values are read
	/// as alpha, red, green and blue; three are read as red, green and blue with alpha 1. Text
	/// without commas falls back to FromHtml.
	/// </summary>
	private System.Drawing.Color ParseColor(string value)
	{
		string text = value.Replace(PdfNamedAction.b("", 15), string.Empty);
		string[] parts = text.Split(new char[]
		{
			','
		});
		System.Drawing.Color result = System.Drawing.Color.Empty;
		bool hasComponents = parts != null && parts.Length > 1;
		if (hasComponents)
		{
			int index = 0;
			double[] components = new double[4];
			components[0] = this.Clamp01((parts.Length == 4) ? XpsPageRenderer.ParseBrush(parts[index++]) : 1.0);
			components[1] = this.Clamp01(XpsPageRenderer.ParseBrush(parts[index++]));
			components[2] = this.Clamp01(XpsPageRenderer.ParseBrush(parts[index++]));
			components[3] = this.Clamp01(XpsPageRenderer.ParseBrush(parts[index++]));
			// Each 0..1 component is multiplied by 256 and truncated, with exactly 1.0 mapped to
			// 255 because 256 is outside FromArgb's 0..255 range. For example, 0.5 gives 128 and
			// 0.999 gives 255.
			int alpha = (int)((components[0] == 1.0) ? 255.0 : (components[0] * 256.0));
			int red = (int)((components[1] == 1.0) ? 255.0 : (components[1] * 256.0));
			int green = (int)((components[2] == 1.0) ? 255.0 : (components[2] * 256.0));
			int blue = (int)((components[3] == 1.0) ? 255.0 : (components[3] * 256.0));
			result = System.Drawing.Color.FromArgb(alpha, red, green, blue);
		}
		else
		{
			result = ColorTranslator.FromHtml(value);
		}
		return result;
	}

	/// <summary>
	/// Parses with the invariant culture so a dot is always the decimal separator; when TryParse
	/// fails it leaves 0, which is returned.
	/// </summary>
	internal static float ParseFloat(string value)
	{
		float result;
		if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
		{
			result = float.Parse(value, CultureInfo.InvariantCulture);
		}
		return result;
	}

	/// <summary>
	/// Works like ParseFloat but returns a double; text that does not parse yields 0.
	/// </summary>
	internal static double ParseBrush(string value)
	{
		double result;
		if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
		{
			result = double.Parse(value, CultureInfo.InvariantCulture);
		}
		return result;
	}

	/// <summary>
	/// Limits a value to 0..1: 1.3 becomes 1.0, -0.2 becomes 0.0 and 0.4 is kept.
	/// </summary>
	internal double Clamp01(double value)
	{
		bool isAbove = value > 1.0;
		double result;
		if (isAbove)
		{
			result = 1.0;
		}
		else
		{
			bool isBelow = value < 0.0;
			if (isBelow)
			{
				result = 0.0;
			}
			else
			{
				result = value;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds an ICC-based solid brush from space-separated text whose second token is the profile
	/// part path and whose third is a comma list. The first list value is alpha, written to the ref
	/// argument, and the rest are color components. Returns null when the prefix check fails or the
	/// profile part is not found.
	/// </summary>
	internal PdfBrush ParseIccBrush(string value, ref double alpha)
	{
		PdfSolidBrush result = null;
		bool isIcc = value.StartsWith(PdfNamedAction.b("", 6));
		if (!isIcc)
		{
			return result;
		}
		string[] parts = value.Split(new char[]
		{
			' '
		});
		string profilePath = parts[1];
		byte[] data = null;
		PdfICCColorSpace iccColorSpace = null;
		int partIndex = this.cache.FindPartIndex(profilePath);
		if (partIndex == -1)
		{
			return result;
		}
		string[] values = parts[2].Split(new char[]
		{
			','
		});
		int valueCount = values.Length;
		// Looks for an existing color space whose key methods zll and zln match the part index and
		// the component count, which is the value count minus alpha.
		foreach (KeyValuePair<ColorSpaceKey, PdfICCColorSpace> keyValuePair in this.colorSpaces)
		{
			bool matches = keyValuePair.Key.zll() == partIndex && keyValuePair.Key.zln() == valueCount - 1;
			if (matches)
			{
				iccColorSpace = keyValuePair.Value;
				break;
			}
		}
		bool isMissing = iccColorSpace == null;
		if (isMissing)
		{
			MemoryStream memoryStream = this.cache.ReadMarkupStream(profilePath) as MemoryStream;
			data = memoryStream.ToArray();
			iccColorSpace = new PdfICCColorSpace();
			iccColorSpace.ProfileData = data;
			// Five values mean alpha plus four components, so the space gets a CMYK alternate with
			// four components; other counts keep the new color space's own component count.
			bool isCmyk = valueCount == 5;
			if (isCmyk)
			{
				iccColorSpace.AlternateColorSpace = new PdfDeviceColorSpace(PdfColorSpace.CMYK);
				iccColorSpace.ColorComponents = 4;
			}
			// The new space is stored under a key built from the part index, the profile bytes and
			// the component count.
			this.colorSpaces.Add(new ColorSpaceKey(partIndex, data, valueCount - 1), iccColorSpace);
		}
		// For example, the values 1,0.2,0.4,0.6 set alpha to 1 and the components to 0.2, 0.4 and
		// 0.6, each clamped to 0..1.
		double[] components = new double[(int)iccColorSpace.ColorComponents];
		alpha = this.Clamp01(XpsPageRenderer.ParseBrush(values[0]));
		PdfICCColor color = new PdfICCColor(iccColorSpace);
		for (int i = 1; i < valueCount; i++)
		{
			components[i - 1] = this.Clamp01(XpsPageRenderer.ParseBrush(values[i]));
		}
		color.ColorComponents = components;
		result = new PdfSolidBrush(color);
		return result;
	}

	/// <summary>
	/// Throws ArgumentException for a null or empty array. Otherwise it returns false as soon as
	/// any X or Y lies outside roughly the Int32 range (about ±2.147e9), and true when every point
	/// fits.
	/// </summary>
	private bool AllPointsFinite(PointF[] points)
	{
		bool result = true;
		bool isNull = points == null;
		if (isNull)
		{
			throw new ArgumentException(PdfNamedAction.b("", 1));
		}
		bool isEmpty = points.Length < 1;
		if (isEmpty)
		{
			throw new ArgumentException(PdfNamedAction.b("", 1));
		}
		else
		{
			PointF[] array = points;
			for (int i = 0; i < array.Length; i++)
			{
				PointF pointF = array[i];
				bool xOutOfRange = pointF.X < -2.14748365E+09f || pointF.X > 2147483600f;
				if (xOutOfRange)
				{
					result = false;
					break;
				}
				bool yOutOfRange = pointF.Y < -2.14748365E+09f || pointF.Y > 2147483600f;
				if (yOutOfRange)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Drops the references to the page, cache, canvas and unit converter without disposing them;
	/// only currentMatrix is disposed, and a second call finds it null and skips it.
	/// </summary>
	public void Dispose()
	{
		this.fixedPage = null;
		this.page = null;
		this.cache = null;
		this.canvas = null;
		this.unitConvertor = null;
		if (this.currentMatrix != null)
		{
			this.currentMatrix.Dispose();
			this.currentMatrix = null;
		}
	}
}
