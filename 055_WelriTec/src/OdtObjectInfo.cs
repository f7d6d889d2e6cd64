/*
 * Holds three 16-bit fields describing an embedded object and moves them to and from binary form
 * through IBinaryWritable. One constructor takes the values directly. The other reads them from a
 * named stream obtained from BinaryInput and leaves every field at its default when that stream is
 * absent. Write emits the fields in the same order they are read.
 */
using WelriTec.Fields.Shape;
using System.IO;
using WelriTec.Fields;

internal class OdtObjectInfo : IBinaryWritable
{
	private readonly WelriTec.Fields.Shape.OdtPersist1 persist;

	private readonly WelriTec.Fields.Shape.OdtPersist2 persistMode;

	private readonly WelriTec.Fields.Shape.OdtClipboardFormat clipboardFormat;

	internal OdtObjectInfo(WelriTec.Fields.Shape.OdtPersist1 persist, WelriTec.Fields.Shape.OdtPersist2 persistMode, WelriTec.Fields.Shape.OdtClipboardFormat clipboardFormat)
	{
		this.persist = persist;
		this.persistMode = persistMode;
		this.clipboardFormat = clipboardFormat;
	}

	internal OdtObjectInfo(BinaryInput input)
	{
		int num = 17;
		System.IO.MemoryStream memoryStream = input.OpenStream(WelriTec.BookmarkStart.b("", num));
		if (memoryStream != null)
		{
			System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
			persist = (WelriTec.Fields.Shape.OdtPersist1)binaryReader.ReadUInt16();
			clipboardFormat = (WelriTec.Fields.Shape.OdtClipboardFormat)binaryReader.ReadUInt16();
			// The third field is optional: it is read only when
			// ArgumentValidator.HasRemainingBytes reports two bytes, and only its low four bits
			// are kept.
			if (ArgumentValidator.HasRemainingBytes(binaryReader, 2))
			{
				persistMode = (WelriTec.Fields.Shape.OdtPersist2)(binaryReader.ReadUInt16() & 0xF);
			}
		}
	}

	void IBinaryWritable.Write(System.IO.BinaryWriter writer)
	{
		writer.Write((ushort)persist);
		writer.Write((ushort)clipboardFormat);
		writer.Write((ushort)persistMode);
	}

	string IBinaryWritable.GetName()
	{
		int num = 12;
		return WelriTec.BookmarkStart.b("", num);
	}

	internal WelriTec.Fields.Shape.OdtPersist1 Persist()
	{
		return persist;
	}

	internal WelriTec.Fields.Shape.OdtPersist2 PersistMode()
	{
		return persistMode;
	}

	internal WelriTec.Fields.Shape.OdtClipboardFormat ClipboardFormat()
	{
		return clipboardFormat;
	}

	internal bool HasIcon()
	{
		// Tests the Icon flag bit within persist.
		return (Persist() & WelriTec.Fields.Shape.OdtPersist1.Icon) != 0;
	}
}
