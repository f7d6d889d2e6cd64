// Written from its callers: the drawing record (MSODRAWING, tag 236) of the .xls save path (SpreadsheetWriter2 ->
// CacheWriter.WriteRecords -> ResourceTreeWriter: the drawing head with the first shape, one record per shape, per drop-down
// arrow and per text box header, and the drawing's pending data in pieces of 8224 bytes; FragmentedFrame.ConfigureTiming: the
// whole header/footer drawing as the payload of its record 2150). The bytes come from the drawing's own writers, which
// nothing else calls: ChartWriter.WriteHeader (OfficeArtDgContainer, Dg, the group container and its patriarch shape),
// ModelSerializer.WriteTo (a shape's container), DrawingObject.WriteHeaderRecord / WriteChildAnchor (its anchor and client
// data), with the sizes ChartWriter.ComputeSize / ComputeLength and ModelSerializer.ComputeLength count for them.
using System;
using System.Collections;

internal class RecordBuilder : PacketBase
{
	internal RecordBuilder()
	{
		Tag(236);
	}

	internal int Length
	{
		get
		{
			if (data == null)
			{
				return 0;
			}
			return data.Length;
		}
	}

	/// <summary>
	/// The whole header/footer drawing as one payload: the head, every top-level shape (a group followed by its
	/// children) and the drawing's pending data.
	/// </summary>
	internal void Build(ShapeCollection shapes)
	{
		ArrayList parts = new ArrayList();
		ArrayList groupStack = new ArrayList();
		parts.Add(BuildHead(shapes.Writer));
		foreach (DrawingObject item in shapes)
		{
			// Nested shapes are written through their group.
			if (item.IsNestedShape())
			{
				continue;
			}
			AddShape(parts, item, groupStack);
		}
		BinaryBlob pending = shapes.Writer.PeekCache();
		if (pending != null && pending.Data != null)
		{
			parts.Add(pending.Data);
		}
		int length = 0;
		foreach (byte[] part in parts)
		{
			length += part.Length;
		}
		byte[] result = new byte[length];
		int offset = 0;
		foreach (byte[] part in parts)
		{
			Array.Copy(part, 0, result, offset, part.Length);
			offset += part.Length;
		}
		SetPayload(result);
	}

	/// <summary>
	/// Starts the record with the drawing head, before the sheet's first shape; returns where that shape starts.
	/// </summary>
	internal int BuildContainerHeader(ShapeCollection shapes, DrawingObject item)
	{
		SetPayload(BuildHead(shapes.Writer));
		return data.Length;
	}

	/// <summary>
	/// A shape's container after offset bytes already built (the head, for the first shape). A group is preceded by
	/// its group container header and leaves its coordinate space on groupStack for its children; the writer pops it
	/// when the children are written.
	/// </summary>
	internal void BuildShapeRecord(DrawingObject item, int offset, ArrayList groupStack)
	{
		Append(offset, WriteShape(item, groupStack));
	}

	/// <summary>
	/// A header cell's drop-down arrow (CellRangeState): row, and the columns from column up to nextColumn.
	/// </summary>
	internal void BuildAnchor(DrawingObject item, int offset, ushort row, int column, int nextColumn)
	{
		Append(offset, WriteArrow(item, column, row, nextColumn, row + 1));
	}

	/// <summary>
	/// The arrow of one cell (CellRangeCollection3, the cell of its address).
	/// </summary>
	internal void BuildAnchor(DrawingObject item, int offset, int row, byte column)
	{
		Append(offset, WriteArrow(item, column, row, column + 1, row + 1));
	}

	/// <summary>
	/// A page field's arrow (CellRangeScanner): row, from column up to nextColumn.
	/// </summary>
	internal void BuildAnchor(DrawingObject item, int offset, ushort row, byte column, byte nextColumn)
	{
		Append(offset, WriteArrow(item, column, row, nextColumn, row + 1));
	}

	/// <summary>
	/// OfficeArtClientTextbox: the empty record that stands for the text object record written after it.
	/// </summary>
	internal void BuildTextHeader()
	{
		byte[] record = new byte[8];
		record[2] = 0x0D;
		record[3] = 0xF0;
		SetPayload(record);
	}

	internal void SetData(byte[] source, int offset, int count)
	{
		byte[] bytes = new byte[count];
		Array.Copy(source, offset, bytes, 0, count);
		SetPayload(bytes);
	}

	/// <summary>
	/// One record holds at most 8224 bytes; the rest of a longer shape goes out in CONTINUE records (60), which the
	/// reader (RecordReader) joins to the drawing record before them. An empty payload writes an empty record.
	/// </summary>
	internal void Flush(BinaryStreamWriter writer)
	{
		short tag = Tag();
		int offset = 0;
		do
		{
			int count = Math.Min(data.Length - offset, CodeAlpha);
			writer.Write(tag);
			writer.Write((ushort)count);
			writer.Write(data, offset, count);
			offset += count;
			tag = 60;
		}
		while (offset < data.Length);
	}

	private void Append(int offset, byte[] record)
	{
		byte[] result = new byte[offset + record.Length];
		if (offset > 0)
		{
			Array.Copy(data, 0, result, 0, offset);
		}
		Array.Copy(record, 0, result, offset, record.Length);
		SetPayload(result);
	}

	/// <summary>
	/// ChartWriter.WriteHeader's head; a kept record the reader found between the Dg record and the group container
	/// (ChartWriter.Payload, counted by ComputeLength) goes back there. The container length also counts the pending
	/// data written after the last shape.
	/// </summary>
	private static byte[] BuildHead(ChartWriter drawing)
	{
		int groupLength = (int)drawing.ComputeSize();
		int containerLength = drawing.ComputeLength() + groupLength;
		BinaryBlob pending = drawing.PeekCache();
		if (pending != null && pending.Data != null)
		{
			containerLength += pending.Data.Length;
		}
		byte[] head = new byte[80];
		int length = drawing.WriteHeader(head, 0, containerLength, groupLength);
		BinaryPayload2 kept = drawing.Payload();
		if (kept.DataLength() == 0)
		{
			return head;
		}
		// The container header and the Dg record take the first 24 bytes.
		byte[] result = new byte[length + kept.data.Length];
		Array.Copy(head, 0, result, 0, 24);
		Array.Copy(kept.data, 0, result, 24, kept.data.Length);
		Array.Copy(head, 24, result, 24 + kept.data.Length, length - 24);
		return result;
	}

	private static void AddShape(ArrayList parts, DrawingObject item, ArrayList groupStack)
	{
		parts.Add(WriteShape(item, groupStack));
		if (!item.HasHyperlink())
		{
			return;
		}
		DrawingObject[] children = ((ShapeGroup2)item).GetChildArray();
		for (int index = 0; index < children.Length; index++)
		{
			AddShape(parts, children[index], groupStack);
		}
		groupStack.RemoveAt(groupStack.Count - 1);
	}

	/// <summary>
	/// The shape's container as ModelSerializer.ComputeLength counts it, less the client text box (BuildTextHeader
	/// writes it in a record of its own); no anchor for shapes whose list holds none (header/footer pictures); a
	/// child anchor in the enclosing group's space for a nested shape.
	/// </summary>
	private static byte[] WriteShape(DrawingObject item, ArrayList groupStack)
	{
		ModelSerializer context = item.get_Context();
		bool isGroup = item.HasHyperlink();
		int size = 8 + context.ComputeLength();
		if (item.HasExtraData())
		{
			size -= 8;
		}
		if (isGroup)
		{
			size += 8;
		}
		byte[] buffer = new byte[size];
		int offset = 0;
		Insets2 groupSpace = null;
		if (isGroup)
		{
			ShapeGroup2 group = (ShapeGroup2)item;
			groupSpace = group.GroupStyle();
			// OfficeArtSpgrContainer around the group's own shape and its children.
			buffer[0] = 0x0F;
			buffer[2] = 0x03;
			buffer[3] = 0xF0;
			Array.Copy(BitConverter.GetBytes(group.GetTotalSize()), 0, buffer, 4, 4);
			offset = 8;
		}
		offset = context.WriteTo(buffer, offset, groupSpace);
		if (!item.IsVisibleInSheet())
		{
			if (item.IsNestedShape())
			{
				offset += item.WriteChildAnchor(buffer, offset, (Insets2)groupStack[groupStack.Count - 1]);
			}
			else
			{
				offset += item.WriteHeaderRecord(buffer, offset);
			}
		}
		if (isGroup)
		{
			groupStack.Add(groupSpace);
		}
		return buffer;
	}

	/// <summary>
	/// A drop-down arrow's container (90 bytes with the arrow's four properties, as ChartWriter.ComputeSize counts it):
	/// the shape record (type, the id the writer has just advanced, flags), the shape's properties, the client anchor
	/// over the given cells (no offsets in them) and the client data.
	/// </summary>
	private static byte[] WriteArrow(DrawingObject item, int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		ModelSerializer context = item.get_Context();
		BorderFormat2 shape = context.Buffer();
		PropertySet2 properties = context.Primary();
		int length = 16 + properties.SerializedSize() + 8 + 26 + 8;
		byte[] buffer = new byte[8 + length];
		buffer[0] = 0x0F;
		buffer[2] = 0x04;
		buffer[3] = 0xF0;
		Array.Copy(BitConverter.GetBytes(length), 0, buffer, 4, 4);
		int offset = 8;
		Array.Copy(BitConverter.GetBytes((ushort)(2 | shape.Rotation << 4)), 0, buffer, offset, 2);
		buffer[offset + 2] = 0x0A;
		buffer[offset + 3] = 0xF0;
		buffer[offset + 4] = 8;
		Array.Copy(BitConverter.GetBytes(shape.Width), 0, buffer, offset + 8, 4);
		Array.Copy(BitConverter.GetBytes(shape.OptionFlags), 0, buffer, offset + 12, 4);
		offset += 16;
		offset += properties.Serialize(item, buffer, offset, false);
		buffer[offset + 2] = 0x10;
		buffer[offset + 3] = 0xF0;
		buffer[offset + 4] = 18;
		offset += 8;
		// The placement flags as DrawingObject.WriteHeaderRecord writes them for the shape's anchor.
		switch (context.Anchor().Kind())
		{
		case ScaleMode.FreeFloating:
			buffer[offset] = 3;
			break;
		case ScaleMode.Move:
			buffer[offset] = 2;
			break;
		default:
			if (context.Anchor().Flagged())
			{
				buffer[offset] = 1;
			}
			break;
		}
		Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, buffer, offset + 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, buffer, offset + 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, buffer, offset + 10, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, buffer, offset + 14, 2);
		offset += 18;
		buffer[offset + 2] = 0x11;
		buffer[offset + 3] = 0xF0;
		return buffer;
	}
}
