// DmlFontAlignment: a DrawingML paragraph's font alignment (fontAlgn attribute) as 015 ParagraphSettings keeps it (FontAlignment;
// 015 DmlParagraphDefaults.2 defaults it to Baseline). Held by no folder; written from its callers, in the namespace they name: only the member they use.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlFontAlignment
    {
        Baseline
    }
}
