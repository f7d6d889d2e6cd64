/*
 * Holds one formula step: a token, up to three long operands and its source text. The string
 * constructor finds the token name before the first space and looks it up in TokenNames.
 * OperandCounts for that token then decides how many space-separated operands are read. Each
 * operand is converted by ChartModel.ayie against the supplied names and values. ToFormulaString
 * goes the other way, using the same token and operand count with the token and named value
 * arrays.
 */
using System.Collections;
using System.Text;

#pragma warning disable 1591
internal sealed class FormulaToken4
{
    internal const long MinDateSerial = -27273042329600L;

    internal const long MaxDateSerial = 27273042316900L;

    /// <summary>
    /// ToFormulaString indexes this table by (int)Token, so position i must hold the name that
    /// Parse maps to token value i.
    /// </summary>
    private static readonly StringTable TokenNames = new StringTable(new string[]
    {
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        ""
    });

    /// <summary>
    /// Indexed by (int)token, entry i gives how many operands token i takes, from 1 to 3. It has 17
    /// entries, the same as TokenNames.
    /// </summary>
    private static readonly int[] OperandCounts = new int[]
    {
        3,
        3,
        3,
        3,
        1,
        2,
        3,
        2,
        2,
        2,
        3,
        3,
        3,
        2,
        1,
        2,
        1
    };

    internal ShapeKind3 Token;

    /// <summary>
    /// Operands the token does not take are set to 0 by Parse.
    /// </summary>
    internal long FirstOperand;

    internal long SecondOperand;

    internal long ThirdOperand;

    internal string FormulaText;

    /// <summary>
    /// Set only by the six-argument constructor; every other construction leaves it false.
    /// </summary>
    internal bool IsSpecial;

    /// <summary>
    /// Fills Token and the three operands through Parse; the operand count that Parse reports is
    /// discarded.
    /// </summary>
    internal FormulaToken4(string formulaText, string expression, IDictionary names, ArrayList values)
    {
        this.FormulaText = formulaText;
        int operandCount;
        FormulaToken4.Parse(expression, names, values, out this.Token, out operandCount, out this.FirstOperand, out this.SecondOperand, out this.ThirdOperand);
    }

    internal FormulaToken4(string formulaText, ShapeKind3 token, long first, long second, long third)
    {
        this.FormulaText = formulaText;
        this.Token = token;
        this.FirstOperand = first;
        this.SecondOperand = second;
        this.ThirdOperand = third;
    }

    internal FormulaToken4(string formulaText, ShapeKind3 token, long first, long second, long third, bool isSpecial) : this(formulaText, token, first, second, third)
    {
        this.IsSpecial = isSpecial;
    }

    /// <summary>
    /// The token name runs up to the first space, or to the end of the string if there is none.
    /// Exactly OperandCounts[token] operands are then read, and the rest are set to 0. For a token
    /// whose count is 2, "name a b c" yields operands from a and b, third is 0, and c is ignored.
    /// </summary>
    internal static void Parse(string expression, IDictionary names, ArrayList values, out ShapeKind3 token, out int operandCount, out long first, out long second, out long third)
    {
        int nameLength;
        for (nameLength = 0; nameLength < expression.Length; nameLength++)
        {
            if (expression[nameLength] == ' ')
            {
                break;
            }
        }
        token = (ShapeKind3)(byte)FormulaToken4.TokenNames[expression.Substring(0, nameLength)];
        operandCount = FormulaToken4.OperandCounts[(int)token];
        // Each ParseOperand call moves its ref index past the operand it read, so the next call
        // starts where the last one ended.
        int firstEnd = nameLength;
        first = FormulaToken4.ParseOperand(expression, names, values, ref firstEnd);
        if (operandCount > 1)
        {
            int secondEnd = firstEnd;
            second = FormulaToken4.ParseOperand(expression, names, values, ref secondEnd);
            if (operandCount > 2)
            {
                int thirdEnd = secondEnd;
                third = FormulaToken4.ParseOperand(expression, names, values, ref thirdEnd);
                return;
            }
            third = 0L;
        }
        else
        {
            third = 0L;
            second = 0L;
        }
    }

    /// <summary>
    /// Skips leading spaces, then takes characters up to the next space or the end, leaving
    /// position just after them. If only spaces remain, an empty substring goes to ChartModel.ayie.
    /// </summary>
    private static long ParseOperand(string expression, IDictionary names, ArrayList values, ref int position)
    {
        while (position < expression.Length && expression[position] == ' ')
        {
            position++;
        }
        int start = position;
        while (position < expression.Length && expression[position] != ' ')
        {
            position++;
        }
        return ChartModel.ayie(expression.Substring(start, position - start), names, values);
    }

    public string Text
    {
        get
        {
            return this.FormulaText;
        }
    }

    /// <summary>
    /// Uses the same OperandCounts entry as Parse, so only the operands this token takes are
    /// written. Each operand is converted back through the ayie overload that takes tokens and
    /// namedValues.
    /// </summary>
    internal string ToFormulaString(FormulaToken4[] tokens, NamedValue[] namedValues)
    {
        StringBuilder stringBuilder = new StringBuilder(32);
        stringBuilder.Append(FormulaToken4.TokenNames[(int)this.Token]);
        int operandCount = FormulaToken4.OperandCounts[(int)this.Token];
        stringBuilder.AppendFormat("", ChartModel.ayie(this.FirstOperand, tokens, namedValues));
        if (operandCount > 1)
        {
            stringBuilder.AppendFormat("", ChartModel.ayie(this.SecondOperand, tokens, namedValues));
            if (operandCount > 2)
            {
                stringBuilder.AppendFormat("", ChartModel.ayie(this.ThirdOperand, tokens, namedValues));
            }
        }
        return stringBuilder.ToString();
    }

    internal enum TokenKind : long
    {
        Kind1 = 1L,
        Kind2,
        Kind3,
        Kind4,
        Kind5,
        Kind6,
        Kind7,
        Kind8,
        Kind9,
        Kind10,
        Kind11
    }
}
