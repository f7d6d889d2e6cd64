/*
 * Presents the fonts of all styles held by an enclosing CellStyle12 as a single IFont. The
 * constructor finds that ancestor through FindParent and stores it. Every member then reaches the
 * fonts by index through GetStyle(index).Font, and GetFontCount sets the loop bound. Each getter
 * reports a value only when every font agrees and otherwise returns a fixed fallback. Each setter
 * writes the value to every font in index order, and the stored ancestor is the only state.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.IO;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

using MellaRio.Core.Spreadsheet.Charts;
using System.Drawing;

internal class FontAccessor : XlsObject, IFont
{
    /// <summary>
    /// Set once by the constructor and never null afterwards, because the lookup throws instead of
    /// leaving it unset.
    /// </summary>
    private CellStyle12 m_firstFont;

    /// <summary>
    /// No range check is made here, so the valid indexes are whatever GetStyle accepts, normally 0
    /// up to GetFontCount() minus one.
    /// </summary>
    public IFont this[int index]
    {
        get { return m_firstFont.GetStyle(index).Font; }
    }

    public int GetFontCount()
    {
        return m_firstFont.GetCount();
    }

    /// <summary>
    /// Construction only succeeds when a CellStyle12 ancestor exists, because CFindFirstFont throws
    /// otherwise.
    /// </summary>
    internal FontAccessor(IApplicationContext parent, object owner) : base(parent, owner)
    {
        CFindFirstFont();
    }

    private void CFindFirstFont()
    {
        // The "as" cast gives null both when no ancestor is found and when the result is another
        // type, and both cases reach the throw below.
        m_firstFont = FindParent(typeof(CellStyle12)) as CellStyle12;
        if (m_firstFont == null)
            throw new ArgumentOutOfRangeException("XlsFont", "XlsFont");
    }


    bool IFont.IsBold
    {
        get
        {
            // Shared getter pattern: with zero fonts it returns false, and otherwise it takes font
            // 0's value and returns false at the first later font that differs. For example, bold,
            // bold, regular returns false at i = 2, while bold, bold returns true, so false means
            // "not all bold" rather than "none bold".
            int count = GetFontCount();
            if (count == 0)
                return false;
            bool isBold = this[0].IsBold;
            for (int i = 1; i < count; i++)
                if (this[i].IsBold != isBold)
                    return false;
            return isBold;
        }
        set 
        {
            // The count is read once when the loop starts, and each font is assigned in turn.
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].IsBold = value;
        }
    }

 

    ExcelColors IFont.KnownColor
    {
        get
        {
            // Both an empty set and a mismatch give ExcelColors.None, so None cannot be told apart
            // from fonts that really hold None.
            int count = GetFontCount();
            if (count == 0)
                return ExcelColors.None;
            ExcelColors color = this[0].KnownColor;
            for (int i = 1; i < count; i++)
                if (this[i].KnownColor != color)
                    return ExcelColors.None;
            return color;
        }
        set 
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].KnownColor = value; 
        }
    }

    Color IFont.Color
    {
        get
        {
            // Transparent is the fallback for both an empty set and differing colours, so it
            // cannot be told apart from fonts that are really transparent.
            int count = GetFontCount();
            if (count == 0)
                return PresetColors.Transparent;
            System.Drawing.Color color = this[0].Color;
            for (int i = 1; i < count; i++)
                if (color != this[i].Color)
                    return PresetColors.Transparent;
            return color;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].Color = value;
        }
    }

    bool IFont.IsItalic
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
                return false;
            bool isItalic = this[0].IsItalic;
            for (int i = 1; i < count; i++)
                if (isItalic != this[i].IsItalic)
                    return false;
            return isItalic;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].IsItalic = value;
        }
    }

    public bool GetMacOSOutlineFont()
    {
        int count = GetFontCount();
        if (count == 0)
            return false;
        // Each entry is cast to XlsFont to reach the Mac-only flag, and the cast throws
        // InvalidCastException for any other IFont.
        bool isShadow = ((XlsFont)this[0]).MacOSOutlineFont;
        for (int i = 1; i < count; i++)
            if (isShadow != ((XlsFont)this[i]).MacOSOutlineFont)
                return false;

        return isShadow;
    }

    public void SetMacOSOutlineFont(bool value)
    {
        // Uses the same XlsFont cast as the getter, so an entry of another type stops the loop
        // partway, after the earlier fonts are already changed.
        for (int i = 0, count = GetFontCount(); i < count; i++)
            ((XlsFont)this[i]).MacOSOutlineFont = value;
    }

    public bool GetMacOSShadow()
    {
        int count = GetFontCount();
        if (count == 0)
            return false;
        // Follows the same rules as the outline getter: false for an empty set, for mixed values,
        // or when all fonts are false.
        bool isShadow = ((XlsFont)this[0]).MacOSShadow;
        for (int i = 1; i < count; i++)
            if (isShadow != ((XlsFont)this[i]).MacOSShadow)
                return false;

        return isShadow;
    }

    public void SetMacOSShadow(bool value)
    {
        for (int i = 0, count = GetFontCount(); i < count; i++)
            ((XlsFont)this[i]).MacOSShadow = value;
    }

    double IFont.Size
    {
        get
        {
            // With zero fonts this returns int.MinValue widened to double, which is -2147483648.
            // With sizes that differ, such as 10 and 12, it returns double.MinValue instead.
            int count = GetFontCount();
            if (count == 0)
                return int.MinValue;
            double size = this[0].Size;
            for (int i = 1; i < count; i++)
                if (size != this[i].Size)
                    return double.MinValue;
            return size;
        }
        set 
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].Size = value; 
        }
    }

    bool IFont.IsStrikethrough
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
                return false;
            bool isBold = this[0].IsStrikethrough;
            for (int i = 1; i < count; i++)
                if (this[i].IsStrikethrough != isBold)
                    return false;
            return isBold;
        }
        set
        {
             for (int i = 0, count = GetFontCount(); i < count; i++)
                 this[i].IsStrikethrough = value; 
        }
    }

    string IFont.StrikethroughType
    {
        get
        {
            // The string != operator compares by value and ordinal, so any difference in case
            // counts as a mismatch and gives "".
            int count = GetFontCount();
            if (count == 0)
                return "";
            string value = this[0].StrikethroughType;
            for (int i = 1; i < count; i++)
                if (value != this[i].StrikethroughType)
                    return "";
            return value;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].StrikethroughType = value;
        }
    }
    bool IFont.IsSubscript
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
                return false;
            bool isSubscript = this[0].IsSubscript;
            for (int i = 1; i < count; i++)
                if (isSubscript != this[i].IsSubscript)
                    return false;
            return isSubscript;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].IsSubscript = value; 
        }
    }

    bool IFont.IsSuperscript
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
                return false;
            bool isSuperscript = this[0].IsSuperscript;
            for (int i = 1; i < count; i++)
                if (isSuperscript != this[i].IsSuperscript)
                    return false;
            return isSuperscript;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].IsSuperscript = value;
        }
    }

    FontUnderlineType IFont.Underline
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
                return FontUnderlineType.None;
            FontUnderlineType type = this[0].Underline;
            for (int i = 1; i < count; i++)
                if (type != this[i].Underline)
                    return FontUnderlineType.None;

            return type;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].Underline = value;
        }
    }

    string IFont.FontName
    {
        get
        {
            // Gives null both for an empty set and for differing names, so "Arial" and "arial"
            // together give null.
            int count = GetFontCount();
            if (count == 0)
                return null;
            string value = this[0].FontName;
            for (int i = 1; i < count; i++)
                if (value != this[i].FontName)
                    return null;
            return value;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].FontName = value;
        }
    }

    FontVertialAlignmentType IFont.VerticalAlignment
    {
        get
        {
            int count = GetFontCount();
            // Baseline is the fallback for both the empty and the mixed case.
            if (count == 0)
                return FontVertialAlignmentType.Baseline;
            FontVertialAlignmentType type = this[0].VerticalAlignment;
            for (int i = 1; i < count; i++)
                if (type != this[i].VerticalAlignment)
                    return FontVertialAlignmentType.Baseline;
            return type;
        }
        set
        {
            for (int i = 0, count = GetFontCount(); i < count; i++)
                this[i].VerticalAlignment = value;
        }
    }

    bool IFont.IsAutoColor
    {
        // Always false, whatever the fonts hold, and there is no setter.
        get { return false; }
    }

    public System.Drawing.Font GenerateNativeFont()
    {
        // Always throws NotSupportedException, so callers get no System.Drawing.Font from this
        // object.
        throw new NotSupportedException();
    }



    public void BeginUpdate()
    {
        // Neither BeginUpdate nor EndUpdate holds back changes, so every setter writes to each
        // font straight away.
        return;
    }

    public void EndUpdate()
    {
    }
}
