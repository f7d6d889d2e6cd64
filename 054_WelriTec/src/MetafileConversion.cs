/*
 * Groups a combinable flags enum of EMF-to-WMF conversion options with shared constants for fixed
 * gap sizes and a default ratio.
 */
using System;
using System.Security;

internal abstract class MetafileConversion
{
	[Flags]
	internal enum EmfToWmfBitsFlags
	{
		EmfToWmfBitsFlagsDefault = 0x0,
		EmfToWmfBitsFlagsEmbedEmf = 0x1,
		EmfToWmfBitsFlagsIncludePlaceable = 0x2,
		EmfToWmfBitsFlagsNoXORClip = 0x4
	}

	internal const int SmallGap = 2;

	internal const int MediumGap = 20;

	internal const int LargeGap = 50;

	internal const float DefaultRatio = 35.3f;
}
