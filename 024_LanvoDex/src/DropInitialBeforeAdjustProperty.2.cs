/*
 * Holds the before adjust of a drop initial, read from one token, either as a
 * DropInitialBeforeAdjust keyword or as a numeric expression. Six keyword token types go to the
 * enum converter, and every other token goes to NumberParser2. The two private setters keep
 * _isExpression matching the last value assigned, and ToString prints whichever value is current.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Linq;
using System.Text;

/// <summary>
/// Represents a parsed drop initial before adjust style value.
/// </summary>
internal class DropInitialBeforeAdjustProperty : DeclarationBase
{
    #region Fields

    private DropInitialBeforeAdjust _dropInitialBeforeAdjust;
    private NavIndexValue _expression;
    /// <summary>
    /// Set only through the BeforeAdjust and Expression setters.
    /// </summary>
    private bool _isExpression;

    #endregion

    #region ctor

    /// <summary>
    /// Creates a new drop initial before adjust style value.
    /// </summary>
    internal DropInitialBeforeAdjustProperty()
        : base(CssTokenReader.Empty())
    {
        // The default is TextBeforeEdge, assigned through the setter so that the expression flag
        // stays false.
        BeforeAdjust = DropInitialBeforeAdjust.TextBeforeEdge;
    }

    /// <summary>
    /// Creates a new drop initial before adjust style value.
    /// </summary>
    internal DropInitialBeforeAdjustProperty(CssTokenReader token)
        : base(token)
    {

        // Middle is parsed before the switch and gives the same kind of keyword result as the
        // cases below.
        if ((TokenType.KeywordMiddle == token.GetTokenType()))
        {
            BeforeAdjust = EnumConverter.For<DropInitialBeforeAdjust>().Parse(token);
            return;
        }

        switch (token.GetTokenType())
        {
            case TokenType.KeywordBeforeEdge:
            case TokenType.KeywordHanging:
            case TokenType.KeywordMathematical:
            case TokenType.KeywordCentral:
            case TokenType.KeywordTextBeforeEdge:
                BeforeAdjust = EnumConverter.For<DropInitialBeforeAdjust>().Parse(token);
                break;
            // Any token that is not one of these keywords, such as a number, is parsed by
            // NumberParser2 and stored as an expression.
            default:
                Expression = NavIndexValue.Create(new NumberParser2(true).Parse(token));
                break;
        }
    }

    #endregion

    #region  Overrides

    protected override string ToString
    {
        get
        {
            var builder = new StringBuilder();

            if (IsExpression)
            {
                builder.Append(Expression);
            }
            else
            {
                builder.Append(EnumConverter.For<DropInitialBeforeAdjust>().Format(BeforeAdjust));
            }
            return builder.ToString();
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Returns a new instance on each access.
    /// </summary>
    internal static DropInitialBeforeAdjustProperty CreateDefault
    {
        get { return new DropInitialBeforeAdjustProperty(); }
    }

    #endregion

    #region Properties

    public DropInitialBeforeAdjust BeforeAdjust
    {
        get { return _dropInitialBeforeAdjust; }
        private set
        {
            _dropInitialBeforeAdjust = value;
            _isExpression = false;
        }
    }

    public NavIndexValue Expression
    {
        get { return _expression; }
        private set
        {
            _expression = value;
            _isExpression = true;
        }
    }

    public bool IsExpression
    {
        get { return _isExpression; }
    }
    #endregion
}
