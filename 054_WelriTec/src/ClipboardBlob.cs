/*
 * Holds a byte payload that Write stores as a 16-byte GUID, a 32-bit length and the bytes, using
 * one format GUID that the static constructor builds for the whole class.
 */
using System;

internal class ClipboardBlob : BinaryFieldBase
{
	private byte[] data;

	private static readonly Guid formatId;

	internal ClipboardBlob(int A_0, int A_1)
		: base(A_0, A_1)
	{
	}

	/// <summary>
	/// The 20 added to the size covers the 16-byte GUID and the 4-byte length that Write puts
	/// before the payload.
	/// </summary>
	internal ClipboardBlob(int A_0, byte[] A_1)
		: base(A_0, A_1.Length + 20)
	{
		data = A_1;
	}

    internal override void ReadData(System.IO.BinaryReader A_0)
    {
        Guid guid = new Guid(A_0.ReadBytes(16));
        int count = A_0.ReadInt32();
        data = A_0.ReadBytes(count);
    }

    internal override void Write(System.IO.BinaryWriter A_0)
    {
        A_0.Write(formatId.ToByteArray());
        A_0.Write(data.Length);
        A_0.Write(data);
    }

    internal byte[] Get()
    {
        return data;
    }

	static ClipboardBlob()
	{
		formatId = new Guid(Spire.CompoundFile.Doc.ClipboardData.b("©矱槳泵男漹潻稽磿桁杅敮渠扜氠圢欤\u00a0䄡䄡堡洳\u00a0䄡ȡ栢椴椶搸", 1));
	}
}
