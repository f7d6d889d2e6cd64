/*
 * Holds three 16-bit fields, six bytes in all. The constructor reads them and IBinaryRecord writes
 * them back in the same order.
 */
using System;
using System.IO;
#pragma warning disable 1591

internal class PositionRecord : IBinaryRecord
{
	internal const int Size = 6;
	internal int NumberStyle;
	internal int Alignment;
	internal int Indent;
	#region Constructor Function
	internal PositionRecord()
	{
	}
	internal PositionRecord(BinaryReader data)
	{
		this.NumberStyle = data.ReadUInt16();
		this.Alignment = data.ReadUInt16();
		// Indent is read as signed, so negative values survive, while the first two fields are
		// unsigned.
		this.Indent = data.ReadInt16();
	}
	#endregion
	#region Interface implementations
	void IBinaryRecord.__n5feceb66ffc86f38d952786c(BinaryWriter data)
	{
		data.Write((UInt16)this.NumberStyle);
		data.Write((UInt16)this.Alignment);
		data.Write((Int16)this.Indent);
	}
	#endregion
}
