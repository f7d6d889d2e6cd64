/// <summary>
/// Text writer that builds its whole output in a StringBuilder. Each appended value is formatted
/// with one of two PdfNamedAction.b format strings. Text returns everything appended so far, and
/// both flags are fixed at true.
/// </summary>
internal class NamedActionBuilder : TextWriterBase
{
    public string Text
    {
        get
        {
            return builder.ToString();
        }
    }

    public bool IsActive
    {
        get
        {
            return true;
        }
    }

    public bool IsSupported
    {
        get
        {
            return true;
        }
    }

    public void Append(string value)
    {
        // Append and AppendAlternate differ only in the format string index, 1 versus 19.
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 1), (object)value);
    }

    public void AppendAlternate(string value)
    {
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 19), (object)value);
    }

    /// <summary>
    /// Created with the instance and never cleared by the code here, so Text keeps growing.
    /// </summary>
    private System.Text.StringBuilder builder = new System.Text.StringBuilder();
}
