/*
 * Turns a space-separated command string into an IMeasureProvider. The text is split into tokens,
 * and the first token names the operation. A lazily built static table maps that name to one of 17
 * case indices. Each case wraps the whole token array in a unary, binary or three-argument
 * formula, paired with its own operator object. Empty input or an unknown name raises
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class CommandParser : IStringResolver
{
    public IMeasureProvider Resolve(string text)
    {
        IMeasureProvider result;
        int index;
        // SplitTokens never returns an empty array, so tokens[0] below always exists. The array
        // keeps the name at index 0 and is handed whole to the chosen formula.
        string[] tokens = SplitTokens(text);
        string name = tokens[0];
        if (name == null)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10), string.Format(PdfNamedAction.b("", 10), name));
        }

        // The table is built on the first call that finds SymbolTables.apcy unset, and every later
        // call reuses it. Its capacity of 0x11 matches the 17 entries added.
        if (SymbolTables.apcy == null)
        {
            Dictionary<string, int> dictionary1 = new Dictionary<string, int>(0x11);
            dictionary1.Add(PdfNamedAction.b("", 10), 0);
            dictionary1.Add(PdfNamedAction.b("", 10), 1);
            dictionary1.Add(PdfNamedAction.b("", 10), 2);
            dictionary1.Add(PdfNamedAction.b("", 10), 3);
            dictionary1.Add(PdfNamedAction.b("", 10), 4);
            dictionary1.Add(PdfNamedAction.b("", 10), 5);
            dictionary1.Add(PdfNamedAction.b("", 10), 6);
            dictionary1.Add(PdfNamedAction.b("", 10), 7);
            dictionary1.Add(PdfNamedAction.b("", 10), 8);
            dictionary1.Add(PdfNamedAction.b("", 10), 9);
            dictionary1.Add(PdfNamedAction.b("", 10), 10);
            dictionary1.Add(PdfNamedAction.b("", 10), 11);
            dictionary1.Add(PdfNamedAction.b("", 10), 12);
            dictionary1.Add(PdfNamedAction.b("", 10), 13);
            dictionary1.Add(PdfNamedAction.b("", 10), 14);
            dictionary1.Add(PdfNamedAction.b("", 10), 15);
            dictionary1.Add(PdfNamedAction.b("", 10), 16);
            SymbolTables.apcy = dictionary1;
        }

        // A name missing from the table fails here rather than in the switch; a name that is found
        // yields the index that selects a case below.
        if (!SymbolTables.apcy.TryGetValue(name, out index))
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10), string.Format(PdfNamedAction.b("", 10), name));
        }

        // Cases differ only in wrapper arity and operator. Adding an operation means adding both a
        // table entry and a case with the same index.
        switch (index)
        {
            case 0:
                result = new ThreeArgumentFormula(tokens, new ProportionalScaler());
                break;
            case 1:
                result = new ThreeArgumentFormula(tokens, new OffsetCombiner());
                break;
            case 2:
                result = new ThreeArgumentFormula(tokens, new AverageOperator());
                break;
            case 3:
                result = new ThreeArgumentFormula(tokens, new ConditionalSelector());
                break;
            case 4:
                result = new UnaryFormula(tokens, new AbsoluteValueConverter());
                break;
            case 5:
                result = new BinaryFormula(tokens, new AngleCalculator());
                break;
            case 6:
                result = new ThreeArgumentFormula(tokens, new PolarProjector());
                break;
            case 7:
                result = new BinaryFormula(tokens, new CosineScaler());
                break;
            case 8:
                result = new BinaryFormula(tokens, new MathOperations());
                break;
            case 9:
                result = new BinaryFormula(tokens, new MinimumCalculator());
                break;
            case 10:
                result = new ThreeArgumentFormula(tokens, new VectorMath());
                break;
            case 11:
                result = new ThreeArgumentFormula(tokens, new ClampOperator());
                break;
            case 12:
                result = new ThreeArgumentFormula(tokens, new PolarConverter());
                break;
            case 13:
                result = new BinaryFormula(tokens, new ScaledSineFunction());
                break;
            case 14:
                result = new UnaryFormula(tokens, new SqrtAbsFunction());
                break;
            case 15:
                result = new BinaryFormula(tokens, new SlopeCalculator());
                break;
            case 16:
                result = new UnaryFormula(tokens, new ValueIdentity());
                break;
            default:
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10), string.Format(PdfNamedAction.b("", 10), name));
        }

        return result;
    }

    private static string[] SplitTokens(string text)
    {
        // Splitting on single spaces leaves empty strings where spaces repeat, e.g. "foo  1" gives
        // ["foo", "", "1"], which RemoveEmpty then drops. Text with nothing left, such as an empty
        // string, throws.
        string[] strArray = text.Split(new char[] { ' ' });
        strArray = RemoveEmpty(strArray);
        if (strArray.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11), string.Format(PdfNamedAction.b("", 11), text));
        }

        return strArray;
    }

    /// <summary>
    /// Uses two passes over the same input. The first counts tokens that DataUtilities.IsNonEmpty
    /// accepts, so the result is sized exactly; the second copies them in order, e.g. ["a", "",
    /// "b"] gives a count of 2 and ["a", "b"].
    /// </summary>
    private static string[] RemoveEmpty(string[] tokens)
    {
        int count = 0;
        foreach (string token in tokens)
        {
            if (DataUtilities.IsNonEmpty(token))
            {
                count++;
            }
        }

        string[] strArray = new string[count];
        int index = 0;
        foreach (string token in tokens)
        {
            if (DataUtilities.IsNonEmpty(token))
            {
                strArray[index++] = token;
            }
        }

        return strArray;
    }
}
