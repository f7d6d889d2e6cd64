using System;
using System.Collections;

/// <summary>
/// Routes each operation to RecordScanner when the owning workbook reports IsPendingState, and to
/// RecordPatcher otherwise. The two sides take the same arguments, so callers never need to know
/// which one ran. The flag is read again on every call, so the route can change between two calls
/// on the same workbook.
/// </summary>
internal class SerializerDispatch
{
	internal static byte[] Serialize(WorkbookContext context, object value)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.EncodeValue(value);
		}
		return RecordRewriter.Serialize(value);
	}

	internal static object Deserialize(WorkbookContext context, byte[] data, int offset)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.DecodeValue(data, offset);
		}
		return RecordRewriter.Deserialize(data, offset);
	}

	internal static string ReadString(WorkbookContext context, byte[] data, int offset)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ReadStringOperand(data, offset);
		}
		return RecordPatcher.FindStringLiteral(data, offset);
	}

	internal static bool ReadFlag(WorkbookContext context, byte[] data, int offset, bool flag)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ValidateEntry(data, offset, flag);
		}
		return RecordRewriter.Matches(data, offset, flag);
	}

	/// <summary>
	/// Checks for a two-byte marker: 25 followed by 1. An offset of -1 asks for the default start,
	/// which is 4 in the pending state and 2 otherwise. For example, with offset -1, not pending,
	/// and a 7-byte array, the check needs data.Length &gt; 6. That holds, so bytes 2 and 3 are
	/// tested.
	/// </summary>
	internal static bool ContainsMarker(WorkbookContext context, byte[] data, int offset)
	{
		if (offset == -1)
		{
			if (context.GetWorkbook().IsPendingState())
			{
				offset = 4;
			}
			else
			{
				offset = 2;
			}
		}
		// Returns false unless at least five bytes lie at or after the offset. Short buffers
		// therefore give false instead of an index error, even though only two bytes are read.
		if (data.Length <= offset + 4)
		{
			return false;
		}
		if (data[offset] != 25)
		{
			return false;
		}
		return data[offset + 1] == 1;
	}

	/// <summary>
	/// This method does not depend on the workbook state. For tokens 58, 59, 90, 91, 122 and 123 it
	/// returns the little-endian ushort that follows the token, so the result is between 0 and
	/// 65535. For any other token it returns -1. The caller must make sure offset + 2 is inside the
	/// array for these tokens, or BitConverter throws.
	/// </summary>
	internal static int ReadTypeCode(WorkbookContext context, byte[] data, int offset)
	{
		int result = -1;
		byte token = data[offset];
		switch (token)
		{
		case 58:
		case 59:
		case 90:
		case 91:
		case 122:
		case 123:
			result = BitConverter.ToUInt16(data, offset + 1);
			break;
		}
		return result;
	}

	/// <summary>
	/// Takes the workbook directly instead of deriving it from source or target. The state check
	/// therefore follows that argument, even if the contexts belong to another workbook.
	/// </summary>
	internal static void WriteValue(byte[] data, int offset, int length, WorkbookContext source, WorkbookContext target, int index, Hyperlink3 hyperlink, bool flag, Workbook2 workbook)
	{
		if (workbook.IsPendingState())
		{
			RecordScanner.ReadRecords(data, offset, length, source, target, index, hyperlink, flag);
			return;
		}
		RecordPatcher.ParseRecords(data, offset, length, source, target, index, hyperlink, flag);
	}

	internal static byte[] ReadBlock(byte[] data, int offset, int length, Worksheet2 sheet)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			return RecordScanner.ScanRecord(data, offset, length, sheet);
		}
		return RecordPatcher.RewriteBlock(data, offset, length, sheet);
	}

	internal static void WriteBlock(byte[] data, int offset, int length, Cell cell)
	{
		if (cell.Context().Context().GetWorkbook().IsPendingState())
		{
			RecordScanner.WalkRecords(data, offset, length, cell);
		}
		else
		{
			RecordPatcher.WalkRecords(data, offset, length, cell);
		}
	}

	internal static void WriteFrame(WorkbookContext context, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data, int offset, int length)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			RecordScanner.ScanRecords(value1, value2, value3, value4, value5, value6, data, offset, length);
			return;
		}
		RecordPatcher.PatchRelocations(value1, value2, value3, value4, value5, value6, data, offset, length);
	}

	/// <summary>
	/// Decides the route by the target sheet's document, not the source sheet's.
	/// </summary>
	internal static bool ResolveGraph(Hashtable first, Hashtable second, Worksheet2 sourceSheet, Worksheet2 targetSheet, Hashtable third, int value1, int value2, int value3, byte[] data)
	{
		if (targetSheet.Document().IsPendingState())
		{
			return RecordScanner.MatchEntries(first, second, sourceSheet, targetSheet, third, value1, value2, value3, data);
		}
		return RecordPatcher.TryPatchRecords(first, second, sourceSheet, targetSheet, third, value1, value2, value3, data);
	}

	internal static void WriteTable(WorkbookContext context, Hashtable table, bool flag, int value1, int value2, int value3, byte[] data)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			RecordScanner.PatchOffsets(table, flag, value1, value2, value3, data);
			return;
		}
		RecordPatcher.PatchRecords(table, flag, value1, value2, value3, data);
	}

	internal static void WriteHeader(Worksheet2 sheet, bool flag, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.RewriteInstructions(sheet, flag, value1, value2, value3, value4, value5, value6, data);
			return;
		}
		RecordPatcher.ApplyFixups(sheet, flag, value1, value2, value3, value4, value5, value6, data);
	}

	/// <summary>
	/// The array is passed by ref, so the callee may replace it. The parameter here is by value,
	/// though, so a replacement array is not passed back to this method's caller.
	/// </summary>
	internal static void WriteRef(Worksheet2 sheet, bool flag, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.RewriteBranches(sheet, flag, value1, value2, value3, value4, value5, value6, ref data);
			return;
		}
		RecordPatcher.RelocateInstructions(sheet, flag, value1, value2, value3, value4, value5, value6, ref data);
	}

	internal static void WriteBody(Worksheet2 sheet, bool flag, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.PatchRecords(sheet, flag, value1, value2, value3, value4, value5, value6, data);
			return;
		}
		RecordPatcher.RewriteRecords(sheet, flag, value1, value2, value3, value4, value5, value6, data);
	}

	/// <summary>
	/// In the pending state nothing is scanned and an empty list is returned. Only RecordPatcher
	/// fills the lists. The second list is passed to WalkEntries, but only the first one is
	/// returned.
	/// </summary>
	internal static ArrayList ReadList(byte[] data, bool flag, int value1, int value2, int value3, int value4, WorkbookContext context, Allocator allocator)
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		if (!context.GetWorkbook().IsPendingState())
		{
			RecordPatcher.WalkEntries(data, flag, value1, value2, value3, value4, context, allocator, arrayList, arrayList2);
		}
		return arrayList;
	}

	internal static bool ReadRecord(byte[] data, int value1, int value2, int value3, int value4, WorkbookContext context, Allocator allocator, RecordList6 records, bool flag, string first, string second)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ParseBody(data, value1, value2, value3, value4, context, allocator, records, flag, first, second);
		}
		return RecordPatcher.ParseEntries(data, value1, value2, value3, value4, context, allocator, records, flag, first, second);
	}

	internal static bool ReadPacket(int value1, int value2, byte[] data, int value3, int value4, int value5, int value6, int value7, Allocator allocator, bool flag, Hashtable table)
	{
		if (allocator.Context().GetWorkbook().IsPendingState())
		{
			return RecordScanner.ScanTable(value1, value2, data, value3, value4, value5, value6, value7, allocator, flag, table);
		}
		return RecordPatcher.ScanBlock(value1, value2, data, value3, value4, value5, value6, value7, allocator, flag, table);
	}

	internal static bool IsValid(byte[] data, int offset, int length, WorkbookContext context)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ScanRecords(data, offset, length, context);
		}
		return RecordPatcher.ScanEntries(data, offset, length, context);
	}

	internal static bool ReadMap(byte[] data, int offset, int length, WorkbookContext context, Hashtable first, Hashtable second)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ScanRecord(data, offset, length, context, first, second);
		}
		return RecordPatcher.WalkRecordsWithMaps(data, offset, length, context, first, second);
	}

	internal static bool ReadBool(byte[] data, int offset, int length, WorkbookContext context)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ScanRecord(data, offset, length, context);
		}
		return RecordPatcher.WalkRecordsWithLayout(data, offset, length, context);
	}

	internal static bool ReadInt(byte[] data, int offset, int length, int value, WorkbookContext context)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ContainsReference(data, offset, length, value);
		}
		return RecordPatcher.WalkRecordsWithCount(data, offset, length, value);
	}

	internal static void WriteFlags(byte[] data, int offset, int length, bool[] flags, WorkbookContext context)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			RecordScanner.MarkReferences(data, offset, length, flags);
		}
		else
		{
			RecordRewriter.ReadFlags(data, offset, length, flags);
		}
	}

	internal static void WriteSorted(byte[] data, int offset, int length, SortedList list, WorkbookContext context)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			RecordScanner.MarkReferencesInTable(data, offset, length, list);
			return;
		}
		RecordRewriter.ReadFlagMap(data, offset, length, list);
	}

	internal static ArrayList ReadItems(byte[] data, int offset, int length, WorkbookContext context, Allocator allocator)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.CollectRanges(data, offset, length, context, allocator);
		}
		return RecordPatcher.ReadCellRanges(data, offset, length, context, allocator);
	}

	internal static void WriteItems(byte[] data, int offset, int length, Hashtable table, WorkbookContext context)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			RecordScanner.RemapNameIndices(data, offset, length, table, context);
			return;
		}
		RecordPatcher.RemapRecordIndices(data, offset, length, table, context);
	}

	internal static void WriteSpan(byte[] data, int offset, int length, int value1, int value2, WorkbookContext context)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			RecordScanner.RelocateBlock(data, offset, length, value1, value2);
			return;
		}
		RecordPatcher.PatchWithDelta(data, offset, length, value1, value2);
	}

	/// <summary>
	/// Picks the handler for the change kind. Only Move uses value1 to value4. Any other ChangeKind
	/// value does nothing.
	/// </summary>
	internal static void WriteStage(RangeBounds bounds, int index, ChangeKind kind, Worksheet2 sheet, bool flag, byte[] data, int offset, int length, int value1, int value2, int value3, int value4)
	{
		switch (kind)
		{
		case ChangeKind.Insert:
			WriteChunk(bounds, index, sheet, flag, data, offset, length);
			break;
		case ChangeKind.Remove:
			WriteSegment(bounds, index, sheet, flag, data, offset, length);
			break;
		case ChangeKind.Move:
			WriteExtended(bounds, index, sheet, flag, data, offset, length, value1, value2, value3, value4);
			break;
		case ChangeKind.Clear:
			WriteChunkRaw(bounds, index, sheet, flag, data, offset, length);
			break;
		}
	}

	internal static void WriteChunk(RangeBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.RelocateEntries(bounds, index, sheet, flag, data, offset, length);
			return;
		}
		RecordPatcher.Apply(bounds, index, sheet, flag, data, offset, length);
	}

	internal static void WriteChunkRaw(RangeBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.RelocateRecords(bounds, index, sheet, flag, data, offset, length);
		}
		else
		{
			RecordPatcher.ShiftReferences(bounds, index, sheet, flag, data, offset, length);
		}
	}

	internal static void WriteExtended(RangeBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length, int value1, int value2, int value3, int value4)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.ParseEntries(bounds, index, sheet, flag, data, offset, length, value1, value2, value3, value4);
		}
		else
		{
			RecordPatcher.PatchStream(bounds, index, sheet, flag, data, offset, length, value1, value2, value3, value4);
		}
	}

	internal static void WriteSegment(RangeBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.ParseNode(bounds, index, sheet, flag, data, offset, length);
			return;
		}
		RecordPatcher.PatchRecords(bounds, index, sheet, flag, data, offset, length);
	}

	internal static void WriteTail(RangeBounds bounds, int index, int value, Worksheet2 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.RewriteEntries(bounds, index, value, sheet, flag, data, offset, length);
			return;
		}
		RecordPatcher.PatchInstructions(bounds, index, value, sheet, flag, data, offset, length);
	}

	internal static bool ContainsMarkerAt(WorkbookContext context, byte[] data, int offset, int length)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.ValidateEntries(data, offset, length);
		}
		return RecordPatcher.ValidateSection(data, offset, length);
	}

	internal static ArrayList ReadAt(WorkbookContext context, byte[] data, int offset, int length)
	{
		if (context.GetWorkbook().IsPendingState())
		{
			return RecordScanner.CollectIntegers(data, offset, length);
		}
		return RecordPatcher.CollectInt32Values(data, offset, length);
	}

	internal static void WriteFinal(Worksheet2 sheet, bool flag, int value1, int value2, bool flag2, int value3, int value4, int value5, byte[] data)
	{
		if (sheet.Records().GetWorkbook().IsPendingState())
		{
			RecordScanner.RewriteRecords(sheet, flag, value1, value2, flag2, value3, value4, value5, data);
			return;
		}
		RecordPatcher.RewriteRecords(sheet, flag, value1, value2, flag2, value3, value4, value5, data);
	}
}
