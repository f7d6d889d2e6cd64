using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This class represents a number.
/// </summary>
internal class NumericValue : ComponentBase
{
    private readonly CssLength value;
    private readonly bool useDefault;

    internal NumericValue(TokenReader token, CssLength value) : base(token)
    {
        useDefault = false;
        this.value = value;
    }


    internal NumericValue(TokenReader token) : base(token)
    {
        useDefault = true;
        value = Value;
    }

    public bool UseDefault
    {
        get { return useDefault; }
    }

    /// <summary>
    /// The the value represented by this instance.
    /// </summary>
    public CssLength Value
    {
        get { return value; }
    }

    /// <summary>
    /// Get the representative string of the this value.
    /// </summary>
    protected override string FormatValue
    {
        get
        {
            if (UseDefault)
            {
                return LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            return Value.ToString();
        }
    }

    /// <summary>
    /// Creates a 0.
    /// </summary>
    public static NumericValue CreateDefault
    {
        get
        {
            return new NumericValue(TokenReader.ᜀ(), new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
        }
    }
}
