/*
 * Holds the calendar ATTENDEE property as a Uri, built either from a Uri directly or by parsing a
 * string, and turns it back into text for output.
 */
using System;
using System.Globalization;

/*
 * "Calendar Attendee Property", from "rfc2445".
 */

/// <summary>
/// The "ATTENDEE" property.
/// </summary>
internal class AttendeeProperty : CalendarProperty
{
    private Uri m_Uri;

    #region Properties

    /// <summary>
    /// Gets the actual value URI.
    /// </summary>
    public virtual Uri GetUri()
    {
        return m_Uri;
    }

    /// <summary>
    /// Sets the actual value URI.
    /// </summary>
    public virtual void SetUri(Uri value)
    {
        m_Uri = value;
    }

    #endregion

    #region Constructors

    public AttendeeProperty()
        :
        base("ATTENDEE")
    {
    }

    public AttendeeProperty(string strValue)
        :
        base("ATTENDEE")
    {
        ParseValue(strValue);
    }

    public AttendeeProperty(NamedNodeList parameters, string strValue)
        :
        base("ATTENDEE", parameters)
    {
        ParseValue(strValue);
    }

    public AttendeeProperty(Uri uri)
        :
        base("ATTENDEE")
    {
        m_Uri = uri;
    }

    public AttendeeProperty(NamedNodeList parameters, Uri uri)
        :
        base("ATTENDEE", parameters)
    {
        m_Uri = uri;
    }

    #endregion //Constructors

    #region Overrides

    /// <summary>
    /// Accepts relative as well as absolute text. new Uri throws on null or on text it can't parse,
    /// so the string constructors throw in those cases too.
    /// </summary>
    protected internal override void ParseValue(string strValue)
    {
        m_Uri = new Uri(strValue, UriKind.RelativeOrAbsolute);
    }

    /// <summary>
    /// Needs a Uri to have been set by a constructor or by SetUri; when none is set, calling
    /// ToString on null throws.
    /// </summary>
    protected internal override string ValueAsString()
    {
        return m_Uri.ToString();
    }

    #endregion
}
