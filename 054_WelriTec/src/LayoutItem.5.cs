/*
 * Resizes a layout item's bounds so they enclose its children's boxes. The header and footer
 * variants also move bounds.Y to the topmost counted child and clamp the bottom against the page
 * setup. The frame variant rebuilds the height from its children and never writes bounds.Y.
 * IsFloatingContent classifies pictures and text-box tables by their text wrapping style.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using Spire.License;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class LayoutItem : IDisposable
{
    /// <summary>
    /// Counts only children that pass both owner checks. The bottom starts at bounds.Bottom, so
    /// children can only push it lower, and then it is capped at page height minus footer distance.
    /// </summary>
    public void ComputeFooterBounds(PageSetup pageSetup){
float top = bounds.Y;
float bottom = bounds.Bottom;
ElementCollection collected = new ElementCollection();
for (int i = 0,count = Children().Count; i < count; i++){
LayoutItem child = Children().ivk(i);
if (!child.Owner().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c()){continue;}
if (child.Owner().__n6b86b273ff34fce19d6b804e().__n9400f1b21cb527d7fa3d3eab()){continue;}
System.Drawing.RectangleF box=child.Box();
top=Math.Min(box.Y,top);
box=child.Box();
bottom=Math.Max(box.Bottom,bottom);
collected.ivk(child);
}
// Example: with a page height of 792 and a footer distance of 36, a child reaching 770 still
// leaves the bottom at 756.
if (bottom > (float)pageSetup.PageSize.Height-(float)pageSetup.FooterDistance){
bottom=(float)pageSetup.PageSize.Height-(float)pageSetup.FooterDistance;
}
bounds.Y = top;
if (bounds.Bottom == bottom){
return;
}
bounds.Height = bottom - top;
}

    /// <summary>
    /// Because the bottom starts at 0, the height comes from the children alone. A child that fails
    /// the owner checks still counts when its owner, directly or through a wrapper, is a framed
    /// paragraph with FrameVerticalPos 2.
    /// </summary>
    public void ComputeFrameBounds(){
float top = bounds.Y;
float bottom = (float)0;
for (int i = 0,count = Children().Count; i < count; i++){
LayoutItem child = Children().ivk(i);
Paragraph paragraph=null;
if (child.Owner() is Paragraph){
paragraph=child.Owner() as Paragraph;
}
else if (child.Owner() is ElementWrapper && (child.Owner() as ElementWrapper).crh() is Paragraph){
paragraph=(child.Owner() as ElementWrapper).crh() as Paragraph;
}
bool inFlow = child.Owner().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c()
    && !child.Owner().__n6b86b273ff34fce19d6b804e().__n9400f1b21cb527d7fa3d3eab();
if (!inFlow){
if (!child.Owner().__n6b86b273ff34fce19d6b804e().__n9400f1b21cb527d7fa3d3eab()){continue;}
if (paragraph == null){continue;}
if (!paragraph.Format.IsFrame){continue;}
if (paragraph.Format.FrameVerticalPos != 2){continue;}
}
System.Drawing.RectangleF box=child.Box();
// A child starting above bounds.Y can extend the bottom but never lowers the top.
if (box.Y >= bounds.Y){
System.Drawing.RectangleF r=child.Box();
top=Math.Min(r.Y,top);
}
System.Drawing.RectangleF q=child.Box();
bottom=Math.Max(q.Bottom,bottom);
}
if (bounds.Bottom == bottom){
return;
}
bounds.Height = bottom - top;
}

    /// <summary>
    /// Counts a child only when the first owner check passes and the second fails. The bottom is
    /// raised to at least HeaderDistance: with children ending at 20 and a HeaderDistance of 36,
    /// the bottom becomes 36.
    /// </summary>
    public void ComputeHeaderBounds(PageSetup pageSetup){
float top = bounds.Y;
float bottom = bounds.Bottom;
ElementCollection collected = new ElementCollection();
for (int i = 0,count = Children().Count; i < count; i++){
LayoutItem child = Children().ivk(i);
if (child.Owner().__n6b86b273ff34fce19d6b804e().__nb17ef6d19c7a5b1ee83b907c()
    && !child.Owner().__n6b86b273ff34fce19d6b804e().__n9400f1b21cb527d7fa3d3eab()){
System.Drawing.RectangleF box=child.Box();
top=Math.Min(box.Y,top);
box=child.Box();
bottom=Math.Max(box.Bottom,bottom);
continue;
}
if (child.Owner().__n6b86b273ff34fce19d6b804e().__n9400f1b21cb527d7fa3d3eab()){
collected.ivk(child);
}
}
if (bottom <= pageSetup.HeaderDistance){
bottom=pageSetup.HeaderDistance;
}
bounds.Y = top;
if (bounds.Bottom == bottom){
return;
}
// If the top lies below the forced bottom, the span is negative, so the height is set to 0
// instead.
if (bottom - top > 0){
bounds.Height = bottom - top;
}
else{
bounds.Height = (float)0;
}
}

    /// <summary>
    /// Pictures wrapped in front of or behind text return false. Any other non-table owner, or a
    /// table that is not a text box, returns true. A text-box table returns false only for those
    /// two wrapping styles.
    /// </summary>
    private bool IsFloatingContent(LayoutItem item){
if (item.Owner() is WelriTec.Fields.DocPicture){
if ((item.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText){
return false;
}
if ((item.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind){
return false;
}
}
if (item.Owner() is WelriTec.Table == false){
return true;
}
if ((item.Owner() as WelriTec.Table).IsTextBox == false){
return true;
}
if ((item.Owner() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText){
return false;
}
if ((item.Owner() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind){
return false;
}
return true;
}
}
