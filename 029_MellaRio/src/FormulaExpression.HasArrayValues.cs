// Rest of FormulaExpression (src/FormulaExpression.GetContextSheet.cs): the members its own methods call (Length: HasArrayValues;
// BuildUnion and ParseLiteral: EncodeFormula), held by its second rendering src/FormulaBuilder.cs in the same slots as
// HasValidReferences and EncodeReference(text). Ported on this rendering's names: the reference table rdz() (FormulaBuilder's
// rgr()), the own-book index red() (rgu()), the defined names fef() (rft()), the sheet list Sheets(), the current sheet
// GetContextSheet() (sheet.Count()/RowCount()), ResolveSheetIndex (GetSheetRef), TryParseCell (TryParseAddress), the
// external form EncodeReference(sheet, address) (EncodeExternalReference), BitHelper's writers (ReferenceCodec's), and the
// kinds Range (Area) and Name. The hidden-string calls are FormulaBuilder's, kept as written.
using System;
using System.Text.RegularExpressions;

internal partial class FormulaExpression
{
	// Whether every reference token points into this workbook at a sheet that exists (and every name has a range).
	private bool HasArrayValues()
	{
		if (tokens == null)
		{
			return false;
		}
		int pos = 4;
		while (pos < tokens.Length - 4)
		{
			switch (tokens[pos])
			{
			case 21:
				pos++;
				break;
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 57:
			case 89:
			case 121:
			{
				int refIndex = BitConverter.ToInt16(tokens, pos + 1);
				CellAddress address = workbook.rdz().klz(refIndex);
				if (address.ColumnIndex != workbook.red())
				{
					return false;
				}
				CellRecord record = workbook.fef().ouq(BitConverter.ToInt16(tokens, pos + 3) - 1);
				if (record != null && record.GetRange() == null)
				{
					return false;
				}
				pos += 7;
				break;
			}
			case 58:
			case 90:
			case 122:
			{
				int refIndex = BitConverter.ToUInt16(tokens, pos + 1);
				CellAddress address = workbook.rdz().klz(refIndex);
				if (address.ColumnIndex != workbook.red()
					|| address.RowIndex < 0 || address.RowIndex >= workbook.Sheets().Count
					|| address.SheetIndex < 0 || address.SheetIndex >= workbook.Sheets().Count)
				{
					return false;
				}
				pos += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int refIndex = BitConverter.ToUInt16(tokens, pos + 1);
				CellAddress address = workbook.rdz().klz(refIndex);
				if (address.ColumnIndex != workbook.red()
					|| address.RowIndex < 0 || address.RowIndex >= workbook.Sheets().Count
					|| address.SheetIndex < 0 || address.SheetIndex >= workbook.Sheets().Count)
				{
					return false;
				}
				pos += 15;
				break;
			}
			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				return false;
			default:
				pos++;
				break;
			}
		}
		return true;
	}

	private int FindSheetIndex(string name)
	{
		for (int i = 0; i < workbook.Sheets().Count; i++)
		{
			if (name.ToUpper() == workbook.Sheets().rgm(i).SheetName().ToUpper())
			{
				return i;
			}
		}
		return -1;
	}

	// The tokens of one reference: [sheet!]cell, [sheet!]area or a defined name; another book's sheet goes to EncodeReference.
	private byte[] EncodeFormula(string text)
	{
		if (text[0] == '=')
		{
			text = text.Substring(1).ToUpper();
		}
		else
		{
			text = text.ToUpper();
		}
		Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		Match sheetMatch = regex.Match(text);
		int sheetIndex = GetContextSheet();
		bool hasSheet = false;
		if (sheetMatch.Success)
		{
			hasSheet = true;
			kind = ValueKind4.Cell;
			string sheetName = text.Substring(0, sheetMatch.Index).Trim();
			if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
				sheetName = sheetName.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				if (sheetName == null || sheetName == "")
				{
					throw new CriteriaException(StatusCode.InvalidSheetName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				}
			}
			sheetIndex = FindSheetIndex(sheetName);
			text = text.Substring(sheetMatch.Index + 1).Trim();
			if (sheetIndex == -1)
			{
				return EncodeReference(sheetName, text);
			}
		}
		regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		int sheetRef = ResolveSheetIndex(sheetIndex);
		Match areaMatch = regex.Match(text);
		int row = 0;
		int column = 0;
		byte[] result = null;
		int pos = 4;
		if (areaMatch.Success)
		{
			kind = ValueKind4.Range;
			result = new byte[23];
			result[0] = 15;
			result[pos] = 59;
			string first = text.Substring(0, areaMatch.Index).Trim();
			TryParseCell(first, true, out row, out column);
			BitHelper.amcq(result, pos + 3, row, 0, true, false);
			BitHelper.WriteColumn(result, pos + 11, column, 0, true, false);
			string last = text.Substring(areaMatch.Index + 1).Trim();
			TryParseCell(last, true, out row, out column);
			BitHelper.amcq(result, pos + 7, row, 0, true, false);
			BitHelper.WriteColumn(result, pos + 13, column, 0, true, false);
		}
		else if (text.ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
		{
			result = new byte[17];
			result[0] = 9;
			result[pos] = 60;
		}
		else if (TryParseCell(text, false, out row, out column))
		{
			result = new byte[17];
			result[0] = 9;
			result[pos] = 58;
			kind = ValueKind4.Cell;
			BitHelper.amcq(result, pos + 3, row, 0, true, false);
			BitHelper.WriteColumn(result, pos + 7, column, 0, true, false);
		}
		else
		{
			bool isGlobal = false;
			int nameIndex;
			if (hasSheet)
			{
				nameIndex = workbook.fef().ouq(text, sheetIndex);
			}
			else
			{
				nameIndex = workbook.fef().ouq(text, GetContextSheet());
				if (nameIndex == -1)
				{
					nameIndex = workbook.fef().ouq(text, -1);
					isGlobal = true;
					sheetRef = workbook.rdz().kjg(workbook.red(), 65535);
				}
			}
			if (nameIndex == -1)
			{
				regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				if (!regex.Match(text).Success)
				{
					throw new CriteriaException(StatusCode.InvalidReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				}
				return null;
			}
			CellRecord record = workbook.fef().ouq(nameIndex);
			if (!hasSheet && !isGlobal)
			{
				byte[] data = record.Data();
				if (data == null)
				{
					return null;
				}
				result = new byte[data.Length];
				Array.Copy(data, result, data.Length);
				return result;
			}
			result = new byte[15];
			result[0] = 7;
			result[pos] = 57;
			Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, result, pos + 3, 2);
			kind = ValueKind4.Name;
		}
		Array.Copy(BitConverter.GetBytes((ushort)sheetRef), 0, result, 5, 2);
		return result;
	}
}
