/*
 * Assembles the code text of a field from four string parts and classifies switch names for
 * IFieldSwitchSource. Build starts from a fixed text and appends the keyword, argument, switches
 * and suffix in that order. Each part is formatted by FieldCodeFormatter and skipped when it has
 * no text. The property setters reject null, so the parts are always strings, empty by default.
 */
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.FieldCode;

/// <summary>
/// Builds the code of a field from its keyword, argument, switches and suffix.
/// </summary>
internal class FieldCodeBuilder : IFieldSwitchSource
{
    private string keyword = string.Empty;
    private string argument = string.Empty;
    private string switches = string.Empty;
    private string suffix = string.Empty;

    internal FieldCodeBuilder()
    {
    }

    /// <summary>
    /// Assigns through the properties, so a null part throws here.
    /// </summary>
    internal FieldCodeBuilder(string keyword, string argument, string switches, string suffix)
    {
        this.Keyword = keyword;
        this.Argument = argument;
        this.Switches = switches;
        this.Suffix = suffix;
    }

    /// <summary>
    /// Generates the field code text.
    /// </summary>
    /// <returns>The field code.</returns>
    public string Build()
    {
        int key = 3;
        StringBuilder sb = new StringBuilder();
        sb.Append(BookmarkStart.GetText("", key));
        // The keyword goes through FormatKeyword and the other three parts through FormatValue.
        if (Utilities2.HasText(this.Keyword))
        {
            sb.AppendFormat(BookmarkStart.GetText("", key), FieldCodeFormatter.FormatKeyword(this.Keyword));
        }
        if (Utilities2.HasText(this.Argument))
        {
            sb.AppendFormat(BookmarkStart.GetText("", key), FieldCodeFormatter.FormatValue(this.Argument));
        }
        if (Utilities2.HasText(this.Switches))
        {
            sb.AppendFormat(BookmarkStart.GetText("", key), FieldCodeFormatter.FormatValue(this.Switches));
        }
        if (Utilities2.HasText(this.Suffix))
        {
            sb.AppendFormat(BookmarkStart.GetText("", key), FieldCodeFormatter.FormatValue(this.Suffix));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Maps a switch name to its kind. Null and unmatched names give Unknown, the first two names
    /// compared give Flag, and the next three give HasArgument. string == makes the comparison
    /// ordinal and case-sensitive.
    /// </summary>
    FieldSwitchType IFieldSwitchSource.ParseSwitchType(string switchName)
    {
        int key = 1;
        if (switchName == null)
        {
            return FieldSwitchType.Unknown;
        }
        if (switchName == BookmarkStart.GetText("", key))
        {
            return FieldSwitchType.Flag;
        }
        if (switchName == BookmarkStart.GetText("", key))
        {
            return FieldSwitchType.Flag;
        }
        if (switchName == BookmarkStart.GetText("", key))
        {
            return FieldSwitchType.HasArgument;
        }
        if (switchName == BookmarkStart.GetText("", key))
        {
            return FieldSwitchType.HasArgument;
        }
        if (switchName == BookmarkStart.GetText("", key))
        {
            return FieldSwitchType.HasArgument;
        }
        return FieldSwitchType.Unknown;
    }

    internal string Keyword
    {
        get { return this.keyword; }
        set
        {
            // Null is rejected before assignment, so a failed set keeps the previous value.
            Utilities2.ThrowIfNull(value, BookmarkStart.GetText("", 4));
            this.keyword = value;
        }
    }

    internal string Argument
    {
        get { return this.argument; }
        set
        {
            Utilities2.ThrowIfNull(value, BookmarkStart.GetText("", 6));
            this.argument = value;
        }
    }

    internal string Switches
    {
        get { return this.switches; }
        set
        {
            Utilities2.ThrowIfNull(value, BookmarkStart.GetText("", 6));
            this.switches = value;
        }
    }

    internal string Suffix
    {
        get { return this.suffix; }
        set
        {
            Utilities2.ThrowIfNull(value, BookmarkStart.GetText("", 18));
            this.suffix = value;
        }
    }

    /// <summary>
    /// Combines only the keyword and argument through UrlHelper.AppendFragment; unlike Build, it
    /// leaves out the switches and suffix.
    /// </summary>
    internal string FullText
    {
        get { return UrlHelper.AppendFragment(this.Keyword, this.Argument); }
    }
}
