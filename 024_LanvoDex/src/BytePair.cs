/// <summary>
/// Holds two bytes that are read and written high byte first, so Write restores the order Read
/// consumed.
/// </summary>
internal class BytePair {
    public byte Low;
    public byte High;
    public static BytePair Read(BigEndianReader reader) {
        BytePair pair = new BytePair();
        pair.High = (byte)reader.ReadByte();
        pair.Low = (byte)reader.ReadByte();
        return pair;
    }
    public void Write(BigEndianWriter writer) {
        writer.WriteByte(High);
        writer.WriteByte(Low);
    }
}
