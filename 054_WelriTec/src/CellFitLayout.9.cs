/*
 * Reshapes a text layout rectangle so that the text flows around the floating frames listed by
 * FrameLayoutEngine, and widens a cell's rectangle by the table's right padding when the content
 * is too wide. ArrangeWrappedLayout and AdjustForCellPadding change the rectangle passed by ref
 * and pass the result to cty. IsAtTextBoundary tests the host text range's text against its
 * siblings.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
internal partial class CellFitLayout:TableLayoutBase {
internal bool IsAtTextBoundary() {
int d=17;
// Returns false when the host text ends with, or the next sibling's text starts with, any of the
// strings from ColumnCollection.b.
if(
((object)GetHost()as TextRange).Text.EndsWith(ColumnCollection.b("",d))||
((object)GetHost()as TextRange).Text.EndsWith(ColumnCollection.b("",d))||
((object)GetHost()as TextRange).Text.EndsWith(ColumnCollection.b("",d))||
((object)((object)GetHost()as TextRange).NextSibling as TextRange).Text.StartsWith(ColumnCollection.b("",d))||
((object)((object)GetHost()as TextRange).NextSibling as TextRange).Text.StartsWith(ColumnCollection.b("",d))||
((object)((object)GetHost()as TextRange).NextSibling as TextRange).Text.StartsWith(ColumnCollection.b("",d))
)return false;
// A host with no previous sibling, or with a previous sibling that is not a TextRange, counts as a
// boundary.
if(
(((object)GetHost()as TextRange).PreviousSibling==null)||
!((object)((object)GetHost()as TextRange).PreviousSibling is TextRange)||
!((object)((object)GetHost()as TextRange).PreviousSibling as TextRange).Text.EndsWith("")||
!((object)GetHost()as TextRange).Text.StartsWith("")||
!((object)GetHost()as TextRange).Text.EndsWith("")
)return true;
return
((object)((object)GetHost()as TextRange).NextSibling as TextRange).Text.StartsWith("")&&
((object)((object)GetHost()as TextRange).NextSibling as TextRange).Text.EndsWith("");
}
internal void ArrangeWrappedLayout(DocumentElement src0,System.Drawing.SizeF src2,ref System.Drawing.RectangleF src1) {
TextRange tr=null;
Paragraph ae=null;
if(src0 is TextRange)
tr=(object)src0 as TextRange;
else if(src0 is TextSegment&&((object)((object)src0 as TextSegment).sbh() is TextRange))
tr=(object)((object)src0 as TextSegment).sbh() as TextRange;
if(tr!=null)
ae=tr.OwnerParagraph!=null?tr.OwnerParagraph:tr.OwnerEmptyParagraph;
else if(src0 is ParagraphBase)
ae=((object)src0 as ParagraphBase).OwnerParagraph;
// Only paragraphs whose FrameVerticalPos is 2, or elements with no paragraph found, go on to the
// frame checks.
if(ae!=null&&ae.Format!=null&&ae.Format.FrameVerticalPos!=2)return;
if(ae==null&&src0 is TextRange&&((object)src0 as TextRange).OwnerEmptyParagraph!=null){
Section ps=FindOwnerSection(((object)src0 as TextRange).OwnerEmptyParagraph);
if(ps.ReLayout)return;
}
if(FrameLayoutEngine.hyi.Count<=0)return;
if(((object)ctd as LayoutContext).hbl())return;
if(ae!=null&&ae.Format.IsFrame)return;
System.Drawing.RectangleF aw=((object)ctd as LayoutContext).hbi();
for(int bz=0;bz<FrameLayoutEngine.hyi.Count;bz++){
System.Drawing.RectangleF frame=FrameLayoutEngine.hyi[bz];
// Frames more than 16 units to the side of the hbi rectangle are ignored.
if(aw.X>frame.Right+16f||aw.Right<frame.X-16f)continue;
// Overlap means the rectangle's top or its bottom (top plus src2.Height) lies within the frame's
// vertical span, bottom excluded.
bool overlaps=(src1.Y>=frame.Y&&src1.Y<frame.Bottom)||(src1.Y+src2.Height>=frame.Y&&src1.Y+src2.Height<frame.Bottom);
TextWrappingStyle style=FrameLayoutEngine.hyj[bz];
if(!overlaps||style==TextWrappingStyle.Inline||style==TextWrappingStyle.TopAndBottom||style==TextWrappingStyle.InFrontOfText||style==TextWrappingStyle.Behind){
// TopAndBottom pushes the rectangle below the frame and shrinks it by the distance moved; for
// example, Y 100 and Height 200 with the frame bottom at 150 give Y 150 and Height 150.
if(overlaps&&style==TextWrappingStyle.TopAndBottom){
src1.Height=src1.Height-(frame.Bottom-src1.Y);
src1.Y=frame.Bottom;
cty(src1);
}
continue;
}
DocumentObject p=(object)src0 as DocumentObject;
while(p!=null&&!(p is Paragraph))
p=p.Owner;
float yk=0f;
if(src0 is ParagraphBase){
ParagraphBase pb=(object)src0 as ParagraphBase;
if(pb.OwnerParagraph!=null){
yk=(float)((object)((LayoutItem2)pb.OwnerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).__n4fc82b26aecb47d2868c4efb().mvi();
}
else if(src0 is TextRange){
Paragraph owner=(object)((object)src0 as TextRange).CharacterFormat.BaseFormat.OwnerBase as Paragraph;
if(owner!=null)
yk=(float)((object)((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).__n4fc82b26aecb47d2868c4efb().mvi();
}
// A negative mvi value becomes its magnitude and is kept as an extra inset, and any other value
// gives no inset.
yk=yk<0f?System.Math.Abs(yk):0f;
}
Paragraph para=p as Paragraph;
// Paragraphs that are not left-aligned and cross the frame's left edge move below the frame and
// are not split around it.
if(para!=null&&para.Format.HorizontalAlignment!=HorizontalAlignment.Left&&src1.X<frame.X&&src1.X+src2.Width>frame.X){
src1.Height=src1.Height-(frame.Bottom-src1.Y);
src1.Y=frame.Bottom;
cty(src1);
continue;
}
// When the rectangle starts inside the frame, it is trimmed to the frame's right edge. For
// example, X 120 and Width 300 against a frame from 100 to 200 give Width 220 and X 200. If fewer
// than 16 units are left, the space from the frame to snh().Right is tried, then a move below the
// frame.
if(src1.X>=frame.X&&src1.X<frame.Right){
src1.Width=src1.Width-(frame.Right-src1.X)-yk;
if(src1.Width<16f){
src1.Width=ctc.snh().Right-frame.Right-yk;
if(src1.Width<16f){
src1.Height=src1.Height-(frame.Bottom-src1.Y);
src1.Y=frame.Bottom;
src1.Width=ctc.sng().Width;
cty(src1);
}
else{
src1.X=frame.Right;
cty(src1);
}
}
else{
src1.X=frame.Right;
cty(src1);
}
continue;
}
// When the frame starts inside the rectangle, the text keeps only the part to the left of the
// frame.
if(frame.X>src1.X&&src1.Right>frame.X){
src1.Width=frame.X-src1.X-yk;
if(src1.Width<16f){
src1.Width=ctc.snh().Right-frame.Right-yk;
if(src1.Width<16f){
src1.Height=src1.Height-(frame.Bottom-src1.Y);
src1.Y=frame.Bottom;
cty(src1);
}
else{
src1.X=frame.Right;
cty(src1);
}
}
else{
cty(src1);
}
continue;
}
// A rectangle wholly to the right of the frame is stretched to snh().Right.
if(src1.X>frame.X&&src1.X>frame.Right){
src1.Width=ctc.snh().Right-src1.X-yk;
cty(src1);
}
else if(src1.X>frame.X&&src1.X<frame.Right){
src1.Width=src1.Width-(frame.Right-src1.X);
src1.X=frame.Right;
cty(src1);
}
}
}
protected override void ClearCachedItem() {
ContentRunner l=(object)ctk() as ContentRunner;
bool m=l!=null&&l.uoj()>-1;
// csy is passed to ctd only when ctk() is a ContentRunner whose uoj() is not negative.
if(m&&csy!=null)
ctd.__n5feceb66ffc86f38d952786c(csy);
}
private void AdjustForCellPadding(DocumentElement src0,System.Drawing.SizeF src2,ref System.Drawing.RectangleF src1) {
// Acts only when the content is wider than the rectangle and is a text range in a table-cell
// paragraph. For example, Width 100 with a right padding of 5 becomes 105.
if(!(src2.Width>src1.Width))return;
TextRange tr=(object)src0 as TextRange;
if(tr==null||tr.OwnerParagraph==null)return;
Paragraph ae=tr.OwnerParagraph;
if(!ae.IsInCell||!(ae.Owner is TableCell))return;
float c=(ae.Owner.Owner.Owner as Table).TableFormat.Paddings.Right;
src1=new System.Drawing.RectangleF(src1.X,src1.Y,src1.Width+c,src1.Height);
cty(src1);
}
}
