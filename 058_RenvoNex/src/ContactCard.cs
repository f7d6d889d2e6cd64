/*
 * Holds a contact's name, formatted name, nickname, birthday and photo, and converts them to and
 * from a VCardHeaderList. The list constructor reads the N, NICKNAME, BDAY, PHOTO and FN entries
 * and removes each one it reads. Entries it does not handle therefore stay in the list for the
 * caller. ExportProperties writes each non-empty field back under the same key.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ContactCard
{
	private StructuredName name;

	private string formattedName;

	private string nickname;

	private DateTime birthday;

	private VCardPhoto photo;

	[SpecialName]
	public StructuredName Name() => name;

	[SpecialName]
	public void Name(StructuredName value)
	{
		name = value;
	}

	[SpecialName]
	public string FormattedName() => formattedName;

	[SpecialName]
	public void FormattedName(string value)
	{
		formattedName = value;
	}

	[SpecialName]
	public string Nickname() => nickname;

	[SpecialName]
	public void Nickname(string value)
	{
		nickname = value;
	}

	[SpecialName]
	public DateTime Birthday() => birthday;

	[SpecialName]
	public void Birthday(DateTime value)
	{
		birthday = value;
	}

	[SpecialName]
	public VCardPhoto Photo() => photo;

	[SpecialName]
	public void Photo(VCardPhoto value)
	{
		photo = value;
	}

	internal void ExportProperties(VCardHeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// The Name setter accepts null, so the name is checked for null as well as for emptiness.
		// An empty name writes no N line.
		if (name != null && !name.IsEmpty())
		{
			properties.__n5feceb66ffc86f38d952786c("N", name.ToContentLine());
		}
		if (!string.IsNullOrEmpty(formattedName))
		{
			ContentLine obj = new ContentLine();
			obj.Name("FN");
			obj.Content(formattedName);
			properties.__n5feceb66ffc86f38d952786c("FN", obj);
		}
		if (!string.IsNullOrEmpty(nickname))
		{
			ContentLine obj = new ContentLine();
			obj.Name("NICKNAME");
			obj.Content(nickname);
			properties.__n5feceb66ffc86f38d952786c("NICKNAME", obj);
		}
		// DateTime.MinValue marks an unset birthday. Only the date part is written, as eight
		// digits: year, month, then day.
		if (birthday != DateTime.MinValue)
		{
			ContentLine obj = new ContentLine();
			obj.Name("BDAY");
			obj.Content(birthday.ToString("yyyyMMdd"));
			properties.__n5feceb66ffc86f38d952786c("BDAY", obj);
		}
		if (photo != null)
		{
			properties.__n5feceb66ffc86f38d952786c("PHOTO", photo.BuildProperty("PHOTO"));
		}
	}

	public ContactCard()
	{
		name = new StructuredName();
	}

	internal ContactCard(VCardHeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		if (properties.Contains("N"))
		{
			name = new StructuredName(properties.GetHeader("N"));
			properties.Remove("N");
		}
		else
		{
			// Without an N entry the card still gets an empty name, as with the public
			// constructor, so Name() returns non-null after either constructor.
			name = new StructuredName();
		}
		if (properties.Contains("NICKNAME"))
		{
			nickname = properties.GetHeader("NICKNAME").Value();
			properties.Remove("NICKNAME");
		}
		if (properties.Contains("BDAY"))
		{
			// The result of TryGetDate is ignored and the BDAY entry is removed either way. An
			// unparseable value leaves birthday with whatever TryGetDate assigned to its out
			// parameter.
			properties.GetHeader("BDAY").TryGetDate(out birthday);
			properties.Remove("BDAY");
		}
		if (properties.Contains("PHOTO"))
		{
			photo = new VCardPhoto(properties.GetHeader("PHOTO"));
			properties.Remove("PHOTO");
		}
		if (properties.Contains("FN"))
		{
			formattedName = properties.GetHeader("FN").Value();
			properties.Remove("FN");
		}
	}
}
