internal partial class SerializableRecord : RecordBase {
	internal int Version {
		get {
			return xym;
		}
		set {
			xym = value;
		}
	}
	/// <summary>
	/// Read consumes fields in exactly the order Write emits them, with Version as a raw 32-bit
	/// integer between xyn and xyo; reordering either side breaks round trips.
	/// </summary>
	protected override void Read(System.IO.BinaryReader reader) {
		xyn = BinaryHelper.idh(reader);
		Version = reader.ReadInt32();
		xyo = BinaryHelper.idh(reader);
		xyp = BinaryHelper.idg(reader);
	}
	protected override void Write(System.IO.BinaryWriter writer) {
		BinaryHelper.idf(writer, xyn);
		writer.Write(Version);
		BinaryHelper.idf(writer, xyo);
		BinaryHelper.idf(writer, xyp);
	}
}
