/*
 * Reports the text anchoring type used for layout.
 */
using Word = System.Drawing.RectangleF;

internal interface ITextAnchorProvider
{
	LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType GetAnchoring();
}
