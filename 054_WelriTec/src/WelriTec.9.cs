using WelriTec;
using WelriTec.Documents;
using WelriTec.Reporting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal class TextPair
{
	private string first;

	private string second;

	[SpecialName]
	internal string First()
	{
		return first;
	}

	[SpecialName]
	internal void SetFirst(string A_0)
	{
		first = A_0;
	}

	[SpecialName]
	internal string Second()
	{
		return second;
	}

	[SpecialName]
	internal void SetSecond(string A_0)
	{
		second = A_0;
	}
}
internal partial class FormatHelper
{
	private static readonly char[] hashChars;

	private FormatHelper()
	{
	}

	internal static string ReplaceLevelPlaceholders(string A_0)
	{
		for (int i = 0; i < 9; i++)
		{
			A_0 = A_0.Replace(((char)i).ToString(), FormatLevelPlaceholder(i));
		}
		return A_0;
	}

	internal static string BuildListPattern(CountTarget A_0)
	{
		string s = A_0.GetNumberText();
		int[] array = A_0.GetLevelNumbers();
		ListPatternType[] array2 = A_0.GetPatternTypes();
		StringBuilder stringBuilder = new StringBuilder();
		int j = 0;
		int num = 0;
		while (j < s.Length)
		{
			stringBuilder.Append(FormatLevelPlaceholder(s[j++]));
			stringBuilder.Append(BookmarkStart.b("", 1));
			stringBuilder.Append(sprẬ.ᜍ(array[num]));
			stringBuilder.Append(BookmarkStart.b("", 1));
			stringBuilder.Append(sprẬ.ᜍ((int)array2[num]));
			stringBuilder.Append(BookmarkStart.b("", 1));
			if (j < s.Length)
			{
				char c = s[j];
				if (c > 8)
				{
					stringBuilder.Append(c);
					j++;
				}
			}
			num++;
		}
		return stringBuilder.ToString();
	}

	internal static string FormatLevelPlaceholder(int A_0)
	{
		string result = string.Format(BookmarkStart.b("", 18), A_0 + 1);
		return result;
	}

	internal static string JoinNumbers(int[] A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < A_0.Length; i++)
		{
			stringBuilder.Append(sprẬ.ᜍ(A_0[i]));
			stringBuilder.Append(',');
		}
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Length--;
		}
		return stringBuilder.ToString();
	}

	internal static string FormatBytes(byte[] A_0, int A_1)
	{
		return SupportUtils.FormatHex(A_0, A_1, 4, true);
	}

	internal static string ToHexString(int A_0)
	{
		return sprẬ.ᜀ(A_0);
	}

	internal static string ToHexString(object A_0)
	{
		if (A_0 is int)
		{
			return sprẬ.ᜀ((int)A_0);
		}
		return null;
	}

	internal static int ParseValue(string A_0)
	{
		return sprẬ.ᜃ(A_0);
	}

	internal static int ParseHex(string A_0)
	{
		return sprẬ.ᜄ(A_0);
	}

	internal static int ParseHexInt32(string A_0)
	{
		if (A_0.Length != 8 && SupportUtils.IsAllDigits(A_0))
		{
			return (int)(sprẬ.ᜅ(A_0) & 0xFFFFFFFFL);
		}
		return ParseHex(A_0);
	}

	internal static void WriteHexBytes(string A_0, byte[] A_1, int A_2)
	{
		for (int i = 0; i < A_0.Length; i += 2)
		{
			A_1[A_2++] = (byte)sprẬ.ᜄ(A_0.Substring(i, 2));
		}
	}

	internal static void WriteHexBytesReversed(string A_0, byte[] A_1, int A_2)
	{
		A_2 += A_0.Length / 2 - 1;
		for (int i = 0; i < A_0.Length; i += 2)
		{
			A_1[A_2--] = (byte)sprẬ.ᜄ(A_0.Substring(i, 2));
		}
	}

	internal static string ColorToHex(Color A_0)
	{
		if (A_0.IsEmpty)
		{
			return BookmarkStart.b("", 13);
		}
		return sprẬ.ᜀ(A_0.ToArgb()).Substring(2);
	}

	internal static Color ParseColor(string A_0)
	{
		A_0 = A_0.ToLower();
		if (A_0 == BookmarkStart.b("", 12))
		{
			return Color.Empty;
		}
		A_0 = A_0.Trim(hashChars);
		if (IsHexColor(A_0))
		{
			return ParseRgb(A_0);
		}
		return Color.FromName(A_0);
	}

	private static Color ParseRgb(string A_0)
	{
		int num = ParseHex(A_0);
		int red = (num & 0xFF0000) >> 16;
		int green = (num & 0xFF00) >> 8;
		int num2 = num & 0xFF;
		return Color.FromArgb(red, green, num2);
	}

	private static bool IsHexColor(string A_0)
	{
		if (A_0.Length == 6)
		{
			for (int i = 0; i < A_0.Length; i++)
			{
				if (!SupportUtils.IsHexDigit(A_0[i]))
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	internal static string FormatVersion(int A_0)
	{
		int num = A_0 >> 16;
		int num2 = A_0 % 65536;
		string text = sprẬ.ᜍ(num);
		return string.Format(BookmarkStart.b("", 11), text, sprẬ.ᜉ(num2));
	}

	internal static int ParseVersion(string A_0)
	{
		int result = 0;
		if (SupportUtils.HasText(A_0))
		{
			string[] array = A_0.Split('.');
			int num = sprẬ.ᜑ(array[0]);
			int num2 = 0;
			if (array.Length > 1)
			{
				num2 = sprẬ.ᜑ(array[1]);
			}
			result = (num << 16) | num2;
		}
		return result;
	}

	internal static string BytesToString(byte[] A_0)
	{
		return Base64Lines.WrapBase64(A_0, BookmarkStart.b("", 7));
	}

	internal static int ParseTrailingNumber(string A_0)
	{
		if (!SupportUtils.HasText(A_0))
		{
			return int.MinValue;
		}
		int num = A_0.Length - 1;
		while (num >= 0 && A_0[num] >= '0' && A_0[num] <= '9')
		{
			num--;
		}
		return sprẬ.ᜊ(A_0.Substring(num + 1));
	}

	static FormatHelper()
	{
		hashChars = new char[1]
		{
			'#'
		};
	}
}
#if WELRITEC_DATATABLEROWSENUMERATOR_UNUSED // DataTableRowsEnumerator (mail-merge rows over a DataTable/DataRow): named by no built file
internal partial class DataTableRowsEnumerator : IRowsEnumerator
{
	private DataTable table;

	private DataRow row;

	private string[] columnNames;

	private string groupName;

	private IEnumerator items;

	private Type itemType;

	private int itemCount;

	private int currentIndex = -1;

	int IRowsEnumerator.CurrentRowIndex => currentIndex;

	int IRowsEnumerator.RowsCount
	{
		get
		{
			if (table != null)
			{
				return table.Rows.Count;
			}
			if (itemCount == 0 && row != null)
			{
				if (row.ItemArray != null && row.ItemArray.Length > 0)
				{
					return 1;
				}
			}
			return itemCount;
		}
	}

	string IRowsEnumerator.TableName
	{
		get
		{
			if (table != null)
			{
				return table.TableName;
			}
			return groupName;
		}
	}

	bool IRowsEnumerator.IsEnd => currentIndex >= ᜃ();

	bool IRowsEnumerator.IsLast => currentIndex >= ᜃ() - 1;

	[SpecialName]
	protected object GetCurrentItem()
	{
		if (currentIndex >= ᜃ())
		{
			return null;
		}
		if (items != null)
		{
			items.Reset();
			for (int i = 0; i <= currentIndex; i++)
			{
				items.MoveNext();
			}
			return items.Current;
		}
		if (table != null)
		{
			return table.Rows[currentIndex];
		}
		return row;
	}

	public DataTableRowsEnumerator(DataTable A_0)
	{
		table = A_0;
		LoadColumnNames(table);
	}

	public DataTableRowsEnumerator(DataRow A_0)
	{
		row = A_0;
		LoadColumnNames(A_0.Table);
	}

	public void Reset()
	{
		currentIndex = -1;
	}

	public bool NextRow()
	{
		if (currentIndex < ᜃ())
		{
			currentIndex++;
		}
		return !ᜅ();
	}

	public object GetCellValue(string A_0)
	{
		if (GetCurrentItem() is DataRow)
		{
			return (GetCurrentItem() as DataRow)[A_0];
		}
		if (GetCurrentItem() != null)
		{
			PropertyInfo[] properties = itemType.GetProperties();
			for (int i = 0; i < properties.Length; i++)
			{
				PropertyInfo propertyInfo = properties[i];
				if (propertyInfo.Name == A_0)
				{
					return propertyInfo.GetValue(GetCurrentItem(), null);
				}
			}
		}
		return null;
	}

	string[] IRowsEnumerator.ColumnNames => columnNames;

	private void LoadColumnNames(DataTable A_0)
	{
		columnNames = new string[A_0.Columns.Count];
		for (int i = 0; i < columnNames.Length; i++)
		{
			columnNames[i] = A_0.Columns[i].ColumnName;
		}
	}

	public DataTableRowsEnumerator(MailMergeDataTable A_0)
	{
		groupName = A_0.GroupName;
		A_0.SourceData.Reset();
		A_0.SourceData.MoveNext();
		items = A_0.SourceData;
		try
		{
			itemType = items.Current.GetType();
			LoadPropertyNames(items);
		}
		catch
		{
			itemType = null;
			columnNames = null;
		}
		CountItems();
	}

	private void LoadPropertyNames(IEnumerator A_0)
	{
		List<string> list = new List<string>();
		PropertyInfo[] properties = itemType.GetProperties();
		for (int i = 0; i < properties.Length; i++)
		{
			list.Add(properties[i].Name);
		}
		columnNames = list.ToArray();
	}

	private void CountItems()
	{
		items.Reset();
		while (items.MoveNext())
		{
			itemCount++;
		}
		items.Reset();
	}
}
#endif
internal class MailMergeOptions
{
	private int recordIndex;

	private bool flagged;

	private LocaleIDs localeId = LocaleIDs.en_US;

	private string primaryField = "";

	private string secondaryField = "";

	private OdsoFieldMappingType mappingType = OdsoFieldMappingType.Null;

	public MailMergeOptions()
	{
	}

	public MailMergeOptions Clone()
	{
		return (MailMergeOptions)MemberwiseClone();
	}

	[SpecialName]
	public int RecordIndex()
	{
		return recordIndex;
	}

	[SpecialName]
	public void SetRecordIndex(int A_0)
	{
		if (!IsValidRecordIndex(A_0))
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 15));
		}
		recordIndex = A_0;
	}

	internal void SetRecordIndexIfValid(int A_0)
	{
		if (IsValidRecordIndex(A_0))
		{
			recordIndex = A_0;
		}
	}

	private static bool IsValidRecordIndex(int A_0)
	{
		return A_0 >= 0;
	}

	[SpecialName]
	internal bool Flagged()
	{
		return flagged;
	}

	[SpecialName]
	internal void SetFlagged(bool A_0)
	{
		flagged = A_0;
	}

	[SpecialName]
	internal LocaleIDs LocaleId()
	{
		return localeId;
	}

	[SpecialName]
	internal void SetLocaleId(LocaleIDs A_0)
	{
		localeId = A_0;
	}

	[SpecialName]
	public string PrimaryField()
	{
		return primaryField;
	}

	[SpecialName]
	public void SetPrimaryField(string A_0)
	{
		SupportUtils.ThrowIfNull((object)A_0, BookmarkStart.b("", 10));
		primaryField = A_0;
	}

	[SpecialName]
	public string SecondaryField()
	{
		return secondaryField;
	}

	[SpecialName]
	public void SetSecondaryField(string A_0)
	{
		SupportUtils.ThrowIfNull((object)A_0, BookmarkStart.b("", 12));
		secondaryField = A_0;
	}

	[SpecialName]
	public OdsoFieldMappingType MappingType()
	{
		return mappingType;
	}

	[SpecialName]
	public void SetMappingType(OdsoFieldMappingType A_0)
	{
		mappingType = A_0;
	}
}
