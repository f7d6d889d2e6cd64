/*
 * Named integer constants for compression levels, strategies, flush modes and status codes, with a
 * version string.
 */
using System;
using System.Windows.Forms;
using System.Web;
using mshtml;

internal sealed class VersionInfo
{
	private const string Version = "1.0.2";

	public const int NoCompression = 0;

	public const int BestSpeed = 1;

	public const int BestCompression = 9;

	/// <summary>
	/// Minus one selects the default level, outside the 0 to 9 range of explicit levels.
	/// </summary>
	public const int DefaultCompression = -1;

	public const int Filtered = 1;

	public const int HuffmanOnly = 2;

	public const int DefaultStrategy = 0;

	public const int NoFlush = 0;

	public const int PartialFlush = 1;

	public const int SyncFlush = 2;

	public const int FullFlush = 3;

	public const int Finish = 4;

	public const int Ok = 0;

	public const int StreamEnd = 1;

	public const int NeedDict = 2;

	public const int ErrNo = -1;

	public const int StreamError = -2;

	public const int DataError = -3;

	public const int MemError = -4;

	public const int BufError = -5;

	public const int VersionError = -6;

	/// <summary>
	/// Returns its own literal, not the Version constant, so both must change together.
	/// </summary>
	public static string GetVersion()
	{
		return "1.0.2";
	}
}
