/*
 * Reads and writes one BLIP store entry: a fixed block of fields, optionally followed by the BLIP
 * payload itself. Deserialize reads the fields and reads an inline BLIP only when the record
 * header's length leaves bytes after them. ReadRecord instead seeks to StreamOffset to load a BLIP
 * kept elsewhere in the stream. On writing, WriteRecord stores the current position as
 * StreamOffset before writing the payload, so it must run before Serialize for that offset to
 * reach the written fields.
 */
#region Imports

using System;
using System.IO;

using Spire.CompoundFile.Doc;
using WelriTec.Fields;

#endregion

/// <summary>
/// OfficeArt BLIP store entry: a reference to a BLIP stored in the BLIP store.
/// </summary>
internal partial class BlipStoreEntryRecord : RecordBase
{
    internal BlipStoreEntryRecord() : base(Shape.EsRecordType.Bse, 2)
    {

    }

    /// <summary>
    /// Set only by Deserialize when inline bytes follow the fields; Serialize uses it to decide
    /// whether to embed Content and back-patch SizeInBytes.
    /// </summary>
    internal bool HasContent { get; set; }

    internal BlipPayload Content { get; set; }

    /// <summary>
    /// Reads the BLIP stored at the recorded stream offset.
    /// </summary>
    /// <param name="br"><see cref="BinaryReader"/></param>
    internal void ReadRecord(BinaryReader br)
    {
        // An offset of uint.MaxValue, a zero ReferenceCount or a zero BlipTypeCode leaves Content
        // untouched.
        if (StreamOffset != uint.MaxValue)
        {
            if (ReferenceCount == 0)
            {
                return;
            }
            if (BlipTypeCode != 0)
            {
                br.BaseStream.Position = StreamOffset;
                // The `as` cast yields null for a non-BlipPayload result, whereas Deserialize's
                // direct cast would throw InvalidCastException.
                Content = BlipFactory.ReadBlip(br, GetInstance()) as BlipPayload;
            }
        }
    }

    internal void WriteRecord(BinaryWriter bw)
    {
        StreamOffset = (uint)bw.BaseStream.Position;

        // Content must be set, or this throws NullReferenceException.
        SizeInBytes = Content.WriteTo(bw);
    }

    protected override void Deserialize(BinaryReader br)
    {
        // Computed before ReadFields, so the boundary is the start of the record body plus its
        // declared length.
        long lBottomBoundary = br.BaseStream.Position + GetHeader().GetLength();

        ReadFields(br);

        // The fields take 36 bytes, so a header length of 36 means no inline BLIP, and anything
        // longer is read as one.
        if (br.BaseStream.Position < lBottomBoundary)
        {
            HasContent = true;
            Content = (BlipPayload)BlipFactory.ReadBlip(br, GetInstance());
        }
    }

    protected override void Serialize(BinaryWriter bw)
    {
        long pos = bw.BaseStream.Position;

        WriteFields(bw);

        if (HasContent)
        {
            //need update length and reserved fields
            SizeInBytes = Content.WriteTo(bw);

            long currPos = bw.BaseStream.Position;
            // SizeInBytes is only known after the payload is written, so the fields are rewritten
            // at their original position and the stream is returned to the end.
            bw.BaseStream.Position = pos;

            WriteFields(bw);

            bw.BaseStream.Position = currPos;
        }
    }

    private void ReadFields(BinaryReader br)
    {
        this.BlipTypeCode = br.ReadByte();
        this.TagCode = br.ReadByte();
        this.Signature2 = br.ReadBytes(16);
        this.Flags = br.ReadInt16();
        this.SizeInBytes = br.ReadInt32();
        this.ReferenceCount = br.ReadInt32();
        this.StreamOffset = br.ReadUInt32();
        this.Usage = br.ReadByte();
        this.Reserved = br.ReadByte();
        this.Padding = br.ReadByte();
        this.Unused = br.ReadByte();
        // The check runs after every field is read, so the stream has already advanced past the
        // whole block when it throws.
        if (this.Reserved > 0)
        {
            throw new InvalidOperationException(ClipboardData.GetString("m", 14));
        }
    }

    private void WriteFields(BinaryWriter bw)
    {
        bw.Write((byte)this.BlipTypeCode);
        bw.Write((byte)this.TagCode);
        // Written as-is, so its length decides the layout, while ReadFields always takes 16 bytes.
        bw.Write(Signature2);
        bw.Write((short)this.Flags);
        bw.Write(this.SizeInBytes);
        bw.Write(this.ReferenceCount);
        bw.Write(this.StreamOffset);
        bw.Write((byte)this.Usage);
        bw.Write((byte)this.Reserved);
        bw.Write((byte)this.Padding);
        bw.Write((byte)this.Unused);
    }
}
