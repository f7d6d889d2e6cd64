// DmlParagraphPropertiesIds: the keys a DrawingML paragraph keeps its properties under (015 ParagraphSettings.GetValue/SetValue and
// 015 DmlParagraphDefaults.2's defaults, keyed by DmlParagraphPropertiesIds.X). Held by no folder; written from its callers, which use
// the members only as keys (no cast, no arithmetic), in the namespace they name; members in alphabetical order as the callers name them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlParagraphPropertiesIds
    {
        Alignment,
        DefaultTabSize,
        FontAlignment,
        IsEastAsianLineBreakAllowed,
        IsHangingPunctuationAllowed,
        IsLatinLineBreakAllowed,
        LeftMargin,
        LineSpacing,
        RightMargin,
        RightToLeftFlowDirection,
        SpaceAfter,
        SpaceBefore,
        TextIdentation
    }
}
