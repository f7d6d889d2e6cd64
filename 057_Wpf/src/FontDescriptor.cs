/*
 * Turns a font family name, em size and style flags into a WPF FontFamily and Typeface, then
 * measures one space character to give the font a width and height. Both constructors store their
 * inputs and then call Resolve, so every instance is resolved and measured as soon as it is built.
 * Resolve first asks FontLookup for an installed typeface. If that yields nothing, it builds the
 * family from the name and derives the typeface through FontHelper. The style accessors test bits
 * of the stored flags, and the layout flag is only read and written by callers.
 */
using System;
using Spire.DorveLioer.Wpf.Graphics;
using System.Windows.Media;
using System.Windows;
using System.Diagnostics;

[DebuggerDisplay("'{Name}', {Size}")]
class FontDescriptor
{
    WpfFontFamily wpfFamily;
    double emSize;
    Size measuredSize;
    WpfFontStyle style;
    bool needsLayout;

    internal FontFamily MediaFamily;
    internal Typeface Typeface;
    internal string FamilyName;
    internal int Rank;
    internal int Weight;
    internal int Stage;
    internal int Order;

    /// <summary>
    /// Resolve font
    /// </summary>
    public FontDescriptor(string name, double emSize)
    {
        this.FamilyName = name;
        this.emSize = emSize;
        this.style = WpfFontStyle.Regular;
        this.Resolve();
    }
    public FontDescriptor(string name, double emSize, WpfFontStyle style)
    {
        this.FamilyName = name;
        this.emSize = emSize;
        this.style = style;
        this.Resolve();
    }

    void Resolve()
    {
        if (this.MediaFamily == null)
        {
            // The out argument fills MediaFamily directly, so the null checks below see whatever
            // the lookup assigned.
            this.Typeface = FontLookup.FindInstalledTypeface(Name(), this.style, out this.MediaFamily);
            if (this.Typeface != null)
            {
                GlyphTypeface glyphTypeface;
                foreach (Typeface typeface in this.MediaFamily.GetTypefaces())
                {
                    // Any typeface in the family without glyph data only breaks into an attached
                    // debugger, and the loop continues.
                    if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
                        Debugger.Break();
                }
                // The chosen typeface must have glyph data, otherwise construction fails with the
                // family name as the message.
                if (!this.Typeface.TryGetGlyphTypeface(out glyphTypeface))
                    throw new InvalidOperationException(Name());
            }
        }
        // This fallback also runs when the lookup returned no typeface and left the family unset.
        if (this.MediaFamily == null)
            this.MediaFamily = new FontFamily(Name());
        if (this.Typeface == null)
            this.Typeface = FontHelper.CreateTypeface(this.MediaFamily, this.style);
        this.Measure();
    }

    public double Height()
    {
        return this.measuredSize.Height;
    }

    public WpfFontFamily WpfFamily()
    {
        // Created on first call and cached, so later calls return the same wrapper.
        if (this.wpfFamily == null)
            this.wpfFamily = new WpfFontFamily(this.MediaFamily);
        return this.wpfFamily;
    }
    public string Name()
    {
        return this.FamilyName;
    }
    public double Size()
    {
        return this.emSize;
    }
    public double Width()
    {
        return this.measuredSize.Width;
    }
    void Measure()
    {
        FormattedText formattedText = FontHelper.CreateFormattedText(" ", this.Typeface, this.Size(), System.Windows.Media.Brushes.Black);
        // A lone space has zero Width because trailing whitespace is excluded, so the width that
        // includes it is used instead.
        this.measuredSize = new Size(formattedText.WidthIncludingTrailingWhitespace, formattedText.Height);
    }
    /// <summary>
    /// Returns the size, in points, of this font.
    /// </summary>
    public int RoundedSize()
    {
        // The cast truncates toward zero, so a size of 10.75 gives 10.
        return (int)this.Size();
    }
    public WpfFontStyle Style()
    {
        return this.style;
    }
    /// <summary>
    /// Determines whether the bold style is applied to this font.
    /// </summary>
    public bool IsBold()
    {
        // A bitwise test, so combined flags such as Bold|Italic still report bold.
        return (this.style & WpfFontStyle.Bold) == WpfFontStyle.Bold;
    }
    /// <summary>
    /// Determines whether the italic style is applied to this font.
    /// </summary>
    public bool IsItalic()
    {
        return (this.style & WpfFontStyle.Italic) == WpfFontStyle.Italic;
    }

    /// <summary>
    /// Determines whether the strikeout style is applied to this font.
    /// </summary>
    public bool IsStrikeout()
    {
        return (this.style & WpfFontStyle.Strikeout) == WpfFontStyle.Strikeout;
    }
    /// <summary>
    /// Determines whether the underline style is applied to this font.
    /// </summary>
    public bool IsUnderline()
    {
        return (this.style & WpfFontStyle.Underline) == WpfFontStyle.Underline;
    }

    internal bool GetNeedsLayout()
    {
        return this.needsLayout;
    }
    internal void SetNeedsLayout(bool value)
    {
        this.needsLayout = value;
    }
    internal Typeface GetTypeface()
    {
        return this.Typeface;
    }
}
