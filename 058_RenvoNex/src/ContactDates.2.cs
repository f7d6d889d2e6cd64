/*
 * Holds a contact's birthday and anniversary, filled by one of several constructors from a
 * message, a property table, a contact record or vCard headers. AddDates writes the dates back to
 * vCard headers. An unset date keeps zero ticks, whether as the default value or as
 * DateTime.MinValue from the message readers, and AddDates skips any date whose Ticks is not
 * positive.
 */
using System;
using System.Globalization;

/// <summary>
/// Birthday and wedding anniversary of a contact.
/// </summary>
internal sealed class ContactDates {
	private DateTime birthday;
	private DateTime anniversary;

	#region Constructors

	public ContactDates() {
	}

	internal ContactDates(OutlookMessage message) {
		birthday = ReadBirthday(message);
		anniversary = ReadAnniversary(message);
	}

	public ContactDates(PropertyTable table) {
		if (table.ContainsKey(Constants.BirthdayTag)) {
			birthday = table.EntryByKey(Constants.BirthdayTag).ToDateTime();
		}
		if (table.ContainsKey(Constants.AnniversaryTag)) {
			anniversary = table.EntryByKey(Constants.AnniversaryTag).ToDateTime();
		}
	}

	internal ContactDates(ContactRecord record) {
		if (record.BirthdaySpecified) {
			birthday = record.GetBirthday();
		}
		if (record.WeddingAnniversarySpecified) {
			anniversary = record.GetWeddingAnniversary();
		}
	}

	internal ContactDates(VCardHeaderList headers) {
		if (headers.Contains("BDAY")) {
			headers.GetHeader("BDAY").TryGetDate(out birthday);
		}

		// Later checks overwrite earlier ones. When several anniversary headers are present,
		// X-KADDRESSBOOK-X-Anniversary wins, then X-EVOLUTION-ANNIVERSARY, then X-MS-ANNIVERSARY,
		// then X-ANNIVERSARY.
		string wedding = string.Empty;
		if (headers.Contains("X-ANNIVERSARY")) {
			wedding = headers.GetHeader("X-ANNIVERSARY").Content;
		}
		if (headers.Contains("X-MS-ANNIVERSARY")) {
			wedding = headers.GetHeader("X-MS-ANNIVERSARY").Content;
		}
		if (headers.Contains("X-EVOLUTION-ANNIVERSARY")) {
			wedding = headers.GetHeader("X-EVOLUTION-ANNIVERSARY").Content;
		}
		if (headers.Contains("X-KADDRESSBOOK-X-Anniversary")) {
			wedding = headers.GetHeader("X-KADDRESSBOOK-X-Anniversary").Content;
		}

		if (!string.IsNullOrEmpty(wedding)) {
			// General parsing is tried first, then the compact form, so "20010615" becomes 15 June
			// 2001. If both fail, the anniversary stays at zero ticks.
			if (!DateTime.TryParse(wedding, out anniversary)) {
				DateTime.TryParseExact(wedding, "yyyyMMdd", null, DateTimeStyles.None, out anniversary);
			}
		}
	}

	#endregion

	#region Properties
	public DateTime GetBirthday() {
		return birthday;
	}

	public void SetBirthday(DateTime value) {
		birthday = value;
	}

	public DateTime GetAnniversary() {
		return anniversary;
	}

	public void SetAnniversary(DateTime value) {
		anniversary = value;
	}

	#endregion

	#region Methods

	internal void AddDates(VCardHeaderList headers) {
		if (GetBirthday().Ticks > 0) {
			var bdayPart = new ContentLine
			{
				Name = "BDAY"
			};
			// A date of 5 March 1980 is written as "19800305". The anniversary goes out only as
			// X-MS-ANNIVERSARY, which the header constructor reads back.
			bdayPart.Content = GetBirthday().ToString("yyyyMMdd");
			headers.Add(bdayPart);
		}
		if (GetAnniversary().Ticks > 0) {
			var cdoItemPart = new ContentLine
			{
				Name = "X-MS-ANNIVERSARY"
			};
			cdoItemPart.Content = GetAnniversary().ToString("yyyyMMdd");
			headers.Add(cdoItemPart);
		}
	}

	/// <summary>
	/// Returns DateTime.MinValue when the message has no readable value for the tag.
	/// </summary>
	private DateTime ReadAnniversary(OutlookMessage message) {
		DateTime value = default(DateTime);
		if (message.TryReadDateTime(Constants.AnniversaryTag, ref value)) {
			return value;
		}
		return DateTime.MinValue;
	}

	private DateTime ReadBirthday(OutlookMessage message) {
		DateTime value = default(DateTime);
		if (message.TryReadDateTime(Constants.BirthdayTag, ref value)) {
			return value;
		}
		return DateTime.MinValue;
	}
	#endregion
}
