/*
 * Holds a CSS value that is either an integer or the automatic keyword. The auto flag stays true
 * until the private Integer setter stores a number, so BuildText writes either that number or a
 * fixed keyword string.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class IntegerOrAutoValue : CssExpression
{
    private bool m_isAuto;
    private int m_integer;

    internal IntegerOrAutoValue() : base(Token.CreateEmpty())
    {
        m_isAuto = true;
    }

    internal IntegerOrAutoValue(Token token) : base(token)
    {
        // The initial keyword counts as auto instead of being parsed as a number.
        if (token.Kind == TokenType.KeywordInitial)
        {
            m_isAuto = true;
            return;
        }
        // Parses the token as a number, wraps it as a length and casts its value to int; assigning
        // through Integer clears the auto flag.
        Integer = (int)LengthOrKeyword.FromLength(new CssValueParser(true).ParseNumber(token)).Value;
    }

    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        if (!m_isAuto)
        {
            builder.Append(Integer);
        }
        else
        {
            builder.Append(Strings.CssRegex__regex89);
        }
        return builder.ToString();
    }

    internal static IntegerOrAutoValue CreateAuto()
    {
        return new IntegerOrAutoValue();
    }

    public bool IsAuto
    {
        get { return m_isAuto; }
    }

    public int Integer
    {
        get { return m_integer; }
        private set
        {
            m_integer = value;
            m_isAuto = false;
        }
    }
}
