/*
 * Parses a comparison such as ">=5" from a format section and then tests numbers against it. Parse
 * stores an operator and a threshold that IsConditiond later compares against, so Parse must
 * succeed before IsConditiond is called. The Format overloads return an empty string, so the
 * condition adds no text to formatted output.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class NumericCondition : ConditionBase
{
    private enum CompareOperation
    { 
        None,
        Equal, 
        NotEqual, 
        GreaterEqual, 
        LessEqual, 
        Less, 
        Greater
    }

    /// <summary>
    /// The order must match CompareOperation after None, because Parse turns an index here into an
    /// operator by adding 1.
    /// </summary>
    static private readonly string[] table = new string[] { "=", "<>", ">=", "<=", "<", ">" };

    private double value;
    private CompareOperation compareOperation; 

    /// <summary>
    /// The token always reports itself as a condition, whatever was parsed.
    /// </summary>
    override internal MellaRio.Core.FormatParser.FormatTokens.TokenType Type
    {
        get
        {
            return TokenType.Condition;
        }
    }

    /// <summary>
    /// The length argument acts as the end position of the condition text. A return value of start
    /// means nothing was consumed.
    /// </summary>
    override public int Parse(string sectionString, int start, int valueInFormat, int length)
    {
        int strLen;
        if (sectionString == null)
            throw new ArgumentNullException("sectionString");
        strLen = sectionString.Length;
        if (strLen == 0)
            throw new ArgumentException("String cannot be empty.", "sectionString");
        if (valueInFormat < 0 || valueInFormat > strLen - 1)
            throw new ArgumentOutOfRangeException("valueInFormat", "Value cannot be less than 0 and greater than string length - 1.");

        int compareIndex = FindString(table, sectionString, valueInFormat, false);
        if (compareIndex < 0)
            return start;

        string strCompareOperation = table[compareIndex];
        valueInFormat += strCompareOperation.Length;
        // The operator is stored before the number is checked, so it stays set even when the
        // return is start.
        this.compareOperation = (CompareOperation)(compareIndex + 1);
        // If FindString reports index 2 for ">=5" with valueInFormat 0 and length 3, this takes
        // "5", stores 5 and returns 4.
        string strValue = sectionString.Substring(valueInFormat, length - valueInFormat);
        double parsedValue;
        if (double.TryParse(strValue, NumberStyles.Any, null, out parsedValue))
        {
            this.value = parsedValue;
            return length + 1;
        }
        return start;
    }

    /// <summary>
    /// Both Format overloads return an empty string, so the condition writes nothing.
    /// </summary>
    override public string Format(ref double value, bool round, CultureInfo ci, NumberFormat2 vf)
    {
        return string.Empty;
    }

    override public string Format(string value, bool round)
    {
        return string.Empty;
    }


    /// <summary>
    /// Determines whether the specified value meets the condition
    /// </summary>
    /// <param name="value">A <see cref="System.Double"/> value</param>
    /// <returns>
    ///     <c>true</c> if the specified value meets the condition; otherwise, <c>false</c>.
    /// </returns>
    public bool IsConditiond(double value)
    {
        CompareOperation compareType = this.compareOperation;

        switch (compareType)
        {
            case CompareOperation.Equal:
                {
                    return value == this.value;
                }
            case CompareOperation.NotEqual:
                {
                    return value != this.value;
                }
            case CompareOperation.GreaterEqual:
                {
                    return value >= this.value;
                }
            case CompareOperation.LessEqual:
                {
                    return value <= this.value;
                }
            case CompareOperation.Less:
                {
                    return value < this.value;
                }
            case CompareOperation.Greater:
                {
                    return value > this.value;
                }
            // Reached when compareOperation is still None, that is, when Parse never found an
            // operator.
            default:
                {
                    throw new ArgumentException("Unknown compare type.");
                }
        }
    }

}
