using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

/// --------------------------------------------------------------------------------
/// <summary>
/// Drawing Groups -->PE Records contains the DGG record which is the head record 
/// of all the BStore containers.
/// </summary>
/// --------------------------------------------------------------------------------
internal class DrawingGroupContainer : EscherRecord
{
	/// --------------------------------------------------------------------------------
	/// <summary>
	/// Constructor.
	/// </summary>
	/// --------------------------------------------------------------------------------
	internal DrawingGroupContainer(Document doc) : 
		base(MSOFBT.msofbtDgg, 0, doc)
	{
		//Initiate BStore container list.
		blipStore = new List<BStoreRecord>();
		// A new record starts with one drawing and zero shapes until content is read or the counts
		// are set.
		drawingCount = 1;
	}

	#region Properties
	internal int ShapeCount
	{
		get { return shapeCount; }
		set { shapeCount = value; }
	}

	internal List<BStoreRecord> BlipStore
	{
		get { return blipStore; }
	}

	internal int DrawingCount
	{
		get { return drawingCount; }
		set { drawingCount = value; }
	}

	internal int MaxShapeId
	{
		get { return maxShapeId; }
		set { maxShapeId = value; }
	}
	#endregion

	#region Serialize records
	/// --------------------------------------------------------------------------------
	/// <summary>
	/// Deserializes an Escher record from a Stream.
	/// </summary>
	/// <param name="reader">Stream containing the data to be deserialized.</param>
	/// --------------------------------------------------------------------------------
	protected override void ReadContent(Stream reader)
	{
		maxShapeId = StreamOperator.ReadInt32(reader);
		// The stored count is one more than the number of picture entries, so one is subtracted
		// before reading them; a stored value of 0 or 1 reads no entries.
		int count = StreamOperator.ReadInt32(reader) - 1;
		drawingCount = StreamOperator.ReadInt32(reader);
		shapeCount = StreamOperator.ReadInt32(reader);

		for (int i = 0; i < count; i++)
		{
			blipStore.Add(new BStoreRecord(reader));
		}
	}

	/// --------------------------------------------------------------------------------
	/// <summary>
	/// Serializes an Escher record into a Stream.
	/// </summary>
	/// <param name="writer">Stream it will serialize to.</param>
	/// --------------------------------------------------------------------------------
	protected override void WriteContent(Stream writer)
	{
		// Field order must match ReadContent exactly: max shape id, adjusted count, drawing count,
		// shape count, then the entries.
		StreamOperator.WriteInt32(writer, maxShapeId);
		// Written as entry count plus one to mirror the minus one in ReadContent, so a read then
		// write round-trips the same value.
		StreamOperator.WriteInt32(writer, blipStore.Count + 1);
		StreamOperator.WriteInt32(writer, drawingCount);
		StreamOperator.WriteInt32(writer, shapeCount);

		for (int i = 0; i < blipStore.Count; i++)
		{
			BStoreRecord record = blipStore[i];
			record.Serialize(writer);
		}
	}

	/// --------------------------------------------------------------------------------
	/// <summary>Implementation of clone function. </summary>
	/// --------------------------------------------------------------------------------
	internal override EscherRecord Clone()
	{
		DrawingGroupContainer copy = (DrawingGroupContainer)this.MemberwiseClone();
		// The copy gets its own list so adding or removing entries on one record leaves the
		// other's list unchanged; the entries themselves are shared, not cloned.
		copy.blipStore = new List<BStoreRecord>(blipStore.Count);
		for (int i = 0, count = blipStore.Count; i < count; i++)
			copy.blipStore.Add(blipStore[i]);
		copy.m_doc = m_doc;
		return copy;
	}
	#endregion

	private List<BStoreRecord> blipStore;
	private int maxShapeId;
	private int drawingCount;
	private int shapeCount;
}
