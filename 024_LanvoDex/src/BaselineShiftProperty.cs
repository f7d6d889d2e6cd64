/*
 * Holds a baseline shift read from a single token, either as a keyword of the BaselineShift
 * enumeration or as a numeric expression. The two private setters keep _isExpression in step, so
 * the setter that ran last decides which value is current. ToString prints that value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Linq;
using System.Text;

/// <summary>
/// Represents a parsed BaselineShift style value.
/// </summary>
internal class BaselineShiftProperty : DeclarationBase
{
    #region Fields

    private BaselineShift _baselineShift;
    private NavIndexValue _expression;
    /// <summary>
    /// When this is true, _baselineShift keeps whatever it held before and is not the current
    /// value.
    /// </summary>
    private bool _isExpression;

    #endregion

    #region ctor

    /// <summary>
    /// Creates a new Basline shift style value.
    /// </summary>
    internal BaselineShiftProperty()
        : base(CssTokenReader.Empty())
    {
        // Assigns through the setter so that the expression flag is cleared.
        BaselineShift = BaselineShift.Baseline;
    }

    /// <summary>
    /// Creates a new Basline shift style value.
    /// </summary>
    internal BaselineShiftProperty(CssTokenReader token)
        : base(token)
    {
        if (TokenType.KeywordBaseline == token.GetTokenType())
        {
            BaselineShift = EnumConverter.For<BaselineShift>().Parse(token);
            return;
        }

        // Only super and sub are taken as keywords here. Any other token is parsed as a number by
        // NumberParser2 and wrapped as an expression, so an unrecognized keyword also goes to the
        // number parser.
        switch (token.GetTokenType())
        {
            case TokenType.KeywordSuper:
            case TokenType.KeywordSub:
                BaselineShift = EnumConverter.For<BaselineShift>().Parse(token);
                break;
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
                builder.Append(EnumConverter.For<BaselineShift>().Format(BaselineShift));
            }
            return builder.ToString();
        }
    }

    #endregion

    #region Methods

    internal static BaselineShiftProperty CreateDefault
    {
        get { return new BaselineShiftProperty(); }
    }

    #endregion

    #region Properties

    public BaselineShift BaselineShift
    {
        get { return _baselineShift; }
        // Assigning a keyword clears the expression flag but leaves _expression as it was.
        private set
        {
            _isExpression = false;
            _baselineShift = value;
        }
    }

    public NavIndexValue Expression
    {
        get { return _expression; }
        private set
        {
            _isExpression = true;
            _expression = value;
        }
    }

    public bool IsExpression
    {
        get { return _isExpression; }
    }
    #endregion
}
