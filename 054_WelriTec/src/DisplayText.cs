/// <summary>
/// Holds a text value and passes each new value to StringHelper.gnl before storing it. It renders
/// the value by formatting it into a fixed pattern, and Wrap does both steps for one string.
/// </summary>
internal class DisplayText
{
    /// <summary>
    /// Starts empty, so a default instance formats an empty string.
    /// </summary>
    private string text = string.Empty;

    internal DisplayText ()
    {
    }

    internal DisplayText (string value)
    {
        SetText (value);
    }

    internal static string Wrap (string value)
    {
        DisplayText a = new DisplayText (value);
        return a.ToString ();
    }

    public override string ToString ()
    {
        return string.Format (WelriTec.Collections.ColumnCollection.b ("C510", 0), this.GetText ());
    }

    internal string GetText ()
    {
        return text;
    }

    internal void SetText (string value)
    {
        StringHelper.gnl ((object) value, WelriTec.Collections.ColumnCollection.b ("C510", 10));
        text = value;
    }
}
