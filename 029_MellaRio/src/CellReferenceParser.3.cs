/*
 * Turns formula tokens into binary payloads: WriteFormula checks each node's label as a quoted
 * string, a number, a parsed reference, a table reference, or a cell or range reference. Range
 * labels go to EncodeRange, which splits on colons and passes each piece to EncodeAreaRef or
 * EncodeReference2. EncodeAreaRef falls back to EncodeReference2 for each endpoint, and
 * EncodeReference2 falls back to EncodeReference when its own parsing fails. Each payload begins
 * with a tag byte. The Reference, Value and Array forms of a tag differ by 32, for example 57, 89
 * and 121, and any other kind leaves byte 0 at zero.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class CellReferenceParser
{
	private void WriteFormula(SpreadsheetNode A_0, ValueKind2 A_1)
	{
		string text = A_0.Label();
		if (text[0] == '"' && text[text.Length - 1] == '"')
		{
			try
			{
				// Character count without the two quotes; "abc" as a label gives 3.
				int num3 = text.Length - 2;
				if (num3 > 255)
				{
					throw new FormulaException3(ErrorCode.InvalidFormula, CellReferenceParser.DefaultPrefix);
				}
				if (num3 == 0)
				{
					// Empty literal: tag 23 followed by a zero length.
					A_0.Payload(new byte[3]);
					A_0.Payload()[0] = 23;
					return;
				}
				if (this.Workbook.fev().ahgo().abxj)
				{
					text = ValueConverter4.adrz(text);
					num3 = text.Length - 2;
				}
				// The UTF-16 bytes still include the opening quote, so the copy below starts at
				// byte 2 and takes num3 * 2 bytes, which drops both quotes.
				byte[] bytes = Encoding.Unicode.GetBytes(text);
				A_0.Payload(new byte[3 + num3 * 2]);
				A_0.Payload()[0] = 23;
				Array.Copy(BitConverter.GetBytes(num3), 0, A_0.Payload(), 1, 2);
				Array.Copy(bytes, 2, A_0.Payload(), 3, num3 + num3);
				return;
			}
			catch
			{
				throw new FormulaException3(ErrorCode.InvalidFormula, Strings.CellTypeInvalid);
			}
		}
		if (NameValidator.adjw(text))
		{
			double num = double.Parse(text, CultureInfo.InvariantCulture);
			// Stores the value as a 2-byte integer (tag 30) only when it is whole and between 0
			// and 65535. "42" gives [30, 42, 0]. "1.5" or "70000" takes the 9-byte double form
			// (tag 31) below.
			if (num >= 0.0 && !(num > 65535.0) && num - (double)(ushort)num <= double.Epsilon)
			{
				ushort value = (ushort)num;
				A_0.Payload(new byte[3]);
				A_0.Payload()[0] = 30;
				Array.Copy(BitConverter.GetBytes(value), 0, A_0.Payload(), 1, 2);
				return;
			}
			A_0.Payload(new byte[9]);
			A_0.Payload()[0] = 31;
			Array.Copy(BitConverter.GetBytes(num), 0, A_0.Payload(), 1, 8);
			return;
		}
		if (this.HasInvalidChars(text))
		{
			// Only the first two ints of the result are stored, each cut to a ushort, at bytes 1
			// and 3. Bytes 5 and 6 stay zero.
			int[] array = ReferenceCollection.ParseReference(this.Workbook, text);
			A_0.Payload(new byte[7]);
			switch (A_1)
			{
			case ValueKind2.Reference:
				A_0.Payload()[0] = 57;
				break;
			case ValueKind2.Value:
				A_0.Payload()[0] = 89;
				break;
			case ValueKind2.Array:
				A_0.Payload()[0] = 121;
				break;
			}
			Array.Copy(BitConverter.GetBytes((ushort)array[0]), 0, A_0.Payload(), 1, 2);
			Array.Copy(BitConverter.GetBytes((ushort)array[1]), 0, A_0.Payload(), 3, 2);
			return;
		}
		if (this.Workbook.fdz() == null && this.IsTableReference(text))
		{
			// Stays -1 when there is no current sheet. If the encoder reports flag, the parser is
			// marked locked.
			int num4 = -1;
			if (this.Sheet != null)
			{
				num4 = this.Sheet.GetCell().GetWorksheet().argb();
			}
			bool flag;
			A_0.Payload(FormulaEvaluator4.wlq(this.Workbook, num4, this.FirstRow, this.LastRow, A_0.Label, A_1, out flag));
			if (flag)
			{
				this.SetIsLocked(true);
			}
			return;
		}
		if (this.NeedsQuoting(text))
		{
			A_0.Payload(this.EncodeReference2(A_0, A_0.Label(), A_1));
		}
		else
		{
			A_0.Payload(this.EncodeRange(A_0, A_1));
		}
	}

	internal byte[] EncodeReference2(SpreadsheetNode A_0, string A_1, ValueKind2 A_2)
	{
		byte[] result;
		int a = 0;
		int a2 = 0;
		bool c = false;
		bool d = false;
		bool e = false;
		bool flag = false;
		try
		{
			// Position of the sheet separator, or -1 when the label has none.
			int num = ValueConverter.lhn(A_1, '!');
			byte[] array;
			// A label ending in '!' becomes the fixed two bytes [28, 23].
			if (num == A_1.Length - 1)
			{
				array = new byte[2];
				array[0] = 28;
				array[1] = 23;
				return array;
			}
			if (num != -1)
			{
				string text = "";
				if (num != 0)
				{
					text = A_1.Substring(0, num);
				}
				int[] array2 = ValueConverter.lhn(this.Workbook, text);
				// The first value is written as the 2-byte index at bytes 1–2. When it is -1,
				// encoding is passed to EncodeReference.
				int num2 = array2[0];
				int num3 = array2[1];
				int n = array2[2];
				string value = A_1.Substring(num + 1);
				if (num2 == -1)
				{
					return this.EncodeReference(A_0, A_1, A_2);
				}
				if (TryParseCellAddress(value, out a, out a2, false, ref c, ref d, ref e, ref flag))
				{
					array = new byte[9];
					CellRefCodec.WriteRowReference(array, 3, a, this.FirstRow, c, this.GetIsMerged());
					CellRefCodec.WriteRelativeColumn(array, 7, a2, this.LastRow, d, this.GetIsMerged());
					// Flag bits go into the high byte of the column field: 64 when d is false, 128
					// when c is false.
					if (!d)
					{
						array[8] |= 64;
					}
					if (!c)
					{
						array[8] |= 128;
					}
					switch (A_2)
					{
					case ValueKind2.Reference:
						array[0] = 58;
						break;
					case ValueKind2.Value:
						array[0] = 90;
						break;
					case ValueKind2.Array:
						array[0] = 122;
						break;
					}
				}
				else if (value == "")
				{
					array = new byte[9];
					switch (A_2)
					{
					case ValueKind2.Reference:
						array[0] = 60;
						break;
					case ValueKind2.Value:
						array[0] = 92;
						break;
					case ValueKind2.Array:
						array[0] = 124;
						break;
					}
				}
				else
				{
					return this.EncodeExternalName(this.Workbook, num3, num2, n, value, A_0.NodeKind(), A_2);
				}
				Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
				return array;
			}
			// No '!' here. The 7-byte form puts the row at byte 1, the column at byte 5 and flag
			// bits in byte 6. GetIsMerged selects the tag family 44/76/108 instead of 36/68/100.
			if (TryParseCellAddress(A_1, out a, out a2, false, ref c, ref d, ref e, ref flag))
			{
				array = new byte[7];
				CellRefCodec.WriteRowReference(array, 1, a, this.FirstRow, c, this.GetIsMerged());
				CellRefCodec.WriteRelativeColumn(array, 5, a2, this.LastRow, d, this.GetIsMerged());
				if (!d)
				{
					array[6] |= 64;
				}
				if (!c)
				{
					array[6] |= 128;
				}
				if (this.GetIsMerged())
				{
					switch (A_2)
					{
					case ValueKind2.Reference:
						array[0] = 44;
						break;
					case ValueKind2.Value:
						array[0] = 76;
						break;
					case ValueKind2.Array:
						array[0] = 108;
						break;
					}
				}
				else
				{
					switch (A_2)
					{
					case ValueKind2.Reference:
						array[0] = 36;
						break;
					case ValueKind2.Value:
						array[0] = 68;
						break;
					case ValueKind2.Array:
						array[0] = 100;
						break;
					}
				}
				result = array;
			}
			else
			{
				result = this.EncodeReference(A_0, A_1, A_2);
			}
		}
		catch (Exception)
		{
			result = this.EncodeReference(A_0, A_1, A_2);
		}
		return result;
	}

	private byte[] EncodeRange(SpreadsheetNode A_0, ValueKind2 A_1)
	{
		string text = A_0.Label();
		int num = text.IndexOf(':');
		if (num == -1)
		{
			return this.EncodeReference2(A_0, A_0.Label(), A_1);
		}
		int num3 = text.LastIndexOf(':');
		// When a backslash follows the first colon, the last colon is used as the split point.
		if (num != text.Length - 1 && text[num + 1] == '\\')
		{
			num = num3;
		}
		int num2 = text.LastIndexOf('!');
		if (num == num3)
		{
			string text2 = text.Substring(0, num);
			// TrimEnd with an empty array trims trailing whitespace from the right endpoint.
			string text3 = text.Substring(num + 1).TrimEnd(new char[0]);
			int num6 = text2.LastIndexOf('!');
			if (num6 != -1)
			{
				return this.EncodeRangeRecord(A_0, text2, text3, num6, A_1);
			}
			return this.EncodeAreaRef(A_0, text2, text3, A_1);
		}
		// Several colons plus '!': the text is split before the last '!', between it and the last
		// colon, and after the last colon.
		if (num2 != -1)
		{
			string text2 = text.Substring(0, num2);
			string text3 = text.Substring(num2 + 1, num3 - num2 - 1);
			string text4 = text.Substring(num3 + 1);
			return this.EncodeFormulaRecord(A_0, text2, text3, text4, A_1);
		}
		// Pieces are taken in pairs as areas, and a leftover odd piece is encoded as a single
		// reference. A byte 17 follows every part except the first. "A1:B2:C3" gives area(A1,B2),
		// then ref(C3), then 17.
		string[] array = text.Split(new char[]
		{
			':'
		});
		ArrayList arrayList = new ArrayList();
		int num4 = 0;
		int i = 0;
		while (i < array.Length)
		{
			byte[] array2;
			if (i + 1 < array.Length)
			{
				array2 = this.EncodeAreaRef(A_0, array[i], array[i + 1], A_1);
			}
			else
			{
				array2 = this.EncodeReference2(A_0, array[i], A_1);
			}
			arrayList.Add(array2);
			num4 += array2.Length;
			// Reserves the byte 17 that the copy loop writes after this part.
			if (i != 0)
			{
				num4++;
			}
			i += 2;
		}
		byte[] array3 = new byte[num4];
		int j = 0;
		int num5 = 0;
		while (j < arrayList.Count)
		{
			byte[] array4 = (byte[])arrayList[j];
			Array.Copy(array4, 0, array3, num5, array4.Length);
			num5 += array4.Length;
			if (j != 0)
			{
				array3[num5++] = 17;
			}
			j++;
		}
		return array3;
	}

	internal byte[] EncodeAreaRef(SpreadsheetNode A_0, string A_1, string A_2, ValueKind2 A_3)
	{
		byte[] array = new byte[13];
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		bool flag4 = false;
		bool flag5 = false;
		bool flag6 = false;
		bool flag7 = false;
		bool flag8 = false;
		try
		{
			int num;
			int num2;
			bool flag9 = TryParseCellAddress(A_1, out num, out num2, true, ref flag, ref flag2, ref flag3, ref flag4);
			int num3;
			int num4;
			bool flag10 = TryParseCellAddress(A_2, out num3, out num4, true, ref flag5, ref flag6, ref flag7, ref flag8);
			// Falls back when either endpoint fails to parse or their third or fourth flags
			// differ. Each endpoint is then encoded alone by rewriting the node's label and
			// clearing its payload, and byte 17 is appended. The node's label is left set to A_2.
			if (!flag9 || !flag10 || flag3 != flag7 || flag4 != flag8)
			{
				if (A_3 != ValueKind2.Array)
				{
					A_3 = ValueKind2.Reference;
				}
				A_0.Label(A_1);
				A_0.Payload(null);
				byte[] result = this.EncodeReference2(A_0, A_0.Label(), A_3);
				A_0.Label(A_2);
				A_0.Payload(null);
				byte[] result2 = this.EncodeReference2(A_0, A_0.Label(), A_3);
				byte[] array2 = new byte[result.Length + result2.Length + 1];
				Array.Copy(result, 0, array2, 0, result.Length);
				Array.Copy(result2, 0, array2, result.Length, result2.Length);
				array2[array2.Length - 1] = 17;
				return array2;
			}
			// Only rows are written here. The column span is fixed at 0 to 16383, with byte 9 left
			// zero and 16383 at byte 11.
			if (flag3)
			{
				CellRefCodec.WriteRowReference(array, 1, num, this.FirstRow, flag, this.GetIsMerged());
				CellRefCodec.WriteRowReference(array, 5, num3, this.FirstRow, flag5, this.GetIsMerged());
				Array.Copy(BitConverter.GetBytes(16383), 0, array, 11, 2);
				if (!flag)
				{
					array[10] |= 128;
				}
				if (!flag5)
				{
					array[12] |= 128;
				}
			}
			else if (flag4)
			{
				// Only columns are written here. The row span runs from 0, since bytes 1–4 stay
				// zero, to 1048575 at byte 5.
				Array.Copy(BitConverter.GetBytes(1048575), 0, array, 5, 4);
				CellRefCodec.WriteRelativeColumn(array, 9, num2, this.LastRow, flag2, this.GetIsMerged());
				CellRefCodec.WriteRelativeColumn(array, 11, num4, this.LastRow, flag6, this.GetIsMerged());
				if (!flag2)
				{
					array[10] |= 64;
				}
				if (!flag6)
				{
					array[12] |= 64;
				}
			}
			else
			{
				CellRefCodec.WriteRowReference(array, 1, num, this.FirstRow, flag, this.GetIsMerged());
				CellRefCodec.WriteRowReference(array, 5, num3, this.FirstRow, flag5, this.GetIsMerged());
				CellRefCodec.WriteRelativeColumn(array, 9, num2, this.LastRow, flag2, this.GetIsMerged());
				CellRefCodec.WriteRelativeColumn(array, 11, num4, this.LastRow, flag6, this.GetIsMerged());
				// Row flags set bit 128 and column flags set bit 64 in the high bytes of the two
				// column fields, 10 and 12.
				if (!flag)
				{
					array[10] |= 128;
				}
				if (!flag2)
				{
					array[10] |= 64;
				}
				if (!flag5)
				{
					array[12] |= 128;
				}
				if (!flag6)
				{
					array[12] |= 64;
				}
			}
		}
		catch (Exception)
		{
			throw new FormulaException3(ErrorCode.InvalidFormula, CellReferenceParser.DefaultPrefix);
		}
		if (this.GetIsMerged())
		{
			switch (A_3)
			{
			case ValueKind2.Reference:
				array[0] = 45;
				break;
			case ValueKind2.Value:
				array[0] = 77;
				break;
			case ValueKind2.Array:
				array[0] = 109;
				break;
			}
		}
		else
		{
			switch (A_3)
			{
			case ValueKind2.Reference:
				array[0] = 37;
				break;
			case ValueKind2.Value:
				array[0] = 69;
				break;
			case ValueKind2.Array:
				array[0] = 101;
				break;
			}
		}
		return array;
	}

	private static string UnquoteSheetName(string A_0)
	{
		// A_0 must be non-empty. The surrounding quotes are removed only when both are present,
		// and doubled quotes are then collapsed: 'Q1''s' becomes Q1's.
		if (A_0[0] == '\'')
		{
			if (A_0[A_0.Length - 1] == '\'')
			{
				A_0 = A_0.Substring(1, A_0.Length - 2);
				A_0 = A_0.Replace("''", "'");
			}
		}
		return A_0;
	}
}
