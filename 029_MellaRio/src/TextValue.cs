/*
 * Holds one string as a scalar formula operand. It converts to a number only when the flags allow
 * text, to a boolean by a case-insensitive match, and to itself as text. It can also compile its
 * text into a pattern through the parse context, after which IsEqualText compares by that pattern
 * instead of plain case-insensitive equality.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Значение-string
/// </summary>
internal class TextValue : ArrayBase
{
    #region Members
    string _value;
    /// <summary>
    /// Result of CompilePattern; the shown code handles it as a Regex or a string, and it stays
    /// null until compiled.
    /// </summary>
    object _pattern;

    internal static readonly TextValue Empty;
    #endregion

    #region Ctor
    static TextValue()
    {
        Empty = new TextValue("");
    }

    /// <summary>
    /// Создать TextValue
    /// </summary>
    public TextValue(string value)
    {
        _value = value;
    }
    #endregion
    
    #region Properties
    /// <summary>
    /// Значение операнда
    /// </summary>
    public string GetText()
    {
        return _value;
    }

    public void SetText(string value)
    {
        _value = value;
    }

    public override NodeKind5 GetNodeKind()
    {
        return NodeKind5.String;
    }

    public override object GetValue()
    {
        return _value;
    }

    public override byte GetTokenCode()
    {
        return 23;
    }

    public override bool IsScalar()
    {
        return true;
    }
    #endregion

    #region Methods
    public override bool SetStack(EvaluationContext2 context)
    {
        return false;
    }

    public override NumberConstant ToNumber(ParseContext context, ArrayFlags flags)
    {
        if (CellValueEvaluator.ConvertsText(flags))
            return CellValueEvaluator.ParseNumber(_value, context);

        return null;
    }

    public override TextValue ToText(ParseContext context)
    {
        return this;
    }

    /// <summary>
    /// Upper-cases the text before comparing it with the looked-up words, so the match ignores
    /// case; text matching neither yields null.
    /// </summary>
    public override BoolValue ToBoolean(ParseContext context)
    {
        string upper = _value.ToUpper();
        if (upper.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17)))
            return new BoolValue(true);
        if (upper.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17)))
            return new BoolValue(false);

        return null;
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append('"');
        builder.Append(_value.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5)));
        builder.Append('"');
    }

    public void CompilePattern(ParseContext context)
    {
        // Null or empty text gets no pattern and keeps plain comparison.
        if (_value == null || _value == "")
            return;

        _pattern = context.LookupOrCreate(_value);
    }

    /// <summary>
    /// This operand's pattern takes priority over the other's. With no pattern on either side, the
    /// texts are compared ignoring case under the current culture, so "abc" equals "ABC".
    /// </summary>
    public bool IsEqualText(TextValue other)
    {
        if (_pattern != null)
            return Matches(_pattern, other._value);
        if (other._pattern != null)
            return Matches(other._pattern, _value);

        return string.Compare(_value, other._value, true) == 0;
    }

    /// <summary>
    /// A string pattern is matched like plain text, ignoring case.
    /// </summary>
    private static bool Matches(object pattern, string text)
    {
        if (pattern is Regex)
            return ((Regex)pattern).IsMatch(text);

        return string.Compare((string)pattern, text, true) == 0;
    }
    #endregion  
}
