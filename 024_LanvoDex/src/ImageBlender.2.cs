/*
 * Composites one pixel buffer onto another in integer arithmetic, using per-channel blend formulas
 * and formulas that mix whole RGB triples by luminance and channel spread. CompositeRegion can
 * first scale every source byte by a constant alpha. It then takes the target's bounds, copies the
 * overlapping source and target bytes into working arrays, and sends each row to one of four row
 * routines, chosen by pixel size, mode number and whether flags is nonzero. The row routines turn
 * premultiplied channels back into plain colour, pick a blended value by mode, and mix it with
 * backdrop and source weighted by alpha products. BlendMultiply is the shared 0–255 product, and
 * the hue and saturation helpers use 16.16 fixed-point scale factors.
 */
using System;
using System.Collections;
using NamedAction = LanvoDex.Actions.PdfNamedAction;


internal class ImageBlender
{
	/// <summary>
	/// Filled by the constructor; IndexOfName searches it and GetName indexes it, so an entry's
	/// position is its identifier.
	/// </summary>
	internal ArrayList ActionNames;


	/// <summary>
	/// The row routines switch on these numbers as plain ints: 0–5, 7, 8 and 10–13 reach
	/// per-channel formulas, and 14–17 reach the RGB-triple helpers when pixels have four bytes; 6,
	/// 9 and 18 have no case in any switch.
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


	public ImageBlender()
	{
		// Sixteen entries, each built by the same NamedAction.b call, filled once per instance.
		ActionNames = new ArrayList(new string[]{
		NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18),
		NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18),
		NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18),
		NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18),NamedAction.b("",18)
		});
	}


	/// <summary>
	/// Linear scan comparing name with each entry's ToString, returning the first matching
	/// position; an unmatched or null name also yields 0, the same result as a match on the first
	/// entry.
	/// </summary>
	internal int IndexOfName(string name)
	{
		int i = 0;

		// The loop has no condition and ends only through one of the two returns.
		for (;;) {
			if (i < ActionNames.Count)
			{
				if (name == ActionNames[i].ToString())
					return i;
				i++;
			}
			else
				return 0;
		}
	}


	/// <summary>
	/// Any negative index or one at or past Count falls through to a separate NamedAction.b string
	/// instead of throwing.
	/// </summary>
	internal string GetName(int index)
	{
		if ((index >= 0) &&
			(index < ActionNames.Count))
			return ActionNames[index].ToString();

		return NamedAction.b("",16);
	}


	internal static int BlendLighten(
		int backdrop, int source)
	{
		return Math.Max(backdrop, source);
	}


	/// <summary>
	/// Inverts the source, then returns round(backdrop·255/inverted) capped at 255; the two early
	/// returns cover inverted == 0, so the division never sees zero. Example: backdrop 50, source
	/// 155 gives inverted 100 and (25500+100)/200 = 128.
	/// </summary>
	internal static int BlendColorDodge(
		int backdrop, int source)
	{
		source = (255 - source);

		if (backdrop == 0)
			return 0;

		if (backdrop >= source)
			return 255;

		return (510 * backdrop + source) / (source << 1);
	}


	/// <summary>
	/// flags selects the path: nonzero means no mask, zero means mask and alpha drive coverage;
	/// mode picks the formula and alpha is 0–255.
	/// </summary>
	internal static void CompositeRegion(
		ref ImageBuffer target, ref ImageBuffer source,
		int alpha, int mode, int flags, ref ImageBuffer mask)
	{
		// When flags is 0 the test is always true, so the source is always scaled on the masked
		// path. Every byte, alpha included, is multiplied by alpha/255; with alpha 128 a byte of
		// 200 becomes 100.
		if ((flags & alpha) < 255)
		{
			byte[] pixels = source.Pixels;
			int count = source.Width * source.Height * source.BytesPerPixel;
			int i = 0;

			while (count-- > 0)
			{
				pixels[i] = Convert.ToByte(BlendMultiply(pixels[i], alpha));
				i++;
			}
		}

		// Bounds come from the target only, so width and height are the target's size in pixels.
		Bounds2 bounds = GetBounds(ref target);
		int left = bounds.Left;
		int top = bounds.Top;
		int width = bounds.Right - bounds.Left;
		int height = bounds.Bottom - bounds.Top;
		int bytesPerPixel = source.BytesPerPixel;

		// Byte offset of the target's top-left corner inside the source; with the target at
		// (10,5), the source at (0,0), Width 100 and 4 bytes per pixel this is (5·100+10)·4 =
		// 2040.
		int sourceStart = ((top - source.Y) * source.Width +
			(left - source.X)) * bytesPerPixel;
		byte[] sourceRow = new byte[source.Pixels.Length - sourceStart];

		Buffer.BlockCopy(
			source.Pixels, sourceStart,
			sourceRow, 0,
			sourceRow.Length - sourceStart);

		// Because left and top equal target.X and target.Y, this offset always works out to 0.
		int targetStart = ((top - target.Y) * target.Width +
			(left - target.X)) * bytesPerPixel;
		byte[] targetRow = new byte[target.Pixels.Length - sourceStart];

		Buffer.BlockCopy(
			target.Pixels, targetStart,
			targetRow, 0,
			targetRow.Length - targetStart);

		if (flags != 0)
		{
			int sourceOffset = 0;
			int targetOffset = 0;

			while (height-- > 0)
			{
				// Modes 14 and up need all three colour channels together, so only 4-byte pixels
				// go to CompositeRows; other sizes go through the per-channel routine, where those
				// modes have no case.
				if (bytesPerPixel == 4 && mode >= 14)
					CompositeRows(
						ref targetRow, ref sourceRow,
						width, mode,
						sourceOffset, targetOffset);
				else
					CompositeRowWithMode(
						ref targetRow, ref sourceRow,
						bytesPerPixel, width, mode,
						sourceOffset, targetOffset);

				// Each buffer advances by its own row stride in bytes, since source and target
				// widths can differ.
				sourceOffset += (source.Width * bytesPerPixel);
				targetOffset += (target.Width * bytesPerPixel);
			}

			return;
		}

		// The mask holds one byte per pixel, so this offset is not multiplied by bytesPerPixel.
		int maskStart = ((top - mask.Y) * mask.Width +
			(left - mask.X));

		byte[] maskRow = new byte[mask.Pixels.Length - maskStart];

		Buffer.BlockCopy(
			mask.Pixels, maskStart,
			maskRow, 0,
			mask.Pixels.Length - maskStart);

		// Same routing rule as the unmasked loop, but the row routines take the mask and alpha in
		// place of row offsets.
		while (height-- > 0)
		{
			if (bytesPerPixel == 4 && mode >= 14)
				CompositeRowsAlpha(
					ref targetRow, ref sourceRow,
					width, mode,
					ref maskRow, alpha);
			else
				CompositeRowsWithMask(
					ref targetRow, ref sourceRow,
					bytesPerPixel, width, mode,
					ref maskRow, alpha);
		}
	}


	/// <summary>
	/// Inverts the backdrop and returns 255 − round(inverted·255/source), clamped at 0; a zero
	/// source is caught by the second test before the division. Example: backdrop 205, source 100
	/// gives inverted 50 and 255 − 128 = 127.
	/// </summary>
	internal static int BlendColorBurn(
		int backdrop, int source)
	{
		backdrop = (255 - backdrop);

		if (backdrop == 0)
			return 255;

		if (backdrop >= source)
			return 0;

		return 255 - (510 * backdrop + source) / (source << 1);
	}


	/// <summary>
	/// Below source 128 the backdrop is darkened by about
	/// backdrop·(255−2·source)·(255−backdrop)/255². Otherwise the backdrop moves toward d by
	/// (2·source−255)/255, where d is a polynomial in the backdrop under 64 and sqrt(255·backdrop)
	/// above it; backdrop 64 gives d = 127.
	/// </summary>
	internal static int BlendSoftLight(
		int backdrop, int source)
	{
		int d;

		if (source < 128)
			return backdrop - BlendMultiply(
				BlendMultiply(255 - (source << 1), backdrop),
				255 - backdrop);

		if (backdrop < 64)
			d = BlendMultiply(
				BlendMultiply((backdrop << 4) - 12, backdrop) + 4,
				backdrop);
		else
			d = (int)Math.Sqrt(255.0f * backdrop);

		return backdrop + BlendMultiply((source << 1) - 255,
			d - backdrop);
	}


	internal static int BlendDifference(
		int backdrop, int source)
	{
		return Math.Abs(backdrop - source);
	}


	internal static int BlendExclusion(
		int backdrop, int source)
	{
		// backdrop + source − 2·backdrop·source/255; two 255 inputs give 255 + 255 − 510 = 0.
		return backdrop +
			source - (BlendMultiply(backdrop, source) << 1);
	}


	internal static int BlendScreen(
		int backdrop, int source)
	{
		// backdrop + source − backdrop·source/255; 128 and 128 give 256 − 64 = 192.
		return backdrop + source - BlendMultiply(backdrop, source);
	}


	/// <summary>
	/// Shifts the base colour by the luminance gap to the lum colour (weights 77/151/28 sum to 256,
	/// +128 rounds), then rescales channel distances from that luminance d. A zero or negative
	/// shift moves the smallest channel exactly to 0 and a positive one moves the largest exactly
	/// to 255; a zero divisor keeps scale 1.0 (65536). Example: lum (100,100,100) and base
	/// (50,50,50) give shift 50, channels 100, and scale 1, so the output is (100,100,100).
	/// </summary>
	internal static void SetSaturation(
		ref int red, ref int green, ref int blue,
		int baseRed, int baseGreen, int baseBlue,
		int lumRed, int lumGreen, int lumBlue)
	{
		int h, i, j;

		int b = (((lumRed - baseRed) * 77 + (lumGreen - baseGreen) *
			151 + (lumBlue - baseBlue) * 28 + 128) >> 8);

		h = baseRed + b;
		i = baseGreen + b;
		j = baseBlue + b;

		int m, n, q;

		int d = (lumRed * 77 + lumGreen * 151 + lumBlue * 28 + 128) >> 8;

		if (b <= 0)
		{
			m = Math.Min(h, Math.Min(i, j));

			q = d - m != 0 ? ((d << 16) / (d - m)) : 65536;
		}
		else
		{
			n = Math.Max(h, Math.Max(i, j));

			q = n - d != 0 ? (((255 - d) << 16) / (n - d)) : 65536;
		}

		h = d + (((h - d) * q + 32768) >> 16);
		i = d + (((i - d) * q + 32768) >> 16);
		j = d + (((j - d) * q + 32768) >> 16);

		red = h;
		green = i;
		blue = j;
	}


	/// <summary>
	/// Scales the base colour's channels around its luminance so their spread (max − min) equals
	/// the sat colour's, then scales them down again if any channel leaves 0–255, taking the
	/// tighter of the two limits. Example: base (200,100,100), sat (150,100,100): ratio 0.5,
	/// luminance 130, result (165,115,115) with spread 50. An all-equal base has no spread to scale
	/// and returns that grey unchanged.
	/// </summary>
	internal static void SetHue(
		ref int red, ref int green, ref int blue,
		int baseRed, int baseGreen, int baseBlue,
		int satRed, int satGreen, int satBlue)
	{
		int o = Math.Max(baseRed, Math.Max(baseGreen, baseBlue));
		int p = Math.Min(baseRed, Math.Min(baseGreen, baseBlue));

		if (p == o)
		{
			red = baseGreen; green = baseGreen; blue = baseGreen;
			return;
		}

		int n = Math.Min(satRed, Math.Min(satGreen, satBlue));
		int m = Math.Max(satRed, Math.Max(satGreen, satBlue));

		int l = ((m - n) << 16) / (o - p);

		int d = (baseRed * 77 + baseGreen * 151 + baseBlue * 28 + 128) >> 8;

		int r = d + (((baseRed - d) * l + 32768) >> 16);
		int g = d + (((baseGreen - d) * l + 32768) >> 16);
		int b = d + (((baseBlue - d) * l + 32768) >> 16);

		p = Math.Min(r, Math.Min(g, b));
		o = Math.Max(r, Math.Max(g, b));

		int lowScale = p >= 0 ? 65536 : ((d << 16) / (d - p));
		int highScale = o <= 255 ? 65536 : (((255 - d) << 16) / (o - d));

		l = Math.Min(lowScale, highScale);

		r = d + (((r - d) * l + 32768) >> 16);
		g = d + (((g - d) * l + 32768) >> 16);
		b = d + (((b - d) * l + 32768) >> 16);

		red = r;
		green = g;
		blue = b;
	}


	internal static void SetLuminosity(
		ref int red, ref int green, ref int blue,
		int baseRed, int baseGreen, int baseBlue,
		int lumRed, int lumGreen, int lumBlue)
	{
		// Reuses SetSaturation with the argument groups swapped, so channels start from the lum
		// colour and take their luminance from the base colour.
		SetSaturation(ref red, ref green, ref blue,
			lumRed, lumGreen, lumBlue,
			baseRed, baseGreen, baseBlue);
	}


	/// <summary>
	/// Two steps: the other colour is first shifted and stretched to the base colour's luminance,
	/// then that intermediate is rescaled so its channel spread matches the base colour's.
	/// </summary>
	internal static void ApplyNonSeparableMode(
		ref int red, ref int green, ref int blue,
		int baseRed, int baseGreen, int baseBlue,
		int otherRed, int otherGreen, int otherBlue)
	{
		int t1 = 0, t2 = 0, t3 = 0;

		SetSaturation(
			ref t1, ref t2, ref t3,
			otherRed, otherGreen, otherBlue,
			baseRed, baseGreen, baseBlue);

		SetHue(
			ref red, ref green, ref blue,
			t1, t2, t3,
			baseRed, baseGreen, baseBlue);
	}


	/// <summary>
	/// Source up to 127 multiplies the backdrop by 2·source; above that it screens with 2·source −
	/// 255, so source 200 screens with 145.
	/// </summary>
	internal static int BlendHardLight(
		int backdrop, int source)
	{
		int doubled = source << 1;

		if (source <= 127)
			return BlendMultiply(backdrop, doubled);

		return BlendScreen(backdrop, doubled - 255);
	}


	internal static int BlendOverlay(
		int backdrop, int source)
	{
		// Swapping the arguments makes the backdrop, not the source, choose the multiply or screen
		// branch.
		return BlendHardLight(source, backdrop);
	}


	/// <summary>
	/// Approximates backdrop·source/255 with rounding: adding t&gt;&gt;8 stands in for dividing by
	/// 255 rather than 256. Example: 255·255 gives 255 and 128·128 gives 64; shifts on negative
	/// products round toward negative infinity.
	/// </summary>
	internal static int BlendMultiply(
		int backdrop, int source)
	{
		int t = backdrop * source + 128;
		t += t >> 8;
		return t >> 8;
	}


	internal static Bounds2 GetBounds(ref ImageBuffer buffer)
	{
		Bounds2 z;

		z.Left = buffer.X;
		z.Top = buffer.Y;
		// Right and Bottom are exclusive, one past the last column and row.
		z.Right = buffer.X + buffer.Width;
		z.Bottom = buffer.Y + buffer.Height;

		return z;
	}


	internal static int BlendDarken(int backdrop, int source)
	{
		return Math.Min(backdrop, source);
	}


	internal struct Bounds2
	{
		internal int Left;
		internal int Top;
		internal int Right;
		internal int Bottom;
	}


	/// <summary>
	/// Row routines treat Pixels as row-major with Width·BytesPerPixel bytes per row and alpha in
	/// the last byte of each pixel, stored premultiplied.
	/// </summary>
	internal class ImageBuffer
	{
		internal int X;
		internal int Y;
		internal int Width;
		internal int Height;
		internal int BytesPerPixel;
		internal ImageBuffer Parent;
		internal int OffsetX;
		internal int OffsetY;
		internal int Alpha;
		internal int Length;
		internal byte[] Pixels = new byte[0];
	}


	/// <summary>
	/// For each pixel, 65280/alpha (255·256/alpha) converts a premultiplied channel back to plain
	/// colour; channel 64 at alpha 128 gives 64·510 &gt;&gt; 8 = 127. Zero alpha gives scale 0, so
	/// the channel reads 0 and no division by zero occurs. Modes with no case leave l at 255.
	/// </summary>
	internal static void CompositeRowWithMode(
		ref byte[] target, ref byte[] source,
		int bytesPerPixel, int width, int mode,
		int sourceOffset, int targetOffset)
	{
		int alphaIndex = bytesPerPixel - 1;

		while (width-- > 0)
		{
			int sourceAlpha = source[alphaIndex + sourceOffset];
			int targetAlpha = target[alphaIndex + targetOffset];
			int shared = BlendMultiply(sourceAlpha, targetAlpha);

			int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
			int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;

			for (int k = 0; k < alphaIndex; k++)
			{
				int s = source[k + sourceOffset] * sourceScale >> 8;
				int d = target[k + targetOffset] * targetScale >> 8;
				int l = 255;

				switch (mode)
				{
					case 0:
						l = s;
						break;

					case 1:
						l = BlendMultiply(d, s);
						break;

					case 2:
						l = BlendScreen(d, s);
						break;

					case 3:
						l = BlendOverlay(d, s);
						break;

					case 4:
						l = BlendDarken(d, s);
						break;

					case 5:
						l = BlendLighten(d, s);
						break;

					case 7:
						l = BlendColorDodge(d, s);
						break;

					case 8:
						l = BlendColorBurn(d, s);
						break;

					case 10:
						l = BlendHardLight(d, s);
						break;

					case 11:
						l = BlendSoftLight(d, s);
						break;

					case 12:
						l = BlendDifference(d, s);
						break;

					case 13:
						l = BlendExclusion(d, s);
						break;
				}

				// Source-over with blending: the target outside the source's alpha, plus the
				// source outside the target's alpha, plus the blended colour where both overlap.
				// The first two terms use the stored premultiplied bytes, which already carry
				// their alpha.
				target[k + targetOffset] = (byte)(
					BlendMultiply(255 - sourceAlpha, target[k + targetOffset]) +
					BlendMultiply(255 - targetAlpha, source[k + sourceOffset]) +
					BlendMultiply(shared, l));
			}

			// Union of the two coverages; alphas 128 and 128 overlap by 64, giving 192.
			target[alphaIndex + targetOffset] =
				(byte)(targetAlpha + sourceAlpha - shared);

			sourceOffset += bytesPerPixel;
			targetOffset += bytesPerPixel;
		}
	}


	/// <summary>
	/// Fixed four-byte layout with colour in bytes 0–2 and alpha in byte 3; red, green and blue
	/// start at 0, so a mode with no case adds nothing for the overlap term.
	/// </summary>
	internal static void CompositeRows(
		ref byte[] target, ref byte[] source,
		int width, int mode, int sourceOffset, int targetOffset)
	{
		while (width-- > 0)
		{
			int red = 0, green = 0, blue = 0;

			int sourceAlpha = source[3 + sourceOffset];
			int targetAlpha = target[3 + targetOffset];
			int shared = BlendMultiply(sourceAlpha, targetAlpha);

			int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
			int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;

			int sourceRed = source[sourceOffset] * sourceScale >> 8;
			int sourceGreen = source[1 + sourceOffset] * sourceScale >> 8;
			int sourceBlue = source[2 + sourceOffset] * sourceScale >> 8;

			int targetRed = target[targetOffset] * targetScale >> 8;
			int targetGreen = target[1 + targetOffset] * targetScale >> 8;
			int targetBlue = target[2 + targetOffset] * targetScale >> 8;

			switch (mode)
			{
				case 14:
					ApplyNonSeparableMode(
						ref red, ref green, ref blue,
						targetRed, targetGreen, targetBlue,
						sourceRed, sourceGreen, sourceBlue);
					break;

				case 15:
					SetHue(
						ref red, ref green, ref blue,
						targetRed, targetGreen, targetBlue,
						sourceRed, sourceGreen, sourceBlue);
					break;

				case 16:
					SetLuminosity(
						ref red, ref green, ref blue,
						targetRed, targetGreen, targetBlue,
						sourceRed, sourceGreen, sourceBlue);
					break;

				case 17:
					SetSaturation(
						ref red, ref green, ref blue,
						targetRed, targetGreen, targetBlue,
						sourceRed, sourceGreen, sourceBlue);
					break;
			}

			target[targetOffset] = (byte)(
				BlendMultiply(255 - sourceAlpha, target[targetOffset]) +
				BlendMultiply(255 - targetAlpha, source[sourceOffset]) +
				BlendMultiply(shared, red));

			target[1 + targetOffset] = (byte)(
				BlendMultiply(255 - sourceAlpha, target[1 + targetOffset]) +
				BlendMultiply(255 - targetAlpha, source[1 + sourceOffset]) +
				BlendMultiply(shared, green));

			target[2 + targetOffset] = (byte)(
				BlendMultiply(255 - sourceAlpha, target[2 + targetOffset]) +
				BlendMultiply(255 - targetAlpha, source[2 + sourceOffset]) +
				BlendMultiply(shared, blue));

			target[3 + targetOffset] =
				(byte)(targetAlpha + sourceAlpha - shared);

			sourceOffset += 4;
			targetOffset += 4;
		}
	}


	/// <summary>
	/// The mask holds one byte per pixel, and coverage is mask·alpha/255; a pixel with zero
	/// coverage is left untouched.
	/// </summary>
	internal static void CompositeRowsWithMask(
		ref byte[] target, ref byte[] source,
		int bytesPerPixel, int width, int mode,
		ref byte[] mask, int alpha)
	{
		int alphaIndex = bytesPerPixel - 1;
		int pos = 0;

		// With full alpha and mode 0 the blend reduces to copying, so every covered source pixel
		// is copied byte for byte, alpha included.
		if (alpha == 255 && mode == 0)
		{
			while (width-- > 0)
			{
				int coverage = BlendMultiply(mask[pos], alpha);
				pos++;

				if (coverage != 0)
				{
					for (int c = 0; c < bytesPerPixel; c++)
						target[c + pos] = source[c + pos];
				}

				pos += bytesPerPixel;
			}

			return;
		}

		while (width-- > 0)
		{
			int maskValue = mask[pos];
			pos++;

			int coverage = BlendMultiply(maskValue, alpha);

			if (coverage != 0)
			{
				int sourceAlpha = source[alphaIndex + pos];
				int targetAlpha = target[alphaIndex + pos];
				int shared = BlendMultiply(targetAlpha, coverage);

				int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
				int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;

				byte newAlpha;
				// Coverage laid over the existing target alpha: targetAlpha + coverage·(1 −
				// targetAlpha/255).
				target[alphaIndex + pos] = newAlpha =
					Convert.ToByte(targetAlpha - shared + coverage);
				int resultAlpha = newAlpha;

				int maskScale = maskValue > 0 ? 65280 / maskValue : 0;

				if (resultAlpha != 0)
				{
					for (int c = 0; c < alphaIndex; c++)
					{
						int s = source[c + pos] * sourceScale >> 8;
						int d = target[c + pos] * targetScale >> 8;
						int l = 255;

						// Moves the source colour toward the backdrop by the mask factor
						// (255·256/mask), then clamps it to 0–255 before blending.
						s = ((s - d) * maskScale >> 8) + d;

						if (s < 0)
							s = 0;

						if (s > 255)
							s = 255;

						switch (mode)
						{
							case 0:
								l = s;
								break;

							case 1:
								l = BlendMultiply(d, s);
								break;

							case 2:
								l = BlendScreen(d, s);
								break;

							case 3:
								l = BlendOverlay(d, s);
								break;

							case 4:
								l = BlendDarken(d, s);
								break;

							case 5:
								l = BlendLighten(d, s);
								break;

							case 7:
								l = BlendColorDodge(d, s);
								break;

							case 8:
								l = BlendColorBurn(d, s);
								break;

							case 10:
								l = BlendHardLight(d, s);
								break;

							case 11:
								l = BlendSoftLight(d, s);
								break;

							case 12:
								l = BlendDifference(d, s);
								break;

							case 13:
								l = BlendExclusion(d, s);
								break;
						}

						// The backdrop outside the coverage, plus source colour where coverage
						// meets empty target, plus the blended colour where coverage meets target
						// alpha; the clamp keeps Convert.ToByte from throwing, and the final
						// multiply stores the colour premultiplied by the new alpha.
						l = BlendMultiply(255 - coverage, d) +
							BlendMultiply(BlendMultiply(255 - targetAlpha, s), coverage) +
							BlendMultiply(shared, l);

						if (l < 0)
							l = 0;

						if (l > 255)
							l = 255;

						target[c + pos] =
							Convert.ToByte(BlendMultiply(l, resultAlpha));
					}
				}
			}

			pos += bytesPerPixel;
		}
	}


	/// <summary>
	/// Four-byte counterpart of CompositeRowsWithMask for modes 14–17, feeding whole RGB triples to
	/// the helpers after the same un-premultiply and mask interpolation.
	/// </summary>
	internal static void CompositeRowsAlpha(
		ref byte[] target, ref byte[] source,
		int width, int mode, ref byte[] mask, int alpha)
	{
		int pos = 0;

		while (width-- > 0)
		{
			int maskValue = Convert.ToInt32(mask[pos]);
			pos++;

			int coverage = BlendMultiply(maskValue, alpha);

			if (coverage != 0)
			{
				int sourceAlpha = source[3 + pos];
				int targetAlpha = target[3 + pos];
				int shared = BlendMultiply(targetAlpha, coverage);

				byte newAlpha;
				target[3 + pos] = newAlpha =
					Convert.ToByte(targetAlpha - shared + coverage);
				int resultAlpha = newAlpha;

				if (resultAlpha != 0)
				{
					int maskScale = maskValue > 0 ? 65280 / maskValue : 0;
					int red = 0, green = 0, blue = 0;

					int sourceScale = sourceAlpha > 0 ? 65280 / sourceAlpha : 0;
					int targetScale = targetAlpha > 0 ? 65280 / targetAlpha : 0;

					int sourceRed = source[pos] * sourceScale >> 8;
					int sourceGreen = source[1 + pos] * sourceScale >> 8;
					int sourceBlue = source[2 + pos] * sourceScale >> 8;

					int targetRed = target[pos] * targetScale >> 8;
					int targetGreen = target[1 + pos] * targetScale >> 8;
					int targetBlue = target[2 + pos] * targetScale >> 8;

					sourceRed = ((sourceRed - targetRed) * maskScale >> 8) + targetRed;
					sourceGreen = ((sourceGreen - targetGreen) * maskScale >> 8) + targetGreen;
					sourceBlue = ((sourceBlue - targetBlue) * maskScale >> 8) + targetBlue;

					switch (mode)
					{
						case 14:
							ApplyNonSeparableMode(
								ref red, ref green, ref blue,
								targetRed, targetGreen, targetBlue,
								sourceRed, sourceGreen, sourceBlue);
							break;

						case 15:
							SetHue(
								ref red, ref green, ref blue,
								targetRed, targetGreen, targetBlue,
								sourceRed, sourceGreen, sourceBlue);
							break;

						case 16:
							SetLuminosity(
								ref red, ref green, ref blue,
								targetRed, targetGreen, targetBlue,
								sourceRed, sourceGreen, sourceBlue);
							break;

						case 17:
							SetSaturation(
								ref red, ref green, ref blue,
								targetRed, targetGreen, targetBlue,
								sourceRed, sourceGreen, sourceBlue);
							break;
					}

					red = BlendMultiply(255 - coverage, target[pos]) +
						BlendMultiply(BlendMultiply(255 - targetAlpha, sourceRed), coverage) +
						BlendMultiply(shared, red);

					green = BlendMultiply(255 - coverage, target[1 + pos]) +
						BlendMultiply(BlendMultiply(255 - targetAlpha, sourceGreen), coverage) +
						BlendMultiply(shared, green);

					blue = BlendMultiply(255 - coverage, target[2 + pos]) +
						BlendMultiply(BlendMultiply(255 - targetAlpha, sourceBlue), coverage) +
						BlendMultiply(shared, blue);

					// Math.Abs keeps a negative channel sum away from Convert.ToByte, which throws
					// outside 0–255; the product with resultAlpha stores the colour premultiplied.
					target[pos] = Convert.ToByte(
						BlendMultiply(resultAlpha, Math.Abs(red)));

					target[1 + pos] = Convert.ToByte(
						BlendMultiply(resultAlpha, Math.Abs(green)));

					target[2 + pos] = Convert.ToByte(
						BlendMultiply(resultAlpha, Math.Abs(blue)));
				}
			}

			pos += 4;
		}
	}
}
