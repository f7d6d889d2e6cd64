/*
 * Implements string-in, string-out spreadsheet functions: a conditional pick between branches, a
 * cell lookup by row and column offset inside a range, reference normalisation with R/C conversion
 * and name lookup, a sign-aware floor, and a least-squares intercept. Each splits its argument
 * text with a parsing helper and evaluates pieces through ParseCellToken. Failures come back as an
 * afpl entry chosen by an index field, or as text from RecordTableEnumerator.b.
 * ExpandBracketedReferences splices evaluated pieces back into a formula, normalising each with
 * NormalizeLiteral; it raises afow while running and lowers it in finally.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string ResolveReference2(string A_0)
    {
        int num = 8;
        string text = "";
        double num2;
        // An argument with neither the argument separator nor a colon cannot hold a condition plus
        // a branch, so it yields afpl[afre]. An empty string skips this check and goes on to
        // parsing.
        if (A_0.Length > 0 && A_0.IndexOfAny(new char[]
        {
            ArgumentSeparator(),
            ':'
        }) == -1)
        {
            return this.afpl[this.afre];
        }
        string[] array = this.ParseCellRange(A_0);
        if (array.GetLength(0) < 2)
        {
            return this.afpl[this.afre];
        }
        try
        {
            text = this.ParseCellToken(array[0]);
            num2 = 0.0;
            // TryParse with NumberStyles.Any and a null provider uses the current culture. For a
            // condition of "2", num2 is 2, so the second part is evaluated and returned.
            if (text == this.TrueText || (double.TryParse(text, NumberStyles.Any, null, out num2) && num2 != 0.0))
            {
                return this.ParseCellToken(array[1]);
            }
            // An empty condition counts as false, like FalseText or zero. With three parts the
            // third is returned; with two parts the result is FalseText itself.
            if (text == this.FalseText || text.Length == 0 || (double.TryParse(text, NumberStyles.Any, null, out num2) && num2 == 0.0))
            {
                if (array.GetLength(0) == 3)
                {
                    return this.ParseCellToken(array[2]);
                }
                return this.FalseText;
            }
            // A condition that is neither true nor false but wraps text in afsh passes a matching
            // afpl entry through unchanged. With a single afsh the computed length is -1, so
            // Substring throws and the catch handles it.
            if (array[0].Contains(this.afsh))
            {
                int start = array[0].IndexOf(this.afsh) + 1;
                int end = array[0].LastIndexOf(this.afsh) - 1;
                string errorName = array[0].Substring(start, end - start + 1);
                string[] array2 = this.afpl;
                for (int i = 0; i < array2.Length; i++)
                {
                    if (errorName.Equals(array2[i]))
                    {
                        return array2[i];
                    }
                }
            }
            return RecordTableEnumerator.b("", num);
        }
        catch (Exception ex)
        {
            // When rethrowErrors is set and an error is recorded, that error is thrown; otherwise
            // the exception message becomes the returned value.
            if (this.rethrowErrors && LastError() != null)
            {
                throw LastError();
            }
            return ex.Message;
        }
    }

    /// <summary>
    /// Returns the value of the cell at a 1-based row and column offset inside a range. The second
    /// and third arguments default to 1 when absent.
    /// </summary>
    public string OffsetReference(string A_0)
    {
        int num = 3;
        string[] array = this.SplitDelimitedText(A_0);
        int num2 = array.GetLength(0);
        if (num2 > 3 || num2 == 0)
        {
            return this.afpl[this.ResultIndex];
        }
        string text = array[0];
        text = text.Replace(this.afsh, "");
        // The position of this text splits the range into its start cell and its end cell.
        int num7 = text.IndexOf(RecordTableEnumerator.b("", num));
        if (num7 == -1)
        {
            return this.afpl[this.ErrorIndex];
        }
        if (A_0.IndexOf(RecordTableEnumerator.b("", num)) > -1)
        {
            return RecordTableEnumerator.b("", num);
        }
        if (A_0.IndexOf(RecordTableEnumerator.b("", num)) > -1)
        {
            return RecordTableEnumerator.b("", num);
        }
        string text2 = this.EscapeExclamation(text);
        double num3;
        int num8;
        if (num2 == 1)
        {
            num8 = 1;
        }
        else if (double.TryParse(this.ParseCellToken(array[1]), NumberStyles.Integer, null, out num3))
        {
            // NumberStyles.Integer rejects fractions such as "2.5", which then becomes the -1
            // marker. An explicit -1 is treated the same way.
            num8 = (int)num3;
        }
        else
        {
            num8 = -1;
        }
        int num9;
        if (num2 <= 2)
        {
            num9 = 1;
        }
        else if (double.TryParse(this.ParseCellToken(array[2]), NumberStyles.Integer, null, out num3))
        {
            num9 = (int)num3;
        }
        else
        {
            num9 = -1;
        }
        if (num8 == -1 || num9 == -1)
        {
            return RecordTableEnumerator.b("", num);
        }
        int num4 = this.ParseIndexSuffix(text.Substring(0, num7));
        int num5 = this.ParseIndexSuffix(text.Substring(num7 + 1));
        int num6 = this.ParseColumnIndex(text.Substring(0, num7));
        int num10 = this.ParseColumnIndex(text.Substring(num7 + 1));
        // Offsets beyond the range's height or width are rejected. Height is end row minus start
        // row plus one.
        if (num8 > num5 - num4 + 1)
        {
            return RecordTableEnumerator.b("", num);
        }
        if (num9 > num10 - num6 + 1)
        {
            return RecordTableEnumerator.b("", num);
        }
        // Converts the offsets to absolute positions. For a start cell at row 2, column 2 with
        // offsets 2 and 3, the row is 2+2-1=3 and the column is 2+3-1=4.
        num8 = this.ParseIndexSuffix(text.Substring(0, num7)) + num8 - 1;
        num9 = this.ParseColumnIndex(text.Substring(0, num7)) + num9 - 1;
        // Formats the column name, row and escaped range text into a reference, then evaluates it
        // to get the cell's value.
        return this.ParseCellToken(string.Format(RecordTableEnumerator.b("", num), Bounds.ToColumnName(num9), num8, text2));
    }

    public string NormalizeReference2(string A_0)
    {
        int num = 12;
        string text = "";
        string text2 = "";
        bool flag = false;
        string text3 = "";
        if (A_0[A_0.Length - 1] == '\u0092')
        {
            A_0 = this.ParseCellToken(A_0);
        }
        string[] array = this.SplitDelimitedText(A_0);
        // Only one or two parts are accepted; anything else throws ArgumentException.
        if (array.Length == 0 || array.Length > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", num));
        }
        array[0] = array[0].ToUpper();
        this.RestoreSheetNames(ref array[0]);
        // The prefix is removed here and re-added as text2 once the reference is resolved.
        text2 = this.ExtractPrefix(array[0].Replace(this.afsh, ""));
        if (!string.IsNullOrEmpty(text2))
        {
            array[0] = array[0].Replace(text2, "");
        }
        // FalseText as second argument selects R/C conversion. "R3C2" splits on 'R' and 'C' into
        // "3" and "2", giving ToColumnName(2) followed by "3".
        if (array.Length == 2 && array[1] == this.FalseText)
        {
            if (array[0].StartsWith(this.afsh) && array[0].EndsWith(this.afsh))
            {
                // Remembers the afsh wrapping so it can be restored after conversion.
                flag = true;
            }
            string text4 = array[0].ToUpper().Replace(this.afsh, "");
            string[] array2 = text4.Split(new char[]
            {
                ':'
            }, StringSplitOptions.RemoveEmptyEntries);
            string[] array3 = array2[0].Split(new char[]
            {
                'R',
                'C'
            }, StringSplitOptions.RemoveEmptyEntries);
            if (array2.Length > 2)
            {
                return RecordTableEnumerator.b("", num);
            }
            array[0] = Bounds.ToColumnName(Convert.ToInt32(array3[1])) + array3[0];
            if (array2.Length == 2)
            {
                string text5 = this.ExtractPrefix(array2[1]);
                if (!string.IsNullOrEmpty(text5))
                {
                    array2[1] = array2[1].Replace(text5, "");
                }
                array3 = array2[1].Split(new char[]
                {
                    'R',
                    'C'
                }, StringSplitOptions.RemoveEmptyEntries);
                array[0] = array[0] + RecordTableEnumerator.b("", num) + Bounds.ToColumnName(Convert.ToInt32(array3[1])) + array3[0];
            }
            if (flag)
            {
                array[0] = this.afsh + array[0] + this.afsh;
            }
        }
        text = string.Empty;
        // Text wrapped in afsh is taken literally, with afsh removed and the prefix added back.
        if (array[0].StartsWith(this.afsh))
        {
            text = text2 + array[0].Replace(this.afsh, "");
        }
        else if (this.IsCellRange(array[0]))
        {
            text3 = "";
            text = this.ParseCellToken(text2 + array[0]);
            // Names are resolved upper-case, DependencyMap first, then TryLookupName. A result
            // starting with "!" keeps no prefix.
            if (this.DependencyMap().Contains(text.ToUpper()))
            {
                text = Convert.ToString(this.DependencyMap()[text.ToUpper()]);
                text = text.ToUpper();
                text = text.Replace(RecordTableEnumerator.b("", num), "");
                this.RestoreSheetNames(ref text);
                if (!text.StartsWith("!"))
                {
                    text = text2 + text;
                }
            }
            else if (this.TryLookupName(text.ToUpper(), out text3))
            {
                text = Convert.ToString(text3);
                text = text.ToUpper();
                text = text.Replace(RecordTableEnumerator.b("", num), "");
                this.RestoreSheetNames(ref text);
                if (!text.StartsWith("!"))
                {
                    text = text2 + text;
                }
            }
            else if (this.IsCellRange(text))
            {
                return this.ParseCellToken(text);
            }
            else
            {
                return text;
            }
        }
        else
        {
            text = array[0];
        }
        // Anything still not a range must resolve as a name; otherwise the error text is returned.
        if (!this.IsCellRange(text))
        {
            text3 = "";
            if (this.DependencyMap().Contains(text.ToUpper()))
            {
                text = Convert.ToString(this.DependencyMap()[text.ToUpper()]);
            }
            else if (this.TryLookupName(text.ToUpper(), out text3))
            {
                text = Convert.ToString(text3);
            }
            else
            {
                return RecordTableEnumerator.b("", num);
            }
            if (!text.StartsWith("!"))
            {
                text = text2 + text;
            }
        }
        if (!text.Contains(RecordTableEnumerator.b("", num)))
        {
            return this.ParseCellToken(text);
        }
        return text;
    }

    /// <summary>
    /// Truncates toward zero for non-negatives and steps away from zero for negatives. For 2.7,
    /// floor(0+2.7) gives 2. For -2.3, -1 times floor(1+2.3) gives -3. For -2, the result is -3.
    /// </summary>
    public string ScaleAndFloor(string A_0)
    {
        A_0 = this.ParseCellToken(A_0);
        double num2;
        if (!double.TryParse(A_0, NumberStyles.Any, null, out num2))
        {
            return RecordTableEnumerator.b("", 8);
        }
        double num;
        double num4;
        if (num2 >= 0.0)
        {
            num = 1.0;
            num4 = 0.0;
        }
        else
        {
            num = -1.0;
            num4 = 1.0;
        }
        double num5 = num4;
        double num6 = num * Math.Floor(num5 + Math.Abs(num2));
        return num6.ToString(RecordTableEnumerator.b("", 8));
    }

    /// <summary>
    /// The first argument holds y values and the second holds x values. The intercept is mean(y)
    /// minus slope times mean(x), where slope is Sxy/Sxx.
    /// </summary>
    public string ComputeIntercept(string A_0)
    {
        string[] array = this.SplitDelimitedText(A_0);
        int num = array.GetLength(0);
        if (num != 2)
        {
            return this.afpl[this.ResultIndex];
        }
        double[] array2 = this.ParseNumericValues(array[0]);
        double[] array3 = this.ParseNumericValues(array[1]);
        // Both series must be non-empty and the same length. Otherwise the result is
        // afpl[ResultIndex].
        int num2 = array3.GetLength(0);
        if (num2 <= 0)
        {
            return this.afpl[this.ResultIndex];
        }
        if (num2 != array2.GetLength(0))
        {
            return this.afpl[this.ResultIndex];
        }
        double num3 = 0.0;
        double num4 = 0.0;
        int num5 = 0;
        while (num5 < num2)
        {
            num3 += array3[num5];
            num4 += array2[num5];
            num5++;
        }
        num3 /= num2;
        num4 /= num2;
        double num6 = 0.0;
        double num7 = 0.0;
        for (int i = 0; i < num2; i++)
        {
            double num8 = array3[i] - num3;
            double num9 = array2[i] - num4;
            num6 += num8 * num9;
            num7 += num8 * num8;
        }
        // For y {2,4} and x {1,2}: the means are 3 and 1.5, Sxy is 1 and Sxx is 0.5. The slope is
        // 2, so the intercept is 3-2*1.5=0.
        double num10 = num4 - num6 / num7 * num3;
        return num10.ToString();
    }

    internal string ExpandBracketedReferences(string A_0)
    {
        int num2;
        int num;
        try
        {
            // Blank input is returned as it is, without touching afow.
            if (IsBlank(A_0))
            {
                return A_0;
            }
            // afow is decremented in finally, so it is restored on every return and on exceptions.
            this.afow++;
            num2 = this.LastUnquotedIndex(A_0);
            // A position of 0 ends the loop, so a match at the very start is never expanded.
            while (num2 > 0)
            {
                // num is relative to num2, and the cut includes the closing marker itself.
                num = A_0.Substring(num2).IndexOf(this.CloseBracketReplacement);
                if (num == -1)
                {
                    return this.afpl[this.DefaultColumnCount];
                }
                string text = A_0.Substring(num2, num + 1);
                text = this.ExpandFormulas(text);
                this.NormalizeLiteral(ref text);
                // After splicing in the evaluated piece, the search restarts on the changed text
                // because its length may differ.
                A_0 = A_0.Substring(0, num2) + text + A_0.Substring(num2 + num + 1);
                num2 = this.LastUnquotedIndex(A_0);
            }
            return A_0;
        }
        catch (Exception ex)
        {
            if (this.rethrowErrors && LastError() != null)
            {
                throw LastError();
            }
            return ex.Message;
        }
        finally
        {
            this.afow--;
        }
    }

    /// <summary>
    /// Rewrites an evaluated value into a literal form for reinsertion into a formula; the string
    /// is changed in place through ref.
    /// </summary>
    private void NormalizeLiteral(ref string A_0)
    {
        int num = 15;
        double num2;
        // A negative number such as "-5" becomes the text from RecordTableEnumerator.b for 15
        // followed by "5".
        if (A_0.Length > 0 && A_0[0] == '-' && double.TryParse(A_0, out num2))
        {
            A_0 = RecordTableEnumerator.b("", num) + A_0.Substring(1);
            return;
        }
        if (A_0.Length > 0 && (A_0[0] == this.afsh[0] || A_0[0] == '\u0092' || A_0[0] == '#'))
        {
            return;
        }
        if (A_0.StartsWith(this.TrueText) || A_0.StartsWith(this.FalseText))
        {
            return;
        }
        double num3;
        if (double.TryParse(A_0, out num3))
        {
            // Other numbers are formatted, have FormulaEngine's argument separator replaced by a
            // space, and get an 'n' prefix.
            A_0 = string.Format(RecordTableEnumerator.b("", num), A_0);
            A_0 = A_0.Replace(FormulaEngine.ParseArgumentSeparator, ' ');
            A_0 = 'n' + A_0;
            return;
        }
        // Anything that is not a qualified range is wrapped in afsh.
        if (!this.IsQualifiedRange(A_0))
        {
            A_0 = this.afsh + A_0 + this.afsh;
        }
    }
}
