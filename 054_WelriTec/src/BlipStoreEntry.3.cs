/*
 * Holds one blip store entry: a fixed 36-byte header plus an optional blip object of type hw.
 * ReadContent parses the header and then any blip embedded before the record's end, setting
 * IsBlipLoaded. WriteContent writes the header, then the blip if one is loaded, then rewrites the
 * header so BlipSize matches what was written. LoadBlip and SaveBlip instead handle a blip kept
 * elsewhere in the stream, found through DelayOffset.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class BlipStoreEntry : EscherRecord
{
    /// <summary>
    /// Matches the bytes ReadHeader consumes: 1+1+16+2+4+4+4+1+1+1+1 = 36, which also holds for
    /// WriteHeader as long as BlipUid is 16 bytes long.
    /// </summary>
    internal const int RecordSize = 36;

    internal int WinBlipType;

    internal int MacBlipType;

    internal byte[] BlipUid;

    internal int BlipTag;

    internal int BlipSize;

    internal int ReferenceCount;

    internal uint DelayOffset;

    internal int Unused1;

    internal int NameLength;

    internal int Unused2;

    internal int Unused3;

    private hw blip;

    private bool isBlipLoaded;

    internal BlipStoreEntry() : base(EscherRecordType.Bse, 2)
    {
    }

    internal void LoadBlip(BinaryReader A_0)
    {
        // A DelayOffset of uint.MaxValue, a zero ReferenceCount or a zero WinBlipType leaves blip
        // unchanged; otherwise the reader seeks to DelayOffset, and a parsed record that is not an
        // hw leaves blip null because of the "as" cast.
        if (DelayOffset != uint.MaxValue)
        {
            if (ReferenceCount != 0 && WinBlipType != 0)
            {
                A_0.BaseStream.Position = DelayOffset;
                blip = abe.ᜀ(A_0) as hw;
            }
        }
    }

    internal void SaveBlip(BinaryWriter A_0)
    {
        // The position is captured before the blip is written, so DelayOffset points at the blip's
        // first byte, BlipSize takes the value ᜃ returns, and the stream is left just after the
        // blip.
        DelayOffset = (uint)A_0.BaseStream.Position;
        BlipSize = blip.ᜃ(A_0);
    }

    internal bool IsBlipLoaded
    {
        get
        {
            return isBlipLoaded;
        }
        set
        {
            isBlipLoaded = value;
        }
    }

    internal hw Blip
    {
        get
        {
            return blip;
        }
        set
        {
            blip = value;
        }
    }

    protected override void ReadContent(BinaryReader A_0)
    {
        // End of this record's content is the current position plus the value from ᜐ().ᜄ(); any
        // bytes left after the 36-byte header are read as blip records until that end is reached.
        int num = (int)(A_0.BaseStream.Position + ᜐ().ᜄ());
        ReadHeader(A_0);
        while (A_0.BaseStream.Position < num)
        {
            isBlipLoaded = true;
            blip = (hw)abe.ᜀ(A_0);
        }
    }

    protected override void WriteContent(BinaryWriter A_0)
    {
        long num = A_0.BaseStream.Position;
        WriteHeader(A_0);
        if (isBlipLoaded)
        {
            // The header was first written with the old BlipSize, so after the blip is written the
            // writer seeks back to the start, rewrites the header with the new size and returns to
            // the end; this needs a seekable stream.
            BlipSize = blip.ᜃ(A_0);
            int num2 = (int)A_0.BaseStream.Position;
            A_0.BaseStream.Position = num;
            WriteHeader(A_0);
            A_0.BaseStream.Position = num2;
        }
    }

    private void ReadHeader(BinaryReader A_0)
    {
        WinBlipType = A_0.ReadByte();
        MacBlipType = A_0.ReadByte();
        BlipUid = A_0.ReadBytes(16);
        BlipTag = A_0.ReadInt16();
        BlipSize = A_0.ReadInt32();
        ReferenceCount = A_0.ReadInt32();
        DelayOffset = A_0.ReadUInt32();
        Unused1 = A_0.ReadByte();
        NameLength = A_0.ReadByte();
        Unused2 = A_0.ReadByte();
        Unused3 = A_0.ReadByte();
        // Only entries with NameLength zero are accepted, and a positive value throws only after
        // the whole header has been consumed.
        if (NameLength > 0)
        {
            throw new InvalidOperationException("Word97 format is expected");
        }
    }

    private void WriteHeader(BinaryWriter A_0)
    {
        A_0.Write((byte)WinBlipType);
        A_0.Write((byte)MacBlipType);
        A_0.Write(BlipUid);
        A_0.Write((short)BlipTag);
        A_0.Write(BlipSize);
        A_0.Write(ReferenceCount);
        A_0.Write(DelayOffset);
        A_0.Write((byte)Unused1);
        A_0.Write((byte)NameLength);
        A_0.Write((byte)Unused2);
        A_0.Write((byte)Unused3);
    }
}
