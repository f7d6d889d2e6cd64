/*
 * Holds a cell border's line style, diagonal-line flag and color, reachable only through the
 * explicit IBorder members. The color lives in a single OColor that records whether it holds a
 * known palette color or an RGB value. Each color getter returns a real value only when the stored
 * kind matches and a neutral value otherwise. Requests for the application or parent throw
 * NotSupportedException.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal class CellBorder2 : IBorder, ICloneable, IExcelApplication
{
    private LineStyleType _lineStyle;
    private bool _showDiagonalLine = false;
    private OColor _color = new OColor(ExcelColors.None);

    #region IBorder Members

    ExcelColors IBorder.KnownColor
    {
        // Returns None whenever the stored color is not a known palette color, including when an
        // RGB color was last assigned through Color.
        get { return _color.ColorType == MellaRio.ColorType.Known ? (ExcelColors)_color.Value : ExcelColors.None; }
        set { _color.SetKnownColor(value); }
    }

    OColor IBorder.OColor
    {
        get { return _color; }
    }

    Color IBorder.Color
    {
        // The RGB form is returned only when the stored kind is RGB, so after setting KnownColor
        // this getter yields Transparent.
        get { return _color.ColorType == MellaRio.ColorType.RGB ? PresetColors.ColorFromArgb(_color.Value) : PresetColors.Transparent; }
        set { _color.ApplyDrawingColor(value); }
    }

    LineStyleType IBorder.LineStyle
    {
        get { return _lineStyle; }
        set { _lineStyle = value; }
    }

    bool IBorder.ShowDiagonalLine
    {
        get { return _showDiagonalLine; }
        set { _showDiagonalLine = value; }
    }

    public IApplicationContext GetApplication()
    {
        throw new NotSupportedException();
    }

    object IExcelApplication.Parent
    {
        get { throw new NotSupportedException(); }
    }

    public object Clone()
    {
        // The copy starts with the same line style, diagonal flag and color reference as this
        // border.
        return MemberwiseClone();
    }

    #endregion
}
