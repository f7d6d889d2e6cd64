/*
 * Holds one cell-like value whose Kind records which payload is in use: text for None, a
 * CellFormat7 for Const or Array, or a row and column for Cell. Each assigning member sets Kind
 * along with its payload, except SetFormula, which leaves Kind alone. IsSameAs compares area, kind
 * and then only the payload that kind selects, and CopyFrom copies every field but the screen and
 * rank, deep-copying the formula through the screen's current context.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaCell2
{
    private ScreenModel screen;

    /// <summary>
    /// Position and rank both start at -1 and change only through their properties.
    /// </summary>
    private int position = -1;

    private CellArea area;

    private CellType2 kind;

    private CellFormat7 formula;

    private int rank = -1;

    private BorderKind row;

    private int column;

    private string text;

    internal FormulaCell2(ScreenModel screen)
    {
        this.screen = screen;
    }

    internal void CopyFrom(FormulaCell2 other)
    {
        this.position = other.position;
        this.area = other.area;
        this.kind = other.kind;
        if (other.formula != null)
        {
            // The new CellFormat7 is built from this instance's screen, not from other's; when
            // other has no formula, this instance's formula is left as it was.
            this.formula = new CellFormat7(this.screen.currentScreen.adbc());
            this.formula.CopyFrom(other.formula);
        }
        this.row = other.row;
        this.column = other.column;
        this.text = other.text;
    }

    internal bool IsSameAs(FormulaCell2 other)
    {
        if (this.area != other.area)
        {
            return false;
        }
        if (this.kind != other.kind)
        {
            return false;
        }
        switch (this.kind)
        {
            case CellType2.None:
                if (this.text == other.text)
                {
                    return true;
                }
                // Null and empty text count as equal, so null matches an empty string and an empty
                // string matches null.
                if (this.text == null)
                {
                    return other.text == "";
                }
                if (this.text == "")
                {
                    return other.text == null;
                }
                return false;
            case CellType2.Const:
            case CellType2.Array:
                if (this.formula == null)
                {
                    return other.formula == null;
                }
                // Const and Array both compare formulas via MatchesStyle, with two null formulas
                // counted as equal.
                return this.formula.MatchesStyle(other.formula);
            case CellType2.Cell:
                if (this.row != other.row)
                {
                    return false;
                }
                return this.column == other.column;
        }
        // Any kind without a case is treated as equal once area and kind match.
        return true;
    }

    internal ScreenModel Context
    {
        get { return this.screen; }
    }

    public CellArea Area
    {
        get { return this.area; }
        set { this.area = value; }
    }

    public int Position
    {
        get { return this.position; }
        set { this.position = value; }
    }

    public CellType2 Kind
    {
        get { return this.kind; }
        internal set { this.kind = value; }
    }

    internal void SetFormula(CellFormat7 value)
    {
        this.formula = value;
    }

    internal int Rank
    {
        get { return this.rank; }
        set { this.rank = value; }
    }

    public string Text
    {
        get { return this.text; }
        set
        {
            this.text = value;
            this.kind = CellType2.None;
        }
    }

    internal void SetRowColumn(BorderKind row, int column)
    {
        this.kind = CellType2.Cell;
        this.row = row;
        this.column = column;
    }

    public void AssignRowColumn(BorderKind row, int column)
    {
        this.kind = CellType2.Cell;
        this.row = row;
        // The column must be below the limit returned for this row; kind and row are already
        // updated when the exception is thrown, but the column is not.
        int num = EnumTextConverter2.GetFillPatternIndex(row);
        bool flag = column >= num;

        if (flag)
        {
            throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.b("\u0337\u032E\u033F\u0334\u035C\u0325\u035C\u0322\u0348\u032A\u0347\u032A\u0350\u0334\u0355\u033B\u0319\u0300\u031D\u0320\u0306\u031C\u0300\u0240", 2) + row + RecordTableEnumerator.b("\u0337\u0324\u0334\u0306", 2) + num);
        }
        this.column = column;
    }

    public BorderKind Row
    {
        get { return this.row; }
    }

    public int Column
    {
        get { return this.column; }
    }

    public CellFormat7 Formula
    {
        get { return this.formula; }
    }

    public void AssignFormula(CellFormat7 value)
    {
        this.formula = value;
        this.kind = CellType2.Const;
    }

    public CellFormat7 GetFormula()
    {
        return this.formula;
    }

    public void AssignFormulaRef(CellFormat7 value)
    {
        this.formula = value;
        this.kind = CellType2.Array;
    }
}
