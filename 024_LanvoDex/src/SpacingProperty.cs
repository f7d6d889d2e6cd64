using System.Text;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a spacing value that is either normal or a length.
/// </summary>
internal class SpacingProperty : ValueBase
{
    private bool isNormal;
    private LengthValue parsedValue;

    internal SpacingProperty() : base(TokenReader.Empty)
    {
        isNormal = true;
    }

    internal SpacingProperty(TokenReader d) : base(d)
    {
        if (d.Type == TokenType.KeywordNormal)
        {
            isNormal = true;
            return;
        }
        parsedValue = LengthValue.Create(new LengthParser(true).Parse(d));
    }

    /// <summary>
    /// Gets the CSS text of the value.
    /// </summary>
    protected override string ToCssString
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            if (IsNormal)
            {
                builder.Append("");
            }
            else
            {
                builder.Append(ParsedValue);
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Gets a value indicating whether the value is normal.
    /// </summary>
    public bool IsNormal
    {
        get
        {
            return isNormal;
        }
    }

    /// <summary>
    /// Gets the parsed length.
    /// </summary>
    public LengthValue ParsedValue
    {
        get
        {
            return parsedValue;
        }
    }

    internal static SpacingProperty CreateInitial
    {
        get
        {
            return new SpacingProperty();
        }
    }
}
