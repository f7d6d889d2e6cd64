using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using Parser_TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

internal class AlignItemsValue : DeclarationBase
{
    /// 
    /// The align-items
    /// 
    private readonly AlignItems alignItems;

    private readonly bool isAuto;

    /// 
    /// Creates a new align-items Declaration out of the given token
    /// 
    /// <param name="token">The token to convert into a declaration</param>
    internal AlignItemsValue(CssTokenReader token)
        : base(token)
    {
        if (token.GetTokenType() == Parser_TokenType.KeywordAuto)
        {
            isAuto = true;
        }
        else
        {
            alignItems = EnumConverter.Get<AlignItems>().Parse(token);
        }
    }

    /// 
    /// Creates a new align-items Declaration set to auto
    /// 
    internal AlignItemsValue()
        : base(CssTokenReader.Empty())
    {
        isAuto = true;
    }

    /// 
    /// The align-items
    /// 
    public AlignItems GetAlignItems()
    {
        return alignItems;
    }

    /// 
    /// If the value is auto.
    /// 
    public bool IsAuto()
    {
        return isAuto;
    }

    protected override string Serialize()
    {
        var builder = new StringBuilder();
        if (IsAuto()) builder.Append("auto");
        else builder.Append(EnumConverter.Get<AlignItems>().Format(GetAlignItems()));
        return builder.ToString();
    }

    public static AlignItemsValue CreateAuto()
    {
        return new AlignItemsValue();
    }
}
