/*
 * Exposes cell formatting settings as typed properties. The colour and texture properties pass
 * straight through to the Shading object. The other properties read and write entries in the base
 * format's integer-keyed store through its indexer.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Collections.Generic;
using System.Drawing;

internal class InternalCellFormat : CellFormat
{
    internal Color BackgroundColor
    {
        get
        {
            return this.Shading.BackgroundPatternColor;
        }
        set
        {
            this.Shading.BackgroundPatternColor = value;
        }
    }
    internal Color ForegroundColor
    {
        get
        {
            return this.Shading.ForegroundPatternColor;
        }
        set
        {
            this.Shading.ForegroundPatternColor = value;
        }
    }
    internal TextureStyle TextureStyle
    {
        get
        {
            return this.Shading.TextureStyle;
        }
        set
        {
            this.Shading.TextureStyle = value;
        }
    }

    /// <summary>
    /// Fetched with an "as" cast, so a value stored under key 1 that is not a Borders instance
    /// yields null rather than an exception.
    /// </summary>
    internal Borders Borders
    {
        get
        {
            return this.GetValue(1) as Borders;
        }
    }

    internal Paddings Paddings
    {
        get
        {
            return this.GetValue(2) as Paddings;
        }
    }

    /// <summary>
    /// The getter unboxes the stored object, so a value of an unrelated type under this key throws
    /// an InvalidCastException.
    /// </summary>
    internal VerticalAlignment VerticalAlignment
    {
        get
        {
            return (VerticalAlignment)this.GetValue(this.Key_VerticalAlignment);
        }
        set
        {
            this.SetValue(this.Key_VerticalAlignment, value);
        }
    }
    internal bool FitText
    {
        get
        {
            return (bool)this[this.Key_FitText];
        }
        set
        {
            this[this.Key_FitText] = value;
        }
    }

    internal InternalCellFormat(IDocument doc)
    {
    }
    internal object GetValue(int propertyKey)
    {
        object obj = this[propertyKey];
        return obj;
    }
    internal void SetValue(int propertyKey, object val)
    {
        this[propertyKey] = val;
    }
    /// <summary>
    /// Reports only whether the key is present in the store, whatever value it holds.
    /// </summary>
    internal override bool HasValue(int propertyKey)
    {
        if (this.HasKey(propertyKey))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks for the key before removing it, so calling this when no cell width style is set
    /// changes nothing.
    /// </summary>
    internal void RemoveKeyIfPresent()
    {
        if (this.HasKey(this.Key_CellWidthStyle))
            this.Remove(this.Key_CellWidthStyle);
    }
}
