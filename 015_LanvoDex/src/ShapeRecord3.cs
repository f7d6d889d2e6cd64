/*
 * Reads and writes a shape record made of a property header, shape types, a 16-byte id, counts,
 * flags and a UTF-16 name, optionally followed by a BlipContainer. Read consumes the fields in one
 * fixed order. WriteRecord emits them in the same order but rebuilds Properties from
 * CreateProperties first. When a child container holds another ShapeRecord3, WriteRecord writes
 * that record straight after its parent in the same loop rather than nesting it. The chain is
 * therefore written flat, and only the last non-shape container is written through its own ᜉ.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class ShapeRecord3 : BinaryRecord
{
    #region methods
    /// <summary>
    /// Returns a new header loaded with the fixed values 2, the shorts 0–7, 17 and 18, and 61447.
    /// WriteRecord then adds the group shape type and the record length.
    /// </summary>
    public static RecordHeader CreateProperties()
    {
        RecordHeader header = new RecordHeader();
        header.ᜃ(2);

        header.ᜀ((short)0);
        header.ᜀ((short)1);
        header.ᜀ((short)2);
        header.ᜀ((short)3);
        header.ᜀ((short)4);
        header.ᜀ((short)5);
        header.ᜀ((short)6);
        header.ᜀ((short)7);
        header.ᜀ((short)17);
        header.ᜀ((short)18);
        header.ᜁ(61447);
        return header;
    }
    #endregion

    #region properties
    internal Msobliptype ShapeType
    {
        get { return shapeType; }
        set { shapeType = value; }
    }
    private Msobliptype shapeType;

    internal Msobliptype GroupShapeType
    {
        get { return groupShapeType; }
        set { groupShapeType = value; }
    }
    private Msobliptype groupShapeType;

    internal long ShapeId
    {
        get { return shapeId; }
        set { shapeId = value; }
    }
    private long shapeId;

    internal BlipContainer ChildContainer
    {
        get { return childContainer; }
        set { childContainer = value; }
    }
    private BlipContainer childContainer;

    internal long Flags
    {
        get { return flags; }
        set { flags = value; }
    }
    private long flags;

    internal string ShapeName
    {
        get { return shapeName; }
        set { shapeName = value; }
    }
    private string shapeName = "";

    internal byte[] UniqueId
    {
        get { return uniqueId; }
        set { uniqueId = value; }
    }
    private byte[] uniqueId;

    internal sprṔ Properties
    {
        get { return properties; }
        set { properties = value; }
    }
    private sprṔ properties = new sprṔ();

    internal long ExtentValue
    {
        get { return extentValue; }
        set { extentValue = value; }
    }
    private long extentValue;

    internal int ShapeCount
    {
        get { return shapeCount; }
        set { shapeCount = value; }
    }
    private int shapeCount;

    public byte[] Payload
    {
        get { return payload; }
        set { payload = value; }
    }
    private byte[] payload;
    #endregion
    protected override void Read(BinaryReader reader)
    {
        Properties.ᜉ(reader);
        GroupShapeType = (Msobliptype)spr᳘.ᜀ(reader);
        ShapeType = (Msobliptype)spr᳘.ᜀ(reader);
        UniqueId = reader.ReadBytes(16);
        ShapeCount = spr᳘.ᜁ(reader);
        ExtentValue = spr᳘.ᜂ(reader);
        ShapeId = spr᳘.ᜂ(reader);
        Flags = spr᳘.ᜂ(reader);
        // One byte is skipped before the name length, and two more after it, matching the zero
        // bytes that WriteRecord writes.
        reader.ReadByte();
        short charLength;
        charLength = spr᳘.ᜀ(reader);
        reader.ReadBytes(2);
        // charLength counts bytes, not characters, and trailing '\0' characters are trimmed from
        // the decoded name.
        ShapeName = System.Text.Encoding.Unicode.GetString(reader.ReadBytes(charLength)).TrimEnd('\0');

        // BlipContainer.ᜂ decides from the reader whether a child container follows. Otherwise
        // ChildContainer stays unset.
        if (BlipContainer.ᜂ(reader))
        {
            childContainer = new BlipContainer();
            ChildContainer.ᜉ(reader);
        }
    }

    private void WriteRecord(BinaryWriter writer)
    {
        ShapeRecord3 record = this;

        while (record != null)
        {
            short length = 0;
            byte[] chBytes = null;

            // An empty name writes a length of 0 and no name bytes. A non-empty name gets a
            // terminating '\0': for example, "Box" becomes 4 UTF-16 characters, or 8 bytes.
            if (record.ShapeName.Length > 0)
            {
                chBytes = System.Text.Encoding.Unicode.GetBytes(record.ShapeName + '\0');
                length = (short)chBytes.Length;
            }

            RecordHeader header = CreateProperties();
            header.ᜁ((short)record.GroupShapeType);
            // The header length is the name's byte count plus 36, so "Box" gives 44.
            header.ᜀ((long)(length + 36));

            // Each write replaces the record's Properties with the header built here, so a
            // Properties value from Read is not written back.
            record.Properties = header.ᜁ();
            record.Properties.ᜉ(writer);
            // The shape types are cut to their low 8 bits before being written as shorts.
            spr᳘.ᜀ(writer, (short)(byte)record.GroupShapeType);
            spr᳘.ᜀ(writer, (short)(byte)record.ShapeType);
            writer.Write(record.UniqueId);
            spr᳘.ᜀ(writer, record.ShapeCount);
            spr᳘.ᜀ(writer, record.ExtentValue);
            spr᳘.ᜀ(writer, record.ShapeId);
            spr᳘.ᜀ(writer, record.Flags);
            writer.Write((byte)0);
            spr᳘.ᜀ(writer, length);
            writer.Write(new byte[2]);

            if (length > 0 && chBytes != null)
                writer.Write(chBytes);

            if (record.childContainer == null)
                return;

            // A ShapeRecord3 child becomes the next record to write, and its container's own ᜉ is
            // never called. Any other child container is written and ends the chain.
            if (record.childContainer.ᜀ() is ShapeRecord3)
            {
                record = record.childContainer.ᜀ() as ShapeRecord3;
            }
            else
            {
                record.childContainer.ᜉ(writer);
                return;
            }
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        WriteRecord(writer);
    }
}
