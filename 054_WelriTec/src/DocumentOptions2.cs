internal class DocumentOptions2
{
	private int nestingLevel;

	private bool isCompact;

	private WelriTec.LocaleIDs locale = WelriTec.LocaleIDs.en_US;

	private string title = "";

	private string author = "";

	private FormatVersion formatVersion = FormatVersion.Standard;

	public DocumentOptions2()
	{
	}

	public DocumentOptions2 Clone()
	{
		return (DocumentOptions2)MemberwiseClone();
	}

	public int GetNestingLevel()
	{
		return nestingLevel;
	}

	public void SetNestingLevel(int value)
	{
		if (!IsValidNestingLevel(value))
		{
			throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b((string)null, 11));
		}
		nestingLevel = value;
	}

	internal void SetNestingLevelUnchecked(int value)
	{
		if (IsValidNestingLevel(value))
		{
			nestingLevel = value;
		}
	}

	private static bool IsValidNestingLevel(int value)
	{
		return value >= 0;
	}

	internal bool GetIsCompact()
	{
		return isCompact;
	}

	internal void SetIsCompact(bool value)
	{
		isCompact = value;
	}

	internal WelriTec.LocaleIDs GetLocale()
	{
		return locale;
	}

	internal void SetLocale(WelriTec.LocaleIDs value)
	{
		locale = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		StringHelper.nnn((object)value, WelriTec.BookmarkStart.b((string)null, 19));
		title = value;
	}

	public string GetAuthor()
	{
		return author;
	}

	public void SetAuthor(string value)
	{
		StringHelper.nnn((object)value, WelriTec.BookmarkStart.b((string)null, 5));
		author = value;
	}

	public FormatVersion GetFormatVersion()
	{
		return formatVersion;
	}

	public void SetFormatVersion(FormatVersion value)
	{
		formatVersion = value;
	}
}
