/*
 * Holds a contact's birthday and wedding anniversary. They can be filled from a message's date
 * properties, a keyed property dictionary, a contact record or vCard headers, and can be written
 * back as vCard lines. A date that is never set stays at DateTime.MinValue. Its Ticks is zero, so
 * ExportToVCard treats it as absent.
 */
using System;

internal sealed class ContactDates
{
    private System.DateTime weddingAnniversary;
    private System.DateTime birthday;

    public ContactDates() { }

    internal ContactDates(OutlookMessage2 message)
    {
        birthday = this.GetBirthDate(message);
        weddingAnniversary = this.GetContactDate(message);
    }

    public ContactDates(LongKeyDictionary properties)
    {
        if (properties.ContainsKey(ConstantTable.ContactBirthdayProperty))
            birthday = properties.GetEntry(ConstantTable.ContactBirthdayProperty).ReadFileTime();
        if (properties.ContainsKey(ConstantTable.ContactWeddingAnniversaryProperty))
            weddingAnniversary = properties.GetEntry(ConstantTable.ContactWeddingAnniversaryProperty).ReadFileTime();
    }

    internal ContactDates(ContactRecord c)
    {
        if (c.BirthdaySpecified)
            birthday = c.Birthday;
        if (c.WeddingAnniversarySpecified)
            weddingAnniversary = c.WeddingAnniversary;
    }

    internal ContactDates(HeaderList card)
    {
        if (card.Contains("BDAY"))
            card.GetHeader("BDAY").TryParseDate(out birthday);

        // Each anniversary header that is present overwrites value, so the last match wins. A card
        // with both X-ANNIVERSARY and X-KADDRESSBOOK-X-Anniversary uses the latter.
        string value = string.Empty;
        if (card.Contains("X-ANNIVERSARY"))
            value = card.GetHeader("X-ANNIVERSARY").GetEncodedValue();
        if (card.Contains("X-MS-ANNIVERSARY"))
            value = card.GetHeader("X-MS-ANNIVERSARY").GetEncodedValue();
        if (card.Contains("X-EVOLUTION-ANNIVERSARY"))
            value = card.GetHeader("X-EVOLUTION-ANNIVERSARY").GetEncodedValue();
        if (card.Contains("X-KADDRESSBOOK-X-Anniversary"))
            value = card.GetHeader("X-KADDRESSBOOK-X-Anniversary").GetEncodedValue();

        if (string.IsNullOrEmpty(value))
            return;

        // General parsing runs first, and the compact eight-digit yyyyMMdd form is tried only if
        // that fails. If both fail, the out parameter leaves the anniversary at DateTime.MinValue.
        if (!DateTime.TryParse(value, out weddingAnniversary))
            DateTime.TryParseExact(value, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out weddingAnniversary);
    }

    public System.DateTime Birthday
    {
        // Get
        get
        {
            return this.birthday;
        }

        // Set
        set
        {
            this.birthday = value;
        }
    }

    public System.DateTime Anniversary
    {
        // Get
        get
        {
            return this.weddingAnniversary;
        }

        // Set
        set
        {
            this.weddingAnniversary = value;
        }
    }

    internal void ExportToVCard(HeaderList card)
    {
        // Requiring Ticks above zero excludes the default MinValue, so an unset date emits no
        // line. Dates are written as eight digits with no separators.
        if (this.Birthday.Ticks > 0)
        {
            VCardProperty v = new VCardProperty();
            v.SetName("BDAY");

            v.SetEncodedValue(this.Birthday.ToString("yyyyMMdd"));

            card.Add(v);
        }

        if (this.Anniversary.Ticks > 0)
        {
            VCardProperty vp = new VCardProperty();
            // The anniversary is always exported under X-MS-ANNIVERSARY, whichever header it was
            // read from.
            vp.SetName("X-MS-ANNIVERSARY");

            vp.SetEncodedValue(this.Anniversary.ToString("yyyyMMdd"));

            card.Add(vp);
        }
    }

    private System.DateTime GetBirthDate(OutlookMessage2 message)
    {
        System.DateTime value = default(System.DateTime);

        bool valueSet =
            message.TryReadDateTime(ConstantTable.ContactBirthdayProperty, ref value);

        if (valueSet)
            return value;

        // Returning MinValue when the property can't be read matches the unset value the other
        // constructors leave.
        return System.DateTime.MinValue;
    }

    private System.DateTime GetContactDate(OutlookMessage2 message)
    {
        System.DateTime value = default(System.DateTime);

        bool valueSet =
            message.TryReadDateTime(ConstantTable.ContactWeddingAnniversaryProperty, ref value);

        if (valueSet)
            return value;

        return System.DateTime.MinValue;
    }
}
