/// <summary>
/// Holds an item's raw payload as bytes, filled either directly or by Read using the base's
/// recorded length, and written back unchanged.
/// </summary>
internal class BlockItem : IBinaryItem {
    private byte[] data;

    /// <summary>
    /// Leaves data null until Read fills it.
    /// </summary>
    internal BlockItem(int type, int length) : base(type, length) {
    }

    internal BlockItem(int type, byte[] data) : base(type, data.Length) {
        this.data = data;
    }

    internal override void Read(System.IO.BinaryReader reader) {
		// ReadBytes returns fewer bytes if the stream ends early.
		this.data = reader.ReadBytes(base.GetLength());
    }

    internal override void Write(System.IO.BinaryWriter writer) {
		writer.Write(this.data);
    }

    internal byte[] Data {
        get {
            return this.data;
        }
    }
}
