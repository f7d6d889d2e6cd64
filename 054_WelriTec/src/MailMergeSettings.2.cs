/*
 * Holds mail merge settings: a delimiter, an enabled flag, the data source's path, name, type and
 * address, plus collections of merge fields and recipient data. The string and collection
 * properties reject null with ArgumentNullException, so those fields start as empty strings or
 * empty collections and never become null. Clone returns a copy whose two collections are rebuilt
 * from clones of each item.
 */
using System;

#nullable disable

internal class MailMergeSettings
{
	private char delimiter;

	private bool isEnabled;

	private string dataSourcePath = "";

	private string dataSourceName = "";

	private WelriTec.OdsoDataSourceType dataSourceType = WelriTec.OdsoDataSourceType.None;

	private string sourceAddress = "";

	private MergeFieldCollection mergeFields = new MergeFieldCollection();

	private WelriTec.OdsoRecipientDataCollection recipients = new WelriTec.OdsoRecipientDataCollection();

	public MailMergeSettings()
	{
	}

	public MailMergeSettings Clone()
	{
		// MemberwiseClone copies the char, bool, enum and string fields, and strings may be shared
		// because they are immutable. The two collections would be shared too, so both are
		// replaced below.
		MailMergeSettings obj = (MailMergeSettings)MemberwiseClone();
		obj.mergeFields = new MergeFieldCollection();
		// foreach casts each item to MailMergeDataSource, so an item of any other type throws
		// InvalidCastException.
		foreach (MailMergeDataSource item in mergeFields)
		{
			obj.mergeFields.Add(item.Clone());
		}
		obj.recipients = new WelriTec.OdsoRecipientDataCollection();
		foreach (WelriTec.OdsoRecipientData item2 in recipients)
		{
			obj.recipients.Add(item2.Clone());
		}
		return obj;
	}

	public char Delimiter
	{
		get
		{
			return delimiter;
		}
		set
		{
			delimiter = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public string DataSourcePath
	{
		get
		{
			return dataSourcePath;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(WelriTec.BookmarkStart.b("֍ء\u0620ؠؚ\u061cػ؞ؚ\u061cعلػلػ\u061bلػلػ\u061bلػلػ\u061bلػلػ\u061bؕػ؞ؙؠؙؚٞٝؠ", 11));
			}
			dataSourcePath = value;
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
			if (value == null)
			{
				throw new ArgumentNullException(WelriTec.BookmarkStart.b("؋ف\u061aؠؚ\u061cػ؞ؚ\u061cعلػلػ\u061bلػلػ\u061bلػلػ\u061bلػلػ\u061bؕػ؞ؙؠؙؚٞٝؠ", 0));
			}
			dataSourceName = value;
		}
	}

	public WelriTec.OdsoDataSourceType DataSourceType
	{
		get
		{
			return dataSourceType;
		}
		set
		{
			dataSourceType = value;
		}
	}

	public string SourceAddress
	{
		get
		{
			return sourceAddress;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(WelriTec.BookmarkStart.b("Ǔǧ", 13));
			}
			sourceAddress = value;
		}
	}

	public MergeFieldCollection MergeFields
	{
		get
		{
			return mergeFields;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(WelriTec.BookmarkStart.b("؇ـ؅Ǔٍܟࠏܙٔؠؙؚٞٝؠ", 0));
			}
			// Stores the caller's collection itself, so later changes made through that reference
			// show up here.
			mergeFields = value;
		}
	}

	public WelriTec.OdsoRecipientDataCollection Recipients
	{
		get
		{
			return recipients;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(WelriTec.BookmarkStart.b("֍ء\u0620ؠؚ\u061cػ؞ؚ\u061cعلػلػ\u061bلػلػ\u061bلػلػ\u061bلػلػ\u061bԒ؞؈ؚ؝ٗٞٓٛ؝", 11));
			}
			recipients = value;
		}
	}
}
