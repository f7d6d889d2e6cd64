using System;
using System.Collections;
using System.Linq;
using System.Text;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

/// <summary>
/// Represents HTML element style.
/// </summary>
internal sealed class HtmlStyle
{
    #region Fields
    /// <summary>
    /// Pairs of style-value.
    /// </summary>
    private readonly Hashtable pairs = new Hashtable();
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets style property value.
    /// </summary>
    /// <param name="style">Style property.</param>
    /// <returns>Value of style property.</returns>
    public string this[HtmlListStyle style]
    {
        get
        {
            return GetValue(style);
        }
        set
        {
            SetValue(style, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the BackgroundImage attribute.
    /// </summary>
    public string BackgroundImage
    {
        get
        {
            return GetValue(HtmlListStyle.BackgroundImage);
        }
        set
        {
            SetValue(HtmlListStyle.BackgroundImage, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the BackgroundColor attribute.
    /// </summary>
    public string BackgroundColor
    {
        get
        {
            return GetValue(HtmlListStyle.BackgroundColor);
        }
        set
        {
            SetValue(HtmlListStyle.BackgroundColor, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the BorderCollapse attribute.
    /// </summary>
    public string BorderCollapse
    {
        get
        {
            return GetValue(HtmlListStyle.BorderCollapse);
        }
        set
        {
            SetValue(HtmlListStyle.BorderCollapse, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the BorderColor attribute.
    /// </summary>
    public string BorderColor
    {
        get
        {
            return GetValue(HtmlListStyle.BorderColor);
        }
        set
        {
            SetValue(HtmlListStyle.BorderColor, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the BorderStyle attribute.
    /// </summary>
    public string BorderStyle
    {
        get
        {
            return GetValue(HtmlListStyle.BorderStyle);
        }
        set
        {
            SetValue(HtmlListStyle.BorderStyle, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the BorderWidth attribute.
    /// </summary>
    public string BorderWidth
    {
        get
        {
            return GetValue(HtmlListStyle.BorderWidth);
        }
        set
        {
            SetValue(HtmlListStyle.BorderWidth, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Color attribute.
    /// </summary>
    public string Color
    {
        get
        {
            return GetValue(HtmlListStyle.Color);
        }
        set
        {
            SetValue(HtmlListStyle.Color, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Cursor attribute.
    /// </summary>
    public string Cursor
    {
        get
        {
            return GetValue(HtmlListStyle.Cursor);
        }
        set
        {
            SetValue(HtmlListStyle.Cursor, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Direction attribute.
    /// </summary>
    public string Direction
    {
        get
        {
            return GetValue(HtmlListStyle.Direction);
        }
        set
        {
            SetValue(HtmlListStyle.Direction, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Display attribute.
    /// </summary>
    public string Display
    {
        get
        {
            return GetValue(HtmlListStyle.Display);
        }
        set
        {
            SetValue(HtmlListStyle.Display, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Filter attribute.
    /// </summary>
    public string Filter
    {
        get
        {
            return GetValue(HtmlListStyle.Filter);
        }
        set
        {
            SetValue(HtmlListStyle.Filter, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the FontFamily attribute.
    /// </summary>
    public string FontFamily
    {
        get
        {
            return GetValue(HtmlListStyle.FontFamily);
        }
        set
        {
            SetValue(HtmlListStyle.FontFamily, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the FontSize attribute.
    /// </summary>
    public string FontSize
    {
        get
        {
            return GetValue(HtmlListStyle.FontSize);
        }
        set
        {
            SetValue(HtmlListStyle.FontSize, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the FontStyle attribute.
    /// </summary>
    public string FontStyle
    {
        get
        {
            return GetValue(HtmlListStyle.FontStyle);
        }
        set
        {
            SetValue(HtmlListStyle.FontStyle, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the FontVariant attribute.
    /// </summary>
    public string FontVariant
    {
        get
        {
            return GetValue(HtmlListStyle.FontVariant);
        }
        set
        {
            SetValue(HtmlListStyle.FontVariant, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the FontWeight attribute.
    /// </summary>
    public string FontWeight
    {
        get
        {
            return GetValue(HtmlListStyle.FontWeight);
        }
        set
        {
            SetValue(HtmlListStyle.FontWeight, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Height attribute.
    /// </summary>
    public string Height
    {
        get
        {
            return GetValue(HtmlListStyle.Height);
        }
        set
        {
            SetValue(HtmlListStyle.Height, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Left attribute.
    /// </summary>
    public string Left
    {
        get
        {
            return GetValue(HtmlListStyle.Left);
        }
        set
        {
            SetValue(HtmlListStyle.Left, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the ListStyleImage attribute.
    /// </summary>
    public string ListStyleImage
    {
        get
        {
            return GetValue(HtmlListStyle.ListStyleImage);
        }
        set
        {
            SetValue(HtmlListStyle.ListStyleImage, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the ListStyleType attribute.
    /// </summary>
    public string ListStyleType
    {
        get
        {
            return GetValue(HtmlListStyle.ListStyleType);
        }
        set
        {
            SetValue(HtmlListStyle.ListStyleType, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Margin attribute.
    /// </summary>
    public string Margin
    {
        get
        {
            return GetValue(HtmlListStyle.Margin);
        }
        set
        {
            SetValue(HtmlListStyle.Margin, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the MarginBottom attribute.
    /// </summary>
    public string MarginBottom
    {
        get
        {
            return GetValue(HtmlListStyle.MarginBottom);
        }
        set
        {
            SetValue(HtmlListStyle.MarginBottom, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the MarginLeft attribute.
    /// </summary>
    public string MarginLeft
    {
        get
        {
            return GetValue(HtmlListStyle.MarginLeft);
        }
        set
        {
            SetValue(HtmlListStyle.MarginLeft, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the MarginRight attribute.
    /// </summary>
    public string MarginRight
    {
        get
        {
            return GetValue(HtmlListStyle.MarginRight);
        }
        set
        {
            SetValue(HtmlListStyle.MarginRight, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the MarginTop attribute.
    /// </summary>
    public string MarginTop
    {
        get
        {
            return GetValue(HtmlListStyle.MarginTop);
        }
        set
        {
            SetValue(HtmlListStyle.MarginTop, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the OverflowX attribute.
    /// </summary>
    public string OverflowX
    {
        get
        {
            return GetValue(HtmlListStyle.OverflowX);
        }
        set
        {
            SetValue(HtmlListStyle.OverflowX, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the OverflowY attribute.
    /// </summary>
    public string OverflowY
    {
        get
        {
            return GetValue(HtmlListStyle.OverflowY);
        }
        set
        {
            SetValue(HtmlListStyle.OverflowY, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Overflow attribute.
    /// </summary>
    public string Overflow
    {
        get
        {
            return GetValue(HtmlListStyle.Overflow);
        }
        set
        {
            SetValue(HtmlListStyle.Overflow, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Padding attribute.
    /// </summary>
    public string Padding
    {
        get
        {
            return GetValue(HtmlListStyle.Padding);
        }
        set
        {
            SetValue(HtmlListStyle.Padding, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the PaddingBottom attribute.
    /// </summary>
    public string PaddingBottom
    {
        get
        {
            return GetValue(HtmlListStyle.PaddingBottom);
        }
        set
        {
            SetValue(HtmlListStyle.PaddingBottom, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the PaddingLeft attribute.
    /// </summary>
    public string PaddingLeft
    {
        get
        {
            return GetValue(HtmlListStyle.PaddingLeft);
        }
        set
        {
            SetValue(HtmlListStyle.PaddingLeft, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the PaddingRight attribute.
    /// </summary>
    public string PaddingRight
    {
        get
        {
            return GetValue(HtmlListStyle.PaddingRight);
        }
        set
        {
            SetValue(HtmlListStyle.PaddingRight, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the PaddingTop attribute.
    /// </summary>
    public string PaddingTop
    {
        get
        {
            return GetValue(HtmlListStyle.PaddingTop);
        }
        set
        {
            SetValue(HtmlListStyle.PaddingTop, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Position attribute.
    /// </summary>
    public string Position
    {
        get
        {
            return GetValue(HtmlListStyle.Position);
        }
        set
        {
            SetValue(HtmlListStyle.Position, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Clip attribute.
    /// </summary>
    public string Clip
    {
        get
        {
            return GetValue(HtmlListStyle.Clip);
        }
        set
        {
            SetValue(HtmlListStyle.Clip, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the TextAlign attribute.
    /// </summary>
    public string TextAlign
    {
        get
        {
            return GetValue(HtmlListStyle.TextAlign);
        }
        set
        {
            SetValue(HtmlListStyle.TextAlign, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the TextDecoration attribute.
    /// </summary>
    public string TextDecoration
    {
        get
        {
            return GetValue(HtmlListStyle.TextDecoration);
        }
        set
        {
            SetValue(HtmlListStyle.TextDecoration, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the TextOverflow attribute.
    /// </summary>
    public string TextOverflow
    {
        get
        {
            return GetValue(HtmlListStyle.TextOverflow);
        }
        set
        {
            SetValue(HtmlListStyle.TextOverflow, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Top attribute.
    /// </summary>
    public string Top
    {
        get
        {
            return GetValue(HtmlListStyle.Top);
        }
        set
        {
            SetValue(HtmlListStyle.Top, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the VerticalAlign attribute.
    /// </summary>
    public string VerticalAlign
    {
        get
        {
            return GetValue(HtmlListStyle.VerticalAlign);
        }
        set
        {
            SetValue(HtmlListStyle.VerticalAlign, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Visibility attribute.
    /// </summary>
    public string Visibility
    {
        get
        {
            return GetValue(HtmlListStyle.Visibility);
        }
        set
        {
            SetValue(HtmlListStyle.Visibility, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the Width attribute.
    /// </summary>
    public string Width
    {
        get
        {
            return GetValue(HtmlListStyle.Width);
        }
        set
        {
            SetValue(HtmlListStyle.Width, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the WhiteSpace attribute.
    /// </summary>
    public string WhiteSpace
    {
        get
        {
            return GetValue(HtmlListStyle.WhiteSpace);
        }
        set
        {
            SetValue(HtmlListStyle.WhiteSpace, value);
        }
    }

    /// <summary>
    /// Gets or sets the value of the ZIndex attribute.
    /// </summary>
    public string ZIndex
    {
        get
        {
            return GetValue(HtmlListStyle.ZIndex);
        }
        set
        {
            SetValue(HtmlListStyle.ZIndex, value);
        }
    }

    /// <summary>
    /// Gets the value of HTML style property.
    /// </summary>
    /// <param name="style">Style property.</param>
    private string GetValue(HtmlListStyle style)
    {
        if (this.pairs.ContainsKey(style))
        {
#pragma warning disable 8603
            return (string)this.pairs[style];
#pragma warning restore 8603
        }
        return null;
    }

    /// <summary>
    /// Sets the value of HTML style property.
    /// </summary>
    /// <param name="style">Style property.</param>
    /// <param name="value">Value of style property.</param>
    private void SetValue(HtmlListStyle style, string value)
    {
        if (this.pairs.ContainsKey(style))
        {
            this.pairs[style] = value;
        }
        else
        {
            this.pairs.Add(style, value);
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Returns a value indicating whether this instance is equal to a specified object.
    /// </summary>
    /// <param name="obj">An object to compare with this instance.</param>
    /// <returns> 
    /// <c>true</c> if <c>obj</c> is an instance of <see cref="HtmlStyle"/> 
    /// and equals the value of this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as HtmlStyle);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
    public override int GetHashCode()
    {
        int hash = 0;
        foreach (DictionaryEntry pair in pairs)
        {
            hash ^= pair.Key.GetHashCode() + pair.Value.GetHashCode();
        }
        return hash;
    }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to a specified instance of  
    /// <see cref="HtmlStyle"/>.
    /// </summary>
    /// <param name="style">An instance to compare with this instance.</param>
    /// <returns> 
    /// <c>true</c> if <c>style</c> equals the value of this instance; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(HtmlStyle style)
    {
        if (object.ReferenceEquals(null, style))
        {
            return false;
        }
        if (object.ReferenceEquals(this, style))
        {
            return true;
        }
        if (this.pairs.Count != style.pairs.Count)
        {
            return false;
        }
        var hash = GetHashCode();
        return hash.Equals(style.GetHashCode());
    }

    /// <summary>
    /// Returns string with all existing styles.
    /// </summary>
    /// <returns>String with all existing styles.</returns>
    public new string ToString()
    {
        if (this.pairs.Count == 0)
        {
            return string.Empty;
        }
        var builder = new StringBuilder();
        foreach (DictionaryEntry kvp in this.pairs)
        {
            var key = (HtmlListStyle)kvp.Key;
            builder.AppendFormat("{0}: {1};", HtmlUtils.GetHtmlSpan(key), kvp.Value);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Encodes this instance into string with style attribute.
    /// </summary>
    /// <param name="indent">Number of indentations.</param>
    /// <returns>String with style attribute.</returns>
    internal string ToPrefixedString(string indent)
    {
        if (this.pairs.Count == 0)
        {
            return string.Empty;
        }
        var builder = new StringBuilder();
        builder.AppendLine(indent + HtmlUtils.GetHtmlSpan(CssStyle.Style) + ":");
        foreach (DictionaryEntry kvp in this.pairs)
        {
            var key = (HtmlListStyle)kvp.Key;
            builder.AppendFormat(indent + CssStyle.StyleDefinition + ";" + Environment.NewLine, HtmlUtils.GetHtmlSpan(key), kvp.Value);
        }
        builder.AppendLine(indent + CssStyle.StyleIndent);
        return builder.ToString();
    }
    #endregion
}
