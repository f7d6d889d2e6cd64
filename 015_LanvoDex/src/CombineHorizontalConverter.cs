/*
 * Converts TextCombineHorizontalType values to and from keyword strings and tokenizer tokens by
 * overriding the three CssProperty hooks. ToKeyword turns an enum value into text, TryParseKeyword
 * turns text into an enum value, and TryParseToken picks a value from the kind of the current
 * token. The methods share no state and can be called in any order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex;

internal class CombineHorizontalConverter : CssProperty<TextCombineHorizontalType>
{
	public override string ToKeyword(TextCombineHorizontalType value)
	{
		// Each of the five named members has its own case; any other value, such as an integer
		// cast to the enum, reaches default and throws ArgumentException.
		switch (value)
		{
            case TextCombineHorizontalType.Numeric:
				return PdfNamedAction.b("东俎挝葥險橪旴", 0);
            case TextCombineHorizontalType.Digits:
                return PdfNamedAction.b("东俎挝葥險椪旴", 0);
            case TextCombineHorizontalType.Alpha:
                return PdfNamedAction.b("东俎挝葥險橪旭", 0);
            case TextCombineHorizontalType.Latin:
                return PdfNamedAction.b("东俎挝葥險椪旪", 0);
            case TextCombineHorizontalType.Alphanumeric:
                return PdfNamedAction.b("东俎挝葥險橪旭", 0);
			default:
				throw new ArgumentException(PdfNamedAction.b("横捨悤累暴朎横贌楙檘桐", 0));
		}
	}

	public override bool TryParseKeyword(string s, out TextCombineHorizontalType result)
	{
        // A null s throws NullReferenceException here. ToLower uses the current culture, and the
        // checks below run in order, with the first equal string setting result.
        string value = s.ToLower();
        if (value == PdfNamedAction.b("楙檘桑", 17))
        {
            result = TextCombineHorizontalType.Alphanumeric;
            return true;
        }
        if (value == PdfNamedAction.b("橪旫", 17))
        {
            result = TextCombineHorizontalType.Alpha;
            return true;
        }
        if (value == PdfNamedAction.b("椪旯", 17))
        {
            result = TextCombineHorizontalType.Latin;
            return true;
        }
        if (value == PdfNamedAction.b("橪旮", 17))
        {
            result = TextCombineHorizontalType.Numeric;
            return true;
        }
        if (value == PdfNamedAction.b("椪旰", 17))
        {
            result = TextCombineHorizontalType.Digits;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("横捨悤累暴朎横贌楙檘桐", 17));
	}

	public override bool TryParseToken(TokenReader css, out TextCombineHorizontalType result)
	{
        // The result depends only on css.Type, and each keyword token kind maps to the enum member
        // of the same name.
        switch (css.Type)
        {
            case TokenType.KeywordNumeric:                    
                result = TextCombineHorizontalType.Numeric;
                return true;
            case TokenType.KeywordDigits:
                result = TextCombineHorizontalType.Digits;
                return true;
            case TokenType.KeywordAlpha:
                result = TextCombineHorizontalType.Alpha;
                return true;
            case TokenType.KeywordLatin:
                result = TextCombineHorizontalType.Latin;
                return true;
            case TokenType.KeywordAlphanumeric:
                result = TextCombineHorizontalType.Alphanumeric;
                return true;
            default:
                break;
        }
        // An out parameter must be assigned on every path, so Numeric is only a placeholder;
        // callers must check the false return.
        result = TextCombineHorizontalType.Numeric;
        return false;
	}
}
