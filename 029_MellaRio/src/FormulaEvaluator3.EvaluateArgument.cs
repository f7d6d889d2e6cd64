// Written from its callers: the LARGE/SMALL, SUBSTITUTE and SUBTOTAL workers the dispatch of
// FormulaEvaluator3.Evaluate names (cases 180/281, 290, 291), ported from the twin bodies of FormulaEvaluator7.EvaluateNode
// (EvaluateNode(.., bool), EvaluateSubstitute, EvaluateArrayFunction2) with the names of FormulaEvaluator3's members.
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
    private object EvaluateArgument(DocumentNode node, Cell cell, bool largest)
    {
        if (node.Children() != null && node.Children().Count == 2)
        {
            DocumentNode valuesNode = (DocumentNode)node.Children()[0];
            object values = this.EvaluateToken(valuesNode, cell);
            if (values != null)
            {
                if (values is ErrorValue2)
                {
                    return values;
                }
                if (values is CellAnchor)
                {
                    CellAnchor anchor = (CellAnchor)values;
                    values = this.EvaluateNode(node, this.Context.Sheets().rgm(anchor.SheetIndex), cell, anchor.Range.abqk, anchor.Range.abql, anchor.Range.abqm, anchor.Range.abqn, false, true);
                }
            }
            DocumentNode rankNode = (DocumentNode)node.Children()[1];
            object rank = this.EvaluateToken(rankNode, cell);
            if (rank is ErrorValue2)
            {
                return rank;
            }
            if (values is object[][])
            {
                object[][] rows = (object[][])values;
                if (!(rank is double))
                {
                    return ErrorValue2.Value;
                }
                int position;
                if (largest)
                {
                    position = (int)ValueConverter.ToDouble(rank);
                }
                else
                {
                    position = (int)Math.Ceiling(ValueConverter.ToDouble(rank));
                }
                if (position <= 0)
                {
                    return ErrorValue2.Num;
                }
                object[] firstRow = rows[0];
                SortedDoubleList sorted = new SortedDoubleList(position, !largest);
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    if (rows[rowIndex] == null)
                    {
                        continue;
                    }
                    for (int columnIndex = 0; columnIndex < firstRow.Length; columnIndex++)
                    {
                        object item = rows[rowIndex][columnIndex];
                        if (item is double)
                        {
                            sorted.Insert((double)item);
                        }
                    }
                }
                if (sorted.count >= position)
                {
                    return sorted[position - 1];
                }
                return ErrorValue2.Num;
            }
            if (!(values is double))
            {
                return ErrorValue2.Num;
            }
            if (!(rank is double))
            {
                return ErrorValue2.Num;
            }
            int single;
            if (largest)
            {
                single = (int)ValueConverter.ToDouble(rank);
            }
            else
            {
                single = (int)Math.Ceiling(ValueConverter.ToDouble(rank));
            }
            if (single != 1)
            {
                return ErrorValue2.Num;
            }
            return values;
        }
        throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + cell.Context().Document().SheetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + cell.Address());
    }


    private object EvaluateArrayFunction2(DocumentNode node, Cell cell)
    {
        DocumentNode functionNode = (DocumentNode)node.Children()[0];
        object result = this.EvaluateToken(functionNode, cell);
        result = FormulaHelper.ParseNumericText(result, this.Context.Document().xip());
        if (result is ErrorValue2)
        {
            return result;
        }
        int function = (int)ValueConverter.ToDouble(result);
        bool skipHidden = false;
        if (function > 111 || function < 1)
        {
            return ErrorValue2.Value;
        }
        if (function >= 100)
        {
            skipHidden = true;
        }
        function %= 100;
        if (function > 11)
        {
            return ErrorValue2.Value;
        }
        ArrayList numbers = new ArrayList();
        int count = 0;
        for (int i = 1; i < node.Children().Count; i++)
        {
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            Worksheet2 sheet = null;
            object argument = this.EvaluateToken((DocumentNode)node.Children()[i], cell);
            if (argument == null)
            {
                continue;
            }
            if (argument is CellAnchor)
            {
                CellAnchor anchor = (CellAnchor)argument;
                sheet = this.Context.Sheets().rgm(anchor.SheetIndex);
                firstRow = anchor.Range.abqk;
                firstColumn = anchor.Range.abqm;
                lastRow = anchor.Range.abql;
                lastColumn = anchor.Range.abqn;
            }
            if (sheet != null)
            {
                Allocator allocator = sheet.Context();
                for (int row = firstRow; row <= lastRow; row++)
                {
                    Track rowInfo = allocator.Cells().EnsureBlock(row);
                    if (rowInfo == null)
                    {
                        continue;
                    }
                    if (skipHidden && rowInfo.IsSelected())
                    {
                        continue;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        Cell current = allocator.GetCellOrCreate(row, column);
                        if (current == null)
                        {
                            continue;
                        }
                        if (current.IsRecord() && current.Text().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
                        {
                            continue;
                        }
                        object value = this.WriteRecord(current);
                        if (value == null)
                        {
                            continue;
                        }
                        if (value is ErrorValue2)
                        {
                            return value;
                        }
                        switch (function)
                        {
                            case 2:
                                if (value is double || value is DateTime)
                                {
                                    count++;
                                }
                                break;
                            case 3:
                                count++;
                                break;
                            default:
                                if (value is double)
                                {
                                    numbers.Add(value);
                                }
                                else if (value is DateTime)
                                {
                                    numbers.Add(FormatDetector.ToSerialDate((DateTime)value, this.Context.Document().xip()));
                                }
                                break;
                        }
                    }
                }
                continue;
            }
            if (argument is ErrorValue2)
            {
                return argument;
            }
            switch (function)
            {
                case 2:
                    if (argument is double || argument is DateTime)
                    {
                        count++;
                    }
                    break;
                case 3:
                    count++;
                    break;
                default:
                    if (argument is double)
                    {
                        numbers.Add(argument);
                        break;
                    }
                    if (argument is DateTime)
                    {
                        numbers.Add(FormatDetector.ToSerialDate((DateTime)argument, this.Context.Document().xip()));
                        break;
                    }
                    if (argument is double[][])
                    {
                        double[][] matrix = (double[][])argument;
                        int width = matrix[0].Length;
                        for (int rowIndex = 0; rowIndex < matrix.Length; rowIndex++)
                        {
                            if (matrix[rowIndex] == null)
                            {
                                continue;
                            }
                            for (int columnIndex = 0; columnIndex < width; columnIndex++)
                            {
                                numbers.Add(matrix[rowIndex][columnIndex]);
                            }
                        }
                    }
                    if (argument is object[][])
                    {
                        object[][] items = (object[][])argument;
                        for (int rowIndex = 0; rowIndex < items.Length; rowIndex++)
                        {
                            object[] itemRow = items[rowIndex];
                            for (int columnIndex = 0; columnIndex < itemRow.Length; columnIndex++)
                            {
                                object item = itemRow[columnIndex];
                                if (item == null)
                                {
                                    continue;
                                }
                                if (item is ErrorValue2)
                                {
                                    return item;
                                }
                                if (item is double)
                                {
                                    numbers.Add(item);
                                }
                                else if (item is DateTime)
                                {
                                    numbers.Add(FormatDetector.ToSerialDate((DateTime)item, this.Context.Document().xip()));
                                }
                            }
                        }
                    }
                    break;
            }
        }
        if (function == 2 || function == 3)
        {
            return (double)count;
        }
        double[] data = (double[])numbers.ToArray(typeof(double));
        switch (function)
        {
            case 1:
                return DistributionMath.Mean(data);
            case 4:
                return DistributionMath.Maximum(data);
            case 5:
                return DistributionMath.Minimum(data);
            case 6:
                return DistributionMath.Product(data);
            case 7:
                return DistributionMath.SampleStandardDeviation(data);
            case 8:
                return DistributionMath.PopulationStandardDeviation(data);
            case 9:
                return DistributionMath.Sum(data);
            case 10:
                return DistributionMath.SampleVariance(data);
            case 11:
                return DistributionMath.PopulationVariance(data);
            default:
                return ErrorValue2.Value;
        }
    }

    private object EvaluateTextFunction(DocumentNode node, Cell cell)
    {
        DocumentNode argumentNode = (DocumentNode)node.Children()[0];
        object value = this.EvaluateToken(argumentNode, cell);
        value = FormulaHelper.ToStringValue(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string text = value.ToString();
        argumentNode = (DocumentNode)node.Children()[1];
        value = this.EvaluateToken(argumentNode, cell);
        value = FormulaHelper.ToStringValue(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string oldText = value.ToString();
        argumentNode = (DocumentNode)node.Children()[2];
        value = this.EvaluateToken(argumentNode, cell);
        value = FormulaHelper.ToStringValue(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string newText = value.ToString();
        if (node.Children().Count == 3)
        {
            if (oldText.Length == 0)
            {
                return text;
            }
            return text.Replace(oldText, newText);
        }
        argumentNode = (DocumentNode)node.Children()[3];
        value = this.EvaluateToken(argumentNode, cell);
        if (value != null && value is bool)
        {
            return ErrorValue2.Value;
        }
        value = FormulaHelper.ParseNumericText(value, this.Context.Document().xip());
        if (value is ErrorValue2)
        {
            return value;
        }
        int instance = (int)ValueConverter.ToDouble(value);
        if (instance <= 0)
        {
            return ErrorValue2.Value;
        }
        if (oldText.Length == 0)
        {
            return text;
        }
        int position = 0;
        for (int found = 0; found < instance; found++)
        {
            int index = text.IndexOf(oldText, position);
            if (index == -1)
            {
                return text;
            }
            position = index + oldText.Length;
        }
        return text.Substring(0, position - oldText.Length) + newText + text.Substring(position);
    }
}
