/// <summary>
/// Groups conversion constants with the EmfToWmfBitsFlags values, whose distinct bits can be
/// combined with OR. The protected constructor prevents direct instantiation.
/// </summary>
internal abstract class WmfConversionConstants
{
	internal enum EmfToWmfBitsFlags
	{
		EmfToWmfBitsFlagsDefault = 0x0,
		EmfToWmfBitsFlagsEmbedEmf = 0x1,
		EmfToWmfBitsFlagsIncludePlaceable = 0x2,
		EmfToWmfBitsFlagsNoXORClip = 0x4
	}

	internal const int SmallStep = 2;

	internal const int MediumStep = 20;

	internal const int LargeStep = 50;

	internal const float Ratio = 35.3f;

	protected WmfConversionConstants()
	{
	}
}
