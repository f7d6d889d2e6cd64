/// <summary>
/// Holds only integer constants: four 4-bit masks covering bits 0–3, 8–11, 12–15 and 16–19, small
/// literal values, and the all-ones unsigned value.
/// </summary>
internal class NativeFlags
{
	public const int MaskLow4 = 15;
	public const int MaskBits8To11 = 3840;
	public const int MaskBits12To15 = 61440;
	public const int MaskBits16To19 = 983040;
	public const int Zero = 0;
	public const int One = 1;
	public const int Value64 = 64;
	public const int Value32 = 32;
	public const int FourBits = 4;
	public const int Value88 = 88;
	public const int Value90 = 90;
	public const int SmallFour = 4;
	public const uint MaxUnsigned = 0xFFFFFFFF;
}
