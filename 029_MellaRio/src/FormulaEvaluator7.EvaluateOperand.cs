internal partial class FormulaEvaluator7
{
    private object EvaluateOperand(DocumentNode node, Cell cell)
    {
        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
        return MostFrequentFinder.FindMostFrequent(value);
    }

    private object ToNumber(DocumentNode node, Cell cell)
    {
        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
        if (value == null)
        {
            return ErrorValue2.Value;
        }

        if (value is ErrorValue2)
        {
            return value;
        }

        string text = value.ToString();
        if (text.Length == 0)
        {
            return ErrorValue2.Value;
        }

        // Returns the UTF-16 code unit of the first character as a double, e.g. "Apple" gives 65.
        // A character outside the basic plane yields only its high surrogate.
        return (double)text[0];
    }

    private object EvaluateToBoolean(DocumentNode node, Cell cell)
    {
        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
        return ValueEscaper.EscapeValue(value);
    }

    // the pivot-data call (data field, pivot table cell, field/item pairs): the sheet pivot list PivotTableList has no (row, column, field, pairs) lookup and no folder holds one
#if MELLARIO_UNSETTLED_PIVOTDATA
    private object CallMember(DocumentNode node, Cell cell)
    {
        object name = ResolveValue((DocumentNode)node.Children()[0], cell);
        if (name == null)
        {
            return ErrorValue2.Value;
        }

        object target = ResolveValue((DocumentNode)node.Children()[1], cell);
        // Only a CellAnchor can carry the workbook and position the call needs; any other value
        // gives the error.
        if (!(target is CellAnchor))
        {
            return ErrorValue2.Value;
        }

        // Children 0 and 1 are the name and the anchor, so the rest are arguments; a node with two
        // children passes an empty array.
        object[] arguments = new object[node.Children().Count - 2];
        for (int index = 2; index < node.Children().Count; index++)
        {
            // Arguments are resolved in order, and the first null or error stops the call, so
            // later arguments are never evaluated.
            object argument = ResolveValue((DocumentNode)node.Children()[index], cell);
            if (argument == null)
            {
                return ErrorValue2.Value;
            }

            if (argument is ErrorValue2)
            {
                return argument;
            }

            arguments[index - 2] = argument;
        }

        CellAnchor anchor = (CellAnchor)target;
        return anchor.Sheet.Colors2().roc(anchor.Range.abqk, anchor.Range.abqm, name.ToString(), arguments);
    }
#endif
}
