/*
 * Holds one cell's number, text and format; constructors seed the number from a given value or
 * from an allocator's ScaleRatio, and MatchesContext compares only that number.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRecord2
{
    private double numericValue;

    private string text;

    private CellFormat9 style;

	internal double NumericValue
	{
        get { return numericValue; }
        set { numericValue = value; }
	}

	internal string Text
	{
        get { return text; }
        set { text = value; }
	}

	internal CellFormat9 Style
	{
        get { return style; }
        set { style = value; }
	}

	internal CellRecord2()
	{
        style = default(CellFormat9);
	}

    internal CellRecord2(AttributeValue context, double value)
        : this()
    {
        numericValue = value;
    }

    /// <summary>
    /// This constructor skips this(), but style still ends up as its type's default value, the same
    /// as after the parameterless constructor.
    /// </summary>
    internal CellRecord2(Allocator allocator, int number)
    {
        numericValue = allocator.ScaleRatio;
        text = RecordTableEnumerator.b("", 11) + SpreadsheetHelpers.FormatInt(number);
    }

    internal bool MatchesContext(AttributeValue context, double value)
    {
        // Double.Equals counts NaN as equal to NaN, so a stored NaN matches a NaN argument, unlike
        // ==.
        return numericValue.Equals(value);
    }
}
