/*
 * Evaluates several worksheet functions that each receive a parse node whose children are argument
 * tokens and a cell that supplies the worksheet name and address for errors. Each method checks
 * the argument count, evaluates each child through EvaluateToken, and returns either a computed
 * value or an ErrorValue2. Average reads and resets the shared CurrentIndex field when weighting
 * its count. The trigonometric methods convert their single argument with the document's 1904 date
 * setting before applying System.Math.
 */
using System;

/// <summary>
/// Evaluates worksheet functions of a formula.
/// </summary>
internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Checks whether all logical values among the arguments are true.
    /// </summary>
    /// <param name="ptg">The PTG.</param>
    /// <param name="state">The state.</param>
    /// <returns>Object.</returns>
    private object FirstMatchingValue(DocumentNode ptg, Cell state)
    {
        // One to thirty arguments are accepted. Zero or more than thirty raises
        // WrongArgumentCount, tagged with the sheet name and cell address separated by a
        // semicolon.
        if (ptg.Children().Count == 0 || ptg.Children().Count > 30)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        // count records how many arguments took part in the test, and result starts true until a
        // zero or false value clears it. For example, the arguments TRUE, 0, 5 give count 3 and
        // return false.
        int count = 0;
        bool result = true;
        for (int i = 0; i < ptg.Children().Count; i++)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[i];
            object obj = EvaluateToken(ptgObj, state);
            if (obj == null)
            {
                // A null value from a token whose first payload byte is 22 counts as false. Other
                // null values are skipped without being counted.
                if (ptgObj.Payload()[0] == 22)
                {
                    result = false;
                    count++;
                }

                continue;
            }

            // An error argument is returned at once, even after result has already become false.
            if (obj is ErrorValue2)
            {
                return obj;
            }

            // Once result is false, later non-error arguments are only counted and not inspected,
            // so arrays that come after it are not scanned.
            if (!result)
            {
                count++;
                continue;
            }

            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.Boolean:
                    if (!(bool)obj)
                    {
                        result = false;
                    }

                    count++;
                    break;
                case TypeCode.Int32:
                    if ((int)obj == 0)
                    {
                        result = false;
                    }

                    count++;
                    break;
                case TypeCode.Double:
                    if ((double)obj == 0)
                    {
                        result = false;
                    }

                    count++;
                    break;
                // Dates are counted but never change result.
                case TypeCode.DateTime:
                    count++;
                    break;
                // Strings are neither counted nor tested. If the token's first payload byte is not
                // 34 and FormulaHelper rejects it as printable, the function returns the Value
                // error.
                case TypeCode.String:
                    if (ptgObj.Payload()[0] != 34 && !FormulaHelper.IsPrintableByte(ptgObj.Payload()[0]))
                    {
                        return ErrorValue2.Value;
                    }

                    break;
                default:
                    // Only bool, int and double cells inside the jagged array are tested, and null
                    // rows and cells are skipped. The whole array adds at most one to count, and
                    // only if it held at least one such cell.
                    if (obj is Array)
                    {
                        Array rows = (Array)obj;
                        bool found = false;
                        for (int r = 0; r < rows.Length; r++)
                        {
                            Array row = (Array)rows.GetValue(r);
                            if (row == null)
                            {
                                continue;
                            }

                            for (int c = 0; c < row.Length; c++)
                            {
                                object value = row.GetValue(c);
                                if (value == null)
                                {
                                    continue;
                                }

                                if (value is ErrorValue2)
                                {
                                    return value;
                                }

                                // After a cell in this same array clears result, the remaining
                                // cells are still checked for errors but not tested further.
                                if (!result)
                                {
                                    continue;
                                }

                                switch (Type.GetTypeCode(value.GetType()))
                                {
                                    case TypeCode.Boolean:
                                        if (!(bool)value)
                                        {
                                            result = false;
                                        }

                                        found = true;
                                        break;
                                    case TypeCode.Int32:
                                        if ((int)value == 0)
                                        {
                                            result = false;
                                        }

                                        found = true;
                                        break;
                                    case TypeCode.Double:
                                        if ((double)value == 0)
                                        {
                                            result = false;
                                        }

                                        found = true;
                                        break;
                                }
                            }
                        }

                        if (found)
                        {
                            count++;
                        }
                    }

                    break;
            }
        }

        // If nothing was counted, for example when every argument was text, the result is the
        // Value error instead of true.
        if (count == 0)
        {
            return ErrorValue2.Value;
        }

        return result;
    }

    /// <summary>
    /// Calculates the average for a set of values.
    /// </summary>
    /// <param name="ptg">The ptgs.</param>
    /// <param name="state">The state.</param>
    /// <returns>Average.</returns>
    private object Average(DocumentNode ptg, Cell state)
    {
        // Average has no upper limit on arguments, but an empty call raises WrongArgumentCount.
        if (ptg.Children().Count == 0)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        double sum = 0;
        int count = 0;
        for (int i = 0; i < ptg.Children().Count; i++)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[i];
            object obj = EvaluateToken(ptgObj, state);
            // Null arguments are ignored and do not add to count.
            if (obj == null)
            {
                continue;
            }

            // Array cells contribute only when they are doubles or DateTimes, and ints or strings
            // inside arrays are ignored. Each contributing cell adds one to count.
            if (obj is Array)
            {
                Array rows = (Array)obj;
                for (int r = 0; r < rows.Length; r++)
                {
                    Array row = (Array)rows.GetValue(r);
                    for (int c = 0; c < row.Length; c++)
                    {
                        object value = row.GetValue(c);
                        if (value == null)
                        {
                            continue;
                        }

                        if (value is ErrorValue2)
                        {
                            return value;
                        }

                        if (value is double)
                        {
                            sum += (double)value;
                            count++;
                        }
                        else if (value is DateTime)
                        {
                            // Dates become serial numbers under the document's 1900 or 1904 system
                            // before they are summed.
                            sum += FormatDetector.ToSerialDate((DateTime)value, Context.Document().IsDate1904());
                            count++;
                        }
                    }
                }

                // CurrentIndex is reset after an array so that it does not change the weight of
                // the next scalar argument.
                CurrentIndex = 0;
                continue;
            }

            if (obj is ErrorValue2)
            {
                return obj;
            }

            // Scalars are coerced strictly unless the token's first payload byte is 11, 23, 29, 33
            // or 34. A token with no payload stays strict.
            bool strict = true;
            if (ptgObj.Payload() != null)
            {
                byte tokenId = ptgObj.Payload()[0];
                if (tokenId == 11 || tokenId == 23 || tokenId == 29 || tokenId == 33 || tokenId == 34)
                {
                    strict = false;
                }
            }

            obj = FormulaHelper.CoerceToNumber(Context, obj, strict);
            if (obj is ErrorValue2)
            {
                return obj;
            }

            sum += (double)obj;
            // A scalar adds CurrentIndex + 1 to count, so it is weighted by whatever index is
            // current when it is evaluated. With CurrentIndex at 0, the arguments 2 and 4 give sum
            // 6 and count 2, so the average is 3.
            count += (CurrentIndex + 1);
            CurrentIndex = 0;
        }

        // If nothing contributed, the result is the division-by-zero error instead of NaN.
        if (count == 0)
        {
            return ErrorValue2.Div0;
        }

        sum /= count;
        // CurrentIndex is cleared again so that the next evaluation starts from zero.
        CurrentIndex = 0;
        return sum;
    }

    /// <summary>
    /// Handles the cos.
    /// </summary>
    /// <param name="ptg">The PTG.</param>
    /// <param name="state">The state.</param>
    private object Cosine(DocumentNode ptg, Cell state)
    {
        // Exactly one argument is required, and any other count throws. ParseNumericText turns the
        // evaluated token into a number using the document's date system.
        object obj;
        if (ptg.Children().Count == 1)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[0];
            obj = FormulaHelper.ParseNumericText(EvaluateToken(ptgObj, state), Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        // Anything that did not become a double, such as an error value, is returned unchanged.
        // The input is taken in radians, as System.Math expects.
        if (obj is double)
        {
            return Math.Cos((double)obj);
        }
        return obj;
    }

    /// <summary>
    /// Handles the sin.
    /// </summary>
    /// <param name="ptg">The PTG.</param>
    /// <param name="state">The state.</param>
    private object Sine(DocumentNode ptg, Cell state)
    {
        // This uses the same single-argument check and numeric parsing as Cosine.
        object obj;
        if (ptg.Children().Count == 1)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[0];
            obj = FormulaHelper.ParseNumericText(EvaluateToken(ptgObj, state), Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        // A non-double result is passed through as it is, and a double is treated as radians.
        if (obj is double)
        {
            return Math.Sin((double)obj);
        }

        return obj;
    }

    /// <summary>
    /// Handles the acos.
    /// </summary>
    /// <param name="ptg">The PTG.</param>
    /// <param name="state">The state.</param>
    /// <returns>Object.</returns>
    private object ArcCosine(DocumentNode ptg, Cell state)
    {
        // Only one argument is allowed, and it is converted to a number before the domain check.
        object obj;
        double value;
        if (ptg.Children().Count == 1)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[0];
            obj = FormulaHelper.ParseNumericText(EvaluateToken(ptgObj, state), Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        if (obj is double)
        {
            value = (double)obj;
            // The arc cosine is defined only on [-1, 1]. An input of 1.5 returns the Num error,
            // and 1 returns 0.
            if (Math.Abs(value) > 1)
            {
                return ErrorValue2.Num;
            }

            return Math.Acos(value);
        }

        return obj;
    }

    /// <summary>
    /// Handles the asin.
    /// </summary>
    /// <param name="ptg">The PTG.</param>
    /// <param name="state">The state.</param>
    /// <returns>Object.</returns>
    private object ArcSine(DocumentNode ptg, Cell state)
    {
        // This shares the single-argument validation and parsing with ArcCosine.
        object obj;
        double value;
        if (ptg.Children().Count == 1)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[0];
            obj = FormulaHelper.ParseNumericText(EvaluateToken(ptgObj, state), Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        if (obj is double)
        {
            value = (double)obj;
            // Values outside [-1, 1] give the Num error before Math.Asin is called. For example,
            // -1 returns about -1.5708.
            if (value > 1.0 || value < -1.0)
            {
                return ErrorValue2.Num;
            }

            return Math.Asin((double)obj);
        }

        return obj;
    }

    /// <summary>
    /// Handles the SINH.
    /// </summary>
    /// <param name="ptg">The PTG.</param>
    /// <param name="state">The state.</param>
    /// <returns>Object.</returns>
    private object HyperbolicSine(DocumentNode ptg, Cell state)
    {
        // Exactly one argument is accepted, and it is parsed with the 1904 date setting.
        object obj;
        if (ptg.Children().Count == 1)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[0];
            obj = FormulaHelper.ParseNumericText(EvaluateToken(ptgObj, state), Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        // There is no range check here, so large magnitudes produce the infinities returned by
        // Math.Sinh.
        if (obj is double)
        {
            return Math.Sinh((double)obj);
        }

        return obj;
    }

    /// <summary>
    /// Handles the cosh.
    /// </summary>
    /// <param name="ptg">The PTG.</param>
    /// <param name="state">The state.</param>
    /// <returns>Object.</returns>
    private object HyperbolicCosine(DocumentNode ptg, Cell state)
    {
        // This uses the same one-argument validation and numeric parsing as the other
        // trigonometric handlers.
        object obj;
        if (ptg.Children().Count == 1)
        {
            DocumentNode ptgObj = (DocumentNode)ptg.Children()[0];
            obj = FormulaHelper.ParseNumericText(EvaluateToken(ptgObj, state), Context.Document().IsDate1904());
        }
        else
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + state.Context().Worksheet().Name() + ";" + state.Address());
        }

        // Math.Cosh is applied directly, so very large inputs give positive infinity instead of an
        // error value. A non-double result is returned unchanged.
        if (obj is double)
        {
            return Math.Cosh((double)obj);
        }
        return obj;
    }
}
