// BitHelper (054 prspr.cs) stream members under the names the .doc shape anchor (FloatingShapeLayout: the [MS-DOC] FSPA,
// five 32-bit values, 16-bit flags, a 32-bit count) and the EMF blip header (EmfPictureBlip) call: little-endian
// 32-bit (ckq) and 16-bit (ckt read, ckp write) values.
using System;
using System.IO;

internal partial class BitHelper
{
	internal static int ckq(Stream stream)
	{
		byte[] buffer = new byte[4];
		stream.Read(buffer, 0, 4);
		return BitConverter.ToInt32(buffer, 0);
	}

	internal static void ckq(Stream stream, int value)
	{
		stream.Write(BitConverter.GetBytes(value), 0, 4);
	}

	internal static int ckt(Stream stream)
	{
		byte[] buffer = new byte[2];
		stream.Read(buffer, 0, 2);
		return BitConverter.ToUInt16(buffer, 0);
	}

	internal static void ckp(Stream stream, short value)
	{
		stream.Write(BitConverter.GetBytes(value), 0, 2);
	}
}
