/*
 * Serializes a UInt16 version followed by a PayloadSection. Reading hands the version to the
 * payload through vqy before the payload parses; writing emits the version, then the payload.
 */
using System.IO;

internal partial class VersionedSection : RecordBase2
{
	private ushort version;

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader A_0)
	{
		version = A_0.ReadUInt16();
		adiy.vqy(version);
		adiy.__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter A_0)
	{
		A_0.Write(version);
		adiy.__n353767b239099863e13ca954(A_0);
	}

	public VersionedSection()
	{
		adiy = new PayloadSection();
	}
}
