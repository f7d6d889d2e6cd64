/*
 * Holds a voice balance given either as a number or as a keyword. A number token is parsed to a
 * length and leaves the keyword field at its default. Any other token goes through the registered
 * VoiceBalance converter. IsKeyword records which form was used, so BuildText writes the number or
 * the converter's formatted keyword.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceValue : CssExpression
{
    private readonly VoiceBalance m_balance;
    private readonly LengthOrKeyword m_value;
    private readonly bool m_isDefault;

    internal VoiceBalanceValue(Token token) : base(token)
    {
        if (token.Kind == TokenType.Number)
        {
            m_value = LengthOrKeyword.FromLength(new CssValueParser(true).ParseNumber(token));
            m_isDefault = false;
            return;
        }
        m_balance = CssConverterRegistry.GetConverter<VoiceBalance>().Parse(token);
        m_isDefault = true;
    }

    /// <summary>
    /// Builds the keyword form without source text; CreateCentered uses it for the center balance.
    /// </summary>
    internal VoiceBalanceValue(VoiceBalance balance) : base(Token.CreateEmpty())
    {
        m_balance = balance;
        m_isDefault = true;
    }

    public bool IsKeyword
    {
        get { return m_isDefault; }
    }

    public CssLength Number
    {
        get { return m_value; }
    }

    public VoiceBalance Balance
    {
        get { return m_balance; }
    }

    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        if (!IsKeyword)
        {
            builder.Append((object)Number);
        }
        else
        {
            builder.Append(CssConverterRegistry.GetConverter<VoiceBalance>().Format(Balance));
        }
        return builder.ToString();
    }

    public static VoiceBalanceValue CreateCentered()
    {
        return new VoiceBalanceValue(VoiceBalance.Center);
    }
}
