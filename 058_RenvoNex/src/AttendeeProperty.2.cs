/*
 * Represents an ATTENDEE calendar property whose value is held as a Uri. Text given to the string
 * constructors or to SetValue is parsed into a Uri, and GetValue returns that Uri's string form.
 */
using System;

class AttendeeProperty : CalendarProperty2
{
    private Uri uri;
    public virtual Uri Uri
    {
        get { return uri; }
        set { uri = value; }
    }

    public AttendeeProperty()
        : base("ATTENDEE")
    {
    }

    public AttendeeProperty(String s)
        : base("ATTENDEE")
    {
        SetValue(s);
    }

    public AttendeeProperty(OptionList list, String s)
        : base("ATTENDEE", list)
    {
        SetValue(s);
    }

    public AttendeeProperty(Uri uri)
        : base("ATTENDEE")
    {
        this.uri = uri;
    }

    public AttendeeProperty(OptionList list, Uri uri)
        : base("ATTENDEE", list)
    {
        this.uri = uri;
    }

    protected internal override void SetValue(string s)
    {
        // RelativeOrAbsolute lets text without a scheme parse as a relative Uri; malformed text
        // still throws UriFormatException.
        uri = new Uri(s, UriKind.RelativeOrAbsolute);
    }

    protected internal override string GetValue()
    {
        return uri.ToString();
    }


}
