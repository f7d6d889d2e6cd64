/*
 * Reads and writes a small binary record of three 16-bit values: a primary flag set, a clipboard
 * format and an optional secondary flag set. A record is built either from the three values
 * directly or by reading them from a named stream of a DocumentStorage. Through IBinaryPersistable
 * it writes them back in the same order they are read.
 */
using System.IO;

internal class OdtShapeRecord : IBinaryPersistable
{
    private readonly WelriTec.Fields.Shape.OdtPersist1 primaryPersist;

    private readonly WelriTec.Fields.Shape.OdtPersist2 secondaryPersist;

    private readonly WelriTec.Fields.Shape.OdtClipboardFormat clipboardFormat;

    internal OdtShapeRecord(WelriTec.Fields.Shape.OdtPersist1 primaryPersist, WelriTec.Fields.Shape.OdtPersist2 secondaryPersist, WelriTec.Fields.Shape.OdtClipboardFormat clipboardFormat)
    {
        this.primaryPersist = primaryPersist;
        this.secondaryPersist = secondaryPersist;
        this.clipboardFormat = clipboardFormat;
    }

    internal OdtShapeRecord(DocumentStorage storage)
    {
        // When the stream is not found, all three fields keep their zero defaults, so HasIcon is
        // false.
        System.IO.MemoryStream memoryStream = storage.GetStream(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        if (memoryStream != null)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
            primaryPersist = (WelriTec.Fields.Shape.OdtPersist1)binaryReader.ReadUInt16();
            clipboardFormat = (WelriTec.Fields.Shape.OdtClipboardFormat)binaryReader.ReadUInt16();

            // The secondary value is optional and is read only when TextHelper.HasRemaining allows
            // two more bytes.
            if (TextHelper.HasRemaining(binaryReader, 2))
            {
                // Only the low four bits are kept, so a stored 0x0013 becomes 3.
                secondaryPersist = (WelriTec.Fields.Shape.OdtPersist2)(binaryReader.ReadUInt16() & 15);
            }
        }
    }

    /// <summary>
    /// Writes all three values in read order, six bytes every time, so a record read without the
    /// optional value is written back with a zero secondary value.
    /// </summary>
    void IBinaryPersistable.Write(System.IO.BinaryWriter writer)
    {
        writer.Write((ushort)primaryPersist);
        writer.Write((ushort)clipboardFormat);
        writer.Write((ushort)secondaryPersist);
    }

    string IBinaryPersistable.StreamName
    {
        get
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
        }
    }

    internal WelriTec.Fields.Shape.OdtPersist1 PrimaryPersist
    {
        get
        {
            return primaryPersist;
        }
    }

    internal WelriTec.Fields.Shape.OdtPersist2 SecondaryPersist
    {
        get
        {
            return secondaryPersist;
        }
    }

    internal WelriTec.Fields.Shape.OdtClipboardFormat ClipboardFormat
    {
        get
        {
            return clipboardFormat;
        }
    }

    internal bool HasIcon
    {
        get
        {
            // True when the Icon bit is set in the primary flags, whatever the other bits hold.
            return (PrimaryPersist & WelriTec.Fields.Shape.OdtPersist1.Icon) != 0;
        }
    }
}
