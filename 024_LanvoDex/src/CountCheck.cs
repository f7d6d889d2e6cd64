/*
 * Media condition on the environment's count feature: a stated count of zero matches any count
 * above zero, and any other count must be equal.
 */
using LanvoDex.General.Paper.Uof;
using System.Windows.Forms;
using LanvoDex.General.Paper.Ofd;
using LanvoDex.General.Paper.Css.Syntax;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;

using LanvoDex.General.Paper.Uof.Op;
using LanvoDex.Xmp.Core;

/// <summary>
/// Checks a count value; a count of zero matches any positive value.
/// </summary>
class CountCheck : CountComparisonBase, IMediaCondition
{
    public CountCheck(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
    {
        // A negative count is rejected while constructing, raising a parse error built from the
        // second reader.
        if (this.GetCount() < 0)
        {
            throw new CssParseException(A_1);
        }
    }

    public CountCheck(TokenReader A_0) : base(A_0, 0)
    {
    }
    public override bool Matches(MediaEnvironment A_0)
    {
        if (this.GetCount() == 0)
        {
            // Zero acts as a wildcard here: an environment count of 3 gives 3 > 0, which matches.
            return (A_0.GetCountFeature().GetCount()) > this.GetCount();
        }
        return (A_0.GetCountFeature().GetCount()) == this.GetCount();
    }
}
