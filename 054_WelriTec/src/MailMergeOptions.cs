/// <summary>
/// Holds mail-merge settings: an index that cannot be set negative, an enabled flag, a locale
/// defaulting to en_US, two texts that start empty and never become null, and a mapping type.
/// SetIndex throws on a negative value, while SetIndexUnchecked keeps the old value. Clone makes a
/// memberwise copy, and because every field is a value type or a string, the copy's setters leave
/// the original unchanged.
/// </summary>
internal class MailMergeOptions
{
	private int index;

	private bool enabled;

	private WelriTec.LocaleIDs locale = WelriTec.LocaleIDs.en_US;

	private string primaryText = "";

	private string secondaryText = "";

	private WelriTec.OdsoFieldMappingType mappingType = WelriTec.OdsoFieldMappingType.Null;

	public MailMergeOptions()
	{
	}

	public MailMergeOptions Clone()
	{
		return (MailMergeOptions)this.MemberwiseClone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetIndex()
	{
		return this.index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIndex(int value)
	{
		int key = 12;
		if (!IsValidIndex(value))
		{
			throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", key));
		}
		this.index = value;
	}

	internal void SetIndexUnchecked(int value)
	{
		// A negative value is ignored rather than rejected, so the previous index remains, which
		// is 0 if none was set.
		if (IsValidIndex(value))
		{
			this.index = value;
		}
	}

	private static bool IsValidIndex(int value)
	{
		// Zero is a valid index and only negative values fail.
		return value >= 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetEnabled()
	{
		return this.enabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.LocaleIDs GetLocale()
	{
		return this.locale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLocale(WelriTec.LocaleIDs value)
	{
		this.locale = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetPrimaryText()
	{
		return this.primaryText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPrimaryText(string value)
	{
		int key = 5;
		// A null value throws through ThrowIfNull, so an unset text keeps its empty-string
		// default.
		CommonHelper.ThrowIfNull(value, WelriTec.BookmarkStart.b("", key));
		this.primaryText = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetSecondaryText()
	{
		return this.secondaryText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSecondaryText(string value)
	{
		int key = 3;
		CommonHelper.ThrowIfNull(value, WelriTec.BookmarkStart.b("", key));
		this.secondaryText = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public WelriTec.OdsoFieldMappingType GetMappingType()
	{
		return this.mappingType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMappingType(WelriTec.OdsoFieldMappingType value)
	{
		this.mappingType = value;
	}
}
