/*
 * Parses and checks A1-style cell references and packs comma-separated list items into one byte
 * blob. TryParseColumn turns column letters into a zero-based index. ParseCellAddress and
 * IsValidReference both call it, and they walk the text with the same loop. BuildStringListBlob
 * passes each item to FormulaTokenEncoder and joins the results behind a three-byte header.
 */
using System;
using System.Collections;

internal partial class ReferenceParser4
{
	/// <summary>
	/// With offset -1, the expected length comes from the first four bytes and the marker is read
	/// at byte 4; otherwise the whole array length is used. The check passes when byte 23 is
	/// present and length equals count*2+3, so a count of 5 needs length 13.
	/// </summary>
	internal static bool HasMarkerAt(byte[] data, int offset)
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
	/// Reads up to three letters as base 26 with A=1, then subtracts one: "AB" gives 1, then
	/// 1*26+2=28, so the result is 27. Callers uppercase the text first. Indexes above 16383 are
	/// rejected.
	/// </summary>
	private static bool TryParseColumn(string text, out int column)
	{
		column = 0;
		if (text == null)
		{
			return false;
		}
		if (text.Length > 3)
		{
			return false;
		}
		for (int index = 0; index < text.Length; index++)
		{
			if (!char.IsLetter(text[index]))
			{
				return false;
			}
			column = column * 26 + text[index] - 65 + 1;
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
	/// Returns a zero-based row and column, each -1 when absent; "$B$3" gives column 1 and row 2,
	/// both absolute. The missing flags are set only on success.
	/// </summary>
	internal static bool ParseCellAddress(string reference, out int row, out int column, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isColumnMissing, ref bool isRowMissing)
	{
		row = -1;
		column = -1;
		isRowAbsolute = false;
		isColumnAbsolute = false;
		if (reference == null)
		{
			return false;
		}
		reference = reference.ToUpper();
		char[] chars = reference.ToCharArray();
		int start = 0;
		int index = 0;
		while (index < chars.Length)
		{
			if (char.IsLetter(chars[index]))
			{
				if (column != -1)
				{
					return false;
				}
				start = index;
				if (index != 0 && chars[index - 1] == '$')
				{
					isColumnAbsolute = true;
				}
				while (index < chars.Length && char.IsLetter(chars[index]))
				{
					index++;
				}
				if (!TryParseColumn(reference.Substring(start, index - start), out column))
				{
					return false;
				}
				continue;
			}
			if (char.IsDigit(chars[index]))
			{
				if (row != -1)
				{
					return false;
				}
				start = index;
				if (index != 0 && chars[index - 1] == '$')
				{
					isRowAbsolute = true;
				}
				while (index < chars.Length && char.IsDigit(chars[index]))
				{
					index++;
				}
				if (!int.TryParse(reference.Substring(start, index - start), out row))
				{
					return false;
				}
				// Row text is one-based, so "1" becomes 0 and "0" becomes -1, which is rejected.
				row = row - 1;
				if (row > 1048575 || row < 0)
				{
					return false;
				}
				// Digits must end the string, so letters can never follow the row.
				if (index != chars.Length)
				{
					return false;
				}
				continue;
			}
			if (chars[index] != '$')
			{
				return false;
			}
			// A '$' may not be the last character or follow another '$'.
			if (index == chars.Length - 1)
			{
				return false;
			}
			if (index != 0 && chars[index - 1] == '$')
			{
				return false;
			}
			index++;
		}
		isRowMissing = (row == -1);
		isColumnMissing = (column == -1);
		return true;
	}

	/// <summary>
	/// Same scan as ParseCellAddress, but empty text fails and letters may not end the string, so
	/// "B" fails while "B3" and "3" pass.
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
		int index = 0;
		while (index < chars.Length)
		{
			if (char.IsLetter(chars[index]))
			{
				if (column != -1)
				{
					return false;
				}
				start = index;
				while (index < chars.Length && char.IsLetter(chars[index]))
				{
					index++;
				}
				if (!TryParseColumn(reference.Substring(start, index - start), out column))
				{
					return false;
				}
				if (index == chars.Length)
				{
					return false;
				}
				continue;
			}
			if (char.IsDigit(chars[index]))
			{
				if (row != -1)
				{
					return false;
				}
				start = index;
				while (index < chars.Length && char.IsDigit(chars[index]))
				{
					index++;
				}
				if (!int.TryParse(reference.Substring(start, index - start), out row))
				{
					return false;
				}
				row = row - 1;
				if (row > 1048575 || row < 0)
				{
					return false;
				}
				if (index != chars.Length)
				{
					return false;
				}
				continue;
			}
			if (chars[index] != '$')
			{
				return false;
			}
			if (index == chars.Length - 1)
			{
				return false;
			}
			if (index != 0 && chars[index - 1] == '$')
			{
				return false;
			}
			index++;
		}
		return true;
	}

	/// <summary>
	/// When an item fails to encode, isValid is false and null is returned.
	/// </summary>
	internal static byte[] BuildStringListBlob(Workbook2 workbook, int index, string text, bool addParenthesis, bool option, out bool isValid)
	{
		isValid = true;
		string[] items = text.Split(new char[]
		{
			','
		});
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = items[i].Trim();
		}
		if (items.Length > 0 && items[0].Length > 0 && items[0][0] == '=')
		{
			items[0] = items[0].Substring(1);
		}
		ArrayList blobs = new ArrayList();
		int totalLength = 0;
		for (int i = 0; i < items.Length; i++)
		{
			byte[] blob = FormulaTokenEncoder.BuildFormulaTokens(workbook.Sheets(), index, items[i], true, option, true, out isValid);
			if (!isValid)
			{
				return null;
			}
			blobs.Add(blob);
			totalLength += blob.Length;
			if (i > 0)
			{
				totalLength++;
			}
		}
		// Header: byte 41, then the blob length as two bytes from BitConverter. The length counts
		// the blobs plus one byte of value 16 for each item after the first; the optional trailing
		// 21 is not counted. Blobs of 4, 5 and 6 bytes give a length of 17 and an array of 20, or
		// 21 with the trailing byte.
		byte[] result = new byte[3 + totalLength + (addParenthesis ? 1 : 0)];
		result[0] = 41;
		Array.Copy(BitConverter.GetBytes((ushort)totalLength), 0, result, 1, 2);
		int position = 3;
		for (int i = 0; i < blobs.Count; i++)
		{
			byte[] blob = (byte[])blobs[i];
			Array.Copy(blob, 0, result, position, blob.Length);
			position += blob.Length;
			// Each 16 follows its blob, so the layout is blob0, blob1, 16, blob2, 16.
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
}
