using System;
#if !NETCOREAPP3_1_OR_GREATER

#endif
using System.Collections;
using System.IO;

internal class RecordList2 : ArrayList
{
	[System.Runtime.CompilerServices.IndexerName("Item")]
	public  SerializableRecord this[int index]
	{
		get {
			return (SerializableRecord)base[index]; }
		set {
			base[index] = value; }
	}

	#region Methods

	internal void ReadRecords( BinaryReader reader, int length)
	{
		long pos = reader.BaseStream.Position + length;
		pos = Math.Min(pos, reader.BaseStream.Length);

		while( reader.BaseStream.Position < pos )
		{
			SerializableRecord record = RecordFactory.ReadRecord(reader);
			if( null != record )
				this.Add(record);
		}
	}


	/// <summary>
	/// Writes records to a stream.
	/// </summary>
	internal int WriteRecords( BinaryWriter writer)
	{
		long pos = writer.BaseStream.Position;

		foreach( SerializableRecord record in this )
			record.fqk(writer);

		return (int)(writer.BaseStream.Position - pos);
	}
	#endregion
}
