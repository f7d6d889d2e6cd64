/*
 * Builds an 8×8 one-bit image for a HatchBrush: the eight row bytes for its HatchStyle are copied
 * from a table read once from an embedded resource, with palette entry 0 as the background colour
 * and 1 as the foreground. When either colour is not fully opaque, a 64-entry alpha array takes
 * each pixel's alpha from the colour its bit selects; otherwise the alpha array is empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;

internal class HatchBrushPattern : ImageData2 {
	private readonly HatchBrush hatchBrush;
	private static readonly byte[] hatchPatterns;
	private HatchBrushPattern() {
	}
	internal HatchBrushPattern(HatchBrush brush) {
		this.hatchBrush = brush;
		BuildImage();
	}
	private void BuildImage() {
		imageData = new byte[8];
		// The table must hold at least (HatchStyle + 1) × 8 bytes, or Array.Copy throws.
		Array.Copy(hatchPatterns, (int)hatchBrush.HatchStyle * 8, imageData, 0, 8);
		palette = new Color[2];
		palette[0] = hatchBrush.BackgroundColor;
		palette[1] = hatchBrush.ForegroundColor;
		if (!HasTransparency()) {
			alphaData = new byte[0];
			return;
		}
		alphaData = new byte[64];
		for (int row = 0; row < 8; row++) {
			for (int column = 0; column < 8; column++) {
				// Bit 7 of each row byte is column 0: a row byte of 128 gives the foreground alpha
				// at column 0 and the background alpha in the other seven.
				if ((imageData[row] & 128 >> column) > 0) {
					alphaData[column + row * 8] = palette[1].A;
				} else {
					alphaData[column + row * 8] = palette[0].A;
				}
			}
		}
	}
	[SpecialName]
	internal override Image GetImage() {
		return null;
	}
	[SpecialName]
	internal override int GetWidth() {
		return 8;
	}
	[SpecialName]
	internal override int GetHeight() {
		return 8;
	}
	[SpecialName]
	internal override int GetBitsPerComponent() {
		return 1;
	}
	[SpecialName]
	internal override LabelPair2 GetColorSpace() {
		return LabelPair2.Relaxed();
	}
	[SpecialName]
	internal override bool HasTransparency() {
		Color backgroundColor = hatchBrush.BackgroundColor;
		if (backgroundColor.A >= byte.MaxValue) {
			return hatchBrush.ForegroundColor.A < byte.MaxValue;
		}
		return true;
	}
	[SpecialName]
	internal override bool IsOpaque() {
		return !HasTransparency();
	}
	static HatchBrushPattern() {
		hatchPatterns = ReadPatternData();
	}
	internal static byte[] ReadPatternData() {
		using (Stream baseStream = EnvironmentHelper.OpenEmbeddedResource(LanvoDex.Actions.PdfNamedAction.b("îíÿªÅÑ¹¼¸ÝàÛ", 15))) {
			return DataUtilities.ReadAllBytes(baseStream);
		}
	}
}
