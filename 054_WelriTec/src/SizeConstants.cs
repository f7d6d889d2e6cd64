/// <summary>
/// Named integer constants that are multiples of 64, running from -64 up through 1984, plus 4096.
/// The run skips 960 and 1088 through 1216. Each name spells out its value, so changing a value
/// without its name, or the reverse, leaves the name wrong.
/// </summary>
internal class SizeConstants
{
    internal const int StepNeg64 = -64;
    internal const int Step0 = 0;
    internal const int Step64 = 64;
    internal const int Step128 = 128;
    internal const int Step192 = 192;
    internal const int Step256 = 256;
    internal const int Step320 = 320;
    internal const int Step384 = 384;
    internal const int Step448 = 448;
    internal const int Step512 = 512;
    internal const int Step576 = 576;
    internal const int Step640 = 640;
    internal const int Step704 = 704;
    internal const int Step768 = 768;
    internal const int Step832 = 832;
    internal const int Step896 = 896;
    internal const int Step1024 = 1024;
    internal const int Step1280 = 1280;
    internal const int Step1344 = 1344;
    internal const int Step1408 = 1408;
    internal const int Step1472 = 1472;
    internal const int Step1536 = 1536;
    internal const int Step1600 = 1600;
    internal const int Step1664 = 1664;
    internal const int Step1728 = 1728;
    internal const int Step1792 = 1792;
    internal const int Step1856 = 1856;
    internal const int Step1920 = 1920;
    internal const int Step1984 = 1984;
    internal const int Step4096 = 4096;
}
