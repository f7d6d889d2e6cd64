/*
 * Reads a record from a binary stream as a packed flags part followed by a block part, both
 * created in the constructor.
 */
using System.IO;
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Format
{
	internal class BinaryRecordSerializer : RecordBase2
	{
		private BlockSerializer blockSerializer;
		/// <summary>
		/// Order matters because both parts share one reader: the block part reads from wherever
		/// the flags part stopped.
		/// </summary>
		protected override void Read(BinaryReader reader)
		{
			this.flagsRecord.Read(reader);
			this.blockSerializer.Read(reader);
		}
		public BinaryRecordSerializer()
		{
			this.flagsRecord = new PackedFlagsRecord();
			this.blockSerializer = new BlockSerializer();
		}
	}
}
