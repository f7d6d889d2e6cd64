/*
 * Evaluates formula nodes for criteria-based range functions, logical negation and several numeric
 * functions, reading each argument from the node's children through EvaluateToken with the current
 * cell. The criteria methods split every criterion into an operator and a value with
 * CriteriaEvaluator.SplitCriteria. They pass parallel range, operator and value arrays, plus a
 * mode number of 0, 1 or 2, to FunctionInvoker. The numeric methods coerce each argument with
 * FormulaHelper.ParseNumericText, using the document's 1904 date setting. They return the first
 * non-double result unchanged and check each argument's range before reading the next.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Child 0 is the range, child 1 the criteria, and an optional child 2 the target range. Array
    /// criteria evaluated in an array context go to CalculateByOperator with jagged operator and
    /// value rows. Every other criterion becomes a single operator/value pair for CalculateOnArray.
    /// </summary>
    private object EvaluateReference2(DocumentNode node, Cell cell)
    {
        int stringKey = 16;
        // Stays 0 when the node has no name or the name matches none of the compared strings.
        int mode = 0;
        string name = node.Name();
        if (name != null)
        {
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                mode = 0;
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                mode = 1;
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                mode = 2;
        }

        // An array context comes either from the cell itself or, for a node with a parent, from
        // ReferenceMatcher.HasQualifier.
        bool isArray = cell != null && cell.IsArray();
        if (!isArray && node.Parent() != null)
            isArray = ReferenceMatcher.HasQualifier(node);

        // The range is evaluated first, so an error in it is returned before the criteria or
        // target are evaluated.
        object range = this.EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (range is ErrorValue2)
            return range;

        // With only two children the target is the criteria range itself; with three, child 2
        // replaces it.
        object targetRange = range;
        if (node.Children().Count == 3)
        {
            targetRange = this.EvaluateToken((DocumentNode)node.Children()[2], cell);
            if (targetRange is ErrorValue2)
                return targetRange;
        }

        // Each array has one slot because this form carries exactly one range/criteria pair.
        object[] ranges = new object[] { range };
        string[] operators = new string[1];
        object[] values = new object[1];
        object criteria = this.EvaluateToken((DocumentNode)node.Children()[1], cell);
        // A null criteria result yields 0.0 before any name dispatch.
        if (criteria == null)
            return 0.0;

        if (criteria is ErrorValue2)
        {
            criteria = CodeConverter.FormatToken((ErrorValue2)criteria);
        }
        else if (isArray && criteria is Array)
        {
            Array criteriaArray = (Array)criteria;
            // Holds one row per top-level criteria element; a null element leaves its row null and
            // is skipped.
            string[][] operatorRows = new string[criteriaArray.Length][];
            object[][] valueRows = new object[criteriaArray.Length][];
            for (int row = 0; row < criteriaArray.Length; row++)
            {
                object item = criteriaArray.GetValue(row);
                if (item == null)
                    continue;

                // A nested array gives one operator/value entry per column, while a scalar element
                // gives a one-entry row.
                if (item is Array)
                {
                    Array itemArray = (Array)item;
                    operatorRows[row] = new string[itemArray.Length];
                    valueRows[row] = new object[itemArray.Length];
                    for (int column = 0; column < itemArray.Length; column++)
                    {
                        object text = FormulaHelper.ToStringValue(itemArray.GetValue(column));
                        // The first element that converts to an error aborts the whole evaluation
                        // with that error.
                        if (text is ErrorValue2)
                            return text;
                        object[] parts = CriteriaEvaluator.SplitCriteria((string)text);
                        operatorRows[row][column] = (string)parts[0];
                        valueRows[row][column] = parts[1];
                    }
                }
                else
                {
                    operatorRows[row] = new string[1];
                    valueRows[row] = new object[1];
                    object text = FormulaHelper.ToStringValue(item);
                    if (text is ErrorValue2)
                        return text;
                    object[] parts = CriteriaEvaluator.SplitCriteria((string)text);
                    operatorRows[row][0] = (string)parts[0];
                    valueRows[row][0] = parts[1];
                }
            }
            // This path uses the mode chosen at the start and returns without reaching the name
            // dispatch below.
            return FunctionInvoker.CalculateByOperator(this, this.Context.Sheets(), cell, targetRange, ranges, operatorRows, valueRows, mode);
        }
        else if (criteria is double)
        {
            // A numeric criterion skips string splitting; the number itself becomes the value,
            // paired with the operator string set here.
            operators[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            values[0] = criteria;
        }
        else
        {
            // Any other criterion is converted to text, and any conversion error is returned;
            // otherwise the text is split into operator (parts[0]) and value (parts[1]).
            object text = FormulaHelper.ToStringValue(criteria);
            if (text is ErrorValue2)
                return text;
            object[] parts = CriteriaEvaluator.SplitCriteria((string)text);
            operators[0] = (string)parts[0];
            values[0] = parts[1];
        }

        // The name is read again for dispatch; a null name or one matching no branch returns null.
        string functionName = node.Name();
        if (functionName == null)
            return null;
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return FunctionInvoker.CalculateOnArray(node, this, this.Context.Sheets(), cell, targetRange, ranges, operators, values, 0);
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return FunctionInvoker.CalculateOnArray(node, this, this.Context.Sheets(), cell, targetRange, ranges, operators, values, 1);
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return FunctionInvoker.CalculateOnArray(node, this, this.Context.Sheets(), cell, targetRange, ranges, operators, values, 2);
        return null;
    }

    /// <summary>
    /// Child 0 is the target, and the remaining children form range/criteria pairs, evaluated with
    /// mode 0. For example, 6 children give count (6 - 1) / 2 = 2 pairs, from children 1–2 and 3–4,
    /// and child 5 is never evaluated.
    /// </summary>
    private object EvaluateKeyValueArguments(DocumentNode node, Cell cell)
    {
        object first = this.EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (first is ErrorValue2)
            return first;

        int offset = 1;
        int count = (node.Children().Count - 1) / 2;
        object[] ranges = new object[count];
        string[] operators = new string[count];
        object[] values = new object[count];
        for (int index = 0; index < count; index++)
        {
            // Ranges are stored as evaluated; only the criteria are checked for errors.
            ranges[index] = this.EvaluateToken((DocumentNode)node.Children()[index * 2 + offset], cell);
            object criteria = this.EvaluateToken((DocumentNode)node.Children()[index * 2 + offset + 1], cell);
            criteria = FormulaHelper.ToStringValue(criteria);
            if (criteria is ErrorValue2)
                return criteria;
            object[] parts = CriteriaEvaluator.SplitCriteria((string)criteria);
            operators[index] = (string)parts[0];
            values[index] = parts[1];
        }
        return FunctionInvoker.CalculateOnArray(node, this, this.Context.Sheets(), cell, first, ranges, operators, values, 0);
    }

    /// <summary>
    /// Children form range/criteria pairs from index 0, with no separate target; the first range
    /// also serves as the target, and mode 2 is used. With 5 children, count is 5 / 2 = 2, so child
    /// 4 is ignored. At least two children are needed, because ranges[0] is read.
    /// </summary>
    private object EvaluatePairedArguments(DocumentNode node, Cell cell)
    {
        int offset = 0;
        int count = node.Children().Count / 2;
        object[] ranges = new object[count];
        string[] operators = new string[count];
        object[] values = new object[count];
        for (int index = 0; index < count; index++)
        {
            ranges[index] = this.EvaluateToken((DocumentNode)node.Children()[index * 2 + offset], cell);
            object criteria = this.EvaluateToken((DocumentNode)node.Children()[index * 2 + offset + 1], cell);
            criteria = FormulaHelper.ToStringValue(criteria);
            if (criteria is ErrorValue2)
                return criteria;
            object[] parts = CriteriaEvaluator.SplitCriteria((string)criteria);
            operators[index] = (string)parts[0];
            values[index] = parts[1];
        }
        return FunctionInvoker.CalculateOnArray(node, this, this.Context.Sheets(), cell, ranges[0], ranges, operators, values, 2);
    }

    /// <summary>
    /// The layout matches EvaluateKeyValueArguments: child 0 is the target, followed by
    /// range/criteria pairs. It passes mode 1 instead of 0.
    /// </summary>
    private object EvaluateKeyValueListArguments(DocumentNode node, Cell cell)
    {
        object first = this.EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (first is ErrorValue2)
            return first;

        int offset = 1;
        int count = (node.Children().Count - 1) / 2;
        object[] ranges = new object[count];
        string[] operators = new string[count];
        object[] values = new object[count];
        for (int index = 0; index < count; index++)
        {
            ranges[index] = this.EvaluateToken((DocumentNode)node.Children()[index * 2 + offset], cell);
            object criteria = this.EvaluateToken((DocumentNode)node.Children()[index * 2 + offset + 1], cell);
            criteria = FormulaHelper.ToStringValue(criteria);
            if (criteria is ErrorValue2)
                return criteria;
            object[] parts = CriteriaEvaluator.SplitCriteria((string)criteria);
            operators[index] = (string)parts[0];
            values[index] = parts[1];
        }
        return FunctionInvoker.CalculateOnArray(node, this, this.Context.Sheets(), cell, first, ranges, operators, values, 1);
    }

    /// <summary>
    /// Returns the logical negation of one argument. Exactly one child is required; otherwise a
    /// CriteriaException with InvalidArgumentCount is thrown, its message built from the worksheet
    /// name and the cell address.
    /// </summary>
    private object EvaluateLogicalNot(DocumentNode node, Cell cell)
    {
        int stringKey = 17;
        if (node.Children() == null || node.Children().Count != 1)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                + cell.Context().Worksheet().Name()
                + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                + cell.Address());
        }

        object value = this.EvaluateToken((DocumentNode)node.Children()[0], cell);
        // An empty (null) argument counts as false, so its negation is true.
        if (value == null)
            return true;
        if (value is ErrorValue2)
            return value;

        // The type code of the boxed value selects the handling: a bool is negated directly, and
        // numbers and dates are tested against zero.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
            return !(bool)value;

        double number;
        switch (typeCode)
        {
            case TypeCode.Double:
                number = (double)value;
                break;
            case TypeCode.DateTime:
                // A date becomes its serial number under the document's date system before the
                // zero test.
                number = FormatDetector.ToSerialDate((DateTime)value, this.Context.Document().Use1904DateSystem());
                break;
            default:
                // Any other type, including text, yields ErrorValue2.Value.
                return ErrorValue2.Value;
        }
        // True only for exactly zero; for example, 0.0 gives true and 3.5 gives false.
        return number == 0.0;
    }

    /// <summary>
    /// Takes three numbers: a probability in the inclusive range 0–1, a mean and a non-negative
    /// deviation. A probability of 1.5, for example, returns ErrorValue2.Num before the mean is
    /// evaluated.
    /// </summary>
    private object EvaluateThreeNumberFunction(DocumentNode node, Cell cell)
    {
        object value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double probability = (double)value;
        if (probability < 0.0 || probability > 1.0)
            return ErrorValue2.Num;

        value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[1], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double mean = (double)value;

        value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[2], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double deviation = (double)value;
        // A deviation of zero passes this check and is handed to ScaledNormalQuantile.
        if (deviation < 0.0)
            return ErrorValue2.Num;

        return StatisticsFunctions.ScaledNormalQuantile(probability, mean, deviation);
    }

    /// <summary>
    /// Takes x ≥ 0, lambda &gt; 0 and a third value whose non-zero test selects cumulative mode.
    /// Each argument is checked before the next one is evaluated.
    /// </summary>
    private object EvaluateIntegerFunction(DocumentNode node, Cell cell)
    {
        object value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double x = (double)value;
        if (x < 0.0)
            return ErrorValue2.Num;

        value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[1], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double lambda = (double)value;
        if (lambda <= 0.0)
            return ErrorValue2.Num;

        value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[2], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        bool cumulative = (double)value != 0.0;

        // The cast truncates x toward zero, so 2.9 is passed as 2.
        return MathFunctions.ExponentialWeight((int)x, lambda, cumulative);
    }

    /// <summary>
    /// Takes x, mean, a non-negative deviation and a flag that is cumulative when non-zero; x and
    /// the mean are unrestricted.
    /// </summary>
    private object EvaluateFourNumberFunction(DocumentNode node, Cell cell)
    {
        object value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double x = (double)value;

        value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[1], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double mean = (double)value;

        value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[2], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double deviation = (double)value;
        if (deviation < 0.0)
            return ErrorValue2.Num;

        value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[3], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        bool cumulative = (double)value != 0.0;

        return StatisticsFunctions.NormalDistribution(x, mean, deviation, cumulative);
    }

    /// <summary>
    /// The single argument goes to NormalCdf with no range check here.
    /// </summary>
    private object EvaluateUnaryNumberFunction(DocumentNode node, Cell cell)
    {
        object value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double number = (double)value;
        return StatisticsFunctions.NormalCdf(number);
    }

    /// <summary>
    /// The single argument goes to NormalQuantile; unlike EvaluateThreeNumberFunction, this method
    /// does not check that it lies between 0 and 1.
    /// </summary>
    private object EvaluateUnaryNumberOperation(DocumentNode node, Cell cell)
    {
        object value = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().Use1904DateSystem());
        if (!(value is double))
            return value;
        double number = (double)value;
        return StatisticsFunctions.NormalQuantile(number);
    }
}
