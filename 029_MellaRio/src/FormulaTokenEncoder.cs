/*
 * Converts cell references, ranges, comma-separated lists and defined names from formula text into
 * byte token arrays, and checks reference text and record bytes for validity. BuildRangeTokens
 * splits a list and encodes each item through BuildFormulaTokens. BuildFormulaTokens first splits
 * off an optional sheet prefix, then tries a two-part range, then a single cell, and finally a
 * defined-name lookup. Both reference paths rely on ParseCellReference, which in turn uses
 * TryParseColumnName. Failures surface either as a false success flag with a null result or as a
 * thrown CriteriaException, depending on the stage.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaTokenEncoder
{
	/// <summary>
	/// An offset of -1 means the record length comes from a four-byte prefix at the start of data,
	/// with the record following it. The record is valid only if its length equals 3 plus twice the
	/// ushort stored after the marker byte; for example, a count of 5 requires a length of 13.
	/// </summary>
	internal static bool IsValidRecord(byte[] data, int offset)
	{
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToInt32(data, 0);
			offset = 4;
		}
		if (data[offset] != 23)
		{
			return false;
		}
		int count = BitConverter.ToUInt16(data, offset + 1);
		return length == count * 2 + 3;
	}

	/// <summary>
	/// Reads letters as a one-based base-26 number, then converts it to zero-based. For example,
	/// "AB" gives 1, then 1*26+2=28, then 27. "XFD" gives 16384, which becomes 16383, the largest
	/// accepted index. The length limit of three keeps the sum from overflowing. An empty name
	/// yields column 0 and true.
	/// </summary>
	private static bool TryParseColumnName(string name, out int column)
	{
		column = 0;
		if (name == null)
		{
			return false;
		}
		if (name.Length > 3)
		{
			return false;
		}
		for (int i = 0; i < name.Length; i++)
		{
			if (!char.IsLetter(name[i]))
			{
				return false;
			}
			column = column * 26 + name[i] - 'A' + 1;
		}
		if (column > 0)
		{
			column = column - 1;
		}
		if (column > 16383)
		{
			return false;
		}
		return column >= 0;
	}

	/// <summary>
	/// Accepts an optional column letter run followed by an optional digit run, each of which may
	/// be prefixed by a single '$' that marks it absolute. Text such as "$B$3" gives column 1 and
	/// row 2, both absolute. "B" alone sets noRow, "3" alone sets noColumn, and an empty string
	/// passes with both flags set. The two flags are written only on success.
	/// </summary>
	internal static bool ParseCellReference(string reference, out int row, out int column, ref bool rowAbsolute, ref bool columnAbsolute, ref bool noColumn, ref bool noRow)
	{
		row = -1;
		column = -1;
		rowAbsolute = false;
		columnAbsolute = false;
		if (reference == null)
		{
			return false;
		}
		reference = reference.ToUpper();
		char[] chars = reference.ToCharArray();
		int start = 0;
		int position = 0;
		while (position < chars.Length)
		{
			if (char.IsLetter(chars[position]))
			{
				if (column != -1)
				{
					return false;
				}
				start = position;
				if (position != 0 && chars[position - 1] == '$')
				{
					columnAbsolute = true;
				}
				while (position < chars.Length && char.IsLetter(chars[position]))
				{
					position++;
				}
				if (!TryParseColumnName(reference.Substring(start, position - start), out column))
				{
					return false;
				}
				// Steps back so that the shared increment at the loop end revisits the character
				// that ended the letter run, which may be a '$' or a digit.
				if (position != chars.Length)
				{
					position--;
				}
			}
			else if (char.IsDigit(chars[position]))
			{
				if (row != -1)
				{
					return false;
				}
				start = position;
				if (position != 0 && chars[position - 1] == '$')
				{
					rowAbsolute = true;
				}
				while (position < chars.Length && char.IsDigit(chars[position]))
				{
					position++;
				}
				if (!int.TryParse(reference.Substring(start, position - start), out row))
				{
					return false;
				}
				row = row - 1;
				if (row > 1048575 || row < 0)
				{
					return false;
				}
				// Digits must end the text, so letters after a row number are rejected.
				if (position != chars.Length)
				{
					return false;
				}
			}
			else
			{
				if (chars[position] != '$')
				{
					return false;
				}
				// A trailing '$' and a doubled "$$" are both rejected.
				if (position == chars.Length - 1)
				{
					return false;
				}
				if (position != 0 && chars[position - 1] == '$')
				{
					return false;
				}
			}
			position++;
		}
		noRow = row == -1;
		noColumn = column == -1;
		return true;
	}

	/// <summary>
	/// Follows the same scan as ParseCellReference but returns only a verdict. Here a letter run
	/// may not end the string, so "B" fails, yet a digit-only reference such as "12" passes.
	/// </summary>
	public static bool IsValidReference(string reference)
	{
		if (reference == null)
		{
			return false;
		}
		if (reference == "")
		{
			return false;
		}
		reference = reference.ToUpper();
		char[] chars = reference.ToCharArray();
		int start = 0;
		int column = -1;
		int row = -1;
		int position = 0;
		while (position < chars.Length)
		{
			if (char.IsLetter(chars[position]))
			{
				if (column != -1)
				{
					return false;
				}
				start = position;
				while (position < chars.Length && char.IsLetter(chars[position]))
				{
					position++;
				}
				if (!TryParseColumnName(reference.Substring(start, position - start), out column))
				{
					return false;
				}
				if (position == chars.Length)
				{
					return false;
				}
				position--;
			}
			else if (char.IsDigit(chars[position]))
			{
				if (row != -1)
				{
					return false;
				}
				start = position;
				while (position < chars.Length && char.IsDigit(chars[position]))
				{
					position++;
				}
				if (!int.TryParse(reference.Substring(start, position - start), out row))
				{
					return false;
				}
				row = row - 1;
				if (row > 1048575 || row < 0)
				{
					return false;
				}
				if (position != chars.Length)
				{
					return false;
				}
			}
			else
			{
				if (chars[position] != '$')
				{
					return false;
				}
				if (position == chars.Length - 1)
				{
					return false;
				}
				if (position != 0 && chars[position - 1] == '$')
				{
					return false;
				}
			}
			position++;
		}
		return true;
	}

	/// <summary>
	/// Each comma-separated item is encoded with 3D references and inlined names. The result is the
	/// header byte 41, a ushort holding the body size, the item tokens, and a byte 16 after every
	/// item from the second on. For example, three 9-byte items give a size of 27+2=29 and a
	/// 32-byte array, or 33 bytes when the optional trailing 21 is added. The size field excludes
	/// that trailing byte. Any failing item makes the whole call return null with success false.
	/// </summary>
	internal static byte[] BuildRangeTokens(WorkbookContext workbook, int sheetIndex, string formula, bool addParenthesis, bool allowNames, out bool success)
	{
		success = true;
		string[] array = formula.Split(new char[]
		{
			','
		});
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = array[i].Trim();
		}
		if (array.Length > 0 && array[0][0] == '=')
		{
			array[0] = array[0].Substring(1);
		}
		ArrayList parts = new ArrayList();
		int size = 0;
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			byte[] part = BuildFormulaTokens(workbook, sheetIndex, text, true, allowNames, true, out success);
			if (!success)
			{
				return null;
			}
			parts.Add(part);
			size = size + part.Length;
			if (i > 0)
			{
				size = size + 1;
			}
		}
		byte[] result = new byte[3 + size + (addParenthesis ? 1 : 0)];
		result[0] = 41;
		Array.Copy(BitConverter.GetBytes((ushort)size), 0, result, 1, 2);
		int position = 3;
		for (int i = 0; i < parts.Count; i++)
		{
			byte[] part = (byte[])parts[i];
			Array.Copy(part, 0, result, position, part.Length);
			position = position + part.Length;
			if (i > 0)
			{
				result[position++] = 16;
			}
		}
		if (addParenthesis)
		{
			result[position] = 21;
		}
		return result;
	}

	/// <summary>
	/// The success flag goes false only on the name path. Malformed sheet prefixes and malformed
	/// ranges throw instead.
	/// </summary>
	internal static byte[] BuildFormulaTokens(WorkbookContext workbook, int sheetIndex, string formula, bool use3dReference, bool allowNames, bool inlineNames, out bool success)
	{
		int externSheetIndex = -1;
		int bookIndex = -1;
		success = true;
		if (formula[0] == '=')
		{
			formula = formula.Substring(1);
		}
		Regex regex = new Regex(RecordTableEnumerator.b("", 2));
		Match sheetMatch = regex.Match(formula);
		bool hasSheet = false;
		// Without a sheet prefix, the book index and extern sheet index are derived from the
		// workbook and the current sheetIndex.
		if (!sheetMatch.Success)
		{
			bookIndex = workbook.rgu();
			externSheetIndex = workbook.rgr().kly(workbook.rgu(), sheetIndex);
		}
		else
		{
			hasSheet = true;
			// The text before the match is the sheet name, with surrounding single quotes removed.
			// The text after the single matched character becomes the remaining formula.
			string sheetName = formula.Substring(0, sheetMatch.Index).Trim();
			if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
				if (sheetName == null || sheetName == "")
				{
					throw new CriteriaException(StatusCode.InvalidSheetName, RecordTableEnumerator.b("", 2));
				}
			}
			// ParseReference returns three values: the extern sheet index, the book index and the
			// resolved sheet index, in that order. An extern index of -1 means the name did not
			// resolve.
			int[] reference = FormulaHelper.ParseReference(workbook, sheetName);
			externSheetIndex = reference[0];
			bookIndex = reference[1];
			int referencedSheet = reference[2];
			if (externSheetIndex == -1)
			{
				throw new CriteriaException(StatusCode.InvalidSheetName, RecordTableEnumerator.b("", 2));
			}
			sheetIndex = referencedSheet;
			formula = formula.Substring(sheetMatch.Index + 1).Trim();
		}
		regex = new Regex(RecordTableEnumerator.b("", 2));
		Match rangeMatch = regex.Match(formula);
		byte[] result = null;
		if (rangeMatch.Success)
		{
			int firstRow = 0;
			int firstColumn = 0;
			bool firstNoColumn = false;
			bool firstNoRow = false;
			bool firstRowAbsolute = false;
			bool firstColumnAbsolute = false;
			int lastRow = 0;
			int lastColumn = 0;
			bool lastNoColumn = false;
			bool lastNoRow = false;
			bool lastRowAbsolute = false;
			bool lastColumnAbsolute = false;
			string first = formula.Substring(0, rangeMatch.Index).Trim();
			string last = formula.Substring(rangeMatch.Index + 1).Trim();
			if (!ParseCellReference(first, out firstRow, out firstColumn, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstNoColumn, ref firstNoRow))
			{
				throw new CriteriaException(StatusCode.InvalidReference, RecordTableEnumerator.b("", 2));
			}
			if (!ParseCellReference(last, out lastRow, out lastColumn, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastNoColumn, ref lastNoRow))
			{
				throw new CriteriaException(StatusCode.InvalidReference, RecordTableEnumerator.b("", 2));
			}
			// Both ends must agree on whether they lack a column or a row, so a whole-row
			// reference cannot be mixed with a cell.
			if (firstNoColumn != lastNoColumn || firstNoRow != lastNoRow)
			{
				throw new CriteriaException(StatusCode.InvalidReference, RecordTableEnumerator.b("", 2));
			}
			// The token layout is a tag byte, an optional two-byte extern index, then the first
			// and last rows at four bytes each and the first and last columns at two bytes each.
			// That layout gives 15 bytes in the 3D form and 13 bytes otherwise.
			int offset = 1;
			if (hasSheet || use3dReference)
			{
				result = new byte[15];
				result[0] = 59;
				Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, result, 1, 2);
				offset = 3;
			}
			else
			{
				result = new byte[13];
				result[0] = 37;
			}
			// With no columns, the rows are written and the last column is set to the maximum
			// 16383, while the first column stays zero from array allocation.
			if (firstNoColumn)
			{
				ReferenceCodec.WriteInt32Offset(result, offset, firstRow, 0, firstRowAbsolute, false);
				ReferenceCodec.WriteInt32Offset(result, offset + 4, lastRow, 0, lastRowAbsolute, false);
				ReferenceCodec.WriteShortOffsetAlt(result, offset + 10, 16383, 0, lastColumnAbsolute, false);
			}
			else if (firstNoRow)
			{
				ReferenceCodec.WriteInt32Offset(result, offset + 4, 1048575, 0, lastRowAbsolute, false);
				ReferenceCodec.WriteShortOffsetAlt(result, offset + 8, firstColumn, 0, firstColumnAbsolute, false);
				ReferenceCodec.WriteShortOffsetAlt(result, offset + 10, lastColumn, 0, lastColumnAbsolute, false);
			}
			else
			{
				ReferenceCodec.WriteInt32Offset(result, offset, firstRow, 0, firstRowAbsolute, false);
				ReferenceCodec.WriteInt32Offset(result, offset + 4, lastRow, 0, lastRowAbsolute, false);
				ReferenceCodec.WriteShortOffsetAlt(result, offset + 8, firstColumn, 0, firstColumnAbsolute, false);
				ReferenceCodec.WriteShortOffsetAlt(result, offset + 10, lastColumn, 0, lastColumnAbsolute, false);
			}
			return result;
		}
		int row = 0;
		int column = 0;
		bool noColumn = false;
		bool noRow = false;
		bool rowAbsolute = false;
		bool columnAbsolute = false;
		bool parsed = ParseCellReference(formula, out row, out column, ref rowAbsolute, ref columnAbsolute, ref noColumn, ref noRow);
		// Text that parses but lacks a row or a column, such as "A", is not a cell here and falls
		// through to the name lookup.
		if (parsed && !noColumn && !noRow)
		{
			if (hasSheet || use3dReference)
			{
				result = new byte[9];
				result[0] = 58;
				Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, result, 1, 2);
				ReferenceCodec.WriteInt32Offset(result, 3, row, 0, rowAbsolute, false);
				ReferenceCodec.WriteShortOffsetAlt(result, 7, column, 0, columnAbsolute, false);
				return result;
			}
			result = new byte[7];
			result[0] = 36;
			ReferenceCodec.WriteInt32Offset(result, 1, row, 0, rowAbsolute, false);
			ReferenceCodec.WriteShortOffsetAlt(result, 5, column, 0, columnAbsolute, false);
			return result;
		}
		if (!allowNames)
		{
			success = false;
			return null;
		}
		// A leading quote strips both the first and the last character.
		if (formula.Length > 0 && formula[0] == '\'')
		{
			formula = formula.Substring(1, formula.Length - 2);
		}
		// Names from another book are encoded by RecordEncoder instead of the local lookup below.
		if (bookIndex != workbook.rgu())
		{
			return RecordEncoder.EncodeExternalReference(workbook, bookIndex, externSheetIndex, sheetIndex, formula, OperandKind2.Reference, OperandKind.Value);
		}
		// A sheet index of -1 asks the lookup for a name without a sheet scope.
		sheetIndex = hasSheet ? sheetIndex : -1;
		int nameIndex = workbook.rft().ouq(formula, sheetIndex);
		if (nameIndex == -1)
		{
			success = false;
			return null;
		}
		CellRecord name = workbook.rft().ouq(nameIndex);
		CellRange6 range = name.GetRange();
		// Only names that resolve to a range are accepted.
		if (range == null)
		{
			success = false;
			return null;
		}
		if (hasSheet)
		{
			result = new byte[7];
			result[0] = 57;
			Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, result, 1, 2);
			// Name tokens store a one-based index, so nameIndex 0 is written as 1.
			Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 3, 2);
			return result;
		}
		if (inlineNames)
		{
			// With inlining, the caller receives the name's own stored data in place of a token
			// that points to it.
			return name.ExtractData();
		}
		result = new byte[5];
		result[0] = 35;
		Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 1, 2);
		return result;
	}
}
