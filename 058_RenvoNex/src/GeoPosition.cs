using System;

/// <summary>
/// Latitude and longitude pair for the GEO property, both stored as float and defaulting to 0.
/// </summary>
internal sealed class GeoPosition
{
#region Fields

    private float latitude;
    private float longitude;

#endregion

#region Constructors

    public GeoPosition()
    {
    }

    /// <summary>
    /// Convience constructor for values of field VALUE of type GEO.
    /// </summary>
    /// <param name="geoProperty">
    /// Assumed to be a field of type GEO.
    /// </param>
    internal GeoPosition(ContentLine geoProperty)
    {
        if (geoProperty == null)
        {
            throw new System.ArgumentNullException("geoProperty");
        }
        {
            // The GEO content holds latitude, then longitude, separated by a semicolon.
            String[] expectedValue = ContentLine.SplitSemicolons(geoProperty.Content());
            if (expectedValue.Length > 0)
            {
                // If TryParse fails, it sets the field to 0, so bad or missing parts never throw
                // and read as 0. The invariant culture reads '.' as the decimal point.
                float.TryParse(expectedValue[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out this.latitude);
                if (expectedValue.Length > 1)
                {
                    float.TryParse(expectedValue[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out this.longitude);
                }
            }
        }
    }

#endregion

#region Methods and constructors

    [System.Runtime.CompilerServices.SpecialName]
    public float Latitude()
    {
        return this.latitude;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Latitude(float value)
    {
        this.latitude = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Longitude()
    {
        return this.longitude;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Longitude(float value)
    {
        this.longitude = value;
    }
    internal ContentLine ToGeoProperty()
    {
        // The values use the invariant culture's ToString and are joined in latitude;longitude
        // order, the same order the constructor reads.
        String[] coordinates = new String[]{this.latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), this.longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)};
        ContentLine geoProperty = new ContentLine();
        geoProperty.Name("GEO");
        geoProperty.Content(ContentLine.JoinSemicolons(coordinates));
        return geoProperty;
    }

#endregion
}
