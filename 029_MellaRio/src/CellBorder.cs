/*
 * Acts as one IBorder for a single border line type spread across every entry of the CellBorders
 * object found among its parents when it is built. Each read gathers that border from all entries
 * and returns their shared value, or a fallback (Black, ColorConstants.abkl, None or false) when
 * they differ. An empty collection also yields the fallback. Each write sets the same value on
 * every entry, and OColor is not supported.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class CellBorder : XlsObject, IBorder
{
    private BordersLineType _type;
    private CellBorders _style;

    /// <summary>
    /// Construction needs a CellBorders parent, because FindStyle throws otherwise, so a built
    /// instance always has _style.
    /// </summary>
    internal CellBorder( ApplicationImplementation application, object parent, BordersLineType type )
        : base( application, parent )
    {
        _type = type;
        FindStyle();

    }

    private void FindStyle()
    {
        // The as cast yields null when no parent of that type is found.
        _style = FindParent( typeof( CellBorders ) ) as CellBorders;
        if( _style == null )
            throw new ArgumentOutOfRangeException( MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b( "", 8 ),
                MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b( "", 8 ) );
    }



    /// <summary>
    /// Picks the index-th entry of _style, then that entry's border for this instance's line type.
    /// </summary>
    public IBorder this[int index]
    {
        get { return _style[index][_type]; }
    }

    public int GetBorderCount()
    {
        return _style.Count;
    }

    #region IBorder Members
    OColor IBorder.OColor
    {
        get
        {
            throw new NotSupportedException();
        }
    }
    ExcelColors IBorder.KnownColor
    {
        get
        {
            ExcelColors color;

            // For example, colors Red, Red, Blue give Black. Because Black is both a real color
            // and the mismatch result, the loop stops as soon as color becomes Black.
            int len = this.GetBorderCount();
            if( len != 0 )
            {
                color = this[0].KnownColor;
                for( int i = 1, tmp = this.GetBorderCount(); i < tmp && color != ExcelColors.Black; i++ )
                {
                    if( color != this[i].KnownColor )
                        color = ExcelColors.Black;
                }
                return color;
            }

            return ExcelColors.Black;
        }
        set
        {
            // Sets the same color on every entry, and does nothing when there are none.
            for( int i = 0, tmp = this.GetBorderCount(); i < tmp; i++ )
                this[i].KnownColor = value;
        }
    }

    System.Drawing.Color IBorder.Color
    {
        get
        {
            System.Drawing.Color color;

            int len = this.GetBorderCount();
            if( len != 0 )
            {
                color = this[0].Color;

                // Uses the same rule as KnownColor, with ColorConstants.abkl as both the mismatch
                // result and the stop condition.
                for( int i = 1, tmp = this.GetBorderCount(); i < tmp && color != ColorConstants.abkl; i++ )
                    if( color != this[i].Color )
                        color = ColorConstants.abkl;
                return color;
            }

            return ColorConstants.abkl;
        }
        set
        {
            for( int i = 0, tmp = this.GetBorderCount(); i < tmp; i++ )
                this[i].Color = value;
        }
    }
    LineStyleType IBorder.LineStyle
    {
        get
        {
            LineStyleType style;

            int len = this.GetBorderCount();
            if( len != 0 )
            {
                style = this[0].LineStyle;

                // Returns None at the first entry whose style differs from the first entry's
                // style.
                for( int i = 1, tmp = this.GetBorderCount(); i < tmp; i++ )
                    if( style != this[i].LineStyle )
                        return LineStyleType.None;
                return style;
            }

            return LineStyleType.None;
        }
        set
        {
            for( int i = 0, tmp = this.GetBorderCount(); i < tmp; i++ )
                this[i].LineStyle = value;
        }
    }
    bool IBorder.ShowDiagonalLine
    {
        get
        {
            bool show;

            int len = this.GetBorderCount();
            if( len != 0 )
            {
                show = this[0].ShowDiagonalLine;

                // A result of false can mean that all entries are false or that they disagree.
                for( int i = 1, tmp = this.GetBorderCount(); i < tmp; i++ )
                    if( show != this[i].ShowDiagonalLine )
                        return false;
                return show;
            }

            return false;
        }
        set
        {
            for( int i = 0, tmp = this.GetBorderCount(); i < tmp; i++ )
                this[i].ShowDiagonalLine = value;
        }
    }

    #endregion
}
