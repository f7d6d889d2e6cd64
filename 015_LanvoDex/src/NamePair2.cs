/*
 * Holds a pair of names, each kept both as a CultureNameTable and as text, together with an owner
 * and an array of file entries. All the constructors funnel into the two that take an array. The
 * string one builds the name tables from the strings, and the table one takes each name's text
 * from GetLocalizedName.
 */
#region Members
internal partial class NamePair2
{
	#region Methods
	/// <summary>
	/// Leaves every field null for a derived class to set.
	/// </summary>
	protected NamePair2()
	{
	}

	/// <summary>
	/// The key goes only into the FileEntry, so both names end up empty.
	/// </summary>
	public NamePair2(NamedItem owner, string key, ContentSource2 fontContent)
		: this(owner, new FileEntry(key, fontContent))
	{
	}
	
	public NamePair2(NamedItem owner, ContentSource2 fontContent)
		: this(owner, new FileEntry(fontContent))
	{
	}

	/// <summary>
	/// The key goes only into the FileEntry, and the family name fills both names.
	/// </summary>
	public NamePair2(string fontFamilyName, NamedItem owner, string key, ContentSource2 fontContent)
		: this(fontFamilyName, owner, new FileEntry(key, fontContent))
	{
	}
	
	public NamePair2(NamedItem owner, FileEntry fontContent)
		: this(owner, new FileEntry[] { fontContent })
	{
	}
	
	/// <summary>
	/// Uses the family name as both the first and the second name.
	/// </summary>
	public NamePair2(string fontFamilyName, NamedItem owner, FileEntry fontContent)
		: this(fontFamilyName, fontFamilyName, owner, new FileEntry[] { fontContent })
	{
	}
	
	public NamePair2(string fontFamilyName, string key, NamedItem owner, FileEntry fontContent)
		: this(fontFamilyName, key, owner, new FileEntry[] { fontContent })
	{
	}
	
	public NamePair2(NamedItem owner, FileEntry[] fontContents)
		: this(string.Empty, string.Empty, owner, fontContents)
	{
	}
	
	public NamePair2(string fontFamilyName, string key, NamedItem owner, FileEntry[] fontContents)
	{
		this.firstName = new CultureNameTable(fontFamilyName);
		this.firstText = fontFamilyName;

		this.secondName = new CultureNameTable(key);
		this.secondText = key;
		this.target = owner;
		// Stores the caller's array itself, and Items returns that same array, so changes to its
		// elements are seen by both.
		this.items = fontContents;
	}
	
	public NamePair2(CultureNameTable fontFamilyNameItem, CultureNameTable keyNameItem, NamedItem owner, FileEntry fontContent)
		: this(fontFamilyNameItem, keyNameItem, owner, new FileEntry[] { fontContent })
	{

	}
	
	public NamePair2(CultureNameTable fontFamilyNameItem, CultureNameTable keyNameItem, NamedItem owner, FileEntry[] fontContents)
	{
		this.firstName = fontFamilyNameItem;
		this.secondName = keyNameItem;
		this.firstText = fontFamilyNameItem.GetLocalizedName();
		this.secondText = keyNameItem.GetLocalizedName();
		this.target = owner;
		this.items = fontContents;
	}
	#endregion

	#region Properties

	public string FirstText
	{
		get
		{
			return firstText;
		}
	}


	public CultureNameTable FirstName
	{
		get
		{
			return firstName;
		}
	}


	public string SecondText
	{
		get
		{
			return secondText;
		}
	}


	public CultureNameTable SecondName
	{
		get
		{
			return secondName;
		}
	}


	public NamedItem Target
	{
		get
		{
			return this.target;
		}
	}


	public FileEntry[] Items
	{
		get
		{
			return this.items;
		}
	}
	#endregion

	#region Var
	protected NamedItem target;
	protected FileEntry[] items;

	protected CultureNameTable firstName;
	protected CultureNameTable secondName;
	protected string firstText;
	protected string secondText;
	#endregion
}
#endregion
