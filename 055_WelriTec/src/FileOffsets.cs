/// <summary>
/// Named integer constants for byte offsets, where every name simply restates its value. They cover
/// many, but not all, multiples of 64 from -64 through 1984, and add 4096.
/// </summary>
internal class FileOffsets
{
	internal const int NegativeOffset64 = -64;
	internal const int ZeroOffset = 0;
	internal const int Offset64 = 64;
	internal const int Offset128 = 128;
	internal const int Offset192 = 192;
	internal const int Offset256 = 256;
	internal const int Offset320 = 320;
	internal const int Offset384 = 384;
	internal const int Offset448 = 448;
	internal const int Offset512 = 512;
	internal const int Offset576 = 576;
	internal const int Offset640 = 640;
	internal const int Offset704 = 704;
	internal const int Offset768 = 768;
	internal const int Offset832 = 832;
	internal const int Offset896 = 896;
	internal const int Offset1024 = 1024;
	internal const int Offset1280 = 1280;
	internal const int Offset1344 = 1344;
	internal const int Offset1408 = 1408;
	internal const int Offset1472 = 1472;
	internal const int Offset1536 = 1536;
	internal const int Offset1600 = 1600;
	internal const int Offset1664 = 1664;
	internal const int Offset1728 = 1728;
	internal const int Offset1792 = 1792;
	internal const int Offset1856 = 1856;
	internal const int Offset1920 = 1920;
	internal const int Offset1984 = 1984;
	internal const int Offset4096 = 4096;
}
