/*
 * Holds mail merge settings as fields behind accessors. The string setters and the Mappings setter
 * throw ArgumentNullException on null, while the enum, bool and int setters store any value.
 * IsDataTypeNone and ResetMergeState link the main document type to the data type. Clone copies
 * every field and then gives the copy its own FieldMapping from mappings.Clone().
 */
using System;

using WelriTec;

internal class MailMergeOptions
{
	/// <summary>
	/// Fields with no initializer start at their type's default: false for the bools and the zero
	/// value for the enums.
	/// </summary>
	private MailMergeDestination destination;
	private bool suppressEmptyFields;
	private bool useSeparateFile = false;
	private bool keepLinks = false;
	private MailMergeMainDocumentType mainDocumentType;
	private bool clearOnMerge = false;
	/// <summary>
	/// Starts at 1, and the setter accepts any integer without a range check.
	/// </summary>
	private int formatVersion = 1;
	private string dataSourceName = "";
	private MailMergeCheckErrors checkErrors = 
		MailMergeCheckErrors.PauseOnError;
	private string queryText = "";
	private string headerFileName = "";
	private MailMergeDataType dataType = MailMergeDataType.None;
	private string sqlStatement = "";
	private string targetFileName = "";
	private FieldMapping mappings = new FieldMapping();
	private string recordFilter = "";
	/// <summary>
	/// The four legacy separators default in pairs: data and header use Tab, record and field use
	/// Enter.
	/// </summary>
	private MailMergeLegacySeparator legacyDataSeparator = MailMergeLegacySeparator.Tab;
	private MailMergeLegacySeparator legacyRecordSeparator = 
		MailMergeLegacySeparator.Enter;
	private MailMergeLegacySeparator legacyHeaderSeparator = MailMergeLegacySeparator.Tab;
	private MailMergeLegacySeparator legacyFieldSeparator = 
		MailMergeLegacySeparator.Enter;

	/// <summary>
	/// A document of type NotAMergeDocument yields true whatever DataType holds. For any other main
	/// type, the result is true only when DataType is None.
	/// </summary>
	internal bool IsDataTypeNone
	{
		get
		{
			if (MainDocumentType != MailMergeMainDocumentType.NotAMergeDocument)
			{
				return DataType == MailMergeDataType.None;
			}

			return true;
		}
	}

	public void ResetMergeState()
	{
		// After this call, IsDataTypeNone returns true through its first branch.
		MainDocumentType = MailMergeMainDocumentType.NotAMergeDocument;
		DataType = MailMergeDataType.None;
	}

	public MailMergeOptions Clone()
	{
		// MemberwiseClone copies the strings, enums and the mappings reference as they are. The
		// next line replaces that reference so the copy does not hold the same FieldMapping object
		// as the original.
		MailMergeOptions copy = (MailMergeOptions)MemberwiseClone();

		copy.mappings = mappings.Clone();

		return copy;
	}

	public int FormatVersion
	{
		get { return formatVersion; }
		set { formatVersion = value; }
	}

	public string DataSourceName
	{
		get { return dataSourceName; }
		set
		{
			// Null is rejected, but an empty string is accepted; an empty string is also the
			// initial value.
			if (value == null)
			{
				throw new ArgumentNullException(Strings.DATASOURCE);
			}

			dataSourceName = value;
		}
	}

	public MailMergeCheckErrors CheckErrors
	{
		get { return checkErrors; }
		set { checkErrors = value; }
	}

	public string QueryText
	{
		get { return queryText; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.HEADERSOURCE);
			}

			queryText = value;
		}
	}

	public string HeaderFileName
	{
		get { return headerFileName; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.firstFields);
			}

			headerFileName = value;
		}
	}

	public MailMergeDataType DataType
	{
		get { return dataType; }
		set { dataType = value; }
	}

	public MailMergeDestination Destination
	{
		get { return destination; }
		set { destination = value; }
	}

	public bool SuppressEmptyFields
	{
		get { return suppressEmptyFields; }
		set { suppressEmptyFields = value; }
	}

	public string SqlStatement
	{
		get { return sqlStatement; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.MAILSUBJECT);
			}

			sqlStatement = value;
		}
	}

	public bool UseSeparateFile
	{
		get { return useSeparateFile; }
		set { useSeparateFile = value; }
	}

	public bool KeepLinks
	{
		get { return keepLinks; }
		set { keepLinks = value; }
	}

	public string TargetFileName
	{
		get { return targetFileName; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.MERGEFROM);
			}

			targetFileName = value;
		}
	}

	public MailMergeMainDocumentType MainDocumentType
	{
		get { return mainDocumentType; }
		set { mainDocumentType = value; }
	}

	public FieldMapping Mappings
	{
		// The getter returns the stored object itself, so changes made through it affect this
		// instance.
		get { return mappings; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.foundFields);
			}

			mappings = value;
		}
	}

	public string RecordFilter
	{
		get { return recordFilter; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.NOMATCHUNK);
			}

			recordFilter = value;
		}
	}

	public bool ClearOnMerge
	{
		get { return clearOnMerge; }
		set { clearOnMerge = value; }
	}

	/// <summary>
	/// The legacy separator settings are internal and, unlike the string settings, have no null
	/// checks.
	/// </summary>
	internal MailMergeLegacySeparator LegacyDataSeparator
	{
		get { return legacyDataSeparator; }
		set { legacyDataSeparator = value; }
	}

	internal MailMergeLegacySeparator LegacyRecordSeparator
	{
		get { return legacyRecordSeparator; }
		set { legacyRecordSeparator = value; }
	}

	internal MailMergeLegacySeparator LegacyHeaderSeparator
	{
		get { return legacyHeaderSeparator; }
		set { legacyHeaderSeparator = value; }
	}

	internal MailMergeLegacySeparator LegacyFieldSeparator
	{
		get { return legacyFieldSeparator; }
		set { legacyFieldSeparator = value; }
	}
}
