// Written from its callers (MR35): the array value of the formula engine (a grid of cell values walked row by row),
// its base TileBase (NodeWalkerBase and TileSubset derive from it) and the 1x1 range of a single value.

/// <summary>
/// A grid of formula values: its size, random access by row and column, row/column slices, a row-major walk
/// (Visit, then MoveNext until false; Current, CurrentRow and CurrentColumn give the cell reached) and the band of
/// rows and columns that hold values (FirstIndex..MaxIndex, FirstLevel..MaxLevel; MaxIndex is -1 when none).
/// </summary>
internal interface ArrayRange
{
    int RowCount { get; }
    int ColumnCount { get; }
    int Size { get; }
    bool IsSingle { get; }
    SlotKind Kind { get; }
    Expression Resolve(int row, int column);
    ArrayRange GetRow(int index);
    ArrayRange GetColumn(int index);
    void Visit();
    bool Seek(int row, int column);
    bool MoveNext();
    Expression Current { get; }
    int CurrentRow { get; }
    int CurrentColumn { get; }
    int FirstIndex { get; }
    int MaxIndex { get; }
    int FirstLevel { get; }
    int MaxLevel { get; }
}

/// <summary>
/// The common body of the array values: fjy and fjz hold the row and column counts, fka, fkb and fkc the
/// current row, column and value of the walk.
/// </summary>
internal abstract class TileBase : ArrayRange
{
    protected int fjy;
    protected int fjz;
    protected int fka;
    protected int fkb;
    protected Expression fkc;

    public virtual int RowCount { get { return fjy; } }
    public virtual int ColumnCount { get { return fjz; } }
    public int Size { get { return RowCount * ColumnCount; } }
    public bool IsSingle { get { return RowCount == 1 && ColumnCount == 1; } }
    public abstract SlotKind Kind { get; }
    public abstract Expression Resolve(int row, int column);
    public abstract ArrayRange GetRow(int index);
    public abstract ArrayRange GetColumn(int index);

    // The walk starts before the first cell: the first MoveNext lands on row 0, column 0.
    public virtual void Visit()
    {
        fka = 0;
        fkb = -1;
        fkc = null;
    }

    public virtual bool Seek(int row, int column)
    {
        if (row < 0 || column < 0 || row >= fjy || column >= fjz)
        {
            return false;
        }
        fka = row;
        fkb = column;
        fkc = Resolve(row, column);
        return true;
    }

    public virtual bool MoveNext()
    {
        if (fka >= fjy)
        {
            return false;
        }
        fkb++;
        if (fkb >= fjz)
        {
            fka++;
            fkb = 0;
            if (fka >= fjy)
            {
                return false;
            }
        }
        fkc = Resolve(fka, fkb);
        return true;
    }

    public Expression Current { get { return fkc; } }
    public int CurrentRow { get { return fka; } }
    public int CurrentColumn { get { return fkb; } }
    public virtual int FirstIndex { get { return 0; } }
    public virtual int MaxIndex { get { return fjy - 1; } }
    public virtual int FirstLevel { get { return 0; } }
    public virtual int MaxLevel { get { return fjz - 1; } }
}

/// <summary>
/// One value seen as a 1x1 array: every cell, row and column of it is the value itself.
/// </summary>
internal class ConstantExpression : TileBase
{
    private readonly Expression value;

    public ConstantExpression(Expression value)
    {
        this.value = value;
        fjy = 1;
        fjz = 1;
    }

    public override SlotKind Kind { get { return value == null ? default(SlotKind) : value.Kind; } }

    public override Expression Resolve(int row, int column)
    {
        return value;
    }

    public override ArrayRange GetRow(int index)
    {
        return this;
    }

    public override ArrayRange GetColumn(int index)
    {
        return this;
    }
}

// The element-wise binary operator node (BinaryExpression.2.cs): the value kind it was asked for and its operator
// token, which its constructors set and its row/column slices pass on; one cell of it is the same operator over the
// operands' cells (as ArrayFormula does for a function), made by OperatorNode.Create from the token.
internal partial class BinaryExpression
{
    private ValueKind context;
    private byte operatorKind;

    protected override Expression CreateValue(int row, int column, OwnershipLink owner)
    {
        Expression[] values = new Expression[Children.Length];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = FormulaEvaluator5.SliceValue(Children[i], Source, context, row, column);
        }
        return Combine(values, owner);
    }

    protected override Expression Combine(Expression[] values, OwnershipLink owner)
    {
        OperatorNode node = OperatorNode.Create(operatorKind);
        // The operands stay owned by the formula they were read from.
        node.SetLeftChild(values != null ? values[0] : null, false);
        node.SetRightChild(values != null ? values[1] : null, false);
        node.Operand = owner;
        return node;
    }
}

// The array constant {1,2;3,4} (CellGrid.ToRange) seen as an array value: its rows as written; a cell past the end
// of a row is the #N/A error, as CellGrid.GetElement gives it.
internal class spr3452 : TileBase
{
    private readonly Expression[][] rows;

    public spr3452(Expression[][] rows)
    {
        this.rows = rows;
        fjy = rows.Length;
        fjz = rows.Length > 0 && rows[0] != null ? rows[0].Length : 0;
    }

    public override SlotKind Kind { get { return SlotKind.Array; } }

    public override Expression Resolve(int row, int column)
    {
        if (row < rows.Length && rows[row] != null && column < rows[row].Length)
        {
            return rows[row][column];
        }
        return ErrorPtg.NotAvailable;
    }

    public override ArrayRange GetRow(int index)
    {
        if (fjy == 1)
        {
            return this;
        }
        return new spr3452(new Expression[][] { rows[index] });
    }

    public override ArrayRange GetColumn(int index)
    {
        if (fjz == 1)
        {
            return this;
        }
        Expression[][] column = new Expression[rows.Length][];
        for (int i = 0; i < rows.Length; i++)
        {
            column[i] = new Expression[] { Resolve(i, index) };
        }
        return new spr3452(column);
    }
}

// The element-wise function call node (MellaRio.Formula.Formulas.Refers.Sheets3D.Offset.cs): the fields its
// constructors set and its cell copies read.
internal partial class ArrayFormula
{
    private FunctionDefinition definition;
    private FunctionExpression expression;
    private bool forceValueKind;
    private bool paramInRow;
    private Expression[] defaultOperands;
}
