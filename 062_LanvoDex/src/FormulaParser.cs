/*
 * Turns a space-separated formula into an expression object, using the first token to choose both
 * the operation and the expression's arity. The text is split into non-empty tokens, and the first
 * token is looked up in a shared name-to-code table. That table is built on first use and then
 * reused. Each of the 17 codes maps to a unary, binary or ternary wrapper that receives the full
 * token array together with a new operation instance. A name missing from the table throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Widget;

internal class FormulaParser : IFormulaParser
{
    public ActionBase2 Parse(string formula)
    {
        string[] tokens = FormulaParser.SplitTokens(formula);
        string name = tokens[0];
        int code;
        if (name == null)
        {
            throw new ArgumentOutOfRangeException("", string.Format("", name));
        }
        // The table lives in a static field, so it is built at most once per process and every
        // parser instance shares it.
        if (LookupTables.StringCodeTable32 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(17);
            table.Add("", 0);
            table.Add("", 1);
            table.Add("", 2);
            table.Add("", 3);
            table.Add("", 4);
            table.Add("", 5);
            table.Add("", 6);
            table.Add("", 7);
            table.Add("", 8);
            table.Add("", 9);
            table.Add("", 10);
            table.Add("", 11);
            table.Add("", 12);
            table.Add("", 13);
            table.Add("", 14);
            table.Add("", 15);
            table.Add("", 16);
            LookupTables.StringCodeTable32 = table;
        }
        // The lookup is exact and case-sensitive, so a name with any other casing or spelling
        // throws here.
        if (!LookupTables.StringCodeTable32.TryGetValue(name, out code))
        {
            throw new ArgumentOutOfRangeException("", string.Format("", name));
        }
        // The array passed on still starts with the name token, so each wrapper receives the name
        // as well as its operands.
        switch (code)
        {
            case 0:
                return new TernaryExpression(tokens, new MultiplyDivideOperation());
            case 1:
                return new TernaryExpression(tokens, new OffsetCalculator());
            case 2:
                return new TernaryExpression(tokens, new AddDivideOperation());
            case 3:
                return new TernaryExpression(tokens, new ConditionalSelector());
            case 4:
                return new UnaryExpression(tokens, new AbsoluteValueFunction());
            case 5:
                return new BinaryExpression(tokens, new AngleCalculator());
            case 6:
                return new TernaryExpression(tokens, new ProjectionCalculator());
            case 7:
                return new BinaryExpression(tokens, new ScaledCosineFunction());
            case 8:
                return new BinaryExpression(tokens, new MaximumOperator());
            case 9:
                return new BinaryExpression(tokens, new MinimumOperator());
            case 10:
                return new TernaryExpression(tokens, new ModulusOperation());
            case 11:
                return new TernaryExpression(tokens, new ClampOperation2());
            case 12:
                return new TernaryExpression(tokens, new ScaledSineArcTangentOperation());
            case 13:
                return new BinaryExpression(tokens, new ScaledSineFunction());
            case 14:
                return new UnaryExpression(tokens, new SquareRootFunction());
            case 15:
                return new BinaryExpression(tokens, new SkewHelper());
            case 16:
                return new UnaryExpression(tokens, new ValueConverter());
        }
        // Reached only for a code that has no case above.
        throw new ArgumentOutOfRangeException("", string.Format("", name));
    }

    /// <summary>
    /// The explicit interface member forwards to Parse, so both entry points behave the same way.
    /// </summary>
    ActionBase2 IFormulaParser.Lookup(string formula)
    {
        return this.Parse(formula);
    }

    /// <summary>
    /// Splitting on a single space produces empty entries for runs of spaces. For example, "x  y"
    /// splits to "x", "" and "y", and the empty entry is then dropped. Text that is empty or made
    /// only of spaces leaves no tokens and throws.
    /// </summary>
    private static string[] SplitTokens(string formula)
    {
        string[] array = formula.Split(' ');
        array = FormulaParser.RemoveEmpty(array);
        if (array.Length == 0)
        {
            throw new ArgumentOutOfRangeException("", string.Format("", formula));
        }
        return array;
    }

    /// <summary>
    /// Makes two passes, first counting the kept tokens and then copying them, so the result array
    /// is sized exactly and keeps the original order.
    /// </summary>
    private static string[] RemoveEmpty(string[] tokens)
    {
        int count = 0;
        foreach (string token in tokens)
        {
            if (CommonUtils.IsNotNullOrEmpty(token))
            {
                count++;
            }
        }
        string[] result = new string[count];
        int index = 0;
        foreach (string token in tokens)
        {
            if (CommonUtils.IsNotNullOrEmpty(token))
            {
                result[index++] = token;
            }
        }
        return result;
    }
}
