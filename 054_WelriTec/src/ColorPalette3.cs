/// <summary>
/// Maps colors to and from indexes into a fixed 17-entry palette. Colors are packed with red in the
/// low byte, then green and blue, and the alpha inverted into the top byte, so an opaque color has
/// a zero top byte. The packed value -16777216 stands for an empty color: it maps to index 0, and
/// an index past the palette maps back to it and then to Color.Empty. Other colors go to the
/// palette entry at the smallest distance.
/// </summary>
internal class ColorPalette3 {
	private static readonly int[] palette;

	private ColorPalette3() {
	}

	internal static BorderStyleFlag ToColorIndex(System.Drawing.Color color) {
		return FindNearestIndex(ToPackedArgb(color));
	}

	internal static System.Drawing.Color ToColor(BorderStyleFlag index) {
		return FromPackedArgb(GetArgb(index));
	}

	internal static BorderStyleFlag FindNearestIndex(int argb) {
		// Color.Empty packs to this value (all channels zero, inverted alpha 255), so it maps
		// straight to index 0 without a search.
		if (argb == -16777216) {
			return (BorderStyleFlag)0;
		}
		double bestDistance = double.MaxValue;
		BorderStyleFlag result = (BorderStyleFlag)1;
		for (int i = 0; i < palette.Length; i++) {
			double distance = ColorDistance(palette[i], argb);
			// Using <= means a tie goes to the later index. Index 0 also takes part, compared by
			// its RGB bytes only.
			if (distance <= bestDistance) {
				result = (BorderStyleFlag)i;
				bestDistance = distance;
			}
		}
		return result;
	}

	private static double ColorDistance(int first, int second) {
		int red1 = first & 255;
		int green1 = (first & 65280) >> 8;
		int blue1 = (first & 16711680) >> 16;
		int red2 = second & 255;
		int green2 = (second & 65280) >> 8;
		int blue2 = (second & 16711680) >> 16;
		ColorCoordinates firstCoordinates = new ColorCoordinates(System.Drawing.Color.FromArgb(red1, green1, blue1));
		ColorCoordinates secondCoordinates = new ColorCoordinates(System.Drawing.Color.FromArgb(red2, green2, blue2));
		// Alpha is ignored. The distance sums the lni and lnj differences, and the lnh difference
		// is added only when neither color has equal red, green and blue.
		double distance = System.Math.Abs(firstCoordinates.lni() - secondCoordinates.lni()) + System.Math.Abs(firstCoordinates.lnj() - secondCoordinates.lnj());
		if (IsGray(red1, green1, blue1)) {
			return distance;
		}
		if (IsGray(red2, green2, blue2)) {
			return distance;
		}
		return distance + System.Math.Abs(firstCoordinates.lnh() - secondCoordinates.lnh());
	}

	private static bool IsGray(int red, int green, int blue) {
		if (red == green && green == blue) {
			return true;
		}
		return false;
	}

	internal static int GetArgb(BorderStyleFlag index) {
		// Any index at or past the 17 entries returns the empty-color value, which FromPackedArgb
		// turns into Color.Empty.
		if ((int)index >= palette.Length) {
			return -16777216;
		}
		return palette[(int)index];
	}

	internal static int ToPackedArgb(System.Drawing.Color color) {
		int num = 0;
		num |= color.R;
		num |= color.G << 8;
		num |= color.B << 16;
		// Example: opaque red (A 255, R 255) packs to 255, because the inverted alpha byte is 0.
		return num | ((~color.A & 255) << 24);
	}

	internal static System.Drawing.Color FromPackedArgb(int packed) {
		if (packed == -16777216) {
			return System.Drawing.Color.Empty;
		}
		int red = packed & 255;
		int green = (packed >> 8) & 255;
		int blue = (packed >> 16) & 255;
		int inverted = (packed >> 24) & 255;
		// Inverting the top byte back restores alpha, so packing and unpacking round-trip a
		// color's channels.
		int alpha = (~inverted) & 255;
		return System.Drawing.Color.FromArgb(alpha, red, green, blue);
	}

	static ColorPalette3() {
		palette = new int[17]
		{
			-16777216, 0, 16711680, 16776960, 65280, 16711935, 255, 65535, 16777215, 8388608, 8421376, 32768, 8388736, 128, 32896, 8421504, 12632256
		};
	}
}
