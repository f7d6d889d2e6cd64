using RenvoNex.Outlook;
using System;
using System.Collections;

/// <summary>
/// Holds three email slots and three fax slots for a contact. Every constructor except the string
/// one fills all six slots with non-null objects; the string one sets only the primary, so the rest
/// stay null and every reader here checks for null.
/// </summary>
internal sealed class VCardContact
{
	private bool loaded;

	private OutlookEmailAddress primaryAddress;

	private OutlookEmailAddress secondaryEmail;

	private OutlookEmailAddress alternateEmail;

	private OutlookEmailAddress preferredFax;

	private OutlookEmailAddress workFax;

	private OutlookEmailAddress homeFax;

	private bool enabled = true;

	/// <summary>
	/// Returned by PrimaryAddress in place of the real primary when all six slots are empty,
	/// Enabled is true and Loaded is true.
	/// </summary>
	private OutlookEmailAddress placeholder = (OutlookEmailAddress)"N/A";

	internal VCardContact(OutlookMessage message)
	{
		// Assigning through the property is harmless here because the setter writes the field
		// directly; the getter's placeholder logic plays no part while building.
		this.PrimaryAddress = new OutlookEmailAddress();
		this.PrimaryAddress.AddressType = message.ReadText(message.FindValueById(ErrorCode2.Email1AddressType));
		this.PrimaryAddress.EmailAddress = message.ReadText(message.FindValueById(ErrorCode2.Email1EmailAddress));
		this.PrimaryAddress.DisplayAs = message.ReadText(message.FindValueById(ErrorCode2.Email1DisplayName));
		this.PrimaryAddress.DisplayName = message.ReadText(message.FindValueById(ErrorCode2.Email1OriginalDisplayName));
		this.SecondaryEmail = new OutlookEmailAddress();
		this.SecondaryEmail.AddressType = message.ReadText(message.FindValueById(ErrorCode2.Email2AddressType));
		this.SecondaryEmail.EmailAddress = message.ReadText(message.FindValueById(ErrorCode2.Email2EmailAddress));
		this.SecondaryEmail.DisplayAs = message.ReadText(message.FindValueById(ErrorCode2.Email2DisplayName));
		this.SecondaryEmail.DisplayName = message.ReadText(message.FindValueById(ErrorCode2.Email2OriginalDisplayName));
		this.AlternateEmail = new OutlookEmailAddress();
		this.AlternateEmail.AddressType = message.ReadText(message.FindValueById(ErrorCode2.Email3AddressType));
		this.AlternateEmail.EmailAddress = message.ReadText(message.FindValueById(ErrorCode2.Email3EmailAddress));
		this.AlternateEmail.DisplayAs = message.ReadText(message.FindValueById(ErrorCode2.Email3DisplayName));
		this.AlternateEmail.DisplayName = message.ReadText(message.FindValueById(ErrorCode2.Email3OriginalDisplayName));
		this.preferredFax = new OutlookEmailAddress();
		// The fax number comes from a fixed tag, while the type, address and name come from ids
		// resolved through FindValueById.
		this.preferredFax.FaxNumber = message.ReadText(Constants.PreferredFaxTag);
		this.preferredFax.AddressType = message.ReadText(message.FindValueById(ErrorCode2.Fax1AddressType));
		this.preferredFax.EmailAddress = message.ReadText(message.FindValueById(ErrorCode2.Fax1EmailAddress));
		this.preferredFax.DisplayName = message.ReadText(message.FindValueById(ErrorCode2.Fax1OriginalDisplayName));
		this.workFax = new OutlookEmailAddress();
		this.workFax.FaxNumber = message.ReadText(Constants.WorkFaxTag);
		this.workFax.AddressType = message.ReadText(message.FindValueById(ErrorCode2.Fax2AddressType));
		this.workFax.EmailAddress = message.ReadText(message.FindValueById(ErrorCode2.Fax2EmailAddress));
		this.workFax.DisplayName = message.ReadText(message.FindValueById(ErrorCode2.Fax2OriginalDisplayName));
		this.homeFax = new OutlookEmailAddress();
		this.homeFax.FaxNumber = message.ReadText(Constants.HomeFaxTag);
		this.homeFax.AddressType = message.ReadText(message.FindValueById(ErrorCode2.Fax3AddressType));
		this.homeFax.EmailAddress = message.ReadText(message.FindValueById(ErrorCode2.Fax3EmailAddress));
		this.homeFax.DisplayName = message.ReadText(message.FindValueById(ErrorCode2.Fax3OriginalDisplayName));
	}

	public VCardContact()
	{
		this.PrimaryAddress = new OutlookEmailAddress();
		this.SecondaryEmail = new OutlookEmailAddress();
		this.AlternateEmail = new OutlookEmailAddress();
		this.preferredFax = new OutlookEmailAddress();
		this.workFax = new OutlookEmailAddress();
		this.homeFax = new OutlookEmailAddress();
	}

	/// <summary>
	/// Only the bare address or fax number is taken from the table; absent keys leave the slot as
	/// an empty address rather than null.
	/// </summary>
	public VCardContact(PropertyTable properties)
	{
		this.PrimaryAddress = new OutlookEmailAddress();
		// These numeric keys are read and written as they stand and must match the keys the table
		// was filled with.
		if (properties.ContainsKey(2156068894L))
		{
			this.PrimaryAddress.EmailAddress = properties.EntryByKey(2156068894L).ToString();
		}
		this.SecondaryEmail = new OutlookEmailAddress();
		if (properties.ContainsKey(2157117470L))
		{
			this.SecondaryEmail.EmailAddress = properties.EntryByKey(2157117470L).ToString();
		}
		this.AlternateEmail = new OutlookEmailAddress();
		if (properties.ContainsKey(2158166046L))
		{
			this.AlternateEmail.EmailAddress = properties.EntryByKey(2158166046L).ToString();
		}
		this.preferredFax = new OutlookEmailAddress();
		if (properties.ContainsKey(Constants.PreferredFaxTag))
		{
			this.preferredFax.FaxNumber = properties.EntryByKey(Constants.PreferredFaxTag).ToString();
		}
		this.workFax = new OutlookEmailAddress();
		if (properties.ContainsKey(Constants.WorkFaxTag))
		{
			this.workFax.FaxNumber = properties.EntryByKey(Constants.WorkFaxTag).ToString();
		}
		this.homeFax = new OutlookEmailAddress();
		if (properties.ContainsKey(Constants.HomeFaxTag))
		{
			this.homeFax.FaxNumber = properties.EntryByKey(Constants.HomeFaxTag).ToString();
		}
	}

	/// <summary>
	/// Email entries with an empty value keep only the name and routing type, so the slot exists
	/// but carries no address.
	/// </summary>
	internal VCardContact(ContactRecord contact)
	{
		if (contact.EmailAddresses != null)
		{
			EmailAddress2[] emailAddresses = contact.EmailAddresses;
			for (int i = 0; i < emailAddresses.Length; i++)
			{
				EmailAddress2 address = emailAddresses[i];
				OutlookEmailAddress outlookEmailAddress;
				if (string.IsNullOrEmpty(address.Value))
				{
					outlookEmailAddress = new OutlookEmailAddress();
					outlookEmailAddress.DisplayAs = address.Name;
					outlookEmailAddress.AddressType = address.RoutingType;
				}
				else
				{
					outlookEmailAddress = new OutlookEmailAddress(address.Name, address.RoutingType, address.Value);
				}
				// A later entry with the same kind overwrites an earlier one; any kind outside the
				// three throws and aborts construction.
				switch (address.Key)
				{
				case EmailKind.Primary:
					this.primaryAddress = outlookEmailAddress;
					break;
				case EmailKind.Second:
					this.secondaryEmail = outlookEmailAddress;
					break;
				case EmailKind.Third:
					this.alternateEmail = outlookEmailAddress;
					break;
				default:
					throw new ArgumentOutOfRangeException();
				}
			}
		}
		if (contact.PhoneNumbers != null)
		{
			foreach (PhoneEntry phone in contact.PhoneNumbers)
			{
				// Phone kinds other than the three faxes are ignored without error.
				switch (phone.Key)
				{
				case PhoneKind.BusinessFax:
					this.workFax = new OutlookEmailAddress();
					this.workFax.FaxNumber = phone.Value;
					break;
				case PhoneKind.HomeFax:
					this.homeFax = new OutlookEmailAddress();
					this.homeFax.FaxNumber = phone.Value;
					break;
				case PhoneKind.PrimaryFax:
					this.preferredFax = new OutlookEmailAddress();
					this.preferredFax.FaxNumber = phone.Value;
					break;
				}
			}
		}
		// Slots the record did not supply are filled with empty addresses so later readers never
		// see null here.
		if (this.primaryAddress == null)
		{
			this.primaryAddress = new OutlookEmailAddress();
		}
		if (this.secondaryEmail == null)
		{
			this.secondaryEmail = new OutlookEmailAddress();
		}
		if (this.alternateEmail == null)
		{
			this.alternateEmail = new OutlookEmailAddress();
		}
		if (this.homeFax == null)
		{
			this.homeFax = new OutlookEmailAddress();
		}
		if (this.preferredFax == null)
		{
			this.preferredFax = new OutlookEmailAddress();
		}
		if (this.workFax == null)
		{
			this.workFax = new OutlookEmailAddress();
		}
	}

	/// <summary>
	/// Slots with no matching line stay null, unlike the other constructors.
	/// </summary>
	internal VCardContact(VCardHeaderList headers)
	{
		ContentLine[] array = headers.FindLines("EMAIL");
		// EMAIL lines are taken in order: the first three become primary, secondary and alternate;
		// any further lines are dropped.
		if (array.Length > 0)
		{
			this.PrimaryAddress = new OutlookEmailAddress();
			this.PrimaryAddress.EmailAddress = array[0].Content;
			if (array.Length > 1)
			{
				this.SecondaryEmail = new OutlookEmailAddress();
				this.SecondaryEmail.EmailAddress = array[1].Content;
				if (array.Length > 2)
				{
					this.AlternateEmail = new OutlookEmailAddress();
					this.alternateEmail.EmailAddress = array[2].Content;
				}
			}
		}
		ContentLine[] array2 = headers.FindLines("TEL");
		if (array2 == null)
		{
			return;
		}
		// A TEL line counts as a fax only if FAX appears, either alone or inside a TYPE list. For
		// example "TYPE=WORK,FAX" yields the types WORK and FAX, so the line becomes the work fax.
		for (int i = 0; i < array2.Length; i++)
		{
			ContentLine telLine = array2[i];
			ArrayList arrayList = new ArrayList();
			bool flag = false;
			string[] parameters = telLine.Parameters;
			for (int j = 0; j < parameters.Length; j++)
			{
				string text = parameters[j];
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				if (text.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
				{
					// With no '=' IndexOf returns -1, so the whole parameter, including the word
					// TYPE, is split.
					string[] types = text.Substring(text.IndexOf("=") + 1).Split(new char[]
					{
						','
					});
					for (int k = 0; k < types.Length; k++)
					{
						if (types[k].Equals("FAX", StringComparison.OrdinalIgnoreCase))
						{
							flag = true;
							break;
						}
					}
					arrayList.AddRange(types);
					continue;
				}
				if (text.Equals("FAX", StringComparison.OrdinalIgnoreCase))
				{
					flag = true;
				}
				arrayList.Add(text);
			}
			if (!flag)
			{
				continue;
			}
			// One line can fill several slots: "TYPE=WORK,PREF,FAX" sets both the work and the
			// preferred fax, each to its own new object. A later fax line of the same type
			// replaces an earlier one.
			foreach (string type in arrayList)
			{
				OutlookEmailAddress fax = new OutlookEmailAddress();
				fax.FaxNumber = telLine.Content;
				switch (type.ToUpper())
				{
				case "WORK":
					this.WorkFax = fax;
					break;
				case "HOME":
					this.HomeFax = fax;
					break;
				case "PREF":
					this.PreferredFax = fax;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rejects a null or empty address with ArgumentException before any slot is set.
	/// </summary>
	internal VCardContact(string primaryEmailAddress)
	{
		if (string.IsNullOrEmpty(primaryEmailAddress))
		{
			throw new ArgumentException("Email address is not specified.", "primaryEmailAddress");
		}
		this.primaryAddress = new OutlookEmailAddress();
		this.primaryAddress.EmailAddress = primaryEmailAddress;
	}

	/// <summary>
	/// True when every slot is null or reports IsEmpty. The fields are read directly so the
	/// placeholder never counts as an address.
	/// </summary>
	public bool HasNoAddresses
	{
		get
		{
			if (this.primaryAddress != null && !this.primaryAddress.IsEmpty)
			{
				return false;
			}
			if (this.secondaryEmail != null && !this.secondaryEmail.IsEmpty)
			{
				return false;
			}
			if (this.alternateEmail != null && !this.alternateEmail.IsEmpty)
			{
				return false;
			}
			if (this.preferredFax != null && !this.preferredFax.IsEmpty)
			{
				return false;
			}
			if (this.workFax != null && !this.workFax.IsEmpty)
			{
				return false;
			}
			if (this.homeFax == null)
			{
				return true;
			}
			return this.homeFax.IsEmpty;
		}
	}

	public OutlookEmailAddress Placeholder
	{
		get
		{
			return this.placeholder;
		}
		set
		{
			this.placeholder = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}

	internal bool Loaded
	{
		get
		{
			return this.loaded;
		}
		set
		{
			this.loaded = value;
		}
	}

	public OutlookEmailAddress PrimaryAddress
	{
		get
		{
			// All three conditions must hold for the placeholder to show. Building a contact never
			// sets Loaded, so a new contact returns its real, possibly empty, primary until Loaded
			// is set to true.
			if (this.HasNoAddresses && this.Enabled && this.Loaded)
			{
				return this.Placeholder;
			}
			return this.primaryAddress;
		}
		set
		{
			this.primaryAddress = value;
		}
	}

	public OutlookEmailAddress SecondaryEmail
	{
		get
		{
			return this.secondaryEmail;
		}
		set
		{
			this.secondaryEmail = value;
		}
	}

	public OutlookEmailAddress AlternateEmail
	{
		get
		{
			return this.alternateEmail;
		}
		set
		{
			this.alternateEmail = value;
		}
	}

	public OutlookEmailAddress PreferredFax
	{
		get
		{
			return this.preferredFax;
		}
		set
		{
			this.preferredFax = value;
		}
	}

	public OutlookEmailAddress WorkFax
	{
		get
		{
			return this.workFax;
		}
		set
		{
			this.workFax = value;
		}
	}

	public OutlookEmailAddress HomeFax
	{
		get
		{
			return this.homeFax;
		}
		set
		{
			this.homeFax = value;
		}
	}

	/// <summary>
	/// Writes fax lines before email lines. Email lines keep the primary, secondary, alternate
	/// order that the header-list constructor relies on to assign slots when reading them back.
	/// Only slots with a non-empty number or address are written, so an empty contact adds nothing.
	/// </summary>
	internal void AppendVCardLines(VCardHeaderList headers)
	{
		if (this.workFax != null && !string.IsNullOrEmpty(this.workFax.FaxNumber))
		{
			ContentLine workFaxLine = new ContentLine();
			workFaxLine.Name = "TEL";
			// Each parameter string reads back as "TYPE=WORK,FAX"-style types only if the list's
			// parser splits on ';'; as one element the TYPE branch reads "WORK;FAX" as a single
			// type.
			workFaxLine.Parameters = new string[] { "TYPE=WORK;FAX" };
			workFaxLine.Content = this.workFax.FaxNumber;
			headers.Add(workFaxLine);
		}
		if (this.homeFax != null && !string.IsNullOrEmpty(this.homeFax.FaxNumber))
		{
			ContentLine homeFaxLine = new ContentLine();
			homeFaxLine.Name = "TEL";
			homeFaxLine.Parameters = new string[] { "TYPE=HOME;FAX" };
			homeFaxLine.Content = this.homeFax.FaxNumber;
			headers.Add(homeFaxLine);
		}
		if (this.preferredFax != null && !string.IsNullOrEmpty(this.preferredFax.FaxNumber))
		{
			ContentLine preferredFaxLine = new ContentLine();
			preferredFaxLine.Name = "TEL";
			preferredFaxLine.Parameters = new string[] { "TYPE=PREF;FAX" };
			preferredFaxLine.Content = this.preferredFax.FaxNumber;
			headers.Add(preferredFaxLine);
		}
		// Reads the field, not the property, so the placeholder is never written out as an
		// address.
		if (this.primaryAddress != null && !string.IsNullOrEmpty(this.primaryAddress.EmailAddress))
		{
			ContentLine primaryLine = new ContentLine();
			primaryLine.Name = "EMAIL";
			primaryLine.Parameters = new string[] { "TYPE=INTERNET" };
			primaryLine.Content = this.primaryAddress.EmailAddress;
			headers.Add(primaryLine);
		}
		if (this.secondaryEmail != null && !string.IsNullOrEmpty(this.secondaryEmail.EmailAddress))
		{
			ContentLine secondaryLine = new ContentLine();
			secondaryLine.Name = "EMAIL";
			secondaryLine.Parameters = new string[] { "TYPE=INTERNET" };
			secondaryLine.Content = this.secondaryEmail.EmailAddress;
			headers.Add(secondaryLine);
		}
		if (this.alternateEmail != null && !string.IsNullOrEmpty(this.alternateEmail.EmailAddress))
		{
			ContentLine alternateLine = new ContentLine();
			alternateLine.Name = "EMAIL";
			alternateLine.Parameters = new string[] { "TYPE=INTERNET" };
			alternateLine.Content = this.alternateEmail.EmailAddress;
			headers.Add(alternateLine);
		}
	}
}
