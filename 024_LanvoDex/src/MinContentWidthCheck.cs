using LanvoDex.General.Paper.Uof;
using System.Windows.Forms;
using LanvoDex.General.Paper.Ofd;
using LanvoDex.General.Paper.Css.Syntax;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;

using LanvoDex.General.Paper.Uof.Op;
using LanvoDex.Xmp.Core;
 

/// <summary>
/// Checks if the given length is greater than or equal to the alternate width.
/// </summary>
class MinContentWidthCheck : AlternateWidthFilter
{
    public MinContentWidthCheck(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
    {
    }
    public override bool MatchesAlternateWidth(MediaEnvironment A_0)
    {
        return (this.GetLength()).ToPixels() >= A_0.GetAlternateSize().Width;
    }
}
