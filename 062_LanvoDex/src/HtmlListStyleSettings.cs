/*
 * Holds a sparse set of style values for an HTML list, keyed by HtmlListStyle, and renders them as
 * CSS text. Every named property and the indexer go through GetStyleValue and SetStyleValue, which
 * share one Hashtable, so a style that was never set reads as null and adds nothing to the output.
 * ToCssString writes the stored entries one after another, and ToIndentedCss wraps them in a
 * selector block. Both take their format strings from PdfNamedAction.DecryptString and their
 * property names from HtmlListStyleCssNames. Equality and hashing are computed over the stored
 * entries, not over the named properties.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal sealed class HtmlListStyleSettings
{
    /// <summary>
    /// Maps each HtmlListStyle to its string value. Only styles that have been assigned are
    /// present, including styles assigned null. A Hashtable enumerates in no fixed order, so the
    /// CSS output order does not follow the order in which values were set.
    /// </summary>
    private readonly Hashtable styles = new Hashtable();

    public HtmlListStyleSettings()
    {
    }

    /// <summary>
    /// Gives access to any style by its key, and each named property below is shorthand for this
    /// indexer with a fixed key. Reading a key that was never set returns null and does not throw.
    /// </summary>
    public string this[HtmlListStyle style]
    {
        get { return GetStyleValue(style); }
        set { SetStyleValue(style, value); }
    }

    /// <summary>
    /// Like every property below, this reads and writes one fixed HtmlListStyle key through the
    /// shared helpers. Assigning any value, including null, adds the key to the table, so it counts
    /// toward Count and appears in the CSS output.
    /// </summary>
    public string BackgroundColor
    {
        get { return GetStyleValue(HtmlListStyle.BackgroundColor); }
        set { SetStyleValue(HtmlListStyle.BackgroundColor, value); }
    }

    public string BackgroundImage
    {
        get { return GetStyleValue(HtmlListStyle.BackgroundImage); }
        set { SetStyleValue(HtmlListStyle.BackgroundImage, value); }
    }

    public string BorderCollapse
    {
        get { return GetStyleValue(HtmlListStyle.BorderCollapse); }
        set { SetStyleValue(HtmlListStyle.BorderCollapse, value); }
    }

    public string BorderColor
    {
        get { return GetStyleValue(HtmlListStyle.BorderColor); }
        set { SetStyleValue(HtmlListStyle.BorderColor, value); }
    }

    public string BorderStyle
    {
        get { return GetStyleValue(HtmlListStyle.BorderStyle); }
        set { SetStyleValue(HtmlListStyle.BorderStyle, value); }
    }

    public string BorderWidth
    {
        get { return GetStyleValue(HtmlListStyle.BorderWidth); }
        set { SetStyleValue(HtmlListStyle.BorderWidth, value); }
    }

    public string Color
    {
        get { return GetStyleValue(HtmlListStyle.Color); }
        set { SetStyleValue(HtmlListStyle.Color, value); }
    }

    public string Cursor
    {
        get { return GetStyleValue(HtmlListStyle.Cursor); }
        set { SetStyleValue(HtmlListStyle.Cursor, value); }
    }

    public string Direction
    {
        get { return GetStyleValue(HtmlListStyle.Direction); }
        set { SetStyleValue(HtmlListStyle.Direction, value); }
    }

    public string Display
    {
        get { return GetStyleValue(HtmlListStyle.Display); }
        set { SetStyleValue(HtmlListStyle.Display, value); }
    }

    public string Filter
    {
        get { return GetStyleValue(HtmlListStyle.Filter); }
        set { SetStyleValue(HtmlListStyle.Filter, value); }
    }

    public string FontFamily
    {
        get { return GetStyleValue(HtmlListStyle.FontFamily); }
        set { SetStyleValue(HtmlListStyle.FontFamily, value); }
    }

    public string FontSize
    {
        get { return GetStyleValue(HtmlListStyle.FontSize); }
        set { SetStyleValue(HtmlListStyle.FontSize, value); }
    }

    public string FontStyle
    {
        get { return GetStyleValue(HtmlListStyle.FontStyle); }
        set { SetStyleValue(HtmlListStyle.FontStyle, value); }
    }

    public string FontVariant
    {
        get { return GetStyleValue(HtmlListStyle.FontVariant); }
        set { SetStyleValue(HtmlListStyle.FontVariant, value); }
    }

    public string FontWeight
    {
        get { return GetStyleValue(HtmlListStyle.FontWeight); }
        set { SetStyleValue(HtmlListStyle.FontWeight, value); }
    }

    public string Height
    {
        get { return GetStyleValue(HtmlListStyle.Height); }
        set { SetStyleValue(HtmlListStyle.Height, value); }
    }

    public string Left
    {
        get { return GetStyleValue(HtmlListStyle.Left); }
        set { SetStyleValue(HtmlListStyle.Left, value); }
    }

    public string ListStyleImage
    {
        get { return GetStyleValue(HtmlListStyle.ListStyleImage); }
        set { SetStyleValue(HtmlListStyle.ListStyleImage, value); }
    }

    public string ListStyleType
    {
        get { return GetStyleValue(HtmlListStyle.ListStyleType); }
        set { SetStyleValue(HtmlListStyle.ListStyleType, value); }
    }

    public string Margin
    {
        get { return GetStyleValue(HtmlListStyle.Margin); }
        set { SetStyleValue(HtmlListStyle.Margin, value); }
    }

    public string MarginBottom
    {
        get { return GetStyleValue(HtmlListStyle.MarginBottom); }
        set { SetStyleValue(HtmlListStyle.MarginBottom, value); }
    }

    public string MarginLeft
    {
        get { return GetStyleValue(HtmlListStyle.MarginLeft); }
        set { SetStyleValue(HtmlListStyle.MarginLeft, value); }
    }

    public string MarginRight
    {
        get { return GetStyleValue(HtmlListStyle.MarginRight); }
        set { SetStyleValue(HtmlListStyle.MarginRight, value); }
    }

    public string MarginTop
    {
        get { return GetStyleValue(HtmlListStyle.MarginTop); }
        set { SetStyleValue(HtmlListStyle.MarginTop, value); }
    }

    public string OverflowX
    {
        get { return GetStyleValue(HtmlListStyle.OverflowX); }
        set { SetStyleValue(HtmlListStyle.OverflowX, value); }
    }

    public string OverflowY
    {
        get { return GetStyleValue(HtmlListStyle.OverflowY); }
        set { SetStyleValue(HtmlListStyle.OverflowY, value); }
    }

    public string Overflow
    {
        get { return GetStyleValue(HtmlListStyle.Overflow); }
        set { SetStyleValue(HtmlListStyle.Overflow, value); }
    }

    public string Padding
    {
        get { return GetStyleValue(HtmlListStyle.Padding); }
        set { SetStyleValue(HtmlListStyle.Padding, value); }
    }

    public string PaddingBottom
    {
        get { return GetStyleValue(HtmlListStyle.PaddingBottom); }
        set { SetStyleValue(HtmlListStyle.PaddingBottom, value); }
    }

    public string PaddingLeft
    {
        get { return GetStyleValue(HtmlListStyle.PaddingLeft); }
        set { SetStyleValue(HtmlListStyle.PaddingLeft, value); }
    }

    public string PaddingRight
    {
        get { return GetStyleValue(HtmlListStyle.PaddingRight); }
        set { SetStyleValue(HtmlListStyle.PaddingRight, value); }
    }

    public string PaddingTop
    {
        get { return GetStyleValue(HtmlListStyle.PaddingTop); }
        set { SetStyleValue(HtmlListStyle.PaddingTop, value); }
    }

    public string Position
    {
        get { return GetStyleValue(HtmlListStyle.Position); }
        set { SetStyleValue(HtmlListStyle.Position, value); }
    }

    public string TextAlign
    {
        get { return GetStyleValue(HtmlListStyle.TextAlign); }
        set { SetStyleValue(HtmlListStyle.TextAlign, value); }
    }

    public string TextDecoration
    {
        get { return GetStyleValue(HtmlListStyle.TextDecoration); }
        set { SetStyleValue(HtmlListStyle.TextDecoration, value); }
    }

    public string TextOverflow
    {
        get { return GetStyleValue(HtmlListStyle.TextOverflow); }
        set { SetStyleValue(HtmlListStyle.TextOverflow, value); }
    }

    public string Top
    {
        get { return GetStyleValue(HtmlListStyle.Top); }
        set { SetStyleValue(HtmlListStyle.Top, value); }
    }

    public string VerticalAlign
    {
        get { return GetStyleValue(HtmlListStyle.VerticalAlign); }
        set { SetStyleValue(HtmlListStyle.VerticalAlign, value); }
    }

    public string Visibility
    {
        get { return GetStyleValue(HtmlListStyle.Visibility); }
        set { SetStyleValue(HtmlListStyle.Visibility, value); }
    }

    public string Width
    {
        get { return GetStyleValue(HtmlListStyle.Width); }
        set { SetStyleValue(HtmlListStyle.Width, value); }
    }

    public string WhiteSpace
    {
        get { return GetStyleValue(HtmlListStyle.WhiteSpace); }
        set { SetStyleValue(HtmlListStyle.WhiteSpace, value); }
    }

    public string ZIndex
    {
        get { return GetStyleValue(HtmlListStyle.ZIndex); }
        set { SetStyleValue(HtmlListStyle.ZIndex, value); }
    }

    /// <summary>
    /// Returns the stored value, or null when the key is absent. A key that was set to null also
    /// yields null, so the two cases look the same here. They still differ for Count and for the
    /// CSS output, which include the null entry.
    /// </summary>
    private string GetStyleValue(HtmlListStyle style)
    {
        if (styles.ContainsKey(style))
        {
            return (string)styles[style];
        }
        return null;
    }

    /// <summary>
    /// Overwrites an existing entry or adds a new one. The ContainsKey check is needed because
    /// Hashtable.Add throws on a duplicate key. Setting a value never removes a key, so the entry
    /// count can only grow.
    /// </summary>
    private void SetStyleValue(HtmlListStyle style, string value)
    {
        if (styles.ContainsKey(style))
        {
            styles[style] = value;
            return;
        }
        styles.Add(style, value);
    }

    /// <summary>
    /// Passes the argument to the typed overload. An argument that is not HtmlListStyleSettings
    /// becomes null and compares as unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        return Equals(obj as HtmlListStyleSettings);
    }

    /// <summary>
    /// Combines every key and value with XOR, so the result does not depend on enumeration order.
    /// For example, entries A and B give the same hash whichever is enumerated first. An empty
    /// table hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 0;
        foreach (DictionaryEntry entry in styles)
        {
            hash ^= entry.Key.GetHashCode() ^ entry.Value.GetHashCode();
        }
        return hash;
    }

    /// <summary>
    /// Checks for null, then for the same instance, then compares entry counts. It ends by
    /// comparing the two XOR hashes from GetHashCode and does not compare the entries key by key.
    /// </summary>
    public bool Equals(HtmlListStyleSettings other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        if (styles.Count != other.styles.Count)
        {
            return false;
        }
        int hash = GetHashCode();
        return hash.Equals(other.GetHashCode());
    }

    /// <summary>
    /// Returns an empty string when no style has been set, so no builder is created in that case.
    /// </summary>
    public string ToCssString()
    {
        if (styles.Count == 0)
        {
            return string.Empty;
        }
        // Formats each entry with its CSS name from HtmlListStyleCssNames as argument 0 and its
        // stored value as argument 1. Nothing is added between entries except what the format
        // string itself produces.
        StringBuilder builder = new StringBuilder();
        foreach (DictionaryEntry entry in styles)
        {
            HtmlListStyle style = (HtmlListStyle)entry.Key;
            builder.AppendFormat(PdfNamedAction.DecryptString("", 16), HtmlListStyleCssNames.GetStyleName(style), entry.Value);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Builds a block from the selector joined with a DecryptString result on its own line, then
    /// one formatted line per entry, then a closing line. With no entries it returns an empty
    /// string, and the selector is not written.
    /// </summary>
    internal string ToIndentedCss(string selector)
    {
        if (styles.Count == 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(selector + PdfNamedAction.DecryptString("", 3));
        foreach (DictionaryEntry entry in styles)
        {
            HtmlListStyle style = (HtmlListStyle)entry.Key;
            // Passes Environment.NewLine as a third format argument, so each entry's text can end
            // with the platform line break. AppendFormat itself adds no line break.
            builder.AppendFormat(PdfNamedAction.DecryptString("", 3), HtmlListStyleCssNames.GetStyleName(style), entry.Value, Environment.NewLine);
        }
        // Uses AppendLine, so the closing text is followed by a line break and the returned block
        // ends with a newline.
        builder.AppendLine(PdfNamedAction.DecryptString("", 3));
        return builder.ToString();
    }
}
