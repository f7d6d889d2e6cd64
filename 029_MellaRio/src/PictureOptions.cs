/*
 * Carries two version bytes, flags, a reference count, three reserved bytes and a 16-byte payload,
 * with defaults set by the constructor.
 */
using System;

internal class PictureOptions
{
	internal byte Major;

	internal byte Minor;

	internal byte[] Payload;

	internal short Flags;

	internal int RefCount;

	internal byte Reserved1;

	internal byte Reserved2;

	internal byte Reserved3;

	/// <summary>
	/// Payload is left null here, so the instance cannot yet be a CopyFrom source.
	/// </summary>
	internal PictureOptions()
	{
		Major = 5;
		Minor = 5;
		Flags = 255;
		RefCount = 1;
		Reserved1 = 0;
		Reserved2 = 0;
		Reserved3 = 0;
	}

	internal void CopyFrom(PictureOptions source)
	{
		Major = source.Major;
		Minor = source.Minor;
		Flags = source.Flags;
		// A copy starts with a reference count of zero instead of the source's count.
		RefCount = 0;
		Reserved1 = source.Reserved1;
		Reserved2 = source.Reserved2;
		Reserved3 = source.Reserved3;
		// Copies exactly 16 bytes, so Array.Copy throws unless the source Payload is non-null and
		// at least 16 long.
		Payload = new byte[16];
		Array.Copy(source.Payload, 0, Payload, 0, 16);
	}
}
