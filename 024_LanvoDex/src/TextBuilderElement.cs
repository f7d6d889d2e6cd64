using System.Text;

/// <summary>
/// Builds text from appended values.
/// </summary>
internal class TextBuilderElement : IResult
{
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Gets the constructed text.
    /// </summary>
    public string Text
    {
        get
        {
            return _sb.ToString();
        }
    }

    public bool CanAppend
    {
        get
        {
            return true;
        }
    }

    public bool CanAppendCommand
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Adds the specified value.
    /// </summary>
    public void Append(string value)
    {
        _sb.AppendFormat("{0} ", value);
    }

    /// <summary>
    /// Adds the specified command.
    /// </summary>
    public void AppendCommand(string command)
    {
        _sb.AppendFormat("{0}", command);
    }
}
