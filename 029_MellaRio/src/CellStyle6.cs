/*
 * Holds the optional fill, font, borders and number format of a differential style, each null
 * until set through its setter. ApplyTo copies whichever of fill, font and borders are set onto a
 * conditional format rule and leaves the rule's other settings as they were. CloneForWorkbook
 * makes a copy whose parts are separate objects, rebuilt for another workbook.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds fill, font, borders and number format of a style.
/// </summary>
// A differential (dxf) style. The accessors are get/set method pairs, as every caller calls them (the styles
// reader and writer, the pivot style reader, XlsWorkbook.RegisterPivotTableStyle); CellStyleData.cs, a second
// rendering of this class with the same fields and no number format, stays out of the build.
internal partial class CellStyle6
{
    #region Fields

    private XlsBordersCollection _borders;
    private XlsFill _fill;
    private XlsFont _font;
    private CellNumberFormat _styleExtension;

    #endregion

    #region Constructors

    public CellStyle6()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each getter and setter pair reads or replaces the stored reference as it is; null is
    /// accepted and means that part is not set.
    /// </summary>
    public XlsFill Fill()
    {
        return _fill;
    }

    public void Fill(XlsFill value)
    {
        _fill = value;
    }

    public XlsFont Font()
    {
        return _font;
    }

    public void Font(XlsFont value)
    {
        _font = value;
    }

    public XlsBordersCollection Borders()
    {
        return _borders;
    }

    public void Borders(XlsBordersCollection value)
    {
        _borders = value;
    }

    public CellNumberFormat StyleExtension()
    {
        return _styleExtension;
    }

    public void StyleExtension(CellNumberFormat value)
    {
        _styleExtension = value;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Null parts are skipped, so a style with only a font changes nothing on the rule except its
    /// font settings.
    /// </summary>
    internal void ApplyTo(ConditionalFormatRule rule)
    {
        if (_fill != null)
        {
            rule.FillPattern = _fill.Pattern;
            // The fill's pattern colour becomes the rule's back colour.
            rule.BackColorObject.CopyFrom(_fill.PatternColorObject, true);
            rule.OColor.CopyFrom(_fill.OColor, true);
            // Both flags are raised together so that the rule records a pattern format as both
            // present and modified.
            rule.IsPatternFormatPresent = true;
            rule.IsPatternStyleModified = true;
        }

        if (_font != null)
        {
            // A font whose KnownColor is None leaves the rule's font colour as it was, while the
            // style flags below are copied from any font that is set.
            if (_font.KnownColor != ExcelColors.None)
            {
                rule.FontColorObject.CopyFrom(_font.OColor, true);
            }

            rule.IsBold = _font.IsBold;
            rule.IsItalic = _font.IsItalic;
            rule.IsStrikeThrough = _font.IsStrikethrough;
            rule.IsSubScript = _font.IsSubscript;
            rule.IsSuperScript = _font.IsSuperscript;
            rule.Underline = _font.Underline;
        }

        if (_borders != null)
        {
            // Only the four outer edges are read. An edge that looks up as null leaves that side
            // of the rule unchanged.
            MellaRio.Core.IBorder border = (CellBorder2)_borders[BordersLineType.EdgeBottom];
            if (border != null)
            {
                rule.BottomBorderColorObject.CopyFrom(border.OColor, true);
                rule.BottomBorderStyle = border.LineStyle;
            }

            border = (CellBorder2)_borders[BordersLineType.EdgeLeft];
            if (border != null)
            {
                rule.LeftBorderColorObject.CopyFrom(border.OColor, true);
                rule.LeftBorderStyle = border.LineStyle;
            }

            border = (CellBorder2)_borders[BordersLineType.EdgeRight];
            if (border != null)
            {
                rule.RightBorderColorObject.CopyFrom(border.OColor, true);
                rule.RightBorderStyle = border.LineStyle;
            }

            border = (CellBorder2)_borders[BordersLineType.EdgeTop];
            if (border != null)
            {
                rule.TopBorderColorObject.CopyFrom(border.OColor, true);
                rule.TopBorderStyle = border.LineStyle;
            }
        }
    }

    public CellStyle6 CloneForWorkbook(XlsWorkbook book)
    {
        // MemberwiseClone copies the references, so each part that is not null is then replaced
        // with its own clone. Without this, the two styles would share part objects. Borders, font
        // and number format are cloned for the target workbook, and the fill is cloned without it.
        CellStyle6 copy = (CellStyle6)MemberwiseClone();
        copy._borders = _borders != null ? (XlsBordersCollection)_borders.Clone(book) : null;
        copy._fill = _fill != null ? _fill.Clone() : null;
        copy._font = _font != null ? _font.Clone(book) : null;
        copy._styleExtension = _styleExtension != null ? (CellNumberFormat)_styleExtension.Clone(book) : null;
        return copy;
    }

    #endregion
}
