/*
 * Combines two media conditions so that a match requires both, and its text form joins the two
 * conditions' own text with " && ".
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
/// Checks if both conditions are satisfied.
/// </summary>
class AndCheck : CompositeCheckBase, IMediaCondition
{
    IMediaCondition left;
    IMediaCondition right;

    public AndCheck(IMediaCondition A_0, IMediaCondition A_1)
    {
        this.left = A_0;
        this.right = A_1;
    }
    public override bool Matches(MediaEnvironment A_0)
    {
        // The right condition is evaluated only when the left one matches, so a failing left side
        // skips it entirely.
        if (this.left.Matches(A_0))
        {
            return this.right.Matches(A_0);
        }
        return false;
    }
    public override string ToString()
    {
        return this.left + " && " + this.right;
    }
}
