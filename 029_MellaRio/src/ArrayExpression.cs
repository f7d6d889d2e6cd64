/*
 * Builds a per-argument area list for one function call in a formula so that the call can be
 * repeated across the cells of a range. CreateAreas turns each argument of the wrapped
 * ItemListExpression into an AreaTag. It handles ROW, COLUMN and the third argument of HLOOKUP and
 * VLOOKUP as special cases. Transform and TransformWide narrow every area to one row or one
 * column. CreateNode then evaluates each area at a cell and rebuilds the call as a new
 * ItemListExpression with the same owner.
 */
using System;

internal class ArrayExpression : ParsedBase
{
    private SourceFormula owner;
    private ArgumentList m_tokenClass;
    private bool m_forceClass;
    private bool m_isARRAY;
    private Operand[] m_prgPtgs;

    public ArrayExpression(ItemListExpression prgPtgs, ParseContext ws, ValueKind2 type)
        : base(ws, CreateAreas(prgPtgs, ws, type))
    {
        this.owner = prgPtgs.GetContext();
        this.m_tokenClass = this.owner.GetArguments();
        this.m_forceClass = ItemListExpression.IsSatisfied(ws, type);
        this.m_isARRAY = true;
    }

    private ArrayExpression(SourceFormula owner, ParseContext ws, AreaTag[] tokens, bool isARRAY)
        : base(ws, tokens)
    {
        this.owner = owner;
        this.m_tokenClass = owner.GetArguments();
        this.m_isARRAY = isARRAY;
    }

    /// <summary>
    /// These opcode cases index items[0] or items[2] directly, so ROW and COLUMN need at least one
    /// item and the lookups at least three; a shorter list throws IndexOutOfRangeException.
    /// </summary>
    private static AreaTag[] CreateAreas(ItemListExpression prgPtgs, ParseContext ws, ValueKind2 type)
    {
        SourceFormula source = prgPtgs.GetContext();
        Operand[] items = prgPtgs.GetItems();
        AreaTag[] array = new AreaTag[items.Length];
        Opcode opcode = source.GetOpcode();
        switch (opcode)
        {
            case Opcode.Row:
                array[0] = CreateRowColumnArgument(items[0], ws, true);
                break;
            case Opcode.Column:
                array[0] = CreateRowColumnArgument(items[0], ws, false);
                break;
            case Opcode.HLookup:
                array[2] = CreateLookupArgument(items[2], ws, true);
                break;
            case Opcode.VLookup:
                array[2] = CreateLookupArgument(items[2], ws, false);
                break;
        }
        ArgumentList arguments = source.GetArguments();
        bool num = ItemListExpression.IsSatisfied(ws, type);
        for (int i = 0; i < items.Length; i++)
        {
            // Slots already filled by the switch are kept, and slots for null items stay null.
            // Later loops skip null areas.
            if (array[i] != null || items[i] == null)
            {
                continue;
            }
            ValueKind2 kind = arguments.GetArgumentKind(i);
            // An array-kind argument that is not a call to Offset or Indirect is wrapped whole in
            // EmptyResult instead of being turned into an area. When the call is forced to array
            // kind, every other argument is converted as Array instead of its own kind.
            if (kind == ValueKind2.Array && !IsReferenceFunction(items[i]))
            {
                array[i] = new EmptyResult(items[i]);
            }
            else
            {
                array[i] = items[i].ToArea(ws, num ? ValueKind2.Array : kind);
            }
        }
        return array;
    }

    public override NodeKind5 Kind()
    {
        return NodeKind5.Function;
    }

    /// <summary>
    /// Each area is evaluated at the given row and column, using the same argument kind that
    /// CreateAreas used for that slot.
    /// </summary>
    protected override Operand CreateNode(int row, int col, ParseOptions token_loc)
    {
        Operand[] array = new Operand[this.m_areas.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = CellValueEvaluator.Evaluate(this.m_areas[i], this.m_ws, this.m_forceClass ? ValueKind2.Array : this.m_tokenClass.GetArgumentKind(i), row, col);
        }
        ItemListExpression expression = new ItemListExpression(this.owner);
        expression.SetItems(array);
        expression.SetParent(token_loc);
        return expression;
    }

    /// <summary>
    /// When no operands are passed, a single null-filled array sized to the areas is created lazily
    /// and cached. Every such call hands that same array instance to its new expression.
    /// </summary>
    protected override Operand CreateNodeFrom(Operand[] prgPtgs, ParseOptions token_loc)
    {
        if (prgPtgs == null)
        {
            if (this.m_prgPtgs == null)
            {
                this.m_prgPtgs = new Operand[this.m_areas.Length];
            }
            prgPtgs = this.m_prgPtgs;
        }
        ItemListExpression expression = new ItemListExpression(this.owner);
        expression.SetItems(prgPtgs);
        expression.SetParent(token_loc);
        return expression;
    }

    /// <summary>
    /// A single-row expression is returned unchanged. Otherwise every non-null area is cut to the
    /// given row and wrapped in a new instance.
    /// </summary>
    public override AreaTag Transform(int row)
    {
        if (this.m_rowCount != 1)
        {
            AreaTag[] array = new AreaTag[this.m_areas.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (this.m_areas[i] != null)
                {
                    array[i] = this.m_areas[i].SelectRow(row);
                }
            }
            return new ArrayExpression(this.owner, this.m_ws, array, this.m_isARRAY);
        }
        return this;
    }

    public override AreaTag TransformWide(int col)
    {
        if (this.m_columnCount != 1)
        {
            AreaTag[] array = new AreaTag[this.m_areas.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (this.m_areas[i] != null)
                {
                    array[i] = this.m_areas[i].SelectColumn(col);
                }
            }
            return new ArrayExpression(this.owner, this.m_ws, array, this.m_isARRAY);
        }
        return this;
    }

    /// <summary>
    /// Any node of Function kind is cast to ItemListExpression, so a Function node of another type
    /// would throw InvalidCastException.
    /// </summary>
    private static bool IsReferenceFunction(Operand prg)
    {
        if (prg.GetNodeKind() != NodeKind5.Function)
        {
            return false;
        }
        Opcode opcode = ((ItemListExpression)prg).GetContext().GetOpcode();
        return opcode == Opcode.Offset || opcode == Opcode.Indirect;
    }

    /// <summary>
    /// HLOOKUP passes true. A two-dimensional area gives #VALUE!. For HLOOKUP a single row of
    /// several cells collapses to its first item, while a single column is kept. For VLOOKUP a
    /// single column of several cells collapses to its first item, while a single row is kept. For
    /// example, a 1×3 index under VLOOKUP stays a 1×3 area.
    /// </summary>
    private static AreaTag CreateLookupArgument(Operand prg, ParseContext ws, bool isARRAY)
    {
        if (prg == null)
        {
            return new EmptyResult((Operand)ErrorValue.RefError);
        }
        AreaTag area = prg.ToArea(ws, ValueKind2.Value);
        if (area.IsScalar())
        {
            return area;
        }
        if (area.GetWidth() > 1)
        {
            if (area.GetHeight() > 1)
            {
                return new EmptyResult((Operand)ErrorValue.ValueError);
            }
            if (isARRAY)
            {
                return new EmptyResult(area.GetItem(0, 0));
            }
            return area;
        }
        if (!isARRAY && area.GetHeight() > 1)
        {
            return new EmptyResult(area.GetItem(0, 0));
        }
        return area;
    }

    /// <summary>
    /// ROW passes true and keeps only the first column of the reference, so the row numbers still
    /// vary. COLUMN keeps only the first row.
    /// </summary>
    private static AreaTag CreateRowColumnArgument(Operand Width, ParseContext worksheet, bool isARRAY)
    {
        if (Width == null)
        {
            return new EmptyResult((Operand)ErrorValue.ValueError);
        }
        if (isARRAY)
        {
            return Width.ToArea(worksheet, ValueKind2.Reference).SelectColumn(0);
        }
        return Width.ToArea(worksheet, ValueKind2.Reference).SelectRow(0);
    }
}
