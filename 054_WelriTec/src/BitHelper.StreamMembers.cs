// BitHelper (054 FontTable.cs) stream members under the names the .doc shape anchor (FloatingShapeLayout: the [MS-DOC] FSPA)
// and the EMF blip header (EmfPictureBlip) call; the project's own little-endian stream reads/writes are BinaryIoHelper's.
using System.IO;

internal partial class BitHelper
{
	internal static int ckq(Stream stream) => BinaryIoHelper.ReadInt32(stream);

	internal static void ckq(Stream stream, int value) => BinaryIoHelper.WriteInt32(stream, value);

	internal static int ckt(Stream stream) => BinaryIoHelper.ReadUInt16(stream);

	internal static void ckp(Stream stream, short value) => BinaryIoHelper.WriteInt16(stream, value);
}
