using System;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignItemsProperty : CssValueNode
{
    private readonly AlignItems _alignItems;
    private readonly bool _isAuto;

    internal AlignItemsProperty(CssToken token)
        : base(token)
    {
        if (token.Type == TokenType.KeywordAuto)
        {
            _isAuto = true;
            return;
        }

        _alignItems = CssValueRegistry.GetConverter<AlignItems>().ParseValue(token);
    }

    /// <summary>
    /// Initializes fresh instance of align-items property that is auto initialized
    /// </summary>
    internal AlignItemsProperty()
        : base(CssToken.CreateEmpty())
    {
        _isAuto = true;
    }

    /// <summary>
    /// Gets the align items settings of this element.
    /// </summary>
    public AlignItems GetAlignItems()
    {
        return _alignItems;
    }

    public bool IsAuto()
    {
        return _isAuto;
    }

    protected override string BuildText()
    {
        var sb = new StringBuilder();
        if (!IsAuto())
        {
            sb.Append(CssValueRegistry.GetConverter<AlignItems>().FormatValue(GetAlignItems()));
        }
        else
        {
            sb.Append(Specification.AUTO);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Factory method for properties in the cascade
    /// </summary>
    public static AlignItemsProperty CreateAuto()
    {
        return new AlignItemsProperty();
    }
}
