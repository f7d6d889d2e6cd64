/*
 * Binary record base: Load and Read both forward to ReadCore, and Write forwards to WriteCore, so
 * subclasses implement only those two methods.
 */
using System.IO;

internal abstract class RecordBase2 : IBinaryLoadable
{
	public void Read(BinaryReader reader)
	{
		ReadCore(reader);
	}

	public void Load(BinaryReader reader)
	{
		Read(reader);
	}

	public void Write(BinaryWriter writer)
	{
		WriteCore(writer);
	}

	protected abstract void ReadCore(BinaryReader reader);

	protected abstract void WriteCore(BinaryWriter writer);
}
