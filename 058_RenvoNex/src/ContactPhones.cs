/*
 * Keeps sixteen phone-number slots for one contact, plus a label, an enabled flag and a primary
 * flag. The slots are filled by one of four constructors: from text properties of a message, from
 * a property table, from the typed phone entries of a contact record, or from vCard TEL, X-MS-TEL
 * and X-EVOLUTION lines. WritePhones goes the other way and appends vCard lines built from the
 * slots. Setters that call ValidateLength throw when a trimmed value is longer than 255
 * characters. The vCard constructor fills slots through those setters, while the other three
 * constructors assign fields directly. GetResolvedPhone may return the label instead of a number,
 * depending on the three flags and whether every slot is blank.
 */
using System;
using System.Collections;

internal sealed class ContactPhones
{
	/// <summary>
	/// Defaults to false and changes only through SetPrimary; GetResolvedPhone reads it to decide
	/// whether the label may replace the home number.
	/// </summary>
	private bool primary;
	private bool enabled = true;
	/// <summary>
	/// Returned by GetResolvedPhone in place of the home number when every slot is blank and the
	/// entry is enabled and primary, so WritePhones can write it out as a HOME line.
	/// </summary>
	private string label = "N/A";
	private string workPhone;
	private string callbackPhone;
	/// <summary>
	/// Filled from the Home kind of a contact record and from the vCard HOME type, while homePhone
	/// takes Home2; WritePhones writes this slot first and falls back to homePhone only when this
	/// one is null or empty.
	/// </summary>
	private string resolvedPhone;
	private string preferredPhone;
	private string mainPhone;
	private string cellPhone;
	private string radioPhone;
	private string carPhone;
	private string voicePhone;
	private string assistantPhone;
	private string homePhone;
	private string ttyPhone;
	private string companyPhone;
	private string telexPhone;
	private string isdnPhone;
	private string pagerPhone;

	/// <summary>
	/// Reads every slot by its tag and assigns the fields directly, so ValidateLength is not
	/// applied to these values.
	/// </summary>
	internal ContactPhones(OutlookMessage message)
	{
		enabled = true;
		label = "N/A";
		workPhone = message.ReadText(Constants.WorkPhoneTag);
		callbackPhone = message.ReadText(Constants.CallbackPhoneTag);
		resolvedPhone = message.ReadText(Constants.ResolvedPhoneTag);
		preferredPhone = message.ReadText(Constants.PreferredPhoneTag);
		mainPhone = message.ReadText(Constants.MainPhoneTag);
		cellPhone = message.ReadText(Constants.CellPhoneTag);
		radioPhone = message.ReadText(Constants.RadioPhoneTag);
		carPhone = message.ReadText(Constants.CarPhoneTag);
		voicePhone = message.ReadText(Constants.VoicePhoneTag);
		assistantPhone = message.ReadText(Constants.AssistantPhoneTag);
		homePhone = message.ReadText(Constants.HomePhoneTag);
		ttyPhone = message.ReadText(Constants.TtyPhoneTag);
		companyPhone = message.ReadText(Constants.CompanyPhoneTag);
		telexPhone = message.ReadText(Constants.TelexPhoneTag);
		isdnPhone = message.ReadText(Constants.IsdnPhoneTag);
		pagerPhone = message.ReadText(Constants.PagerPhoneTag);
	}

	/// <summary>
	/// Leaves every phone slot null, the label at "N/A", enabled true and primary false, as set by
	/// the field initializers.
	/// </summary>
	public ContactPhones()
	{
	}

	/// <summary>
	/// Copies only keys present in the table, as the ToString of each entry; a missing key leaves
	/// its slot null.
	/// </summary>
	public ContactPhones(PropertyTable table)
	{
		if (table.ContainsKey(Constants.WorkPhoneTag))
		{
			workPhone = table.EntryByKey(Constants.WorkPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.CallbackPhoneTag))
		{
			callbackPhone = table.EntryByKey(Constants.CallbackPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.ResolvedPhoneTag))
		{
			resolvedPhone = table.EntryByKey(Constants.ResolvedPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.PreferredPhoneTag))
		{
			preferredPhone = table.EntryByKey(Constants.PreferredPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.MainPhoneTag))
		{
			mainPhone = table.EntryByKey(Constants.MainPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.CellPhoneTag))
		{
			cellPhone = table.EntryByKey(Constants.CellPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.RadioPhoneTag))
		{
			radioPhone = table.EntryByKey(Constants.RadioPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.CarPhoneTag))
		{
			carPhone = table.EntryByKey(Constants.CarPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.VoicePhoneTag))
		{
			voicePhone = table.EntryByKey(Constants.VoicePhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.AssistantPhoneTag))
		{
			assistantPhone = table.EntryByKey(Constants.AssistantPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.HomePhoneTag))
		{
			homePhone = table.EntryByKey(Constants.HomePhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.TtyPhoneTag))
		{
			ttyPhone = table.EntryByKey(Constants.TtyPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.CompanyPhoneTag))
		{
			companyPhone = table.EntryByKey(Constants.CompanyPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.TelexPhoneTag))
		{
			telexPhone = table.EntryByKey(Constants.TelexPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.IsdnPhoneTag))
		{
			isdnPhone = table.EntryByKey(Constants.IsdnPhoneTag).ToString();
		}
		if (table.ContainsKey(Constants.PagerPhoneTag))
		{
			pagerPhone = table.EntryByKey(Constants.PagerPhoneTag).ToString();
		}
	}

	/// <summary>
	/// Maps each PhoneKind onto a slot: Home goes to resolvedPhone, Home2 to homePhone, Business to
	/// workPhone, Business2 to mainPhone, Other to voicePhone and Primary to preferredPhone. Kinds
	/// not listed are ignored, and when the same kind appears twice the later entry wins. A null
	/// array leaves every slot null.
	/// </summary>
	internal ContactPhones(ContactRecord record)
	{
		if (record.PhoneNumbers != null)
		{
			PhoneEntry[] phoneNumbers = record.PhoneNumbers;
			for (int i = 0; i < phoneNumbers.Length; i++)
			{
				PhoneEntry entry = phoneNumbers[i];
				switch (entry.Key)
				{
				case PhoneKind.Assistant:
					assistantPhone = entry.Value;
					break;
				case PhoneKind.Business:
					workPhone = entry.Value;
					break;
				case PhoneKind.Business2:
					mainPhone = entry.Value;
					break;
				case PhoneKind.Callback:
					callbackPhone = entry.Value;
					break;
				case PhoneKind.Car:
					carPhone = entry.Value;
					break;
				case PhoneKind.Company:
					companyPhone = entry.Value;
					break;
				case PhoneKind.Home:
					resolvedPhone = entry.Value;
					break;
				case PhoneKind.Home2:
					homePhone = entry.Value;
					break;
				case PhoneKind.Isdn:
					isdnPhone = entry.Value;
					break;
				case PhoneKind.Mobile:
					cellPhone = entry.Value;
					break;
				case PhoneKind.Other:
					voicePhone = entry.Value;
					break;
				case PhoneKind.Pager:
					pagerPhone = entry.Value;
					break;
				case PhoneKind.Primary:
					preferredPhone = entry.Value;
					break;
				case PhoneKind.Radio:
					radioPhone = entry.Value;
					break;
				case PhoneKind.Telex:
					telexPhone = entry.Value;
					break;
				case PhoneKind.TtyTdd:
					ttyPhone = entry.Value;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Fills slots through the setters, so a value longer than 255 characters after trimming throws
	/// and stops construction. For a slot set more than once, the value applied last stays.
	/// </summary>
	internal ContactPhones(VCardHeaderList headers)
	{
		enabled = true;
		label = "N/A";
		ContentLine[] lines = headers.GetHeaders("TEL");
		if (lines != null)
		{
			foreach (ContentLine line in lines)
			{
				// Collects the type names for this one line, taken from TYPE= lists and from bare
				// parameters.
				ArrayList types = new ArrayList();
				bool isFax = false;
				foreach (string parameter in line.Parameters)
				{
					if (string.IsNullOrEmpty(parameter))
					{
						continue;
					}
					// Takes the text after the first '=' and splits it on commas, so
					// "TYPE=HOME,WORK" yields HOME and WORK; with no '=' the IndexOf result of -1
					// plus one gives 0, and the whole parameter becomes the single value.
					if (parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
					{
						string[] values = parameter.Substring(parameter.IndexOf("=") + 1).Split(new char[]
						{
							','
						});
						foreach (string value in values)
						{
							// A FAX value ends the scan of this line's parameters: "TYPE=WORK,FAX"
							// sets isFax before AddRange runs, so WORK is never recorded.
							if (value.Equals("FAX", StringComparison.OrdinalIgnoreCase))
							{
								isFax = true;
								break;
							}
						}
						if (isFax)
						{
							break;
						}
						types.AddRange(values);
					}
					else
					{
						// Covers bare parameters such as ";FAX" with no TYPE= prefix, with the
						// same effect as a FAX value in a TYPE list.
						if (parameter.Equals("FAX", StringComparison.OrdinalIgnoreCase))
						{
							isFax = true;
							break;
						}
						types.Add(parameter);
					}
				}
				// Fax numbers have no slot here, so the whole line is skipped.
				if (isFax)
				{
					continue;
				}
				// Each recognised type is applied on its own, so a line typed HOME and WORK writes
				// the same content into resolvedPhone and workPhone; unrecognised types are
				// ignored.
				foreach (string type in types)
				{
					// ToUpperInvariant ignores the current culture, so the match on these ASCII
					// names does not depend on the machine's culture.
					switch (type.ToUpperInvariant())
					{
					case "WORK":
						this.SetWorkPhone(line.Content);
						break;
					case "HOME":
						this.SetResolvedPhone(line.Content);
						break;
					case "PREF":
						this.SetPreferredPhone(line.Content);
						break;
					case "CELL":
						this.SetCellPhone(line.Content);
						break;
					case "CAR":
						this.SetCarPhone(line.Content);
						break;
					case "ISDN":
						this.SetIsdnPhone(line.Content);
						break;
					case "PAGER":
						this.SetPagerPhone(line.Content);
						break;
					// All five types share voicePhone, so with several such lines the last one
					// processed decides the value.
					case "MSG":
					case "VOICE":
					case "VIDEO":
					case "BBS":
					case "MODEM":
						this.SetVoicePhone(line.Content);
						break;
					}
				}
			}
		}
		// Same parameter parsing as for TEL, but with no FAX check; these names match the X-MS-TEL
		// types that WritePhones writes.
		lines = headers.GetHeaders("X-MS-TEL");
		if (lines != null)
		{
			foreach (ContentLine line in lines)
			{
				ArrayList types = new ArrayList();
				foreach (string parameter in line.Parameters)
				{
					if (string.IsNullOrEmpty(parameter))
					{
						continue;
					}
					if (parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
					{
						types.AddRange(parameter.Substring(parameter.IndexOf("=") + 1).Split(new char[]
						{
							','
						}));
					}
					else
					{
						types.Add(parameter);
					}
				}
				foreach (string type in types)
				{
					switch (type.ToUpperInvariant())
					{
					case "ASSISTANT":
						this.SetAssistantPhone(line.Content);
						break;
					case "RADIO":
						this.SetRadioPhone(line.Content);
						break;
					case "CALLBACK":
						this.SetCallbackPhone(line.Content);
						break;
					case "COMPANY":
						this.SetCompanyPhone(line.Content);
						break;
					case "TTY/TDD":
						this.SetTtyPhone(line.Content);
						break;
					case "TELEX":
						this.SetTelexPhone(line.Content);
						break;
					}
				}
			}
		}
		// Runs after the X-MS-TEL loop, so these headers override it: X-MS-TEL;TYPE=CALLBACK:111
		// followed by X-EVOLUTION-CALLBACK:222 leaves callbackPhone as 222.
		if (headers.Contains("X-EVOLUTION-CALLBACK"))
		{
			this.SetCallbackPhone(headers.GetHeader("X-EVOLUTION-CALLBACK").Content);
		}
		if (headers.Contains("X-EVOLUTION-RADIO"))
		{
			this.SetRadioPhone(headers.GetHeader("X-EVOLUTION-RADIO").Content);
		}
		if (headers.Contains("X-EVOLUTION-TELEX"))
		{
			this.SetTelexPhone(headers.GetHeader("X-EVOLUTION-TELEX").Content);
		}
		if (headers.Contains("X-EVOLUTION-TTYTDD"))
		{
			this.SetTtyPhone(headers.GetHeader("X-EVOLUTION-TTYTDD").Content);
		}
	}

	/// <summary>
	/// True only when each of the sixteen slots is null, empty or whitespace; the &amp;&amp; chain
	/// stops at the first non-blank slot. Label and flags play no part.
	/// </summary>
	public bool AllPhonesEmpty()
	{
		return IsBlank(this.workPhone) && IsBlank(this.callbackPhone) && IsBlank(this.resolvedPhone) && IsBlank(this.preferredPhone) && IsBlank(this.mainPhone) && IsBlank(this.cellPhone) && IsBlank(this.radioPhone) && IsBlank(this.carPhone) && IsBlank(this.voicePhone) && IsBlank(this.assistantPhone) && IsBlank(this.homePhone) && IsBlank(this.ttyPhone) && IsBlank(this.companyPhone) && IsBlank(this.telexPhone) && IsBlank(this.isdnPhone) && IsBlank(this.pagerPhone);
	}

	private static bool IsBlank(string value)
	{
		// Maps null to an empty string before trimming, so null, "" and "   " all count as blank.
		return (value ?? string.Empty).Trim() == string.Empty;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	internal bool IsPrimary()
	{
		return this.primary;
	}

	internal void SetPrimary(bool value)
	{
		this.primary = value;
	}

	public string GetCallbackPhone()
	{
		return this.callbackPhone;
	}

	public void SetCallbackPhone(string value)
	{
		// The check runs before the assignment, so when it throws the field keeps its previous
		// value.
		this.ValidateLength(value);
		this.callbackPhone = value;
	}

	public string GetWorkPhone()
	{
		return this.workPhone;
	}

	public void SetWorkPhone(string value)
	{
		this.ValidateLength(value);
		this.workPhone = value;
	}

	public string GetResolvedPhone()
	{
		// The label stands in for the home number only when no number is set,
		// the entry is enabled and it is marked primary; otherwise the stored value, which may be
		// null, is returned.
		if (this.AllPhonesEmpty() && this.IsEnabled() && this.IsPrimary())
		{
			// For example, new ContactPhones() followed by SetPrimary(true) returns "N/A" here,
			// and WritePhones then writes a HOME line with that text.
			return this.GetLabel();
		}
		return this.resolvedPhone;
	}

	public void SetResolvedPhone(string value)
	{
		this.ValidateLength(value);
		this.resolvedPhone = value;
	}

	public string GetPreferredPhone()
	{
		return this.preferredPhone;
	}

	public void SetPreferredPhone(string value)
	{
		this.ValidateLength(value);
		this.preferredPhone = value;
	}

	public string GetMainPhone()
	{
		return this.mainPhone;
	}

	public void SetMainPhone(string value)
	{
		this.ValidateLength(value);
		this.mainPhone = value;
	}

	public string GetCellPhone()
	{
		return this.cellPhone;
	}

	public void SetCellPhone(string value)
	{
		this.ValidateLength(value);
		this.cellPhone = value;
	}

	public string GetRadioPhone()
	{
		return this.radioPhone;
	}

	public void SetRadioPhone(string value)
	{
		this.ValidateLength(value);
		this.radioPhone = value;
	}

	public string GetCarPhone()
	{
		return this.carPhone;
	}

	public void SetCarPhone(string value)
	{
		this.ValidateLength(value);
		this.carPhone = value;
	}

	public string GetVoicePhone()
	{
		return this.voicePhone;
	}

	public void SetVoicePhone(string value)
	{
		this.ValidateLength(value);
		this.voicePhone = value;
	}

	public string GetAssistantPhone()
	{
		return this.assistantPhone;
	}

	public void SetAssistantPhone(string value)
	{
		this.ValidateLength(value);
		this.assistantPhone = value;
	}

	public string GetHomePhone()
	{
		return this.homePhone;
	}

	public void SetHomePhone(string value)
	{
		this.ValidateLength(value);
		this.homePhone = value;
	}

	public string GetTtyPhone()
	{
		return this.ttyPhone;
	}

	public void SetTtyPhone(string value)
	{
		this.ValidateLength(value);
		this.ttyPhone = value;
	}

	public string GetCompanyPhone()
	{
		return this.companyPhone;
	}

	public void SetCompanyPhone(string value)
	{
		this.ValidateLength(value);
		this.companyPhone = value;
	}

	public string GetTelexPhone()
	{
		return this.telexPhone;
	}

	public void SetTelexPhone(string value)
	{
		this.ValidateLength(value);
		this.telexPhone = value;
	}

	public string GetIsdnPhone()
	{
		return this.isdnPhone;
	}

	public void SetIsdnPhone(string value)
	{
		this.ValidateLength(value);
		this.isdnPhone = value;
	}

	public string GetPagerPhone()
	{
		return this.pagerPhone;
	}

	public void SetPagerPhone(string value)
	{
		this.pagerPhone = value;
	}

	/// <summary>
	/// Writes one line per non-empty slot, in a fixed order, testing with IsNullOrEmpty, so a
	/// whitespace-only value is still written. Home and work each yield at most one line. Because
	/// homePhone is written as HOME and mainPhone as WORK, reading the output back with the vCard
	/// constructor places them in resolvedPhone and workPhone.
	/// </summary>
	internal void WritePhones(VCardHeaderList headers)
	{
		if (!string.IsNullOrEmpty(this.GetResolvedPhone()))
		{
			AddLine(headers, "TEL", "TYPE=HOME", this.GetResolvedPhone());
		}
		else if (!string.IsNullOrEmpty(this.GetHomePhone()))
		{
			AddLine(headers, "TEL", "TYPE=HOME", this.GetHomePhone());
		}
		// mainPhone is written only when workPhone is null or empty, so when both are set
		// mainPhone is not written.
		if (!string.IsNullOrEmpty(this.GetWorkPhone()))
		{
			AddLine(headers, "TEL", "TYPE=WORK", this.GetWorkPhone());
		}
		else if (!string.IsNullOrEmpty(this.GetMainPhone()))
		{
			AddLine(headers, "TEL", "TYPE=WORK", this.GetMainPhone());
		}
		if (!string.IsNullOrEmpty(this.GetCellPhone()))
		{
			AddLine(headers, "TEL", "TYPE=CELL", this.GetCellPhone());
		}
		if (!string.IsNullOrEmpty(this.GetPagerPhone()))
		{
			AddLine(headers, "TEL", "TYPE=PAGER", this.GetPagerPhone());
		}
		if (!string.IsNullOrEmpty(this.GetCarPhone()))
		{
			AddLine(headers, "TEL", "TYPE=CAR", this.GetCarPhone());
		}
		if (!string.IsNullOrEmpty(this.GetIsdnPhone()))
		{
			AddLine(headers, "TEL", "TYPE=ISDN", this.GetIsdnPhone());
		}
		if (!string.IsNullOrEmpty(this.GetPreferredPhone()))
		{
			AddLine(headers, "TEL", "TYPE=PREF", this.GetPreferredPhone());
		}
		if (!string.IsNullOrEmpty(this.GetVoicePhone()))
		{
			AddLine(headers, "TEL", "TYPE=VOICE", this.GetVoicePhone());
		}
		// These six slots go under X-MS-TEL with the type names the vCard constructor's second
		// loop recognises, so each reads back into the same slot.
		if (!string.IsNullOrEmpty(this.GetTelexPhone()))
		{
			AddLine(headers, "X-MS-TEL", "TYPE=TELEX", this.GetTelexPhone());
		}
		if (!string.IsNullOrEmpty(this.GetCallbackPhone()))
		{
			AddLine(headers, "X-MS-TEL", "TYPE=CALLBACK", this.GetCallbackPhone());
		}
		if (!string.IsNullOrEmpty(this.GetRadioPhone()))
		{
			AddLine(headers, "X-MS-TEL", "TYPE=RADIO", this.GetRadioPhone());
		}
		if (!string.IsNullOrEmpty(this.GetCompanyPhone()))
		{
			AddLine(headers, "X-MS-TEL", "TYPE=COMPANY", this.GetCompanyPhone());
		}
		if (!string.IsNullOrEmpty(this.GetTtyPhone()))
		{
			AddLine(headers, "X-MS-TEL", "TYPE=TTY/TDD", this.GetTtyPhone());
		}
		if (!string.IsNullOrEmpty(this.GetAssistantPhone()))
		{
			AddLine(headers, "X-MS-TEL", "TYPE=ASSISTANT", this.GetAssistantPhone());
		}
	}

	/// <summary>
	/// Each line carries exactly one parameter, the given TYPE= string, and is appended to headers
	/// in call order.
	/// </summary>
	private static void AddLine(VCardHeaderList headers, string name, string type, string content)
	{
		ContentLine line = new ContentLine();
		line.Name = name;
		line.Parameters = new string[]
		{
			type
		};
		line.Content = content;
		headers.Add(line);
	}

	/// <summary>
	/// Null and empty values pass without a check. Length is counted after trimming, but callers
	/// store the value untrimmed, so 255 characters with surrounding spaces are accepted and kept
	/// with those spaces. A trimmed length of 256 throws ArgumentOutOfRangeException for the
	/// parameter "value".
	/// </summary>
	private void ValidateLength(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		if (value.Trim().Length > 255)
		{
			throw new ArgumentOutOfRangeException("value", "Property must not exceed a length of 255 characters");
		}
	}
}
