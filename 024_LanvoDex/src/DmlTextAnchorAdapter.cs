/*
 * Supplies the text anchoring for the basic layout renderer by reading the DML anchoring from the
 * chart style options and mapping it to the layout's own anchoring type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DmlTextAnchorAdapter : ITextAnchorProvider
{
    readonly ChartStyleOptions options;

    public DmlTextAnchorAdapter(ChartStyleOptions options)
    {
        this.options = options;
    }

    TextAnchoringType ITextAnchorProvider.GetTextAnchoring()
    {
        return ConvertAnchoring(options.adoy());
    }

    static TextAnchoringType ConvertAnchoring(DmlTextAnchoringType anchoring)
    {
        switch (anchoring)
        {
        case DmlTextAnchoringType.Bottom:
            return TextAnchoringType.Bottom;

        case DmlTextAnchoringType.Top:
            return TextAnchoringType.Top;

        case DmlTextAnchoringType.Center:
            return TextAnchoringType.Center;

        // Justified and Distributed have no layout equivalent and fall back to Top, as does any
        // unlisted value, so the mapping never throws.
        case DmlTextAnchoringType.Justified: // not supported
            return TextAnchoringType.Top;

        case DmlTextAnchoringType.Distributed: // not supported
            return TextAnchoringType.Top;

        }
        return TextAnchoringType.Top;
    }
}
