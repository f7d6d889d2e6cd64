using System.IO;

internal class SectorMath
{
	internal const int SectorSize = 512;

	internal const int MiniSectorSize = 64;

	internal const int AlignmentSize = 4;

	internal const int StreamThreshold = 128;

	internal const int StreamThresholdMask = 127;

	/// <summary>
	/// Converts position to file offset for long file extension.
	/// </summary>
	/// <param name="posType"> Position type. True for long file extension, otherwise false.</param>
	/// <param name="pos">Position</param>
	internal static long SectorToOffset(uint pos, bool posType)
	{
		if (posType)
		{
			return (pos + 1u) * 512u;
		}
		return pos * 64u;
	}

	/// <summary>
	/// Converts file offset to position for long SSCS file extension
	/// </summary>
	/// <param name="posType"> Position type. True for long file extension, otherwise false.</param>
	/// <param name="pos">File offset</param>
	internal static uint OffsetToSector(long pos, bool posType)
	{
		if (posType)
		{
			return (uint)(pos / 512L - 1L);
		}
		return (uint)(pos / 64L);
	}

	/// <summary>
	/// Align the file for long file extension
	/// </summary>
	internal static void PadToSectorBoundary(BinaryWriter A_0)
	{
		while (A_0.BaseStream.Position % 512L != 0L)
		{
			A_0.Write(uint.MaxValue);
		}
	}
}
