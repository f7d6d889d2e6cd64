/*
 * Holds a set of font-related settings and records in a FlagHolder which of them have been
 * assigned through their setters, so later steps can act only on assigned settings. CopyFrom fills
 * in settings that another instance has assigned and this one has not, and scales the width units
 * as it copies. ExportTo and ExportState push the assigned settings onto a FontInfo2. ExportTo
 * also skips any setting whose record kind the font reports through ShouldNotify, while
 * ExportState writes without that check. ApplyFrom takes the FontInfo2 from a CellFormat7 and
 * hands it to ExportTo.
 */
using System;

internal class CellStyle8
{
    // Fields
    internal FlagHolder changeTracker = new FlagHolder();
    /// <summary>
    /// The setters for hidden, comment, tag, index and depth mark no flag, so CopyFrom and the
    /// export methods never copy or export these values.
    /// </summary>
    private bool hidden;
    private string name;
    private bool bold;
    private bool italic;
    private MellaRio.FontUnderlineType font;
    private string comment;
    private string tag;
    internal string Title;
    internal string Subtitle;
    internal string Notes;
    /// <summary>
    /// -1 means no indentation was given, and both export methods skip the indentation in that
    /// case.
    /// </summary>
    private int indentation = -1;
    private string cellValue;
    private string displayValue;
    /// <summary>
    /// Starts as a fresh ColorValue2. The Border setter replaces this reference, while CopyFrom
    /// copies into the existing instance.
    /// </summary>
    private ColorValue2 border = new ColorValue2(false);
    private int index = -1;
    private int depth = 1;
    private bool wrapped;
    private bool shrink;
    private bool merged;
    /// <summary>
    /// Width in units of one twentieth. -1 means unset and makes Width report -1.0.
    /// </summary>
    private int widthUnits = -1;

    // Properties
    internal bool Hidden
    {
        get { return this.hidden; }
        set { this.hidden = value; }
    }

    internal string Name
    {
        get { return this.name; }
        set
        {
            this.name = value;
            this.changeTracker.SetFlag(ChangeFlag.Bold);
        }
    }

    internal bool Bold
    {
        get { return this.bold; }
        set
        {
            this.bold = value;
            this.changeTracker.SetFlag(ChangeFlag.Bold);
        }
    }

    internal bool Italic
    {
        get { return this.italic; }
        set
        {
            this.italic = value;
            this.changeTracker.SetFlag(ChangeFlag.Italic);
        }
    }

    internal MellaRio.FontUnderlineType Font
    {
        get { return this.font; }
        set
        {
            this.font = value;
            this.changeTracker.SetFlag(ChangeFlag.Font);
        }
    }

    internal string Comment
    {
        get { return this.comment; }
        set { this.comment = value; }
    }

    internal string Tag
    {
        get { return this.tag; }
        set { this.tag = value; }
    }

    /// <summary>
    /// Reading divides widthUnits by 20, so 250 units read as 12.5. Writing multiplies by 20 and
    /// truncates toward zero, so 12.34 becomes 246 units, which read back as 12.3.
    /// </summary>
    internal double Width
    {
        get
        {
            if (this.widthUnits == -1)
            {
                return -1.0;
            }
            return ((this.widthUnits) / 20f);
        }
        set
        {
            // The value goes through the WidthUnits setter, so the Width and WidthUnits flags both
            // end up set.
            this.WidthUnits = (int) (value * 20.0);
            this.changeTracker.SetFlag(ChangeFlag.Width);
        }
    }

    internal int Indentation
    {
        get { return this.indentation; }
        set
        {
            this.indentation = value;
            this.changeTracker.SetFlag(ChangeFlag.Indentation);
        }
    }

    internal string Value
    {
        get { return this.cellValue; }
        set
        {
            if (value != "")
            {
                this.cellValue = value;
                this.changeTracker.SetFlag(ChangeFlag.Value);
            }
        }
    }

    /// <summary>
    /// Falls back to the stored cell value when the display value is null or empty. The result is
    /// null only if neither has been set.
    /// </summary>
    internal string ShownValue
    {
        get
        {
            if (string.IsNullOrEmpty(this.displayValue))
            {
                return this.cellValue;
            }
            return this.displayValue;
        }
    }

    /// <summary>
    /// Write-only. The value is read back only through ShownValue.
    /// </summary>
    internal string DisplayValue
    {
        set { this.displayValue = value; }
    }

    internal ColorValue2 Border
    {
        get { return this.border; }
        set
        {
            this.border = value;
            this.changeTracker.SetFlag(ChangeFlag.Border);
        }
    }

    internal int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    internal int Depth
    {
        get { return this.depth; }
        set { this.depth = value; }
    }

    internal bool Wrapped
    {
        get { return this.wrapped; }
        set
        {
            this.wrapped = value;
            this.changeTracker.SetFlag(ChangeFlag.Wrapped);
        }
    }

    internal bool Shrink
    {
        get { return this.shrink; }
        set
        {
            this.shrink = value;
            this.changeTracker.SetFlag(ChangeFlag.Shrink);
        }
    }

    internal bool Merged
    {
        get { return this.merged; }
        set
        {
            this.merged = value;
            this.changeTracker.SetFlag(ChangeFlag.Merged);
        }
    }

    internal int WidthUnits
    {
        get { return this.widthUnits; }
        set
        {
            this.widthUnits = value;
            this.changeTracker.SetFlag(ChangeFlag.Width);
            this.changeTracker.SetFlag(ChangeFlag.WidthUnits);
        }
    }

    // Methods
    internal void CopyFrom(CellStyle8 other, double scale)
    {
        // Fills in only the settings that other has assigned and this instance has not, so values
        // already set here win. A null other leaves this instance unchanged. Assignments go
        // through the setters, so each copied setting is then flagged here as well.
        if (other != null)
        {
            if (other.changeTracker.HasFlag(ChangeFlag.Border) && !this.changeTracker.HasFlag(ChangeFlag.Border))
            {
                // Copies into the existing Border through the getter, so the Border setter does
                // not run on this path.
                this.Border.CopyFrom(other.Border);
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Indentation) && !this.changeTracker.HasFlag(ChangeFlag.Indentation))
            {
                this.Indentation = other.Indentation;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Italic) && !this.changeTracker.HasFlag(ChangeFlag.Italic))
            {
                this.Italic = other.Italic;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Bold) && !this.changeTracker.HasFlag(ChangeFlag.Bold))
            {
                this.Bold = other.Bold;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Font) && !this.changeTracker.HasFlag(ChangeFlag.Font))
            {
                this.Font = other.Font;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Wrapped) && !this.changeTracker.HasFlag(ChangeFlag.Wrapped))
            {
                this.Wrapped = other.Wrapped;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Shrink) && !this.changeTracker.HasFlag(ChangeFlag.Shrink))
            {
                this.Shrink = other.Shrink;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Merged) && !this.changeTracker.HasFlag(ChangeFlag.Merged))
            {
                this.Merged = other.Merged;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Value) && !this.changeTracker.HasFlag(ChangeFlag.Value))
            {
                this.Value = other.Value;
            }
            if (other.changeTracker.HasFlag(ChangeFlag.WidthUnits) && !this.changeTracker.HasFlag(ChangeFlag.WidthUnits))
            {
                // The source units are scaled and truncated toward zero. For example, 240 units
                // with scale 0.5 give 120, and 25 units with scale 0.3 give 7.
                this.WidthUnits = (int) (other.WidthUnits * scale);
            }
            if (other.changeTracker.HasFlag(ChangeFlag.Name) && !this.changeTracker.HasFlag(ChangeFlag.Name))
            {
                this.Name = other.Name;
            }
        }
    }

    internal void ApplyFrom(CellFormat7 format)
    {
        // Calling Rules on a null format throws a NullReferenceException. If Rules returns null,
        // nothing is exported.
        FontInfo2 font = format.Rules();
        if (font != null)
        {
            this.ExportTo(font);
        }
    }

    internal void ExportTo(FontInfo2 font)
    {
        // Each setting is written only when it is flagged here and font.ShouldNotify returns false
        // for its record kind. A null font does nothing.
        if (font != null)
        {
            if (this.changeTracker.HasFlag(ChangeFlag.Border) && !font.ShouldNotify(RecordKind4.FontColor))
            {
                // The font's formatData receives a copy of Border, and then RaiseChange is called
                // for the FontColor kind.
                font.formatData.CopyFrom(this.Border);
                font.RaiseChange(RecordKind4.FontColor);
            }
            if (this.Indentation != -1 && this.changeTracker.HasFlag(ChangeFlag.Indentation) && !font.ShouldNotify(RecordKind4.FontFamily))
            {
                // Convert.ToByte throws an OverflowException for an indentation outside 0 to 255.
                font.FontFamily = Convert.ToByte(this.Indentation);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Italic) && !font.ShouldNotify(RecordKind4.FontWeight))
            {
                font.SetIsBold(this.Italic);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Bold) && !font.ShouldNotify(RecordKind4.FontItalic))
            {
                font.SetIsItalic(this.Bold);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Font) && !font.ShouldNotify(RecordKind4.FontUnderline))
            {
                font.SetUnderlineKind(this.Font);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Wrapped) && !font.ShouldNotify(RecordKind4.FontStrikeout))
            {
                font.SetIsStrikeout(this.Wrapped);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Shrink) && !font.ShouldNotify(RecordKind4.FontScript))
            {
                font.IsSubscript(this.Shrink);
            }
            // Shrink and Merged are checked against the same FontScript kind, so a single
            // ShouldNotify result gates both settings.
            if (this.changeTracker.HasFlag(ChangeFlag.Merged) && !font.ShouldNotify(RecordKind4.FontScript))
            {
                font.IsSuperscript(this.Merged);
            }
            // The value becomes the font name, and the comparisons that follow can also switch on
            // bold or italic.
            if (this.Value != null && this.changeTracker.HasFlag(ChangeFlag.Value) && !font.ShouldNotify(RecordKind4.FontName))
            {
                font.SetName(this.Value);
                string text = this.Value;
                if (text != null)
                {
                    if (text == "" || text == "")
                    {
                        font.SetIsBold(true);
                    }
                    else if (text == "" || text == "")
                    {
                        font.SetIsItalic(true);
                    }
                }
            }
            // WidthUnits goes to HeightTwips unchanged, and Width, which is derived from the same
            // field, goes to Size. Either width setter flags both, so both writes normally happen
            // together.
            if (this.WidthUnits != -1 && this.changeTracker.HasFlag(ChangeFlag.WidthUnits) && !font.ShouldNotify(RecordKind4.FontWeight))
            {
                font.HeightTwips = this.WidthUnits;
            }
            if (this.Width != -1.0 && this.changeTracker.HasFlag(ChangeFlag.Width) && !font.ShouldNotify(RecordKind4.FontSize))
            {
                font.Size(this.Width);
            }
            // Name and ShownValue are written whenever they are not null, with no flag or
            // ShouldNotify check.
            if (this.Name != null)
            {
                font.StyleName = this.Name;
            }
            if (this.ShownValue != null)
            {
                font.LocalizedName = this.ShownValue;
            }
        }
    }

    internal void ExportState(FontInfo2 font)
    {
        // Follows the same order as ExportTo but makes no ShouldNotify check, so flagged settings
        // overwrite the font. It also does not set LocalizedName. A null font does nothing.
        if (font != null)
        {
            if (this.changeTracker.HasFlag(ChangeFlag.Border))
            {
                font.formatData.CopyFrom(this.Border);
                font.RaiseChange(RecordKind4.FontColor);
            }
            if (this.Indentation != -1 && this.changeTracker.HasFlag(ChangeFlag.Indentation))
            {
                // As in ExportTo, an indentation outside 0 to 255 throws an OverflowException
                // here.
                font.FontFamily = Convert.ToByte(this.Indentation);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Italic) || !this.Italic)
            {
                font.SetIsBold(this.Italic);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Bold))
            {
                font.SetIsItalic(this.Bold);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Font))
            {
                font.SetUnderlineKind(this.Font);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Wrapped))
            {
                font.SetIsStrikeout(this.Wrapped);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Shrink))
            {
                font.IsSubscript(this.Shrink);
            }
            if (this.changeTracker.HasFlag(ChangeFlag.Merged))
            {
                font.IsSuperscript(this.Merged);
            }
            if (this.Value != null && this.changeTracker.HasFlag(ChangeFlag.Value))
            {
                font.SetName(this.Value);
                string text = this.Value;
                if (text != null)
                {
                    if (text == "" || text == "")
                    {
                        font.SetIsBold(true);
                    }
                    else if (text == "" || text == "")
                    {
                        font.SetIsItalic(true);
                    }
                }
            }
            if (this.WidthUnits != -1 && this.changeTracker.HasFlag(ChangeFlag.WidthUnits))
            {
                font.HeightTwips = this.WidthUnits;
            }
            // The Width getter returns -1.0 exactly when widthUnits is -1, so this check skips the
            // unset case.
            if (this.Width != -1.0 && this.changeTracker.HasFlag(ChangeFlag.Width))
            {
                font.Size(this.Width);
            }
            // StyleName is written whenever Name is not null, whether or not any flag is set.
            if (this.Name != null)
            {
                font.StyleName = this.Name;
            }
        }
    }

    internal bool IsDefault()
    {
        // The result comes from a single HasFlag query for ChangeFlag.All, so it depends on how
        // FlagHolder treats that value.
        return !this.changeTracker.HasFlag(ChangeFlag.All);
    }
}
