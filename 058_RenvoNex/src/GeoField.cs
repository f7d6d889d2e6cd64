/*
 * Stores a GEO property as a decimal latitude and longitude pair, passing the name "GEO" and any
 * parameters to the base class. Text input is split at its first ';' and each half is parsed with
 * the invariant culture, and Value() writes the pair back in the same form, so the two round-trip.
 */
using System;

internal class GeoField : CalendarProperty2
{
    private decimal lat, lon;

    public virtual decimal Latitude
    {
        get
        {
            return lat;
        }
    }

    public virtual void SetLatitude(decimal value)
    {
        lat = value;
    }

    public virtual decimal Longitude
    {
        get
        {
            return lon;
        }
    }

    public virtual void SetLongitude(decimal value)
    {
        lon = value;
    }

    public GeoField()
        : base("GEO")
    {
        // With no input, both coordinates start at zero.
        lat = new decimal(0);
        lon = new decimal(0);
    }
    public GeoField(string value)
        : base("GEO")
    {
        Value(value);
    }
    public GeoField(OptionList param, string value)
        : base("GEO", param)
    {
        Value(value);
    }
    public GeoField(decimal lat, decimal lon)
        : base("GEO")
    {
        this.lat = lat;
        this.lon = lon;
    }
    public GeoField(OptionList param, decimal lat, decimal lon)
        : base("GEO", param)
    {
        this.lat = lat;
        this.lon = lon;
    }

    protected internal override void Value(string value)
    {
        // The text must contain ';', because without it IndexOf returns -1 and Substring throws.
        // Everything after the first ';' goes to longitude, so "37.5;-122.25" gives 37.5 and
        // -122.25, while in "1;2;3" the longitude part "2;3" fails to parse.
        lat = decimal.Parse(value.Substring(0, value.IndexOf(';')), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
        lon = decimal.Parse(value.Substring(value.IndexOf(';') + 1), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
    }
    protected internal override string Value()
    {
        // Uses the invariant culture, as parsing does, with ';' between latitude and longitude.
        return Convert.ToString(this.Latitude, System.Globalization.CultureInfo.InvariantCulture) + ";" + Convert.ToString(this.Longitude, System.Globalization.CultureInfo.InvariantCulture);
    }
}
