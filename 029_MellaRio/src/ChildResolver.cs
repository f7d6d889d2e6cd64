/*
 * Evaluates a function call's argument list one cell at a time, holding one cursor per argument.
 * The public constructor builds those cursors from the call's items. Row, Column, HLookup and
 * VLookup arguments get special resolution. Array-kind arguments are left unexpanded unless they
 * are Offset or Indirect calls. ResolveAt and ResolveAtAlternate narrow every cursor with Slice or
 * Trim and wrap the results in a new resolver for the same function. Evaluate then reads each
 * cursor at a position, packs the values into a fresh ArrayConstant for the same function and runs
 * it with the given binding.
 */
using System;

internal partial class ChildResolver : PatternMatcher
{
    public ChildResolver(ArrayConstant A_0, FormulaCell A_1, OperandKind A_2) : base(A_1, BuildCursors(A_0, A_1, A_2))
    {
        // pdu is the called function, and pdw gives the operand kind declared for each argument
        // position.
        this.pdu = A_0.Owner();
        this.pdw = this.pdu.Tokens();
        // pdv is computed the same way as arrayMode in BuildCursors, so when it is set Evaluate
        // reads every argument as Array.
        this.pdv = ArrayConstant.IsSatisfied(A_1, A_2);
        bool flag = true;
        this.pdx = flag;
    }

    /// <summary>
    /// Only ResolveAt and ResolveAtAlternate call this constructor, and they copy pdv in afterwards
    /// because it is not set here.
    /// </summary>
    private ChildResolver(FunctionDefinition A_0, FormulaCell A_1, IRowCollection[] A_2, bool A_3) : base(A_1, A_2)
    {
        this.pdu = A_0;
        this.pdw = A_0.Tokens();
        this.pdx = A_3;
    }

    /// <summary>
    /// Returns an array parallel to the call's items, and a null item keeps a null cursor.
    /// </summary>
    private static IRowCollection[] BuildCursors(ArrayConstant A_0, FormulaCell A_1, OperandKind A_2)
    {
        FunctionDefinition function = A_0.Owner();
        IRangeFormatter[] items = A_0.Items3();
        IRowCollection[] cursors = new IRowCollection[items.Length];
        ErrorCode2 id = function.Id();
        // For Row and Column the first argument, and for HLookup and VLookup the third, get their
        // cursor here, so the loop below skips them.
        switch (id)
        {
            case ErrorCode2.Row:
                cursors[0] = ResolvePosition(items[0], A_1, true);
                break;
            case ErrorCode2.Column:
                cursors[0] = ResolvePosition(items[0], A_1, false);
                break;
            case ErrorCode2.HLookup:
                cursors[2] = ResolveLookupIndex(items[2], A_1, true);
                break;
            case ErrorCode2.VLookup:
                cursors[2] = ResolveLookupIndex(items[2], A_1, false);
                break;
        }
        BitSource tokens = function.Tokens();
        bool arrayMode = ArrayConstant.IsSatisfied(A_1, A_2);
        for (int i = 0; i < items.Length; i++)
        {
            if ((cursors[i] != null) || (items[i] == null))
            {
                continue;
            }
            OperandKind kind = tokens.__n6b86b273ff34fce19d6b804e(i);
            // An Array-kind argument is wrapped whole in an EmptyCursor, while Offset and Indirect
            // calls are still resolved like other kinds.
            if ((kind != OperandKind.Array) || IsPassThrough(items[i]))
            {
                // In array mode every argument is requested as Array, whatever kind pdw declares
                // for it.
                cursors[i] = items[i].__n5feceb66ffc86f38d952786c(A_1, arrayMode ? OperandKind.Array : kind);
            }
            else
            {
                cursors[i] = new EmptyCursor(items[i]);
            }
        }
        return cursors;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override SlotKind Kind()
    {
        return SlotKind.Function;
    }

    protected override IRangeFormatter Evaluate(int A_0, int A_1, HandlerBinding A_2)
    {
        IRangeFormatter[] items = new IRangeFormatter[this.Elements.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // Each argument is read at (A_0, A_1) from its cursor, as Array when pdv is set and as
            // its declared kind otherwise.
            items[i] = FormulaHelpers.ReadSlice(this.Elements[i], this.Context, this.pdv ? OperandKind.Array : this.pdw.__n6b86b273ff34fce19d6b804e(i), A_0, A_1);
        }
        ArrayConstant constant = new ArrayConstant(this.pdu);
        constant.SetItems(items);
        constant.__n5feceb66ffc86f38d952786c(A_2);
        return constant;
    }

    protected override IRangeFormatter Evaluate(IRangeFormatter[] A_0, HandlerBinding A_1)
    {
        ArrayConstant constant = new ArrayConstant(this.pdu);
        // A null argument array is replaced by one cached array of nulls sized to Elements,
        // created on the first such call and reused by every later one.
        if (A_0 == null)
        {
            if (this.pdy == null)
            {
                this.pdy = new IRangeFormatter[this.Elements.Length];
            }
            A_0 = this.pdy;
        }
        constant.SetItems(A_0);
        constant.__n5feceb66ffc86f38d952786c(A_1);
        return constant;
    }

    public override IRowCollection ResolveAt(int A_0)
    {
        // With blockRows of 1 there is nothing to narrow, so the same instance is returned;
        // otherwise each non-null cursor is sliced at A_0.
        if (this.blockRows != 1)
        {
            IRowCollection[] cursors = new IRowCollection[this.Elements.Length];
            for (int i = 0; i < cursors.Length; i++)
            {
                if (this.Elements[i] != null)
                {
                    cursors[i] = this.Elements[i].Slice(A_0);
                }
            }
            ChildResolver slice = new ChildResolver(this.pdu, this.Context, cursors, this.pdx);
            slice.pdv = this.pdv;
            return slice;
        }
        return this;
    }

    public override IRowCollection ResolveAtAlternate(int A_0)
    {
        // Same as ResolveAt but keyed on blockCols and using Trim.
        if (this.blockCols != 1)
        {
            IRowCollection[] cursors = new IRowCollection[this.Elements.Length];
            for (int i = 0; i < cursors.Length; i++)
            {
                if (this.Elements[i] != null)
                {
                    cursors[i] = this.Elements[i].Trim(A_0);
                }
            }
            ChildResolver slice = new ChildResolver(this.pdu, this.Context, cursors, this.pdx);
            slice.pdv = this.pdv;
            return slice;
        }
        return this;
    }

    private static bool IsPassThrough(IRangeFormatter A_0)
    {
        // The cast relies on a Function data type meaning the item is an ArrayConstant.
        if (A_0.DataType() == SlotKind.Function)
        {
            ErrorCode2 id = ((ArrayConstant)A_0).Owner().Id();
            if ((id != ErrorCode2.Offset) && (id != ErrorCode2.Indirect))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resolves a lookup index argument as a Value; A_2 is true for HLookup, a missing argument
    /// yields ErrorToken.rto and a complete cursor is returned as is.
    /// </summary>
    private static IRowCollection ResolveLookupIndex(IRangeFormatter A_0, FormulaCell A_1, bool A_2)
    {
        if (A_0 == null)
        {
            return new EmptyCursor((IRangeFormatter)ErrorToken.rto);
        }
        IRowCollection cursor = A_0.__n5feceb66ffc86f38d952786c(A_1, OperandKind.Value);
        if (cursor.IsComplete())
        {
            return cursor;
        }
        // Example: with __n6b86b273ff34fce19d6b804e() of 3 and __n5feceb66ffc86f38d952786c() of 1,
        // VLookup keeps the cursor while HLookup gets an EmptyCursor holding only the (0, 0)
        // element; if both counts are above 1, the result is ErrorToken.rtn.
        if (cursor.__n6b86b273ff34fce19d6b804e() > 1)
        {
            if (cursor.__n5feceb66ffc86f38d952786c() > 1)
            {
                return new EmptyCursor((IRangeFormatter)ErrorToken.rtn);
            }
            if (!A_2)
            {
                return cursor;
            }
            return new EmptyCursor(cursor.Locate(0, 0));
        }
        // When __n6b86b273ff34fce19d6b804e() is at most 1, HLookup keeps the cursor, and VLookup
        // keeps it only if the other count is also at most 1, else it falls back to the (0, 0)
        // element.
        if (A_2)
        {
            return cursor;
        }
        if (cursor.__n5feceb66ffc86f38d952786c() <= 1)
        {
            return cursor;
        }
        return new EmptyCursor(cursor.Locate(0, 0));
    }

    /// <summary>
    /// Resolves the argument as a Reference and narrows it at index 0, with Trim for Row and Slice
    /// for Column; a missing argument yields ErrorToken.rtn.
    /// </summary>
    private static IRowCollection ResolvePosition(IRangeFormatter A_0, FormulaCell A_1, bool A_2)
    {
        if (A_0 != null)
        {
            if (A_2)
            {
                return A_0.__n5feceb66ffc86f38d952786c(A_1, OperandKind.Reference).Trim(0);
            }
            return A_0.__n5feceb66ffc86f38d952786c(A_1, OperandKind.Reference).Slice(0);
        }
        return new EmptyCursor((IRangeFormatter)ErrorToken.rtn);
    }
}
