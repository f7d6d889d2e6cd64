internal partial class FormulaEvaluator7 {
#if MELLARIO_REPEAT_UNUSED // repeat of FormulaEvaluator7.Context (FormulaEvaluator7.cs)
    internal Workbook2 Context;
#endif
    private object EvaluateFiveValues(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;
        double third;
        object thirdResult;
        double fourth;
        object fourthResult;
        double fifth;
        object fifthResult;
        int count;

        count = node.Children().Count;
        if (node.Children() == null || count < 2 || count > 5) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Address());
        }
        firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
        if (firstResult is double)
        {
            first = (double)firstResult;
        }
        else
        {
            return firstResult;
        }
        secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
        if (secondResult is double)
        {
            second = (double)secondResult;
        }
        else
        {
            return secondResult;
        }
        third = 0;
        thirdResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().xip());
        if (thirdResult is double)
        {
            third = (double)thirdResult;
        }
        else
        {
            return thirdResult;
        }
        fourth = 0;
        if (count > 3)
        {
            fourthResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().xip());
            if (fourthResult is double)
            {
                fourth = (double)fourthResult;
            }
            else
            {
                return fourthResult;
            }
        }
        fifth = 0;
        if (count > 4)
        {
            fifthResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[4], cell), Context.Document().xip());
            if (fifthResult is double)
            {
                fifth = (double)fifthResult;
            }
            else
            {
                return fifthResult;
            }
            if (fifth != 0) {
                fifth = 1;
            }
        }
        return FinancialFunctions.FutureValue(first, second, third, fourth, fifth);
    }
    private object EvaluateFourValuesWithFlag(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;
        double third;
        object thirdResult;
        bool flag;
        object flagResult;
        int count;
        count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 4) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + cell.Address());
        }
        firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
        if (firstResult is double) {
            first = (double)firstResult;
        } else {
            return firstResult;
        }
        secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
        if (secondResult is double)
        {
            second = (double)secondResult;
        }
        else
        {
            return secondResult;
        }
        third = 0;
        thirdResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().xip());
        if (thirdResult is double)
        {
            third = (double)thirdResult;
        }
        else
        {
            return thirdResult;
        }
        flag = false;
        if (count > 3) {
            flagResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().xip());
            if (flagResult is double)
            {
                flag = (double)flagResult != 0;
            }
            else
            {
                return flagResult;
            }
        }
        return MathFunctions.EvaluateQuadFlag(first, second, third, flag);
    }
    private object EvaluateThreeValues(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;
        double third;
        object thirdResult;

        if (node.Children() == null || node.Children().Count != 3) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + cell.Address());
        }
        firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
        if (firstResult is double)
        {
            first = (double)firstResult;
        }
        else
        {
            return firstResult;
        }
        secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
        if (secondResult is double)
        {
            second = (double)secondResult;
        }
        else
        {
            return secondResult;
        }
        third = 0;
        thirdResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().xip());
        if (thirdResult is double)
        {
            third = (double)thirdResult;
        }
        else
        {
            return thirdResult;
        }
        return MathFunctions.EvaluateTriple(first, second, third);
    }
    private object EvaluateFourValuesFromArray(DocumentNode node, Cell cell) {
        int count;
        double[] values;
        int index;
        object result;

        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Address());
        }
        count = node.Children().Count;
        if (count != 4)
        {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Address());
        }
        values = new double[count];
        for (index = 0; index < count; index++)
        {
            result = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[index], cell), Context.Document().xip());
            if (result is double)
            {
                values[index] = (double)result;
            }
            else {
                return result;
            }
        }
        return MathFunctions.EvaluateIntPair((int)values[0], (int)values[1], values[2], values[3] != 0);
    }
    private object EvaluateThreeValuesFromArray(DocumentNode node, Cell cell) {
        int count;
        double[] values;
        int index;
        object result;

        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.Address());
        }
        count = node.Children().Count;
        if (count != 3)
        {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.Address());
        }
        values = new double[count];
        for (index = 0; index < count; index++)
        {
            result = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[index], cell), Context.Document().xip());
            if (result is double)
            {
                values[index] = (double)result;
            }
            else {
                return result;
            }
        }
        return MathFunctions.EvaluatePairFlag(values[0], values[1], values[2] != 0);
    }
    private object EvaluateFiveValuesAlternate(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;
        double third;
        object thirdResult;
        double fourth;
        object fourthResult;
        double fifth;
        object fifthResult;
        int count;

        count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 5) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Address());
        }
        firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
        if (firstResult is double) {
            first = (double)firstResult;
        } else {
            return firstResult;
        }
        secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
        if (secondResult is double)
        {
            second = (double)secondResult;
        }
        else
        {
            return secondResult;
        }
        third = 0;
        thirdResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().xip());
        if (thirdResult is double)
        {
            third = (double)thirdResult;
        }
        else
        {
            return thirdResult;
        }
        fourth = 0;
        if (count > 3)
        {
            fourthResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().xip());
            if (fourthResult is double)
            {
                fourth = (double)fourthResult;
            }
            else
            {
                return fourthResult;
            }
        }
        fifth = 1;
        if (count > 4)
        {
            fifthResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[4], cell), Context.Document().xip());
            if (fifthResult is double)
            {
                fifth = (double)fifthResult;
            }
            else
            {
                return fifthResult;
            }
        }
        return MathFunctions.ClampedEvaluation(first, second, third, fourth, fifth);
    }

    private object EvaluateFiveValuesOrdered(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;
        double third;
        object thirdResult;
        double fourth;
        object fourthResult;
        double fifth;
        object fifthResult;
        int count;
        count = node.Children().Count;
        if (node.Children() == null || count < 3 || count > 5) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Address());
        }
        firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
        if (firstResult is double) {
            first = (double)firstResult;
        } else {
            return firstResult;
        }
        secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
        if (secondResult is double)
        {
            second = (double)secondResult;
        }
        else
        {
            return secondResult;
        }
        third = 0;
        thirdResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().xip());
        if (thirdResult is double)
        {
            third = (double)thirdResult;
        }
        else
        {
            return thirdResult;
        }
        fourth = 0;
        if (count > 3)
        {
            fourthResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().xip());
            if (fourthResult is double)
            {
                fourth = (double)fourthResult;
            }
            else
            {
                return fourthResult;
            }
        }
        fifth = 1;
        if (count > 4)
        {
            fifthResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[4], cell), Context.Document().xip());
            if (fifthResult is double)
            {
                fifth = (double)fifthResult;
            }
            else
            {
                return fifthResult;
            }
        }
        return MathFunctions.EvaluateQuintuple(first, second, third, fourth, fifth);
    }
    private object EvaluateThreeValuesWithInt(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;
        double third;
        object thirdResult;
        int count;
        count = node.Children().Count;
        if (node.Children() == null) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Address());
        }
        if (count == 3) {
            firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
            if (firstResult is double) {
                first = (double)firstResult;
            } else {
                return firstResult;
            }
            second = 0;
            secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
            if (secondResult is double)
            {
                second = (double)secondResult;
            }
            else
            {
                return secondResult;
            }
            third = 0;
            thirdResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().xip());
            if (thirdResult is double)
            {
                third = (double)thirdResult;
            }
            else
            {
                return thirdResult;
            }
            return MathFunctions.EvaluateMixedCount(first, second, (int)third);
        }
        throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Address());
    }
    private object EvaluateTwoValuesPair(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;
        int count;
        count = node.Children().Count;
        if (node.Children() == null) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Address());
        }
        if (count == 2) {
            firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
            if (firstResult is double) {
                first = (double)firstResult;
            } else {
                return firstResult;
            }
            second = 0;
            secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
            if (secondResult is double)
            {
                second = (double)secondResult;
            }
            else
            {
                return secondResult;
            }
            return MathFunctions.EvaluatePairSimple(first, second);
        }
        throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Address());
    }
    private object EvaluateTwoValuesFromArray(DocumentNode node, Cell cell) {
        double first;
        object firstResult;
        double second;
        object secondResult;

        if (node.Children() == null) {
            throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.Address());
        }
        if (node.Children().Count == 2)
        {
            firstResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
            if (firstResult is double)
            {
                first = (double)firstResult;
            }
            else
            {
                return firstResult;
            }
            second = 0;
            secondResult = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
            if (secondResult is double)
            {
                second = (double)secondResult;
            }
            else
            {
                return secondResult;
            }
            return MathFunctions.EvaluateBounded(first, second);
        }
        throw new CriteriaException(StatusCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.Address());
    }
}
