/*
 * Represents the VVENUE calendar component and writes it out as a BEGIN line, then its content,
 * then an END line.
 */
using System.Text;

/*
 * "vVenue (Venue) Component", from "rfc2445".
 */

/// <summary>
/// A "vVenue (Venue) Component", from "rfc2445".
/// </summary>
internal class VenueComponent : CalendarComponent2
{


    #region Constructors

    public VenueComponent()
        :
        base("VVENUE")
    {
    }

    public VenueComponent(PropertyList parameters)
        :
        base("VVENUE", parameters)
    {
    }

    #endregion //Constructors

    #region Overrides

    /// <summary>
    /// Both delimiter lines use the GetName() value and end with CRLF. GetContent() goes between
    /// them unchanged, with no separator added.
    /// </summary>
    public override string Serialize()
    {
        StringBuilder content = new StringBuilder();

        content.Append("BEGIN");
        content.Append(':');
        content.Append(GetName());
        content.Append("\r\n");

        content.Append(GetContent());

        content.Append("END");
        content.Append(':');
        content.Append(GetName());
        content.Append("\r\n");


        return content.ToString();
    }
    #endregion
}
