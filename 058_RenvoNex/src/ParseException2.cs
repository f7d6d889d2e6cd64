/*
 * Exception for parse errors that records the position where the error was found, with or without
 * an inner exception.
 */
using System;

internal class ParseException2 : Exception
{
    // Fields
    private int line;
    private int column;

    // Methods
    public ParseException2(string message, int row, int column) : base(message)
    {
        // The row argument is stored as Line, so Line and Column give the position the caller
        // reported.
        this.line = row;
        this.column = column;
    }

    public ParseException2(string message, Exception innerException, int row, int column) : base(message, innerException)
    {
        this.line = row;
        this.column = column;
    }

    // Properties
    public int Column
    {
        get
        {
            return this.column;
        }
    }

    public int Line
    {
        get
        {
            return this.line;
        }
    }
}
