/// <summary>
/// Groups named integer constants whose names match their values: multiples of 64 from -64 to 896,
/// then 1024, then 1280 to 1984 in steps of 64, and finally 4096. Only the constants carry data,
/// and the public constructor does nothing. Because they are const, each value is compiled into the
/// code that uses it, so changing one means rebuilding those callers as well.
/// </summary>
internal class LayoutConstants
{
	internal const int SlotMinus64 = -64;

	internal const int Slot0 = 0;

	internal const int Slot64 = 64;

	internal const int Slot128 = 128;

	internal const int Slot192 = 192;

	internal const int Slot256 = 256;

	internal const int Slot320 = 320;

	internal const int Slot384 = 384;

	internal const int Slot448 = 448;

	internal const int Slot512 = 512;

	internal const int Slot576 = 576;

	internal const int Slot640 = 640;

	internal const int Slot704 = 704;

	internal const int Slot768 = 768;

	internal const int Slot832 = 832;

	internal const int Slot896 = 896;

	internal const int Slot1024 = 1024;

	internal const int Slot1280 = 1280;

	internal const int Slot1344 = 1344;

	internal const int Slot1408 = 1408;

	internal const int Slot1472 = 1472;

	internal const int Slot1536 = 1536;

	internal const int Slot1600 = 1600;

	internal const int Slot1664 = 1664;

	internal const int Slot1728 = 1728;

	internal const int Slot1792 = 1792;

	internal const int Slot1856 = 1856;

	internal const int Slot1920 = 1920;

	internal const int Slot1984 = 1984;

	internal const int Slot4096 = 4096;

	public LayoutConstants()
	{
	}
}
