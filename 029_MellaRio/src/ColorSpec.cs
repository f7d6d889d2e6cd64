/*
 * Describes a spreadsheet color as a packed mode plus 24-bit value with an optional list of
 * brightness stops, and resolves it to RGB or palette indexes against a workbook. The low nibble
 * of flags selects how colorValue is read (RGB, theme slot, palette index, system value or none),
 * and bit 0x10 marks that the stops use the LumMod/LumOff form rather than a single Tint. ToColor
 * is the central resolver: ToRgb, ToBgr, the Read methods and the appearance comparisons all pass
 * through it. The level accessors read and write the stop list, creating it lazily through Stops.
 */
using System;
using System.Drawing;

internal class ColorSpec
{

    /// <summary>
    /// Only the low 24 bits carry the color, index or theme value; SetMode keeps the high byte
    /// untouched.
    /// </summary>
    private uint colorValue;
    /// <summary>
    /// Low nibble is the mode code (0 None, 1 Rgb, 2 Theme, 3 Indexed, 4 System; any other code
    /// reads as None); bit 0x10 is the alpha/LumMod flag.
    /// </summary>
    private byte flags;
    /// <summary>
    /// Null and empty are treated alike by HasSameStops and ToColor; use Stops to get a list that
    /// is created on demand.
    /// </summary>
    private StopList stops;

    /// <summary>
    /// Only the alpha flag is set here; flags starts at zero, so a new instance is in None mode.
    /// </summary>
    internal ColorSpec(bool usesAlpha)
    {

        this.UsesAlpha(usesAlpha);
    }

    /// <summary>
    /// For None it returns defaultValue with found still true; System and Indexed return the stored
    /// value directly. Other modes are resolved to BGR and matched exactly against palette entries.
    /// </summary>
    internal int ReadValue(Workbook2 workbook, int defaultValue, out bool found)
    {
        found = true;
        switch (this.Mode())
        {
            case ColorMode.None:
                return defaultValue;
            case ColorMode.System:
            case ColorMode.Indexed:
                return this.Rgb();
        }

        int bgr = this.ToBgr(workbook.rdq());
        ColorPalette2 palette = workbook.rdp();
        // Entries 8 to 63 are searched before 0 to 7, so a color present in both ranges yields the
        // higher index.
        for (int index = 8; index <= 63; index++)
        {
            if ((int)palette.IndexedColors()[index] == bgr)
            {
                return index;
            }
        }
        for (int index = 0; index < 8; index++)
        {
            if ((int)palette.IndexedColors()[index] == bgr)
            {
                return index;
            }
        }

        // With no exact match found is false and the caller's default comes back.
        found = false;
        return defaultValue;
    }

    /// <summary>
    /// Same lookup as ReadValue, except that a color with no exact palette match still yields an
    /// index.
    /// </summary>
    internal int ReadSubValue(Workbook2 workbook, int defaultValue, out bool found)
    {
        found = true;
        switch (this.Mode())
        {
            case ColorMode.None:
                return defaultValue;
            case ColorMode.System:
            case ColorMode.Indexed:
                return this.Rgb();
        }

        int bgr = this.ToBgr(workbook.rdq());
        ColorPalette2 palette = workbook.rdp();
        for (int index = 8; index <= 63; index++)
        {
            if ((int)palette.IndexedColors()[index] == bgr)
            {
                return index;
            }
        }
        for (int index = 0; index < 8; index++)
        {
            if ((int)palette.IndexedColors()[index] == bgr)
            {
                return index;
            }
        }

        found = false;
        // found is false here even though a usable nearest index is returned.
        return palette.FindNearestIndexByRgb(bgr);
    }

    /// <summary>
    /// None and System both count as relative, meaning the color has no fixed value of its own.
    /// </summary>
    internal bool IsRelative()
    {
            ColorMode mode = this.Mode();
            return mode == ColorMode.None || mode == ColorMode.System;
        }

    /// <summary>
    /// Only the mode nibble changes: false sets Rgb mode, true leaves None; colorValue and the
    /// alpha bit are kept.
    /// </summary>
    internal void IsRelative(bool value)
    {
            this.flags &= 240;
            if (!value)
            {
                this.flags |= 1;
            }
        }

    internal ColorMode Mode()
    {
            switch (this.flags & 15)
            {
                case 0:
                    return ColorMode.None;
                case 1:
                    return ColorMode.Rgb;
                case 2:
                    return ColorMode.Theme;
                case 3:
                    return ColorMode.Indexed;
                case 4:
                    return ColorMode.System;
                default:
                    return ColorMode.None;
            }
        }

    internal bool UsesAlpha()
    {
            return (this.flags & 16) != 0;
        }

    internal void UsesAlpha(bool value)
    {
            this.flags &= 239;
            if (value)
            {
                this.flags |= 16;
            }
        }

    /// <summary>
    /// Masks off the high byte, so a value set through SetMode comes back without the preserved top
    /// bits.
    /// </summary>
    internal int Rgb()
    {
            return (int)this.colorValue & 16777215;
        }

    /// <summary>
    /// Swaps the red and blue bytes of the resolved color: 0x123456 becomes 0x563412. None and
    /// System give -1, which no palette comparison in ReadValue can match.
    /// </summary>
    internal int ToBgr(Workbook3 workbook)
    {
        int modeBits = this.flags & 15;
        if (modeBits == 0 || modeBits == 4)
        {
            return -1;
        }

        int rgb = this.ToRgb(workbook);
        int red = rgb & 255;
        int green = (rgb & 65280) >> 8;
        int blue = (rgb & 16711680) >> 16;
        return (red << 16) + (green << 8) + blue;
    }

    /// <summary>
    /// Theme values go through workbook.palette and indexed values through the workbook's palette
    /// lookup; the resolved color is then passed with the stops to abeh when any exist.
    /// </summary>
    internal Color ToColor(Workbook3 workbook)
    {
        ColorMode mode = this.Mode();
        if (mode == ColorMode.None || mode == ColorMode.System)
        {
            return Color.Empty;
        }

        Color result = Color.Empty;
        int rgb = (int)this.colorValue & 16777215;
        switch (this.flags & 15)
        {
            case 0:
            case 4:
                return Color.Empty;
            case 1:
                // FromArgb on a 24-bit value leaves alpha at zero; ToRgb masks alpha away, so RGB
                // comparisons are unaffected.
                result = Color.FromArgb(rgb);
                break;
            case 2:
                result = workbook.palette.ayms(rgb);
                break;
            case 3:
                result = workbook.acym().rdp().GetColorByIndex(rgb);
                break;
        }

        if (this.stops == null)
        {
            return result;
        }
        if (this.stops.Count != 0)
        {
            return this.stops.abeh(result, this.UsesAlpha);
        }
        return result;
    }

    /// <summary>
    /// Strips the alpha byte so results compare as plain 24-bit RGB.
    /// </summary>
    internal int ToRgb(Workbook3 workbook)
    {
        return this.ToColor(workbook).ToArgb() & 16777215;
    }

    internal void ClearStops()
    {
        this.stops = null;
    }

    /// <summary>
    /// Clears the mode nibble and the low 24 bits first, so the new mode never mixes with the old
    /// one; the alpha bit and high byte survive. An unrecognised mode leaves the color in None with
    /// value zero.
    /// </summary>
    internal void SetMode(ColorMode mode, int value)
    {
        this.flags &= 0xF0;
        this.colorValue &= 4278190080u;
        switch (mode)
        {
            case ColorMode.Theme:
                this.colorValue |= (uint)value;
                this.flags |= 0x02;
                return;
            case ColorMode.Rgb:
                this.colorValue |= (uint)value;
                this.flags |= 0x01;
                return;
            default:
                return;
            case ColorMode.Indexed:
                this.colorValue |= (uint)value;
                this.flags |= 0x03;
                return;
            case ColorMode.None:
                // None still stores the value, though Rgb() is the only reader that sees it in
                // this mode.
                this.colorValue |= (uint)value;
                return;
            case ColorMode.System:
                this.colorValue |= (uint)value;
                this.flags |= 0x04;
                return;
        }
    }

    /// <summary>
    /// Negative amounts scale toward 0 and positive ones toward 255, with truncation: value 200 at
    /// -0.25 gives 150, at 0.25 gives 150 + 63.75 = 213.
    /// </summary>
    internal static int AdjustBrightness(int value, double amount)
    {
        if (amount < 0.0)
        {
            double darkened = (double)value * (1.0 + amount);
            return (int)darkened;
        }
        if (amount > 0.0)
        {
            double lightened = (double)value * (1.0 - amount) + (255.0 - 255.0 * (1.0 - amount));
            return (int)lightened;
        }
        return value;
    }

    /// <summary>
    /// Compares stored definitions, not resolved colors: any two relative colors match, and
    /// otherwise mode, 24-bit value and stops must all agree. IsDifferentFrom is its exact
    /// negation.
    /// </summary>
    internal bool IsSameAs(ColorSpec other)
    {
        if (this.IsRelative())
        {
            return other.IsRelative();
        }
        if (other.IsRelative())
        {
            return false;
        }
        if (this.Mode != other.Mode)
        {
            return false;
        }
        if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
        {
            return false;
        }
        return this.HasSameStops(other);
    }

    /// <summary>
    /// Compares what the colors look like: an RGB color and an indexed one match when they resolve
    /// to the same RGB, each through its own workbook.
    /// </summary>
    internal bool IsSameAppearance(ColorSpec other, Workbook3 workbook, Workbook3 otherWorkbook)
    {
        ColorMode mode = this.Mode();
        ColorMode otherMode = other.Mode();
        switch (mode)
        {
            case ColorMode.None:
            case ColorMode.System:
                return otherMode == ColorMode.None || otherMode == ColorMode.System;
            case ColorMode.Rgb:
                switch (otherMode)
                {
                    case ColorMode.Rgb:
                        if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
                        {
                            return false;
                        }
                        return this.HasSameStops(other);
                    case ColorMode.Indexed:
                        return this.ToRgb(workbook) == other.ToRgb(otherWorkbook);
                    default:
                        return false;
                }
            case ColorMode.Indexed:
                switch (otherMode)
                {
                    case ColorMode.Rgb:
                        return this.ToRgb(workbook) == other.ToRgb(otherWorkbook);
                    case ColorMode.Indexed:
                        // Indexes can be compared directly only when both colors share a workbook,
                        // because separate workbooks may have different palettes.
                        if (!ReferenceEquals(workbook, otherWorkbook))
                        {
                            return this.ToRgb(workbook) == other.ToRgb(otherWorkbook);
                        }
                        return (this.colorValue & 16777215u) == (other.colorValue & 16777215u);
                    default:
                        return false;
                }
            case ColorMode.Theme:
                if (otherMode != ColorMode.Theme)
                {
                    return false;
                }
                if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
                {
                    return false;
                }
                return this.HasSameStops(other);
            default:
                return true;
        }
    }

    /// <summary>
    /// A null list and an empty list count as equal; non-empty lists are compared by abei.
    /// </summary>
    internal bool HasSameStops(ColorSpec other)
    {
        if (this.stops == null || this.stops.Count == 0)
        {
            if (other.stops == null)
            {
                return true;
            }
            return other.stops.Count == 0;
        }
        if (other.stops == null)
        {
            return false;
        }
        if (other.stops.Count == 0)
        {
            return false;
        }
        return this.stops.abei(other.stops);
    }

    /// <summary>
    /// For a relative spec an empty color matches anything, else the two Colors must be equal;
    /// otherwise the resolved RGB is compared with color, falling back to other when color is
    /// empty.
    /// </summary>
    internal bool ColorsEqual(Color color, Color other, Workbook3 workbook)
    {
        if (this.IsRelative())
        {
            if (color.IsEmpty)
            {
                return true;
            }
            return color == other;
        }

        Color resolved = this.ToColor(workbook);
        if (!color.IsEmpty)
        {
            return (resolved.ToArgb() & 16777215) == (color.ToArgb() & 16777215);
        }
        return (resolved.ToArgb() & 16777215) == (other.ToArgb() & 16777215);
    }

    internal bool IsDifferentFrom(ColorSpec other)
    {
        if (this.IsRelative())
        {
            return !other.IsRelative();
        }
        if (other.IsRelative())
        {
            return true;
        }
        if (this.Mode != other.Mode)
        {
            return true;
        }
        if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
        {
            return true;
        }
        return !this.HasSameStops(other);
    }

    /// <summary>
    /// Mirrors IsSameAppearance case by case and returns the opposite result, so keep the two in
    /// step when editing either.
    /// </summary>
    internal bool IsDifferentAppearance(ColorSpec other, Workbook3 workbook, Workbook3 otherWorkbook)
    {
        ColorMode mode = this.Mode();
        ColorMode otherMode = other.Mode();
        switch (mode)
        {
            case ColorMode.None:
            case ColorMode.System:
                return !(otherMode == ColorMode.None || otherMode == ColorMode.System);
            case ColorMode.Rgb:
                switch (otherMode)
                {
                    case ColorMode.Rgb:
                        if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
                        {
                            return true;
                        }
                        return !this.HasSameStops(other);
                    case ColorMode.Indexed:
                        return !(this.ToRgb(workbook) == other.ToRgb(otherWorkbook));
                    default:
                        return true;
                }
            case ColorMode.Indexed:
                switch (otherMode)
                {
                    case ColorMode.Rgb:
                        return !(this.ToRgb(workbook) == other.ToRgb(otherWorkbook));
                    case ColorMode.Indexed:
                        if (!ReferenceEquals(workbook, otherWorkbook))
                        {
                            return !(this.ToRgb(workbook) == other.ToRgb(otherWorkbook));
                        }
                        return !((this.colorValue & 16777215u) == (other.colorValue & 16777215u));
                    default:
                        return true;
                }
            case ColorMode.Theme:
                if (otherMode != ColorMode.Theme)
                {
                    return true;
                }
                if ((this.colorValue & 16777215u) != (other.colorValue & 16777215u))
                {
                    return true;
                }
                return !this.HasSameStops(other);
            default:
                return false;
        }
    }

    /// <summary>
    /// Without stops the level is 0; without the alpha flag it is the Tint stop divided by 100000,
    /// and with it the value is derived from the LumMod/LumOff pair.
    /// </summary>
    internal double Level()
    {
            if (this.stops == null)
            {
                return 0.0;
            }
            if (!this.UsesAlpha())
            {
                return this.Stops.abeh(BrightnessKey.Tint) / 100000f;
            }
            return this.InterpolatedLevel();
        }

    /// <summary>
    /// The alpha flag decides the form written: the LumMod/LumOff pair through ApplyLevel, or a
    /// single Tint stop.
    /// </summary>
    internal void Level(double value)
    {
            if (this.UsesAlpha())
            {
                this.ApplyLevel(value);
                return;
            }
            // Math.Round rounds to the nearest unit instead of truncating. For example, 0.123456
            // becomes 12346.
            this.Stops.abeh(BrightnessKey.Tint, (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero));
        }

    /// <summary>
    /// Accepts only the exact shapes ApplyLevel writes; any other stop layout reads as 0. If
    /// MaxScaleFactor is 100000, a lone LumMod of 75000 gives -0.25, and a LumMod 70000 plus LumOff
    /// 30000 pair gives 0.3.
    /// </summary>
    internal double InterpolatedLevel()
    {
        StopList stopList = this.Stops;
        if (stopList.Count == 1)
        {
            BrightnessEntry entry = stopList[0];
            if (entry.amia != BrightnessKey.LumMod)
            {
                return 0.0;
            }
            return (entry.amib - SpreadsheetConstants.MaxScaleFactor) * 1.0 / (double)SpreadsheetConstants.MaxScaleFactor;
        }
        if (stopList.Count != 2)
        {
            return 0.0;
        }

        BrightnessEntry modEntry = null;
        BrightnessEntry offEntry = null;
        for (int i = 0; i < stopList.Count; i++)
        {
            BrightnessEntry entry = stopList[i];
            if (entry.amia == BrightnessKey.LumMod)
            {
                modEntry = entry;
            }
            else if (entry.amia == BrightnessKey.LumOff)
            {
                offEntry = entry;
            }
        }

        if (modEntry == null || offEntry == null)
        {
            return 0.0;
        }
        // The pair counts as a level only when the two parts add up to the full scale, as a
        // lightening pair does.
        if (modEntry.amib + offEntry.amib != SpreadsheetConstants.MaxScaleFactor)
        {
            return 0.0;
        }
        return (SpreadsheetConstants.MaxScaleFactor - modEntry.amib) * 1.0 / (double)SpreadsheetConstants.MaxScaleFactor;
    }

    /// <summary>
    /// Setting the alpha flag first makes later Level reads go through InterpolatedLevel.
    /// </summary>
    internal void ApplyLevel(double level)
    {
        this.UsesAlpha(true);
        StopList stopList = this.Stops;
        for (int i = 0; i < stopList.Count; i++)
        {
            BrightnessEntry entry = stopList[i];
            if (entry.amia == BrightnessKey.Lum
                || entry.amia == BrightnessKey.Brightness
                || entry.amia == BrightnessKey.LumMod
                || entry.amia == BrightnessKey.LumOff
                || entry.amia == BrightnessKey.Shade
                || entry.amia == BrightnessKey.Tint)
            {
                // Decrementing i re-checks the element that slides into the removed slot, so
                // adjacent brightness stops are all removed.
                stopList.RemoveAt(i--);
            }
        }

        // A zero level leaves no brightness stops at all, which InterpolatedLevel reads back as 0.
        if (level == 0.0)
        {
            return;
        }
        if (level > 0.0)
        {
            // Level 0.3 writes LumMod 70000 and LumOff 30000; the casts truncate, so digits beyond
            // five decimal places are lost.
            stopList.abei(BrightnessKey.LumMod, 100000 - (int)(level * 100000.0));
            stopList.abei(BrightnessKey.LumOff, (int)(level * 100000.0));
            return;
        }
        // Darkening writes only LumMod: level -0.25 gives 75000.
        stopList.abei(BrightnessKey.LumMod, 100000 - (int)(Math.Abs(level) * 100000.0));
    }

    /// <summary>
    /// Unlike Stops, this returns null when no list exists and never creates one.
    /// </summary>
    internal StopList GetStops()
    {
        return this.stops;
    }

    internal StopList Stops
    {
        get
        {
            if (this.stops == null)
            {
                this.stops = new StopList();
            }
            return this.stops;
        }
    }

    /// <summary>
    /// Gives this instance its own StopList object instead of sharing other's, then passes other's
    /// stops to abeh; a null source leaves this instance with null.
    /// </summary>
    internal void CopyFrom(ColorSpec other)
    {
        this.colorValue = other.colorValue;
        this.flags = other.flags;
        if (other.stops == null)
        {
            this.stops = null;
            return;
        }
        this.stops = new StopList();
        this.stops.abeh(other.stops);
    }
}
