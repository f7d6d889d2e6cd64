using System;

/// <summary>
/// Flag3 equals Flag1 | Flag2 rather than a separate bit; None is zero.
/// </summary>
[Flags]
internal enum SyncFlags : int
{
	None = 0x00,
	Flag1 = 0x01,
	Flag2 = 0x02,
	Flag3 = 0x03,
	Flag4 = 0x04,
	Flag8 = 0x08
}
