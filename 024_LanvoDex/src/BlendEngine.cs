/// <summary>
/// Composites one pixel buffer onto another using separable and non-separable blend modes on 0–255
/// integer channels, where the last byte of each pixel is alpha. BlendLayer is the entry point: it
/// may first scale the source by opacity, then works out where the target's area starts inside the
/// source, target and optional mask. It then hands rows to a per-channel routine or, for 4-byte
/// pixels with modes from HUE upward, to an RGBA routine; the masked path uses the two mask-aware
/// routines instead. All routines un-premultiply colour by alpha, apply a per-channel or
/// whole-colour helper, and recombine with the standard source-over alpha formula, all in integer
/// fixed point built on MultiplyChannel. A separate name list built in the constructor maps names
/// to indices and back.
/// </summary>
internal class BlendEngine
{
	internal class PixelBuffer
	{

		/// <summary>
		/// Pixel coordinates of the buffer's origin; BlendLayer subtracts them from the target's
		/// origin to find the start offset inside each buffer.
		/// </summary>
		internal int X;

		internal int Y;

		/// <summary>
		/// Width in pixels, not bytes: ToBounds adds it to X, and BlendLayer multiplies it by
		/// PixelSize to step one row.
		/// </summary>
		internal int Stride;

		internal int Rows;

		/// <summary>
		/// Bytes per pixel; the blend routines treat the last byte as alpha and the ones before it
		/// as colour channels.
		/// </summary>
		internal int PixelSize;

		internal BlendEngine.PixelBuffer Parent;

		internal int Margin;

		internal int Offset;

		internal int Capacity;

		internal int Flags;

		/// <summary>
		/// Starts empty, so any buffer used by BlendLayer must have been given its pixel data
		/// first.
		/// </summary>
		internal byte[] Pixels = new byte[0];
	}

	/// <summary>
	/// The numeric values matter: the routines compare the mode as an int, and for 4-byte pixels
	/// any value at or above HUE goes to the RGBA routines.
	/// </summary>
	internal enum SvgBlendMode
	{

		NORMAL = 0,

		MULTIPLY = 1,

		SCREEN = 2,

		OVERLAY = 3,

		DARKEN = 4,

		LIGHTEN = 5,

		MODEMASK = 6,

		DODGE = 7,

		BURN = 8,

		ISOLATED = 9,

		HARD_LIGHT = 10,

		SOFT_LIGHT = 11,

		DIFFERENCE = 12,

		EXCLUSION = 13,

		HUE = 14,

		SATURATION = 15,

		COLOR = 16,

		LUMINOSITY = 17,

		KNOCKOUT = 18
	}

	/// <summary>
	/// Right and Bottom are exclusive, being origin plus width or height, so subtracting gives the
	/// size directly.
	/// </summary>
	internal struct Bounds2
	{

		internal int Left;

		internal int Top;

		internal int Right;

		internal int Bottom;
	}

	/// <summary>
	/// Holds the strings built in the constructor; their order is the index used by IndexOfName and
	/// GetName.
	/// </summary>
	internal System.Collections.ArrayList NameList;

	public BlendEngine()
	{
		int key = 5;
		// Each entry comes from DecodeString with key 5, in this fixed order.
		NameList = new System.Collections.ArrayList(new string[]
		{
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key),
			LanvoDex.Actions.PdfNamedAction.DecodeString("", key)
		});
	}

	internal static int MaxOf(int A_0, int A_1) => System.Math.Max(A_0, A_1);

	/// <summary>
	/// Colour dodge with A_0 as backdrop and A_1 as source, computed on the inverted source as
	/// round(255·A_0/(255−A_1)) and capped at 255. Example: A_0 50, A_1 155 gives inverse 100 and
	/// (25500+100)/200 = 128. A source of 255 gives inverse 0, and since A_0 &lt; 0 never holds for
	/// non-negative input, the cap is returned and no division by zero occurs.
	/// </summary>
	internal static int DodgeChannel(int A_0, int A_1)
	{
		A_1 = 255 - A_1;
		if (A_0 == 0)
		{
			return 0;
		}
		if (A_0 < A_1)
		{
			return (510 * A_0 + A_1) / (A_1 << 1);
		}
		return 255;
	}

	/// <summary>
	/// Colour burn on the inverted backdrop: 255 − round(255·(255−A_0)/A_1), or 0 when the inverted
	/// backdrop is at least the source. Example: A_0 200 gives inverse 55; with A_1 110 this is 255
	/// − 28160/220 = 127. The A_0 &lt; A_1 test guarantees A_1 &gt; 0 before dividing.
	/// </summary>
	internal static int BurnChannel(int A_0, int A_1)
	{
		A_0 = 255 - A_0;
		if (A_0 == 0)
		{
			return 255;
		}
		if (A_0 < A_1)
		{
			return 255 - (510 * A_0 + A_1) / (A_1 << 1);
		}
		return 0;
	}

	/// <summary>
	/// Soft light with A_0 as backdrop. Dark sources darken by b·(255−2s)·(255−b)/255². Light
	/// sources move b toward a curve: √(255·b) for b ≥ 64, or a cubic ((16b−12)·b/255+4)·b/255 for
	/// smaller b.
	/// </summary>
	internal static int SoftLightChannel(int A_0, int A_1)
	{
		if (A_1 < 128)
		{
			return A_0 - MultiplyChannel(MultiplyChannel(255 - (A_1 << 1), A_0), 255 - A_0);
		}
		int curve;
		if (A_0 >= 64)
		{
			curve = (int)System.Math.Sqrt(255f * A_0);
		}
		else
		{
			curve = MultiplyChannel(MultiplyChannel((A_0 << 4) - 12, A_0) + 4, A_0);
		}
		return A_0 + MultiplyChannel((A_1 << 1) - 255, curve - A_0);
	}

	internal static int DifferenceChannel(int A_0, int A_1) => System.Math.Abs(A_0 - A_1);

	/// <summary>
	/// Exclusion a + b − 2ab/255; equal inputs of 255 give 255 + 255 − 510 = 0.
	/// </summary>
	internal static int ExclusionChannel(int A_0, int A_1) => A_0 + A_1 - (MultiplyChannel(A_0, A_1) << 1);

	/// <summary>
	/// Moves the base colour to the src colour's luminosity. Weights 77/151/28 sum to 256, so
	/// &gt;&gt;8 is a weighted average and +128 rounds. The same delta is added to every base
	/// channel, then channels are stretched about lum in 16.16 fixed point. When delta ≤ 0 the
	/// lowest channel lands on 0; otherwise the highest lands on 255. A scale of 65536 (1.0) is
	/// used when that extreme already equals lum, which avoids dividing by zero.
	/// </summary>
	internal static void ApplySaturation(ref int red, ref int green, ref int blue, int baseRed, int baseGreen, int baseBlue, int srcRed, int srcGreen, int srcBlue)
	{
		int delta = ((srcRed - baseRed) * 77 + (srcGreen - baseGreen) * 151 + (srcBlue - baseBlue) * 28 + 128) >> 8;
		int r = baseRed + delta;
		int g = baseGreen + delta;
		int b = baseBlue + delta;
		int lum = (srcRed * 77 + srcGreen * 151 + srcBlue * 28 + 128) >> 8;
		int scale;
		if (delta <= 0)
		{
			int min = System.Math.Min(r, System.Math.Min(g, b));
			scale = lum == min ? 65536 : (lum << 16) / (lum - min);
		}
		else
		{
			int max = System.Math.Max(r, System.Math.Max(g, b));
			scale = max == lum ? 65536 : ((255 - lum) << 16) / (max - lum);
		}
		r = lum + (((r - lum) * scale + 32768) >> 16);
		g = lum + (((g - lum) * scale + 32768) >> 16);
		b = lum + (((b - lum) * scale + 32768) >> 16);
		red = r;
		green = g;
		blue = b;
	}

	/// <summary>
	/// Keeps the base colour's luminosity and hue but rescales its channel spread (max − min) to
	/// match src. A grey base has no spread to scale, so all three outputs take the grey value.
	/// Example: base (200,100,100) has lum 130; src spread 50 gives scale 0.5 and result
	/// (165,115,115), already inside 0–255. When scaling pushes a channel out of range, the smaller
	/// of the two clip factors pulls every channel back toward lum.
	/// </summary>
	internal static void ApplyHue(ref int red, ref int green, ref int blue, int baseRed, int baseGreen, int baseBlue, int srcRed, int srcGreen, int srcBlue)
	{
		int baseMax = System.Math.Max(baseRed, System.Math.Max(baseGreen, baseBlue));
		int baseMin = System.Math.Min(baseRed, System.Math.Min(baseGreen, baseBlue));
		if (baseMin == baseMax)
		{
			red = baseGreen;
			green = baseGreen;
			blue = baseGreen;
			return;
		}
		int srcMin = System.Math.Min(srcRed, System.Math.Min(srcGreen, srcBlue));
		int srcMax = System.Math.Max(srcRed, System.Math.Max(srcGreen, srcBlue));
		int scale = ((srcMax - srcMin) << 16) / (baseMax - baseMin);
		int lum = (baseRed * 77 + baseGreen * 151 + baseBlue * 28 + 128) >> 8;
		int r = lum + (((baseRed - lum) * scale + 32768) >> 16);
		int g = lum + (((baseGreen - lum) * scale + 32768) >> 16);
		int b = lum + (((baseBlue - lum) * scale + 32768) >> 16);
		int min = System.Math.Min(r, System.Math.Min(g, b));
		int max = System.Math.Max(r, System.Math.Max(g, b));
		int lowScale = min >= 0 ? 65536 : (lum << 16) / (lum - min);
		int highScale = max <= 255 ? 65536 : ((255 - lum) << 16) / (max - lum);
		scale = System.Math.Min(lowScale, highScale);
		r = lum + (((r - lum) * scale + 32768) >> 16);
		g = lum + (((g - lum) * scale + 32768) >> 16);
		b = lum + (((b - lum) * scale + 32768) >> 16);
		red = r;
		green = g;
		blue = b;
	}

	/// <summary>
	/// Same routine as ApplySaturation with base and src swapped, so src's colour is moved to
	/// base's luminosity.
	/// </summary>
	internal static void ApplyLuminosity(ref int red, ref int green, ref int blue, int baseRed, int baseGreen, int baseBlue, int srcRed, int srcGreen, int srcBlue)
	{
		ApplySaturation(ref red, ref green, ref blue, srcRed, srcGreen, srcBlue, baseRed, baseGreen, baseBlue);
	}

	/// <summary>
	/// Two steps: first src is moved to base's luminosity into r, g, b. Then ApplyHue keeps that
	/// colour's hue and luminosity while giving it base's spread.
	/// </summary>
	internal static void ApplyColor(ref int red, ref int green, ref int blue, int baseRed, int baseGreen, int baseBlue, int srcRed, int srcGreen, int srcBlue)
	{
		int r = 0;
		int g = 0;
		int b = 0;
		ApplySaturation(ref r, ref g, ref b, srcRed, srcGreen, srcBlue, baseRed, baseGreen, baseBlue);
		ApplyHue(ref red, ref green, ref blue, r, g, b, baseRed, baseGreen, baseBlue);
	}

	/// <summary>
	/// Linear search with string equality. A name that is absent also returns 0, the same index as
	/// the first entry, so callers cannot tell the two apart.
	/// </summary>
	internal int IndexOfName(string name)
	{
		for (int i = 0; i < NameList.Count; i++)
		{
			if (name == NameList[i].ToString())
			{
				return i;
			}
		}
		return 0;
	}

	internal string GetName(int index)
	{
		int key = 7;
		// Any index outside the list returns a DecodeString result with key 7 instead of throwing.
		if (index < 0 || index >= NameList.Count)
		{
			return LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
		}
		return NameList[index].ToString();
	}

	/// <summary>
	/// Rounded integer approximation of A_0·A_1/255. Example: 255·255 + 128 = 65153, plus
	/// 65153&gt;&gt;8 = 254 gives 65407, and &gt;&gt;8 gives 255. Likewise 128·255 gives 128.
	/// </summary>
	internal static int MultiplyChannel(int A_0, int A_1)
	{
		int value = A_0 * A_1 + 128;
		value += value >> 8;
		return value >> 8;
	}

	internal static int ScreenChannel(int A_0, int A_1) => A_0 + A_1 - MultiplyChannel(A_0, A_1);

	/// <summary>
	/// Below 128 the source is doubled and multiplied; above, it is remapped to 2s−255 and
	/// screened. Example: s 200 screens d with 145.
	/// </summary>
	internal static int HardLightChannel(int A_0, int A_1)
	{
		int doubled = A_1 << 1;
		if (A_1 <= 127)
		{
			return MultiplyChannel(A_0, doubled);
		}
		return ScreenChannel(A_0, doubled - 255);
	}

	/// <summary>
	/// Overlay is hard light with the arguments swapped, so the backdrop chooses multiply or
	/// screen.
	/// </summary>
	internal static int OverlayChannel(int A_0, int A_1) => HardLightChannel(A_1, A_0);

	internal static BlendEngine.Bounds2 ToBounds(ref BlendEngine.PixelBuffer buffer)
	{
		BlendEngine.Bounds2 bounds;
		bounds.Left = buffer.X;
		bounds.Top = buffer.Y;
		bounds.Right = buffer.X + buffer.Stride;
		bounds.Bottom = buffer.Y + buffer.Rows;
		return bounds;
	}

	internal static int DarkenChannel(int A_0, int A_1) => System.Math.Min(A_0, A_1);

	/// <summary>
	/// With unmasked nonzero, rows go to the unmasked routines with offsets advanced one stride per
	/// row; with unmasked zero, the one-byte-per-pixel mask is used. Colour data is treated as
	/// premultiplied throughout.
	/// </summary>
	internal static void BlendLayer(ref BlendEngine.PixelBuffer target, ref BlendEngine.PixelBuffer source, int opacity, int mode, int unmasked, ref BlendEngine.PixelBuffer mask)
	{
		// Bitwise AND, not a minimum: unmasked 0 always gives 0 here, so the scaling runs, while
		// opacity 255 with unmasked 255 skips it.
		if ((unmasked & opacity) < 255)
		{
			// Scales every byte of the source, alpha included, by opacity/255 in place, so the
			// caller's source buffer is changed.
			byte[] pixels = source.Pixels;
			int length = source.Stride * source.Rows * source.PixelSize;
			int index = 0;
			while (length-- > 0)
			{
				pixels[index] = System.Convert.ToByte(MultiplyChannel(pixels[index], opacity));
				index++;
			}
		}
		BlendEngine.Bounds2 bounds = ToBounds(ref target);
		int left = bounds.Left;
		int top = bounds.Top;
		int width = bounds.Right - bounds.Left;
		int height = bounds.Bottom - bounds.Top;
		int pixelSize = source.PixelSize;
		// Byte offset of the target's top-left pixel inside the source. Example: source at (0,0)
		// with stride 100, target at (10,5), 4-byte pixels gives (5·100+10)·4 = 2040.
		int sourceStart = ((top - source.Y) * source.Stride + (left - source.X)) * pixelSize;
		byte[] sourceRows = new byte[source.Pixels.Length - sourceStart];
		System.Buffer.BlockCopy(source.Pixels, sourceStart, sourceRows, 0, sourceRows.Length - sourceStart);
		int targetStart = ((top - target.Y) * target.Stride + (left - target.X)) * pixelSize;
		byte[] targetRows = new byte[target.Pixels.Length - sourceStart];
		System.Buffer.BlockCopy(target.Pixels, targetStart, targetRows, 0, targetRows.Length - targetStart);
		if (unmasked != 0)
		{
			int sourceOffset = 0;
			int targetOffset = 0;
			while (height-- > 0)
			{
				// Only 4-byte pixels have the three colour channels the whole-colour modes need;
				// other sizes, and modes below HUE, blend channel by channel.
				if (pixelSize != 4 || mode < (int)SvgBlendMode.HUE)
				{
					BlendRowsByMode(ref targetRows, ref sourceRows, pixelSize, width, mode, sourceOffset, targetOffset);
				}
				else
				{
					BlendRgbaRows(ref targetRows, ref sourceRows, width, mode, sourceOffset, targetOffset);
				}
				sourceOffset += source.Stride * pixelSize;
				targetOffset += target.Stride * pixelSize;
			}
			return;
		}
		// Not multiplied by pixelSize, because the mask holds one byte per pixel.
		int maskStart = (top - mask.Y) * mask.Stride + (left - mask.X);
		byte[] maskRows = new byte[mask.Pixels.Length - maskStart];
		System.Buffer.BlockCopy(mask.Pixels, maskStart, maskRows, 0, mask.Pixels.Length - maskStart);
		while (height-- > 0)
		{
			if (pixelSize != 4 || mode < (int)SvgBlendMode.HUE)
			{
				BlendRowsWithMask(ref targetRows, ref sourceRows, pixelSize, width, mode, ref maskRows, opacity);
			}
			else
			{
				BlendRowsWithAlpha(ref targetRows, ref sourceRows, width, mode, ref maskRows, opacity);
			}
		}
	}

	/// <summary>
	/// For count pixels from the given offsets: colour is un-premultiplied with 65280/alpha
	/// (255·256), so c·scale&gt;&gt;8 ≈ c·255/α. Example: α 128, c 64 gives 510 and 64·510&gt;&gt;8
	/// = 127. A zero alpha gives scale 0 and colour 0.
	/// </summary>
	internal static void BlendRowsByMode(ref byte[] dst, ref byte[] src, int pixelSize, int count, int mode, int srcOffset, int dstOffset)
	{
		int alphaIndex = pixelSize - 1;
		while (count-- > 0)
		{
			int srcAlpha = src[alphaIndex + srcOffset];
			int dstAlpha = dst[alphaIndex + dstOffset];
			int both = MultiplyChannel(srcAlpha, dstAlpha);
			int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
			int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
			for (int i = 0; i < alphaIndex; i++)
			{
				int s = src[i + srcOffset] * srcScale >> 8;
				int d = dst[i + dstOffset] * dstScale >> 8;
				// Modes without a case here, such as MODEMASK or anything from HUE upward, leave
				// the blend result at 255.
				int result = 255;
				switch (mode)
				{
				case (int)SvgBlendMode.NORMAL:
					result = s;
					break;
				case (int)SvgBlendMode.MULTIPLY:
					result = MultiplyChannel(d, s);
					break;
				case (int)SvgBlendMode.SCREEN:
					result = ScreenChannel(d, s);
					break;
				case (int)SvgBlendMode.OVERLAY:
					result = OverlayChannel(d, s);
					break;
				case (int)SvgBlendMode.DARKEN:
					result = DarkenChannel(d, s);
					break;
				case (int)SvgBlendMode.LIGHTEN:
					result = MaxOf(d, s);
					break;
				case (int)SvgBlendMode.DODGE:
					result = DodgeChannel(d, s);
					break;
				case (int)SvgBlendMode.BURN:
					result = BurnChannel(d, s);
					break;
				case (int)SvgBlendMode.HARD_LIGHT:
					result = HardLightChannel(d, s);
					break;
				case (int)SvgBlendMode.SOFT_LIGHT:
					result = SoftLightChannel(d, s);
					break;
				case (int)SvgBlendMode.DIFFERENCE:
					result = DifferenceChannel(d, s);
					break;
				case (int)SvgBlendMode.EXCLUSION:
					result = ExclusionChannel(d, s);
					break;
				}
				// Premultiplied source-over with a blend term: (1−αs)·dst + (1−αd)·src +
				// αs·αd·B(d,s), using the stored premultiplied bytes for the first two terms.
				dst[i + dstOffset] = (byte)(MultiplyChannel(255 - srcAlpha, dst[i + dstOffset]) + MultiplyChannel(255 - dstAlpha, src[i + srcOffset]) + MultiplyChannel(both, result));
			}
			// Union of coverages αd + αs − αs·αd/255, written after the colour loop because that
			// loop still reads the old destination alpha.
			dst[alphaIndex + dstOffset] = (byte)(dstAlpha + srcAlpha - both);
			srcOffset += pixelSize;
			dstOffset += pixelSize;
		}
	}

	/// <summary>
	/// RGBA version of the per-channel routine with fixed offsets 0–3. Each of the four
	/// whole-colour modes calls one helper with the un-premultiplied colours; any other mode leaves
	/// red, green and blue at 0 for the blend term.
	/// </summary>
	internal static void BlendRgbaRows(ref byte[] dst, ref byte[] src, int count, int mode, int srcOffset, int dstOffset)
	{
		while (count-- > 0)
		{
			int red = 0;
			int green = 0;
			int blue = 0;
			int srcAlpha = src[3 + srcOffset];
			int dstAlpha = dst[3 + dstOffset];
			int both = MultiplyChannel(srcAlpha, dstAlpha);
			int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
			int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
			int srcRed = src[srcOffset] * srcScale >> 8;
			int srcGreen = src[1 + srcOffset] * srcScale >> 8;
			int srcBlue = src[2 + srcOffset] * srcScale >> 8;
			int dstRed = dst[dstOffset] * dstScale >> 8;
			int dstGreen = dst[1 + dstOffset] * dstScale >> 8;
			int dstBlue = dst[2 + dstOffset] * dstScale >> 8;
			switch (mode)
			{
			case (int)SvgBlendMode.HUE:
				ApplyColor(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
				break;
			case (int)SvgBlendMode.SATURATION:
				ApplyHue(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
				break;
			case (int)SvgBlendMode.COLOR:
				ApplyLuminosity(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
				break;
			case (int)SvgBlendMode.LUMINOSITY:
				ApplySaturation(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
				break;
			}
			dst[dstOffset] = (byte)(MultiplyChannel(255 - srcAlpha, dst[dstOffset]) + MultiplyChannel(255 - dstAlpha, src[srcOffset]) + MultiplyChannel(both, red));
			dst[1 + dstOffset] = (byte)(MultiplyChannel(255 - srcAlpha, dst[1 + dstOffset]) + MultiplyChannel(255 - dstAlpha, src[1 + srcOffset]) + MultiplyChannel(both, green));
			dst[2 + dstOffset] = (byte)(MultiplyChannel(255 - srcAlpha, dst[2 + dstOffset]) + MultiplyChannel(255 - dstAlpha, src[2 + srcOffset]) + MultiplyChannel(both, blue));
			dst[3 + dstOffset] = (byte)(dstAlpha + srcAlpha - both);
			srcOffset += 4;
			dstOffset += 4;
		}
	}

	/// <summary>
	/// The mask byte and the pixel bytes share one offset: the mask is read at offset, then pixel
	/// bytes follow, so each pixel advances the offset by pixelSize + 1.
	/// </summary>
	internal static void BlendRowsWithMask(ref byte[] dst, ref byte[] src, int pixelSize, int count, int mode, ref byte[] mask, int opacity)
	{
		int alphaIndex = pixelSize - 1;
		int offset = 0;
		// Shortcut for full opacity in normal mode: any nonzero mask copies the whole source
		// pixel, alpha included, and a zero mask leaves the destination untouched.
		if (opacity == 255 && mode == (int)SvgBlendMode.NORMAL)
		{
			while (count-- > 0)
			{
				int coverage = MultiplyChannel(mask[offset], opacity);
				offset++;
				if (coverage != 0)
				{
					for (int i = 0; i < pixelSize; i++)
					{
						dst[i + offset] = src[i + offset];
					}
				}
				offset += pixelSize;
			}
			return;
		}
		while (count-- > 0)
		{
			int maskValue = mask[offset];
			offset++;
			int coverage = MultiplyChannel(maskValue, opacity);
			if (coverage == 0)
			{
				offset += pixelSize;
				continue;
			}
			int srcAlpha = src[alphaIndex + offset];
			int dstAlpha = dst[alphaIndex + offset];
			// covered is αd·coverage/255, and the new alpha dstAlpha − covered + coverage is
			// coverage laid over the destination. Convert.ToByte throws OverflowException if the
			// value leaves 0–255.
			int covered = MultiplyChannel(dstAlpha, coverage);
			int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
			int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
			byte newAlpha = System.Convert.ToByte(dstAlpha - covered + coverage);
			dst[alphaIndex + offset] = newAlpha;
			int resultAlpha = newAlpha;
			int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
			if (resultAlpha != 0)
			{
				for (int i = 0; i < alphaIndex; i++)
				{
					int s = src[i + offset] * srcScale >> 8;
					int d = dst[i + offset] * dstScale >> 8;
					int result = 255;
					// Scales the source–destination difference by about 255/mask, then clamps to
					// 0–255 before the blend.
					s = ((s - d) * maskScale >> 8) + d;
					if (s < 0)
					{
						s = 0;
					}
					if (s > 255)
					{
						s = 255;
					}
					switch (mode)
					{
					case (int)SvgBlendMode.NORMAL:
						result = s;
						break;
					case (int)SvgBlendMode.MULTIPLY:
						result = MultiplyChannel(d, s);
						break;
					case (int)SvgBlendMode.SCREEN:
						result = ScreenChannel(d, s);
						break;
					case (int)SvgBlendMode.OVERLAY:
						result = OverlayChannel(d, s);
						break;
					case (int)SvgBlendMode.DARKEN:
						result = DarkenChannel(d, s);
						break;
					case (int)SvgBlendMode.LIGHTEN:
						result = MaxOf(d, s);
						break;
					case (int)SvgBlendMode.DODGE:
						result = DodgeChannel(d, s);
						break;
					case (int)SvgBlendMode.BURN:
						result = BurnChannel(d, s);
						break;
					case (int)SvgBlendMode.HARD_LIGHT:
						result = HardLightChannel(d, s);
						break;
					case (int)SvgBlendMode.SOFT_LIGHT:
						result = SoftLightChannel(d, s);
						break;
					case (int)SvgBlendMode.DIFFERENCE:
						result = DifferenceChannel(d, s);
						break;
					case (int)SvgBlendMode.EXCLUSION:
						result = ExclusionChannel(d, s);
						break;
					}
					// Recombines as (1−coverage)·d + coverage·(1−αd)·s + covered·B(d,s). It clamps
					// and premultiplies by the new alpha before storing, because the colour terms
					// here are un-premultiplied.
					result = MultiplyChannel(255 - coverage, d) + MultiplyChannel(MultiplyChannel(255 - dstAlpha, s), coverage) + MultiplyChannel(covered, result);
					if (result < 0)
					{
						result = 0;
					}
					if (result > 255)
					{
						result = 255;
					}
					dst[i + offset] = System.Convert.ToByte(MultiplyChannel(result, resultAlpha));
				}
			}
			offset += pixelSize;
		}
	}

	/// <summary>
	/// RGBA counterpart of BlendRowsWithMask for the whole-colour modes, using the same shared
	/// mask-and-pixel offset and the same alpha rule. Colour channels are not clamped after the
	/// mask scaling. Math.Abs makes each result non-negative before it is premultiplied and
	/// converted, and Convert.ToByte still throws above 255.
	/// </summary>
	internal static void BlendRowsWithAlpha(ref byte[] dst, ref byte[] src, int count, int mode, ref byte[] mask, int opacity)
	{
		int offset = 0;
		while (count-- > 0)
		{
			int maskValue = System.Convert.ToInt32(mask[offset]);
			offset++;
			int coverage = MultiplyChannel(maskValue, opacity);
			if (coverage != 0)
			{
				int srcAlpha = src[3 + offset];
				int dstAlpha = dst[3 + offset];
				int covered = MultiplyChannel(dstAlpha, coverage);
				byte newAlpha = System.Convert.ToByte(dstAlpha - covered + coverage);
				dst[3 + offset] = newAlpha;
				int resultAlpha = newAlpha;
				// A zero resulting alpha leaves the colour bytes as they were, since there is no
				// coverage to premultiply by.
				if (resultAlpha != 0)
				{
					int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
					int red = 0;
					int green = 0;
					int blue = 0;
					int srcScale = srcAlpha > 0 ? 65280 / srcAlpha : 0;
					int dstScale = dstAlpha > 0 ? 65280 / dstAlpha : 0;
					int srcRed = src[offset] * srcScale >> 8;
					int srcGreen = src[1 + offset] * srcScale >> 8;
					int srcBlue = src[2 + offset] * srcScale >> 8;
					int dstRed = dst[offset] * dstScale >> 8;
					int dstGreen = dst[1 + offset] * dstScale >> 8;
					int dstBlue = dst[2 + offset] * dstScale >> 8;
					srcRed = ((srcRed - dstRed) * maskScale >> 8) + dstRed;
					srcGreen = ((srcGreen - dstGreen) * maskScale >> 8) + dstGreen;
					srcBlue = ((srcBlue - dstBlue) * maskScale >> 8) + dstBlue;
					switch (mode)
					{
					case (int)SvgBlendMode.HUE:
						ApplyColor(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
						break;
					case (int)SvgBlendMode.SATURATION:
						ApplyHue(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
						break;
					case (int)SvgBlendMode.COLOR:
						ApplyLuminosity(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
						break;
					case (int)SvgBlendMode.LUMINOSITY:
						ApplySaturation(ref red, ref green, ref blue, dstRed, dstGreen, dstBlue, srcRed, srcGreen, srcBlue);
						break;
					}
					red = MultiplyChannel(255 - coverage, dst[offset]) + MultiplyChannel(MultiplyChannel(255 - dstAlpha, srcRed), coverage) + MultiplyChannel(covered, red);
					green = MultiplyChannel(255 - coverage, dst[1 + offset]) + MultiplyChannel(MultiplyChannel(255 - dstAlpha, srcGreen), coverage) + MultiplyChannel(covered, green);
					blue = MultiplyChannel(255 - coverage, dst[2 + offset]) + MultiplyChannel(MultiplyChannel(255 - dstAlpha, srcBlue), coverage) + MultiplyChannel(covered, blue);
					dst[offset] = System.Convert.ToByte(MultiplyChannel(resultAlpha, System.Math.Abs(red)));
					dst[1 + offset] = System.Convert.ToByte(MultiplyChannel(resultAlpha, System.Math.Abs(green)));
					dst[2 + offset] = System.Convert.ToByte(MultiplyChannel(resultAlpha, System.Math.Abs(blue)));
				}
			}
			offset += 4;
		}
	}
}
