/// <summary>
/// Named colors as packed 32-bit ARGB int constants. Only OpaqueBlack sets the alpha byte; every
/// other value fits in the low 24 bits, so its alpha is zero. The private constructor blocks
/// instances.
/// </summary>
internal class ArgbColors
{
	internal const int OpaqueBlack = -16777216;

	internal const int TransparentBlack = 0;

	internal const int Red = 16711680;

	internal const int Yellow = 16776960;

	internal const int Lime = 65280;

	internal const int Magenta = 16711935;

	internal const int Blue = 255;

	internal const int Cyan = 65535;

	internal const int White = 16777215;

	internal const int Maroon = 8388608;

	internal const int Olive = 8421376;

	internal const int Green = 32768;

	internal const int Purple = 8388736;

	internal const int Navy = 128;

	internal const int Teal = 32896;

	internal const int Gray = 8421504;

	internal const int Silver = 12632256;

	private ArgbColors()
	{
	}
}
