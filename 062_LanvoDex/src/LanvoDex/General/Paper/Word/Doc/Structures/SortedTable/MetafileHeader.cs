/*
 * Reads and writes a fixed record of 13 bytes. The first byte becomes Offset, and the next 12
 * bytes are skipped when loading. Save writes those 12 bytes back as zeros, so their original
 * contents are not kept.
 */
namespace LanvoDex.General.Paper.Word.Doc.Structures.SortedTable
{
	internal class MetafileHeader : RecordBase
	{
		private short offset;
		internal short Offset()
		{
			return this.offset;
		}
		internal void Offset(short value)
		{
			this.offset = value;
		}

		protected override void Load(System.IO.BinaryReader reader)
		{
			this.Offset(BinaryHelper.ReadByte(reader));
			reader.ReadBytes(12);
		}

		protected override void Save(System.IO.BinaryWriter writer)
		{
			BinaryHelper.WriteByte(writer, this.Offset());
			writer.Write(new byte[12]);
		}
	}
}
