/*
 * Keeps raw byte-array records and display flags for an object tied to a ShapeKind, and converts
 * an address to and from a record whose first byte is 4. WriteRecords resolves the address to a
 * reference and a name-entry index and stores them in an 18-byte Payload. ReadReference scans
 * Records for such a record and turns it back into text. CopyFrom duplicates the flags and each
 * record array.
 */
using System;
using System.Collections;

internal partial class Hyperlink2
{
	internal ArrayList Records;

	private ShapeKind owner;

	private bool enabled;

	internal byte[] Payload;

	private bool locked;

	private bool hidden;

	private bool printable;

	private bool dirty;

	/// <summary>
	/// Enabled, Locked, Hidden and Printable start true, while Dirty starts false.
	/// </summary>
	internal Hyperlink2(ShapeKind kind)
	{
		owner = kind;
		enabled = true;
		locked = true;
		hidden = true;
		printable = true;
	}

	internal void WriteRecords(WorkbookContext context, Worksheet2 sheet, string address)
	{
		// If any existing record starts with 4, Payload is left untouched.
		if (Records != null)
		{
			for (int i = 0; i < Records.Count; i++)
			{
				byte[] record = (byte[])Records[i];
				if (record[0] == 4)
				{
					return;
				}
			}
		}
		char c = '\a';
		// Text after the last '\a' is the name, and text before it is parsed into reference, sheet
		// index and scope; a null parse result leaves Payload unset.
		int separatorIndex = address.LastIndexOf(c);
		int reference;
		int entryIndex;
		int scope = -1;
		int sheetIndex = context.rgu();
		if (separatorIndex != -1)
		{
			string prefix = address.Substring(0, separatorIndex);
			address = address.Substring(separatorIndex + 1);
			int[] parsed = FormulaHelper.ParseReference(context, prefix);
			if (parsed == null)
			{
				return;
			}
			reference = parsed[0];
			sheetIndex = parsed[1];
			scope = parsed[2];
		}
		else
		{
			reference = context.rgr().klz(context.rgu(), 65534, 65534);
			scope = -1;
		}
		// On another sheet the name is looked up in that sheet's entries; on the current sheet it
		// is added through AddUnique and its record marked left-to-right and protected.
		if (sheetIndex != context.rgu())
		{
			Hyperlink3 names = context.rgg().ahio(sheetIndex);
			entryIndex = names.FindEntryIndex(context, address);
		}
		else
		{
			entryIndex = context.rft().AddUnique(scope, address);
			CellRecord record = context.rft().ouq(entryIndex);
			record.Alignment = TextDirection.LeftToRight;
			record.IsProtected = true;
		}
		byte[] data = new byte[18]
		{
			4, 0, 14, 0, 7, 0, 0, 0, 0, 0,
			57, 0, 0, 0, 0, 0, 0, 0
		};
		int offset = 11;
		// The low two bytes of reference go to bytes 11–12, and the one-based entry index to bytes
		// 13–14; entry index 4 stores 5.
		Array.Copy(BitConverter.GetBytes(reference), 0, data, offset, 2);
		Array.Copy(BitConverter.GetBytes(entryIndex + 1), 0, data, offset + 2, 2);
		Payload = data;
	}

	internal string ReadReference(WorkbookContext context)
	{
		if (Records == null)
		{
			return null;
		}
		for (int i = 0; i < Records.Count; i++)
		{
			byte[] record = (byte[])Records[i];
			if (record[0] != 4)
			{
				continue;
			}
			int offset = 10;
			// When bytes 10 and 11 are 25 and 64, four bytes are skipped, so the token is read at
			// offset 14.
			if (record[offset] == 25 && record[offset + 1] == 64)
			{
				offset += 4;
			}
			// The low five bits select the form: 3 holds only a one-based name index, and 25 holds
			// a two-byte reference index followed by the name index.
			int kind = record[offset] & 0x1F;
			if (kind == 3)
			{
				offset++;
				int nameIndex = BitConverter.ToUInt16(record, offset) - 1;
				CellRecord name = context.rft().ouq(nameIndex);
				return "" + name.Text();
			}
			if (kind == 25)
			{
				offset++;
				int referenceIndex = BitConverter.ToUInt16(record, offset);
				offset += 2;
				int sheetIndex = context.rgr().kmb(referenceIndex);
				int nameIndex = BitConverter.ToUInt16(record, offset) - 1;
				if (sheetIndex == context.rgu())
				{
					CellRecord name = context.rft().ouq(nameIndex);
					return "" + name.Text();
				}
				CellRecord3 entry = (CellRecord3)context.rgg().ahio(sheetIndex).Entries()[nameIndex];
				// Only sheet indexes below the current one are incremented before being joined
				// with the entry text.
				if (sheetIndex < context.rgu())
				{
					sheetIndex++;
				}
				return string.Concat("", sheetIndex, "", entry.Text);
			}
		}
		// Records that start with 4 but have another kind are skipped, so null also results when
		// no record matches.
		return null;
	}

	internal void CopyFrom(Hyperlink2 source)
	{
		enabled = source.enabled;
		locked = source.locked;
		hidden = source.hidden;
		printable = source.printable;
		// With no source records, this object's own Records are kept as they were.
		if (source.Records == null)
		{
			return;
		}
		Records = new ArrayList();
		foreach (byte[] item in source.Records)
		{
			byte[] array = new byte[item.Length];
			Array.Copy(item, 0, array, 0, item.Length);
			Records.Add(array);
		}
	}

	internal bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	internal bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	internal bool Hidden
	{
		get
		{
			return hidden;
		}
		set
		{
			hidden = value;
		}
	}

	internal bool Printable
	{
		get
		{
			return printable;
		}
		set
		{
			printable = value;
		}
	}

	internal bool Dirty
	{
		get
		{
			return dirty;
		}
		set
		{
			dirty = value;
		}
	}

	internal ShapeKind Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}
}
