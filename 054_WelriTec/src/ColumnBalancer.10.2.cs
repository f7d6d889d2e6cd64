/*
 * Adds helpers to a partial layout class that inspect the paragraph behind htm and adjust the
 * children of DocumentLayout after a layout pass. Three predicates test that paragraph's widgets:
 * whether it holds a text range or is a lone column break, whether an IfField in it ends in the
 * same paragraph, and whether all of its text ranges are hidden. ApplyTabAlignment moves htm's
 * bounds relative to the tab stop of the last child. TrySplitLastLine reads the last child's
 * CellContentMetrics, removes or collapses trailing children through CollapseBackwards and
 * LayoutFromIndex, decrements htk for each child removed, and sets the state to Splitted.
 */
using System.Collections.Generic;
using System.Drawing;

internal partial class ColumnBalancer : LayoutBase
{
  internal bool ContainsColumnBreak()
  {
    // Each of the three predicates returns false unless htm.skh() is a paragraph and htm.slk() has
    // at least one child.
    if (!(htm.skh() is WelriTec.Documents.Paragraph) || htm.slk().Count <= 0)
      return false;
    WelriTec.Documents.Paragraph para = htm.skh() as WelriTec.Documents.Paragraph;
    WelriTec.Interface.IDocumentObjectCollection widgets = para.WidgetCollection;
    foreach (object obj in widgets)
    {
      if (obj is WelriTec.Fields.TextRange && (obj as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
        return true;
      // A column break counts only when it is the paragraph's sole widget; a break next to other
      // widgets does not return true here.
      if (widgets.Count == 1 && obj is WelriTec.Break && (obj as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
        return true;
    }
    return false;
  }

  internal bool HasIfFieldEnd()
  {
    if (!(htm.skh() is WelriTec.Documents.Paragraph) || htm.slk().Count <= 0)
      return false;
    WelriTec.Documents.Paragraph paragraph = htm.skh() as WelriTec.Documents.Paragraph;
    foreach (object widget in paragraph.WidgetCollection)
    {
      // The field's End must be owned by this same paragraph, compared by reference, so a field
      // whose end lies in another paragraph does not count.
      if (widget is WelriTec.Fields.IfField && (widget as WelriTec.Fields.IfField).DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field && (widget as WelriTec.Fields.IfField).End != null && (object) (widget as WelriTec.Fields.IfField).End.Owner == (object) paragraph)
        return true;
    }
    return false;
  }

  internal bool IsFullyHidden()
  {
    if (!(htm.skh() is WelriTec.Documents.Paragraph) || htm.slk().Count <= 0)
      return false;
    WelriTec.Documents.Paragraph paragraph = htm.skh() as WelriTec.Documents.Paragraph;
    int num1 = 0;
    int num2 = 0;
    foreach (object widget in paragraph.WidgetCollection)
    {
      if (widget is WelriTec.Fields.TextRange)
      {
        if ((widget as WelriTec.Fields.TextRange).CharacterFormat.Hidden)
          ++num1;
        ++num2;
      }
    }
    // Only text ranges are counted; a paragraph with none leaves both counters at 0 and returns
    // true.
    return num1 == num2;
  }

  private void ApplyTabAlignment()
  {
    if (DocumentLayout.slk().Count <= 0)
      return;
    TabLayout tabLayout = DocumentLayout.slk()[DocumentLayout.slk().Count - 1].skh().Indexer() as TabLayout;
    // Left tabs leave the bounds untouched, so only Centered, Right and Decimal shift the
    // content below.
    if (tabLayout == null || htm == null || tabLayout.GetJustification() == Spire.Layouting.TabJustification.Left)
      return;
    RectangleF bounds = htm.sli();
    // Example: with bounds.X 100, next tab stop 200 and width 40, Centered gives an offset of 180
    // and X becomes 280, while Right or Decimal give 160 and X becomes 260.
    float offset = (float) tabLayout.GetNextTabPosition((double) bounds.X, (WelriTec.Documents.Paragraph) null);
    switch (tabLayout.GetJustification())
    {
      case Spire.Layouting.TabJustification.Centered:
        offset -= bounds.Width / 2f;
        break;
      case Spire.Layouting.TabJustification.Right:
      case Spire.Layouting.TabJustification.Decimal:
        offset -= bounds.Width;
        break;
    }
    // A zero or negative offset leaves X unchanged, but the bounds are still written back through
    // skf.
    if (offset > 0f)
      bounds.X += offset;
    htm.skf(bounds);
  }

  private bool TrySplitLastLine()
  {
    // There is nothing to split when there are no children or when NeedsCellSplit returns true.
    if (DocumentLayout.slk().Count <= 0 || NeedsCellSplit())
      return false;
    IIndexable item = DocumentLayout.slk()[DocumentLayout.slk().Count - 1].skh();
    CellContentMetrics metrics = item.Indexer() as CellContentMetrics;
    if (metrics == null)
      return false;
    // When ccs() holds, the trailing run is collapsed back to an earlier child, that item is
    // passed on and the state becomes Splitted, yet false is returned.
    if (metrics.ccs())
    {
      item = CollapseBackwards(item, DocumentLayout, DocumentLayout.slk().Count - 1);
      __n4e07408562bedb8b60ce05c1(item);
      this.eib = Spire.Layouting.LayoutState.Splitted;
      return false;
    }
    // The last child is dropped only when ccu() holds and htn is false.
    if (!metrics.ccu() || htn)
      return false;
    DocumentLayout.slk().RemoveAt(DocumentLayout.slk().Count - 1);
    --htk;
    // A negative ccq() triggers ceb() before the item is passed on.
    if (metrics.ccq() < 0f)
      metrics.ceb();
    __n4e07408562bedb8b60ce05c1(item);
    this.eib = Spire.Layouting.LayoutState.Splitted;
    return true;
  }

  /// <summary>
  /// Walks back from index while each item reports ccs(); at the first earlier item that does not,
  /// it lays out from there and returns the item it stopped on.
  /// </summary>
  private IIndexable CollapseBackwards(IIndexable item, LayoutElement parent, int index)
  {
    RectangleF bounds = parent.slk()[index].sli();
    int lastIndex = index;
    CellContentMetrics metrics = item.Indexer() as CellContentMetrics;
    // At index 0 there is no earlier child, so a first child that reports ccs() is removed and its
    // wrapped items are collected.
    if (index == 0)
    {
      if (metrics.ccs())
      {
        LayoutElement first = parent.slk()[0];
        parent.slk().RemoveAt(0);
        CollectWrappedItems(first, true);
        --htk;
      }
      return item;
    }
    while (metrics != null && index > 0 && metrics.ccs())
    {
      int previousIndex = index - 1;
      IIndexable previous = parent.slk()[previousIndex].skh();
      metrics = previous.Indexer() as CellContentMetrics;
      if (metrics != null && !metrics.ccs())
      {
        LayoutFromIndex(bounds, parent, previousIndex, lastIndex);
        return item;
      }
      item = previous;
      --index;
    }
    return item;
  }

  private void LayoutFromIndex(RectangleF bounds, LayoutElement parent, int index, int lastIndex)
  {
    // The gap from the earlier child's bottom to the starting child's bottom; for example, 500 -
    // 320 = 180.
    float height = bounds.Bottom - parent.slk()[index].sli().Bottom;
    WelriTec.Section section = null;
    if (parent.skh() is WelriTec.Section)
      section = parent.skh() as WelriTec.Section;
    else if (parent.skh() is LayoutSlice && (parent.skh() as LayoutSlice).Parent is WelriTec.Section)
      section = (parent.skh() as LayoutSlice).Parent as WelriTec.Section;
    // When the parent is neither a section nor a slice of one, FindOwningSection is called with
    // the item passed by ref.
    if (section == null)
    {
      IIndexable item = parent.slk()[index].skh();
      section = FindOwningSection(parent, ref item);
    }
    // Children are removed only when that gap is less than the section's client height.
    if (section == null || !(height < section.PageSetup.ClientHeight))
      return;
    // Removes children from lastIndex down to index + 1, highest first, so lower indices stay
    // valid; the child at index itself is kept.
    for (int i = lastIndex; i > index; --i)
    {
      LayoutElement element = parent.slk()[i];
      parent.slk().RemoveAt(i);
      CollectWrappedItems(element, true);
      --htk;
    }
  }

  private bool NeedsCellSplit()
  {
    // Applies only when DocumentLayout has exactly one child.
    if (DocumentLayout.slk().Count != 1)
      return false;
    if (DocumentLayout.skh() is WelriTec.TableCell || DocumentLayout.skh() is LayoutSlice && (DocumentLayout.skh() as LayoutSlice).Parent is WelriTec.TableCell)
    {
      // The cell layout's aor() minus the ucr() of two of its indexer's members, compared for
      // exact equality with the Y of lqo().
      double available = (DocumentLayout.skh().Indexer() as CellLayout).aor() - DocumentLayout.skh().Indexer().__n4fc82b26aecb47d2868c4efb().ucr() - DocumentLayout.skh().Indexer().__n4a44dc15364204a80fe80e90().ucr();
      if (available == (LayoutContext as ColumnStateHandle).lqo().Y)
        return true;
    }
    // Outside a table cell this returns true, which also covers a slice of a cell whose values did
    // not match.
    return !(DocumentLayout.skh() is WelriTec.TableCell);
  }

  static ColumnBalancer()
  {
    // The shared static lists hto and htp are created empty once for the type.
    hto = new List<RectangleF>();
    htp = new List<WelriTec.Documents.TextWrappingStyle>();
  }
}
