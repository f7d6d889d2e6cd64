/*
 * Holds a calendar property named "GEO" as a decimal latitude and longitude, read from and written
 * to the text form "latitude;longitude". Both directions use the invariant culture, so the decimal
 * separator is always '.'. Constructors either take the two numbers directly or parse text through
 * SetValue, and the parameterless one starts at 0;0.
 */
using System;
using System.Globalization;

internal class GeoLocation : CalendarProperty
{
	private decimal latitude;
	private decimal longitude;

	public virtual decimal GetLatitude()
	{
		return latitude;
	}

	public virtual void SetLatitude(decimal value)
	{
		latitude = value;
	}

	public virtual decimal GetLongitude()
	{
		return longitude;
	}

	public virtual void SetLongitude(decimal value)
	{
		longitude = value;
	}

	public GeoLocation()
		: base("GEO")
	{
		latitude = new decimal(0);
		longitude = new decimal(0);
	}

	public GeoLocation(string input)
		: base("GEO")
	{
		this.SetValue(input);
	}

	public GeoLocation(NamedNodeList parameters, string input)
		: base("GEO", parameters)
	{
		this.SetValue(input);
	}

	public GeoLocation(decimal latitude, decimal longitude)
		: base("GEO")
	{
		this.latitude = latitude;
		this.longitude = longitude;
	}

	public GeoLocation(NamedNodeList parameters, decimal latitude, decimal longitude)
		: base("GEO", parameters)
	{
		this.latitude = latitude;
		this.longitude = longitude;
	}

	protected internal override void SetValue(string input)
	{
		// Splits at the first ';', so "37.5;-122.25" gives latitude 37.5 and longitude -122.25.
		// With no ';', IndexOf returns -1 and Substring(0, -1) throws ArgumentOutOfRangeException.
		this.latitude = decimal.Parse(input.Substring(0, input.IndexOf(';')), NumberStyles.Any, CultureInfo.InvariantCulture);
		this.longitude = decimal.Parse(input.Substring(input.IndexOf(';') + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
	}

	protected internal override string GetValue()
	{
		return Convert.ToString(GetLatitude(), CultureInfo.InvariantCulture) + ";" + Convert.ToString(GetLongitude(), CultureInfo.InvariantCulture);
	}
}
