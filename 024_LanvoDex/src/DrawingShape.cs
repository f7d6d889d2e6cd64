using System.IO;
using System.Text;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal partial class DrawingShape : RecordBase
{
    internal Msobliptype GetShapeType()
    {
        return abbe;
    }

    internal void SetShapeType(Msobliptype value)
    {
        abbe = value;
    }

    internal Msobliptype GetGroupType()
    {
        return abbf;
    }

    internal void SetGroupType(Msobliptype value)
    {
        abbf = value;
    }

    internal long GetShapeFlags()
    {
        return abbg;
    }

    internal void SetShapeFlags(long value)
    {
        abbg = value;
    }

    internal RecordHeader GetHeader()
    {
        return abbh;
    }

    internal void SetHeader(RecordHeader value)
    {
        abbh = value;
    }

    internal long GetChildCount()
    {
        return abbi;
    }

    internal void SetChildCount(long value)
    {
        abbi = value;
    }

    internal string GetName()
    {
        return abbj;
    }

    internal void SetName(string value)
    {
        abbj = value;
    }

    internal byte[] GetExtraData()
    {
        return abbk;
    }

    internal void SetExtraData(byte[] value)
    {
        abbk = value;
    }

    internal ElementOne GetProperties()
    {
        return abbl;
    }

    internal void SetProperties(ElementOne value)
    {
        abbl = value;
    }

    internal long GetReserved()
    {
        return abbm;
    }

    internal void SetReserved(long value)
    {
        abbm = value;
    }

    internal int GetDepth()
    {
        return abbn;
    }

    internal void SetDepth(int value)
    {
        abbn = value;
    }

    public byte[] GetPayload()
    {
        return abbo;
    }

    public void SetPayload(byte[] value)
    {
        abbo = value;
    }

    public static HeaderBuilder CreateDefaultHeader()
    {
        HeaderBuilder a = new HeaderBuilder();
        a.uvk(2);
        a.uvh((short)0);
        a.uvh((short)1);
        a.uvh((short)2);
        a.uvh((short)3);
        a.uvh((short)4);
        a.uvh((short)5);
        a.uvh((short)6);
        a.uvh((short)7);
        a.uvh((short)17);
        a.uvh((short)18);
        a.uvi(61447);
        return a;
    }

    protected override void ReadRecord(BinaryReader reader)
    {
        // Fields are read in a fixed order that WriteContent mirrors when writing, so any change
        // here must be made there as well.
        GetProperties().__n5feceb66ffc86f38d952786c(reader);
        SetGroupType((Msobliptype)(int)BinaryHelper.huh(reader));
        SetShapeType((Msobliptype)(int)BinaryHelper.huh(reader));
        // Always exactly 16 bytes; WriteContent writes the array back unchanged, so it must be set
        // to a non-null array before writing, because BinaryWriter.Write throws on a null array.
        SetExtraData(reader.ReadBytes(16));
        SetDepth(BinaryHelper.huj(reader));
        SetReserved(BinaryHelper.hui(reader));
        SetShapeFlags(BinaryHelper.hui(reader));
        SetChildCount(BinaryHelper.hui(reader));
        // This byte and the two bytes after the name length are read and dropped; on writing they
        // are emitted as zeros.
        reader.ReadByte();
        short nameLength = BinaryHelper.huh(reader);
        reader.ReadBytes(2);
        // The length is a byte count of UTF-16 text, and trailing nulls are trimmed, so a stored
        // "Ab\0" (6 bytes) comes back as "Ab".
        SetName(Encoding.Unicode.GetString(reader.ReadBytes((int)nameLength)).TrimEnd('\0'));
        // A following header is read only when RecordHeader.uwh accepts the reader; otherwise the
        // header keeps its previous value.
        if (RecordHeader.uwh(reader))
        {
            SetHeader(new RecordHeader());
            GetHeader().__n5feceb66ffc86f38d952786c(reader);
        }
    }

    /// <summary>
    /// Writes this shape and then follows the chain of headers: a header whose uvb() is another
    /// DrawingShape is not written itself, and the loop moves on to that shape instead.
    /// </summary>
    private void WriteContent(BinaryWriter writer)
    {
        DrawingShape current = this;
        while (current != null)
        {
            short nameLength = 0;
            byte[] nameBytes = null;
            // An empty name writes a length of 0 and no name bytes; a non-empty name gets a null
            // terminator, so "Ab" becomes 6 bytes.
            if (current.GetName().Length > 0)
            {
                nameBytes = Encoding.Unicode.GetBytes(current.GetName() + "\0");
                nameLength = (short)nameBytes.Length;
            }
            HeaderBuilder builder = CreateDefaultHeader();
            builder.uvi((short)(int)current.GetGroupType());
            // The name byte count plus 36 is passed in; for "Ab" that is 42.
            builder.uvh((long)(nameLength + 36));
            // Any properties read earlier are replaced by this freshly built header on every
            // write.
            current.SetProperties(builder.uvi());
            current.GetProperties().__n06de973bb45531d52cdbd483(writer);
            // Only the low byte of each type value survives these casts, so a value of 0x1FF is
            // written as 0xFF.
            BinaryHelper.huh(writer, (short)(byte)(int)current.GetGroupType());
            BinaryHelper.huh(writer, (short)(byte)(int)current.GetShapeType());
            writer.Write(current.GetExtraData());
            BinaryHelper.huh(writer, current.GetDepth());
            BinaryHelper.huh(writer, current.GetReserved());
            BinaryHelper.huh(writer, current.GetShapeFlags());
            BinaryHelper.huh(writer, current.GetChildCount());
            writer.Write((byte)0);
            BinaryHelper.huh(writer, nameLength);
            writer.Write(new byte[2]);
            if (nameLength > 0 && nameBytes != null)
            {
                writer.Write(nameBytes);
            }
            // The chain ends either with no header, or with a header that is written because it
            // does not wrap a DrawingShape.
            if (current.GetHeader() == null)
            {
                return;
            }
            if (!((object)current.GetHeader().uvb() is DrawingShape))
            {
                current.GetHeader().__n06de973bb45531d52cdbd483(writer);
                return;
            }
            current = (object)current.GetHeader().uvb() as DrawingShape;
        }
    }

    protected override void WriteRecord(BinaryWriter writer)
    {
        WriteContent(writer);
    }

    /// <summary>
    /// An empty name keeps WriteContent's Length check from hitting null, and the properties object
    /// must exist before ReadRecord reads into it.
    /// </summary>
    public DrawingShape()
    {
        abbj = "";
        abbl = new ElementOne();
    }
}
