using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocumentPaginator : IDisposable
{
internal void RemoveTemporaryIfFields()
{
if(document == null || (!(document is Document)))
{
return;
}

if((document as Document).LayoutVariables.GetIfFieldParagraphs().Count <= 0)
{
return;
}

foreach(DocumentObject kv in (document as Document).LayoutVariables.GetIfFieldParagraphs())
{
if(!(kv is WelriTec.Documents.Paragraph))
{
continue;
}
int c = 0, d = 0;
System.Collections.Generic.List<DocumentObject> a = new System.Collections.Generic.List<DocumentObject>();
DocumentObject e = null, s;
if((kv as WelriTec.Documents.Paragraph).IsAddForIfField)
{
a.Add(kv);
}
else
{
d = (kv as WelriTec.Documents.Paragraph).Items.Count;
for(c = 0;c < d;c++)
{
e = (kv as WelriTec.Documents.Paragraph).Items[c];
if(e is WelriTec.Fields.ParagraphBase)
{
if((e as WelriTec.Fields.ParagraphBase).IsAddForIfField)
{
(e as WelriTec.Fields.ParagraphBase).IsAddForIfField = false;
a.Add(e);
}
}
}
}
for(int p = a.Count - 1;p >= 0;p--)
{
s = a[p];
if (s.Owner == null)
{
continue;
}
if (s.Owner.ChildObjects.IndexOf(s) <= -1)
{
continue;
}
if (s.Owner is WelriTec.Documents.Paragraph)
{
(s.Owner as WelriTec.Documents.Paragraph).Items.Remove(s);
continue;
}
#if WELRITEC_UNSETTLED_PARAGRAPH_ADMY // Paragraph.admy(int, bool) is held nowhere (twins PageLayouter.4:48 adly, DocumentLayouter.4.3:52 PrepareRemoval, .3.2:169 cad, .3:53 ResetLayout; no body); the IF-field list is filled by nothing, so this loop does not run
if (s is WelriTec.Documents.Paragraph)
{
(s as WelriTec.Documents.Paragraph).admy(0, true);
}
#else
if (s is WelriTec.Documents.Paragraph)
{
throw new NotSupportedException("Removing a paragraph an IF field added is not supported.");
}
#endif
s.Owner.ChildObjects.Remove(s);
}
}
}

internal void ClosePages()
{
if(Pages == null || Pages.Count <= 0)
{
return;
}

foreach(PageLayoutCalculator kv in Pages)
{
if(kv != null)
{
kv.Dispose2();
}
}
}

internal void ClearHeaderFooters()
{
if(headerFooters == null)
{
return;
}

foreach(HeaderFooter kv in headerFooters)
{
kv.ChildObjects.Clear();
}
}

private void StartNewPage()
{
PositionFootnotes();
ApplyVerticalAlignment();
LayoutLastSectionColumns();
if(document is Document)
{
WelriTec.PageSetup a = (GetSection() as Section).PageSetup.Clone(GetSection() as Section);
WelriTec.Documents.Rendering.PageLayoutEventArgs b = new WelriTec.Documents.Rendering.PageLayoutEventArgs();
b.PageIndex = PageIndex;
b.PageSetup = a;
(document as Document).OnPageLayout(b);
(GetSection() as Section).LayoutPageSetup = a;
}
LayoutInfo s = (GetSection() as IHasIdentity).Identity();
s.__n5feceb66ffc86f38d952786c(s.__n624b60c58c9d8bfb6ff1886c() + 1);
(GetSection() as IHasIdentity).Identity().__nc2356069e9d1e79ca9243781(false);
(GetSection() as IHasIdentity).Identity().__n785f3ec7eb32f30b90cd0fcf(false);
(GetSection() as IHasIdentity).Identity().__n535fa30d7e25dd8a49f15367(false);
(GetSection() as IHasIdentity).Identity().__n6b86b273ff34fce19d6b804e(0f);
int c = 0;
if(CurrentPage != null)
{
c = CurrentPage.lhq();
}
CurrentPage = new PageLayoutCalculator(GetSection(), PageIndex);
if(currentSection.PageSetup.RestartPageNumbering)
{
if(PageNumberRestarted || ((PageIndex == 0 || (GetSection() as IHasIdentity).Identity().__n624b60c58c9d8bfb6ff1886c() == 1) && currentSection.PageSetup.PageStartingNumber > 0))
{
CurrentPage.lid(currentSection.PageSetup.PageStartingNumber - 1);
PageIndex = CurrentPage.lii();
}
}
ApplyNoteOptions(true, c);
ColumnBalancer.floatingBounds = new System.Collections.Generic.List<System.Drawing.RectangleF>();
ColumnBalancer.floatingWrapStyles = new System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle>();
Pages.Add(CurrentPage);
CurrentPage.Container = Pages;
PageIndex = PageIndex + 1;
ColumnOffset = 0;
columnIndex = 0;
if(PendingPage != null)
{
PendingPage.CurrentPage = CurrentPage;
PendingPage.Pages = Pages;
}
}

private void PositionFootnotes()
{
if(CurrentPage == null)
{
return;
}

if(CurrentPage.lho().Count <= 0)
{
return;
}

WelriTec.FootEndnoteOptions a = null;
WelriTec.Section b = (CurrentPage.lho().ItemAt(0).Owner() as WelriTec.Body).Owner.aow();
a = b.FootnoteOptions;
a.ApplyBase(b.Document.FootnoteOptions);
if(a.Position == WelriTec.FootnotePosition.PrintAtBottomOfPage)
{
return;
}

float c = CurrentPage.lhn().ItemAt(2).Bounds().Bottom;
float d = CurrentPage.lho().ItemAt(0).Bounds().Top - 12;
float e = d - c;
if(e != 0)
{
foreach(LayoutBlock kv in CurrentPage.lho())
{
kv.Move(0, -e, true);
}
}

if(CurrentPage.lhp().Count <= 0)
{
return;
}

float nl = CurrentPage.lho().GetLast().Bounds().Bottom;
float s = nl - CurrentPage.lho().ItemAt(0).Bounds().Top + 12;
foreach(LayoutBlock kv in CurrentPage.lhp())
{
kv.Move(0, s, true);
}
}

private void ResetColumnState()
{
columnIndex = 0;
ColumnOffset = 0;
FloatPositions.Clear();
FloatFlags.Clear();
FloatSpacings.Clear();
}

private bool LayoutSectionBreak(ref bool A_0)
{
bool a = false;
if(!PageNumberRestarted)
{
return a;
}

contentWidth = contentWidth + PendingSpacing;
SectionBreakType d = GetSection().BreakCode;
switch(d)
{
case SectionBreakType.NoBreak:
{
WelriTec.Section b = GetSection().Document.Sections[GetSection().Document.Sections.IndexOf(GetSection()) - 1];
SizeF e = b.PageSetup.PageSize;
if(e.Width != GetSection().PageSetup.PageSize.Width || e.Height != GetSection().PageSetup.PageSize.Height)
{
a = true;
}
else
{
if(b.Columns.Count != 1)
{
AddColumnLines(b, true);
}
else
{
int c = GetActiveItem().lhn().Count;
RectangleF nl = GetActiveItem().lhn().ItemAt(c - 1).Bounds();
contentWidth = nl.Bottom - BottomMargin;
PendingSpacing = contentWidth;
}
if(ContinuesFromPrevious)
{
a = true;
}
else
{
ResetColumnState();
PageNumberRestarted = false;
ContinuesFromPrevious = false;
a = false;
}
}
if((b.LayoutInfo as BlockSpacing).IsBreakBefore)
{
a = true;
}
break;
}
case SectionBreakType.NewColumn:
{
if((GetSection() as WelriTec.Section).SectPr.GetColumnCount() == 1)
{
a = true;
PendingSpacing = 0;
}
break;
}
case SectionBreakType.NewPage:
{
a = true;
PendingSpacing = 0;
break;
}
case SectionBreakType.EvenPage:
{
if(IsEvenPage())
{
A_0 = true;
StartNewPage();
BuildHeaderFooters();
ResetPageState();
}
a = true;
PendingSpacing = 0;
break;
}
case SectionBreakType.Oddpage:
{
if(!IsEvenPage())
{
A_0 = true;
StartNewPage();
BuildHeaderFooters();
ResetPageState();
}
a = true;
PendingSpacing = 0;
break;
}
}
return a;
}

private void LayoutLastSectionColumns()
{
int c = GetSection().Document.Sections.IndexOf(GetSection());
if(c < 0)
{
return;
}

WelriTec.Section b = GetSection().Document.Sections[c];
if(b == null)
{
return;
}

if(b.Columns.Count <= 1)
{
return;
}

if(GetActiveItem() == null)
{
return;
}

if(GetActiveItem().lhn().Count <= 2)
{
return;
}

AddColumnLines(b, false);
}

private void AddColumnLines(WelriTec.Section A_0, bool A_1)
{
int a = GetActiveItem().lhn().Count;
int b = 0;
if(a < 3)
{
return;
}

float c = 0;
for(int d = a;d > 1;d--)
{
object e = GetActiveItem().lhn().ItemAt(d - 1).Owner();
if(e is ParagraphHolder)
{
if((e as ParagraphHolder).cqp() is ParagraphHolder)
{
if(((e as ParagraphHolder).cqp() as ParagraphHolder).cqq() is WelriTec.Section)
{
e = ((e as ParagraphHolder).cqp() as ParagraphHolder).cqq();
}
}
else if((e as ParagraphHolder).cqp() is WelriTec.Section)
{
e = (e as ParagraphHolder).cqp();
}
}
else if(e is Document)
{
if(GetActiveItem().lhn().ItemAt(d - 1).Children().Count > 0 && GetActiveItem().lhn().ItemAt(d - 1).Children().ItemAt(0).Owner() is WelriTec.Section)
{
e = GetActiveItem().lhn().ItemAt(d - 1).Children().ItemAt(0).Owner();
}
}
if(!(e is WelriTec.Section) || e as WelriTec.Section != A_0)
{
break;
}
c = Math.Max(c, GetActiveItem().lhn().ItemAt(d - 1).Bounds().Bottom);
b = b + 1;
}

if(A_1)
{
contentWidth = c - BottomMargin;
PendingSpacing = contentWidth;
}

if(!A_0.PageSetup.ColumnsLineBetween)
{
return;
}

if(b <= 0)
{
return;
}

RectangleF p = GetActiveItem().lhn().ItemAt(GetActiveItem().lhn().Count - b).Bounds();
float s;
if(p.Bottom == c)
{
s = p.Height;
}
else
{
s = c - p.Top;
}
ChildItemList ly = GetActiveItem().lhn().ItemAt(GetActiveItem().lhn().Count - 1).Children();
for(int by = 0;by < A_0.Columns.Count;by++)
{
if(by >= b || by + 1 >= A_0.Columns.Count)
{
continue;
}
float space = A_0.Columns[by].Space;
float width = A_0.Columns[by].Width;
LayoutBlock line = new LayoutBlock(A_0);
line.Bounds(new RectangleF(p.X + width + space / 2, p.Y, 1, s));
line.Label = BookmarkStart.b("", 14);
ly.AddNode(line);
p = new RectangleF(p.X + width + space, p.Y, 1, s);
}
}

}
