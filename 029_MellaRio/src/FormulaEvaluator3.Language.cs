/*
 * Evaluates a group of worksheet functions from a parsed formula node. Each method reads argument
 * nodes from the node's pdj() list and evaluates them recursively through Evaluate against the
 * current cell. It then reduces the results to a double, a bool, an ErrorValue2, or null. Several
 * methods pass the workbook's xga() value from Context2.BookModel() into value or date
 * conversions. EvaluateIsFunction fills the shared static FunctionTable.azhx table on its first
 * call, and later calls reuse it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
        /// <summary>
        /// Reads four required arguments in order, then up to two optional ones. After
        /// FormatCellText, the first argument that is not a double is returned unchanged and no
        /// later argument is evaluated, so an error in an early argument wins over later ones.
        /// Validated values go to FinancialFunctions.iie.
        /// </summary>
        private object EvaluatePeriodicPayment(FormulaNode2 node, Cell3 cell)
        {
            // argCount alone decides whether the fifth and sixth arguments are read; when they are
            // absent they stay at 0.0.
            int argCount = node.pdj().Count;
            object value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.pdj()[0], cell), this.Context2.BookModel().xga());
            if (!(value is double))
            {
                return value;
            }
            double rate = (double)value;
            value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.pdj()[1], cell), this.Context2.BookModel().xga());
            if (!(value is double))
            {
                return value;
            }
            double period = (double)value;
            value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.pdj()[2], cell), this.Context2.BookModel().xga());
            if (!(value is double))
            {
                return value;
            }
            double periodCount = (double)value;
            // The period must lie in 1..periodCount, and this is checked before the fourth
            // argument is evaluated. For example, period 0, or period 13 with periodCount 12,
            // gives NUM.
            if ((period < 1.0) || (period > periodCount))
            {
                return ErrorValue2.NUM;
            }
            value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.pdj()[3], cell), this.Context2.BookModel().xga());
            if (!(value is double))
            {
                return value;
            }
            double presentValue = (double)value;
            double futureValue = 0.0;
            double paymentType = 0.0;
            // The sixth argument is read only when a fifth exists, because the arguments are
            // positional.
            if (argCount > 4)
            {
                value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.pdj()[4], cell), this.Context2.BookModel().xga());
                if (!(value is double))
                {
                    return value;
                }
                futureValue = (double)value;
                if (argCount > 5)
                {
                    value = CellValueHelpers.FormatCellText(this.Evaluate((FormulaNode2)node.pdj()[5], cell), this.Context2.BookModel().xga());
                    if (!(value is double))
                    {
                        return value;
                    }
                    paymentType = (double)value;
                }
            }
            // Only a negative payment type is rejected, so any non-negative value, including a
            // fraction such as 0.5, is passed on to iie.
            if (paymentType < 0.0)
            {
                return ErrorValue2.NUM;
            }

            return FinancialFunctions.iie(rate, period, periodCount, presentValue, futureValue, paymentType);
        }
        /// <summary>
        /// Expects the first argument to evaluate to an array of row arrays. The first cell of the
        /// first row becomes firstCashFlow, and the remaining flows are collected into arrayCFs.
        /// Both are passed, with a guess, to StatisticsCalculator.
        /// </summary>
        private object EvaluateIrr(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object values = this.Evaluate(tokenR, cell);
            // A scalar first argument never reaches the calculation: the result is always an
            // error, picked from the types of the first and second arguments.
            if (!(values is Array))
            {
                if (values is ErrorValue2)
                {
                    return values;
                }
                if (!(values is double))
                {
                    return ErrorValue2.VALUE;
                }
                if (node.pdj().Count <= 1)
                {
                    return ErrorValue2.NUM;
                }
                tokenR = (FormulaNode2)node.pdj()[1];
                object guessValue = this.Evaluate(tokenR, cell);
                if (!(guessValue is double))
                {
                    if (guessValue is ErrorValue2)
                    {
                        return guessValue;
                    }
                    return ErrorValue2.VALUE;
                }
                // The test holds for guesses of about -1 or less. For example, a guess of -1 gives
                // VALUE, while -0.5 falls through to NUM.
                if ((double)guessValue + 1.0 <= double.Epsilon)
                {
                    return ErrorValue2.VALUE;
                }
                return ErrorValue2.NUM;
            }
            Array rows = (Array)values;
            object firstRow = rows.GetValue(0);
            if (!(firstRow is Array))
            {
                return ErrorValue2.NUM;
            }
            object firstElement = CellValueHelpers.FormatCellText(((Array)firstRow).GetValue(0), this.Context2.BookModel().xga());
            if (!(firstElement is double))
            {
                return firstElement;
            }
            double firstCashFlow = (double)firstElement;
            ArrayList cfs = new ArrayList();
            // With a single row, flows are read across that row starting at index 1. Null cells
            // are skipped, and a non-double after formatting is returned as is. For example, row
            // {-100, 30, null, 80} gives firstCashFlow -100 and cfs {30, 80}.
            if (rows.Length <= 1)
            {
                Array row = (Array)rows.GetValue(0);
                for (int i = 1; i < row.Length; i++)
                {
                    object element = row.GetValue(i);
                    if (element == null)
                    {
                        continue;
                    }
                    element = CellValueHelpers.FormatCellText(element, this.Context2.BookModel().xga());
                    if (!(element is double))
                    {
                        return element;
                    }
                    cfs.Add(element);
                }
            }
            else
            {
                // With several rows, column 0 of each row from row 1 down is read, skipping
                // entries that are not arrays and null cells. Errors are returned, and doubles are
                // added. DateTime values are added as serials from DateConverter.asia. Any other
                // type, such as text or bool, is dropped without error.
                for (int i = 1; i < rows.Length; i++)
                {
                    Array row = rows.GetValue(i) as Array;
                    if (row == null)
                    {
                        continue;
                    }
                    object element = row.GetValue(0);
                    if (element == null)
                    {
                        continue;
                    }
                    if (element is ErrorValue2)
                    {
                        return element;
                    }
                    switch (Type.GetTypeCode(element.GetType()))
                    {
                        case TypeCode.Double:
                            cfs.Add(element);
                            break;
                        case TypeCode.DateTime:
                            cfs.Add((object)DateConverter.asia((DateTime)element, this.Context2.BookModel().xga()));
                            break;
                    }
                }
            }
            // At least one flow besides firstCashFlow is required.
            if (cfs.Count < 1) {
                return ErrorValue2.NUM;
			}
            // ToArray(typeof(double)) needs every entry to be a boxed double, which both
            // collection branches ensure.
            double[] arrayCFs = (double[])cfs.ToArray(typeof(double));
            // The default guess is 0.1. The second argument replaces it only when it evaluates to
            // a double; any other result is ignored here, unlike in the scalar branch above.
            double Guess = 0.1;
            if (node.pdj().Count > 1)
            {
                tokenR = (FormulaNode2)node.pdj()[1];
                object guessObj = this.Evaluate(tokenR, cell);
                if (guessObj is double)
                {
                    Guess = (double)guessObj;
                }
            }
            StatisticsCalculator calculator = new StatisticsCalculator();
            return calculator.__n5feceb66ffc86f38d952786c(firstCashFlow, arrayCFs, Guess);
        }
        /// <summary>
        /// An error result is handed to FormulaUtilities.IsStructural and an object[][] result to
        /// ConvertNested; every other result, including null, gives false.
        /// </summary>
        private object EvaluateStructureCheck(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object objA = this.Evaluate(tokenR, cell);
            if (objA is ErrorValue2)
            {
                return FormulaUtilities.IsStructural((ErrorValue2)objA);
            }
            if (objA is object[][])
            {
                return FormulaUtilities.ConvertNested((object[][])objA);
            }
            return false;
        }
        /// <summary>
        /// The second argument is evaluated only when the first yields one of the seven listed
        /// errors. Otherwise the first result is returned and the second argument is never
        /// evaluated, including for any ErrorValue2 not listed.
        /// </summary>
        private object EvaluateIfError(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object objA = this.Evaluate(tokenR, cell);
            if (objA is ErrorValue2)
            {
                switch ((ErrorValue2)objA)
                {
                    case ErrorValue2.NULL:
                    case ErrorValue2.NA:
                    case ErrorValue2.DIV0:
                    case ErrorValue2.REF:
                    case ErrorValue2.NUM:
                    case ErrorValue2.NAME:
                    case ErrorValue2.VALUE:
                        tokenR = (FormulaNode2)node.pdj()[1];
                        return this.Evaluate(tokenR, cell);
                }
            }
            return objA;
        }
        /// <summary>
        /// Any array result yields true before errors are inspected. NA is absent from the case
        /// list, so NA yields false, as does every non-error value.
        /// </summary>
        private object EvaluateIsErr(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object objA = this.Evaluate(tokenR, cell);
            if (objA is Array)
            {
                return true;
            }
            if (!(objA is ErrorValue2))
            {
                return false;
            }
            switch ((ErrorValue2)objA)
            {
                case ErrorValue2.NULL:
                case ErrorValue2.DIV0:
                case ErrorValue2.REF:
                case ErrorValue2.NUM:
                case ErrorValue2.NAME:
                case ErrorValue2.VALUE:
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Only NA gives true; arrays and all non-error values give false.
        /// </summary>
        private object EvaluateIsNA(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object objA = this.Evaluate(tokenR, cell);
            if (objA is ErrorValue2)
            {
                return ((ErrorValue2)objA == ErrorValue2.NA);
            }
            return false;
        }
        /// <summary>
        /// Null gives false, and arrays are delegated to JaggedArrayZalnenor.FlagTypedElements. A
        /// scalar is true only for a double or a DateTime, so numeric text and bools give false.
        /// </summary>
        private object EvaluateIsNumber(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object o = this.Evaluate(tokenR, cell);
            if (o == null)
            {
                return false;
            }
            if (o is Array)
            {
                return JaggedArrayZalnenor.FlagTypedElements(o);
            }
            TypeCode tc = Type.GetTypeCode(o.GetType());
            switch (tc)
            {
                case TypeCode.Double:
                case TypeCode.DateTime:
                    return true;
            }
            return false;
        }
        /// <summary>
        /// The choice rests on the first byte of the argument node's pdh(). For 0x11 the argument
        /// is evaluated and its result returned. For 0x15 the count of the argument's own child
        /// nodes is returned as an int, not a double. Any other byte gives 1.0 without evaluating
        /// the argument.
        /// </summary>
        private object EvaluateOperandCount(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            byte refClass = tokenR.pdh()[0];
            switch (refClass)
            {
                case 0x11:
                    return this.Evaluate(tokenR, cell);
                case 0x15:
                    return tokenR.pdj().Count;
            }
            return 1.0;
        }
        /// <summary>
        /// The argument is evaluated before the node's pdg() string is looked up, so it runs even
        /// when the lookup fails. A null or unknown string yields null, and a known one maps to an
        /// index from 0 to 7 that selects the test.
        /// </summary>
        private object EvaluateIsFunction(FormulaNode2 node, Cell3 cell)
        {
            string typeString = null;
            int stringKey = 1;
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object resultA = this.Evaluate(tokenR, cell);
            typeString = node.pdg();
            if (typeString == null)
            {
                return null;
            }
            // The table is filled in a local dictionary and assigned only after all eight keys are
            // added, so a reader of azhx never sees a partly built table.
            if (FunctionTable.azhx == null)
            {
                Dictionary<string, int> temp = new Dictionary<string, int>(8);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
                temp.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
                FunctionTable.azhx = temp;
            }
            int num;
            if (!FunctionTable.azhx.TryGetValue(typeString, out num))
            {
                return null;
            }
            switch (num)
            {
                // Errors propagate unchanged, and null gives false; otherwise the result is true
                // only for a bool.
                case 0:
                    if (resultA is ErrorValue2)
                    {
                        return resultA;
                    }
                    if (resultA == null)
                    {
                        return false;
                    }
                    return resultA is bool;

                // Cases 1 to 6 pair CellValueConverter methods, where the odd-numbered case of
                // each pair calls them without the workbook's xga() value and the even-numbered
                // case passes it.
                case 1:
                    return CellValueConverter.aofd(resultA);

                case 2:
                    return CellValueConverter.aofe(resultA);

                case 3:
                    return CellValueConverter.aofd(resultA, this.Context2.BookModel().xga());

                case 4:
                    return CellValueConverter.aofe(resultA, this.Context2.BookModel().xga());

                case 5:
                    return CellValueConverter.aofc(resultA);

                case 6:
                    return CellValueConverter.aofc(resultA, this.Context2.BookModel().xga());

                case 7:
                    return CellValueConverter.aofb(resultA);
            }
            return null;
        }
        /// <summary>
        /// Only a null result counts as blank, so an empty string or 0.0 gives false.
        /// </summary>
        private object EvaluateIsBlank(FormulaNode2 node, Cell3 cell)
        {
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object resultA = this.Evaluate(tokenR, cell);
            if (resultA == null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Null gives 0.0, errors propagate, and non-strings give VALUE. A string is parsed with
        /// DateTime.Parse in the current culture and converted with DateConverter.asia using the
        /// workbook's xga(). The result is floored to drop the time of day.
        /// </summary>
        private object EvaluateDateValue(FormulaNode2 node, Cell3 cell)
        {
            string StrValue = null;
            object newVal = null;
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object resultA = this.Evaluate(tokenR, cell);
            if (resultA == null)
            {
                return 0.0;
            }
            if (resultA is ErrorValue2)
            {
                return resultA;
            }
            TypeCode typeType = Type.GetTypeCode(resultA.GetType());
            if (typeType != TypeCode.String)
            {
                return ErrorValue2.VALUE;
            }
            StrValue = (string)resultA;
            try
            {
                DateTime parsed = DateTime.Parse(StrValue);
                // For example, a serial of 45000.75 becomes 45000; a serial of 0 or less gives
                // VALUE.
                double serial = Math.Floor(DateConverter.asia(parsed, this.Context2.BookModel().xga()));
                if (serial <= 0.0)
                {
                    newVal = ErrorValue2.VALUE;
                }
                else
                {
                    newVal = serial;
                }
            }
            catch
            {
                newVal = ErrorValue2.VALUE;
            }
            return newVal;
        }
        /// <summary>
        /// Follows the same validation path as EvaluateDateValue but keeps only the fraction of the
        /// serial.
        /// </summary>
        private object EvaluateTimeValue(FormulaNode2 node, Cell3 cell)
        {
            string StrValue = null;
            double intObj = 0;
            object newVal = null;
            FormulaNode2 tokenR = (FormulaNode2)node.pdj()[0];
            object resultA = this.Evaluate(tokenR, cell);
            if (resultA == null)
            {
                return 0.0;
            }
            if (resultA is ErrorValue2)
            {
                return resultA;
            }
            TypeCode typeType = Type.GetTypeCode(resultA.GetType());
            if (typeType != TypeCode.String)
            {
                return ErrorValue2.VALUE;
            }
            StrValue = (string)resultA;
            try
            {
                DateTime parsed = DateTime.Parse(StrValue);
                intObj = DateConverter.asia(parsed, this.Context2.BookModel().xga());
                if (intObj <= 0.0)
                {
                    newVal = ErrorValue2.VALUE;
                }
                else
                {
                    // The cast to int truncates toward zero, and values of 0 or less were already
                    // rejected, so this leaves the fractional part. For example, 45000.75 gives
                    // 0.75.
                    newVal = intObj - ((int)intObj);
                }
            }
            catch
            {
                newVal = ErrorValue2.VALUE;
            }
            return newVal;
        }
}
