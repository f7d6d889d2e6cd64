using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the weight of the font.
/// </summary>
internal class FontWeightValue : CssExpression
{
    private readonly FontWeight _weight;
    private readonly int _value;
    private readonly bool _isWeight;

    internal FontWeightValue(Token token, FontWeight weight) : base(token)
    {
        _weight = weight;
        _isWeight = true;
    }

    internal FontWeightValue(Token token, int value) : base(token)
    {
        _value = value;
        _isWeight = false;
    }

    /// <summary>
    /// Gets a value indicating whether the weight is a keyword.
    /// </summary>
    public bool IsKeyword()
    {
        return _isWeight;
    }

    /// <summary>
    /// Gets the numeric weight.
    /// </summary>
    public int GetNumericWeight()
    {
        return _value;
    }

    /// <summary>
    /// Gets the keyword weight.
    /// </summary>
    public FontWeight GetWeight()
    {
        return _weight;
    }

    protected override string BuildText()
    {
        StringBuilder sb = new StringBuilder();
        if (!IsKeyword())
        {
            sb.Append(GetNumericWeight());
        }
        else
        {
            sb.Append(CssConverterRegistry.GetConverter<FontWeight>().Format(GetWeight()));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Creates the normal weight.
    /// </summary>
    public static FontWeightValue CreateNormal()
    {
        return new FontWeightValue(Token.CreateEmpty(), FontWeight.Normal);
    }
}
