/*
 * Mutable image encoding options, quality starting at 75 and resolution and progressive at
 * defaults, with a copy constructor and equality over all three fields.
 */
using System;

internal class ImageQualitySettings {
	private int quality = 75;
	private int resolution;
	private bool progressive;

	public ImageQualitySettings() {
	}

	internal ImageQualitySettings(ImageQualitySettings other) {
		// A null source throws ArgumentNullException instead of yielding defaults.
		if(other == null) {
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		quality = other.quality;
		resolution = other.resolution;
		progressive = other.progressive;
	}

	public override bool Equals(object obj) {
		ImageQualitySettings other = obj as ImageQualitySettings;
		// Equal only when quality, resolution and progressive all match.
		if(other != null && quality == other.quality && resolution == other.resolution) {
			return progressive == other.progressive;
		}
		return false;
	}

	public override int GetHashCode() {
		// Resolution is shifted 8 bits before XOR; quality 75, resolution 300, progressive true
		// gives 75 ^ 76800 ^ 1 = 76874.
		return quality ^ (resolution << 8) ^ (progressive ? 1 : 0);
	}

	public int GetQuality() {
		return quality;
	}

	public void SetQuality(int value) {
		quality = value;
	}

	public int GetResolution() {
		return resolution;
	}

	public void SetResolution(int value) {
		resolution = value;
	}

	public bool GetProgressive() {
		return progressive;
	}

	public void SetProgressive(bool value) {
		progressive = value;
	}
}
