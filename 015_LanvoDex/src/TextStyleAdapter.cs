/*
 * Presents ParagraphSettings through ITextLayout by forwarding each member to a single paragraph
 * property. The pairing is fixed: Width reads TextIndentation, Height reads LeftMargin and
 * Baseline reads RightMargin. Outline, Foreground and Background take the Effect of LineSpacing,
 * SpaceAfter and SpaceBefore, and alignment is mapped by a switch.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class TextStyleAdapter: ITextLayout
{
  private readonly ParagraphSettings paragraph;
public TextStyleAdapter(ParagraphSettings settings){
paragraph =settings ;
}
TextAlignment ITextLayout.Alignment(){
return ToTextAlignment(paragraph .Alignment());
}
double ITextLayout.Width(){
return paragraph .TextIndentation();
}
double ITextLayout.Height(){
return paragraph .LeftMargin();
}
double ITextLayout.Baseline(){
return paragraph .RightMargin();
}
TransformBase2 ITextLayout.Outline(){
return paragraph .LineSpacing().Effect();
}
TransformBase2 ITextLayout.Foreground(){
return paragraph .SpaceAfter().Effect();
}
TransformBase2 ITextLayout.Background(){
return paragraph .SpaceBefore().Effect();
}
private static TextAlignment ToTextAlignment(DmlTextAlignment alignment){
switch(alignment) {
case DmlTextAlignment.Left:
return TextAlignment.Left;
case DmlTextAlignment.Center:
return TextAlignment.Center;
case DmlTextAlignment.Right:
return TextAlignment.Right;
case DmlTextAlignment.Justified:
return TextAlignment.Justified;
// These alignments have no value of their own in TextAlignment and collapse to Justified.
case DmlTextAlignment.JustifiedLow:
case DmlTextAlignment.Distributed:
case DmlTextAlignment.ThaiDistributed:
return TextAlignment.Justified;
}
// Any value not listed, including an unnamed enum value, falls back to Left.
return TextAlignment.Left;
}
}
