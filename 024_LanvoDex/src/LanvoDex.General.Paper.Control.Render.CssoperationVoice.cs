/*
 * Converts between VoiceBalance values and CSS. TryParseToken maps five keyword token types to the
 * balance members. TryParseKeyword lower-cases the text and compares it with five keyword strings
 * fetched from BaseType.ᜀ. ToCssKeyword turns a value back into a string from the same source.
 */
using System;



using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Css.Parser;



class VoiceBalanceParser : PropertyParser<VoiceBalance>

{

    public override string ToCssKeyword(VoiceBalance value)

    {

        // A value outside the five named members reaches default and throws ArgumentException.
        switch (value)

        {

            case VoiceBalance.Left:

                return BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 576);

            case VoiceBalance.Center:

                return BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 576);

            case VoiceBalance.Right:

                return BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 576);

            case VoiceBalance.Leftwards:

                return BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 576);

            case VoiceBalance.Rightwards:

                return BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 576);

            default:

                throw new System.ArgumentException(BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 576));

        }

    }

    /// <summary>

    /// 从语法集合中读取属性值，在绘制属性向读取器中调用

    /// </summary>

    /// <param name="token">属性词法集合</param>

    /// <param name="value">输出的属性值</param>

    /// <returns></returns>

    public override bool TryParseToken(RuleContext token, out VoiceBalance value)

    {

        // Each keyword token type maps to the balance member of the same name, and that case
        // returns true at once.
        switch (token.GetTokenType())

        {

            case TokenType.KeywordLeft:

                value = VoiceBalance.Left;

                return true;

            case TokenType.KeywordCenter:

                value = VoiceBalance.Center;

                return true;

            case TokenType.KeywordRight:

                value = VoiceBalance.Right;

                return true;

            case TokenType.KeywordLeftwards:

                value = VoiceBalance.Leftwards;

                return true;

            case TokenType.KeywordRightwards:

                value = VoiceBalance.Rightwards;

                return true;

        }



        // Any other token type falls through to here. C# requires the out value to be assigned, so
        // it is set to Left while false tells the caller the token was rejected.
        value = VoiceBalance.Left;

        return false;

    }

    #region ICssOperation<VoiceBalance> 成员



    /// <summary>

    /// 把字符串转换为CSS属性值

    /// </summary>

    /// <param name="text">待转换的属性字符串</param>

    /// <param name="result">转换出的属性值</param>

    /// <returns>转换是否成功</returns>

    public override bool TryParseKeyword(string text, out VoiceBalance result)

    {

        // ToLower() uses the current culture, so the comparisons below ignore case; a null text
        // throws NullReferenceException at this line.
        string _text = text.ToLower();



        if (_text == BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 182))

        {

            result = VoiceBalance.Center;

            return true;

        }

        if (_text == BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 142))

        {

            result = VoiceBalance.Left;

            return true;

        }

        if (_text == BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 752))

        {

            result = VoiceBalance.Right;

            return true;

        }

        if (_text == BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 670))

        {

            result = VoiceBalance.Rightwards;

            return true;

        }

        if (_text == BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 616))

        {

            result = VoiceBalance.Leftwards;

            return true;

        }



        // Unlike TryParseToken, a text that matches none of the five strings throws
        // ArgumentException rather than returning false.
        throw new System.ArgumentException(BaseType.ᜀ(NSRegularExpression.ChatFarsi0660, 576));

    }



    #endregion

}
