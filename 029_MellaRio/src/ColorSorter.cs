/*
 * Reorders rows of a jagged object array so that rows whose cell in a column matches that column's
 * target color gather at the top or the bottom, as that column's OrderBy entry chooses. The moves
 * are chains of mjo calls on adjacent indices. The cursors mjk and mjl advance after each match,
 * so later matches stack next to earlier ones.
 */
using System;
using Spire.License;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.HeaderRecords;
using MellaRio.Core.Spreadsheet;

internal class ColorSorter : ColorSorterBase
{
    public ColorSorter(Object[][] data, Type[] types, OrderBy[] orders, Color[] colors)
        : base(data, types, orders, colors)
    {
    }
    public override void Sort(int first, int last, int column)
    {
        SortByColor(first, last, column);
    }
    private void SortByColor(int first, int last, int column)
    {
        // column is 1-based when indexing mjj and mjm, but each row of mjg is indexed with it
        // unchanged.
        if (mjj[column - 1] == OrderBy.Bottom)
        {
            SortToBottom(first, last, column);
        }
        else
        {
            SortToTop(first, last, column);
        }
    }
    private void SortToTop(int first, int last, int column)
    {
        for (int row = mjk; row <= last; row++)
        {
            // The unbox to Color throws if the cell holds null or a value of any other type.
            if (ColorsEqual(mjm[column - 1], (Color)mjg[row][column]))
            {
                BubbleDown(row, mjk);
                mjk++;
            }
        }
    }
    /// <summary>
    /// Alpha is ignored, so Color.FromArgb(0, 255, 0, 0) counts as equal to Color.Red.
    /// </summary>
    private bool ColorsEqual(Color first, Color second)
    {
        if (first.R != second.R)
        {
            return false;
        }
        if (first.G != second.G)
        {
            return false;
        }
        if (first.B != second.B)
        {
            return false;
        }
        return true;
    }
    private void SortToBottom(int first, int last, int column)
    {
        for (int row = mjl; row >= first; row--)
        {
            if (ColorsEqual(mjm[column - 1], (Color)mjg[row][column]))
            {
                BubbleUp(row, mjl);
                mjl--;
            }
        }
    }
    /// <summary>
    /// For example, from 2 and to 5 calls mjo(2,3), mjo(3,4) and mjo(4,5); when from &gt;= to, no
    /// call is made.
    /// </summary>
    internal void BubbleUp(int from, int to)
    {
        for (int i = from; i < to; i++)
        {
            mjo(i, i + 1);
        }
    }
    internal void BubbleDown(int from, int to)
    {
        for (int i = from; i > to; i--)
        {
            mjo(i, i - 1);
        }
    }
}
