/// <summary>
/// Packs a color into one uint, with red in bits 16-23, green in bits 8-15, blue in bits 0-7 and a
/// three-bit type in bits 24-26, where type 7 means transparent and 0 means none. The float
/// constructors take percentages from 0 to 100 and scale them to 0..255, or to 0..7 for the type.
/// The Fraction getters scale back to percentages, since 100/255 ≈ 0.3921569 and 100/7 ≈ 14.28571.
/// For example, 255 becomes about 100. ToString gives "transparent" or a string such as "rgb(255,
/// 0, 0)+t2".
/// </summary>
internal struct PackedColor {
	private uint value;

	internal PackedColor(uint A_0) {
		this.value = A_0;
	}

	internal PackedColor(uint A_0, uint A_1, uint A_2) {
		// Components are not masked, so each must stay within 0..255. A red of 256 would land in
		// the type bits.
		this.value = (A_0 << 16 | A_1 << 8 | A_2);
	}

	internal PackedColor(float A_0, float A_1, float A_2) {
		// The cast truncates, so 50% becomes 50*255/100 = 127.5, which is stored as 127.
		this.value = ((uint)(A_0 * 255f / 100f) << 16 | (uint)(A_1 * 255f / 100f) << 8 | (uint)(A_2 * 255f / 100f));
	}

	internal PackedColor(uint A_0, uint A_1, uint A_2, uint A_3) {
		// A_3 is shifted unmasked. GetTypeBits reads only its low three bits.
		this.value = (A_0 << 16 | A_1 << 8 | A_2 | A_3 << 24);
	}

	internal PackedColor(float A_0, float A_1, float A_2, float A_3) {
		// The fourth percentage is scaled to 0..7 and shifted to bit 24 like the uint overload.
		this.value = ((uint)(A_0 * 255f / 100f) << 16 | (uint)(A_1 * 255f / 100f) << 8 | (uint)(A_2 * 255f / 100f) | (uint)(A_3 * 7f / 100f) << 24);
	}

	internal uint GetValue() {
		return this.value;
	}

	internal uint GetRgb() {
		return this.value & 16777215u;
	}

	internal bool IsTransparent() {
		return this.GetTypeBits() == 7u;
	}

	internal bool HasNoType() {
		return this.GetTypeBits() == 0u;
	}

	internal uint GetTypeBits() {
		return this.value >> 24 & 7u;
	}

	internal uint GetRed() {
		return this.value >> 16 & 255u;
	}

	internal uint GetGreen() {
		return this.value >> 8 & 255u;
	}

	internal uint GetBlue() {
		return this.value & 255u;
	}

	internal float GetRedFraction() {
		return (this.value >> 16 & 255u) * 0.3921569f;
	}

	internal float GetGreenFraction() {
		return (this.value >> 8 & 255u) * 0.3921569f;
	}

	internal float GetBlueFraction() {
		return (this.value & 255u) * 0.3921569f;
	}

	internal float GetTypeFraction() {
		return (this.value >> 24 & 7u) * 14.28571f;
	}

	public override string ToString() {
		if (this.IsTransparent()) {
			return "transparent";
		}
		string[] array = new string[8];
		array[0] = "rgb(";
		array[1] = this.GetRed().ToString();
		array[2] = ", ";
		array[3] = this.GetGreen().ToString();
		array[4] = ", ";
		array[5] = this.GetBlue().ToString();
		array[6] = ")";
		array[7] = ((this.GetTypeBits() == 0u) ? "" : ("+t" + this.GetTypeBits().ToString()));
		return string.Concat(array);
	}
}
