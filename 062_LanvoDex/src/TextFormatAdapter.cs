/*
 * Presents a DrawingML paragraph's properties through the ITextLayout interface. Each interface
 * member forwards to one property and is read afresh on every call, since nothing is cached. The
 * member names differ from the properties they read: Width reads TextIndentation, Height reads
 * LeftMargin and Baseline reads RightMargin. Outline, Underline and Background return the items of
 * LineSpacing, SpaceAfter and SpaceBefore.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class TextFormatAdapter : ITextLayout {
    
    private readonly DmlParagraphProperties properties;
    
    public TextFormatAdapter(DmlParagraphProperties properties) {
        this.properties = properties;
    }
    [System.Runtime.CompilerServices.SpecialName]
    TextAlignment ITextLayout.Alignment() {
        return ConvertAlignment(properties.Alignment);
    }
    [System.Runtime.CompilerServices.SpecialName]
    double ITextLayout.Width() {
        return properties.TextIndentation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    double ITextLayout.Height() {
        return properties.LeftMargin;
    }
    [System.Runtime.CompilerServices.SpecialName]
    double ITextLayout.Baseline() {
        return properties.RightMargin;
    }
    [System.Runtime.CompilerServices.SpecialName]
    TransformBase2 ITextLayout.Outline() {
        return properties.LineSpacing.GetItems();
    }
    [System.Runtime.CompilerServices.SpecialName]
    TransformBase2 ITextLayout.Underline() {
        return properties.SpaceAfter.GetItems();
    }
    [System.Runtime.CompilerServices.SpecialName]
    TransformBase2 ITextLayout.Background() {
        return properties.SpaceBefore.GetItems();
    }
    private static TextAlignment ConvertAlignment(DmlTextAlignment alignment) {
        switch (alignment)
		{
		case DmlTextAlignment.Left:
			return TextAlignment.Left;
		case DmlTextAlignment.Center:
			return TextAlignment.Center;
		case DmlTextAlignment.Right:
			return TextAlignment.Right;
		case DmlTextAlignment.Justified:
			return TextAlignment.Justified;
		// These three variants have no layout counterpart of their own and are drawn as plain
		// Justified.
		case DmlTextAlignment.JustifiedLow:
		case DmlTextAlignment.Distributed:
		case DmlTextAlignment.ThaiDistributed:
			return TextAlignment.Justified;
		}
		// Any value not listed above falls back to Left rather than throwing.
		return TextAlignment.Left;
    }
}
