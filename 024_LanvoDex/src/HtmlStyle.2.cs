/*
 * Holds a set of CSS style properties for HTML export and renders them as CSS text. Each named
 * property and the indexer read and write one shared Hashtable keyed by HtmlListStyle through
 * GetValue and SetValue. ToCssText renders the set as an inline declaration list, and ToCssBlock
 * renders it as a rule under a given selector. Equality and hashing work on the stored entries as
 * a whole, so two styles built by setting the same values in a different order compare equal.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;
using System;
using System.Collections;
using System.Text;

internal sealed class HtmlStyle
{
    /// <summary>
    /// Only properties that have been set appear here. Reading an unset property gives null, and
    /// ToCssText and ToCssBlock emit declarations only for entries present in this table.
    /// </summary>
    private readonly Hashtable styles = new Hashtable();

    /// <summary>
    /// Shares storage with the named properties, so style[HtmlListStyle.Color] and Color read and
    /// write the same entry.
    /// </summary>
    public string this[HtmlListStyle style]
    {
        get { return this.GetValue(style); }
        set { this.SetValue(style, value); }
    }

    /// <summary>
    /// This and every named property below only forward to GetValue or SetValue with their matching
    /// HtmlListStyle key, so they add no behaviour of their own.
    /// </summary>
    public string BackgroundColor
    {
        get { return this.GetValue(HtmlListStyle.BackgroundColor); }
        set { this.SetValue(HtmlListStyle.BackgroundColor, value); }
    }

    public string BackgroundImage
    {
        get { return this.GetValue(HtmlListStyle.BackgroundImage); }
        set { this.SetValue(HtmlListStyle.BackgroundImage, value); }
    }

    public string BorderCollapse
    {
        get { return this.GetValue(HtmlListStyle.BorderCollapse); }
        set { this.SetValue(HtmlListStyle.BorderCollapse, value); }
    }

    public string BorderColor
    {
        get { return this.GetValue(HtmlListStyle.BorderColor); }
        set { this.SetValue(HtmlListStyle.BorderColor, value); }
    }

    public string BorderStyle
    {
        get { return this.GetValue(HtmlListStyle.BorderStyle); }
        set { this.SetValue(HtmlListStyle.BorderStyle, value); }
    }

    public string BorderWidth
    {
        get { return this.GetValue(HtmlListStyle.BorderWidth); }
        set { this.SetValue(HtmlListStyle.BorderWidth, value); }
    }

    public string Color
    {
        get { return this.GetValue(HtmlListStyle.Color); }
        set { this.SetValue(HtmlListStyle.Color, value); }
    }

    public string Cursor
    {
        get { return this.GetValue(HtmlListStyle.Cursor); }
        set { this.SetValue(HtmlListStyle.Cursor, value); }
    }

    public string Direction
    {
        get { return this.GetValue(HtmlListStyle.Direction); }
        set { this.SetValue(HtmlListStyle.Direction, value); }
    }

    public string Display
    {
        get { return this.GetValue(HtmlListStyle.Display); }
        set { this.SetValue(HtmlListStyle.Display, value); }
    }

    public string Filter
    {
        get { return this.GetValue(HtmlListStyle.Filter); }
        set { this.SetValue(HtmlListStyle.Filter, value); }
    }

    public string FontFamily
    {
        get { return this.GetValue(HtmlListStyle.FontFamily); }
        set { this.SetValue(HtmlListStyle.FontFamily, value); }
    }

    public string FontSize
    {
        get { return this.GetValue(HtmlListStyle.FontSize); }
        set { this.SetValue(HtmlListStyle.FontSize, value); }
    }

    public string FontStyle
    {
        get { return this.GetValue(HtmlListStyle.FontStyle); }
        set { this.SetValue(HtmlListStyle.FontStyle, value); }
    }

    public string FontVariant
    {
        get { return this.GetValue(HtmlListStyle.FontVariant); }
        set { this.SetValue(HtmlListStyle.FontVariant, value); }
    }

    public string FontWeight
    {
        get { return this.GetValue(HtmlListStyle.FontWeight); }
        set { this.SetValue(HtmlListStyle.FontWeight, value); }
    }

    public string Height
    {
        get { return this.GetValue(HtmlListStyle.Height); }
        set { this.SetValue(HtmlListStyle.Height, value); }
    }

    public string Left
    {
        get { return this.GetValue(HtmlListStyle.Left); }
        set { this.SetValue(HtmlListStyle.Left, value); }
    }

    public string ListStyleImage
    {
        get { return this.GetValue(HtmlListStyle.ListStyleImage); }
        set { this.SetValue(HtmlListStyle.ListStyleImage, value); }
    }

    public string ListStyleType
    {
        get { return this.GetValue(HtmlListStyle.ListStyleType); }
        set { this.SetValue(HtmlListStyle.ListStyleType, value); }
    }

    public string Margin
    {
        get { return this.GetValue(HtmlListStyle.Margin); }
        set { this.SetValue(HtmlListStyle.Margin, value); }
    }

    public string MarginBottom
    {
        get { return this.GetValue(HtmlListStyle.MarginBottom); }
        set { this.SetValue(HtmlListStyle.MarginBottom, value); }
    }

    public string MarginLeft
    {
        get { return this.GetValue(HtmlListStyle.MarginLeft); }
        set { this.SetValue(HtmlListStyle.MarginLeft, value); }
    }

    public string MarginRight
    {
        get { return this.GetValue(HtmlListStyle.MarginRight); }
        set { this.SetValue(HtmlListStyle.MarginRight, value); }
    }

    public string MarginTop
    {
        get { return this.GetValue(HtmlListStyle.MarginTop); }
        set { this.SetValue(HtmlListStyle.MarginTop, value); }
    }

    public string OverflowX
    {
        get { return this.GetValue(HtmlListStyle.OverflowX); }
        set { this.SetValue(HtmlListStyle.OverflowX, value); }
    }

    public string OverflowY
    {
        get { return this.GetValue(HtmlListStyle.OverflowY); }
        set { this.SetValue(HtmlListStyle.OverflowY, value); }
    }

    public string Overflow
    {
        get { return this.GetValue(HtmlListStyle.Overflow); }
        set { this.SetValue(HtmlListStyle.Overflow, value); }
    }

    public string Padding
    {
        get { return this.GetValue(HtmlListStyle.Padding); }
        set { this.SetValue(HtmlListStyle.Padding, value); }
    }

    public string PaddingBottom
    {
        get { return this.GetValue(HtmlListStyle.PaddingBottom); }
        set { this.SetValue(HtmlListStyle.PaddingBottom, value); }
    }

    public string PaddingLeft
    {
        get { return this.GetValue(HtmlListStyle.PaddingLeft); }
        set { this.SetValue(HtmlListStyle.PaddingLeft, value); }
    }

    public string PaddingRight
    {
        get { return this.GetValue(HtmlListStyle.PaddingRight); }
        set { this.SetValue(HtmlListStyle.PaddingRight, value); }
    }

    public string PaddingTop
    {
        get { return this.GetValue(HtmlListStyle.PaddingTop); }
        set { this.SetValue(HtmlListStyle.PaddingTop, value); }
    }

    public string Position
    {
        get { return this.GetValue(HtmlListStyle.Position); }
        set { this.SetValue(HtmlListStyle.Position, value); }
    }

    public string Clip
    {
        get { return this.GetValue(HtmlListStyle.Clip); }
        set { this.SetValue(HtmlListStyle.Clip, value); }
    }

    public string TextAlign
    {
        get { return this.GetValue(HtmlListStyle.TextAlign); }
        set { this.SetValue(HtmlListStyle.TextAlign, value); }
    }

    public string TextDecoration
    {
        get { return this.GetValue(HtmlListStyle.TextDecoration); }
        set { this.SetValue(HtmlListStyle.TextDecoration, value); }
    }

    public string TextOverflow
    {
        get { return this.GetValue(HtmlListStyle.TextOverflow); }
        set { this.SetValue(HtmlListStyle.TextOverflow, value); }
    }

    public string Top
    {
        get { return this.GetValue(HtmlListStyle.Top); }
        set { this.SetValue(HtmlListStyle.Top, value); }
    }

    public string VerticalAlign
    {
        get { return this.GetValue(HtmlListStyle.VerticalAlign); }
        set { this.SetValue(HtmlListStyle.VerticalAlign, value); }
    }

    public string Visibility
    {
        get { return this.GetValue(HtmlListStyle.Visibility); }
        set { this.SetValue(HtmlListStyle.Visibility, value); }
    }

    public string Width
    {
        get { return this.GetValue(HtmlListStyle.Width); }
        set { this.SetValue(HtmlListStyle.Width, value); }
    }

    public string WhiteSpace
    {
        get { return this.GetValue(HtmlListStyle.WhiteSpace); }
        set { this.SetValue(HtmlListStyle.WhiteSpace, value); }
    }

    public string ZIndex
    {
        get { return this.GetValue(HtmlListStyle.ZIndex); }
        set { this.SetValue(HtmlListStyle.ZIndex, value); }
    }

    /// <summary>
    /// Returns the stored string, or null when the key was never set. Null does not show whether
    /// the property is unset or was explicitly set to null.
    /// </summary>
    private string GetValue(HtmlListStyle style)
    {
        if (this.styles.ContainsKey(style))
        {
            return (string)this.styles[style];
        }
        return null;
    }

    /// <summary>
    /// Overwrites an existing entry or adds a new one, so a key never appears twice. Setting null
    /// keeps the key with a null value rather than removing it, so it still counts toward
    /// styles.Count.
    /// </summary>
    private void SetValue(HtmlListStyle style, string value)
    {
        if (this.styles.ContainsKey(style))
        {
            this.styles[style] = value;
        }
        else
        {
            this.styles.Add(style, value);
        }
    }

    /// <summary>
    /// A null argument or an argument of another type makes the cast yield null, which the typed
    /// overload rejects.
    /// </summary>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as HtmlStyle);
    }

    /// <summary>
    /// XOR makes the result independent of Hashtable enumeration order. Adding each key's and
    /// value's hash first ties a value to its key, so swapping values between two keys changes the
    /// result. An empty style hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
        int num = 0;
        foreach (DictionaryEntry dictionaryEntry in this.styles)
        {
            // The value's GetHashCode is called on the stored object, so every stored value is
            // expected to be non-null when hashing.
            num ^= dictionaryEntry.Key.GetHashCode() + dictionaryEntry.Value.GetHashCode();
        }
        return num;
    }

    /// <summary>
    /// Equality is decided in three steps: a reference check, then a comparison of entry counts,
    /// then a comparison of the combined hashes from GetHashCode.
    /// </summary>
    public bool Equals(HtmlStyle other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        // The same instance is equal without hashing its entries.
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        // A cheap rejection: styles with a different number of set properties cannot be equal,
        // whatever their hashes.
        if (this.styles.Count != other.styles.Count)
        {
            return false;
        }
        // Two different instances with equal counts are treated as equal exactly when their
        // combined hashes match, so the individual values are not compared one by one.
        return this.GetHashCode().Equals(other.GetHashCode());
    }

    /// <summary>
    /// Produces inline CSS such as name1:value1;name2:value2; for use in a style attribute.
    /// Declaration order follows Hashtable enumeration, not the order in which the properties were
    /// set.
    /// </summary>
    public string ToCssText()
    {
        if (this.styles.Count != 0)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (DictionaryEntry dictionaryEntry in this.styles)
            {
                HtmlListStyle htmlListStyle = (HtmlListStyle)dictionaryEntry.Key;
                // HtmlStyleNames.GetCssName turns the enum key into the CSS property name. A null
                // value formats as empty, which gives a declaration like name:; with nothing after
                // the colon.
                stringBuilder.AppendFormat("{0}:{1};", HtmlStyleNames.GetCssName(htmlListStyle), dictionaryEntry.Value);
            }
            return stringBuilder.ToString();
        }
        // An empty style yields an empty string, so the caller can check the result for emptiness
        // before writing a style attribute.
        return string.Empty;
    }

    /// <summary>
    /// Builds a full rule: the selector line ending in an opening brace, one declaration per line,
    /// then a closing brace and a newline. For selector ".a" and one entry, the output is ".a {",
    /// then "name:value;", then "}" on separate lines.
    /// </summary>
    internal string ToCssBlock(string selector)
    {
        if (this.styles.Count != 0)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The selector is inserted as given, without validation or escaping.
            stringBuilder.AppendLine(selector + " {");
            foreach (DictionaryEntry dictionaryEntry in this.styles)
            {
                HtmlListStyle htmlListStyle = (HtmlListStyle)dictionaryEntry.Key;
                // Same name and value formatting as ToCssText, but each declaration ends with
                // Environment.NewLine, so line endings follow the platform.
                stringBuilder.AppendFormat("{0}:{1};{2}", HtmlStyleNames.GetCssName(htmlListStyle), dictionaryEntry.Value, Environment.NewLine);
            }
            stringBuilder.AppendLine("}");
            return stringBuilder.ToString();
        }
        // An empty style produces no rule at all rather than an empty "selector { }" block.
        return string.Empty;
    }
}
