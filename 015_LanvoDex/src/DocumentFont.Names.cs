/*
 * Adds the lazily built secondary name entry and the parsing that turns a style name into
 * FontStyle flags.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal partial class DocumentFont
{
    public virtual sprἯ SecondaryNameEntry
    {
        get
        {
            // Built on first read in the same way as the primary entry, under its own lock, from
            // FontName or from an empty string.
            if (sprἯ.ᜁ(this.secondaryNameEntry, (string)null))
            {
                lock (this.secondaryLock)
                {
                    if (sprἯ.ᜁ(this.secondaryNameEntry, (string)null))
                    {
                        this.secondaryNameEntry = new sprἯ((this.FontName != null) ? this.FontName : string.Empty);
                    }
                }
            }
            return this.secondaryNameEntry;
        }
        set { this.secondaryNameEntry = value; }
    }

    sprἯ IFont.ᜆ()
    {
        return this.SecondaryNameEntry;
    }

    #region Non-public members

    /// <summary>
    /// Each marker found in the lowercased name adds its flag. A null name, or one with no match,
    /// leaves no flag set, and the result then falls back to Regular.
    /// </summary>
    private FontStyle ParseStyle(string name)
    {
        FontStyle result = default(FontStyle);
        if (name != null)
        {
            string lowerName = name.ToLower();
            if (lowerName.IndexOf(PdfNamedAction.b("", 13)) != -1)
            {
                result |= FontStyle.Italic;
            }
            if (lowerName.IndexOf(PdfNamedAction.b("", 13)) != -1)
            {
                result |= FontStyle.Bold;
            }
        }
        if (result == default(FontStyle))
        {
            result = FontStyle.Regular;
        }
        return result;
    }

    #endregion
}
