/*
 * Exposes a CellStyle through the ITextAnchor interface. Index and offset are passed through
 * unchanged, and the anchoring value is converted to a TextAnchoringType.
 */
using System;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ItemAdapter : ITextAnchor
{
    private readonly CellStyle style;

    public ItemAdapter(CellStyle style)
	{
		this.style = style;
	}

	TextAnchoringType ITextAnchor.AnchoringType()
	{
		return ToTextAnchoringType(style.AnchoringType());
	}

    int ITextAnchor.Index()
    {
        return style.Index();
    }

    double ITextAnchor.Offset()
    {
        return style.Offset();
    }

    /// <summary>
    /// Top, Center and Bottom map to the same names. Justified, Distributed and any other value
    /// fall back to Top, so no input ever throws.
    /// </summary>
    private static TextAnchoringType ToTextAnchoringType(DmlTextAnchoringType anchoring)
    {
        switch (anchoring)
        {
            case DmlTextAnchoringType.Top:
                return TextAnchoringType.Top;
            case DmlTextAnchoringType.Center:
                return TextAnchoringType.Center;
            case DmlTextAnchoringType.Bottom:
                return TextAnchoringType.Bottom;
            case DmlTextAnchoringType.Justified:
            case DmlTextAnchoringType.Distributed:
                break;
            default:
                return TextAnchoringType.Top;
        }
        return TextAnchoringType.Top;
    }
}
