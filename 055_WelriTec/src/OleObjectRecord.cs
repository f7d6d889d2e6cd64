/*
 * Holds three 16-bit values of an OLE object record and moves them through a storage stream named
 * "GrpScan". The storage constructor reads them, the sprᰩ writer emits them in the same order, and
 * IsIcon tests one flag.
 */
using System.IO;

using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class OleObjectRecord : sprᰩ
{
	private readonly OdtPersist1 persist1;

	private readonly OdtPersist2 persist2;

	private readonly OdtClipboardFormat clipboardFormat;

	internal OleObjectRecord(OdtPersist1 persist1, OdtPersist2 persist2, OdtClipboardFormat clipboardFormat)
		: base()
	{
		this.persist1 = persist1;
		this.persist2 = persist2;
		this.clipboardFormat = clipboardFormat;
	}

	internal OleObjectRecord(sprẁ storage)
		: base()
	{
		MemoryStream memoryStream = storage.ᜃ("GrpScan");
		if (memoryStream != null)
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			persist1 = (OdtPersist1)binaryReader.ReadUInt16();
			clipboardFormat = (OdtClipboardFormat)binaryReader.ReadUInt16();
			// The third value is read only when fa.ᜀ(binaryReader, 2) returns true, and only its
			// low four bits are kept, so 0x0013 gives 3. Otherwise persist2 stays zero, as do all
			// three fields when there is no "GrpScan" stream.
			if (fa.ᜀ(binaryReader, 2))
			{
				persist2 = (OdtPersist2)(binaryReader.ReadUInt16() & 0xF);
			}
		}
	}

	void sprᰩ.ᜀ(BinaryWriter writer)
	{
		writer.Write((ushort)persist1);
		writer.Write((ushort)clipboardFormat);
		writer.Write((ushort)persist2);
	}

	string sprᰩ.ᜀ()
	{
		return "GrpScan";
	}

	internal OdtPersist1 Persist1()
	{
		return persist1;
	}

	internal OdtPersist2 Persist2()
	{
		return persist2;
	}

	internal OdtClipboardFormat ClipboardFormat()
	{
		return clipboardFormat;
	}

	internal bool IsIcon()
	{
		return (Persist1() & OdtPersist1.Icon) != 0;
	}
}
