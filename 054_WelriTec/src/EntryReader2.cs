#if !NETCOREAPP3_1_OR_GREATER

#endif
using System.IO;

internal class EntryReader2 : RecordBase
{
	internal EntryReader2()
		: base( 4 )
	{}

	protected override object ReadEntry(BinaryReader reader)
	{
		return new EntryRecord( reader );
	}
}
