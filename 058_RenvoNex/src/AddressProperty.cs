/*
 * Converts between a vCard address property and its parts. The constructor splits a property's
 * semicolon-separated value into seven positional fields and folds its parameter values into a
 * ResponseFlags set. ToContentLine rebuilds a property from the same fields in the same order. It
 * writes the flags through FormatTypeList, which walks a fixed list of single flags and asks
 * FormatType for each name. The getters and setters only hold state and check nothing, so any
 * field may be null.
 */
using System;
using System.Collections.Generic;

internal sealed class AddressProperty
{
	private string poBox;

	private string extendedAddress;

	private string street;

	private string locality;

	private string region;

	private string postalCode;

	private string country;

	private ResponseFlags types;

	public string GetPoBox()
	{
		return this.poBox;
	}

	public void SetPoBox(string value)
	{
		this.poBox = value;
	}

	public string GetExtendedAddress()
	{
		return this.extendedAddress;
	}

	public void SetExtendedAddress(string value)
	{
		this.extendedAddress = value;
	}

	public string GetStreet()
	{
		return this.street;
	}

	public void SetStreet(string value)
	{
		this.street = value;
	}

	public string GetLocality()
	{
		return this.locality;
	}

	public void SetLocality(string value)
	{
		this.locality = value;
	}

	public string GetRegion()
	{
		return this.region;
	}

	public void SetRegion(string value)
	{
		this.region = value;
	}

	public string GetPostalCode()
	{
		return this.postalCode;
	}

	public void SetPostalCode(string value)
	{
		this.postalCode = value;
	}

	public string GetCountry()
	{
		return this.country;
	}

	public void SetCountry(string value)
	{
		this.country = value;
	}

	public ResponseFlags GetTypes()
	{
		return this.types;
	}

	public void SetTypes(ResponseFlags value)
	{
		this.types = value;
	}

	public AddressProperty()
	{
	}

	internal AddressProperty(VCardProperty adrProperty)
	{
		if (adrProperty == null)
		{
			throw new ArgumentNullException("adrProperty");
		}
		// Fields are taken by position: a value with fewer than seven parts leaves the later
		// fields unset, and parts past the seventh are ignored; for example ";;Main St;Town" sets
		// only the first four fields, with street "Main St" and locality "Town".
		string[] array = VCardProperty.SplitSemicolons(adrProperty.GetEncodedValue());
		if (array.Length > 0)
		{
			this.SetPoBox(array[0]);
		}
		if (array.Length > 1)
		{
			this.SetExtendedAddress(array[1]);
		}
		if (array.Length > 2)
		{
			this.SetStreet(array[2]);
		}
		if (array.Length > 3)
		{
			this.SetLocality(array[3]);
		}
		if (array.Length > 4)
		{
			this.SetRegion(array[4]);
		}
		if (array.Length > 5)
		{
			this.SetPostalCode(array[5]);
		}
		if (array.Length > 6)
		{
			this.SetCountry(array[6]);
		}
		if (adrProperty.GetValues() != null)
		{
			string[] array2 = adrProperty.GetValues();
			for (int i = 0; i < array2.Length; i++)
			{
				string text = array2[i];
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				string[] array3;
				// A parameter such as "TYPE=WORK,PREF" is split after its '=' into several names;
				// with no '=', IndexOf gives -1 and the whole text, such as "TYPE", is kept and
				// then matches no case.
				if (text.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
				{
					string text2 = text.Substring(text.IndexOf("=") + 1);
					char[] separator = new[] {','};
					array3 = text2.Split(separator);
				}
				else
				{
					// Any other value is taken as one bare type name, so "HOME" on its own also
					// sets a flag.
					array3 = new[] {text};
				}
				string[] array4 = array3;
				for (int j = 0; j < array4.Length; j++)
				{
					string text3 = array4[j];
					// Names are compared upper-cased, unknown names fall through without effect,
					// and bits are OR-ed in, so a repeated name changes nothing.
					switch (text3.ToUpper())
					{
					case "PREF":
						this.types |= ResponseFlags.PREF;
						break;
					case "WORK":
						this.types |= ResponseFlags.WORK;
						break;
					case "HOME":
						this.types |= ResponseFlags.HOME;
						break;
					case "POSTAL":
						this.types |= ResponseFlags.POSTAL;
						break;
					case "DOM":
						this.types |= ResponseFlags.DOM;
						break;
					case "INTL":
						this.types |= ResponseFlags.INTL;
						break;
					case "PARCEL":
						this.types |= ResponseFlags.PARCEL;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps only a single flag or None to its name; a combination such as WORK|PREF matches no case
	/// and yields an empty string, which is why FormatTypeList calls it one flag at a time.
	/// </summary>
	internal string FormatType(ResponseFlags type)
	{
		string result = string.Empty;
		switch (type)
		{
		case ResponseFlags.None:
			result = "None";
			break;
		case ResponseFlags.DOM:
			result = "DOM";
			break;
		case ResponseFlags.INTL:
			result = "INTL";
			break;
		case ResponseFlags.PARCEL:
			result = "PARCEL";
			break;
		case ResponseFlags.POSTAL:
			result = "POSTAL";
			break;
		case ResponseFlags.PREF:
			result = "PREF";
			break;
		case ResponseFlags.HOME:
			result = "HOME";
			break;
		case ResponseFlags.WORK:
			result = "WORK";
			break;
		}
		return result;
	}

	internal VCardProperty ToContentLine(bool asLabel)
	{
		VCardProperty property = new VCardProperty();
		if (asLabel)
		{
			property.SetName("LABEL");
			// Only the LABEL form sets a transfer encoding here; ADR keeps whatever a new property
			// starts with.
			property.SetTransferEncoding(RetryPolicy3.None);
		}
		else
		{
			property.SetName("ADR");
		}
		// This order mirrors the positions the constructor reads, so parsing the result gives back
		// the same seven fields.
		string[] array = new[]
		{
			this.GetPoBox(),
			this.GetExtendedAddress(),
			this.GetStreet(),
			this.GetLocality(),
			this.GetRegion(),
			this.GetPostalCode(),
			this.GetCountry()
		};
		property.SetEncodedValue(VCardProperty.JoinSemicolons(array));
		// A TYPE parameter is written only when the flags lie in this range; a combination like
		// WORK|PREF is written as a comma-separated list of its type names.
		if (this.types > ResponseFlags.None && this.types <= ResponseFlags.INTL)
		{
			property.SetValues(new[]
			{
				string.Format("TYPE={0}", this.FormatTypeList(this.types).Replace(" ", string.Empty))
			});
		}
		return property;
	}

	/// <summary>
	/// Lists the set flags in the fixed order of this array, not the order they were read;
	/// WORK|PREF gives "PREF,WORK".
	/// </summary>
	private string FormatTypeList(ResponseFlags value)
	{
		ResponseFlags[] flags = new[]
		{
			ResponseFlags.PREF, ResponseFlags.WORK, ResponseFlags.HOME, ResponseFlags.POSTAL,
			ResponseFlags.DOM, ResponseFlags.INTL, ResponseFlags.PARCEL
		};
		List<string> names = new List<string>();
		foreach (ResponseFlags flag in flags)
		{
			if ((value & flag) == flag)
			{
				names.Add(this.FormatType(flag));
			}
		}
		return string.Join(",", names.ToArray());
	}
}
