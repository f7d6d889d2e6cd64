// Class held by no folder: the state a formula is parsed, evaluated and written in (options of the sheet,
// the cell being evaluated and the cells entered on the way, reference style, caches of evaluated names),
// written from its callers (Cell3, ExprNode, IndexedReference, Reference3D, ReferenceFormula,
// FormulaEvaluator5). A copy made with new ParseContext(context) shares the caches.
// Members: those with readable names; the obfuscated ones (fls, flt, fmd(), ...) are not written.
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class ParseContext
{
    private SheetContext options;
    private Stack<Cell3> entered = new Stack<Cell3>();
    private Hashtable cachedValues;
    private Hashtable volatileRecords;
    private Hashtable evaluating;
    private string listSeparator = ",";
    private bool arrayContext;
    private bool date1904;
    private int maxRow = 1048575;
    private int maxColumn = 16383;

    internal Cell3 Cell;
    internal BindingMode Mode;
    internal bool SuppressErrors;
    internal bool Recalculate;
    internal bool IsA1Style = true;
    internal int CurrentRow;
    internal int CurrentColumn;
    internal int SheetIndex;

    internal ParseContext(SheetContext options)
    {
        this.options = options;
        cachedValues = new Hashtable();
        volatileRecords = new Hashtable();
        evaluating = new Hashtable();
    }

    internal ParseContext(ParseContext context)
    {
        options = context.options;
        cachedValues = context.cachedValues;
        volatileRecords = context.volatileRecords;
        evaluating = context.evaluating;
        listSeparator = context.listSeparator;
        arrayContext = context.arrayContext;
        date1904 = context.date1904;
        maxRow = context.maxRow;
        maxColumn = context.maxColumn;
        Cell = context.Cell;
        Mode = context.Mode;
        SuppressErrors = context.SuppressErrors;
        Recalculate = context.Recalculate;
        IsA1Style = context.IsA1Style;
        CurrentRow = context.CurrentRow;
        CurrentColumn = context.CurrentColumn;
        SheetIndex = context.SheetIndex;
    }

    internal SheetContext Options
    {
        get { return options; }
    }

    internal void SetOptions(SheetContext options)
    {
        this.options = options;
    }

    // The cell whose formula is evaluated now; Leave returns to the one entered before.
    internal void Enter(Cell3 cell)
    {
        entered.Push(Cell);
        Cell = cell;
    }

    internal void Leave()
    {
        Cell = entered.Count > 0 ? entered.Pop() : null;
    }

    internal bool IsR1C1()
    {
        return !IsA1Style;
    }

    internal string GetListSeparator()
    {
        return listSeparator;
    }

    internal bool IsArrayContext()
    {
        return arrayContext;
    }

    internal bool IsArrayFormula()
    {
        return arrayContext;
    }

    internal int MaxRow()
    {
        return maxRow;
    }

    internal int MaxColumn()
    {
        return maxColumn;
    }

    internal Operand GetCachedValue(object record)
    {
        return (Operand)cachedValues[record];
    }

    internal void SetCachedValue(object record, Operand value)
    {
        cachedValues[record] = value;
    }

    internal bool IsVolatile(object record)
    {
        return volatileRecords.ContainsKey(record);
    }

    internal void MarkVolatile(object record)
    {
        volatileRecords[record] = true;
    }

    internal bool IsEvaluating(object source)
    {
        return evaluating.ContainsKey(source);
    }

    internal void MarkEvaluating(object source)
    {
        evaluating[source] = true;
    }

#if MELLARIO_EXPRNODE_TREE // DateToNumber: named by nothing built, a DoubleConstant of the ExprNode tree
    // Serial day number of a date (1900 or 1904 date system).
    internal DoubleConstant DateToNumber(DateTime date)
    {
        return new DoubleConstant(ExcelDateConverter.ToSerialDays(date, date1904));
    }
#endif

    internal bool IsValidDate(double serial)
    {
        return serial >= 0 && serial <= 2958465.99999999;
    }
}
