/*
 * Reads a 16-bit kind, hands it to a nested spr1529 object and then lets that object read its own
 * data. Writing emits the kind and then the object's data.
 */
using System.IO;

internal partial class TertiaryState : RecordBase
{
	public TertiaryState()
	{
		this.anmz = new spr1529();
	}

	protected override void __n5cf4e26bd3d87da5e03f80a4(BinaryReader reader)
	{
		this.kind = reader.ReadUInt16();
		// The kind must be set before parsing, so the nested read can depend on it.
		this.anmz.aemu(this.kind);
		this.anmz.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void __n5cf4e26bd3d87da5e03f80a4(BinaryWriter writer)
	{
		writer.Write(this.kind);
		this.anmz.__nf747870ae666c39b589f5778(writer);
	}

	private ushort kind;
}
