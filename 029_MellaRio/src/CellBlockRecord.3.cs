/*
 * Builds the payload for record type 438, which describes a shape's text box. The constructor sets
 * up an 18-byte default. CollectCellEntries may reallocate that buffer to append the shape's fqj
 * bytes. It then packs the alignment and orientation codes into bytes 0 to 2 and writes the text
 * length and run-table size at offsets 10 and 12. It returns the formatting runs as CellEntry4
 * values, each holding a start position and a font index. When there is no text it returns null
 * instead.
 */
using System;
using System.Collections;

internal class CellBlockRecord : PacketBase
{
	internal CellBlockRecord()
	{
		this.ftx = 438;
		this.ftt = 18;
		this.data = new byte[18];
		this.data[1] = 2;
	}

	internal ArrayList CollectCellEntries(BorderSettings shape, AttributeList attributes, int fontIndex, ushort textLength)
	{
		// padded marks an odd block size that was rounded up, and formulaSize is the size of the
		// appended fqj block including its 6-byte header.
		bool padded = false;
		bool hasFormula = false;
		int formulaSize = 0;
		ArrayList entries = null;
		CellEntry4 entry = default(CellEntry4);
		// Only the listed shape kinds that also carry non-null fqj get the extra block; any other
		// kind keeps the 18-byte buffer.
		if (shape.fqj != null)
		{
			switch (shape.fny)
			{
			case NodeKind2.Line:
			case NodeKind2.Rectangle:
			case NodeKind2.Oval:
			case NodeKind2.Arc:
			case NodeKind2.Text:
			case NodeKind2.Polygon:
			case NodeKind2.OfficeArt:
				hasFormula = true;
				break;
			}
		}
		if (hasFormula)
		{
			// The block size is the 6 header bytes plus fqj, rounded up to an even size. For
			// example, an fqj of 9 bytes gives 15, which is padded to 16, so ftt becomes 34. fqj
			// then fills offsets 24 to 32, and byte 33 is the pad byte.
			formulaSize = 6 + shape.fqj.Length;
			padded = formulaSize % 2 != 0;
			if (padded)
			{
				formulaSize++;
			}
			this.ftt = (short)((int)this.ftt + formulaSize);
			// The reallocation drops the constructor's byte 1, so it is set again here.
			this.data = new byte[(int)this.ftt];
			this.data[1] = 2;
			Array.Copy(BitConverter.GetBytes((ushort)formulaSize), 0, this.data, 16, 2);
			Array.Copy(BitConverter.GetBytes((ushort)shape.fqj.Length), 0, this.data, 18, 2);
			Array.Copy(BitConverter.GetBytes(174200844), 0, this.data, 20, 4);
			Array.Copy(shape.fqj, 0, this.data, 24, shape.fqj.Length);
			if (padded)
			{
				this.data[this.data.Length - 1] = shape.fqj[3];
			}
		}
		// The horizontal code goes into the low bits of byte 0 (2, 4, 6, 8 or 14), with 2 as the
		// default.
		switch (attributes.kxf)
		{
		case Alignment2.Center:
			this.data[0] |= 4;
			break;
		case Alignment2.Distributed:
			this.data[0] |= 14;
			break;
		case Alignment2.Justify:
			this.data[0] |= 8;
			break;
		case Alignment2.Right:
			this.data[0] |= 6;
			break;
		default:
			this.data[0] |= 2;
			break;
		}
		// The vertical code goes into bits 4 to 6 of byte 0 (16 to 112), with 16 as the default.
		// It is ORed in, so it combines with the horizontal code.
		switch (attributes.kxg)
		{
		case Alignment2.Bottom:
			this.data[0] |= 48;
			break;
		case Alignment2.Center:
			this.data[0] |= 32;
			break;
		case Alignment2.Distributed:
			this.data[0] |= 112;
			break;
		case Alignment2.Justify:
			this.data[0] |= 64;
			break;
		default:
			this.data[0] |= 16;
			break;
		}
		// Any other orientation leaves byte 2 at zero from allocation.
		switch (attributes.kxe)
		{
		case LineKind.Clockwise:
			this.data[2] = 3;
			break;
		case LineKind.CounterClockwise:
			this.data[2] = 2;
			break;
		case LineKind.TopToBottom:
			this.data[2] = 1;
			break;
		}
		if (!attributes.kxj)
		{
			this.data[1] = 0;
		}
		// Empty text writes a zero length and a zero run size, and stores the first two bytes of
		// fontIndex at offset 14. No run list is built.
		if (textLength == 0)
		{
			Array.Copy(BitConverter.GetBytes(textLength), 0, this.data, 10, 2);
			Array.Copy(BitConverter.GetBytes(0), 0, this.data, 12, 2);
			Array.Copy(BitConverter.GetBytes(fontIndex), 0, this.data, 14, 2);
			return null;
		}
		entries = new ArrayList();
		// With no ranges, two entries are produced: a start run at 0 and a terminating entry at
		// textLength, both using fontIndex.
		if (attributes.kxo == null || attributes.kxo.Count == 0)
		{
			entry = default(CellEntry4);
			entry.xwc = 0;
			entry.xwd = fontIndex;
			entries.Add(entry);
			entry = default(CellEntry4);
			entry.xwc = textLength;
			entry.xwd = fontIndex;
			entries.Add(entry);
		}
		else
		{
			attributes.kxo.Sort(new ItemIndexComparer());
			// position is the end of the last range covered. Gaps before a range get a
			// default-font run. For example, with text length 10 and one range at 3 of length 4,
			// the runs are 0, 3, 7 and a terminator at 10.
			int position = 0;
			foreach (CellRange2 item in attributes.kxo)
			{
				// A range that starts inside covered text only adds a default-font run from
				// position, and only if it reaches past position; position then jumps to that
				// range's end.
				if (item.akmy < position)
				{
					if (item.akmy + item.akmx > position)
					{
						entry = default(CellEntry4);
						entry.xwc = position;
						entry.xwd = fontIndex;
						entries.Add(entry);
						position = item.akmy + item.akmx;
					}
					continue;
				}
				if (item.akmy > position)
				{
					entry = default(CellEntry4);
					entry.xwc = position;
					entry.xwd = fontIndex;
					entries.Add(entry);
				}
				entry = default(CellEntry4);
				entry.xwc = item.akmy;
				// The range's own font index is used only when akna is set; otherwise fontIndex is
				// used.
				if (item.akna != null)
				{
					entry.xwd = item.akmz.nuc;
				}
				else
				{
					entry.xwd = fontIndex;
				}
				entries.Add(entry);
				position = item.akmy + item.akmx;
			}
			// Text after the last range gets a default-font run, and the terminating entry at
			// textLength is always appended.
			if (position < textLength)
			{
				entry = default(CellEntry4);
				entry.xwc = position;
				entry.xwd = fontIndex;
				entries.Add(entry);
			}
			entry = default(CellEntry4);
			entry.xwc = textLength;
			entry.xwd = fontIndex;
			entries.Add(entry);
		}
		Array.Copy(BitConverter.GetBytes(textLength), 0, this.data, 10, 2);
		// Each run counts 8 bytes, so the four runs in the example above give 32.
		Array.Copy(BitConverter.GetBytes(entries.Count * 8), 0, this.data, 12, 2);
		return entries;
	}
}
