/*
 * Reports which text anchoring type applies.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface ITextAnchor
{
    TextAnchoringType Anchoring();
}
