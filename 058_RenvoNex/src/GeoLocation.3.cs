using System;
using System.Globalization;

/// <summary>
/// The class corresponds to the property value.
/// </summary>
internal sealed class GeoLocation
{
	public GeoLocation()
	{
	}

	/// <summary>
	/// According to the set geometric type of the property, initializes the <see cref="Latitude" /> and <see cref="Longitude" />.
	/// </summary>
	/// <param name="geoProperty">
	/// </param>
	internal GeoLocation(ContentLine geoProperty)
	{
		if (geoProperty == null)
		{
			throw new ArgumentNullException("geoProperty");
		}
		string[] parts = ContentLine.SplitSemicolons(geoProperty.get_Value());
		if (parts.Length > 0)
		{
			// A part that does not parse leaves its field at 0 without any error, because the
			// result of TryParse is ignored. Invariant culture keeps the decimal point as '.'
			// whatever the local settings.
			float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out this.latitude);
			if (parts.Length > 1)
			{
				float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out this.longitude);
			}
		}
	}

	// Properties
	/// <summary>
	/// Gets or sets the value of the latitude.
	/// </summary>
	/// <value>
	/// The <see cref="float" /> object.
	/// </value>
	public float Latitude
	{
		get
		{
			return this.latitude;
		}
		set
		{
			this.latitude = value;
		}
	}

	/// <summary>
	/// Gets or sets the value of the longitude.
	/// </summary>
	/// <value>
	/// The <see cref="float" /> object.
	/// </value>
	public float Longitude
	{
		get
		{
			return this.longitude;
		}
		set
		{
			this.longitude = value;
		}
	}

	/// <summary>
	/// Gets the value as a <see cref="ContentLine" /> object.
	/// </summary>
	internal ContentLine ToProperty()
	{
		// Writes "latitude;longitude" in invariant culture so the text can be read back by the
		// constructor; for example 37.5 and -122.25 become "37.5;-122.25".
		string[] values = new string[] { this.latitude.ToString(CultureInfo.InvariantCulture), this.longitude.ToString(CultureInfo.InvariantCulture) };
		ContentLine line = new ContentLine();
		line.set_Name("GEO");
		line.set_Value(ContentLine.JoinSemicolons(values));
		return line;
	}

	// Fields
	private float latitude;
	private float longitude;
}
