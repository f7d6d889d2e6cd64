/*
 * Reads and writes a blip store entry. The entry is a fixed block of fields that may be followed
 * by an embedded payload, or the payload may sit at a stored offset elsewhere in the stream.
 * ReadFields and WriteFields have to stay in the same byte order. Writing the payload changes
 * blipSize, so the fields are written again once the payload size is known.
 */
using System;
using System.IO;

internal partial class PartRecord : RecordBase
{
    #region Constructors
    internal PartRecord() : base(RecordKind.BlipStoreEntry, 2)
    {
    }
    #endregion
    #region Methods
    internal void ReadRecord(BinaryReader reader)
    {
        // The offset payload is read only if the offset is set (not uint.MaxValue), the entry is
        // referenced and the blip type is non-zero.
        if (streamOffset != uint.MaxValue && referenceCount != 0 && win32BlipType != 0)
        {
            reader.BaseStream.Position = (long)streamOffset;
            payload = RecordSerializer.Read(reader, GetContext()) as RecordValue;
        }
    }
    internal void WriteRecord(BinaryWriter writer)
    {
        // Records where the payload starts, so that the fields written later point to it.
        streamOffset = (uint)writer.BaseStream.Position;
        blipSize = payload.Write(writer);
    }
    #endregion
    #region OverridingMethods
    protected override void ReadContent(BinaryReader reader)
    {
        // End of the record: the current position plus the header's content length. With position
        // 8 and length 36, the end is 44 and only the fields are read.
        int length = (int)(reader.BaseStream.Position + GetHeader().GetLength());
        ReadFields(reader);
        while (reader.BaseStream.Position < length)
        {
            // Any bytes left after the fields are read as an embedded payload, and the entry is
            // marked as holding it.
            isPresent = true;
            payload = (RecordValue)RecordSerializer.Read(reader, GetContext());
        }
    }
    protected override void WriteContent(BinaryWriter writer)
    {
        int streamIndex = (int)writer.BaseStream.Position;
        WriteFields(writer);
        if (isPresent)
        {
            // The fields written first hold the old blipSize. The code seeks back to overwrite
            // them with the new size, then returns to the end of the payload.
            blipSize = payload.Write(writer);
            int streamPosition = (int)writer.BaseStream.Position;
            writer.BaseStream.Position = (long)streamIndex;
            WriteFields(writer);
            writer.BaseStream.Position = (long)streamPosition;
        }
    }
    #endregion
    #region Properties
    internal bool IsPresent
    {
        get
        {
            return isPresent;
        }
        set
        {
            isPresent = value;
        }
    }
    internal RecordValue Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }
    #endregion
    #region PrivateMethods
    /// <summary>
    /// The fixed fields take 36 bytes: 1+1+16+2+4+4+4+1+1+1+1.
    /// </summary>
    private void ReadFields(BinaryReader reader)
    {
        win32BlipType = reader.ReadByte();
        macBlipType = reader.ReadByte();
        uid = reader.ReadBytes(16);
        tag = reader.ReadInt16();
        blipSize = reader.ReadInt32();
        referenceCount = reader.ReadInt32();
        streamOffset = reader.ReadUInt32();
        usage = reader.ReadByte();
        nameLength = reader.ReadByte();
        unused2 = reader.ReadByte();
        unused3 = reader.ReadByte();
        if (nameLength > 0)
        {
            // Entries that carry a name are rejected.
            throw new InvalidOperationException("");
        }
    }
    private void WriteFields(BinaryWriter writer)
    {
        writer.Write((byte)win32BlipType);
        writer.Write((byte)macBlipType);
        writer.Write(uid);
        writer.Write((short)tag);
        writer.Write(blipSize);
        writer.Write(referenceCount);
        writer.Write(streamOffset);
        writer.Write((byte)usage);
        writer.Write((byte)nameLength);
        writer.Write((byte)unused2);
        writer.Write((byte)unused3);
    }
    #endregion
}
