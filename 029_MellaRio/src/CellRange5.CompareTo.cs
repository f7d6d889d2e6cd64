/*
 * Holds a rectangular cell range as first and last column and row numbers. Ranges are ordered by
 * their top-left corner alone. The range can be built from coordinates, from two cell references
 * through DateConverter.anfe, or copied from another range. ToString uses the same
 * DateConverter.anfe helper in reverse to write both corners as cell references, followed by the
 * four raw numbers.
 */
using System;
using System.Text;

internal partial struct CellRange5 : IComparable
{
    public int firstColumn;

    public int lastColumn;

    public int firstRow;

    public int lastRow;

    /// <summary>
    /// Orders by first column, then breaks ties on first row; last column and last row are never
    /// compared, so ranges sharing a top-left corner compare as 0 whatever their size. For example,
    /// (col 2, row 5) against (col 2, row 3) has equal columns, and 5 &gt; 3 gives 1. Unboxing
    /// throws InvalidCastException when other is not a CellRange5, and NullReferenceException when
    /// other is null.
    /// </summary>
    public int CompareTo(object other)
    {
        CellRange5 range = (CellRange5)other;
        int result;
        if(this.firstColumn > range.firstColumn)
        {
            result = 1;
        }
        else
        {
            if(this.firstColumn < range.firstColumn)
            {
                result = -1;
            }
            else
            {
                if(this.firstRow > range.firstRow)
                {
                    result = 1;
                }
                else
                {
                    if(this.firstRow < range.firstRow)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Writes the two corners as cell references, then the four raw numbers in the order first
    /// column, first row, last column, last row, each preceded by the same separator string.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䙨孪婬娮印娲匴娶䙸", 3));
        stringBuilder.Append(DateConverter.anfe(this.firstColumn, this.firstRow));
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䙨孪婬娮印娲匴", 3));
        stringBuilder.Append(DateConverter.anfe(this.lastColumn, this.lastRow));
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䙨孪听售董", 3));
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䑨", 3));
        stringBuilder.Append(this.firstColumn);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䑨", 3));
        stringBuilder.Append(this.firstRow);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䑨", 3));
        stringBuilder.Append(this.lastColumn);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䑨", 3));
        stringBuilder.Append(this.lastRow);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䍨", 3));
        return stringBuilder.ToString();
    }

    internal static CellRange5 Copy(CellRange5 source)
    {
        return new CellRange5
        {
            firstColumn = source.firstColumn,
            firstRow = source.firstRow,
            lastColumn = source.lastColumn,
            lastRow = source.lastRow
        };
    }

    public static CellRange5 FromCoordinates(int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        return new CellRange5
        {
            firstColumn = firstColumn,
            firstRow = firstRow,
            lastColumn = lastColumn,
            lastRow = lastRow
        };
    }

    /// <summary>
    /// Each reference is split into a column and a row by DateConverter.anfe. The two locals are
    /// reused, so the first corner is stored in the result before the second call overwrites them.
    /// </summary>
    public static CellRange5 Parse(string firstCell, string lastCell)
    {
        CellRange5 result = default(CellRange5);
        int num;
        int num2;
        DateConverter.anfe(firstCell, out num, out num2);
        result.firstColumn = num;
        result.firstRow = num2;
        DateConverter.anfe(lastCell, out num, out num2);
        result.lastColumn = num;
        result.lastRow = num2;
        return result;
    }
}
