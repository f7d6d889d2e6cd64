/*
 * ZIP header flags stored as a short: bit 3 for SizeAfterData, bit 11 for Unicode.
 */
using System;

namespace Spire.Compression.Zip
{
	[Flags]
	internal enum GeneralPurposeBitFlags : short
	{
		SizeAfterData = 8,
		Unicode = 0x0800,
	}

}
