/*
 * Turns parsed formula pieces into binary token bytes that are stored on a SpreadsheetNode or
 * returned to the caller. The two area encoders read a sheet and two cell endpoints, then fill a
 * fixed 15-byte layout. If the endpoints cannot form one area, they encode each endpoint on its
 * own through EncodeReference2 and join the results. The header encoders write small payloads that
 * carry a child count or a function code, and they hand back the parameter kinds that the caller
 * uses for the arguments. WriteSharedString finds or creates an add-in link and a name entry in
 * the workbook's shared link tables.
 */
using System;

internal partial class CellReferenceParser
{
	/// <summary>
	/// Layout of the 15-byte result: byte 0 is the kind tag, bytes 1-2 hold the sheet index, bytes
	/// 3-6 and 7-10 hold the first and last row, bytes 11-12 and 13-14 hold the first and last
	/// column, and the high bits of bytes 12 and 14 flag relative parts. Every failure, including
	/// one inside the fallback path, surfaces as an InvalidReference FormulaException3.
	/// </summary>
	private byte[] EncodeFormulaRecord(SpreadsheetNode node, string sheetName, string firstCell, string lastCell, ValueKind2 kind)
	{
		try
		{
			sheetName = UnquoteSheetName(sheetName);
			int[] sheetInfo = ValueConverter.ParseSheetReference(Workbook, sheetName);
			int sheetIndex = sheetInfo[0];
			byte[] data = new byte[15];
			// Writes the sheet index as an unsigned 16-bit value in platform byte order, so an
			// index above 65535 is truncated.
			System.Array.Copy(System.BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
			bool firstRowAbsolute = false;
			bool firstColumnAbsolute = false;
			bool firstColumnMissing = false;
			bool firstRowMissing = false;
			bool lastRowAbsolute = false;
			bool lastColumnAbsolute = false;
			bool lastColumnMissing = false;
			bool lastRowMissing = false;
			int firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex;
			bool firstParsed = TryParseCellAddress(firstCell, out firstRowIndex, out firstColumnIndex, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstColumnMissing, ref firstRowMissing);
			bool lastParsed = TryParseCellAddress(lastCell, out lastRowIndex, out lastColumnIndex, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastColumnMissing, ref lastRowMissing);
			// Falls back when either endpoint fails to parse, or when one endpoint has a row or
			// column and the other does not. For example, "A1" paired with "3" cannot form one
			// area.
			if (!firstParsed || !lastParsed || firstColumnMissing != lastColumnMissing || firstRowMissing != lastRowMissing)
			{
				// Array requests keep their kind, and every other kind is encoded as Reference for
				// the two separate endpoints.
				if (kind != ValueKind2.Array)
				{
					kind = ValueKind2.Reference;
				}
				// The label is replaced and the payload cleared before each call, so
				// EncodeReference2 reads this endpoint from the node's state and not from earlier
				// output.
				node.Label(firstCell);
				node.Payload((byte[])null);
				byte[] firstBuffer = EncodeReference2(node, node.Label(), kind);
				node.Label(lastCell);
				node.Payload((byte[])null);
				byte[] lastBuffer = EncodeReference2(node, node.Label(), kind);
				data = new byte[firstBuffer.Length + lastBuffer.Length + 1];
				System.Array.Copy(firstBuffer, 0, data, 0, firstBuffer.Length);
				System.Array.Copy(lastBuffer, 0, data, firstBuffer.Length, lastBuffer.Length);
				// A single trailing byte 17 follows the two concatenated endpoint encodings.
				data[data.Length - 1] = (byte)17;
				return data;
			}
			// Column-less endpoints (a whole-row range) get real rows, a fixed value in the
			// last-column slot, and only the row-relative bits. The first-column bytes stay zero.
			if (firstColumnMissing)
			{
				CellRefCodec.WriteRowReference(data, 3, firstRowIndex, FirstRow, firstRowAbsolute, GetIsMerged());
				CellRefCodec.WriteRowReference(data, 7, lastRowIndex, FirstRow, lastRowAbsolute, GetIsMerged());
				System.Array.Copy(System.BitConverter.GetBytes(16383), 0, data, 13, 2);
				if (!firstRowAbsolute)
				{
					data[12] |= (byte)0x80;
				}
				if (!lastRowAbsolute)
				{
					data[14] |= (byte)0x80;
				}
			}
			else if (firstRowMissing)
			{
				System.Array.Copy(System.BitConverter.GetBytes(1048575), 0, data, 7, 4);
				CellRefCodec.WriteRelativeColumn(data, 11, firstColumnIndex, LastRow, firstColumnAbsolute, GetIsMerged());
				CellRefCodec.WriteRelativeColumn(data, 13, lastColumnIndex, LastRow, lastColumnAbsolute, GetIsMerged());
				if (!firstColumnAbsolute)
				{
					data[12] |= (byte)0x40;
				}
				if (!lastColumnAbsolute)
				{
					data[14] |= (byte)0x40;
				}
			}
			else
			{
				CellRefCodec.WriteRowReference(data, 3, firstRowIndex, FirstRow, firstRowAbsolute, GetIsMerged());
				CellRefCodec.WriteRowReference(data, 7, lastRowIndex, FirstRow, lastRowAbsolute, GetIsMerged());
				CellRefCodec.WriteRelativeColumn(data, 11, firstColumnIndex, LastRow, firstColumnAbsolute, GetIsMerged());
				CellRefCodec.WriteRelativeColumn(data, 13, lastColumnIndex, LastRow, lastColumnAbsolute, GetIsMerged());
				if (!firstRowAbsolute)
				{
					data[12] |= (byte)0x80;
				}
				if (!firstColumnAbsolute)
				{
					data[12] |= (byte)0x40;
				}
				if (!lastRowAbsolute)
				{
					data[14] |= (byte)0x80;
				}
				if (!lastColumnAbsolute)
				{
					data[14] |= (byte)0x40;
				}
			}
			// Any other kind leaves byte 0 at zero.
			switch (kind)
			{
				case ValueKind2.Reference:
					data[0] = 59;
					break;
				case ValueKind2.Value:
					data[0] = 91;
					break;
				case ValueKind2.Array:
					data[0] = 123;
					break;
			}
			return data;
		}
		catch (System.Exception)
		{
			throw new FormulaException3(ErrorCode.InvalidReference, DefaultPrefix);
		}
	}

	/// <summary>
	/// Works like EncodeFormulaRecord, except that the sheet name is the text before separatorIndex
	/// in firstText. For example, "Sheet1!A1" with separatorIndex 6 gives sheet "Sheet1" and cell
	/// "A1". An unknown sheet gets a new extern sheet entry.
	/// </summary>
	private byte[] EncodeRangeRecord(SpreadsheetNode node, string firstText, string secondText, int separatorIndex, ValueKind2 kind)
	{
		// When secondText contains this marker, both texts are encoded separately as references
		// and joined with 0x11, and no sheet lookup takes place.
		if (secondText.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("AXwMV0SQ__kE_Y", 17)) != -1)
		{
			byte[] firstFormula_Array = this.EncodeReference2(node, firstText, ValueKind2.Reference);
			byte[] secondFormula_Array = this.EncodeReference2(node, secondText, ValueKind2.Reference);
			byte[] combined = new byte[firstFormula_Array.Length + secondFormula_Array.Length + 1];
			System.Array.Copy(firstFormula_Array, combined, firstFormula_Array.Length);
			System.Array.Copy(secondFormula_Array, 0, combined, firstFormula_Array.Length, secondFormula_Array.Length);
			combined[combined.Length - 1] = (byte)0x11;
			return combined;
		}
		// Index of the first external link that refers to this workbook. It stays 0 when there is
		// no such link or no links at all.
		int selfLinkIndex = 0;
		if (Workbook.ExternalLinks() != null && Workbook.ExternalLinks().Count != 0)
		{
			for (int linkIndex = 0; linkIndex < Workbook.ExternalLinks().Count; linkIndex++)
			{
				if (Workbook.ExternalLinks().GetItem(linkIndex).IsSelf())
				{
					selfLinkIndex = linkIndex;
					break;
				}
			}
		}
		try
		{
			string sheetName = firstText.Substring(0, separatorIndex);
			sheetName = UnquoteSheetName(sheetName);
			int[] sheetInfo = ValueConverter.ParseSheetReference(Workbook, sheetName);
			int sheetIndex = sheetInfo[0];
			if (sheetIndex == -1)
			{
				// A missing sheet is registered against the self link with -1 as the second
				// argument, and the new entry's index is used as the sheet index.
				sheetIndex = Workbook.ExternSheets().AddEntry(selfLinkIndex, -1);
			}
			byte[] retVal = new byte[15];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)sheetIndex), 0, retVal, 1, 2);
			// From here on, firstText holds only the cell part, so the fallback below encodes it
			// without the sheet prefix.
			firstText = firstText.Substring(separatorIndex + 1);
			bool firstRowAbsolute = false;
			bool firstColumnAbsolute = false;
			bool firstColumnMissing = false;
			bool firstRowMissing = false;
			bool lastRowAbsolute = false;
			bool lastColumnAbsolute = false;
			bool lastColumnMissing = false;
			bool lastRowMissing = false;
			int firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex;
			bool firstParsed = TryParseCellAddress(firstText, out firstRowIndex, out firstColumnIndex, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstColumnMissing, ref firstRowMissing);
			bool lastParsed = TryParseCellAddress(secondText, out lastRowIndex, out lastColumnIndex, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastColumnMissing, ref lastRowMissing);
			if (!firstParsed || !lastParsed || firstColumnMissing != lastColumnMissing || firstRowMissing != lastRowMissing)
			{
				if (kind != ValueKind2.Array)
				{
					kind = ValueKind2.Reference;
				}
				node.Label(firstText);
				node.Payload((byte[])null);
				byte[] firstBuffer = EncodeReference2(node, node.Label(), kind);
				node.Label(secondText);
				node.Payload((byte[])null);
				byte[] secondBuffer = EncodeReference2(node, node.Label(), kind);
				retVal = new byte[firstBuffer.Length + secondBuffer.Length + 1];
				System.Array.Copy(firstBuffer, 0, retVal, 0, firstBuffer.Length);
				System.Array.Copy(secondBuffer, 0, retVal, firstBuffer.Length, secondBuffer.Length);
				retVal[retVal.Length - 1] = (byte)17;
				return retVal;
			}
			if (firstColumnMissing)
			{
				CellRefCodec.WriteRowReference(retVal, 3, firstRowIndex, FirstRow, firstRowAbsolute, GetIsMerged());
				CellRefCodec.WriteRowReference(retVal, 7, lastRowIndex, FirstRow, lastRowAbsolute, GetIsMerged());
				System.Array.Copy(System.BitConverter.GetBytes(0x3FFF), 0, retVal, 13, 2);
				if (!firstRowAbsolute)
				{
					retVal[12] |= (byte)0x80;
				}
				if (!lastRowAbsolute)
				{
					retVal[14] |= (byte)0x80;
				}
			}
			else if (firstRowMissing)
			{
				System.Array.Copy(System.BitConverter.GetBytes(1048575), 0, retVal, 7, 4);
				CellRefCodec.WriteRelativeColumn(retVal, 11, firstColumnIndex, LastRow, firstColumnAbsolute, GetIsMerged());
				CellRefCodec.WriteRelativeColumn(retVal, 13, lastColumnIndex, LastRow, lastColumnAbsolute, GetIsMerged());
				if (!firstColumnAbsolute)
				{
					retVal[12] |= (byte)0x40;
				}
				if (!lastColumnAbsolute)
				{
					retVal[14] |= (byte)0x40;
				}
			}
			else
			{
				CellRefCodec.WriteRowReference(retVal, 3, firstRowIndex, FirstRow, firstRowAbsolute, GetIsMerged());
				CellRefCodec.WriteRowReference(retVal, 7, lastRowIndex, FirstRow, lastRowAbsolute, GetIsMerged());
				CellRefCodec.WriteRelativeColumn(retVal, 11, firstColumnIndex, LastRow, firstColumnAbsolute, GetIsMerged());
				CellRefCodec.WriteRelativeColumn(retVal, 13, lastColumnIndex, LastRow, lastColumnAbsolute, GetIsMerged());
				if (!firstRowAbsolute)
				{
					retVal[12] |= (byte)0x80;
				}
				if (!firstColumnAbsolute)
				{
					retVal[12] |= (byte)0x40;
				}
				if (!lastRowAbsolute)
				{
					retVal[14] |= (byte)0x80;
				}
				if (!lastColumnAbsolute)
				{
					retVal[14] |= (byte)0x40;
				}
			}
			switch (kind)
			{
				case ValueKind2.Reference:
					retVal[0] = 59;
					break;
				case ValueKind2.Value:
					retVal[0] = 91;
					break;
				case ValueKind2.Array:
					retVal[0] = 123;
					break;
			}
			return retVal;
		}
		catch (System.Exception)
		{
			throw new FormulaException3(ErrorCode.InvalidReference, DefaultPrefix);
		}
	}

	/// <summary>
	/// Always returns FunctionDef.RefParams. With no children, the 4-byte payload is 25, 16, 0, 0.
	/// Otherwise byte 0 is 66, or 98 for Array, byte 1 is the child count and byte 2 is 4.
	/// </summary>
	private ValueKind2[] EncodeTypeHeader(SpreadsheetNode node, ValueKind2 kind)
	{
		if (node.Children() == null || node.Children().Count == 0)
		{
			node.Payload(new byte[4]);
			node.Payload()[0] = 25;
			node.Payload()[1] = 16;
			return FunctionDef.RefParams;
		}
		// The child count must fit into the single byte at position 1, so more than 255 children
		// is rejected.
		if (node.Children().Count > 255)
		{
			throw new FormulaException3(ErrorCode.InvalidReference, DefaultPrefix);
		}
		node.Payload(new byte[4]);
		if (kind != ValueKind2.Array)
		{
			node.Payload()[0] = 66;
		}
		else
		{
			node.Payload()[0] = 98;
		}
		node.Payload()[1] = (byte)node.Children().Count;
		node.Payload()[2] = 4;
		return FunctionDef.RefParams;
	}

	/// <summary>
	/// The 4-byte payload holds a kind tag, the child count (left 0 when there are no children) and
	/// the 16-bit code in bytes 2-3. The returned parameter kinds come from ValueConverter for the
	/// same code and flags.
	/// </summary>
	private ValueKind2[] EncodeIndexedRecord(SpreadsheetNode node, ushort code, ValueKind2 kind, ParseFlags flags)
	{
		node.Payload(new byte[4]);
		switch (kind)
		{
			case ValueKind2.Reference:
				node.Payload()[0] = (byte)34;
				break;
			case ValueKind2.Value:
				node.Payload()[0] = (byte)66;
				break;
			case ValueKind2.Array:
				node.Payload()[0] = (byte)98;
				break;
		}
		if (node.Children() != null && node.Children().Count != 0)
		{
			node.Payload()[1] = (byte)node.Children().Count;
		}
		System.Array.Copy(System.BitConverter.GetBytes(code), 0, node.Payload(), 2, 2);
		return ValueConverter.GetParameterKinds(code, flags);
	}

	/// <summary>
	/// The 3-byte payload holds a kind tag and the 16-bit code in bytes 1-2. When GetIsMerged() is
	/// true, the tag is 33 whatever the kind is.
	/// </summary>
	private ValueKind2[] EncodeCellRecord(SpreadsheetNode node, ushort code, ValueKind2 kind, ParseFlags flags)
	{
		node.Payload(new byte[3]);
		if (GetIsMerged())
		{
			node.Payload()[0] = (byte)33;
		}
		else
		{
			switch (kind)
			{
				case ValueKind2.Reference:
					node.Payload()[0] = (byte)33;
					break;
				case ValueKind2.Value:
					// A Value request for a function whose return kind is Array takes the array
					// tag only when the node has a parent. A top-level node keeps tag 65.
					if (ValueConverter.GetReturnKind(code, flags) == ValueKind2.Array && node.Parent() != null)
					{
						node.Payload()[0] = (byte)97;
					}
					else
					{
						node.Payload()[0] = (byte)65;
					}
					break;
				case ValueKind2.Array:
					node.Payload()[0] = (byte)97;
					break;
			}
		}
		System.Array.Copy(System.BitConverter.GetBytes(code), 0, node.Payload(), 1, 2);
		return ValueConverter.GetParameterKinds(code, flags);
	}

	/// <summary>
	/// Encodes a name through an add-in link, reusing the first add-in link in the workbook or
	/// creating one. The 7-byte token (tag, extern sheet index in bytes 1-2, 1-based name index in
	/// bytes 3-4) replaces the node's payload, and the node becomes an ExternalName node.
	/// </summary>
	private void WriteSharedString(SpreadsheetNode node, string name, ValueKind2 kind)
	{
		int linkIndex = -1;
		int sheetReference = -1;
		int nameIndex = -1;
		ReferenceCollection links = Workbook.ExternalLinks();
		bool nameFound = false;
		ExternalLink link = null;
		for (int ffaIdx = 0; ffaIdx < links.Count; ffaIdx++)
		{
			link = links.GetItem(ffaIdx);
			if (link.IsAddIn())
			{
				linkIndex = ffaIdx;
				break;
			}
		}

		if (linkIndex != -1)
		{
			// Looks up or adds the extern sheet entry for the found link, using 65534 for both
			// sheet bounds.
			sheetReference = Workbook.ExternSheets().GetOrAddEntry(linkIndex, 65534, 65534);
			for (int i = 0; i < link.ExternalNames().Count; i++)
			{
				FormulaRecord curXTI = (FormulaRecord)link.ExternalNames()[i];
				// Names are compared case-insensitively through ToUpper, and the stored index is
				// 1-based, so the third name gives 3.
				if (curXTI.SourceText().ToUpper() == name.ToUpper())
				{
					nameIndex = i + 1;
					nameFound = true;
					break;
				}
			}
			if (!nameFound)
			{
				FormulaRecord record = new FormulaRecord(link);
				record.SetFormula(name, true);
				link.ExternalNames().Add(record);
				// After the append, the count equals the new name's 1-based position.
				nameIndex = link.ExternalNames().Count;
			}
		}
		else
		{
			link = new ExternalLink();
			link.Kind(RecordKind.AddIn);
			FormulaRecord record = new FormulaRecord(link);
			record.SetFormula(name, true);
			link.ExternalNames().Add(record);
			nameIndex = 1;
			Workbook.ExternalLinks().Add(link);
			// The new link was appended last, so its index is Count - 1. For example, two existing
			// links make it 2.
			sheetReference = Workbook.ExternSheets().AddEntry((ushort)(Workbook.ExternalLinks().Count - 1), (ushort)65534, (ushort)65534);
		}

		byte[] data = new byte[7];
		System.Array.Copy(System.BitConverter.GetBytes((ushort)sheetReference), 0, data, 1, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)nameIndex), 0, data, 3, 2);
		switch (kind)
		{
			case ValueKind2.Reference:
				data[0] = 57;
				break;
			case ValueKind2.Value:
				data[0] = 89;
				break;
			case ValueKind2.Array:
				data[0] = 121;
				break;
		}

		node.NodeKind(NodeKind3.ExternalName);
		node.Payload(data);
	}
}
