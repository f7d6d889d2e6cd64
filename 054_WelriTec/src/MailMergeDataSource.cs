/*
 * Holds settings for one data source: an index, an enabled flag, a locale (en_US by default),
 * source and query strings (empty by default) and a field-mapping type. SetIndex throws on a
 * negative index, and SetSource and SetQuery pass their value through a null check before storing
 * it. Clone returns a member-wise copy.
 */
using WelriTec;
using System;

internal class MailMergeDataSource
{
	private int index;

	private bool isEnabled;

	private LocaleIDs locale = LocaleIDs.en_US;

	private string source = "";

	private string query = "";

	private OdsoFieldMappingType mappingType = OdsoFieldMappingType.Null;

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		if (!IsValidIndex(value))
		{
			throw new ArgumentOutOfRangeException("value");
		}
		index = value;
	}

	internal bool GetIsEnabled()
	{
		return isEnabled;
	}

	internal void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	internal LocaleIDs GetLocale()
	{
		return locale;
	}

	internal void SetLocale(LocaleIDs value)
	{
		locale = value;
	}

	public string GetSource()
	{
		return source;
	}

	public void SetSource(string value)
	{
		Utilities2.ThrowIfNull(value, "value");
		source = value;
	}

	public string GetQuery()
	{
		return query;
	}

	public void SetQuery(string value)
	{
		Utilities2.ThrowIfNull(value, "value");
		query = value;
	}

	public OdsoFieldMappingType GetMappingType()
	{
		return mappingType;
	}

	public void SetMappingType(OdsoFieldMappingType value)
	{
		mappingType = value;
	}

	public MailMergeDataSource()
	{
	}

	/// <summary>
	/// MemberwiseClone copies each field one for one; the two strings are shared with the copy,
	/// which is harmless because strings are immutable.
	/// </summary>
	public MailMergeDataSource Clone()
	{
		return (MailMergeDataSource)MemberwiseClone();
	}

	/// <summary>
	/// Unlike SetIndex, a negative value is ignored instead of throwing, so the previous index
	/// stays in place.
	/// </summary>
	internal void AssignIndex(int value)
	{
		if (IsValidIndex(value))
		{
			index = value;
		}
	}

	private static bool IsValidIndex(int value)
	{
		return value >= 0;
	}
}
