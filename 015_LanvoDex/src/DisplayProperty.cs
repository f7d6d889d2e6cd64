/*
 * Holds a parsed display value, which is either a Display enum member or a quoted string, and
 * turns it back into text through BuildText.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DisplayProperty : CssValue2
{
    private readonly Display display;
    private readonly StringValue stringContent;
    private readonly bool isString;
    
    internal DisplayProperty(IList<TokenReader> tokens)
         : base(tokens[0])
    {
        // tokens must hold at least one item, since tokens[0] is read here and in the base call; a
        // string token makes the whole list a StringValue and leaves display at its default.
        if (tokens[0].GetTokenType() == TokenType.String)
        {
            stringContent = new StringValue(tokens);
            isString = true;
            return;
        }
        // Only the first token is parsed as a Display; any later tokens are not read.
        display = CssEnumRegistry.GetConverter<Display>().Parse(tokens[0]);
        isString = false;
    }
    
    internal DisplayProperty()
         : base(TokenReader.Empty())
    {
        display = Display.Inline;
        isString = false;
    }

    public Display CurrentDisplay()
    {
        
        return display;
    }

    protected override string BuildText()
    {
        
        return (IsString() ? stringContent.ToString() : CssEnumRegistry.GetConverter<Display>().Format(CurrentDisplay()));
    }

    public static DisplayProperty Default()
    {
        
        return new DisplayProperty();
    }
    
    public StringValue StringContent()
    {
        
        return stringContent;
    }
    
    public bool IsString()
    {
        
        return isString;
    }
}
