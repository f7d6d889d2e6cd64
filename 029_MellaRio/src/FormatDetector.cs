using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class FormatDetector
{
	private static string pendingKey;

	private static string pendingName;

	private static string pendingValue;

	public static string GetSourceText()
	{
		return EnvironmentInfo.EmptyText();
	}

	public static bool IsSpreadsheetFile(string fileName)
	{
		using (FileStream stream = File.OpenRead(fileName))
		{
			return FormatDetector.IsSpreadsheetStream(stream);
		}
	}

	public static bool IsSpreadsheetStream(Stream stream)
	{
		BinaryReader binaryReader = new BinaryReader(stream);
		long num = binaryReader.ReadInt64();
		stream.Seek(-8L, SeekOrigin.Current);
		if (num != -2226271756974174256L)
		{
			return false;
		}
		CompoundDocument2 document = new CompoundDocument2(stream);
		StreamStore container = document.Root().FindContainer(RecordTableEnumerator.b("", 4));
		if (container == null)
		{
			return false;
		}
		StreamStore child = container.FindContainer(RecordTableEnumerator.b("", 4));
		if (child == null)
		{
			return false;
		}
		IList keyList = child.GetKeyList();
		IEnumerator enumerator = keyList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string text2 = (string)enumerator.Current;
			if (text2.ToUpper().IndexOf(RecordTableEnumerator.b("", 4)) != -1)
			{
				return true;
			}
		}
		return false;
	}

	public static void ParseCellAddress(string address, out int row, out int column)
	{
		if (address == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 12));
		}
		column = 0;
		row = 0;
		int num = 0;
		while (num < address.Length)
		{
			int num2 = address[num] | 0x20;
			if (num2 < 97 || num2 > 122)
			{
				break;
			}
			column = column * 26 + (num2 - 97 + 1);
			num++;
		}
		if (num == 0 || num == address.Length)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 12));
		}
		column--;
		while (num < address.Length)
		{
			int num2 = address[num];
			if (num2 < 48 || num2 > 57)
			{
				break;
			}
			row = row * 10 + address[num] - 48;
			num++;
		}
		if (num != address.Length || row == 0)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 12));
		}
		row--;
		if (row > 1048575 || column > 16383)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 12));
		}
	}

	public static string FormatCellAddress(int row, int column)
	{
			SpreadsheetUtilities.ValidateCellCoordinates(row, column);
			row++;
			return FormatDetector.ColumnNumberToLetters(column) + row.ToString();
	}

	public static string ColumnNumberToLetters(int column)
	{
		if (column < 0 || column > 16383)
		{
			throw new ArgumentOutOfRangeException();
		}
		char c = (char)(column % 26 + 65);
		string text = c.ToString();
		if (column >= 26)
		{
			column /= 26;
			while (column > 0)
			{
				int num = (column - 1) % 26;
				column = (column - 1) / 26;
				char c2 = (char)(num + 65);
				text = c2.ToString() + text;
			}
		}
		return text;
	}

	public static int ColumnLettersToIndex(string columnName)
	{
		int num = 0;
		int i = 0;
		for (; i < columnName.Length; i++)
		{
			if (!char.IsLetter(columnName[i]))
			{
				throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 0));
			}
			num = num * 26 + (columnName[i] | 0x20) - 97 + 1;
		}
		if (num > 0)
		{
			num--;
		}
		if (num <= 16383)
		{
			return num;
		}
		throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.b("", 0));
	}

	internal static int ParseColumnLetters(string columnName, bool skipRangeCheck)
	{
		int num = 0;
		int i = 0;
		for (; i < columnName.Length; i++)
		{
			if (!char.IsLetter(columnName[i]))
			{
				throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 9));
			}
			num = num * 26 + (columnName[i] - 65 + 1);
		}
		if (num > 0)
		{
			num--;
		}
		if (skipRangeCheck || num <= 16383)
		{
			return num;
		}
		throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.b("", 9));
	}

	public static string ToOneBasedString(int index)
	{
		return (index + 1).ToString();
	}

	public static int ParseZeroBasedIndex(string text)
	{
		int num = int.Parse(text);
		return --num;
	}

	public static string GetSubstring(string value, int row, int column)
	{
		return StringSplitter.ConvertR1C1ToA1(value, row, column);
	}

	public static string ExtractText(string value, int row, int column)
	{
		return StringSplitter.ConvertA1ToR1C1(value, row, column);
	}

	public static DateTime ToDateTimeValue(double value, bool is1904)
	{
		return SerialDateConverter.ToDateTime(value, is1904);
	}

	public static double ToSerialDate(DateTime value, bool is1904)
	{
		return SerialDateConverter.ToSerial(value, is1904);
	}

	public static FileFormat2 DetectFileFormat(string path)
	{
		FileStream fileStream = null;
		try
		{
			fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			if (fileStream.Length != 0L)
			{
				bool recognized = false;
				int fileFormatVersion = 0;
				FileFormat2 fileFormat = FormatDetector.DetectFormat(null, fileStream, out recognized, out fileFormatVersion);
				fileStream.Close();
				return recognized ? fileFormat : FileFormat2.Unknown;
			}
			string extension = Path.GetExtension(path);
			if (extension == null)
			{
				return FileFormat2.Unknown;
			}
			string key = extension.ToLower();
			if (LookupTables.LookupTable229 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(12);
				table.Add(RecordTableEnumerator.b("", 6), 0);
				table.Add(RecordTableEnumerator.b("", 6), 1);
				table.Add(RecordTableEnumerator.b("", 6), 2);
				table.Add(RecordTableEnumerator.b("", 6), 3);
				table.Add(RecordTableEnumerator.b("", 6), 4);
				table.Add(RecordTableEnumerator.b("", 6), 5);
				table.Add(RecordTableEnumerator.b("", 6), 6);
				table.Add(RecordTableEnumerator.b("", 6), 7);
				table.Add(RecordTableEnumerator.b("", 6), 8);
				table.Add(RecordTableEnumerator.b("", 6), 9);
				table.Add(RecordTableEnumerator.b("", 6), 10);
				table.Add(RecordTableEnumerator.b("", 6), 11);
				LookupTables.LookupTable229 = table;
			}
			int index;
			if (!LookupTables.LookupTable229.TryGetValue(key, out index))
			{
				return FileFormat2.Unknown;
			}
			switch (index)
			{
				case 0:
					return FileFormat2.Xls;
				case 1:
				case 2:
				case 4:
				case 6:
					return FileFormat2.Xlsx;
				case 3:
					return FileFormat2.Csv;
				case 5:
					return FileFormat2.Xlsm;
				case 7:
				case 8:
					return FileFormat2.Html;
				case 9:
					return FileFormat2.Xml;
				case 10:
					return FileFormat2.Ods;
				case 11:
					return FileFormat2.Xlsb;
				default:
					return FileFormat2.Unknown;
			}
		}
		finally
		{
			fileStream?.Close();
		}
	}

	public static FileFormat2 DetectFormatFromStream(Stream stream)
	{
		bool recognized = false;
		int fileFormatVersion = 0;
		FileFormat2 fileFormat = FormatDetector.DetectFormat(null, stream, out recognized, out fileFormatVersion);
		if (!recognized)
		{
			return FileFormat2.Unknown;
		}
		return fileFormat;
	}

	internal static FileFormat2 DetectFormat(string fileName, Stream stream, out bool recognized, out int fileFormatVersion)
	{
		long position = stream.Position;
		recognized = false;
		FileFormat2 result = FileFormat2.Unknown;
		BinaryReader binaryReader = new BinaryReader(stream);
		long num = binaryReader.ReadInt64();
		fileFormatVersion = (int)(num & 0xFFFF);
		stream.Seek(-8L, SeekOrigin.Current);
		if (num == -2226271756974174256L)
		{
			recognized = true;
			CompoundDocument2 document = new CompoundDocument2(stream);
			if (document.Root().FindStream(RecordTableEnumerator.b("", 2)) != null)
			{
				result = FileFormat2.Xls;
			}
			else if (document.Root().FindStream(RecordTableEnumerator.b("", 2)) != null)
			{
				result = FileFormat2.Xlsx;
			}
			else
			{
				recognized = false;
				result = FileFormat2.Unknown;
			}
			stream.Seek(position, SeekOrigin.Begin);
		}
		else if ((num & 0xFFFFFFFFL) == 67324752L)
		{
			recognized = true;
			result = FileFormat2.Xlsx;
			if (fileName == null)
			{
				MemoryStream memoryStream = new MemoryStream();
				SpreadsheetUtilities.CopyStreamPreservingPosition(stream, memoryStream);
				RecordTable6 ole = RecordTable6.fdk(memoryStream);
				if (ole.fdp(RecordTableEnumerator.b("", 2), true) != -1)
				{
					result = FileFormat2.Xlsm;
				}
				else if (ole.fdp(RecordTableEnumerator.b("", 2), true) != -1)
				{
					result = FileFormat2.Xlsb;
				}
				ole.ffj();
				memoryStream.Close();
			}
			else
			{
				string extension = Path.GetExtension(fileName);
				if (extension != null)
				{
					string key = extension.ToLower();
					if (LookupTables.LookupTable231 == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(7);
						table.Add(RecordTableEnumerator.b("", 2), 0);
						table.Add(RecordTableEnumerator.b("", 2), 1);
						table.Add(RecordTableEnumerator.b("", 2), 2);
						table.Add(RecordTableEnumerator.b("", 2), 3);
						table.Add(RecordTableEnumerator.b("", 2), 4);
						table.Add(RecordTableEnumerator.b("", 2), 5);
						table.Add(RecordTableEnumerator.b("", 2), 6);
						LookupTables.LookupTable231 = table;
					}
					int index;
					if (LookupTables.LookupTable231.TryGetValue(key, out index))
					{
						switch (index)
						{
							case 0:
								result = FileFormat2.Xlsm;
								break;
							case 1:
							case 2:
							case 3:
							case 4:
								result = FileFormat2.Xlsx;
								break;
							case 5:
							case 6:
								result = FileFormat2.Xlsb;
								break;
						}
					}
				}
			}
		}
		else
		{
			switch (SpreadsheetUtilities.DetectEncodingFromBom(stream, binaryReader, num))
			{
				case 1:
					recognized = true;
					result = FileFormat2.Csv;
					break;
				case 2:
					recognized = true;
					result = FileFormat2.Html;
					break;
			}
		}
		return result;
	}

	public static Session LoadWorkbookFromPath(string path)
	{
		FileStream fileStream = null;
		try
		{
			fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			Session session = FormatDetector.LoadWorkbookFromStream(path, fileStream);
			fileStream.Close();
			return session;
		}
		finally
		{
			fileStream?.Close();
		}
	}

	public static Session LoadWorkbook(Stream stream)
	{
		return FormatDetector.LoadWorkbookFromStream(null, stream);
	}

	internal static Session LoadWorkbookFromStream(string fileName, Stream stream)
	{
		long position = stream.Position;
		bool recognized = false;
		Session result = Session.Unknown;
		BinaryReader binaryReader = new BinaryReader(stream);
		long num = binaryReader.ReadInt64();
		int version = (int)(num & 0xFFFF);
		stream.Seek(-8L, SeekOrigin.Current);
		if (num == -2226271756974174256L)
		{
			CompoundDocument2 document = new CompoundDocument2(stream);
			if (document.Root().FindStream(RecordTableEnumerator.b("", 19)) != null)
			{
				result = Session.Xls;
			}
			else if (document.Root().FindStream(RecordTableEnumerator.b("", 19)) != null)
			{
				result = Session.Xlsx;
			}
			else if (document.Root().FindStream(RecordTableEnumerator.b("", 19)) == null)
			{
				result = Session.Unknown;
			}
			else
			{
				MemoryStream bookStream = document.Root().FindStream(RecordTableEnumerator.b("", 19));
				byte[] array = new byte[6];
				bookStream.Read(array, 0, array.Length);
				if (array[0] == 9 && array[1] == 8 && array[2] == 16 && array[3] == 0 && array[4] == 0 && array[5] == 6)
				{
					result = Session.Xls;
				}
				else
				{
					result = Session.Biff5;
				}
			}
			stream.Seek(position, SeekOrigin.Begin);
			return result;
		}
		if (version == 1033)
		{
			return Session.Biff4;
		}
		if (version == 521)
		{
			return Session.Biff3;
		}
		if (version == 9)
		{
			return Session.Biff2;
		}
		if ((num & 0xFFFFFFFFL) == 526345L)
		{
			return Session.Biff5;
		}
		if ((num & 0xFFFFFFFFL) == 67324752L)
		{
			result = Session.Xlsx;
			if (fileName == null)
			{
				MemoryStream memoryStream = new MemoryStream();
				SpreadsheetUtilities.CopyStreamPreservingPosition(stream, memoryStream);
				RecordTable6 ole = RecordTable6.fdk(memoryStream);
				if (ole.fdp(RecordTableEnumerator.b("", 19), true) != -1)
				{
					result = SheetXmlParser2.ParseDocument(ole);
				}
				else if (ole.fdp(RecordTableEnumerator.b("", 19), true) != -1)
				{
					result = Session.Xlsm;
				}
				else if (ole.fdp(RecordTableEnumerator.b("", 19), true) != -1)
				{
					result = Session.Xlsb;
				}
				else if (ole.fdp(RecordTableEnumerator.b("", 19), true) != -1)
				{
					result = Session.Ods;
				}
				else if (ole.fdp(RecordTableEnumerator.b("", 19), true) != -1)
				{
					result = Session.Ots;
				}
				else
				{
					result = Session.Unknown;
				}
				ole.ffj();
				memoryStream.Close();
			}
			else
			{
				string extension = Path.GetExtension(fileName);
				if (extension != null)
				{
					string key = extension.ToLower();
					if (LookupTables.LookupTable230 == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(8);
						table.Add(RecordTableEnumerator.b("", 19), 0);
						table.Add(RecordTableEnumerator.b("", 19), 1);
						table.Add(RecordTableEnumerator.b("", 19), 2);
						table.Add(RecordTableEnumerator.b("", 19), 3);
						table.Add(RecordTableEnumerator.b("", 19), 4);
						table.Add(RecordTableEnumerator.b("", 19), 5);
						table.Add(RecordTableEnumerator.b("", 19), 6);
						table.Add(RecordTableEnumerator.b("", 19), 7);
						LookupTables.LookupTable230 = table;
					}
					int index;
					if (LookupTables.LookupTable230.TryGetValue(key, out index))
					{
						switch (index)
						{
							case 0:
								result = Session.Xlsm;
								break;
							case 1:
								result = Session.Xlsx;
								break;
							case 2:
								result = Session.Xltx;
								break;
							case 3:
								result = Session.Xltm;
								break;
							case 4:
								result = Session.Xlam;
								break;
							case 5:
							case 6:
								result = Session.Xlsb;
								break;
							case 7:
								result = Session.Unknown;
								break;
						}
					}
				}
			}
			return result;
		}
		if ((num & 0xFFFFFFFFL) == 1178882085L)
		{
			return Session.Pdf;
		}
		if (SpreadsheetUtilities.DetectEncodingFromBom(stream, binaryReader, num) == 1)
		{
			recognized = true;
			result = Session.Csv;
		}
		if (!recognized && fileName != null)
		{
			string extension = Path.GetExtension(fileName);
			if (extension != null)
			{
				string key = extension.ToLower();
				if (key == RecordTableEnumerator.b("", 19))
				{
					return Session.Html;
				}
				if (key == RecordTableEnumerator.b("", 19))
				{
					return Session.Xml;
				}
			}
		}
		return result;
	}

	internal static bool EvaluationMode
	{
		get
		{
			return XlsWorkbookLoader.HasPendingPath;
		}
	}

	public static string LicenseName
	{
		get
		{
			return XlsWorkbookLoader.GetPendingPath();
		}
		set
		{
			XlsWorkbookLoader.SetPendingPath(value);
			new XlsWorkbookLoader(true);
		}
	}

	public static ArrayList PendingItems
	{
		get
		{
			return XlsWorkbookLoader.SearchDirectories;
		}
		set
		{
			XlsWorkbookLoader.SearchDirectories = value;
			new XlsWorkbookLoader(true);
		}
	}

	public static ArrayList CompletedItems
	{
		get
		{
			return XlsWorkbookLoader.SearchDirectories;
		}
		set
		{
			XlsWorkbookLoader.SearchDirectories = value;
			new XlsWorkbookLoader(true);
		}
	}

	public static string PendingKey
	{
		get
		{
			return pendingKey;
		}
		set
		{
			pendingKey = value;
		}
	}

	public static string PendingName
	{
		get
		{
			return pendingName;
		}
		set
		{
			pendingName = value;
		}
	}

	public static string PendingValue
	{
		get
		{
			return pendingValue;
		}
		set
		{
			pendingValue = value;
		}
	}

#if MELLARIO_COLORFLATTENER // named by nothing built; ColorFlattener.cs is out (see the project file).
	public static Color[] GetThemeColors(Workbook2 workbook)
	{
		return ColorFlattener.ToColorArray(workbook);
	}
#endif

	public static void ApplyBorderStyles(string name, int minCount, int maxCount, ExportFormat[] formats, ExportFormat returnFormat)
	{
		OperandKind[] array = new OperandKind[formats.Length];
		for (int i = 0; i < array.Length; i++)
		{
			switch (formats[i])
			{
			case ExportFormat.Reference:
				array[i] = OperandKind.Reference;
				break;
			case ExportFormat.Value:
				array[i] = OperandKind.Value;
				break;
			case ExportFormat.Array:
				array[i] = OperandKind.Array;
				break;
			}
		}
		OperandKind kind = OperandKind.Value;
		switch (returnFormat)
		{
		case ExportFormat.Reference:
			kind = OperandKind.Reference;
			break;
		case ExportFormat.Array:
			kind = OperandKind.Array;
			break;
		}
		RecordDefinition.RegisterRecord(name, minCount, maxCount, array, kind);
	}
}
