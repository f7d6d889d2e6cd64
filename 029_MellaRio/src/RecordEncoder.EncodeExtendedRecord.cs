/*
 * Turns parsed formula nodes into byte tokens: three-dimensional area references, function and
 * array headers, and external names. The two area encoders share one layout. It is a 15-byte
 * buffer that holds a sheet index, two 32-bit rows and two 16-bit columns. When the endpoints of
 * an area differ in shape, both encoders instead encode each endpoint through
 * EncodeSheetReference. The operand encoders write a short payload onto the node and return what
 * FormulaHelper reports for the index. RegisterName finds or creates a name-collection entry and a
 * reference-table entry before it writes its token, so it changes shared context state.
 */
using System;

internal partial class RecordEncoder
{
	/// <summary>
	/// Encodes the range firstCell:lastCell on sheetName as one 15-byte token. Byte 0 is the token
	/// kind and bytes 1-2 the sheet index. Bytes 3-6 and 7-10 hold the first and last row, and
	/// bytes 11-12 and 13-14 the first and last column. Any exception, including one from parsing,
	/// comes out as a CriteriaException with InvalidFormula.
	/// </summary>
	private byte[] EncodeExtendedRecord(DocumentNode node, string sheetName, string firstCell, string lastCell, OperandKind kind)
	{
		try
		{
			sheetName = UnquoteSheetName(sheetName);
			int[] reference = FormulaHelper.ParseReference(context, sheetName);
			int sheetIndex = reference[0];
			byte[] data = new byte[15];
			// The sheet index is cut to 16 bits, so an index of -1 is stored as 65535.
			Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);

			bool firstRowAbsolute = false;
			bool firstColumnAbsolute = false;
			bool firstWholeRow = false;
			bool firstWholeColumn = false;
			bool lastRowAbsolute = false;
			bool lastColumnAbsolute = false;
			bool lastWholeRow = false;
			bool lastWholeColumn = false;
			int firstRow, firstColumn, lastRow, lastColumn;

			bool firstParsed = TryParseCellAddress(firstCell, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstWholeRow, ref firstWholeColumn);
			bool lastParsed = TryParseCellAddress(lastCell, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastWholeRow, ref lastWholeColumn);

			// Both endpoints must parse and have the same shape: both whole rows, both whole
			// columns, or both cells. Otherwise each endpoint is encoded on its own and the two
			// results are joined with a trailing byte 17.
			if (!firstParsed || !lastParsed || firstWholeRow != lastWholeRow || firstWholeColumn != lastWholeColumn)
			{
				if (kind != OperandKind.Array)
				{
					kind = OperandKind.Reference;
				}
				// The node is reused as scratch space. Its name is set to each endpoint and its
				// payload is cleared before each call, so afterwards it keeps the last endpoint's
				// name.
				node.Name(firstCell);
				node.Payload(null);
				byte[] firstData = EncodeSheetReference(node, node.Name(), kind);
				node.Name(lastCell);
				node.Payload(null);
				byte[] lastData = EncodeSheetReference(node, node.Name(), kind);
				// The combined length is both parts plus one byte for the trailing 17.
				data = new byte[firstData.Length + lastData.Length + 1];
				Array.Copy(firstData, 0, data, 0, firstData.Length);
				Array.Copy(lastData, 0, data, firstData.Length, lastData.Length);
				data[data.Length - 1] = 17;
				return data;
			}

			// Whole rows leave bytes 11-12 zero, so the first column is 0, and store 16383 as the
			// last column. On a little-endian host bytes 13-14 become 0xFF 0x3F, and a relative
			// last row then ORs 128 into byte 14, giving 0xBF.
			if (firstWholeRow)
			{
				ReferenceCodec.WriteInt32Offset(data, 3, firstRow, ExtraFlagsA, firstRowAbsolute, IsFlagged());
				ReferenceCodec.WriteInt32Offset(data, 7, lastRow, ExtraFlagsA, lastRowAbsolute, IsFlagged());
				Array.Copy(BitConverter.GetBytes(16383), 0, data, 13, 2);
				if (!firstRowAbsolute)
				{
					// Relative flags live in the high byte of each column field: 128 marks a
					// relative row and 64 a relative column.
					data[12] |= 128;
				}
				if (!lastRowAbsolute)
				{
					data[14] |= 128;
				}
			}
			else if (firstWholeColumn)
			{
				// Whole columns leave the first row zero and store 1048575 as the last row.
				Array.Copy(BitConverter.GetBytes(1048575), 0, data, 7, 4);
				ReferenceCodec.WriteShortOffsetAlt(data, 11, firstColumn, ExtraFlagsB, firstColumnAbsolute, IsFlagged());
				ReferenceCodec.WriteShortOffsetAlt(data, 13, lastColumn, ExtraFlagsB, lastColumnAbsolute, IsFlagged());
				if (!firstColumnAbsolute)
				{
					data[12] |= 64;
				}
				if (!lastColumnAbsolute)
				{
					data[14] |= 64;
				}
			}
			else
			{
				ReferenceCodec.WriteInt32Offset(data, 3, firstRow, ExtraFlagsA, firstRowAbsolute, IsFlagged());
				ReferenceCodec.WriteInt32Offset(data, 7, lastRow, ExtraFlagsA, lastRowAbsolute, IsFlagged());
				ReferenceCodec.WriteShortOffsetAlt(data, 11, firstColumn, ExtraFlagsB, firstColumnAbsolute, IsFlagged());
				ReferenceCodec.WriteShortOffsetAlt(data, 13, lastColumn, ExtraFlagsB, lastColumnAbsolute, IsFlagged());
				if (!firstRowAbsolute)
				{
					data[12] |= 128;
				}
				if (!firstColumnAbsolute)
				{
					data[12] |= 64;
				}
				if (!lastRowAbsolute)
				{
					data[14] |= 128;
				}
				if (!lastColumnAbsolute)
				{
					data[14] |= 64;
				}
			}

			// The token kinds step by 32 per operand class: 59, 91, 123. Any other kind leaves
			// byte 0 at zero.
			switch (kind)
			{
			case OperandKind.Reference:
				data[0] = 59;
				break;
			case OperandKind.Value:
				data[0] = 91;
				break;
			case OperandKind.Array:
				data[0] = 123;
				break;
			}
			return data;
		}
		catch (Exception)
		{
			// The original exception is dropped, so callers see only the status code and
			// ErrorMessage.
			throw new CriteriaException(StatusCode.InvalidFormula, ErrorMessage);
		}
	}

	/// <summary>
	/// Uses the same encoding as EncodeExtendedRecord with three differences. The sheet name is the
	/// part of reference before separatorIndex, the first cell is the part after it, and an unknown
	/// sheet gets a new reference-table entry.
	/// </summary>
	private byte[] EncodeRecordSequence(DocumentNode node, string reference, string lastCell, int separatorIndex, OperandKind kind)
	{
		// When lastCell contains this marker text, both parts are encoded as plain references on
		// their own and joined with byte 17. Here reference is passed whole, sheet prefix
		// included.
		if (lastCell.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeText("", 8)) != -1)
		{
			byte[] firstData = EncodeSheetReference(node, reference, OperandKind.Reference);
			byte[] lastData = EncodeSheetReference(node, lastCell, OperandKind.Reference);
			byte[] combined = new byte[firstData.Length + lastData.Length + 1];
			Array.Copy(firstData, combined, firstData.Length);
			Array.Copy(lastData, 0, combined, firstData.Length, lastData.Length);
			combined[combined.Length - 1] = 17;
			return combined;
		}

		// bookIndex is the position of the first entry that is a file link. It stays 0 when there
		// is none or when the collection is null or empty.
		int bookIndex = 0;
		if (context.GetNameCollection() != null && context.GetNameCollection().Count != 0)
		{
			for (int i = 0; i < context.GetNameCollection().Count; i++)
			{
				Hyperlink3 entry = context.GetNameCollection().GetAt(i);
				if (entry.IsFileLink())
				{
					bookIndex = i;
					break;
				}
			}
		}

		try
		{
			string sheetName = reference.Substring(0, separatorIndex);
			sheetName = UnquoteSheetName(sheetName);
			int[] parsed = FormulaHelper.ParseReference(context, sheetName);
			int sheetIndex = parsed[0];
			// A sheet that ParseReference cannot resolve, reported as -1, is added to the
			// reference table against bookIndex, and the new index is used instead.
			if (sheetIndex == -1)
			{
				sheetIndex = context.GetReferenceTable().AddReference(bookIndex, -1);
			}

			byte[] data = new byte[15];
			Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
			// From here on reference holds only the cell part, which the fallback below also
			// encodes.
			reference = reference.Substring(separatorIndex + 1);

			bool firstRowAbsolute = false;
			bool firstColumnAbsolute = false;
			bool firstWholeRow = false;
			bool firstWholeColumn = false;
			bool lastRowAbsolute = false;
			bool lastColumnAbsolute = false;
			bool lastWholeRow = false;
			bool lastWholeColumn = false;
			int firstRow, firstColumn, lastRow, lastColumn;

			bool firstParsed = TryParseCellAddress(reference, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstWholeRow, ref firstWholeColumn);
			bool lastParsed = TryParseCellAddress(lastCell, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastWholeRow, ref lastWholeColumn);

			if (!firstParsed || !lastParsed || firstWholeRow != lastWholeRow || firstWholeColumn != lastWholeColumn)
			{
				if (kind != OperandKind.Array)
				{
					kind = OperandKind.Reference;
				}
				node.Name(reference);
				node.Payload(null);
				byte[] firstData = EncodeSheetReference(node, node.Name(), kind);
				node.Name(lastCell);
				node.Payload(null);
				byte[] lastData = EncodeSheetReference(node, node.Name(), kind);
				data = new byte[firstData.Length + lastData.Length + 1];
				Array.Copy(firstData, 0, data, 0, firstData.Length);
				Array.Copy(lastData, 0, data, firstData.Length, lastData.Length);
				data[data.Length - 1] = 17;
				return data;
			}

			if (firstWholeRow)
			{
				ReferenceCodec.WriteInt32Offset(data, 3, firstRow, ExtraFlagsA, firstRowAbsolute, IsFlagged());
				ReferenceCodec.WriteInt32Offset(data, 7, lastRow, ExtraFlagsA, lastRowAbsolute, IsFlagged());
				Array.Copy(BitConverter.GetBytes(16383), 0, data, 13, 2);
				if (!firstRowAbsolute)
				{
					data[12] |= 128;
				}
				if (!lastRowAbsolute)
				{
					data[14] |= 128;
				}
			}
			else if (firstWholeColumn)
			{
				Array.Copy(BitConverter.GetBytes(1048575), 0, data, 7, 4);
				ReferenceCodec.WriteShortOffsetAlt(data, 11, firstColumn, ExtraFlagsB, firstColumnAbsolute, IsFlagged());
				ReferenceCodec.WriteShortOffsetAlt(data, 13, lastColumn, ExtraFlagsB, lastColumnAbsolute, IsFlagged());
				if (!firstColumnAbsolute)
				{
					data[12] |= 64;
				}
				if (!lastColumnAbsolute)
				{
					data[14] |= 64;
				}
			}
			else
			{
				ReferenceCodec.WriteInt32Offset(data, 3, firstRow, ExtraFlagsA, firstRowAbsolute, IsFlagged());
				ReferenceCodec.WriteInt32Offset(data, 7, lastRow, ExtraFlagsA, lastRowAbsolute, IsFlagged());
				ReferenceCodec.WriteShortOffsetAlt(data, 11, firstColumn, ExtraFlagsB, firstColumnAbsolute, IsFlagged());
				ReferenceCodec.WriteShortOffsetAlt(data, 13, lastColumn, ExtraFlagsB, lastColumnAbsolute, IsFlagged());
				if (!firstRowAbsolute)
				{
					data[12] |= 128;
				}
				if (!firstColumnAbsolute)
				{
					data[12] |= 64;
				}
				if (!lastRowAbsolute)
				{
					data[14] |= 128;
				}
				if (!lastColumnAbsolute)
				{
					data[14] |= 64;
				}
			}

			switch (kind)
			{
			case OperandKind.Reference:
				data[0] = 59;
				break;
			case OperandKind.Value:
				data[0] = 91;
				break;
			case OperandKind.Array:
				data[0] = 123;
				break;
			}
			return data;
		}
		catch (Exception)
		{
			throw new CriteriaException(StatusCode.InvalidFormula, ErrorMessage);
		}
	}

	/// <summary>
	/// Writes a 4-byte array or function header onto the node. With no children it writes 25, 16.
	/// Otherwise byte 0 is chosen by kind, byte 1 holds the child count and byte 2 holds 4.
	/// </summary>
	private OperandKind[] WriteArrayHeader(DocumentNode node, OperandKind kind)
	{
		if (node.Children() == null || node.Children().Count == 0)
		{
			node.Payload(new byte[4]);
			node.Payload()[0] = 25;
			node.Payload()[1] = 16;
			return RecordDefinition.UnsetKinds;
		}
		// The child count is stored in a single byte, so more than 255 children throws.
		if (node.Children().Count > 255)
		{
			throw new CriteriaException(StatusCode.InvalidFormula, ErrorMessage);
		}
		node.Payload(new byte[4]);
		if (kind != OperandKind.Array)
		{
			node.Payload()[0] = 66;
		}
		else
		{
			node.Payload()[0] = 98;
		}
		node.Payload()[1] = (byte)node.Children().Count;
		node.Payload()[2] = 4;
		return RecordDefinition.UnsetKinds;
	}

	/// <summary>
	/// Writes a 4-byte operand. Byte 0 is chosen by kind, byte 1 is the child count (left 0 when
	/// there are none), and bytes 2-3 hold index. Returns what GetErrorArray reports for index and
	/// mode.
	/// </summary>
	private OperandKind[] EncodeRefTwoByteOperand(DocumentNode node, ushort index, OperandKind kind, GridlineMode mode)
	{
		node.Payload(new byte[4]);
		switch (kind)
		{
		case OperandKind.Reference:
			node.Payload()[0] = 34;
			break;
		case OperandKind.Value:
			node.Payload()[0] = 66;
			break;
		case OperandKind.Array:
			node.Payload()[0] = 98;
			break;
		}
		if (node.Children() != null && node.Children().Count != 0)
		{
			node.Payload()[1] = (byte)node.Children().Count;
		}
		Array.Copy(BitConverter.GetBytes(index), 0, node.Payload(), 2, 2);
		return FormulaHelper.GetErrorArray(index, mode);
	}

	/// <summary>
	/// Writes a 3-byte operand: byte 0 is the token and bytes 1-2 hold index.
	/// </summary>
	private OperandKind[] EncodeRefOneByteOperand(DocumentNode node, ushort index, OperandKind kind, GridlineMode mode)
	{
		node.Payload(new byte[3]);
		// When IsFlagged is set, the reference token 33 is used whatever kind is requested.
		if (IsFlagged())
		{
			node.Payload()[0] = 33;
		}
		else
		{
			switch (kind)
			{
			case OperandKind.Reference:
				node.Payload()[0] = 33;
				break;
			case OperandKind.Value:
				// A value request becomes token 97 only if FormulaHelper classifies index under
				// mode as Array and the node has a parent. A node without a parent therefore
				// always gets 65.
				if (FormulaHelper.GetCellErrorCode(index, mode) == OperandKind.Array && node.Parent() != null)
				{
					node.Payload()[0] = 97;
				}
				else
				{
					node.Payload()[0] = 65;
				}
				break;
			case OperandKind.Array:
				node.Payload()[0] = 97;
				break;
			}
		}
		Array.Copy(BitConverter.GetBytes(index), 0, node.Payload(), 1, 2);
		return FormulaHelper.GetErrorArray(index, mode);
	}

	/// <summary>
	/// Encodes name as an external-name token and records it in the context. It reuses the first
	/// URL-link entry in the name collection, or creates an AddIn entry, and makes sure a
	/// reference-table row points at that entry.
	/// </summary>
	private void RegisterName(DocumentNode node, string name, OperandKind kind)
	{
		string text = name;
		int entryIndex = -1;
		int referenceIndex = -1;
		int nameIndex = -1;
		NameCollection entries = context.GetNameCollection();
		bool found = false;
		bool nameFound = false;
		Hyperlink3 link = null;

		for (int i = 0; i < entries.Count; i++)
		{
			link = entries.GetAt(i);
			if (link.IsUrlLink())
			{
				entryIndex = i;
				found = true;
				break;
			}
		}

		if (found)
		{
			// The reference row for that entry is looked up or created with both sheet fields set
			// to 65534.
			referenceIndex = context.GetReferenceTable().FindOrAddReference(entryIndex, 65534, 65534);
			found = true;
			for (int j = 0; j < link.Entries().Count; j++)
			{
				CellRecord3 record = (CellRecord3)link.Entries()[j];
				// Names match case-insensitively, and nameIndex is 1-based, so a match at the
				// third entry gives 3.
				if (record.Text().ToUpper() == text.ToUpper())
				{
					nameIndex = j + 1;
					nameFound = true;
					break;
				}
			}
			if (!nameFound)
			{
				// An unknown name is appended, and its index is the new count, which is also
				// 1-based.
				CellRecord3 added = new CellRecord3(link);
				added.SetTextAndData(text, true);
				link.Entries().Add(added);
				nameIndex = link.Entries().Count;
			}
		}
		else
		{
			link = new Hyperlink3();
			link.Kind(RecordKind2.AddIn);
			CellRecord3 record = new CellRecord3(link);
			record.SetTextAndData(text, true);
			link.Entries().Add(record);
			nameIndex = 1;
			context.GetNameCollection().AddEntry(link);
			// The new entry is last in the collection, so its position is Count - 1.
			referenceIndex = context.GetReferenceTable().AddReference((ushort)(context.GetNameCollection().Count - 1), (ushort)65534, (ushort)65534);
		}

		// Token layout: byte 0 is the kind (57, 89 or 121), bytes 1-2 the reference index, bytes
		// 3-4 the name index, and bytes 5-6 stay zero.
		byte[] data = new byte[7];
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, data, 1, 2);
		Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, data, 3, 2);
		switch (kind)
		{
		case OperandKind.Reference:
			data[0] = 57;
			break;
		case OperandKind.Value:
			data[0] = 89;
			break;
		case OperandKind.Array:
			data[0] = 121;
			break;
		}
		node.Kind(OperandKind2.ExternalName);
		node.Payload(data);
	}
}
