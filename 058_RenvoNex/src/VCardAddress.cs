/*
 * Holds one vCard postal address as seven positional text fields plus a set of address-type flags,
 * and converts between it and a ContentLine. The internal constructor reads an address line: its
 * semicolon-separated content fills the fields in order, and its parameters set the flags.
 * ToHeader does the reverse. It joins the same seven fields in the same order and writes the flags
 * back as one TYPE parameter, using FormatTypeName for each flag's text.
 */
using System;

internal sealed class VCardAddress
{
	private string postOfficeBox;
	private string extendedAddress;
	private string street;
	private string locality;
	private string region;
	private string postalCode;
	private string country;
	/// <summary>
	/// Bit flags combined with |= by the constructor; it stays None when no recognised type name is
	/// read.
	/// </summary>
	private AddressType3 addressType;
	public VCardAddress()
	{
	}
	internal VCardAddress(ContentLine adrProperty)
	{
		if (adrProperty == null)
		{
			throw new ArgumentNullException("adrProperty");
		}
		// Field order is fixed: box, extended, street, locality, region, postal code, country;
		// with fewer parts the remaining fields stay null, e.g. three parts set only
		// PostOfficeBox, ExtendedAddress and Street.
		string[] parts = ContentLine.SplitSemicolons(adrProperty.Content);
		if (parts.Length > 0)
		{
			this.PostOfficeBox = parts[0];
			if (parts.Length > 1)
			{
				this.ExtendedAddress = parts[1];
				if (parts.Length > 2)
				{
					this.Street = parts[2];
					if (parts.Length > 3)
					{
						this.Locality = parts[3];
						if (parts.Length > 4)
						{
							this.Region = parts[4];
							if (parts.Length > 5)
							{
								this.PostalCode = parts[5];
								if (parts.Length > 6)
								{
									this.Country = parts[6];
								}
							}
						}
					}
				}
			}
		}
		if (adrProperty.Parameters != null)
		{
			foreach (string parameter in adrProperty.Parameters)
			{
				if (!string.IsNullOrEmpty(parameter))
				{
					string[] typeNames;
					// A parameter starting with TYPE in any case is read as a comma list after the
					// first '=', so "TYPE=work,pref" gives WORK and PREF; without '=' IndexOf
					// returns -1 and the whole text, e.g. "TYPE", becomes one name that matches no
					// case.
					if (parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
					{
						typeNames = parameter.Substring(parameter.IndexOf("=") + 1).Split(new char[]
						{
							','
						});
					}
					else
					{
						// Any other parameter, such as a bare "HOME", is treated as a single type
						// name.
						typeNames = new string[]
						{
							parameter
						};
					}
					for (int j = 0; j < typeNames.Length; j++)
					{
						// Names match ignoring case; unknown names are skipped, and a repeated
						// name leaves the flags unchanged because OR-ing a set bit again has no
						// effect.
						switch (typeNames[j].ToUpper())
						{
						case "PREF":
							this.addressType |= AddressType3.PREF;
							break;
						case "WORK":
							this.addressType |= AddressType3.WORK;
							break;
						case "HOME":
							this.addressType |= AddressType3.HOME;
							break;
						case "POSTAL":
							this.addressType |= AddressType3.POSTAL;
							break;
						case "DOM":
							this.addressType |= AddressType3.DOM;
							break;
						case "INTL":
							this.addressType |= AddressType3.INTL;
							break;
						case "PARCEL":
							this.addressType |= AddressType3.PARCEL;
							break;
						}
					}
				}
			}
		}
	}
	public string PostOfficeBox
	{
		get
		{
			return this.postOfficeBox;
		}
		set
		{
			this.postOfficeBox = value;
		}
	}
	public string ExtendedAddress
	{
		get
		{
			return this.extendedAddress;
		}
		set
		{
			this.extendedAddress = value;
		}
	}
	public string Street
	{
		get
		{
			return this.street;
		}
		set
		{
			this.street = value;
		}
	}
	public string Locality
	{
		get
		{
			return this.locality;
		}
		set
		{
			this.locality = value;
		}
	}
	public string Region
	{
		get
		{
			return this.region;
		}
		set
		{
			this.region = value;
		}
	}
	public string PostalCode
	{
		get
		{
			return this.postalCode;
		}
		set
		{
			this.postalCode = value;
		}
	}
	public string Country
	{
		get
		{
			return this.country;
		}
		set
		{
			this.country = value;
		}
	}
	public AddressType3 AddressType
	{
		get
		{
			return this.addressType;
		}
		set
		{
			this.addressType = value;
		}
	}
	/// <summary>
	/// Maps a single flag or None to its text; a combined value matches no case and yields an empty
	/// string, which is why ToHeader calls this once per flag.
	/// </summary>
	internal string FormatTypeName(AddressType3 type)
	{
		switch (type)
		{
		case AddressType3.None:
			return "None";
		case AddressType3.POSTAL:
			return "POSTAL";
		case AddressType3.PREF:
			return "PREF";
		case AddressType3.DOM:
			return "DOM";
		case AddressType3.PARCEL:
			return "PARCEL";
		case AddressType3.HOME:
			return "HOME";
		case AddressType3.WORK:
			return "WORK";
		case AddressType3.INTL:
			return "INTL";
		default:
			return string.Empty;
		}
	}
	internal ContentLine ToHeader(bool asLabel)
	{
		ContentLine line = new ContentLine();
		// LABEL lines are marked for quoted-printable encoding; ADR lines keep whatever encoding a
		// new ContentLine has.
		if (asLabel)
		{
			line.Name = "LABEL";
			line.EncodingKind = ValueEncoding.QuotedPrintable;
		}
		else
		{
			line.Name = "ADR";
		}
		// Joins the seven fields in the same order the constructor reads them from the parts.
		line.Content = ContentLine.JoinSemicolons(new string[]
		{
			this.PostOfficeBox,
			this.ExtendedAddress,
			this.Street,
			this.Locality,
			this.Region,
			this.PostalCode,
			this.Country
		});
		// Writes a TYPE parameter only for values in this range; a combined value inside it is
		// written as a comma-separated list of its type names.
		if (this.addressType > AddressType3.None && this.addressType <= AddressType3.INTL)
		{
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			// This array fixes the order of the written names: a value with WORK and PREF set that
			// passes the range check is written as TYPE=PREF,WORK.
			foreach (AddressType3 flag in new AddressType3[] { AddressType3.PREF, AddressType3.WORK, AddressType3.HOME,
				AddressType3.POSTAL, AddressType3.DOM, AddressType3.INTL, AddressType3.PARCEL })
			{
				if ((this.addressType & flag) == flag)
					names.Add(this.FormatTypeName(flag));
			}
			// The new line gets this single TYPE entry as its only parameter; a value outside the
			// range leaves Parameters unset.
			line.Parameters = new string[]
			{
				string.Format("TYPE={0}", string.Join(",", names.ToArray()).Replace(" ", string.Empty))
			};
		}
		return line;
	}
}
