/*
 * Turns DER-encoded private key bytes into a System.Security.Cryptography.RSA, and builds text
 * runs from font metrics for drawing strings. PrivateKeyInfo reads its fields once in the
 * constructor; GetRsa then parses KeyData again and sizes every RSA field from the modulus length.
 * PackedPoint, RectBounds and ByteConstants are small value helpers. FontEntity chooses metrics (a
 * static cache filled from embedded font data, or a fallback source), measures the string and
 * hands ITextRun a position or a full matrix.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Security.Cryptography;
class PrivateKeyInfo
{
	private int version;

	private string algorithm;

	private System.Collections.ArrayList attributes = new System.Collections.ArrayList();

	private byte[] keyData;

	public int Version()
	{
		return version;
	}

	public string Algorithm()
	{
		return algorithm;
	}

	public System.Collections.ArrayList Attributes()
	{
		return attributes;
	}

	public byte[] KeyData()
	{
		return keyData;
	}

	/// <summary>
	/// Removes at most one leading zero byte, e.g. a 257-byte array starting with 0 becomes 256
	/// bytes. An empty array throws IndexOutOfRangeException at data[0].
	/// </summary>
	private byte[] TrimLeadingZero(byte[] data)
	{
		int num = 0;
		if (data[0] == 0)
		{
			num = 1;
		}
		byte[] array = new byte[data.Length - num];
		System.Array.Copy(data, num, array, 0, array.Length);
		return array;
	}

	/// <summary>
	/// Equal length returns the same array instance. A longer array loses only one leading zero, so
	/// the result can still exceed length. A shorter one is right-aligned with zero fill, e.g. 3
	/// bytes into length 5 land at offsets 2 to 4; the copy count simplifies to data.Length.
	/// </summary>
	private byte[] PadToLength(byte[] data, int length)
	{
		byte[] array;
		if (data.Length == length)
		{
			return data;
		}
		if (data.Length > length)
		{
			return TrimLeadingZero(data);
		}
		array = new byte[length];
		System.Array.Copy(data, 0, array, length - data.Length, length - (length - data.Length));
		return array;
	}

	public PrivateKeyInfo(byte[] inputData)
	{
		DerReader reader = new DerReader(inputData);
		// version keeps only byte 0 of what reader.ᜁ(0).ᜎ() returns.
		version = reader.ᜁ(0).ᜎ()[0];
		DerReader algorithmReader = reader.ᜁ(1);
		algorithm = algorithmReader.ᜁ(0).ᜏ();
		DerReader keyReader = reader.ᜁ(2);
		keyData = keyReader.ᜎ();
		int num;
		DerReader attributeReader;
		// Attributes are collected only when gur() reports more than three elements; otherwise the
		// list stays empty.
		if (reader.gur() > 3)
		{
			attributeReader = reader.ᜁ(3);
			for (num = 0; num < attributeReader.gur(); num++)
			{
				attributes.Add(attributeReader.ᜁ(num));
			}
		}
	}

	public System.Security.Cryptography.RSA GetRsa()
	{
		RSAParameters rSAParameters = default(RSAParameters);
		DerReader reader = new DerReader(KeyData());
		// Fewer than nine elements from gur() falls through to the exception below.
		if (reader.gur() >= 9)
		{
			rSAParameters.Modulus = TrimLeadingZero(reader.ᜁ(1).ᜎ());
			// The CRT values are sized from the modulus, e.g. a 256-byte modulus gives 256 for D
			// and 128 for P, Q, DP, DQ and InverseQ. RSA.ImportParameters expects those lengths,
			// so an unpadded shorter value would be rejected.
			int num = rSAParameters.Modulus.Length;
			int num2 = num >> 1;
			rSAParameters.D = PadToLength(reader.ᜁ(3).ᜎ(), num);
			rSAParameters.DP = PadToLength(reader.ᜁ(6).ᜎ(), num2);
			rSAParameters.DQ = PadToLength(reader.ᜁ(7).ᜎ(), num2);
			// Exponent is only trimmed, never padded, since its length is independent of the
			// modulus.
			rSAParameters.Exponent = TrimLeadingZero(reader.ᜁ(2).ᜎ());
			rSAParameters.InverseQ = PadToLength(reader.ᜁ(8).ᜎ(), num2);
			rSAParameters.P = PadToLength(reader.ᜁ(4).ᜎ(), num2);
			rSAParameters.Q = PadToLength(reader.ᜁ(5).ᜎ(), num2);
			System.Security.Cryptography.RSA rSA = System.Security.Cryptography.RSA.Create();
			rSA.ImportParameters(rSAParameters);
			return rSA;
		}
		throw new System.Exception("Unrecognized OCSP response format");
	}
}
internal struct PackedPoint
{
	public int X;

	public int Y;

	public PackedPoint(int x, int y)
	{
		X = x;
		Y = y;
	}

	/// <summary>
	/// X takes the low 16 bits and is always 0 to 65535, while Y uses an arithmetic shift and keeps
	/// the sign. For example, 0x00030002 gives (2, 3) and -1 gives (65535, -1).
	/// </summary>
	public PackedPoint(int packed)
	{
		X = packed & 0xFFFF;
		Y = packed >> 16;
	}

	public static Point ToPoint(PackedPoint point)
	{
		return new Point(point.X, point.Y);
	}

	public static PointF ToPointF(PackedPoint point)
	{
		return new PointF(point.X, point.Y);
	}

	public static PackedPoint FromPoint(Point point)
	{
		return new PackedPoint(point.X, point.Y);
	}
}
internal struct RectBounds
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public RectBounds(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	/// <summary>
	/// Width and Height go negative when Right is less than Left or Bottom is less than Top; no
	/// normalisation is done.
	/// </summary>
	public int Width()
	{
		return Right - Left;
	}

	public int Height()
	{
		return Bottom - Top;
	}

	public Point Location()
	{
		return new Point(Left, Top);
	}

	public System.Drawing.Size Size()
	{
		return new System.Drawing.Size(Width(), Height());
	}

	public override string ToString()
	{
		return string.Format("{0}, {1}", Location(), Size());
	}

	public static Rectangle ToRectangle(RectBounds bounds)
	{
		return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
	}

	public static RectangleF ToRectangleF(RectBounds bounds)
	{
		return RectangleF.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
	}

	public static System.Drawing.Size ToSize(RectBounds bounds)
	{
		return new System.Drawing.Size(bounds.Right - bounds.Left, bounds.Bottom - bounds.Top);
	}

	/// <summary>
	/// Rectangle.Right and Bottom are X+Width and Y+Height, so ToRectangle gives back the same
	/// rectangle.
	/// </summary>
	public static RectBounds FromRectangle(Rectangle rectangle)
	{
		return new RectBounds
		{
			Left = rectangle.Left,
			Right = rectangle.Right,
			Top = rectangle.Top,
			Bottom = rectangle.Bottom
		};
	}
}
/// <summary>
/// Each call returns a new array, so a caller may change it without affecting others. Zero and
/// ZeroValue both give {0}, and One and OneValue both give {1}.
/// </summary>
internal struct ByteConstants
{
	internal byte[] Zero()
	{
		byte[] array = new byte[1];
		return array;
	}

	internal byte[] One()
	{
		return new byte[1] { 1 };
	}

	internal byte[] Two()
	{
		return new byte[1] { 2 };
	}

	internal byte[] Three()
	{
		return new byte[1] { 3 };
	}

	internal byte[] Four()
	{
		return new byte[1] { 4 };
	}

	internal byte[] Five()
	{
		return new byte[1] { 5 };
	}

	internal byte[] Six()
	{
		return new byte[1] { 6 };
	}

	internal byte[] Seven()
	{
		return new byte[1] { 7 };
	}

	internal byte[] Eight()
	{
		return new byte[1] { 8 };
	}

	internal byte[] OneValue()
	{
		return new byte[1] { 1 };
	}

	internal byte[] ZeroValue()
	{
		byte[] array = new byte[1];
		return array;
	}

	internal byte[] AllOnesBytes()
	{
		return new byte[4] { 255, 255, 255, 255 };
	}
}
internal class FontEntity : bqs, spr᪷
{
	private readonly ITextRun textRun;

	/// <summary>
	/// Static and shared by all instances until ClearCache. It is filled only from embedded font
	/// data, keyed by name, size and style.
	/// </summary>
	private static readonly Hashtable metricsCache;

	public FontEntity(auy graphics, string str, CacheKey[] fonts, byte[] charGlyph, int charGlyphStartIndex, double charSpacing, Hashtable TjYValues, double horizontalScaling, LanvoDex.General.Render.ViewLayer.Entities.FontFlags fontStyle, double size, double scale, spr᷿ renderMode, bool forNonEmbeddedFont, bool embedSubset, IFontHost brush, agt uniBrush, bool needCalNeuTextRenderBox = false)
		: base(graphics, str, fonts, charGlyph, charGlyphStartIndex, charSpacing, TjYValues, horizontalScaling, fontStyle, scale, renderMode, forNonEmbeddedFont, embedSubset, brush, uniBrush)
	{
		// With embedSubset the constructor stops after the base call, so textRun stays null and
		// Renderer returns null. The null checks below are skipped too.
		if (embedSubset)
		{
			return;
		}
		if (graphics == null)
		{
			throw new System.ArgumentNullException("graphics");
		}
		if (charGlyph == null)
		{
			throw new System.ArgumentNullException("charGlyph");
		}
		ty textState = (ty)graphics.ᜨ().Clone();
		// A negative value is replaced by its absolute value on the cloned state, while
		// GetFontSize still reads graphics and flags the negative case as a vertical flip.
		if (textState.__nf49f21b85715087a7275ff65() < 0.0)
		{
			textState.ᜃ(System.Math.Abs(textState.__nf49f21b85715087a7275ff65()));
		}
		string fontName;
		if (ᜏ().ᜆ() == null)
		{
			fontName = "Arial";
		}
		else
		{
			fontName = ᜏ().ᜆ();
		}
		float fontSize = GetFontSize(graphics);
		bool flipped = fontSize < 0f;
		if (flipped)
		{
			fontSize = System.Math.Abs(fontSize);
		}
		System.Drawing.FontStyle drawingStyle = GraphicsConverter.ToDrawingFontStyle(ᜏ().ᜄ());
		PdfGraphicsCanvas canvas = graphics as PdfGraphicsCanvas;
		FontMetrics5 metrics = null;
		if (canvas != null && canvas.oje && ᜏ().ᜆ() != null && ᜏ() is aah)
		{
			// For example, name "Helvetica" at size 12 gives "Helvetica_12_" followed by the
			// style's string form.
			string cacheKey = string.Format("{0}_{1}_{2}", ᜏ().ᜆ(), fontSize, ᜏ().ᜄ());
			if (metricsCache.ContainsKey(cacheKey))
			{
				metrics = metricsCache[cacheKey] as FontMetrics5;
			}
			else
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					try
					{
						if ((ᜏ() as aah).ᜑ() != null)
						{
							aah embeddedFont = ᜏ() as aah;
							ActionItem fontItem = embeddedFont.ᜑ().ᜅ()[0];
							StreamHelper.ᜀ(fontItem.ᜁ().ᜀ(), memoryStream);
							FontSource fontSource = new MemoryFontSource(memoryStream.ToArray());
							sprṱ loader = new sprṱ();
							// An entry is stored only when loading succeeds. Any exception is
							// swallowed and leaves metrics null, so the uniBrush or ags.ᜁ()
							// fallback below is used and the next construction tries again.
							FontDocument fontDocument = loader.Load(fontSource, ᜏ().ᜆ());
							metrics = new FontMetrics5(fontSize, drawingStyle, fontDocument);
							metricsCache[cacheKey] = metrics;
						}
					}
					catch (System.Exception)
					{
					}
				}
			}
		}
		if (metrics == null)
		{
			if (uniBrush != null)
			{
				metrics = ((sprỻ)uniBrush).ᜀ(fontName, fontSize, drawingStyle);
			}
			else
			{
				metrics = ((sprỻ)ags.ᜁ()).ᜀ(fontName, fontSize, drawingStyle);
			}
		}
		Color2 firstColor;
		Color2 secondColor;
		// When set, both colours get the same fixed Color2 instead of being read from
		// graphics.ᜩ().
		if (needCalNeuTextRenderBox)
		{
			firstColor = new Color2(0, 2, 2, 2);
			secondColor = new Color2(0, 2, 2, 2);
		}
		else
		{
			firstColor = GraphicsConverter.ToDrawingColor(graphics.ᜩ().ᜎ(), 1.0);
			secondColor = GraphicsConverter.ToDrawingColor(graphics.ᜩ().ᜏ(), 1.0);
		}
		System.Drawing.SizeF sizeF = metrics.MeasureText(str);
		// A non-zero charSpacing replaces the measured width rather than adding to it: ScaleSize
		// multiplies by two ᜉ() factors, e.g. 2 × 1.5 × 2 gives a width of 6.
		if (charSpacing != 0.0)
		{
			sizeF.Width = (float)ScaleSize(charSpacing, graphics);
		}
		metrics.Style();
		textRun = new ITextRun(metrics, secondColor, firstColor, GetOrigin(graphics), str, sizeF, (float)textState.__nb90eea43b1018d208bd0d121());
		graphics.ᜩ().ᜉ();
		TransformMatrix baseMatrix = ᜄ().ᜋ() as TransformMatrix;
		TransformMatrix renderContextCTM = baseMatrix.ᜎ();
		// The y-negating matrix is added only when the font size was negative, undoing the sign
		// removed above.
		if (flipped)
		{
			renderContextCTM.ᜀ(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), System.Drawing.Drawing2D.MatrixOrder.Prepend);
		}
		renderContextCTM.ᜀ(graphics.ᜩ().ᜀ().ᜋ() as TransformMatrix, System.Drawing.Drawing2D.MatrixOrder.Append);
		// A value of 100 means no horizontal scaling. Otherwise x is scaled by abs(value)/100,
		// e.g. 50 gives 0.5 and -50 also gives 0.5.
		if (textState.__n72e339a6c48df2d7f70e5ceb() != 100.0)
		{
			renderContextCTM.ᜀ(new TransformMatrix((float)(System.Math.Abs(textState.__n72e339a6c48df2d7f70e5ceb()) / 100.0), 0f, 0f, 1f, 0f, 0f), System.Drawing.Drawing2D.MatrixOrder.Prepend);
		}
		// When ᜐ() and ᜌ() are 1 and qqb() and qqc() are 0, textRun receives only the point from
		// ᜊ() and ᜍ(); any other combination passes the whole matrix.
		if (renderContextCTM.ᜐ() == 1f && renderContextCTM.qqb() == 0f && renderContextCTM.qqc() == 0f && renderContextCTM.ᜌ() == 1f)
		{
			textRun.ᜀ(new System.Drawing.PointF(renderContextCTM.ᜊ(), renderContextCTM.ᜍ()));
			return;
		}
		textRun.ᜀ(renderContextCTM);
	}

	internal static void ClearCache()
	{
		metricsCache.Clear();
	}

	/// <summary>
	/// Always returns (0, 0) whatever graphics holds; the placement comes from the matrix or point
	/// given to textRun afterwards.
	/// </summary>
	private PointF GetOrigin(auy graphics)
	{
		return new PointF(0f, 0f);
	}

	private float GetFontSize(auy graphics)
	{
		return (float)graphics.ᜨ().__nf49f21b85715087a7275ff65();
	}

	private double ScaleSize(double size, auy graphics)
	{
		return size * graphics.ᜨ().ᜠ().ᜉ() * graphics.ᜩ().ᜀ().ᜉ();
	}

	public override string Describe()
	{
		return string.Format("float_tostring:{0} float_tostring:{1} float_tostring:{2} float_tostring:{3} float_tostring:{4}", base.ᜋ(), ᜌ(), ᜊ(), ᜄ().ᜎ(), ᜄ().ᜏ());
	}

	public object Renderer()
	{
		return textRun;
	}

	static FontEntity()
	{
		metricsCache = new Hashtable();
	}
}
