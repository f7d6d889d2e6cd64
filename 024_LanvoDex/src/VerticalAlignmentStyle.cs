/*
 * Holds a CSS vertical-align value that is either a keyword or a length; isKeyword records which
 * constructor ran, and only the matching field carries a value.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal class VerticalAlignmentStyle : CssValue
{
    private readonly CssLength length;
    private readonly bool isKeyword;
    private readonly VerticalAlign alignment;

    /// <summary>
    /// Length is left at its default here.
    /// </summary>
    internal VerticalAlignmentStyle(CssTerm term, VerticalAlign alignment)
        : base(term)
    {
        this.alignment = alignment;
        isKeyword = true;
    }

    /// <summary>
    /// Alignment is left at the default VerticalAlign value here.
    /// </summary>
    internal VerticalAlignmentStyle(CssTerm term, CssLength length)
        : base(term)
    {
        this.length = length;
        isKeyword = false;
    }

    public bool IsKeyword
    {
        get { return isKeyword; }
    }

    public CssLength Length
    {
        get { return length; }
    }

    public VerticalAlign Alignment
    {
        get { return alignment; }
    }

    /// <summary>
    /// Uses IsKeyword to choose how to format: a length is appended in its own string form, and a
    /// keyword is formatted by the VerticalAlign enum parser.
    /// </summary>
    protected override string ToString
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            if (!IsKeyword)
            {
                builder.Append((object)Length);
            }
            else
            {
                builder.Append(EnumParserFactory.GetParser<VerticalAlign>().Format(Alignment));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Each read builds a new baseline keyword with a default term, so no instance is shared.
    /// </summary>
    public static VerticalAlignmentStyle CreateBaseline
    {
        get { return new VerticalAlignmentStyle(CssTerm.CreateDefault(), VerticalAlign.Baseline); }
    }
}
