/*
 * Reads and writes a drawing group record body made of four integers followed by a list of child
 * cluster records. The count field is stored as one more than the length of the cluster list.
 * ReadData subtracts that one and WriteData adds it back.
 */
using WelriTec.Core;
using WelriTec.Core.Escher;
using System.Collections.Generic;
using System.IO;

internal partial class DrawingGroupRecord : EscherRecord
{
	internal int DrawingsSaved()
	{
		return bfw;
	}

	internal void DrawingsSaved(int value)
	{
		bfw = value;
	}

	internal List<EscherChildRecord> IdClusters()
	{
		return d;
	}

	internal int ShapesSaved()
	{
		return bfv;
	}

	internal void ShapesSaved(int value)
	{
		bfv = value;
	}

	internal int MaxShapeId()
	{
		return bfu;
	}

	internal void MaxShapeId(int value)
	{
		bfu = value;
	}

	internal DrawingGroupRecord()
		: base(MSOFBT.msofbtDgg, 0)
	{
		d = new List<EscherChildRecord>();
		bfv = 1;
	}

	protected override void ReadData(Stream stream)
	{
		long end = stream.Position + x().g();
		bfu = BinaryHelper.b(stream);
		// The stored value is one more than the number of clusters, so a stored 3 reads two
		// clusters.
		int count = BinaryHelper.b(stream) - 1;
		bfv = BinaryHelper.b(stream);
		bfw = BinaryHelper.b(stream);
		// The loop also stops at the end of the record or the end of the stream, so a count larger
		// than the data cannot read past either.
		for (int i = 0; i < count && stream.Position < end && stream.Position < stream.Length; i++)
		{
			d.Add(new EscherChildRecord(stream));
		}
	}

	protected override void WriteData(Stream stream)
	{
		BinaryHelper.b(stream, bfu);
		BinaryHelper.b(stream, d.Count + 1);
		BinaryHelper.b(stream, bfv);
		BinaryHelper.b(stream, bfw);
		for (int i = 0; i < d.Count; i++)
		{
			EscherChildRecord cluster = d[i];
			cluster.a(stream);
		}
	}

	internal override EscherRecord CopyRecord()
	{
		DrawingGroupRecord obj = (DrawingGroupRecord)base.MemberwiseClone();
		// The copy gets its own list, but the list holds the same cluster objects as the original.
		obj.d = new List<EscherChildRecord>(d.Count);
		int count = d.Count;
		for (int i = 0; i < count; i++)
		{
			obj.d.Add(d[i]);
		}
		return obj;
	}
}
