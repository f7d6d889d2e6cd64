/*
 * Holds two persist settings and a clipboard format for an OLE object, either passed in directly
 * or read from a named stream in a storage, and writes them back as three unsigned 16-bit values
 * in the same order they are read.
 */
using System.IO;
using WelriTec.Fields.Shape;

internal class OleObjectInfo : de
{
    private readonly OdtPersist1 persist1;

    private readonly OdtPersist2 persist2;

    private readonly OdtClipboardFormat clipboardFormat;

    internal OleObjectInfo(OdtPersist1 persist1, OdtPersist2 persist2, OdtClipboardFormat clipboardFormat)
    {
        this.persist1 = persist1;
        this.persist2 = persist2;
        this.clipboardFormat = clipboardFormat;
    }

    internal OleObjectInfo(sprᬡ storage)
    {
        // If the storage has no such stream, all three fields keep their zero defaults.
        MemoryStream memoryStream = storage.ᜃ(WelriTec.BookmarkStart.cvField1BGGDRHW40TRW(8));
        if (memoryStream != null)
        {
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            persist1 = (OdtPersist1)binaryReader.ReadUInt16();
            clipboardFormat = (OdtClipboardFormat)binaryReader.ReadUInt16();
            if (sprᯠ.ᜀ(binaryReader, 2))
            {
                // Only the low four bits of the third value are kept, so a stored 0x0013 becomes
                // 3.
                persist2 = (OdtPersist2)(binaryReader.ReadUInt16() & 15);
            }
        }
    }

    void de.ᜀ(BinaryWriter writer)
    {
        // The write order persist1, clipboard format, persist2 matches the read order in the
        // storage constructor, so written data can be read back by it.
        writer.Write((ushort)persist1);
        writer.Write((ushort)clipboardFormat);
        writer.Write((ushort)persist2);
    }

    string de.ᜀ
    {
        get
        {
            return WelriTec.BookmarkStart.cvField1BGGDRHW40TRW(14);
        }
    }

    internal OdtPersist1 Persist1
    {
        get
        {
            return persist1;
        }
    }

    internal OdtPersist2 Persist2
    {
        get
        {
            return persist2;
        }
    }

    internal OdtClipboardFormat ClipboardFormat
    {
        get
        {
            return clipboardFormat;
        }
    }

    internal bool IsIcon
    {
        get
        {
            // True only when the Icon flag bit is set in Persist1.
            return (Persist1 & OdtPersist1.Icon) != 0;
        }
    }
}
