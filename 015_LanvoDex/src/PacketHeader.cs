/*
 * Reads and writes a packet header: a 32-bit Size, a 16-byte Bounds2, a 16-bit word packing six
 * properties, then four bytes that are skipped on read and written as zero.
 */
using System;
using System.IO;

class PacketHeader : SerializableBase
{
    #region Members and constructor
    internal int Size { get; set; }
    internal Bounds2 Payload { get; set; }
    internal short Flags { get; set; }
    internal short Kind { get; set; }
    internal short Mode { get; set; }
    internal short Level { get; set; }
    internal bool IsHidden { get; set; }
    internal bool IsVisible { get; set; }

    public PacketHeader()
    {
        Payload = new Bounds2();
    }
    #endregion

    protected override void SerializeBody(BinaryReader reader)
    {
        Size = reader.ReadInt32();
        Payload.Read(reader);

        int propTest = BinaryHelper.ReadUInt16Value(reader);

        // Bit layout: bits 1–2 Flags, 3–4 Kind, 5–8 Mode, 9–12 Level, 14 IsHidden and 15
        // IsVisible. Bits 0 and 13 are dropped on read.
        Flags = (short)((propTest >> 1) & 3);
        Kind = (short)((propTest >> 3) & 3);
        Mode = (short)((propTest >> 5) & 15);
        Level = (short)((propTest >> 9) & 15);
        IsHidden = ((propTest >> 14) & 1) == 1;
        IsVisible = ((propTest >> 15) & 1) == 1;

        reader.ReadInt32();
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(Size);
        Payload.Write(writer);

        // Values are not masked, so each must fit its width (Flags and Kind 0–3, Mode and Level
        // 0–15) or it spills into neighbouring bits. Example: Flags 1, Kind 2, Mode 3, Level 4 and
        // visible give 0x8872.
        int propTest = (Flags << 1) | (Kind << 3) | (Mode << 5) | (Level << 9) | (IsHidden ? 0x4000 : 0) |
                       (IsVisible ? 0x8000 : 0);

        BinaryHelper.WriteInt16FromInt(writer, propTest);
        BinaryHelper.WriteInt32FromLong(writer, 0L);
    }

    /// <summary>
    /// Rectangle of four 32-bit integers stored in the order Left, Top, Width, Height.
    /// </summary>
    internal class Bounds2 : SerializableBase
    {
        public Bounds2()
        {
        }

        internal int Left { get; set; }
        internal int Top { get; set; }
        internal int Width { get; set; }
        internal int Height { get; set; }

        protected override void SerializeBody(BinaryReader reader)
        {
            Left = reader.ReadInt32();
            Top = reader.ReadInt32();
            Width = reader.ReadInt32();
            Height = reader.ReadInt32();
        }

        protected override void SerializeBody(BinaryWriter writer)
        {
            writer.Write(Left);
            writer.Write(Top);
            writer.Write(Width);
            writer.Write(Height);
        }
    }
}
