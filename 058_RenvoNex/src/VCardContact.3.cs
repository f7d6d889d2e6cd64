/*
 * Holds the name, full name, nickname, birthday and photo of a vCard contact. The internal
 * constructor takes those five properties out of a VCardDocument, removing each one it reads, and
 * WriteProperties sets them back on a document, skipping values that are empty or unset.
 */
using System;

internal sealed class VCardContact
{
	private StructuredName name;

	private string fullName;

	private string nickname;

	private DateTime birthday;

	private VCardPhoto photo;

	public VCardContact()
	{
		name = new StructuredName();
	}

	internal VCardContact(VCardDocument properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// Removing each consumed property changes the caller's document, leaving in it only the
		// properties this class does not read.
		if (properties.Contains("N"))
		{
			name = new StructuredName(properties.GetProperty("N"));
			properties.Remove("N");
		}
		else
		{
			// Name is never null after either constructor, though the setter can make it null;
			// WriteProperties checks for that.
			name = new StructuredName();
		}
		if (properties.Contains("FN"))
		{
			fullName = properties.GetProperty("FN").Text;
			properties.Remove("FN");
		}
		if (properties.Contains("NICKNAME"))
		{
			nickname = properties.GetProperty("NICKNAME").Text;
			properties.Remove("NICKNAME");
		}
		if (properties.Contains("BDAY"))
		{
			// The TryGetDate result is not checked; the property is removed either way.
			properties.GetProperty("BDAY").TryGetDate(out birthday);
			properties.Remove("BDAY");
		}
		if (properties.Contains("PHOTO"))
		{
			photo = new VCardPhoto(properties.GetProperty("PHOTO"));
			properties.Remove("PHOTO");
		}
	}

	public StructuredName Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string FullName
	{
		get
		{
			return fullName;
		}
		set
		{
			fullName = value;
		}
	}

	public string Nickname
	{
		get
		{
			return nickname;
		}
		set
		{
			nickname = value;
		}
	}

	public DateTime Birthday
	{
		get
		{
			return birthday;
		}
		set
		{
			birthday = value;
		}
	}

	public VCardPhoto Photo
	{
		get
		{
			return photo;
		}
		set
		{
			photo = value;
		}
	}

	internal void WriteProperties(VCardDocument properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		if (name != null && !name.IsEmpty)
		{
			properties.SetProperty("N", name.BuildProperty());
		}
		if (!string.IsNullOrEmpty(fullName))
		{
			ContentLine fullNameLine = new ContentLine();
			fullNameLine.Name = "FN";
			fullNameLine.Value = fullName;
			properties.SetProperty("FN", fullNameLine);
		}
		if (!string.IsNullOrEmpty(nickname))
		{
			ContentLine nicknameLine = new ContentLine();
			nicknameLine.Name = "NICKNAME";
			nicknameLine.Value = nickname;
			properties.SetProperty("NICKNAME", nicknameLine);
		}
		// DateTime.MinValue, the field's default, means no birthday; a date such as 7 March 1990
		// is written as 19900307.
		if (birthday != DateTime.MinValue)
		{
			ContentLine birthdayLine = new ContentLine();
			birthdayLine.Name = "BDAY";
			birthdayLine.Value = birthday.ToString("yyyyMMdd");
			properties.SetProperty("BDAY", birthdayLine);
		}
		if (photo != null)
		{
			properties.SetProperty("PHOTO", photo.ToProperty("PHOTO"));
		}
	}
}
