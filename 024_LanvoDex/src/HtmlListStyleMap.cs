/*
 * Keeps string values keyed by HtmlListStyle in one Hashtable and turns them into text. The
 * indexer and every named property read through GetValue and write through SetValue, so they all
 * share that table and each style holds at most one value. Equality and the hash code are both
 * computed from the stored entries. GetCssText and GetCssTextWithPrefix walk the table and format
 * each entry, using the format string from PdfNamedAction.b and the name
 * HtmlListStyleFormatter.vla gives for the key; the prefixed form also wraps the output in a block
 * headed by the given class name.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;
using System;
using System.Collections;
using System.Linq;
using System.Text;

/// <summary>
/// Values are kept as plain strings and are not checked or parsed, so whatever a caller assigns is
/// what the text methods later emit.
/// </summary>
internal sealed class HtmlListStyleMap
{
    /// <summary>
    /// Holds the only state of the map, keyed by boxed HtmlListStyle values with string values. A
    /// style is present only once it has been set, so Count is the number of styles ever assigned,
    /// not the number of named properties.
    /// </summary>
    readonly Hashtable styles = new Hashtable();

    /// <summary>
    /// Gives generic access to any style. Reading this[HtmlListStyle.Color] and reading Color
    /// return the same stored entry, because both go through GetValue.
    /// </summary>
    public string this[HtmlListStyle style]
    {
        get
        {
            return (GetValue(style));
        }
        set
        {
            SetValue(style, value);
        }
    }

    /// <summary>
    /// Each named property below is a thin wrapper over one HtmlListStyle key. A get on a style
    /// that was never set returns null, and any set adds or replaces that one entry.
    /// </summary>
    public string BackgroundColor
    {
        get
        {
            return (GetValue(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.BackgroundColor));
        }
        set
        {
            SetValue(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.BackgroundColor, value);
        }
    }

    public string BackgroundImage
    {
        get
        {
            return (GetValue(HtmlListStyle.BackgroundImage));
        }
        set
        {
            SetValue(HtmlListStyle.BackgroundImage, value);
        }
    }

    public string BorderCollapse
    {
        get
        {
            return (GetValue(HtmlListStyle.BorderCollapse));
        }
        set
        {
            SetValue(HtmlListStyle.BorderCollapse, value);
        }
    }

    public string BorderColor
    {
        get
        {
            return (GetValue(HtmlListStyle.BorderColor));
        }
        set
        {
            SetValue(HtmlListStyle.BorderColor, value);
        }
    }

    public string BorderStyle
    {
        get
        {
            return (GetValue(HtmlListStyle.BorderStyle));
        }
        set
        {
            SetValue(HtmlListStyle.BorderStyle, value);
        }
    }


    public string BorderWidth
    {
        get
        {
            return (GetValue(HtmlListStyle.BorderWidth));
        }
        set
        {
            SetValue(HtmlListStyle.BorderWidth, value);
        }
    }


    public string Color
    {
        get
        {
            return (GetValue(HtmlListStyle.Color));
        }
        set
        {
            SetValue(HtmlListStyle.Color, value);
        }
    }

    public string Cursor
    {
        get
        {
            return (GetValue(HtmlListStyle.Cursor));
        }
        set
        {
            SetValue(HtmlListStyle.Cursor, value);
        }
    }

    public string Direction
    {
        get
        {
            return (GetValue(HtmlListStyle.Direction));
        }
        set
        {
            SetValue(HtmlListStyle.Direction, value);
        }
    }

    public string Display
    {
        get
        {
            return (GetValue(HtmlListStyle.Display));
        }
        set
        {
            SetValue(HtmlListStyle.Display, value);
        }
    }

    public string Filter
    {
        get
        {
            return (GetValue(HtmlListStyle.Filter));
        }
        set
        {
            SetValue(HtmlListStyle.Filter, value);
        }
    }

    public string FontFamily
    {
        get
        {
            return (GetValue(HtmlListStyle.FontFamily));
        }
        set
        {
            SetValue(HtmlListStyle.FontFamily, value);
        }
    }

    public string FontSize
    {
        get
        {
            return (GetValue(HtmlListStyle.FontSize));
        }
        set
        {
            SetValue(HtmlListStyle.FontSize, value);
        }
    }

    public string FontStyle
    {
        get
        {
            return (GetValue(HtmlListStyle.FontStyle));
        }
        set
        {
            SetValue(HtmlListStyle.FontStyle, value);
        }
    }

    public string FontVariant
    {
        get
        {
            return (GetValue(HtmlListStyle.FontVariant));
        }
        set
        {
            SetValue(HtmlListStyle.FontVariant, value);
        }
    }

    public string FontWeight
    {
        get
        {
            return (GetValue(HtmlListStyle.FontWeight));
        }
        set
        {
            SetValue(HtmlListStyle.FontWeight, value);
        }
    }

    public string Height
    {
        get
        {
            return (GetValue(HtmlListStyle.Height));
        }
        set
        {
            SetValue(HtmlListStyle.Height, value);
        }
    }

    public string Left
    {
        get
        {
            return (GetValue(HtmlListStyle.Left));
        }
        set
        {
            SetValue(HtmlListStyle.Left, value);
        }
    }

    public string ListStyleImage
    {
        get
        {
            return (GetValue(HtmlListStyle.ListStyleImage));
        }
        set
        {
            SetValue(HtmlListStyle.ListStyleImage, value);
        }
    }

    public string ListStyleType
    {
        get
        {
            return (GetValue(HtmlListStyle.ListStyleType));
        }
        set
        {
            SetValue(HtmlListStyle.ListStyleType, value);
        }
    }

    public string Margin
    {
        get
        {
            return (GetValue(HtmlListStyle.Margin));
        }
        set
        {
            SetValue(HtmlListStyle.Margin, value);
        }
    }


    public string MarginBottom
    {
        get
        {
            return (GetValue(HtmlListStyle.MarginBottom));
        }
        set
        {
            SetValue(HtmlListStyle.MarginBottom, value);
        }
    }

    public string MarginLeft
    {
        get
        {
            return (GetValue(HtmlListStyle.MarginLeft));
        }
        set
        {
            SetValue(HtmlListStyle.MarginLeft, value);
        }
    }

    public string MarginRight
    {
        get
        {
            return (GetValue(HtmlListStyle.MarginRight));
        }
        set
        {
            SetValue(HtmlListStyle.MarginRight, value);
        }
    }


    public string MarginTop
    {
        get
        {
            return (GetValue(HtmlListStyle.MarginTop));
        }
        set
        {
            SetValue(HtmlListStyle.MarginTop, value);
        }
    }
    public string OverflowX
    {
        get
        {
            return (GetValue(HtmlListStyle.OverflowX));
        }
        set
        {
            SetValue(HtmlListStyle.OverflowX, value);
        }
    }

    public string OverflowY
    {
        get
        {
            return (GetValue(HtmlListStyle.OverflowY));
        }
        set
        {
            SetValue(HtmlListStyle.OverflowY, value);
        }
    }

    public string Overflow
    {
        get
        {
            return (GetValue(HtmlListStyle.Overflow));
        }
        set
        {
            SetValue(HtmlListStyle.Overflow, value);
        }
    }

    public string Padding
    {
        get
        {
            return (GetValue(HtmlListStyle.Padding));
        }
        set
        {
            SetValue(HtmlListStyle.Padding, value);
        }
    }


    public string PaddingBottom
    {
        get
        {
            return (GetValue(HtmlListStyle.PaddingBottom));
        }
        set
        {
            SetValue(HtmlListStyle.PaddingBottom, value);
        }
    }

    public string PaddingLeft
    {
        get
        {
            return (GetValue(HtmlListStyle.PaddingLeft));
        }
        set
        {
            SetValue(HtmlListStyle.PaddingLeft, value);
        }
    }

    public string PaddingRight
    {
        get
        {
            return (GetValue(HtmlListStyle.PaddingRight));
        }
        set
        {
            SetValue(HtmlListStyle.PaddingRight, value);
        }
    }

    public string PaddingTop
    {
        get
        {
            return (GetValue(HtmlListStyle.PaddingTop));
        }
        set
        {
            SetValue(HtmlListStyle.PaddingTop, value);
        }
    }


    public string Position
    {
        get
        {
            return (GetValue(HtmlListStyle.Position));
        }
        set
        {
            SetValue(HtmlListStyle.Position, value);
        }
    }

    public string Clip
    {
        get
        {
            return (GetValue(HtmlListStyle.Clip));
        }
        set
        {
            SetValue(HtmlListStyle.Clip, value);
        }
    }

    public string TextAlign
    {
        get
        {
            return (GetValue(HtmlListStyle.TextAlign));
        }
        set
        {
            SetValue(HtmlListStyle.TextAlign, value);
        }
    }

    public string TextDecoration
    {
        get
        {
            return (GetValue(HtmlListStyle.TextDecoration));
        }
        set
        {
            SetValue(HtmlListStyle.TextDecoration, value);
        }
    }

    public string TextOverflow
    {
        get
        {
            return (GetValue(HtmlListStyle.TextOverflow));
        }
        set
        {
            SetValue(HtmlListStyle.TextOverflow, value);
        }
    }


    public string Top
    {
        get
        {
            return (GetValue(HtmlListStyle.Top));
        }
        set
        {
            SetValue(HtmlListStyle.Top, value);
        }
    }

    public string VerticalAlign
    {
        get
        {
            return (GetValue(HtmlListStyle.VerticalAlign));
        }
        set
        {
            SetValue(HtmlListStyle.VerticalAlign, value);
        }
    }

    public string Visibility
    {
        get
        {
            return (GetValue(HtmlListStyle.Visibility));
        }
        set
        {
            SetValue(HtmlListStyle.Visibility, value);
        }
    }


    public string Width
    {
        get
        {
            return (GetValue(HtmlListStyle.Width));
        }
        set
        {
            SetValue(HtmlListStyle.Width, value);
        }
    }

    public string WhiteSpace
    {
        get
        {
            return (GetValue(HtmlListStyle.WhiteSpace));
        }
        set
        {
            SetValue(HtmlListStyle.WhiteSpace, value);
        }
    }

    public string ZIndex
    {
        get
        {
            return (GetValue(HtmlListStyle.ZIndex));
        }
        set
        {
            SetValue(HtmlListStyle.ZIndex, value);
        }
    }

    #region Propeties Method

    /// <summary>
    /// Returns the stored value cast to string, or null when the style has never been set. Callers
    /// can't tell an unset style from one explicitly set to null.
    /// </summary>
    string GetValue(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle style)
    {
        // The ContainsKey check means a missing key is reported as null directly instead of going
        // through the indexer.
        if (styles.ContainsKey(style))
            return (string)styles[style];
        else
            return (null);
    }

    /// <summary>
    /// Adds the style on first use and overwrites it afterwards, which keeps the rule of one entry
    /// per style.
    /// </summary>
    void SetValue(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle style, string value)
    {
        // Hashtable.Add throws on a key that is already present, so an existing key is updated
        // through the indexer instead.
        if (styles.ContainsKey(style))
        {
            styles[style] = value;
        }
        else
        {
            styles.Add(style, value);
        }
    }
    #endregion

    /// <summary>
    /// Routes object equality to the typed overload. Anything that is not a HtmlListStyleMap
    /// becomes null there and compares unequal.
    /// </summary>
    public override bool Equals(object other)
    {
        return this.Equals(other as HtmlListStyleMap);
    }

    /// <summary>
    /// Combines the entries with XOR, so the result does not depend on the order in which the
    /// Hashtable enumerates them. An empty map hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = 0;
        foreach (DictionaryEntry entry in this.styles)
        {
            // Each entry adds its key and value hashes before they are XORed in. For entries
            // (k1,v1) and (k2,v2) the result is (h(k1)+h(v1)) ^ (h(k2)+h(v2)), whichever entry
            // comes first.
            hash ^= entry.Key.GetHashCode() + entry.Value.GetHashCode();
        }
        return (hash);
    }

    /// <summary>
    /// Decides equality by entry count and then by the combined hash from GetHashCode, not by
    /// comparing the entries one by one.
    /// </summary>
    public bool Equals(HtmlListStyleMap other)
    {
        // A null argument, which includes a non-map object passed through Equals(object), is never
        // equal.
        if (ReferenceEquals(null, other))
            return false;
        // The same instance is equal to itself without any hashing.
        if (ReferenceEquals(this, other))
            return true;
        // Maps with different numbers of set styles return false at once. For example, a map with
        // two entries never equals one with three, whatever their hashes.
        if (this.styles.Count == other.styles.Count)
        {
            // Both hashes are computed fresh on each call, so the cost grows with the number of
            // entries in both maps.
            var ownHash = this.GetHashCode();
            return ownHash.Equals(other.GetHashCode());
        }

        return false;
    }

    /// <summary>
    /// Produces one formatted piece per set style, joined with no separator beyond what the format
    /// string yields.
    /// </summary>
    public string GetCssText()
    {
        // An empty map returns string.Empty without calling either formatting helper.
        if (0 == this.styles.Count)
        {
            return string.Empty;
        }
        var builder = new StringBuilder();
        // Output follows the Hashtable enumeration order, which is not the order in which styles
        // were set, so the text for the same entries may come out in a different order.
        foreach (DictionaryEntry entry in this.styles)
        {
            var style = (HtmlListStyle)entry.Key;
            // The key is turned into its name by HtmlListStyleFormatter.vla, and that name and the
            // raw value fill the format string returned by PdfNamedAction.b.
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), HtmlListStyleFormatter.vla(style), entry.Value);
        }
        return (builder.ToString());
    }

    /// <summary>
    /// Produces the same entries as GetCssText, but inside a block that starts with className
    /// followed by " { " on its own line and ends with a line holding "}".
    /// </summary>
    internal string GetCssTextWithPrefix(string className)
    {
        // An empty map returns string.Empty rather than an empty block, so no header line or
        // closing brace is written for it.
        if (this.styles.Count == 0)
        {
            return string.Empty;
        }
        var builder = new StringBuilder();
        // className is joined into the header as given, so the caller must supply any selector
        // prefix it needs.
        builder.AppendLine(className + " { ");

        foreach (DictionaryEntry entry in this.styles)
        {
            var style = (HtmlListStyle)entry.Key;
            // Environment.NewLine is passed as a third format argument alongside the style name
            // and value. It shows up only if the format string refers to it.
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), HtmlListStyleFormatter.vla(style), entry.Value, Environment.NewLine);
        }
        // Closes the block with AppendLine, so the returned text ends with a line break.
        builder.AppendLine("}");

        return builder.ToString();
    }
}
