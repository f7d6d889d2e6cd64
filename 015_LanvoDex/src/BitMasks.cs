/*
 * Integer constants for shared use. Each FieldMask covers four adjacent bits: 15 is 0xF, 3840 is
 * 0xF00, 61440 is 0xF000 and 983040 is 0xF0000.
 */
using LanvoDex.Actions;

internal class BitMasks
{
	public const int FieldMask0 = 15;
	public const int FieldMask1 = 3840;
	public const int FieldMask2 = 61440;
	public const int FieldMask3 = 983040;
	public const int Zero = 0;
	public const int One = 1;
	public const int Value64 = 64;
	public const int Value32 = 32;
	public const int ValueFour = 4;
	public const int Value88 = 88;
	public const int Value90 = 90;
	public const int LengthFour = 4;
    public const uint AllBits = 0xffffffff;
}
