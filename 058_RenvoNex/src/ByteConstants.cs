/// <summary>
/// Named byte values. ByteMax equals 255.
/// </summary>
internal class ByteConstants
{
	internal const byte ByteTwo = 2;

	internal const byte ByteMax = byte.MaxValue;

	internal const byte ByteOne = 1;

	internal const byte ByteFour = 4;

	internal const byte ByteFive = 5;

	internal const byte ByteSeven = 7;

	internal const byte ByteZero = 0;

	internal const byte ByteEight = 8;

	internal const byte ByteSix = 6;

	internal const byte ByteThree = 3;
}
