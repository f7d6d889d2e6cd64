/*
 * Stores width and height as two consecutive 16-bit values, width first. Reading goes through
 * ReadUInt16Value and writing through WriteInt16FromInt, so each value must fit in 16 bits.
 */
using System.IO;
internal partial class SizeRecord : SerializableBase {
    internal int Width {
        get { return width; }
        set { width = value; }
    }
    internal int Height {
        get { return height; }
        set { height = value; }
    }
    protected override void SerializeBody(System.IO.BinaryReader reader) {
        Width = BinaryHelper.ReadUInt16Value(reader);
        Height = BinaryHelper.ReadUInt16Value(reader);
    }
    protected override void SerializeBody(System.IO.BinaryWriter writer) {
        BinaryHelper.WriteInt16FromInt(writer, Width);
        BinaryHelper.WriteInt16FromInt(writer, Height);
    }
}
