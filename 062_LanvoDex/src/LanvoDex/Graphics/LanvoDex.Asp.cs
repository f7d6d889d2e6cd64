/*
 * Holds one color in two linked forms, RGB bytes and CMYK fractions, and turns it into the text or
 * array values written into PDF content. Each RGB or CMYK setter stores one form, recomputes the
 * other through AssignCmyk or AssignRgb, and marks the color filled, so the last form written
 * wins. The default value is not filled and counts as empty. The operator builders choose a
 * formatter by color space, and the RGB and gray formatters cache finished strings in static
 * dictionaries that all instances share, each guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	public struct PdfRGBColor
	{
		/// <summary>
		/// Cache of formatted RGB strings shared by every instance. The key packs the three bytes
		/// into the low 24 bits and adds one more bit for stroke.
		/// </summary>
		private static readonly Dictionary<int, object> rgbStrings = new Dictionary<int, object>();

		/// <summary>
		/// Caches for the gray and green formatters, keyed by the float value. Stroke and fill
		/// results are kept in separate dictionaries so the two forms of one value do not overwrite
		/// each other.
		/// </summary>
		private static readonly Dictionary<float, object> grayStrokeStrings = new Dictionary<float, object>();

		private static readonly Dictionary<float, object> grayFillStrings = new Dictionary<float, object>();

		private static readonly PdfRGBColor emptyColor = default(PdfRGBColor);

		private byte red;

		private float cyan;

		private byte green;

		private float magenta;

		private byte blue;

		private float yellow;

		private float black;

		private float gray;

		private byte alpha;

		/// <summary>
		/// Stays false in default(PdfRGBColor), which is how Empty and IsEmpty work. Setters and
		/// most constructors set it.
		/// </summary>
		private bool isFilled;

		public static PdfRGBColor Empty
		{
			get
			{
				return emptyColor;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return !isFilled;
			}
		}

		public byte BlueByte
		{
			get
			{
				return blue;
			}
			set
			{
				blue = value;
				// Recomputes the CMYK fields from all three current bytes, not only the one just
				// written.
				AssignCmyk(red, green, blue);
				isFilled = true;
			}
		}

		public float Blue
		{
			get
			{
				return BlueByte / 255f;
			}
		}

		public float Cyan
		{
			get
			{
				return cyan;
			}
			set
			{
				// Values are clamped to 0..1 before the RGB bytes are recomputed. For example,
				// setting 1.5 stores 1.
				if (value < 0f)
				{
					cyan = 0f;
				}
				else if (value > 1f)
				{
					cyan = 1f;
				}
				else
				{
					cyan = value;
				}
				AssignRgb(cyan, magenta, yellow, black);
				isFilled = true;
			}
		}

		public byte GreenByte
		{
			get
			{
				return green;
			}
			set
			{
				green = value;
				AssignCmyk(red, green, blue);
				isFilled = true;
			}
		}

		public float Green
		{
			get
			{
				return GreenByte / 255f;
			}
		}

		public float Gray
		{
			get
			{
				// Averages the three bytes over the full range of 3 × 255. For example, 255,0,0
				// gives 255/765 ≈ 0.333.
				return (red + green + blue) / 765f;
			}
			set
			{
				if (value < 0f)
				{
					gray = 0f;
				}
				else if (value > 1f)
				{
					gray = 1f;
				}
				else
				{
					gray = value;
				}
				// Writes through the byte setters, so each assignment also recomputes CMYK and
				// marks the color filled. A gray of 0.5 becomes byte 127, because the cast
				// truncates 127.5.
				RedByte = (byte)(gray * 255f);
				GreenByte = (byte)(gray * 255f);
				BlueByte = (byte)(gray * 255f);
				AssignCmyk(red, green, blue);
				isFilled = true;
			}
		}

		public float Black
		{
			get
			{
				return black;
			}
			set
			{
				if (value < 0f)
				{
					black = 0f;
				}
				else if (value > 1f)
				{
					black = 1f;
				}
				else
				{
					black = value;
				}
				AssignRgb(cyan, magenta, yellow, black);
				isFilled = true;
			}
		}

		public float Magenta
		{
			get
			{
				return magenta;
			}
			set
			{
				if (value < 0f)
				{
					magenta = 0f;
				}
				else if (value > 1f)
				{
					magenta = 1f;
				}
				else
				{
					magenta = value;
				}
				AssignRgb(cyan, magenta, yellow, black);
				isFilled = true;
			}
		}

		public byte RedByte
		{
			get
			{
				return red;
			}
			set
			{
				red = value;
				AssignCmyk(red, green, blue);
				isFilled = true;
			}
		}

		public float Red
		{
			get
			{
				return RedByte / 255f;
			}
		}

		public float Yellow
		{
			get
			{
				return yellow;
			}
			set
			{
				if (value < 0f)
				{
					yellow = 0f;
				}
				else if (value > 1f)
				{
					yellow = 1f;
				}
				else
				{
					yellow = value;
				}
				AssignRgb(cyan, magenta, yellow, black);
				isFilled = true;
			}
		}

		/// <summary>
		/// Setting alpha changes neither form of the color. It only marks the value filled.
		/// </summary>
		internal byte Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				alpha = value;
				isFilled = true;
			}
		}

		public PdfRGBColor(PdfRGBColor color)
		{
			red = color.RedByte;
			cyan = color.Cyan;
			green = color.GreenByte;
			magenta = color.Magenta;
			blue = color.BlueByte;
			yellow = color.Yellow;
			black = color.Black;
			// Takes the derived Gray property, the byte average, rather than the source's stored
			// gray field.
			gray = color.Gray;
			alpha = color.alpha;
			// Filled state follows alpha here, so a copy of a color with zero alpha is empty.
			isFilled = alpha != 0;
		}

		public PdfRGBColor(Color color)
			: this(color.A, color.R, color.G, color.B)
		{
			// Both System.Drawing's Color.Empty and any color whose ARGB parts are all zero end up
			// unfilled.
			if (color.Equals(Color.Empty) || ArgbEquals(color, Color.Empty))
			{
				isFilled = false;
			}
		}

		public PdfRGBColor(float gray)
		{
			// Out-of-range input is clamped to 0..1 before the three bytes are derived as gray ×
			// 255.
			if (gray < 0f)
			{
				gray = 0f;
			}
			if (gray > 1f)
			{
				gray = 1f;
			}
			red = (byte)(gray * 255f);
			green = (byte)(gray * 255f);
			blue = (byte)(gray * 255f);
			cyan = gray;
			magenta = gray;
			yellow = gray;
			black = gray;
			this.gray = gray;
			alpha = byte.MaxValue;
			isFilled = true;
		}

		public PdfRGBColor(byte red, byte green, byte blue)
			: this(byte.MaxValue, red, green, blue)
		{
		}

		/// <summary>
		/// Each channel is a fraction from 0 to 1, scaled to 0..255 and truncated. For example, 0.5
		/// becomes 127.
		/// </summary>
		internal PdfRGBColor(float red, float green, float blue)
			: this((byte)(red * 255f), (byte)(green * 255f), (byte)(blue * 255f))
		{
		}

		public PdfRGBColor(float cyan, float magenta, float yellow, float black)
		{
			red = 0;
			this.cyan = cyan;
			green = 0;
			this.magenta = magenta;
			blue = 0;
			this.yellow = yellow;
			this.black = black;
			gray = 0f;
			alpha = byte.MaxValue;
			isFilled = true;
			// Derives the RGB bytes from the given CMYK values. The CMYK values are stored as
			// given, without the clamping the property setters apply.
			AssignRgb(cyan, magenta, yellow, black);
		}

		internal PdfRGBColor(byte alpha, byte red, byte green, byte blue)
		{
			black = 0f;
			cyan = 0f;
			magenta = 0f;
			yellow = 0f;
			gray = 0f;
			this.red = red;
			this.green = green;
			this.blue = blue;
			this.alpha = alpha;
			// A zero alpha leaves the color empty even though the RGB and CMYK fields are set.
			isFilled = this.alpha != 0;
			AssignCmyk(red, green, blue);
		}

		public int ToArgb()
		{
			// The three-argument Color.FromArgb sets alpha to 255, so the stored alpha does not
			// affect this result.
			return CreateColor(RedByte, GreenByte, BlueByte).ToArgb();
		}

		private static Color CreateColor(int red, int green, int blue)
		{
			return Color.FromArgb(red, green, blue);
		}

		public static implicit operator PdfRGBColor(Color color)
		{
			return new PdfRGBColor(color);
		}

		public static implicit operator Color(PdfRGBColor color)
		{
			// Unlike ToArgb, this keeps the stored alpha.
			return Color.FromArgb(color.Alpha, color.RedByte, color.GreenByte, color.BlueByte);
		}

		public static bool operator ==(PdfRGBColor colour1, PdfRGBColor colour2)
		{
			return colour1.Equals(colour2);
		}

		public static bool operator !=(PdfRGBColor colour1, PdfRGBColor colour2)
		{
			return !(colour1 == colour2);
		}

		public override bool Equals(object obj)
		{
			if (obj is PdfRGBColor)
			{
				return Equals((PdfRGBColor)obj);
			}
			// Any other object type falls back to ValueType equality.
			return base.Equals(obj);
		}

		public bool Equals(PdfRGBColor colour)
		{
			if (IsEmpty && colour.IsEmpty)
			{
				return false;
			}
			// Every field is compared with |=, with no short-circuit, so both the CMYK and RGB
			// forms must match, along with alpha.
			bool different = false;
			different |= black != colour.black;
			different |= cyan != colour.cyan;
			different |= magenta != colour.magenta;
			different |= yellow != colour.yellow;
			different |= gray != colour.gray;
			different |= red != colour.red;
			different |= green != colour.green;
			different |= blue != colour.blue;
			different |= alpha != colour.alpha;
			return !different;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private string RgbFillToString(bool stroke)
		{
			byte r = RedByte;
			byte g = GreenByte;
			byte b = BlueByte;
			// For example, 255,128,0 gives key 0xFF8000. Adding 16777216, which is 1 << 24, keeps
			// stroke keys apart from all 24-bit fill keys.
			int key = (r << 16) + (g << 8) + b;
			if (stroke)
			{
				key += 16777216;
			}
			// The lock serializes readers and writers of the shared static dictionary across
			// threads.
			lock (rgbStrings)
			{
				object cached = null;
				if (rgbStrings.ContainsKey(key))
				{
					cached = rgbStrings[key];
				}
				if (cached != null)
				{
					return cached.ToString();
				}
				// The channels are written as fractions of 255. For example, byte 255 is formatted
				// as 1.
				float redValue = r / 255f;
				float greenValue = g / 255f;
				float blueValue = b / 255f;
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 12), redValue, greenValue, blueValue, stroke ? PdfNamedAction.DecryptString("", 12) : PdfNamedAction.DecryptString("", 12), PdfNamedAction.DecryptString("", 12));
				rgbStrings[key] = result;
				return result;
			}
		}

		private string RgbStrokeToString(bool stroke)
		{
			// Only colors whose bytes are all 0 or 1 pass this test. Anything brighter is
			// formatted as raw byte values by RgbValuesToString.
			if (RedByte > 1 || GreenByte > 1 || BlueByte > 1)
			{
				return RgbValuesToString(stroke);
			}
			// A byte of 1 scales to 255 and a byte of 0 stays 0, so this path treats the bytes as
			// 0/1 flags.
			byte r = Convert.ToByte(RedByte * 255);
			byte g = Convert.ToByte(GreenByte * 255);
			byte b = Convert.ToByte(BlueByte * 255);
			int key = (r << 16) + (g << 8) + b;
			if (stroke)
			{
				key += 16777216;
			}
			lock (rgbStrings)
			{
				if (rgbStrings.ContainsKey(key))
				{
					return rgbStrings[key].ToString();
				}
				float redValue = r / 255f;
				float greenValue = g / 255f;
				float blueValue = b / 255f;
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 18), redValue, greenValue, blueValue, stroke ? PdfNamedAction.DecryptString("", 18) : PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));
				rgbStrings[key] = result;
				return result;
			}
		}

		private string RgbValuesToString(bool stroke)
		{
			byte r = RedByte;
			byte g = GreenByte;
			byte b = BlueByte;
			int key = (r << 16) + (g << 8) + b;
			if (stroke)
			{
				key += 16777216;
			}
			lock (rgbStrings)
			{
				object cached = null;
				if (rgbStrings.ContainsKey(key))
				{
					cached = rgbStrings[key];
				}
				if (cached != null)
				{
					return cached.ToString();
				}
				// The channels are written as raw 0..255 values rather than fractions. For
				// example, 128 is formatted as 128.
				float redValue = r;
				float greenValue = g;
				float blueValue = b;
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 0), redValue, greenValue, blueValue, stroke ? PdfNamedAction.DecryptString("", 0) : PdfNamedAction.DecryptString("", 0), PdfNamedAction.DecryptString("", 0));
				rgbStrings[key] = result;
				return result;
			}
		}

		private string GrayStrokeToString(bool stroke)
		{
			float value = Gray;
			// This lock guards both gray dictionaries, grayStrokeStrings and grayFillStrings.
			lock (grayStrokeStrings)
			{
				object cached = null;
				// The lookup and the later store both go to the dictionary matching stroke.
				if (stroke)
				{
					if (grayStrokeStrings.ContainsKey(value))
					{
						cached = grayStrokeStrings[value];
					}
				}
				else if (grayFillStrings.ContainsKey(value))
				{
					cached = grayFillStrings[value];
				}
				if (cached != null)
				{
					return cached.ToString();
				}
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 18), value, stroke ? PdfNamedAction.DecryptString("", 18) : PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));
				if (stroke)
				{
					grayStrokeStrings[value] = result;
				}
				else
				{
					grayFillStrings[value] = result;
				}
				return result;
			}
		}

		private string RgbNonStrokeToString(bool stroke)
		{
			if (RedByte > 1 || GreenByte > 1 || BlueByte > 1)
			{
				return RgbValuesToString(stroke);
			}
			byte r = Convert.ToByte(RedByte * 255);
			byte g = Convert.ToByte(GreenByte * 255);
			byte b = Convert.ToByte(BlueByte * 255);
			int key = (r << 16) + (g << 8) + b;
			if (stroke)
			{
				key += 16777216;
			}
			lock (rgbStrings)
			{
				object cached;
				// TryGetValue leaves cached null on a miss, which falls through to formatting and
				// caching a new string.
				rgbStrings.TryGetValue(key, out cached);
				if (cached != null)
				{
					return cached.ToString();
				}
				float redValue = r / 255f;
				float greenValue = g / 255f;
				float blueValue = b / 255f;
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 11), redValue, greenValue, blueValue, stroke ? PdfNamedAction.DecryptString("", 11) : PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
				rgbStrings[key] = result;
				return result;
			}
		}

		private string CmykNonStrokeToString(bool stroke)
		{
			// CMYK strings are built on every call and never cached.
			return string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 13), cyan, magenta, yellow, black, stroke ? PdfNamedAction.DecryptString("", 13) : PdfNamedAction.DecryptString("", 13), PdfNamedAction.DecryptString("", 13));
		}

		private string GrayNonStrokeToString(bool stroke)
		{
			float value = Gray;
			lock (grayStrokeStrings)
			{
				object cached = null;
				if (stroke)
				{
					if (grayStrokeStrings.ContainsKey(value))
					{
						cached = grayStrokeStrings[value];
					}
				}
				else if (grayFillStrings.ContainsKey(value))
				{
					cached = grayFillStrings[value];
				}
				if (cached != null)
				{
					return cached.ToString();
				}
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 5), value, stroke ? PdfNamedAction.DecryptString("", 5) : PdfNamedAction.DecryptString("", 5), PdfNamedAction.DecryptString("", 5));
				if (stroke)
				{
					grayStrokeStrings[value] = result;
				}
				else
				{
					grayFillStrings[value] = result;
				}
				return result;
			}
		}

		internal string FormatGreenOperator(bool stroke)
		{
			// The green byte is used as is, 0..255, not divided by 255.
			float value = GreenByte;
			lock (grayStrokeStrings)
			{
				object cached = null;
				if (stroke)
				{
					if (grayStrokeStrings.ContainsKey(value))
					{
						cached = grayStrokeStrings[value];
					}
				}
				else if (grayFillStrings.ContainsKey(value))
				{
					cached = grayFillStrings[value];
				}
				if (cached != null)
				{
					return cached.ToString();
				}
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 19), value, stroke ? PdfNamedAction.DecryptString("", 19) : PdfNamedAction.DecryptString("", 19), PdfNamedAction.DecryptString("", 19));
				if (stroke)
				{
					grayStrokeStrings[value] = result;
				}
				else
				{
					grayFillStrings[value] = result;
				}
				return result;
			}
		}

		private string GrayFillToString(bool stroke)
		{
			float value = Gray;
			lock (grayStrokeStrings)
			{
				object cached = null;
				if (stroke)
				{
					if (grayStrokeStrings.ContainsKey(value))
					{
						cached = grayStrokeStrings[value];
					}
				}
				else if (grayFillStrings.ContainsKey(value))
				{
					cached = grayFillStrings[value];
				}
				if (cached != null)
				{
					return cached.ToString();
				}
				string result = string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 18), value, stroke ? PdfNamedAction.DecryptString("", 18) : PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));
				if (stroke)
				{
					grayStrokeStrings[value] = result;
				}
				else
				{
					grayFillStrings[value] = result;
				}
				return result;
			}
		}

		private string CmykToString(bool stroke)
		{
			return string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecryptString("", 7), cyan, magenta, yellow, black, stroke ? PdfNamedAction.DecryptString("", 7) : PdfNamedAction.DecryptString("", 7), PdfNamedAction.DecryptString("", 7));
		}

		private void AppendRgb(StringBuilder builder, bool stroke)
		{
			// Channels are converted to 0..1 fractions and formatted with PdfNumber.FormatFloat. A
			// separator follows each value, and a final token is chosen by stroke.
			float redValue = RedByte / 255f;
			float greenValue = GreenByte / 255f;
			float blueValue = BlueByte / 255f;
			builder.Append(PdfNumber.FormatFloat(redValue));
			builder.Append(PdfNamedAction.DecryptString("", 8));
			builder.Append(PdfNumber.FormatFloat(greenValue));
			builder.Append(PdfNamedAction.DecryptString("", 8));
			builder.Append(PdfNumber.FormatFloat(blueValue));
			builder.Append(PdfNamedAction.DecryptString("", 8));
			if (stroke)
			{
				builder.Append(PdfNamedAction.DecryptString("", 8));
				return;
			}
			builder.Append(PdfNamedAction.DecryptString("", 8));
		}

		private void AppendCmyk(StringBuilder builder, bool stroke)
		{
			builder.Append(PdfNumber.FormatFloat(cyan));
			builder.Append(PdfNamedAction.DecryptString("", 18));
			builder.Append(PdfNumber.FormatFloat(magenta));
			builder.Append(PdfNamedAction.DecryptString("", 18));
			builder.Append(PdfNumber.FormatFloat(yellow));
			builder.Append(PdfNamedAction.DecryptString("", 18));
			builder.Append(PdfNumber.FormatFloat(black));
			builder.Append(PdfNamedAction.DecryptString("", 18));
			if (stroke)
			{
				builder.Append(PdfNamedAction.DecryptString("", 18));
				return;
			}
			builder.Append(PdfNamedAction.DecryptString("", 18));
		}

		private void AppendGray(StringBuilder builder, bool stroke)
		{
			// Writes the byte-average gray from the Gray getter, not the stored gray field.
			builder.Append(PdfNumber.FormatFloat(Gray));
			builder.Append(PdfNamedAction.DecryptString("", 10));
			if (stroke)
			{
				builder.Append(PdfNamedAction.DecryptString("", 10));
				return;
			}
			builder.Append(PdfNamedAction.DecryptString("", 10));
		}

		internal string GetFillOperator(PdfColorSpace colorSpace, bool stroke)
		{
			// An empty color yields an empty string, so no color operator is emitted.
			if (IsEmpty)
			{
				return string.Empty;
			}
			switch (colorSpace)
			{
			case PdfColorSpace.RGB:
				return RgbFillToString(stroke);
			case PdfColorSpace.CMYK:
				return CmykToString(stroke);
			case PdfColorSpace.GrayScale:
				return GrayFillToString(stroke);
			}
			// Any color space other than RGB, CMYK or GrayScale throws, with the space appended to
			// the message.
			throw new ArgumentException(PdfNamedAction.DecryptString("", 8) + colorSpace);
		}

		internal string GetStrokeOperator(PdfColorSpace colorSpace, bool stroke)
		{
			if (IsEmpty)
			{
				return string.Empty;
			}
			switch (colorSpace)
			{
			case PdfColorSpace.RGB:
				return RgbStrokeToString(stroke);
			case PdfColorSpace.CMYK:
				return CmykToString(stroke);
			case PdfColorSpace.GrayScale:
				return GrayStrokeToString(stroke);
			}
			throw new ArgumentException(PdfNamedAction.DecryptString("", 1) + colorSpace);
		}

		internal string GetNonStrokeOperator(PdfColorSpace colorSpace, bool stroke)
		{
			if (IsEmpty)
			{
				return string.Empty;
			}
			switch (colorSpace)
			{
			case PdfColorSpace.RGB:
				return RgbNonStrokeToString(stroke);
			case PdfColorSpace.CMYK:
				return CmykNonStrokeToString(stroke);
			case PdfColorSpace.GrayScale:
				return GrayNonStrokeToString(stroke);
			}
			throw new ArgumentException(PdfNamedAction.DecryptString("", 19) + colorSpace);
		}

		internal void AppendColorOperator(StringBuilder builder, PdfColorSpace colorSpace, bool stroke)
		{
			if (builder == null)
			{
				// The null check runs first, so a null builder throws even for an empty color.
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
			}
			if (IsEmpty)
			{
				builder.Append(string.Empty);
				return;
			}
			// There is no default case, so an unrecognized color space appends nothing and does
			// not throw.
			switch (colorSpace)
			{
			case PdfColorSpace.GrayScale:
				AppendGray(builder, stroke);
				break;
			case PdfColorSpace.RGB:
				AppendRgb(builder, stroke);
				break;
			case PdfColorSpace.CMYK:
				AppendCmyk(builder, stroke);
				break;
			}
		}

		private void AssignCmyk(byte redByte, byte greenByte, byte blueByte)
		{
			float redValue = redByte / 255f;
			float greenValue = greenByte / 255f;
			float blueValue = blueByte / 255f;
			// K is the smallest of the three complements. For example, 255,0,0 gives K =
			// min(0,1,1) = 0, then C = 0, M = 1 and Y = 1.
			float blackValue = PdfNumber.MinOfThree(1f - redValue, 1f - greenValue, 1f - blueValue);
			// When K is 1, which happens only with all bytes zero, C, M and Y are set to 0 to
			// avoid dividing by 1 − K = 0.
			float cyanValue = (blackValue == 1f) ? 0f : ((1f - redValue - blackValue) / (1f - blackValue));
			float magentaValue = (blackValue == 1f) ? 0f : ((1f - greenValue - blackValue) / (1f - blackValue));
			float yellowValue = (blackValue == 1f) ? 0f : ((1f - blueValue - blackValue) / (1f - blackValue));
			black = blackValue;
			cyan = cyanValue;
			magenta = magentaValue;
			yellow = yellowValue;
		}

		private void AssignRgb(float cyanValue, float magentaValue, float yellowValue, float blackValue)
		{
			float blackPart = blackValue * 255f;
			// Each channel is computed as 255 − (c × (255 − 255k) + 255k). For example, C=0, M=1,
			// Y=1, K=0 gives red 255, green 0 and blue 0.
			float redPart = cyanValue * (255f - blackPart) + blackPart;
			float greenPart = magentaValue * (255f - blackPart) + blackPart;
			float bluePart = yellowValue * (255f - blackPart) + blackPart;
			// Math.Min caps each part at 255, so the byte never goes negative when the inputs
			// exceed 1.
			red = (byte)(255f - Math.Min(255f, redPart));
			green = (byte)(255f - Math.Min(255f, greenPart));
			blue = (byte)(255f - Math.Min(255f, bluePart));
		}

		private static bool ArgbEquals(Color first, Color second)
		{
			// All four channels are compared with &=, so every channel must match. Named and known
			// colors count as equal here when their ARGB values match.
			bool equal = true;
			equal &= first.A == second.A;
			equal &= first.R == second.R;
			equal &= first.G == second.G;
			equal &= first.B == second.B;
			return equal;
		}

		internal PdfArray ToRgb()
		{
			return ConvertToColorSpace(PdfColorSpace.RGB);
		}

		internal PdfArray ConvertToColorSpace(PdfColorSpace colorSpace)
		{
			// RGB produces three fractions from 0 to 1, GrayScale one byte-average value, and CMYK
			// four fractions. Any other space throws NotSupportedException.
			PdfArray array = new PdfArray();
			switch (colorSpace)
			{
			case PdfColorSpace.RGB:
				array.Add(new PdfNumber(Red));
				array.Add(new PdfNumber(Green));
				array.Add(new PdfNumber(Blue));
				break;
			case PdfColorSpace.GrayScale:
				array.Add(new PdfNumber(Gray));
				break;
			case PdfColorSpace.CMYK:
				array.Add(new PdfNumber(Cyan));
				array.Add(new PdfNumber(Magenta));
				array.Add(new PdfNumber(Yellow));
				array.Add(new PdfNumber(Black));
				break;
			default:
				throw new NotSupportedException(PdfNamedAction.DecryptString("", 4));
			}
			return array;
		}
	}
}
