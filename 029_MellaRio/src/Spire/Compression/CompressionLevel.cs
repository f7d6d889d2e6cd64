/*
 * Compression levels run from 0 (none) to 9 (best), using the odd steps in between.
 */
namespace Spire.Compression
{
	internal enum CompressionLevel
	{
		NoCompression = 0,
		BestSpeed = 1,
		BelowNormal = 3,
		Normal = 5,
		AboveNormal = 7,
		Best = 9,
	}

}
