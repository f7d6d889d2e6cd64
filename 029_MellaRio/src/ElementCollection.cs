/*
 * Keeps an ordered list of SheetContext2 items for one Worksheet2, and each item holds a set of
 * DrawingShape records. The removal methods first gather what to drop during enumeration and
 * remove it afterward, because changing an ArrayList while a foreach walks it makes the enumerator
 * throw. Prune removes the records that lie inside the given bounds and then drops any item left
 * with no records. Filter drops every item that has any record inside the bounds. The two
 * normalize methods rewrite the formula token blocks of each item and of its records in place,
 * each with a different encoder.
 */
using System.Collections;

internal class ElementCollection : CollectionBase
{
	private Worksheet2 owner;

	internal ElementCollection(Worksheet2 owner)
	{
		this.owner = owner;
	}

	internal Worksheet2 GetOwner()
	{
		return owner;
	}

	public SheetContext2 this[int index]
	{
		get
		{
			return (SheetContext2)InnerList[index];
		}
	}

	public int CreateAndAdd(ConverterMode mode, string name, bool option, RangeBounds bounds)
	{
		// Pruning runs before the new item is added, so the new item is never pruned itself. The
		// returned index is its position after pruning: if 3 items remain, the new one gets index
		// 3.
		Prune(bounds);
		SheetContext2 pictureShapeImpl = new SheetContext2(this, mode, name, option, bounds);
		InnerList.Add(pictureShapeImpl);
		return Count - 1;
	}

	internal int Add(SheetContext2 element)
	{
		InnerList.Add(element);
		return Count - 1;
	}

	internal void RemoveEmptyElements()
	{
		ArrayList arrayList = new ArrayList();
		foreach (SheetContext2 pictureShapeImpl in this)
		{
			RangeCollection3 image = pictureShapeImpl.GetRecords();
			if (image.Count == 0)
			{
				arrayList.Add(pictureShapeImpl);
			}
		}
		foreach (object current in arrayList)
		{
			InnerList.Remove(current);
		}
	}

	public void Prune(RangeBounds bounds)
	{
		ArrayList arrayList = new ArrayList();
		foreach (SheetContext2 pictureShapeImpl in this)
		{
			RangeCollection3 image = pictureShapeImpl.GetRecords();
			// Matching records are removed only after the inner loop ends, so this item's record
			// set is not changed while it is being enumerated.
			ArrayList instanceList = new ArrayList();
			foreach (DrawingShape record in image)
			{
				if (record.IsWithin(bounds))
				{
					instanceList.Add(record);
				}
			}
			foreach (object current in instanceList)
			{
				image.Remove(current);
			}
			if (image.Count == 0)
			{
				arrayList.Add(pictureShapeImpl);
			}
		}
		foreach (object current2 in arrayList)
		{
			InnerList.Remove(current2);
		}
	}

	public void Filter(RangeBounds bounds)
	{
		ArrayList arrayList = new ArrayList();
		foreach (SheetContext2 pictureShapeImpl in this)
		{
			RangeCollection3 image = pictureShapeImpl.GetRecords();
			foreach (DrawingShape record in image)
			{
				if (record.IsWithin(bounds))
				{
					arrayList.Add(pictureShapeImpl);
					// The break queues an item only once, however many of its records match.
					break;
				}
			}
		}
		foreach (object current in arrayList)
		{
			InnerList.Remove(current);
		}
	}

	internal void Normalize()
	{
		for (int i = 0; i < Count; i++)
		{
			SheetContext2 pictureShapeImpl = this[i];
			// Only non-null token blocks are re-encoded, and the field is replaced by whatever the
			// encoder returns. Records with no reference are skipped.
			if (pictureShapeImpl.GetRangeDescriptor() != null)
			{
				CellRangeReference descriptor = pictureShapeImpl.GetRangeDescriptor();
				if (descriptor.formulaTokens != null)
				{
					descriptor.formulaTokens = RecordSerializer2.EncodeBlock(descriptor.formulaTokens, -1, 0, 0, false);
				}
			}
			foreach (DrawingShape record in pictureShapeImpl.GetRecords())
			{
				CellRangeReference drawingGroupContainerRecord = record.GetRecord();
				if (drawingGroupContainerRecord != null && drawingGroupContainerRecord.formulaTokens != null)
				{
					drawingGroupContainerRecord.formulaTokens = RecordSerializer2.EncodeBlock(drawingGroupContainerRecord.formulaTokens, -1, 0, 0, false);
				}
			}
		}
	}

	internal void NormalizeAll()
	{
		for (int i = 0; i < Count; i++)
		{
			SheetContext2 pictureShapeImpl = this[i];
			if (pictureShapeImpl.GetRangeDescriptor() != null)
			{
				CellRangeReference descriptor = pictureShapeImpl.GetRangeDescriptor();
				if (descriptor.formulaTokens != null)
				{
					// Same walk as Normalize, but StreamEncoder.EncodeRecords is used instead of
					// RecordSerializer2.EncodeBlock.
					descriptor.formulaTokens = StreamEncoder.EncodeRecords(descriptor.formulaTokens, -1);
				}
			}
			foreach (DrawingShape record in pictureShapeImpl.GetRecords())
			{
				CellRangeReference drawingGroupContainerRecord = record.GetRecord();
				if (drawingGroupContainerRecord != null && drawingGroupContainerRecord.formulaTokens != null)
				{
					drawingGroupContainerRecord.formulaTokens = StreamEncoder.EncodeRecords(drawingGroupContainerRecord.formulaTokens, -1);
				}
			}
		}
	}

	internal void RemoveMatches(Allocator allocator, int row, int column, bool flag)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			// When ReadCells returns 0, the item is removed and i is decremented so the item that
			// moves into slot i is checked next. For example, removing at i=1 from 3 items shifts
			// the old index 2 down to 1, and the loop revisits it.
			if (this[i].ReadCells(allocator, row, column, flag) == 0)
			{
				InnerList.Remove(this[i]);
				i--;
			}
		}
	}

	internal void ReplaceMatches(Allocator allocator, int row, int column, bool flag)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			if (this[i].WriteCells(allocator, row, column, flag) == 0)
			{
				InnerList.Remove(this[i]);
				i--;
			}
		}
	}

	internal void ApplyChange(Allocator allocator, int index, int count)
	{
	}

	internal void Validate(Allocator allocator, int index, int count)
	{
	}

	internal void Update(Allocator allocator, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
	}

	internal void CopyFrom(ElementCollection source, PropertyBag options)
	{
		for (int i = 0; i < source.Count; i++)
		{
			SheetContext2 pictureShapeImpl = source[i];
			// Each copy is added to this collection before it copies its state from the source
			// item. The copies are appended after any existing items, in source order.
			SheetContext2 shape = new SheetContext2(this);
			Add(shape);
			shape.CopyFrom(pictureShapeImpl, options);
		}
	}
}
