/*
 * Converts TextSpaceCollapse values to and from strings and parser tokens, covering Collapse,
 * Preserve and PreserveBreaks. Format and the string TryParse throw ArgumentException for values
 * they don't handle; the token TryParse returns false instead, so only that overload suits trial
 * parsing.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 为属性TextSpaceCollapse提供转换能力。
/// </summary>
class TextSpaceCollapseParser : ConverterEnum<TextSpaceCollapse>
{
    /// <summary>
    /// 将属性类型的值转换为字符串。
    /// </summary>
    /// <param name="value">属性类型值。</param>
    /// <returns>转换的结果字符串。</returns>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="value"/>无法转换为字符串时激发。</exception>
    public override string Format(TextSpaceCollapse value)
    {
        //根据提供的属性类型值，返回对应的字符串。
        switch (value)
        {
            case TextSpaceCollapse.Collapse: return PdfNamedAction.b("", 7);
            case TextSpaceCollapse.Preserve: return PdfNamedAction.b("", 7);
            case TextSpaceCollapse.PreserveBreaks: return PdfNamedAction.b("", 7);
        }

        //当参数未在此函数处理时（即提供了未知的属性类型值），抛出异常。
        throw new ArgumentException(PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// 将字符串转换为属性类型的值。
    /// </summary>
    /// <param name="value">输入的字符串。</param>
    /// <param name="result">字符串转换的结果属性类型值。</param>
    /// <returns>转换成功时返回true。</returns>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="value"/>无法转换为属性类型的值时激发。</exception>
    public override bool TryParse(string value, out TextSpaceCollapse result)
    {
        //将提供的字符串的小写形式与各取值对应的字符串比较，将其转换为属性类型的值。

        string text = value.ToLower();
        // Tests run in the order Collapse, Preserve, PreserveBreaks and the first equal string
        // returns; since the input is lowercased first, input differing only in case compares
        // alike, and a null value throws.
        if (text == PdfNamedAction.b("", 13)) { result = TextSpaceCollapse.Collapse; return true; }
        if (text == PdfNamedAction.b("", 13)) { result = TextSpaceCollapse.Preserve; return true; }
        if (text == PdfNamedAction.b("", 13)) { result = TextSpaceCollapse.PreserveBreaks; return true; }

        //当参数未在此函数转换时，抛出异常。
        throw new ArgumentException(PdfNamedAction.b("", 13));
    }

    /// <summary>
    /// 将词法单元转换为属性类型的值。
    /// </summary>
    /// <param name="token">输入的词法单元。</param>
    /// <param name="result">词法单元转换的结果属性类型值。</param>
    /// <returns>如果指定的字符串可以转换为属性类型的值，返回true；否则返回false。</returns>
    public override bool TryParse(TokenReader token, out TextSpaceCollapse result)
    {
        //根据传递的词法单元，返回对应的属性类型。
        switch (token.ᜅ())
        {
            // Each matched keyword breaks out to the return true below; the token type comes from
            // a single ᜅ() call.
            case TokenType.KeywordCollapse: result = TextSpaceCollapse.Collapse; break;
            case TokenType.KeywordPreserve: result = TextSpaceCollapse.Preserve; break;
            case TokenType.KeywordPreserveBreaks: result = TextSpaceCollapse.PreserveBreaks; break;
            // Unmatched tokens set result to Collapse and return false, so result must be ignored
            // when the call fails.
            default: result = TextSpaceCollapse.Collapse; return false;
        }
        return true;
    }
}
