// Written from its callers for MR249: the workers the dispatch of FormulaEvaluator7.13 names for cases 160 and 163
// (EvaluateFirstOperand, EvaluateOperands: IPMT), ported from the twin bodies FormulaPaser.Functions.ffluf.cs
// (EvaluateFirstArgument, EvaluateNumericSeries) with the names of FormulaEvaluator7's members.
using System;

internal partial class FormulaEvaluator7
{
    private object EvaluateFirstOperand(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = ResolveValue(argument, cell);
        return FormulaHelper.ToFlooredNumber(value, Context.Document().IsDate1904());
    }

    private object EvaluateOperands(DocumentNode node, Cell cell)
    {
        int nodeCount = node.Children().Count;
        object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double rate = (double)value;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double period = (double)value;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double periods = (double)value;

        if (period < 1d || period > periods)
            return ErrorValue2.Num;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
        if (!(value is double))
            return value;
        double presentValue = (double)value;

        double futureValue = 0d;
        double paymentType = 0d;
        if (nodeCount > 4)
        {
            value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(value is double))
                return value;
            futureValue = (double)value;

            if (nodeCount > 5)
            {
                value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[5], cell), Context.Document().IsDate1904());
                if (!(value is double))
                    return value;
                paymentType = (double)value;
            }
        }

        if (paymentType < 0d)
            return ErrorValue2.Num;

        return FinancialFunctions.InterestPayment(rate, period, periods, presentValue, futureValue, paymentType);
    }
}
