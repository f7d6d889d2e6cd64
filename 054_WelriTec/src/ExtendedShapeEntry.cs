/*
 * Keeps an entry's payload as a raw byte array, set by a constructor or read from a stream using
 * the count fsm returns, and writes it back unchanged.
 */
using System.IO;

internal class ExtendedShapeEntry : ShapeContent {
    private byte[] data;
    /// <summary>
    /// Data stays null until the reader overload fills it.
    /// </summary>
    internal ExtendedShapeEntry(int type, int length) : base(type, length) {
    }
    /// <summary>
    /// The array itself is stored, and its length goes to the base.
    /// </summary>
    internal ExtendedShapeEntry(int type, byte[] data) : base(type, data.Length) {
        this.data = data;
    }
    internal override void __n5feceb66ffc86f38d952786c(BinaryReader reader) {
        this.data = reader.ReadBytes(this.fsm());
    }
    internal override void __n5feceb66ffc86f38d952786c(BinaryWriter writer) {
        writer.Write(this.data);
    }
    internal byte[] Data {
        get {
            return this.data;
        }
    }
}
