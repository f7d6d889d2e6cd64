/*
 * Holds mail merge configuration in private fields exposed through paired getter and setter
 * methods, with no checks beyond rejecting null strings and null options. Every string field
 * starts as "" and its setter throws ArgumentNullException on null, so those getters never return
 * null. Clone gives the copy its own MailMergeOptions, while other fields are copied by value or
 * share immutable strings. HasNoDataType reads the main document type and data type together, and
 * Reset sets both.
 */
using System;

internal class MailMergeSettings
{
	private WelriTec.MailMergeDestination destination;

	private bool isMerging;

	private int startRecord = 1;

	private string dataSource = "";

	private WelriTec.MailMergeCheckErrors checkErrors = WelriTec.MailMergeCheckErrors.PauseOnError;

	private string connectionString = "";

	private string tableName = "";

	private WelriTec.MailMergeDataType dataType = WelriTec.MailMergeDataType.None;

	private bool isLocked = false;

	private bool isPreviewing = false;

	private string headerSource = "";

	private string sortField = "";

	private WelriTec.MailMergeMainDocumentType mainDocumentType;

	/// <summary>
	/// Never null: created in the constructor, replaced only through a null-checked setter, and
	/// cloned per instance by Clone.
	/// </summary>
	private MailMergeOptions options;

	private string outputFolder = "";

	/// <summary>
	/// No setter here changes it; callers set it explicitly.
	/// </summary>
	private bool isDirty = false;

	private WelriTec.MailMergeLegacySeparator legacyFieldSeparator = WelriTec.MailMergeLegacySeparator.Tab;

	private WelriTec.MailMergeLegacySeparator legacyRecordSeparator = WelriTec.MailMergeLegacySeparator.Enter;

	private WelriTec.MailMergeLegacySeparator legacyFieldEnd = WelriTec.MailMergeLegacySeparator.Tab;

	private WelriTec.MailMergeLegacySeparator legacyRecordEnd = WelriTec.MailMergeLegacySeparator.Enter;

	/// <summary>
	/// True when the main document type is the enum's zero value, which the field holds until set,
	/// or when the data type is None; a new instance therefore returns true.
	/// </summary>
	internal bool HasNoDataType()
	{
		if (MainDocumentType() != 0)
		{
			return DataType() == WelriTec.MailMergeDataType.None;
		}
		return true;
	}

	/// <summary>
	/// Afterwards HasNoDataType returns true because the data type is None.
	/// </summary>
	public void Reset()
	{
		MainDocumentType(WelriTec.MailMergeMainDocumentType.NotAMergeDocument);
		DataType(WelriTec.MailMergeDataType.None);
	}

	public MailMergeSettings Clone()
	{
		// MemberwiseClone alone would leave both instances sharing one options object, so edits
		// made through either Options() would show in the other.
		MailMergeSettings clone = (MailMergeSettings)MemberwiseClone();
		clone.options = options.Clone();
		return clone;
	}

	public MailMergeSettings()
	{
		options = new MailMergeOptions();
	}

	public int StartRecord()
	{
		return startRecord;
	}

	/// <summary>
	/// Stored as given, with no range check; the default is 1.
	/// </summary>
	public void StartRecord(int A_0)
	{
		startRecord = A_0;
	}

	public string DataSource()
	{
		return dataSource;
	}

	public void DataSource(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr.ᜀ(-1950104630));
		}
		dataSource = A_0;
	}

	public WelriTec.MailMergeCheckErrors CheckErrors()
	{
		return checkErrors;
	}

	public void CheckErrors(WelriTec.MailMergeCheckErrors A_0)
	{
		checkErrors = A_0;
	}

	public string ConnectionString()
	{
		return connectionString;
	}

	public void ConnectionString(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr.ᜀ(728125052));
		}
		connectionString = A_0;
	}

	public string TableName()
	{
		return tableName;
	}

	public void TableName(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr.ᜀ(1512584518));
		}
		tableName = A_0;
	}

	public WelriTec.MailMergeDataType DataType()
	{
		return dataType;
	}

	public void DataType(WelriTec.MailMergeDataType A_0)
	{
		dataType = A_0;
	}

	public WelriTec.MailMergeDestination Destination()
	{
		return destination;
	}

	public void Destination(WelriTec.MailMergeDestination A_0)
	{
		destination = A_0;
	}

	public bool IsMerging()
	{
		return isMerging;
	}

	public void IsMerging(bool A_0)
	{
		isMerging = A_0;
	}

	public string HeaderSource()
	{
		return headerSource;
	}

	public void HeaderSource(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr.ᜀ(1781505973));
		}
		headerSource = A_0;
	}

	public bool IsLocked()
	{
		return isLocked;
	}

	public void IsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	public bool IsPreviewing()
	{
		return isPreviewing;
	}

	public void IsPreviewing(bool A_0)
	{
		isPreviewing = A_0;
	}

	public string SortField()
	{
		return sortField;
	}

	public void SortField(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr.ᜀ(-1950104630));
		}
		sortField = A_0;
	}

	public WelriTec.MailMergeMainDocumentType MainDocumentType()
	{
		return mainDocumentType;
	}

	public void MainDocumentType(WelriTec.MailMergeMainDocumentType A_0)
	{
		mainDocumentType = A_0;
	}

	/// <summary>
	/// Returns the live object, so changes made to it apply to this instance.
	/// </summary>
	public MailMergeOptions Options()
	{
		return options;
	}

	public void Options(MailMergeOptions A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr.ᜀ(1781507341));
		}
		options = A_0;
	}

	public string OutputFolder()
	{
		return outputFolder;
	}

	public void OutputFolder(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr.ᜀ(728125052));
		}
		outputFolder = A_0;
	}

	public bool IsDirty()
	{
		return isDirty;
	}

	public void IsDirty(bool A_0)
	{
		isDirty = A_0;
	}

	internal WelriTec.MailMergeLegacySeparator LegacyFieldSeparator()
	{
		return legacyFieldSeparator;
	}

	internal void LegacyFieldSeparator(WelriTec.MailMergeLegacySeparator A_0)
	{
		legacyFieldSeparator = A_0;
	}

	internal WelriTec.MailMergeLegacySeparator LegacyRecordSeparator()
	{
		return legacyRecordSeparator;
	}

	internal void LegacyRecordSeparator(WelriTec.MailMergeLegacySeparator A_0)
	{
		legacyRecordSeparator = A_0;
	}

	internal WelriTec.MailMergeLegacySeparator LegacyFieldEnd()
	{
		return legacyFieldEnd;
	}

	internal void LegacyFieldEnd(WelriTec.MailMergeLegacySeparator A_0)
	{
		legacyFieldEnd = A_0;
	}

	internal WelriTec.MailMergeLegacySeparator LegacyRecordEnd()
	{
		return legacyRecordEnd;
	}

	internal void LegacyRecordEnd(WelriTec.MailMergeLegacySeparator A_0)
	{
		legacyRecordEnd = A_0;
	}
}
