/*
 * Holds one element's cell formatting settings (font, style, text angle, number format, scale,
 * protection) and builds the font it owns only when first asked for it. The font starts from
 * either the workbook's default display font or a workbook font chosen by index. A layout cursor
 * is attached to it as a tag, and the enabled flag decides whether that tag is kept. Setters check
 * ranges and clear the matching auto flags, and CopyFrom deep-copies another editor's font and
 * cursor into this one.
 */
using System;
using System.Security;

internal partial class CellEditor
{
    /// <summary>
    /// Returns the same instance after the first call, and the size of 10 is set before any copy.
    /// With fontIndex -1 it copies the default display font and, when enabled, tags it with a new
    /// cursor sized to that font. Otherwise it copies the workbook font at that index, marks it
    /// modified, and tags a copy of any cursor the workbook returns for that index.
    /// </summary>
    public FontInfo2 BuildRecords()
    {
        if (font == null)
        {
            font = new FontInfo2(owner.Workbook().Workbook, null, true);
            font.SetIntegerSize(10);
            if (fontIndex == -1)
            {
                font.CopyFrom(owner.Workbook().pum().BuildDisplay());
                if (IsEnabled())
                {
                    font.Tag(new LayoutCursor(owner.Workbook(), font.IntegerSize(), true));
                }
            }
            else
            {
                font.CopyFrom(owner.Workbook().Workbook.GetFont(fontIndex));
                font.formatData.SetModified(true);
                LayoutCursor cursor;
                cursor = owner.Workbook().pto(fontIndex);
                if (cursor != null)
                {
                    LayoutCursor copy;
                    // The copy keeps the workbook's own cursor from being shared with this font.
                    copy = new LayoutCursor(cursor.Host, 0, false);
                    copy.CopyFrom(cursor);
                    font.Tag(copy);
                }
            }
        }
        return font;
    }
    internal int SelectedIndex()
    {
        return fontIndex;
    }
    internal void SetSelectedIndex(int A_0)
    {
        fontIndex = A_0;
    }
    public bool IsEnabled()
    {
        return isEnabled;
    }
    public void SetEnabled(bool A_0)
    {
        // Acts only on a real change. Disabling builds the font if needed and then clears its tag.
        // Enabling re-tags only a font that already exists, because BuildRecords tags a newly
        // built default font itself.
        if (isEnabled != A_0)
        {
            if (!(A_0))
            {
                BuildRecords().Tag(null);
            }
            else if (!(font == null))
            {
                font.Tag(new LayoutCursor(owner.Workbook(), font.IntegerSize(), true));
            }
            isEnabled = A_0;
        }
    }
    internal void SetEnabledValue(bool A_0)
    {
        isEnabled = A_0;
    }
    public CellStyle3 Style()
    {
        return style;
    }
    public void SetStyle(CellStyle3 A_0)
    {
        style = A_0;
    }
    /// <summary>
    /// Style and CurrentStyle read and write the same field.
    /// </summary>
    public CellStyle3 CurrentStyle()
    {
        return style;
    }
    public void SetCurrentStyle(CellStyle3 A_0)
    {
        style = A_0;
    }
    public int Angle()
    {
        return angle;
    }
    public void SetAngle(int A_0)
    {
        // Besides -90 to 90, the value 255 is also accepted. Any value that passes clears the auto
        // flag.
        if (A_0 == 255 || (A_0 >= -90 && A_0 <= 90))
        {
            angle = A_0;
            angleIsAuto = false;
        }
        else
        {
            throw(new System.ArgumentException("value")) ;
        }
    }
    public int Rotation()
    {
        return angle;
    }
    /// <summary>
    /// Makes the same check as SetAngle and writes the same field, but throws CriteriaException
    /// instead.
    /// </summary>
    public void SetRotation(int A_0)
    {
        if (A_0 == 255 || (A_0 >= -90 && A_0 <= 90))
        {
            angle = A_0;
            angleIsAuto = false;
        }
        else
        {
            throw(new CriteriaException(default(StatusCode), "value")) ;
        }
    }
    /// <summary>
    /// There is no range check here, so callers must pass valid values.
    /// </summary>
    internal void SetAngleValue(int A_0)
    {
        angle = A_0;
        angleIsAuto = false;
    }
    internal bool AngleIsAuto()
    {
        return angleIsAuto;
    }
    internal void SetAngleIsAuto(bool A_0)
    {
        angleIsAuto = A_0;
    }
    public string FormatString()
    {
        return formatString;
    }
    public void SetFormatString(string A_0)
    {
        // The index is reset to 0, so a custom string takes the place of a built-in index.
        formatString = A_0;
        formatIndex = 0;
        formatIsAuto = false;
    }
    public int FormatIndex()
    {
        // Stored indices outside 0 to 58 read as 0; for example, a stored 164 reads as 0 here,
        // while RawFormatIndex still returns 164.
        if (formatIndex >= 0 && formatIndex < 59)
        {
            return formatIndex;
        }
        else
        {
            return 0;
        }
    }
    public void SetFormatIndex(int A_0)
    {
        // An index in range drops the custom string, while one out of range is stored and the
        // string is kept.
        if (A_0 >= 0 && A_0 < 59)
        {
            formatString = null;
        }
        formatIndex = A_0;
        SetFormatIsAuto(false);
    }
    internal int RawFormatIndex()
    {
        return formatIndex;
    }
    internal void SetRawFormatIndex(int A_0)
    {
        formatIndex = A_0;
    }
    public bool FormatIsAuto()
    {
        return formatIsAuto;
    }
    public void SetFormatIsAuto(bool A_0)
    {
        formatIsAuto = A_0;
    }
    public int Scale()
    {
        return scale;
    }
    public void SetScale(int A_0)
    {
        // The range 0 to 1000 is inclusive.
        if (A_0 < 0 || A_0 > 1000)
        {
            throw(new System.ArgumentException("value")) ;
        }
        scale = A_0;
    }
    public LockMode Protection()
    {
        return protection;
    }
    public void SetProtection(LockMode A_0)
    {
        protection = A_0;
    }
    /// <summary>
    /// fontIndex is reset to -1, so the copy owns a standalone font and holds no index. Calling
    /// BuildRecords on the source also builds the source's font if it was missing. The cursor is
    /// copied only when the source is enabled, and protection is left unchanged.
    /// </summary>
    internal void CopyFrom(CellEditor A_0)
    {
        isEnabled = A_0.isEnabled;
        fontIndex = -1;
        if (A_0.font != null || A_0.fontIndex != -1)
        {
            font = new FontInfo2(owner.Workbook().Workbook, null, true);
            font.CopyFrom(A_0.BuildRecords());
            if (A_0.BuildRecords().Tag() != null && A_0.isEnabled)
            {
                var source = (LayoutCursor)(A_0.BuildRecords().Tag());
                var cursor = new LayoutCursor(owner.Workbook(), 0, false);
                cursor.CopyFrom(source);
                font.Tag(cursor);
            }
        }
        else
        {
            font = null;
        }
        formatString = A_0.formatString;
        formatIndex = A_0.formatIndex;
        formatIsAuto = A_0.formatIsAuto;
        angle = A_0.angle;
        angleIsAuto = A_0.angleIsAuto;
        scale = A_0.scale;
        style = A_0.style;
    }
}
