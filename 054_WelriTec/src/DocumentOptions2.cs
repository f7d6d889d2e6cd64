internal class DocumentOptions2
{
	private int nestingLevel;

	private bool isCompact;

	private WelriTec.LocaleIDs locale = WelriTec.LocaleIDs.en_US;

	private string title = "";

	private string author = "";

#if DOCUMENTOPTIONS2_FORMATVERSION_UNUSED // read and set only by the out ElementCollection.2 (GroupByIndex); its FormatVersion (Standard/Hidden, and EnumConverter's Legacy/Current, out) is not the built FormatVersion (Value0-Value8) and is declared nowhere
	private FormatVersion formatVersion = FormatVersion.Standard;
#endif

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
			throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b(null, 11));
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

#if DOCUMENTOPTIONS2_FORMATVERSION_UNUSED
	public FormatVersion GetFormatVersion()
	{
		return formatVersion;
	}

	public void SetFormatVersion(FormatVersion value)
	{
		formatVersion = value;
	}
#endif
}
