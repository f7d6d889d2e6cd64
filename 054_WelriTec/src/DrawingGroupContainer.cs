/*
 * Holds a drawing-group record's three counters and a list of paired-integer entries, and reads
 * and writes them as four 32-bit integers followed by the entries. The constructor starts with an
 * empty list and a saved-shape count of 1. ReadBody and WriteBody mirror each other: the stored
 * entry count is always one more than the list size. Duplicate gives the copy its own list holding
 * the same entry objects.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Core.Escher;

internal class DrawingGroupContainer : OfficeArtRecord
{
	private int maxShapeId;

	private int shapesSaved;

	private int drawingsSaved;

	private List<IntPairRecord> blips;

	[System.Runtime.CompilerServices.SpecialName]
	internal int DrawingsSaved()
	{
		return this.drawingsSaved;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void DrawingsSaved(int A_0)
	{
		this.drawingsSaved = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal List<IntPairRecord> Blips()
	{
		return this.blips;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ShapesSaved()
	{
		return this.shapesSaved;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ShapesSaved(int A_0)
	{
		this.shapesSaved = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int MaxShapeId()
	{
		return this.maxShapeId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void MaxShapeId(int A_0)
	{
		this.maxShapeId = A_0;
	}

	internal DrawingGroupContainer(Document A_0) : base(MSOFBT.msofbtDgg, 0, A_0)
	{
		this.blips = new List<IntPairRecord>();
		this.shapesSaved = 1;
	}

	protected override void ReadBody(Stream A_0)
	{
		this.maxShapeId = BinaryIoHelper.ReadInt32(A_0);
		// The stored count is one more than the number of entries, so a stored 3 reads 2 entries,
		// and a stored 0 gives -1, which makes the loop read nothing.
		int num = BinaryIoHelper.ReadInt32(A_0) - 1;
		this.shapesSaved = BinaryIoHelper.ReadInt32(A_0);
		this.drawingsSaved = BinaryIoHelper.ReadInt32(A_0);
		if (A_0.CanSeek)
		{
			// Caps the count by the bytes left divided by 8, so an oversized count cannot drive
			// reads past the end. For example, 20 bytes remaining allows at most 2 entries.
			long num3 = Math.Max(0L, A_0.Length - A_0.Position) / 8L;
			if (num > num3)
			{
				num = (int)num3;
			}
		}
		int num2 = 0;
		while (num2 < num)
		{
			this.blips.Add(new IntPairRecord(A_0));
			num2++;
		}
	}

	protected override void WriteBody(Stream A_0)
	{
		BinaryIoHelper.WriteInt32(A_0, this.maxShapeId);
		// Adds one to the list size to match the minus one applied in ReadBody.
		BinaryIoHelper.WriteInt32(A_0, this.blips.Count + 1);
		BinaryIoHelper.WriteInt32(A_0, this.shapesSaved);
		BinaryIoHelper.WriteInt32(A_0, this.drawingsSaved);
		int num = 0;
		while (num < this.blips.Count)
		{
			this.blips[num].WriteValues(A_0);
			num++;
		}
	}

	internal override OfficeArtRecord Duplicate()
	{
		// MemberwiseClone copies the counters. The list is then replaced, so adding or removing
		// entries on the copy leaves the original list unchanged, although the entries themselves
		// are added as they are and are not recreated.
		DrawingGroupContainer drawingGroupContainer = (DrawingGroupContainer)base.MemberwiseClone();
		drawingGroupContainer.blips = new List<IntPairRecord>(this.blips.Count);
		int num = 0;
		int count = this.blips.Count;
		while (num < count)
		{
			drawingGroupContainer.blips.Add(this.blips[num]);
			num++;
		}
		drawingGroupContainer.document = this.document;
		return drawingGroupContainer;
	}
}
