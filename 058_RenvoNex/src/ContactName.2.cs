/*
 * Holds the parts of a contact's name and fills them from one of four sources: a message read by
 * property key, a keyed property table, a contact record, or vCard header lines. Each constructor
 * copies what its source offers into the private fields, and the properties only read and write
 * those fields. SaveNameProperties goes the other way and writes N and, when present, FN into a
 * header list. Several paths set FileAsMapping to the same fixed constant.
 */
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
	private string _initials;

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

	/// <summary>
	/// Reads each part by its property key. FileAs is different: its key is first resolved through
	/// FindValueById from a named-property id rather than taken from ConstantTable.
	/// </summary>
	internal ContactName(OutlookMessage2 message)
	{
		_nickname = message.ReadTextByKey(ConstantTable.PR_NICKNAME);
		_suffix = message.ReadTextByKey(ConstantTable.PR_GENERATION);
		_prefix = message.ReadTextByKey(ConstantTable.PR_DISPLAY_NAME_PREFIX);
		_familyName = message.ReadTextByKey(ConstantTable.PR_SURNAME);
		_additionalNames = message.ReadTextByKey(ConstantTable.PR_MIDDLE_NAME);
		_givenName = message.ReadTextByKey(ConstantTable.PR_GIVEN_NAME);
		_title = message.ReadTextByKey(ConstantTable.PR_TITLE);
		_fullName = message.ReadTextByKey(ConstantTable.PR_DISPLAY_NAME);
		_fileAs = message.ReadTextByKey(message.FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.FileUnder));
		_initials = message.ReadTextByKey(ConstantTable.PR_INITIALS);
		_fileAsMapping = 4294967293;
	}

	/// <summary>
	/// Only keys present in the table are copied, so each missing part stays null and the mapping
	/// stays 0. The mapping entry is read as a 32-bit integer and cast to uint, so a negative
	/// stored value wraps to a large unsigned one.
	/// </summary>
	internal ContactName(LongKeyDictionary table)
	{
		if (table.ContainsKey(ConstantTable.PR_NICKNAME))
			_nickname = table.GetEntry(ConstantTable.PR_NICKNAME).ToString();
		if (table.ContainsKey(ConstantTable.PR_GENERATION))
			_suffix = table.GetEntry(ConstantTable.PR_GENERATION).ToString();
		if (table.ContainsKey(ConstantTable.PR_DISPLAY_NAME_PREFIX))
			_prefix = table.GetEntry(ConstantTable.PR_DISPLAY_NAME_PREFIX).ToString();
		if (table.ContainsKey(ConstantTable.PR_SURNAME))
			_familyName = table.GetEntry(ConstantTable.PR_SURNAME).ToString();
		if (table.ContainsKey(ConstantTable.PR_MIDDLE_NAME))
			_additionalNames = table.GetEntry(ConstantTable.PR_MIDDLE_NAME).ToString();
		if (table.ContainsKey(ConstantTable.PR_GIVEN_NAME))
			_givenName = table.GetEntry(ConstantTable.PR_GIVEN_NAME).ToString();
		if (table.ContainsKey(ConstantTable.PR_TITLE))
			_title = table.GetEntry(ConstantTable.PR_TITLE).ToString();
		if (table.ContainsKey(ConstantTable.PR_DISPLAY_NAME))
			_fullName = table.GetEntry(ConstantTable.PR_DISPLAY_NAME).ToString();
		if (table.ContainsKey(2147811358L))
			_fileAs = table.GetEntry(2147811358L).ToString();
		if (table.ContainsKey(2147876867L))
			_fileAsMapping = (uint) table.GetEntry(2147876867L).ReadInt32();
		if (table.ContainsKey(ConstantTable.PR_INITIALS))
			_initials = table.GetEntry(ConstantTable.PR_INITIALS).ToString();
	}

	/// <summary>
	/// Copies the record's parts directly. No prefix is taken, so Prefix stays null, and JobTitle
	/// fills Title.
	/// </summary>
	internal ContactName(ContactRecord message)
	{
		_nickname = message.Nickname;
		_suffix = message.Generation;
		_familyName = message.Surname;
		_additionalNames = message.MiddleName;
		_givenName = message.GivenName;
		_title = message.JobTitle;
		_fullName = message.DisplayName;
		_fileAs = message.FileAs;
		_initials = message.Initials;
		// When the record marks the mapping as unspecified, the field is left at 0.
		if (message.FileAsMappingSpecified)
		{
			switch (message.FileAsMapping)
			{
				// All eleven name-order kinds collapse to one constant, so the order that was
				// chosen is not kept.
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
			// Reached only by a kind with no case above, so a new FileAsMappingKind value makes
			// construction throw until it is given a case.
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Title and Initials are never filled here. Values are taken in their encoded form and are not
	/// decoded.
	/// </summary>
	internal ContactName(HeaderList headers)
	{
		if (headers.Contains("N"))
		{
			// N holds positional parts: family;given;additional;prefix;suffix. For example "A;B;C"
			// sets FamilyName A, GivenName B and AdditionalNames C, and leaves Prefix and Suffix
			// null. Parts beyond the fifth are ignored.
			string[] name = VCardProperty.SplitSemicolons(headers.GetHeader("N").GetEncodedValue());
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
			FullName = headers.GetHeader("FN").GetEncodedValue();
		}
		if (headers.Contains("NICKNAME"))
		{
			Nickname = headers.GetHeader("NICKNAME").GetEncodedValue();
		}
		if (headers.Contains("X-EVOLUTION-FILE-AS"))
		{
			FileAs = headers.GetHeader("X-EVOLUTION-FILE-AS").GetEncodedValue();
		}
		// Set whether or not any of the lines above was present.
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

	/// <summary>
	///     The initials (PR_INITIALS); not part of the vCard N/FN lines.
	/// </summary>
	public string Initials
	{
		get { return _initials; }
		set { _initials = value; }
	}

	/// <summary>
	/// Always adds an N line, even when every part is null. The parts go in the same order the
	/// header constructor reads them back. Nickname, FileAs, Title and Initials are not written.
	/// </summary>
	internal void SaveNameProperties(HeaderList headers)
	{
		var name = new string[]
		           {
		           	FamilyName, GivenName, AdditionalNames, Prefix, Suffix
		           };
		VCardProperty xName = new VCardProperty();
		xName.SetName("N");
		xName.SetEncodedValue(VCardProperty.JoinSemicolons(name));
		headers.Add(xName);
		// FN is skipped when FullName is null or empty, so reading the headers back leaves
		// FullName null.
		if (!string.IsNullOrEmpty(FullName))
		{
			VCardProperty contactName = new VCardProperty();
			contactName.SetName("FN");
			contactName.SetEncodedValue(FullName);
			headers.Add(contactName);
		}
		// Saving also resets the mapping, so a value set on this instance before the call is lost.
		_fileAsMapping = 4294967293;
	}
}
