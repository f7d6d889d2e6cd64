/*
 * Parses a comparison condition such as "<=10" and later tests numbers against it. TryParse finds
 * an operator at the start position, stores it with the numeric operand that follows, and Compare
 * then checks values against that stored pair. Compare must come after a TryParse that found an
 * operator, or it throws.
 */
using System;
using System.Linq;
using MellaRio.Core.FormatParser.FormatTokens;
using System.Globalization;

internal class ConditionParser : BracketScanner
{
    static readonly string[] Operations = new string[] { "=", "<>", ">=", "<=", "<", ">" };
    enum CompareOperation
    {
        None, Equal, NotEqual, GreaterEqual, LessEqual, Less, Greater
    }
    double operandDouble;
    CompareOperation operation = CompareOperation.None;
    public override int TryParse(string content, int startSectionPosition, int startPosition, int endSectionPosition)
    {
        if (content == null)
            throw new ArgumentNullException("content");

        int length = content.Length;
        if (length == 0)
            throw new ArgumentException("Value cannot be empty.", "content");
        if (startPosition >= length || startPosition < 0)
            throw new ArgumentOutOfRangeException("startPosition", "Value is out of range.");

        // The matched index is used directly as the enum value below, so Operations must stay in
        // the same order as CompareOperation after None.
        int opCode = FindIndex(Operations, content, startPosition, false);
        if (opCode >= 0)
        {
            string operation = Operations[opCode];
            startPosition += operation.Length;
            // The +1 skips None, for example "<=" at index 3 becomes 4, LessEqual.
            this.operation = (CompareOperation)(opCode + 1);

            string operandParseString = content.Substring(startPosition, (endSectionPosition - startPosition));
            double ddd;
            // The operand runs from just after the operator up to, but not including,
            // endSectionPosition. It is parsed with the current culture.
            if (!double.TryParse(operandParseString, System.Globalization.NumberStyles.Any, null, out ddd))
                return startSectionPosition;
            operandDouble = ddd;
            return endSectionPosition + 1;
        }
        return startSectionPosition;
    }
    public override string ApplyFormat(ref double value, bool createStringBuilder, CultureInfo culture, NumberFormat2 settings)
    {
        // A condition produces no output text of its own.
        return string.Empty;
    }

    public override string ApplyFormat(string value, bool createStringBuilder)
    {
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get { return TokenType.Condition; }
    }

    public bool Compare(double value)
    {
        switch (operation)
        {
            case CompareOperation.Equal:
                return value == operandDouble;
            case CompareOperation.NotEqual:
                // Written as a negation, so a NaN value counts as not equal to the operand.
                return !(value == operandDouble);
            case CompareOperation.GreaterEqual:
                return value >= operandDouble;
            case CompareOperation.LessEqual:
                return value <= operandDouble;
            case CompareOperation.Less:
                return value < operandDouble;
            case CompareOperation.Greater:
                return value > operandDouble;
            default:
                // Reached while operation is still None.
                throw new ArgumentException("condition");
        }
    }
}
