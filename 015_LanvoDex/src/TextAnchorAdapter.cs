/*
 * Presents a ParagraphTarget as ITextLayoutInfo through explicit interface members, so the values
 * are reachable only through that interface. Line count and column spacing pass straight through,
 * and the anchoring type is mapped from the DML enum to the layout enum.
 */
using System;

internal class TextAnchorAdapter : ITextLayoutInfo
{
	private readonly ParagraphTarget target;
	public TextAnchorAdapter(ParagraphTarget A_0)
	{
		target = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType ITextLayoutInfo.AnchoringType()
	{
		return Convert(target.AnchoringType());
	}
	[System.Runtime.CompilerServices.SpecialName]
	int ITextLayoutInfo.LineCount()
	{
		return target.LineCount();
	}
	[System.Runtime.CompilerServices.SpecialName]
	double ITextLayoutInfo.ColumnSpacing()
	{
		return target.ColumnSpacing();
	}
	private static LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType Convert(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType A_0)
	{
		// Top, Center and Bottom map one to one. Justified, Distributed and any other value fall
		// back to Top, so the mapping never throws.
		switch(A_0)
		{
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top:
				return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Center:
				return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Center;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Bottom:
				return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Bottom;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Justified:
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Distributed:
				return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
		}

		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
	}
}
