/*
 * Encodes a cell's two validation-style formulas into byte arrays and stores them back on the cell
 * source. WriteCell first takes row and column limits from the cell range with the smallest afra,
 * and the parse helpers read those limits through MaxRows and MaxColumns. Text starting with '='
 * goes to the workbook's formula parser. Other text becomes a small tagged constant chosen by the
 * cell's category. Bad input raises FormulaException3.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Globalization;
using System.Text;

internal partial class CellRecordWriter
{
	private int maxRow;
	private int maxColumn;
	private WorkbookContext workbook;
	private string invalidValueMessage;

	internal CellRecordWriter(WorkbookContext A_0)
	{
		// The limits start at 1048575 and 16383, and WriteCell resets them to these values before
		// each scan.
		int num = 10;
		maxRow = 1048575;
		maxColumn = 16383;
		invalidValueMessage = CellsColor.b("", num);
		workbook = A_0;
	}

	internal int MaxRows()
	{
		return maxRow;
	}

	internal int MaxColumns()
	{
		return maxColumn;
	}

	internal void WriteCell(CellDataSource A_0)
	{
		// A cell for which attr() is true is skipped and gets no formula bytes.
		if (A_0.attr())
		{
			return;
		}
		maxRow = 1048575;
		maxColumn = 16383;
		int rangeCount = 0;
		for (int i = 0; i < A_0.atuh().Count; i++)
		{
			object obj = A_0.atuh()[i];
			if (obj is CellRange5)
			{
				CellRange5 range = (CellRange5)obj;
				// Keeps the range with the smallest afra and takes that same range's afrc as the
				// column limit, so the two limits always come from one range.
				if (range.afra < maxRow)
				{
					maxRow = range.afra;
					maxColumn = range.afrc;
				}
				rangeCount++;
			}
		}
		// Nothing is written unless at least one CellRange5 is present.
		if (rangeCount == 0)
		{
			return;
		}
		byte[] array = null;
		// Bytes already held in atul win; otherwise, category 3 and any text without a leading '='
		// go through the category-specific encoders.
		if ((int)A_0.attu() != 0 && ((A_0.atug() != null && A_0.atug() != "") || A_0.atul() != null))
		{
			if (A_0.atul() != null)
			{
				array = A_0.atul();
			}
			else if (A_0.attu() == (CellCategory)3 || A_0.atug()[0] != '=')
			{
				array = GetFormulaBytes(A_0, 1);
			}
			else
			{
				array = workbook.ardr().ffy().aoxm(A_0.atug(), MaxRows(), MaxColumns(), (ParseFlags)0, (ValueKind2)0, true, false);
			}
			A_0.atuc(array);
		}
		byte[] array2 = null;
		// The second formula is built only for atts values 0 or 7 and for categories other than 0,
		// 3 and 7; if neither atum nor atui is set, null is stored.
		if (((int)A_0.atts() == 0 || A_0.atts() == (ValueKind8)7) && A_0.attu() != (CellCategory)3 && A_0.attu() != (CellCategory)7 && (int)A_0.attu() != 0)
		{
			if (A_0.atum() != null)
			{
				array2 = A_0.atum();
			}
			else if (A_0.atui() != null)
			{
				if (A_0.atui()[0] != '=')
				{
					array2 = GetFormulaBytes(A_0, 2);
				}
				else
				{
					array2 = workbook.ardr().ffy().aoxm(A_0.atui(), MaxRows(), MaxColumns(), (ParseFlags)0, (ValueKind2)1, true, false);
				}
			}
			A_0.attr(array2);
		}
	}

	private byte[] GetFormulaBytes(CellDataSource A_0, int A_1)
	{
		int num = 12;
		string text = (A_1 == 1) ? A_0.atug() : A_0.atui();
		// A null text, or one equal to the decoded message string, gives a 13-byte array whose
		// first byte is 43 and whose remaining bytes are zero.
		if (text == null || text == CellsColor.b("", num))
		{
			byte[] array = new byte[13];
			array[0] = 43;
			return array;
		}
		if (text == "")
		{
			throw new FormulaException3((ErrorCode)2, CellsColor.b("", num));
		}
		switch (A_0.attu())
		{
		case (CellCategory)1:
		case (CellCategory)2:
		case (CellCategory)6:
			return ParseNumber(text);
		case (CellCategory)3:
			return ParseList(text);
		case (CellCategory)4:
			return ParseDateTime(text, false);
		case (CellCategory)5:
			return ParseDateTime(text, true);
		default:
			return null;
		}
	}

	/// <summary>
	/// For literal lists, commas become NUL characters and the text is written as UTF-16 after a
	/// leading byte 23 and two length bytes. For example, "a,b" gives a character count of 3 and 6
	/// text bytes, 9 bytes in all.
	/// </summary>
	private byte[] ParseList(string A_0)
	{
		byte[] array;
		if (A_0[0] != '=')
		{
			A_0 = A_0.Replace(',', '\0');
			byte[] bytes = Encoding.Unicode.GetBytes(A_0);
			array = new byte[3 + bytes.Length];
			array[0] = 23;
			Array.Copy(BitConverter.GetBytes(A_0.Length), 0, array, 1, 2);
			Array.Copy(bytes, 0, array, 3, bytes.Length);
		}
		else
		{
			array = workbook.ardr().ffy().aoxm(A_0, MaxRows(), MaxColumns(), (ParseFlags)0, (ValueKind2)0, true, false);
		}
		return array;
	}

	private byte[] ParseDateTime(string A_0, bool A_1)
	{
		if (A_0 == null || A_0.Length == 0)
		{
			return null;
		}
		if (A_0[0] == '=')
		{
			// The '=' is removed and the rest is trimmed and upper-cased before parsing, unlike
			// ParseNumber and ParseList, which pass the text with its '='.
			A_0 = A_0.Substring(1).Trim().ToUpper();
			return workbook.ardr().ffy().aoxm(A_0, MaxRows(), MaxColumns(), (ParseFlags)0, (ValueKind2)0, true, false);
		}
		byte[] array;
		try
		{
			DateTime dateTime = DateTime.Parse(A_0);
			double num;
			if (A_1)
			{
				// A time becomes a fraction of a day, so 06:00:00 gives 21600 / 86400 = 0.25.
				num = (dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second) / 86400d;
			}
			else
			{
				num = DateConverter.anfe(dateTime, workbook.ardr().fev().ahgo().abzi());
			}
			// Only exact whole numbers from 0 to 65535 use the 3-byte form with tag 30. Others,
			// such as 70000 or 1.5, take 9 bytes: tag 31 followed by the double.
			if (Math.Abs(num - (double)(int)num) < double.Epsilon)
			{
				int num2 = (int)num;
				if (num2 >= 0 && num2 <= 65535)
				{
					array = new byte[3];
					array[0] = 30;
					Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
				}
				else
				{
					array = new byte[9];
					array[0] = 31;
					Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
				}
			}
			else
			{
				array = new byte[9];
				array[0] = 31;
				Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
			}
		}
		catch
		{
			throw new FormulaException3((ErrorCode)6, invalidValueMessage);
		}
		return array;
	}

	private byte[] ParseNumber(string A_0)
	{
		if (A_0[0] == '=')
		{
			return workbook.ardr().ffy().aoxm(A_0, MaxRows(), MaxColumns(), (ParseFlags)0, (ValueKind2)1, true, false);
		}
		if (!NameValidator.adjx(A_0))
		{
			throw new FormulaException3((ErrorCode)2, invalidValueMessage);
		}
		byte[] array;
		// The number is parsed with the invariant culture, so a decimal point is required whatever
		// the thread's culture is.
		double num = double.Parse(A_0, CultureInfo.InvariantCulture);
		if (Math.Abs(num - (double)(int)num) < double.Epsilon)
		{
			int num2 = (int)num;
			if (num2 >= 0 && num2 <= 65535)
			{
				array = new byte[3];
				array[0] = 30;
				Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
			}
			else
			{
				array = new byte[9];
				array[0] = 31;
				Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
			}
		}
		else
		{
			array = new byte[9];
			array[0] = 31;
			Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
		}
		return array;
	}
}
