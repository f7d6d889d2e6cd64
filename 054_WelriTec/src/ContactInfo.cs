/*
 * Holds four address parts that default to empty strings, formats the non-blank ones into one
 * string, and maps certain strings to a layout value through the resolver interface. Each setter
 * passes its value to SupportUtils.ThrowIfNull before storing it, and the four-argument
 * constructor goes through those same setters.
 */
using System.Text;

internal class ContactInfo : IResolver
{
    private string street = string.Empty;
    private string unit = string.Empty;
    private string city = string.Empty;
    private string postalCode = string.Empty;

    internal ContactInfo()
    {
    }

    internal ContactInfo(string street, string unit, string city, string postalCode)
    {
        this.SetStreet(street);
        this.SetUnit(unit);
        this.SetCity(city);
        this.SetPostalCode(postalCode);
    }

    public override string ToString()
    {
        // The leading text is appended first and unconditionally, so an instance whose fields are
        // all empty formats as that text alone.
        StringBuilder builder = new StringBuilder();
        builder.Append(WelriTec.BookmarkStart.GetString("", 13));
        if (SupportUtils.HasText(this.Street()))
        {
            // Only the street goes through ReplaceAndQuote; the unit, city and postal code go
            // through QuoteValue.
            builder.AppendFormat(WelriTec.BookmarkStart.GetString("", 13), DocumentTextUtil.ReplaceAndQuote(this.Street()));
        }
        // Parts are appended in a fixed order (street, unit, city, postal code), and any part for
        // which HasText reports no text adds nothing.
        if (SupportUtils.HasText(this.Unit()))
        {
            builder.AppendFormat(WelriTec.BookmarkStart.GetString("", 13), DocumentTextUtil.QuoteValue(this.Unit()));
        }
        if (SupportUtils.HasText(this.City()))
        {
            builder.AppendFormat(WelriTec.BookmarkStart.GetString("", 13), DocumentTextUtil.QuoteValue(this.City()));
        }
        if (SupportUtils.HasText(this.PostalCode()))
        {
            builder.AppendFormat(WelriTec.BookmarkStart.GetString("", 13), DocumentTextUtil.QuoteValue(this.PostalCode()));
        }
        return builder.ToString();
    }

    Layout2 IResolver.Resolve(string value)
    {
        // A null value skips every comparison and yields Layout2.None.
        if (value != null)
        {
            // The comparisons run top to bottom and the first match returns, so Inline is checked
            // before Block; a value matching none of them falls through to Layout2.None.
            if (value == WelriTec.BookmarkStart.GetString("", 9))
            {
                return Layout2.Inline;
            }
            if (value == WelriTec.BookmarkStart.GetString("", 9))
            {
                return Layout2.Inline;
            }
            if (value == WelriTec.BookmarkStart.GetString("", 9))
            {
                return Layout2.Block;
            }
            if (value == WelriTec.BookmarkStart.GetString("", 9))
            {
                return Layout2.Block;
            }
            if (value == WelriTec.BookmarkStart.GetString("", 9))
            {
                return Layout2.Block;
            }
        }
        return Layout2.None;
    }

    internal string Street()
    {
        return this.street;
    }

    internal void SetStreet(string value)
    {
        SupportUtils.ThrowIfNull(value, WelriTec.BookmarkStart.GetString("", 5));
        this.street = value;
    }

    internal string Unit()
    {
        return this.unit;
    }

    internal void SetUnit(string value)
    {
        SupportUtils.ThrowIfNull(value, WelriTec.BookmarkStart.GetString("", 3));
        this.unit = value;
    }

    internal string City()
    {
        return this.city;
    }

    internal void SetCity(string value)
    {
        SupportUtils.ThrowIfNull(value, WelriTec.BookmarkStart.GetString("", 6));
        this.city = value;
    }

    internal string PostalCode()
    {
        return this.postalCode;
    }

    internal void SetPostalCode(string value)
    {
        SupportUtils.ThrowIfNull(value, WelriTec.BookmarkStart.GetString("", 6));
        this.postalCode = value;
    }

    /// <summary>
    /// Only the street and unit are passed to AddressFormatter; the city and postal code play no
    /// part in this result.
    /// </summary>
    internal string FullAddress()
    {
        return AddressFormatter.Format(this.Street(), this.Unit());
    }
}
