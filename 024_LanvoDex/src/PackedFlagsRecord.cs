using System.IO;

/**
  * Record holding four flags and a 12-bit value packed into one 16-bit word,
  * followed by two reserved bytes.
  */
internal class PackedFlagsRecord : RecordBase {

	/**
     * Gets or sets the first flag.
     */
	public bool Enabled {
		get {
			return agsk;
		}
		set {
			agsk = value;
		}
	}

	/**
     * Reads the record using the specified binary reader.
     */
	protected override void Read(BinaryReader reader) {
		int val = reader.ReadUInt16();
		agsk = ((val & 1) == 1);
		agsl = ((val & 2) == 2);
		agsm = ((val & 4) == 4);
		agsn = ((val & 8) == 8);
		// Shifting right by 4 drops the flag bits, leaving the upper 12 bits, 0..4095; e.g. word
		// 0x0123 gives 0x012.
		agso = (ushort)(val >> 4);
		// The two reserved bytes are skipped so the stream ends past the record.
		reader.ReadBytes(2);
	}

	/**
     * Writes the record using the specified binary writer.
     */
	protected override void Write(BinaryWriter writer) {
		int val = (agso << 4) | (agsk ? 1 : 0) | (agsl ? 2 : 0) | (agsm ? 4 : 0) | (agsn ? 8 : 0);
		writer.Write((ushort)val);
		// Reserved bytes are always written as zero.
		writer.Write((ushort)0);
	}

}
