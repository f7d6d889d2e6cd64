/*
 * Composites one raster tile onto another using SVG-style blend modes on 8-bit channels, where the
 * last byte of each pixel is alpha. BlendTileRows is the entry point: it may scale the source by
 * opacity, takes the target's rectangle, copies the source, target and optionally mask bytes from
 * that rectangle's start, then hands each row to a per-pixel worker chosen by mode and pixel size.
 * Separable modes go through BlendRowsByMode or BlendRowsWithMask, which un-premultiply channels
 * and call the small Blend* functions. Four-byte images in HUE and later modes use BlendRgbaRows
 * or BlendRowsToTarget with the luminosity and saturation helpers; BlendMultiply is the rounded
 * 0..255 product used throughout.
 */
using System;
using System.Collections;

internal class BlendModeRegistry
{
	/// <summary>
	/// Pixel buffer placed in a shared coordinate space; Stride is used as the row width in pixels,
	/// since byte offsets are always multiplied by BytesPerPixel.
	/// </summary>
	internal class RasterImage
	{
		/// <summary>
		/// Horizontal position of the first pixel; ComputeBounds and BlendTileRows subtract it to
		/// turn shared coordinates into buffer positions.
		/// </summary>
		internal int OffsetX;

		internal int OffsetY;

		internal int Stride;

		internal int Height;

		internal int BytesPerPixel;

		/// <summary>
		/// Starts empty, so a fresh instance yields a zero element count in BlendTileRows' opacity
		/// pass.
		/// </summary>
		internal byte[] Pixels = new byte[0];

		internal RasterImage Parent;

		internal int PaddingA;

		internal int PaddingB;

		internal int PaddingC;

		internal int PaddingD;
	}

	/// <summary>
	/// Rectangle with exclusive Right and Bottom, so Right - Left is the width and Bottom - Top the
	/// row count.
	/// </summary>
	internal struct Bounds2
	{
		internal int Left;

		internal int Top;

		internal int Right;

		internal int Bottom;
	}

	/// <summary>
	/// Sixteen entries filled by the constructor; FindNameIndex and GetNameAt search and index this
	/// list.
	/// </summary>
	internal ArrayList ActionNames;

	/// <summary>
	/// Values are ordinals from 0; NORMAL (0) triggers the copy shortcut in BlendRowsWithMask, and
	/// HUE (14) and above send four-byte images to the non-separable workers.
	/// </summary>
	internal enum SvgBlendMode
	{
		NORMAL,
		MULTIPLY,
		SCREEN,
		OVERLAY,
		DARKEN,
		LIGHTEN,
		MODEMASK,
		DODGE,
		BURN,
		ISOLATED,
		HARD_LIGHT,
		SOFT_LIGHT,
		DIFFERENCE,
		EXCLUSION,
		HUE,
		SATURATION,
		COLOR,
		LUMINOSITY,
		KNOCKOUT
	}

	/// <summary>
	/// Lighten keeps the larger channel, so 80 over 200 gives 200.
	/// </summary>
	internal static int BlendLighten(int backdrop, int source)
	{
		return Math.Max(backdrop, source);
	}

	/// <summary>
	/// Inverts the source, then divides the backdrop by it with rounding: (510b + s) / 2s is about
	/// 255b / s, so backdrop 50 with source 155 (inverted to 100) gives 128. A source of 255
	/// inverts to 0, and because 0 is returned first for a zero backdrop and otherwise backdrop
	/// &lt; 0 is false, the division by zero is never reached.
	/// </summary>
	internal static int BlendColorDodge(int backdrop, int source)
	{
		source = 255 - source;
		if (backdrop == 0)
		{
			return 0;
		}
		if (backdrop < source)
		{
			return (510 * backdrop + source) / (source << 1);
		}
		return 255;
	}

	/// <summary>
	/// Runs the whole blend for one tile: an optional opacity pass over the source, a byte copy of
	/// each image from the target rectangle's start, then a row loop that uses either the unmasked
	/// workers (flags nonzero) or the masked workers. The target is assumed to share the source's
	/// BytesPerPixel, because the source value is used for the target offsets.
	/// </summary>
	internal static void BlendTileRows(ref RasterImage target, ref RasterImage source, int opacity, int mode, int flags, ref RasterImage mask)
	{
		// With flags 0 the test is always true, so the source is scaled by opacity on both paths;
		// otherwise it runs only when the masked opacity is below 255.
		if ((flags & opacity) < 255)
		{
			byte[] pixels = source.Pixels;
			int count = source.Stride * source.Height * source.BytesPerPixel;
			for (int i = 0; i < count; i++)
			{
				// Scales every source byte in place, alpha included, so the source's own buffer is
				// changed. Opacity must stay within 0..255, because Convert.ToByte throws on a
				// product above 255.
				pixels[i] = Convert.ToByte(BlendMultiply(pixels[i], opacity));
			}
		}
		// The target's own rectangle sets the region, so left and top equal the target offsets,
		// width equals target.Stride and rows equals target.Height.
		Bounds2 bounds = ComputeBounds(ref target);
		int left = bounds.Left;
		int top = bounds.Top;
		int width = bounds.Right - bounds.Left;
		int rows = bounds.Bottom - bounds.Top;
		int bytesPerPixel = source.BytesPerPixel;
		// Byte offset of the region's top-left pixel within the source: for source offset (0,0),
		// stride 10, 4 bytes per pixel and region top-left (2,3), it is (3*10 + 2)*4 = 128.
		int sourceStart = ((top - source.OffsetY) * source.Stride + (left - source.OffsetX)) * bytesPerPixel;
		// Copies from that offset to the end of the buffer, so row offsets in the copy start at
		// zero.
		byte[] sourceRows = new byte[source.Pixels.Length - sourceStart];
		Buffer.BlockCopy(source.Pixels, sourceStart, sourceRows, 0, sourceRows.Length);
		// Because left and top come from the target itself, this offset is 0 and the target copy
		// spans its whole buffer.
		int targetStart = ((top - target.OffsetY) * target.Stride + (left - target.OffsetX)) * bytesPerPixel;
		byte[] targetRows = new byte[target.Pixels.Length - targetStart];
		Buffer.BlockCopy(target.Pixels, targetStart, targetRows, 0, targetRows.Length);
		if (flags != 0)
		{
			int sourceOffset = 0;
			int targetOffset = 0;
			while (rows-- > 0)
			{
				// Non-separable modes need exactly RGBA; every mode from HUE on, KNOCKOUT
				// included, takes this path, and there a mode with no case leaves the blended
				// colour at 0.
				if (bytesPerPixel == 4 && mode >= (int)SvgBlendMode.HUE)
				{
					BlendRgbaRows(ref targetRows, ref sourceRows, width, mode, sourceOffset, targetOffset);
				}
				else
				{
					BlendRowsByMode(ref targetRows, ref sourceRows, bytesPerPixel, width, mode, sourceOffset, targetOffset);
				}
				// Each row advances by each image's own stride in bytes, so images of different
				// widths line up by coordinate.
				sourceOffset += source.Stride * bytesPerPixel;
				targetOffset += target.Stride * bytesPerPixel;
			}
			return;
		}
		// The mask has one byte per pixel, so unlike the pixel offsets this one is not multiplied
		// by bytesPerPixel.
		int maskStart = (top - mask.OffsetY) * mask.Stride + (left - mask.OffsetX);
		byte[] maskRows = new byte[mask.Pixels.Length - maskStart];
		Buffer.BlockCopy(mask.Pixels, maskStart, maskRows, 0, mask.Pixels.Length - maskStart);
		while (rows-- > 0)
		{
			if (bytesPerPixel == 4 && mode >= (int)SvgBlendMode.HUE)
			{
				BlendRowsToTarget(ref targetRows, ref sourceRows, width, mode, ref maskRows, opacity);
			}
			else
			{
				BlendRowsWithMask(ref targetRows, ref sourceRows, bytesPerPixel, width, mode, ref maskRows, opacity);
			}
		}
	}

	/// <summary>
	/// Mirror of color dodge on the inverted backdrop: a backdrop of 255 returns 255, and otherwise
	/// the result is 255 - 255(255 - b)/s with rounding, so backdrop 205 with source 100 gives 255
	/// - 128 = 127. Reaching the division requires s greater than 255 - b, which is at least 1, so
	/// s is never zero there.
	/// </summary>
	internal static int BlendColorBurn(int backdrop, int source)
	{
		backdrop = 255 - backdrop;
		if (backdrop == 0)
		{
			return 255;
		}
		if (backdrop < source)
		{
			return 255 - (510 * backdrop + source) / (source << 1);
		}
		return 0;
	}

	internal static int BlendSoftLight(int backdrop, int source)
	{
		// Dark sources darken: backdrop 128 with source 0 loses M(M(255,128),127) = 64, giving 64.
		if (source < 128)
		{
			return backdrop - BlendMultiply(BlendMultiply(255 - (source << 1), backdrop), 255 - backdrop);
		}
		int root;
		// Below 64 an integer polynomial built from BlendMultiply stands in for the square root
		// used above it.
		if (backdrop < 64)
		{
			root = BlendMultiply(BlendMultiply((backdrop << 4) - 12, backdrop) + 4, backdrop);
		}
		else
		{
			// sqrt(255b) is 255·sqrt(b/255) on the 0..255 scale; backdrop 100 gives 159, and with
			// source 255 the result is exactly that root.
			root = (int)Math.Sqrt(255f * backdrop);
		}
		return backdrop + BlendMultiply((source << 1) - 255, root - backdrop);
	}

	internal static int BlendDifference(int backdrop, int source)
	{
		return Math.Abs(backdrop - source);
	}

	internal static int BlendExclusion(int backdrop, int source)
	{
		// Sum minus twice the product, so equal extremes cancel: 255 and 255 give 510 - 510 = 0.
		return backdrop + source - (BlendMultiply(backdrop, source) << 1);
	}

	/// <summary>
	/// Gives the backdrop colour the luminosity of the source, using integer weights 77, 151 and 28
	/// that sum to 256. It shifts every channel by the luminosity difference, then rescales all
	/// three about the source luminosity L with a 16.16 factor: after a positive shift the largest
	/// channel lands at 255, otherwise the smallest lands at 0, and a channel equal to L keeps
	/// factor 65536 (1.0), which also avoids a zero divisor. Backdrop (100,100,100) with source
	/// (200,200,200) shifts by 100 to 200 each, equal to L, so it stays (200,200,200).
	/// </summary>
	internal static void SetLuminosity(ref int red, ref int green, ref int blue, int backdropRed, int backdropGreen, int backdropBlue, int sourceRed, int sourceGreen, int sourceBlue)
	{
		int delta = (sourceRed - backdropRed) * 77 + (sourceGreen - backdropGreen) * 151 + (sourceBlue - backdropBlue) * 28 + 128 >> 8;
		int r = backdropRed + delta;
		int g = backdropGreen + delta;
		int b = backdropBlue + delta;
		int luminosity = sourceRed * 77 + sourceGreen * 151 + sourceBlue * 28 + 128 >> 8;
		int scale;
		if (delta > 0)
		{
			int max = Math.Max(r, Math.Max(g, b));
			scale = (max == luminosity) ? 65536 : ((255 - luminosity << 16) / (max - luminosity));
		}
		else
		{
			int min = Math.Min(r, Math.Min(g, b));
			scale = (min == luminosity) ? 65536 : ((luminosity << 16) / (luminosity - min));
		}
		// Adding 32768 before the 16-bit shift rounds to the nearest value instead of truncating.
		r = luminosity + ((r - luminosity) * scale + 32768 >> 16);
		g = luminosity + ((g - luminosity) * scale + 32768 >> 16);
		b = luminosity + ((b - luminosity) * scale + 32768 >> 16);
		red = r;
		green = g;
		blue = b;
	}

	/// <summary>
	/// Keeps the backdrop's luminosity but stretches its channel spread (max - min) to the source's
	/// spread, then shrinks it again about the luminosity if any channel falls outside 0..255.
	/// Backdrop (200,100,100) with source (255,0,0) gives factor 167116 (about 2.55) around
	/// luminosity 130, pushing red to 308, so the second pass pulls the result to (255,77,77).
	/// </summary>
	internal static void SetSaturation(ref int red, ref int green, ref int blue, int backdropRed, int backdropGreen, int backdropBlue, int sourceRed, int sourceGreen, int sourceBlue)
	{
		int max = Math.Max(backdropRed, Math.Max(backdropGreen, backdropBlue));
		int min = Math.Min(backdropRed, Math.Min(backdropGreen, backdropBlue));
		// A grey backdrop has no spread to scale, and dividing by max - min would be by zero; all
		// channels are equal, so green stands for all three.
		if (min == max)
		{
			red = backdropGreen;
			green = backdropGreen;
			blue = backdropGreen;
			return;
		}
		int sourceMin = Math.Min(sourceRed, Math.Min(sourceGreen, sourceBlue));
		int sourceMax = Math.Max(sourceRed, Math.Max(sourceGreen, sourceBlue));
		int scale = (sourceMax - sourceMin << 16) / (max - min);
		int luminosity = backdropRed * 77 + backdropGreen * 151 + backdropBlue * 28 + 128 >> 8;
		int r = luminosity + ((backdropRed - luminosity) * scale + 32768 >> 16);
		int g = luminosity + ((backdropGreen - luminosity) * scale + 32768 >> 16);
		int b = luminosity + ((backdropBlue - luminosity) * scale + 32768 >> 16);
		int newMin = Math.Min(r, Math.Min(g, b));
		int newMax = Math.Max(r, Math.Max(g, b));
		// Only a channel outside 0..255 changes the factor; the smaller of the two factors is
		// used, so both ends end up inside the range.
		int lowScale = (newMin >= 0) ? 65536 : ((luminosity << 16) / (luminosity - newMin));
		int highScale = (newMax <= 255) ? 65536 : ((255 - luminosity << 16) / (newMax - luminosity));
		scale = Math.Min(lowScale, highScale);
		r = luminosity + ((r - luminosity) * scale + 32768 >> 16);
		g = luminosity + ((g - luminosity) * scale + 32768 >> 16);
		b = luminosity + ((b - luminosity) * scale + 32768 >> 16);
		red = r;
		green = g;
		blue = b;
	}

	/// <summary>
	/// Calls SetLuminosity with the colours swapped, so the result is the source colour moved to
	/// the backdrop's luminosity; this serves COLOR mode.
	/// </summary>
	internal static void SetHue(ref int red, ref int green, ref int blue, int backdropRed, int backdropGreen, int backdropBlue, int sourceRed, int sourceGreen, int sourceBlue)
	{
		SetLuminosity(ref red, ref green, ref blue, sourceRed, sourceGreen, sourceBlue, backdropRed, backdropGreen, backdropBlue);
	}

	/// <summary>
	/// Serves HUE mode in two steps: the source colour is first moved to the backdrop's luminosity,
	/// then that intermediate is passed to SetSaturation as the backdrop with the real backdrop as
	/// the saturation source.
	/// </summary>
	internal static void ApplyNonSeparableBlend(ref int red, ref int green, ref int blue, int backdropRed, int backdropGreen, int backdropBlue, int sourceRed, int sourceGreen, int sourceBlue)
	{
		int value = 0;
		int value2 = 0;
		int value3 = 0;
		SetLuminosity(ref value, ref value2, ref value3, sourceRed, sourceGreen, sourceBlue, backdropRed, backdropGreen, backdropBlue);
		SetSaturation(ref red, ref green, ref blue, value, value2, value3, backdropRed, backdropGreen, backdropBlue);
	}

	/// <summary>
	/// Exact, case-sensitive string match against each entry's ToString. A name that is not found
	/// also returns 0, which is the index of the first entry, so callers cannot tell the two cases
	/// apart.
	/// </summary>
	internal int FindNameIndex(string name)
	{
		for (int i = 0; i < ActionNames.Count; i++)
		{
			if (name == ActionNames[i].ToString())
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// An index outside the list returns the result of PdfNamedAction.b with num 16 instead of
	/// throwing.
	/// </summary>
	internal string GetNameAt(int index)
	{
		int num = 16;
		if (index < 0 || index >= ActionNames.Count)
		{
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		}
		return ActionNames[index].ToString();
	}

	/// <summary>
	/// Rounded a·b/255 without division: adding 128 and then folding in num &gt;&gt; 8 before the
	/// final shift makes 255·255 give 255, 128·255 give 128 and anything times 0 give 0.
	/// </summary>
	internal static int BlendMultiply(int backdrop, int source)
	{
		int num = backdrop * source + 128;
		num += num >> 8;
		return num >> 8;
	}

	internal static int BlendScreen(int backdrop, int source)
	{
		return backdrop + source - BlendMultiply(backdrop, source);
	}

	internal static int BlendHardLight(int backdrop, int source)
	{
		// Sources up to 127 are doubled and multiplied; brighter ones are mapped to 2s - 255 and
		// screened, so source 200 screens with 145.
		int num = source << 1;
		if (source <= 127)
		{
			return BlendMultiply(backdrop, num);
		}
		return BlendScreen(backdrop, num - 255);
	}

	internal static int BlendOverlay(int backdrop, int source)
	{
		// Overlay is hard light with the roles swapped, so the backdrop decides between multiply
		// and screen.
		return BlendHardLight(source, backdrop);
	}

	internal static Bounds2 ComputeBounds(ref RasterImage image)
	{
		Bounds2 result = default(Bounds2);
		result.Left = image.OffsetX;
		result.Top = image.OffsetY;
		result.Right = image.OffsetX + image.Stride;
		result.Bottom = image.OffsetY + image.Height;
		return result;
	}

	internal static int BlendDarken(int backdrop, int source)
	{
		return Math.Min(backdrop, source);
	}

	/// <summary>
	/// Blends one row of width pixels whose last byte is alpha. Channels are un-premultiplied with
	/// a 65280 / alpha factor (255·256); alpha 128 and value 64 give factor 510 and 127, and alpha
	/// 0 gives factor 0, which avoids dividing by zero.
	/// </summary>
	internal static void BlendRowsByMode(ref byte[] target, ref byte[] source, int bytesPerPixel, int width, int mode, int sourceOffset, int targetOffset)
	{
		int alphaIndex = bytesPerPixel - 1;
		while (width-- > 0)
		{
			int sourceAlpha = source[alphaIndex + sourceOffset];
			int targetAlpha = target[alphaIndex + targetOffset];
			int both = BlendMultiply(sourceAlpha, targetAlpha);
			int sourceScale = (sourceAlpha > 0) ? (65280 / sourceAlpha) : 0;
			int targetScale = (targetAlpha > 0) ? (65280 / targetAlpha) : 0;
			for (int i = 0; i < alphaIndex; i++)
			{
				int sourceValue = source[i + sourceOffset] * sourceScale >> 8;
				int targetValue = target[i + targetOffset] * targetScale >> 8;
				int blended = 255;
				// Modes without a case here, such as MODEMASK and ISOLATED, keep the blended value
				// 255.
				switch ((SvgBlendMode)mode)
				{
				case SvgBlendMode.NORMAL:
					blended = sourceValue;
					break;
				case SvgBlendMode.MULTIPLY:
					blended = BlendMultiply(targetValue, sourceValue);
					break;
				case SvgBlendMode.SCREEN:
					blended = BlendScreen(targetValue, sourceValue);
					break;
				case SvgBlendMode.OVERLAY:
					blended = BlendOverlay(targetValue, sourceValue);
					break;
				case SvgBlendMode.DARKEN:
					blended = BlendDarken(targetValue, sourceValue);
					break;
				case SvgBlendMode.LIGHTEN:
					blended = BlendLighten(targetValue, sourceValue);
					break;
				case SvgBlendMode.DODGE:
					blended = BlendColorDodge(targetValue, sourceValue);
					break;
				case SvgBlendMode.BURN:
					blended = BlendColorBurn(targetValue, sourceValue);
					break;
				case SvgBlendMode.HARD_LIGHT:
					blended = BlendHardLight(targetValue, sourceValue);
					break;
				case SvgBlendMode.SOFT_LIGHT:
					blended = BlendSoftLight(targetValue, sourceValue);
					break;
				case SvgBlendMode.DIFFERENCE:
					blended = BlendDifference(targetValue, sourceValue);
					break;
				case SvgBlendMode.EXCLUSION:
					blended = BlendExclusion(targetValue, sourceValue);
					break;
				}
				// Premultiplied source-over with blending: (1 - Sa)·Ct + (1 - Ta)·Cs + Sa·Ta·B,
				// where Ct and Cs are the stored bytes and only B uses un-premultiplied values.
				target[i + targetOffset] = (byte)(BlendMultiply(255 - sourceAlpha, target[i + targetOffset]) + BlendMultiply(255 - targetAlpha, source[i + sourceOffset]) + BlendMultiply(both, blended));
			}
			// Union of the two alphas: Ta + Sa - Sa·Ta, so 128 over 128 gives 128 + 128 - 64 =
			// 192.
			target[alphaIndex + targetOffset] = (byte)(targetAlpha + sourceAlpha - both);
			sourceOffset += bytesPerPixel;
			targetOffset += bytesPerPixel;
		}
	}

	/// <summary>
	/// Four-byte form of BlendRowsByMode for the non-separable modes: all three colour channels are
	/// un-premultiplied together, passed to one helper, and composited with the same source-over
	/// formula. A mode with no case leaves red, green and blue at 0.
	/// </summary>
	internal static void BlendRgbaRows(ref byte[] target, ref byte[] source, int width, int mode, int sourceOffset, int targetOffset)
	{
		while (width-- > 0)
		{
			int red = 0;
			int green = 0;
			int blue = 0;
			int sourceAlpha = source[3 + sourceOffset];
			int targetAlpha = target[3 + targetOffset];
			int both = BlendMultiply(sourceAlpha, targetAlpha);
			int sourceScale = (sourceAlpha > 0) ? (65280 / sourceAlpha) : 0;
			int targetScale = (targetAlpha > 0) ? (65280 / targetAlpha) : 0;
			int sourceRed = source[sourceOffset] * sourceScale >> 8;
			int sourceGreen = source[1 + sourceOffset] * sourceScale >> 8;
			int sourceBlue = source[2 + sourceOffset] * sourceScale >> 8;
			int targetRed = target[targetOffset] * targetScale >> 8;
			int targetGreen = target[1 + targetOffset] * targetScale >> 8;
			int targetBlue = target[2 + targetOffset] * targetScale >> 8;
			switch ((SvgBlendMode)mode)
			{
			case SvgBlendMode.HUE:
				ApplyNonSeparableBlend(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
				break;
			case SvgBlendMode.SATURATION:
				SetSaturation(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
				break;
			case SvgBlendMode.COLOR:
				SetHue(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
				break;
			case SvgBlendMode.LUMINOSITY:
				SetLuminosity(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
				break;
			}
			target[targetOffset] = (byte)(BlendMultiply(255 - sourceAlpha, target[targetOffset]) + BlendMultiply(255 - targetAlpha, source[sourceOffset]) + BlendMultiply(both, red));
			target[1 + targetOffset] = (byte)(BlendMultiply(255 - sourceAlpha, target[1 + targetOffset]) + BlendMultiply(255 - targetAlpha, source[1 + sourceOffset]) + BlendMultiply(both, green));
			target[2 + targetOffset] = (byte)(BlendMultiply(255 - sourceAlpha, target[2 + targetOffset]) + BlendMultiply(255 - targetAlpha, source[2 + sourceOffset]) + BlendMultiply(both, blue));
			target[3 + targetOffset] = (byte)(targetAlpha + sourceAlpha - both);
			sourceOffset += 4;
			targetOffset += 4;
		}
	}

	/// <summary>
	/// Blends one row under a mask scaled by opacity. A single running offset indexes mask, source
	/// and target: the mask byte is read at offset, the pixel bytes follow at offset + 1, and each
	/// pixel advances the offset by bytesPerPixel + 1.
	/// </summary>
	internal static void BlendRowsWithMask(ref byte[] target, ref byte[] source, int bytesPerPixel, int width, int mode, ref byte[] mask, int opacity)
	{
		int alphaIndex = bytesPerPixel - 1;
		int offset = 0;
		// Full opacity in NORMAL mode reduces to a plain copy of every pixel whose mask byte is
		// nonzero; the BlendMultiply by 255 there returns the mask byte unchanged.
		if (opacity == 255 && mode == 0)
		{
			while (width-- > 0)
			{
				int coverage = BlendMultiply(mask[offset], opacity);
				offset++;
				// A zero coverage leaves the whole pixel, alpha included, untouched.
				if (coverage != 0)
				{
					for (int i = 0; i < bytesPerPixel; i++)
					{
						target[i + offset] = source[i + offset];
					}
				}
				offset += bytesPerPixel;
			}
			return;
		}
		while (width-- > 0)
		{
			int maskValue = mask[offset];
			offset++;
			int coverage = BlendMultiply(maskValue, opacity);
			if (coverage != 0)
			{
				int sourceAlpha = source[alphaIndex + offset];
				int targetAlpha = target[alphaIndex + offset];
				int covered = BlendMultiply(targetAlpha, coverage);
				int sourceScale = (sourceAlpha > 0) ? (65280 / sourceAlpha) : 0;
				int targetScale = (targetAlpha > 0) ? (65280 / targetAlpha) : 0;
				// New alpha is Ta + c - Ta·c, the union of the target alpha with the coverage.
				byte newAlpha = Convert.ToByte(targetAlpha - covered + coverage);
				target[alphaIndex + offset] = newAlpha;
				int resultAlpha = newAlpha;
				// 65280 / mask divides by the mask coverage, in the same way as the alpha factors.
				int maskScale = (maskValue > 0) ? (65280 / maskValue) : 0;
				if (resultAlpha != 0)
				{
					for (int i = 0; i < alphaIndex; i++)
					{
						int sourceValue = source[i + offset] * sourceScale >> 8;
						int targetValue = target[i + offset] * targetScale >> 8;
						int blended = 255;
						// Divides the source's difference from the target by the mask, then clamps
						// to 0..255: mask 128, source 200 and target 100 give 100 + (100·510 >> 8)
						// = 299, clamped to 255.
						sourceValue = ((sourceValue - targetValue) * maskScale >> 8) + targetValue;
						if (sourceValue < 0)
						{
							sourceValue = 0;
						}
						if (sourceValue > 255)
						{
							sourceValue = 255;
						}
						switch ((SvgBlendMode)mode)
						{
						case SvgBlendMode.NORMAL:
							blended = sourceValue;
							break;
						case SvgBlendMode.MULTIPLY:
							blended = BlendMultiply(targetValue, sourceValue);
							break;
						case SvgBlendMode.SCREEN:
							blended = BlendScreen(targetValue, sourceValue);
							break;
						case SvgBlendMode.OVERLAY:
							blended = BlendOverlay(targetValue, sourceValue);
							break;
						case SvgBlendMode.DARKEN:
							blended = BlendDarken(targetValue, sourceValue);
							break;
						case SvgBlendMode.LIGHTEN:
							blended = BlendLighten(targetValue, sourceValue);
							break;
						case SvgBlendMode.DODGE:
							blended = BlendColorDodge(targetValue, sourceValue);
							break;
						case SvgBlendMode.BURN:
							blended = BlendColorBurn(targetValue, sourceValue);
							break;
						case SvgBlendMode.HARD_LIGHT:
							blended = BlendHardLight(targetValue, sourceValue);
							break;
						case SvgBlendMode.SOFT_LIGHT:
							blended = BlendSoftLight(targetValue, sourceValue);
							break;
						case SvgBlendMode.DIFFERENCE:
							blended = BlendDifference(targetValue, sourceValue);
							break;
						case SvgBlendMode.EXCLUSION:
							blended = BlendExclusion(targetValue, sourceValue);
							break;
						}
						// Weighs the target by 1 - c, the source by c·(1 - Ta) and the blend by
						// Ta·c, then clamps, because the un-premultiplied terms can sum past 255.
						blended = BlendMultiply(255 - coverage, targetValue) + BlendMultiply(BlendMultiply(255 - targetAlpha, sourceValue), coverage) + BlendMultiply(covered, blended);
						if (blended < 0)
						{
							blended = 0;
						}
						if (blended > 255)
						{
							blended = 255;
						}
						// Premultiplies by the new alpha before storing, so the buffer stays
						// premultiplied.
						target[i + offset] = Convert.ToByte(BlendMultiply(blended, resultAlpha));
					}
				}
			}
			offset += bytesPerPixel;
		}
	}

	/// <summary>
	/// RGBA form of BlendRowsWithMask for the non-separable modes, using the same interleaved
	/// offset with a fixed stride of 5 bytes. A zero coverage or a zero new alpha leaves the colour
	/// bytes as they were.
	/// </summary>
	internal static void BlendRowsToTarget(ref byte[] target, ref byte[] source, int width, int mode, ref byte[] mask, int opacity)
	{
		int offset = 0;
		while (width-- > 0)
		{
			int maskValue = Convert.ToInt32(mask[offset]);
			offset++;
			int coverage = BlendMultiply(maskValue, opacity);
			if (coverage != 0)
			{
				int sourceAlpha = source[3 + offset];
				int targetAlpha = target[3 + offset];
				int covered = BlendMultiply(targetAlpha, coverage);
				byte newAlpha = Convert.ToByte(targetAlpha - covered + coverage);
				target[3 + offset] = newAlpha;
				int resultAlpha = newAlpha;
				if (resultAlpha != 0)
				{
					int maskScale = (maskValue > 0) ? (65280 / maskValue) : 0;
					int red = 0;
					int green = 0;
					int blue = 0;
					int sourceScale = (sourceAlpha > 0) ? (65280 / sourceAlpha) : 0;
					int targetScale = (targetAlpha > 0) ? (65280 / targetAlpha) : 0;
					int sourceRed = source[offset] * sourceScale >> 8;
					int sourceGreen = source[1 + offset] * sourceScale >> 8;
					int sourceBlue = source[2 + offset] * sourceScale >> 8;
					int targetRed = target[offset] * targetScale >> 8;
					int targetGreen = target[1 + offset] * targetScale >> 8;
					int targetBlue = target[2 + offset] * targetScale >> 8;
					// The un-premultiplied source is divided by the mask coverage, as in
					// BlendRowsWithMask, but without clamping.
					sourceRed = ((sourceRed - targetRed) * maskScale >> 8) + targetRed;
					sourceGreen = ((sourceGreen - targetGreen) * maskScale >> 8) + targetGreen;
					sourceBlue = ((sourceBlue - targetBlue) * maskScale >> 8) + targetBlue;
					switch ((SvgBlendMode)mode)
					{
					case SvgBlendMode.HUE:
						ApplyNonSeparableBlend(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
						break;
					case SvgBlendMode.SATURATION:
						SetSaturation(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
						break;
					case SvgBlendMode.COLOR:
						SetHue(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
						break;
					case SvgBlendMode.LUMINOSITY:
						SetLuminosity(ref red, ref green, ref blue, targetRed, targetGreen, targetBlue, sourceRed, sourceGreen, sourceBlue);
						break;
					}
					// The same three weights as the separable masked path, except that the target
					// term uses the stored premultiplied byte.
					red = BlendMultiply(255 - coverage, target[offset]) + BlendMultiply(BlendMultiply(255 - targetAlpha, sourceRed), coverage) + BlendMultiply(covered, red);
					green = BlendMultiply(255 - coverage, target[1 + offset]) + BlendMultiply(BlendMultiply(255 - targetAlpha, sourceGreen), coverage) + BlendMultiply(covered, green);
					blue = BlendMultiply(255 - coverage, target[2 + offset]) + BlendMultiply(BlendMultiply(255 - targetAlpha, sourceBlue), coverage) + BlendMultiply(covered, blue);
					// Math.Abs turns negative sums positive before premultiplying; Convert.ToByte
					// throws if the product exceeds 255.
					target[offset] = Convert.ToByte(BlendMultiply(resultAlpha, Math.Abs(red)));
					target[1 + offset] = Convert.ToByte(BlendMultiply(resultAlpha, Math.Abs(green)));
					target[2 + offset] = Convert.ToByte(BlendMultiply(resultAlpha, Math.Abs(blue)));
				}
			}
			offset += 4;
		}
	}

	/// <summary>
	/// Fills ActionNames with sixteen entries, each produced by PdfNamedAction.b with num 0.
	/// </summary>
	public BlendModeRegistry()
	{
		int num = 0;
		ActionNames = new ArrayList(new string[16]
		{
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num),
			LanvoDex.Actions.PdfNamedAction.b("", num)
		});
	}
}
