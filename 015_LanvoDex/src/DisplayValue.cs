/*
 * Holds a display value that is either a string list or a Display keyword. If the first token is a
 * string, the whole token list goes to StringListValue. Otherwise only the first token is parsed
 * by the registered Display converter. BuildText formats the value back through the same
 * converter, and the parameterless form defaults to Inline.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class DisplayValue : CssExpression
{
    private readonly Display display;
    private readonly StringListValue textValue;
    private readonly bool isString;
    internal DisplayValue(IList<Token> tokens) : base(tokens[0])
    {
        // Only the first token decides the branch; the remaining tokens are used only in the
        // string case.
        if (tokens[0].Kind == TokenType.String)
        {
            textValue = new StringListValue(tokens);
            isString = true;
            return;
        }
        // Trailing tokens are ignored in this branch.
        display = CssConverterRegistry.GetConverter<Display>().Parse(tokens[0]);
        isString = false;
    }
    internal DisplayValue() : base(Token.CreateEmpty())
    {
        display = Display.Inline;
        isString = false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Display GetDisplay()
    {
        return display;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        if (IsString())
        {
            return textValue.ToString();
        }
        // display is read only here, when the value is not a string.
        return CssConverterRegistry.GetConverter<Display>().Format(GetDisplay());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static DisplayValue CreateInline()
    {
        return new DisplayValue();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public StringListValue GetTextValue()
    {
        return textValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsString()
    {
        return isString;
    }
}
