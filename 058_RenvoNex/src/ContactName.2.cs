using System;

/// <summary>
///     联系人姓名对象。
/// </summary>
internal sealed class ContactName
{
	private string _nickname;
	private string _suffix;
	private string _prefix;
	private string _familyName;
	private string _additionalNames;
	private string _givenName;
	private string _title;
	private string _fullName;
	private string _fileAs;
	private uint _fileAsMapping;

	/// <summary>
	///     初始化一个<see cref="ContactName" />类的新实例。
	/// </summary>
	public ContactName()
	{
	}

	/// <summary>
	///     初始化一个<see cref="ContactName" />类的新实例。
	/// </summary>
	/// <param name="givenName">名。</param>
	/// <param name="additionalNames">中间名。</param>
	/// <param name="familyName">姓。</param>
	public ContactName(string givenName, string additionalNames, string familyName)
	{
		_givenName = givenName;
		_additionalNames = additionalNames;
		_familyName = familyName;
	}

	internal ContactName(OutlookMessage message)
	{
		_nickname = message.ReadText(Constants.PropNickname);
		_suffix = message.ReadText(Constants.PropGeneration);
		_prefix = message.ReadText(Constants.PropDisplayNamePrefix);
		_familyName = message.ReadText(Constants.PropSurname);
		_additionalNames = message.ReadText(Constants.PropMiddleName);
		_givenName = message.ReadText(Constants.PropGivenName);
		_title = message.ReadText(Constants.PropTitle);
		_fullName = message.ReadText(Constants.PropDisplayName);
		_fileAs = message.ReadText(message.FindValueById(ErrorCode2.FileUnder));
		// The message path never reads a mapping property and always sets 4294967293.
		_fileAsMapping = 4294967293;
	}

	internal ContactName(PropertyTable table)
	{
		if (table.ContainsKey(Constants.PropNickname))
			_nickname = table.EntryByKey(Constants.PropNickname).StringValue;
		if (table.ContainsKey(Constants.PropGeneration))
			_suffix = table.EntryByKey(Constants.PropGeneration).StringValue;
		if (table.ContainsKey(Constants.PropDisplayNamePrefix))
			_prefix = table.EntryByKey(Constants.PropDisplayNamePrefix).StringValue;
		if (table.ContainsKey(Constants.PropSurname))
			_familyName = table.EntryByKey(Constants.PropSurname).StringValue;
		if (table.ContainsKey(Constants.PropMiddleName))
			_additionalNames = table.EntryByKey(Constants.PropMiddleName).StringValue;
		if (table.ContainsKey(Constants.PropGivenName))
			_givenName = table.EntryByKey(Constants.PropGivenName).StringValue;
		if (table.ContainsKey(Constants.PropTitle))
			_title = table.EntryByKey(Constants.PropTitle).StringValue;
		if (table.ContainsKey(Constants.PropDisplayName))
			_fullName = table.EntryByKey(Constants.PropDisplayName).StringValue;
		// These two numeric keys feed FileAs and FileAsMapping; when a key is absent the field
		// stays null or zero.
		if (table.ContainsKey(2147811358L))
			_fileAs = table.EntryByKey(2147811358L).StringValue;
		if (table.ContainsKey(2147876867L))
			_fileAsMapping = (uint) table.EntryByKey(2147876867L).LongValue;
	}

	/// <summary>
	/// Prefix is never set on this path, so it stays null.
	/// </summary>
	internal ContactName(ContactRecord message)
	{
		_nickname = message.NickName;
		_suffix = message.Suffix;
		_familyName = message.LastName;
		_additionalNames = message.MiddleName;
		_givenName = message.FirstName;
		_title = message.Title;
		_fullName = message.DisplayName;
		_fileAs = message.FileAs;
		// Without FileAsMappingSpecified the mapping stays zero rather than taking a default.
		if (message.FileAsMappingSpecified)
		{
			// All eleven name-order kinds collapse to 4294967293, so the exact order chosen is
			// lost on this path.
			switch (message.FileAsMapping)
			{
				case FileAsMappingKind.LastCommaFirst:
				case FileAsMappingKind.FirstSpaceLast:
				case FileAsMappingKind.LastCommaFirstCompany:
				case FileAsMappingKind.CompanyLastCommaFirst:
				case FileAsMappingKind.LastFirst:
				case FileAsMappingKind.LastFirstCompany:
				case FileAsMappingKind.CompanyLastFirst:
				case FileAsMappingKind.LastSpaceFirst:
				case FileAsMappingKind.LastSpaceFirstCompany:
				case FileAsMappingKind.CompanyLastSpaceFirst:
				case FileAsMappingKind.LastSpaceFirstMiddleSuffix:
					_fileAsMapping = 4294967293;
					return;
				case FileAsMappingKind.None:
					_fileAsMapping = uint.MaxValue;
					return;
				case FileAsMappingKind.Company:
					_fileAsMapping = 14870;
					return;
			}
			// Any FileAsMapping kind not listed above throws, so a new enum member must be added
			// here.
			throw new ArgumentOutOfRangeException();
		}
	}

	internal ContactName(VCardHeaderList headers)
	{
		if (headers.Contains("N"))
		{
			// The N value lists family, given, additional, prefix and suffix in that order;
			// missing trailing parts leave the later fields null. For example "Doe;John" sets only
			// FamilyName and GivenName.
			string[] name = ContentLine.SplitSemicolons(headers.GetHeader("N").Content);
			if (name.Length > 0)
			{
				FamilyName = name[0];
				if (name.Length > 1)
				{
					GivenName = name[1];
					if (name.Length > 2)
					{
						AdditionalNames = name[2];
						if (name.Length > 3)
						{
							Prefix = name[3];
							if (name.Length > 4) Suffix = name[4];
						}
					}
				}
			}
		}
		if (headers.Contains("FN"))
		{
			FullName = headers.GetHeader("FN").Content;
		}
		if (headers.Contains("NICKNAME"))
		{
			Nickname = headers.GetHeader("NICKNAME").Content;
		}
		if (headers.Contains("X-EVOLUTION-FILE-AS"))
		{
			FileAs = headers.GetHeader("X-EVOLUTION-FILE-AS").Content;
		}
		// Sets the same mapping value the message path uses, whether or not a file-as header was
		// present.
		_fileAsMapping = 4294967293;
	}

	/// <summary>
	///     获取或设置昵称。
	/// </summary>
	public string Nickname
	{
		get { return _nickname; }
		set { _nickname = value; }
	}

	/// <summary>
	///     获取或设置姓名后缀。
	/// </summary>
	public string Suffix
	{
		get { return _suffix; }
		set { _suffix = value; }
	}

	/// <summary>
	///     获取或设置姓名前缀。
	/// </summary>
	public string Prefix
	{
		get { return _prefix; }
		set { _prefix = value; }
	}

	/// <summary>
	///     获取或设置姓。
	/// </summary>
	public string FamilyName
	{
		get { return _familyName; }
		set { _familyName = value; }
	}

	/// <summary>
	///     获取或设置中间名。
	/// </summary>
	public string AdditionalNames
	{
		get { return _additionalNames; }
		set { _additionalNames = value; }
	}

	/// <summary>
	///     获取或设置名。
	/// </summary>
	public string GivenName
	{
		get { return _givenName; }
		set { _givenName = value; }
	}

	/// <summary>
	///     获取或设置头衔。
	/// </summary>
	public string Title
	{
		get { return _title; }
		set { _title = value; }
	}

	/// <summary>
	///     获取或设置全名。
	/// </summary>
	public string FullName
	{
		get { return _fullName; }
		set { _fullName = value; }
	}

	/// <summary>
	///     获取或设置归档名称。
	/// </summary>
	public string FileAs
	{
		get { return _fileAs; }
		set { _fileAs = value; }
	}

	/// <summary>
	///     文件归档方式。
	/// </summary>
	public uint FileAsMapping
	{
		get { return _fileAsMapping; }
		set { _fileAsMapping = value; }
	}

	internal void SaveNameProperties(VCardHeaderList headers)
	{
		// The order must match the N parsing above so that a save followed by a load gives each
		// part back in its own field.
		var name = new string[]
		           {
		           	FamilyName, GivenName, AdditionalNames, Prefix, Suffix
		           };
		ContentLine xName = new ContentLine();
		xName.Name = "N";
		xName.Content = ContentLine.JoinSemicolons(name);
		// N is always written, even when every part is empty, while FN is written only when
		// FullName has text.
		headers.Add(xName.Name, xName);
		if (!string.IsNullOrEmpty(FullName))
		{
			ContentLine contactName = new ContentLine();
			contactName.Name = "FN";
			contactName.Content = FullName;
			headers.Add(contactName.Name, contactName);
		}
		// Saving overwrites FileAsMapping as a side effect.
		_fileAsMapping = 4294967293;
	}
}
