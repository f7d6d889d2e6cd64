/// <summary>
/// Holds a record number, a data-link flag, a locale defaulting to en_US, data source and table
/// names defaulting to empty, and a field mapping type defaulting to Null. The public RecordNumber
/// setter throws on a negative value, while ApplyRecordNumber uses the same check but keeps the old
/// value. Both name setters pass the value to a StringHelper check before storing it.
/// </summary>
internal class OdsoFieldMapData
{
	private int recordNumber;

	private bool isDataLinked;

	private WelriTec.LocaleIDs locale = WelriTec.LocaleIDs.en_US;

	private string dataSourceName = "";

	private string tableName = "";

	private WelriTec.OdsoFieldMappingType fieldMappingType = WelriTec.OdsoFieldMappingType.Null;

	public OdsoFieldMapData()
	{
	}

	/// <summary>
	/// The memberwise copy is independent of the source because every field is a value type or an
	/// immutable string.
	/// </summary>
	public OdsoFieldMapData Clone()
	{
		return (OdsoFieldMapData)MemberwiseClone();
	}

	public int RecordNumber
	{
		get
		{
			return recordNumber;
		}
		set
		{
			int a = 4;
			if (!IsValidRecordNumber(value))
			{
				throw new System.ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("\be㐌䂎\x9850搒䘔ሖ愘㠚伜", a));
			}
			recordNumber = value;
		}
	}

	internal void ApplyRecordNumber(int value)
	{
		if (IsValidRecordNumber(value))
		{
			recordNumber = value;
		}
	}

	private static bool IsValidRecordNumber(int value)
	{
		// Zero is accepted, so only negatives such as -1 fail.
		return value >= 0;
	}

	internal bool IsDataLinked
	{
		get
		{
			return isDataLinked;
		}
		set
		{
			isDataLinked = value;
		}
	}

	internal WelriTec.LocaleIDs Locale
	{
		get
		{
			return locale;
		}
		set
		{
			locale = value;
		}
	}

	public string DataSourceName
	{
		get
		{
			return dataSourceName;
		}
		set
		{
			int a = 12;
			StringHelper.ᜀ(value, WelriTec.Collections.ColumnCollection.b("㈩倫伭唯", a));
			dataSourceName = value;
		}
	}

	public string TableName
	{
		get
		{
			return tableName;
		}
		set
		{
			int a = 4;
			StringHelper.ᜀ(value, WelriTec.Collections.ColumnCollection.b("\x1fⰡⴣ㼥", a));
			tableName = value;
		}
	}

	public WelriTec.OdsoFieldMappingType FieldMappingType
	{
		get
		{
			return fieldMappingType;
		}
		set
		{
			fieldMappingType = value;
		}
	}
}
