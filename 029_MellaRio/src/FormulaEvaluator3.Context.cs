using System;

using Spire.License;

using pl = Spire.License.EXTREMELIC;


using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet.Collections;


#if MELLARIO_NAMESPACE_UNUSED // namespace declared nowhere in MellaRio
using MellaRio.Core.Spreadsheet.Utilities;
#endif
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
#if MELLARIO_NAMESPACE_UNUSED // namespaces declared nowhere in MellaRio
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.PivotTable.Parsing;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Asian.XPhonetic;
#endif


internal partial class FormulaEvaluator3
{
#if MELLARIO_REPEAT_UNUSED // repeat of FormulaEvaluator3.Context (FormulaEvaluator3.cs)
    internal Workbook2 Context;
#endif

    private object EvaluateMaximum (DocumentNode node, Cell cell)
    {
        int key = 13;
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30)
        {
            throw new CriteriaException((StatusCode)5,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key) +cell.Context().aect().jvp()+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+cell.Address());
        }
        double result = 0d;
        bool isEmpty = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = EvaluateToken (child,cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int row = 0; row < rows.Length; row++)
                {
                    System.Array items = (System.Array)rows.GetValue(row);
                    if (items == null)
                    {
                        continue;
                    }
                    for (int column = 0; column < items.Length; column++)
                    {
                        object item = items.GetValue(column);
                        if (item == null || !(item is double))
                        {
                            continue;
                        }
                        double itemNumber = (double)item;
                        if (isEmpty)
                        {
                            result = itemNumber;
                            isEmpty = false;
                        }
                        else if (itemNumber > result)
                        {
                            result = itemNumber;
                        }
                    }
                }
                continue;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Boolean)
            {
                if (child.Payload() == null)
                {
                    continue;
                }
                byte tokenCode = child.Payload()[0];
                bool counted = (tokenCode >= 9 && tokenCode <= 14) || tokenCode == 29 || tokenCode == 33 || tokenCode == 34;
                if (!counted)
                {
                    continue;
                }
                if ((bool)value)
                {
                    if (result < 1d || isEmpty)
                    {
                        result = 1d;
                    }
                }
                else if (result < 0d)
                {
                    result = 0d;
                }
                isEmpty = false;
                continue;
            }
            double number;
            switch (typeCode)
            {
                case System.TypeCode.Double:
                    number = (double)value;
                    if (isEmpty)
                    {
                        result = number;
                        isEmpty = false;
                    }
                    else if (number > result)
                    {
                        result = number;
                    }
                    break;
                case System.TypeCode.DateTime:
                    number = (double)FormatDetector.ToSerialDate((System.DateTime)value,Context.Document().xip());
                    if (isEmpty)
                    {
                        result = number;
                        isEmpty = false;
                    }
                    else if (number > result)
                    {
                        result = number;
                    }
                    break;
                case System.TypeCode.String:
                    if (child.Payload() != null && child.Payload()[0] == 23)
                    {
                        return (ErrorValue2)8;
                    }
                    break;
            }
        }
        if (isEmpty)
        {
            return 0d;
        }
        return result;
    }
    private object EvaluateMinimum (DocumentNode node, Cell cell)
    {
        int key = 16;
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30)
        {
            throw new CriteriaException((StatusCode)5,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key) +cell.Context().aect().jvp()+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+cell.Address());
        }
        double result = 0d;
        bool isEmpty = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = EvaluateToken (child,cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int row = 0; row < rows.Length; row++)
                {
                    System.Array items = (System.Array)rows.GetValue(row);
                    if (items == null)
                    {
                        continue;
                    }
                    for (int column = 0; column < items.Length; column++)
                    {
                        object item = items.GetValue(column);
                        if (item == null || !(item is double))
                        {
                            continue;
                        }
                        double itemNumber = (double)item;
                        if (isEmpty)
                        {
                            result = itemNumber;
                            isEmpty = false;
                        }
                        else if (itemNumber < result)
                        {
                            result = itemNumber;
                        }
                    }
                }
                continue;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Boolean)
            {
                if (child.Payload() == null)
                {
                    continue;
                }
                byte tokenCode = child.Payload()[0];
                bool counted = (tokenCode >= 9 && tokenCode <= 14) || tokenCode == 29 || tokenCode == 33 || tokenCode == 34;
                if (!counted)
                {
                    continue;
                }
                if ((bool)value)
                {
                    if (result > 1d || isEmpty)
                    {
                        result = 1d;
                    }
                }
                else if (result > 0d)
                {
                    result = 0d;
                }
                isEmpty = false;
                continue;
            }
            double number;
            switch (typeCode)
            {
                case System.TypeCode.Double:
                    number = (double)value;
                    if (isEmpty)
                    {
                        result = number;
                        isEmpty = false;
                    }
                    else if (number < result)
                    {
                        result = number;
                    }
                    break;
                case System.TypeCode.DateTime:
                    number = (double)FormatDetector.ToSerialDate((System.DateTime)value,Context.Document().xip());
                    if (isEmpty)
                    {
                        result = number;
                        isEmpty = false;
                    }
                    else if (number < result)
                    {
                        result = number;
                    }
                    break;
                case System.TypeCode.String:
                    if (child.Payload() != null && child.Payload()[0] == 23)
                    {
                        return (ErrorValue2)8;
                    }
                    break;
            }
        }
        if (isEmpty)
        {
            return 0d;
        }
        return result;
    }
    private object ResolveOperand (DocumentNode node, Cell cell)
    {
        int key = 15;
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30)
        {
            throw new CriteriaException((StatusCode)5,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key) +cell.Context().aect().jvp()+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+cell.Address());
        }
        double result = 0d;
        bool isEmpty = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = EvaluateToken (child,cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int row = 0; row < rows.Length; row++)
                {
                    System.Array items = (System.Array)rows.GetValue(row);
                    if (items == null)
                    {
                        continue;
                    }
                    for (int column = 0; column < items.Length; column++)
                    {
                        object item = items.GetValue(column);
                        item = FormulaHelper.ToDoubleValue ( item,Context.Document().xip());
                        if (item is ErrorValue2)
                        {
                            return item;
                        }
                        double itemNumber = (double)item;
                        if (isEmpty)
                        {
                            result = itemNumber;
                            isEmpty = false;
                        }
                        else if (itemNumber > result)
                        {
                            result = itemNumber;
                        }
                    }
                }
                continue;
            }
            value = FormulaHelper.ToDoubleValue ( value,Context.Document().xip());
            if (value is ErrorValue2)
            {
                return value;
            }
            double number = (double)value;
            if (isEmpty)
            {
                result = number;
                isEmpty = false;
            }
            else if (number > result)
            {
                result = number;
            }
        }
        if (isEmpty)
        {
            return 0d;
        }
        return result;
    }
    private object ResolveMinimumOperand (DocumentNode node, Cell cell)
    {
        int key = 4;
        if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30)
        {
            throw new CriteriaException((StatusCode)5,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key) +cell.Context().aect().jvp()+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key)+cell.Address());
        }
        double result = 0d;
        bool isEmpty = true;
        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = EvaluateToken (child,cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int row = 0; row < rows.Length; row++)
                {
                    System.Array items = (System.Array)rows.GetValue(row);
                    if (items == null)
                    {
                        continue;
                    }
                    for (int column = 0; column < items.Length; column++)
                    {
                        object item = items.GetValue(column);
                        item = FormulaHelper.ToDoubleValue ( item,Context.Document().xip());
                        if (item is ErrorValue2)
                        {
                            return item;
                        }
                        double itemNumber = (double)item;
                        if (isEmpty)
                        {
                            result = itemNumber;
                            isEmpty = false;
                        }
                        else if (itemNumber < result)
                        {
                            result = itemNumber;
                        }
                    }
                }
                continue;
            }
            value = FormulaHelper.ToDoubleValue ( value,Context.Document().xip());
            if (value is ErrorValue2)
            {
                return value;
            }
            double number = (double)value;
            if (isEmpty)
            {
                result = number;
                isEmpty = false;
            }
            else if (number < result)
            {
                result = number;
            }
        }
        if (isEmpty)
        {
            return 0d;
        }
        return result;
    }
}
