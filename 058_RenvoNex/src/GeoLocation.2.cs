/*
 * Holds a GEO property as a latitude and longitude pair stored as decimals. Values can be given
 * directly or parsed from text in the form "latitude;longitude". Both parsing and output use the
 * invariant culture, so the text format does not depend on the machine's locale.
 */
using System;
using System.Globalization;

internal class GeoLocation : CalendarProperty {
    private decimal latitude;
    private decimal longitude;
    public virtual decimal Latitude {
        get {
            return latitude;
        }
        set {
            latitude = value;
        }
    }
    public virtual decimal Longitude {
        get {
            return longitude;
        }
        set {
            longitude = value;
        }
    }
    public GeoLocation()
        : base("GEO") {
        // A default instance holds zero for both coordinates.
        latitude = 0;
        longitude = 0;
    }
    public GeoLocation(string value)
        : base("GEO") {
        ValueFromString(value);
    }
    public GeoLocation(ParameterList group, string value)
        : base("GEO", group) {
        ValueFromString(value);
    }
    public GeoLocation(decimal latitude, decimal longitude)
        : base("GEO") {
        this.latitude = latitude;
        this.longitude = longitude;
    }
    public GeoLocation(ParameterList group, decimal latitude, decimal longitude)
        : base("GEO", group) {
        this.latitude = latitude;
        this.longitude = longitude;
    }
    protected internal override void ValueFromString(string s) {
        // The text is split at the first ';'. For example, "37.5;-122.25" gives latitude 37.5 and
        // longitude -122.25. If there is no ';', IndexOf returns -1 and Substring throws.
        // NumberStyles.Any also accepts signs, surrounding whitespace and exponents.
        latitude = decimal.Parse(s.Substring(0, s.IndexOf(';')), NumberStyles.Any, CultureInfo.InvariantCulture);
        longitude = decimal.Parse(s.Substring(s.IndexOf(';') + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
    }
    protected internal override string ValueToString() {
        // The invariant culture always writes '.' as the decimal point, so the output can be read
        // back by ValueFromString.
        return Convert.ToString(Latitude, CultureInfo.InvariantCulture) + ";" + Convert.ToString(Longitude, CultureInfo.InvariantCulture);
    }
}
