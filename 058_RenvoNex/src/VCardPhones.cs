/*
 * Holds sixteen phone numbers for one contact and converts them between several sources and vCard
 * properties. Four of the five constructors fill the fields from different inputs: a message read
 * by ConstantTable keys, a keyed dictionary, a contact record's typed phone entries, or a vCard's
 * TEL, X-MS-TEL and X-EVOLUTION-* headers. Only the header path goes through the setters, so only
 * that path applies the 255-character check. WritePhoneProperties turns the fields back into TEL
 * and X-MS-TEL properties. The label, isEnabled and hasOverride flags matter only inside
 * GetHomePhone, which can stand in the label when every number is blank.
 */
using System;
using System.Collections;
using RenvoNex.Implementation.Webservice.Reference;

internal sealed class VCardPhones
{
	/// <summary>
	/// Defaults to false and changes only through SetHasOverride. It must be true before
	/// GetHomePhone will substitute the label.
	/// </summary>
	private bool hasOverride;

	private string workPhone;

	private string callbackPhone;

	private string homePhone;

	private string preferredPhone;

	private string officePhone;

	private string cellPhone;

	private string radioPhone;

	private string carPhone;

	private string voicePhone;

	private string assistantPhone;

	private string mainPhone;

	private string ttyPhone;

	private string companyPhone;

	private string telexPhone;

	private string isdnPhone;

	private string pagerPhone;

	/// <summary>
	/// Defaults to true. It is the second condition, alongside hasOverride, for GetHomePhone to
	/// return the label.
	/// </summary>
	private bool isEnabled = true;

	/// <summary>
	/// The text GetHomePhone returns in place of a home number when the override applies; it is
	/// "N/A" unless SetLabel replaces it.
	/// </summary>
	private string label = "N/A";

	/// <summary>
	/// Reads each field with one ReadTextByKey call per ConstantTable key. The values are assigned
	/// straight to the fields, so ValidateLength never runs on them.
	/// </summary>
	internal VCardPhones(OutlookMessage2 message)
	{
		isEnabled = true;
		label = "N/A";
		workPhone = message.ReadTextByKey(ConstantTable.yxq);
		callbackPhone = message.ReadTextByKey(ConstantTable.yxw);
		homePhone = message.ReadTextByKey(ConstantTable.zew);
		preferredPhone = message.ReadTextByKey(ConstantTable.zpw);
		officePhone = message.ReadTextByKey(ConstantTable.yxt);
		cellPhone = message.ReadTextByKey(ConstantTable.yyc);
		radioPhone = message.ReadTextByKey(ConstantTable.zqt);
		carPhone = message.ReadTextByKey(ConstantTable.yxz);
		voicePhone = message.ReadTextByKey(ConstantTable.znz);
		assistantPhone = message.ReadTextByKey(ConstantTable.yuw);
		mainPhone = message.ReadTextByKey(ConstantTable.zez);
		ttyPhone = message.ReadTextByKey(ConstantTable.zya);
		companyPhone = message.ReadTextByKey(ConstantTable.yyl);
		telexPhone = message.ReadTextByKey(ConstantTable.zxj);
		isdnPhone = message.ReadTextByKey(ConstantTable.zhg);
		pagerPhone = message.ReadTextByKey(ConstantTable.zoe);
	}

	/// <summary>
	/// Leaves every phone field null, so IsEmpty returns true and WritePhoneProperties writes
	/// nothing.
	/// </summary>
	public VCardPhones()
	{
	}

	/// <summary>
	/// Sets a field only when its key is present and stores the entry's ToString() text. Missing
	/// keys leave that field null, and the setters' length check is not applied.
	/// </summary>
	public VCardPhones(LongKeyDictionary entries)
	{
		if (entries.ContainsKey(ConstantTable.yxq))
		{
			workPhone = entries.GetEntry(ConstantTable.yxq).ToString();
		}
		if (entries.ContainsKey(ConstantTable.yxw))
		{
			callbackPhone = entries.GetEntry(ConstantTable.yxw).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zew))
		{
			homePhone = entries.GetEntry(ConstantTable.zew).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zpw))
		{
			preferredPhone = entries.GetEntry(ConstantTable.zpw).ToString();
		}
		if (entries.ContainsKey(ConstantTable.yxt))
		{
			officePhone = entries.GetEntry(ConstantTable.yxt).ToString();
		}
		if (entries.ContainsKey(ConstantTable.yyc))
		{
			cellPhone = entries.GetEntry(ConstantTable.yyc).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zqt))
		{
			radioPhone = entries.GetEntry(ConstantTable.zqt).ToString();
		}
		if (entries.ContainsKey(ConstantTable.yxz))
		{
			carPhone = entries.GetEntry(ConstantTable.yxz).ToString();
		}
		if (entries.ContainsKey(ConstantTable.znz))
		{
			voicePhone = entries.GetEntry(ConstantTable.znz).ToString();
		}
		if (entries.ContainsKey(ConstantTable.yuw))
		{
			assistantPhone = entries.GetEntry(ConstantTable.yuw).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zez))
		{
			mainPhone = entries.GetEntry(ConstantTable.zez).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zya))
		{
			ttyPhone = entries.GetEntry(ConstantTable.zya).ToString();
		}
		if (entries.ContainsKey(ConstantTable.yyl))
		{
			companyPhone = entries.GetEntry(ConstantTable.yyl).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zxj))
		{
			telexPhone = entries.GetEntry(ConstantTable.zxj).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zhg))
		{
			isdnPhone = entries.GetEntry(ConstantTable.zhg).ToString();
		}
		if (entries.ContainsKey(ConstantTable.zoe))
		{
			pagerPhone = entries.GetEntry(ConstantTable.zoe).ToString();
		}
	}

	/// <summary>
	/// A null PhoneNumbers array leaves every field null.
	/// </summary>
	internal VCardPhones(ContactRecord contact)
	{
		if (contact.PhoneNumbers != null)
		{
			PhoneNumberEntry[] phoneNumbers = contact.PhoneNumbers;
			// Entries are applied in array order, so a repeated key keeps its last value. A key
			// with no matching case falls through the switch and is ignored.
			foreach (PhoneNumberEntry entry in phoneNumbers)
			{
				switch (entry.Key)
				{
				case PhoneNumberKeyType.BusinessPhone:
					workPhone = entry.Value;
					break;
				case PhoneNumberKeyType.Callback:
					callbackPhone = entry.Value;
					break;
				case PhoneNumberKeyType.HomePhone:
					homePhone = entry.Value;
					break;
				case PhoneNumberKeyType.PrimaryPhone:
					preferredPhone = entry.Value;
					break;
				case PhoneNumberKeyType.BusinessPhone2:
					officePhone = entry.Value;
					break;
				case PhoneNumberKeyType.MobilePhone:
					cellPhone = entry.Value;
					break;
				case PhoneNumberKeyType.RadioPhone:
					radioPhone = entry.Value;
					break;
				case PhoneNumberKeyType.CarPhone:
					carPhone = entry.Value;
					break;
				case PhoneNumberKeyType.OtherTelephone:
					voicePhone = entry.Value;
					break;
				case PhoneNumberKeyType.AssistantPhone:
					assistantPhone = entry.Value;
					break;
				case PhoneNumberKeyType.HomePhone2:
					mainPhone = entry.Value;
					break;
				case PhoneNumberKeyType.TtyTddPhone:
					ttyPhone = entry.Value;
					break;
				case PhoneNumberKeyType.CompanyMainPhone:
					companyPhone = entry.Value;
					break;
				case PhoneNumberKeyType.Telex:
					telexPhone = entry.Value;
					break;
				case PhoneNumberKeyType.Isdn:
					isdnPhone = entry.Value;
					break;
				case PhoneNumberKeyType.Pager:
					pagerPhone = entry.Value;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Builds the numbers from parsed vCard headers in three passes: TEL, then X-MS-TEL, then the
	/// X-EVOLUTION-* headers, with each later pass able to overwrite earlier values. Every value
	/// goes through a setter, so a value longer than 255 characters after trimming throws
	/// ArgumentOutOfRangeException and construction fails.
	/// </summary>
	internal VCardPhones(HeaderList headers)
	{
		isEnabled = true;
		label = "N/A";
		// Several TEL properties may exist. They are handled in order, so a later property with
		// the same type replaces an earlier one.
		VCardProperty[] array = headers.GetHeaders("TEL");
		if (array != null)
		{
			foreach (VCardProperty property in array)
			{
				// Gathers the type tokens of this one property. They come either from TYPE=a,b
				// parameters or from bare parameters such as WORK.
				ArrayList arrayList = new ArrayList();
				bool isFax = false;
				string[] values = property.GetValues();
				foreach (string text in values)
				{
					if (string.IsNullOrEmpty(text))
					{
						continue;
					}
					if (text.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
					{
						// The text after the first '=' is split on commas. If there is no '=',
						// IndexOf returns -1 and Substring(0) keeps the whole text, so a bare
						// "TYPE" becomes the token "TYPE", which matches no case below.
						string[] types = text.Substring(text.IndexOf("=") + 1).Split(',');
						foreach (string type in types)
						{
							if (type.Equals("FAX", StringComparison.OrdinalIgnoreCase))
							{
								isFax = true;
								break;
							}
						}
						// A FAX token ends the scan of this property's parameters. For example,
						// TYPE=WORK,FAX finds FAX before WORK is added, so the work number is left
						// untouched.
						if (isFax)
						{
							break;
						}
						arrayList.AddRange(types);
					}
					else
					{
						// A bare FAX parameter is treated the same way as a FAX token inside
						// TYPE=.
						if (text.Equals("FAX", StringComparison.OrdinalIgnoreCase))
						{
							isFax = true;
							break;
						}
						arrayList.Add(text);
					}
				}
				// Tokens collected from earlier parameters are discarded as well, so nothing from
				// a fax property is stored.
				if (isFax)
				{
					continue;
				}
				// One property can fill several fields. For example, TYPE=WORK,PREF gives the
				// tokens WORK and PREF, which set workPhone and preferredPhone to the same value.
				// ToUpperInvariant makes the match case-insensitive, and unknown tokens are
				// ignored.
				foreach (string item in arrayList)
				{
					switch (item.ToUpperInvariant())
					{
					case "WORK":
						SetWorkPhone(property.GetEncodedValue());
						break;
					case "HOME":
						SetHomePhone(property.GetEncodedValue());
						break;
					case "PREF":
						SetPreferredPhone(property.GetEncodedValue());
						break;
					case "CELL":
						SetCellPhone(property.GetEncodedValue());
						break;
					case "CAR":
						SetCarPhone(property.GetEncodedValue());
						break;
					case "ISDN":
						SetIsdnPhone(property.GetEncodedValue());
						break;
					case "PAGER":
						SetPagerPhone(property.GetEncodedValue());
						break;
					case "MSG":
					case "VOICE":
					case "VIDEO":
					case "BBS":
					case "MODEM":
						// MSG, VOICE, VIDEO, BBS and MODEM all feed the single voice field. When
						// several entries match, the last one read wins.
						SetVoicePhone(property.GetEncodedValue());
						break;
					}
				}
			}
		}
		// X-MS-TEL properties are tokenized the same way as TEL ones but have no FAX filter, and
		// they map to the fields that TEL types do not cover.
		array = headers.GetHeaders("X-MS-TEL");
		if (array != null)
		{
			foreach (VCardProperty property2 in array)
			{
				ArrayList arrayList2 = new ArrayList();
				string[] values2 = property2.GetValues();
				foreach (string text2 in values2)
				{
					if (string.IsNullOrEmpty(text2))
					{
						continue;
					}
					if (text2.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
					{
						arrayList2.AddRange(text2.Substring(text2.IndexOf("=") + 1).Split(','));
					}
					else
					{
						arrayList2.Add(text2);
					}
				}
				foreach (string item2 in arrayList2)
				{
					switch (item2.ToUpperInvariant())
					{
					case "TELEX":
						SetTelexPhone(property2.GetEncodedValue());
						break;
					case "ASSISTANT":
						SetAssistantPhone(property2.GetEncodedValue());
						break;
					case "RADIO":
						SetRadioPhone(property2.GetEncodedValue());
						break;
					case "CALLBACK":
						SetCallbackPhone(property2.GetEncodedValue());
						break;
					// The TTY/TDD type is stored through SetTtyPhone, which writes the tty field.
					// WritePhoneProperties reads it back through GetTtyPhone as TYPE=TTY/TDD, so
					// the pair round-trips.
					case "TTY/TDD":
						SetTtyPhone(property2.GetEncodedValue());
						break;
					case "COMPANY":
						SetCompanyPhone(property2.GetEncodedValue());
						break;
					}
				}
			}
		}
		// These run after the X-MS-TEL loop, so when both are present, for example
		// X-MS-TEL;TYPE=CALLBACK and X-EVOLUTION-CALLBACK, the Evolution value is the one kept.
		if (headers.Contains("X-EVOLUTION-CALLBACK"))
		{
			SetCallbackPhone(headers.GetHeader("X-EVOLUTION-CALLBACK").GetEncodedValue());
		}
		if (headers.Contains("X-EVOLUTION-RADIO"))
		{
			SetRadioPhone(headers.GetHeader("X-EVOLUTION-RADIO").GetEncodedValue());
		}
		if (headers.Contains("X-EVOLUTION-TELEX"))
		{
			SetTelexPhone(headers.GetHeader("X-EVOLUTION-TELEX").GetEncodedValue());
		}
		if (headers.Contains("X-EVOLUTION-TTYTDD"))
		{
			SetTtyPhone(headers.GetHeader("X-EVOLUTION-TTYTDD").GetEncodedValue());
		}
	}

	/// <summary>
	/// Treats null and whitespace-only values as blank and returns false at the first field with
	/// visible text. It reads the fields directly rather than the getters, so GetHomePhone's label
	/// substitution does not feed back into this test.
	/// </summary>
	public bool IsEmpty()
	{
		if ((workPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((callbackPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((homePhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((preferredPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((officePhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((cellPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((radioPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((carPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((voicePhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((assistantPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((mainPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((ttyPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((companyPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		if ((telexPhone ?? string.Empty).Trim() != string.Empty)
		{
			return false;
		}
		// The last two fields are combined into one expression: the result is true only when both
		// isdnPhone and pagerPhone are blank as well.
		return (isdnPhone ?? string.Empty).Trim() == string.Empty && (pagerPhone ?? string.Empty).Trim() == string.Empty;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	internal bool GetHasOverride()
	{
		return hasOverride;
	}

	internal void SetHasOverride(bool value)
	{
		hasOverride = value;
	}

	public string GetCallbackPhone()
	{
		return callbackPhone;
	}

	public void SetCallbackPhone(string value)
	{
		ValidateLength(value);
		callbackPhone = value;
	}

	public string GetWorkPhone()
	{
		return workPhone;
	}

	public void SetWorkPhone(string value)
	{
		ValidateLength(value);
		workPhone = value;
	}

	/// <summary>
	/// When all sixteen fields are blank, isEnabled is true and hasOverride is true, this returns
	/// the label instead of homePhone. For example, a freshly constructed object with
	/// SetHasOverride(true) returns "N/A" here, and WritePhoneProperties then writes TEL;TYPE=HOME
	/// with that label.
	/// </summary>
	public string GetHomePhone()
	{
		if (IsEmpty() && GetIsEnabled() && GetHasOverride())
		{
			return GetLabel();
		}
		return homePhone;
	}

	public void SetHomePhone(string value)
	{
		ValidateLength(value);
		homePhone = value;
	}

	public string GetPreferredPhone()
	{
		return preferredPhone;
	}

	public void SetPreferredPhone(string value)
	{
		ValidateLength(value);
		preferredPhone = value;
	}

	public string GetOfficePhone()
	{
		return officePhone;
	}

	public void SetOfficePhone(string value)
	{
		ValidateLength(value);
		officePhone = value;
	}

	public string GetCellPhone()
	{
		return cellPhone;
	}

	public void SetCellPhone(string value)
	{
		ValidateLength(value);
		cellPhone = value;
	}

	/// <summary>
	/// Returns the radio field (the RADIO entry); the PAGER entry reads GetPagerPhone.
	/// </summary>
	public string GetRadioPhone()
	{
		return radioPhone;
	}

	public void SetRadioPhone(string value)
	{
		ValidateLength(value);
		radioPhone = value;
	}

	public string GetCarPhone()
	{
		return carPhone;
	}

	public void SetCarPhone(string value)
	{
		ValidateLength(value);
		carPhone = value;
	}

	public string GetVoicePhone()
	{
		return voicePhone;
	}

	public void SetVoicePhone(string value)
	{
		ValidateLength(value);
		voicePhone = value;
	}

	public string GetAssistantPhone()
	{
		return assistantPhone;
	}

	public void SetAssistantPhone(string value)
	{
		ValidateLength(value);
		assistantPhone = value;
	}

	public string GetMainPhone()
	{
		return mainPhone;
	}

	public void SetMainPhone(string value)
	{
		ValidateLength(value);
		mainPhone = value;
	}

	public string GetTtyPhone()
	{
		return ttyPhone;
	}

	public void SetTtyPhone(string value)
	{
		ValidateLength(value);
		ttyPhone = value;
	}

	public string GetCompanyPhone()
	{
		return companyPhone;
	}

	public void SetCompanyPhone(string value)
	{
		ValidateLength(value);
		companyPhone = value;
	}

	public string GetTelexPhone()
	{
		return telexPhone;
	}

	public void SetTelexPhone(string value)
	{
		ValidateLength(value);
		telexPhone = value;
	}

	public string GetIsdnPhone()
	{
		return isdnPhone;
	}

	public void SetIsdnPhone(string value)
	{
		ValidateLength(value);
		isdnPhone = value;
	}

	public string GetPagerPhone()
	{
		return pagerPhone;
	}

	public void SetPagerPhone(string value)
	{
		pagerPhone = value;
	}

	/// <summary>
	/// Appends one property per non-empty number. Standard kinds go out as TEL and the other kinds
	/// as X-MS-TEL, matching the header constructor. Whitespace-only values pass
	/// string.IsNullOrEmpty and are written, even though IsEmpty counts them as blank.
	/// </summary>
	internal void WritePhoneProperties(HeaderList headers)
	{
		// GetHomePhone is used here, so the label substitution applies. mainPhone is written, also
		// as TYPE=HOME, only when the home value is empty, so reading the result back stores it in
		// homePhone.
		if (!string.IsNullOrEmpty(GetHomePhone()))
		{
			VCardProperty homeProperty = new VCardProperty();
			homeProperty.SetName("TEL");
			homeProperty.SetValues(new string[1] { "TYPE=HOME" });
			homeProperty.SetEncodedValue(GetHomePhone());
			headers.Add(homeProperty);
		}
		else if (!string.IsNullOrEmpty(GetMainPhone()))
		{
			VCardProperty mainProperty = new VCardProperty();
			mainProperty.SetName("TEL");
			mainProperty.SetValues(new string[1] { "TYPE=HOME" });
			mainProperty.SetEncodedValue(GetMainPhone());
			headers.Add(mainProperty);
		}
		// officePhone is written only when workPhone is empty. It is tagged TYPE=WORK, so reading
		// it back fills workPhone, not officePhone.
		if (!string.IsNullOrEmpty(GetWorkPhone()))
		{
			VCardProperty workProperty = new VCardProperty();
			workProperty.SetName("TEL");
			workProperty.SetValues(new string[1] { "TYPE=WORK" });
			workProperty.SetEncodedValue(GetWorkPhone());
			headers.Add(workProperty);
		}
		else if (!string.IsNullOrEmpty(GetOfficePhone()))
		{
			VCardProperty officeProperty = new VCardProperty();
			officeProperty.SetName("TEL");
			officeProperty.SetValues(new string[1] { "TYPE=WORK" });
			officeProperty.SetEncodedValue(GetOfficePhone());
			headers.Add(officeProperty);
		}
		if (!string.IsNullOrEmpty(GetCellPhone()))
		{
			VCardProperty cellProperty = new VCardProperty();
			cellProperty.SetName("TEL");
			cellProperty.SetValues(new string[1] { "TYPE=CELL" });
			cellProperty.SetEncodedValue(GetCellPhone());
			headers.Add(cellProperty);
		}
		if (!string.IsNullOrEmpty(GetPagerPhone()))
		{
			VCardProperty pagerProperty = new VCardProperty();
			pagerProperty.SetName("TEL");
			pagerProperty.SetValues(new string[1] { "TYPE=PAGER" });
			pagerProperty.SetEncodedValue(GetPagerPhone());
			headers.Add(pagerProperty);
		}
		if (!string.IsNullOrEmpty(GetCarPhone()))
		{
			VCardProperty carProperty = new VCardProperty();
			carProperty.SetName("TEL");
			carProperty.SetValues(new string[1] { "TYPE=CAR" });
			carProperty.SetEncodedValue(GetCarPhone());
			headers.Add(carProperty);
		}
		if (!string.IsNullOrEmpty(GetIsdnPhone()))
		{
			VCardProperty isdnProperty = new VCardProperty();
			isdnProperty.SetName("TEL");
			isdnProperty.SetValues(new string[1] { "TYPE=ISDN" });
			isdnProperty.SetEncodedValue(GetIsdnPhone());
			headers.Add(isdnProperty);
		}
		if (!string.IsNullOrEmpty(GetPreferredPhone()))
		{
			VCardProperty preferredProperty = new VCardProperty();
			preferredProperty.SetName("TEL");
			preferredProperty.SetValues(new string[1] { "TYPE=PREF" });
			preferredProperty.SetEncodedValue(GetPreferredPhone());
			headers.Add(preferredProperty);
		}
		if (!string.IsNullOrEmpty(GetVoicePhone()))
		{
			VCardProperty voiceProperty = new VCardProperty();
			voiceProperty.SetName("TEL");
			voiceProperty.SetValues(new string[1] { "TYPE=VOICE" });
			voiceProperty.SetEncodedValue(GetVoicePhone());
			headers.Add(voiceProperty);
		}
		// From here on, each value uses the X-MS-TEL name with a type from the header
		// constructor's X-MS-TEL switch, so each number returns to the same field when read back.
		if (!string.IsNullOrEmpty(GetTelexPhone()))
		{
			VCardProperty telexProperty = new VCardProperty();
			telexProperty.SetName("X-MS-TEL");
			telexProperty.SetValues(new string[1] { "TYPE=TELEX" });
			telexProperty.SetEncodedValue(GetTelexPhone());
			headers.Add(telexProperty);
		}
		if (!string.IsNullOrEmpty(GetCallbackPhone()))
		{
			VCardProperty callbackProperty = new VCardProperty();
			callbackProperty.SetName("X-MS-TEL");
			callbackProperty.SetValues(new string[1] { "TYPE=CALLBACK" });
			callbackProperty.SetEncodedValue(GetCallbackPhone());
			headers.Add(callbackProperty);
		}
		if (!string.IsNullOrEmpty(GetRadioPhone()))
		{
			VCardProperty radioProperty = new VCardProperty();
			radioProperty.SetName("X-MS-TEL");
			radioProperty.SetValues(new string[1] { "TYPE=RADIO" });
			radioProperty.SetEncodedValue(GetRadioPhone());
			headers.Add(radioProperty);
		}
		if (!string.IsNullOrEmpty(GetCompanyPhone()))
		{
			VCardProperty companyProperty = new VCardProperty();
			companyProperty.SetName("X-MS-TEL");
			companyProperty.SetValues(new string[1] { "TYPE=COMPANY" });
			companyProperty.SetEncodedValue(GetCompanyPhone());
			headers.Add(companyProperty);
		}
		if (!string.IsNullOrEmpty(GetTtyPhone()))
		{
			VCardProperty ttyProperty = new VCardProperty();
			ttyProperty.SetName("X-MS-TEL");
			ttyProperty.SetValues(new string[1] { "TYPE=TTY/TDD" });
			ttyProperty.SetEncodedValue(GetTtyPhone());
			headers.Add(ttyProperty);
		}
		if (!string.IsNullOrEmpty(GetAssistantPhone()))
		{
			VCardProperty assistantProperty = new VCardProperty();
			assistantProperty.SetName("X-MS-TEL");
			assistantProperty.SetValues(new string[1] { "TYPE=ASSISTANT" });
			assistantProperty.SetEncodedValue(GetAssistantPhone());
			headers.Add(assistantProperty);
		}
	}

	/// <summary>
	/// Null and empty values pass without any check.
	/// </summary>
	private void ValidateLength(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		// The limit applies to the trimmed length, but the setter stores the untrimmed value. For
		// example, a 250-character number with 10 surrounding spaces passes and is stored at 260
		// characters, while 256 characters after trimming throws.
		if (value.Trim().Length > 255)
		{
			throw new ArgumentOutOfRangeException("value", "Property must not exceed a length of 255 characters");
		}
	}
}
