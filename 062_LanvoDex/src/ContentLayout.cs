/*
 * Lays out a two-column grid as a list, with labels (bullets or numberings) in the first row's
 * left cell and the content they mark in the right cell. CollectLabels turns the label cells into
 * groups of consecutive labels. Cells that form no label go to the base handler as one grid.
 * LayoutContent pairs each content segment or grid item with the labels it vertically overlaps.
 * Pieces with no overlapping label fall back to the handler chain, and queued children are moved
 * into the context's applied style before that fallback and after a successful list layout.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class ContentLayout : ElementHandler
{
    private const int MaxNumber = 32767;
    private readonly DocumentWalker walker;
    private int defaultNumber;
    private readonly ArrayList pendingChildren = new ArrayList();

    internal ContentLayout(ElementHandler next, LayoutContext context)
      : base(next, context)
    {
      this.walker = new DocumentWalker(context);
    }

    internal ContentLayout(LayoutContext context)
      : this((ElementHandler) new DocumentWalker(context), context)
    {
    }

    /// <summary>
    /// Only a fully valid grid whose first row has exactly two cells is tried as a list. If that
    /// attempt returns false, or the element is anything else, the element goes to the base
    /// handler, so a false from TryLayoutList is never the final answer.
    /// </summary>
    internal override bool CanHandle(LayoutElement element)
    {
      bool handled = false;
      GridElement grid = element as GridElement;
      if (grid != null && grid.AllValid() && ((ElementGroup2) grid).GetItemAt(0).CellCount() == 2)
        handled = this.TryLayoutList(grid);
      if (handled)
      {
        this.FlushPending();
        ElementHandler.UpdateBaseline(grid, this.Context);
      }
      else
        handled = base.CanHandle(element);
      return handled;
    }

    private void FlushPending()
    {
      if (this.pendingChildren.Count == 0)
        return;
      foreach (ElementList3 child in this.pendingChildren)
        this.Context.AppliedStyle.AddChild(child);
      this.pendingChildren.Clear();
    }

    /// <summary>
    /// Returns false if the first row's left cell is not an ElementList2, if no label group forms,
    /// or if laying out the content reports false.
    /// </summary>
    private bool TryLayoutList(GridElement grid)
    {
      bool flag = false;
      ElementList2 labels = ((ElementGroup2) grid).GetItemAt(0).GetItemAt(0) as ElementList2;
      if (labels != null)
      {
        GridElement unmatched = new GridElement(true);
        ArrayList groups;
        if (this.CollectLabels(labels, out groups, unmatched))
        {
          ElementGroup2 content = ((ElementGroup2) grid).GetItemAt(0).GetItemAt(1) as ElementGroup2;
          if (content != null)
            flag = this.LayoutContent(content, groups);
          // Label cells that formed no label are still handled, as a single grid, through the base
          // handler, whatever the content result was.
          if (unmatched.ElementCount() != 0)
            base.CanHandle(unmatched);
        }
      }
      return flag;
    }

    /// <summary>
    /// List content is split by CurveFitter.GetSegments and grid content goes through LayoutGrid;
    /// any other type returns false. The result reflects only the last segment or item processed.
    /// </summary>
    private bool LayoutContent(ElementGroup2 content, ArrayList groups)
    {
      bool flag = false;
      ElementList2 list = content as ElementList2;
      if (list != null)
      {
        ElementGroup2 segments = new ElementGroup2(CurveFitter.GetSegments(list));
        foreach (LayoutItem item in segments)
        {
          ArrayList matched = this.SelectGroups(item.Element, groups);
          if (matched == null)
          {
            this.FlushPending();
            // A segment no label overlaps is reparented to the content's grandparent, outside the
            // list cell, before the base handler lays it out.
            item.Element.Parent = content.Parent.Parent;
            flag = base.CanHandle(item.Element);
          }
          else
          {
            ArrayList itemGroups = new ArrayList();
            itemGroups.Add((object) matched);
            item.Element.Parent = list.Parent;
            flag = this.LayoutList((ElementList2) item.Element, itemGroups);
          }
        }
      }
      else
      {
        GridElement grid = content as GridElement;
        if (grid != null)
          flag = this.LayoutGrid(grid, groups);
      }
      return flag;
    }

    private bool LayoutList(ElementList2 list, ArrayList groups)
    {
      return true;
    }

    private bool LayoutGrid(GridElement grid, ArrayList groups)
    {
      bool flag = false;
      LayoutArranger.ArrangeInline(grid);
      foreach (LayoutItem item in grid)
      {
        ArrayList matched = this.SelectGroups(item.Element, groups);
        item.Element.Parent = item.Element.Parent.Parent;
        if (matched == null)
        {
          this.FlushPending();
          // Unlabelled items are handled from the grid's grandparent with a refreshed baseline,
          // then reattached to the grid.
          item.Element.Parent = grid.Parent.Parent;
          ElementHandler.UpdateBaseline(item.Element, this.Context);
          flag = this.CanHandle(item.Element);
          item.Element.Parent = grid;
        }
        else if (item.Element is ElementList2)
        {
          ArrayList itemGroups = new ArrayList();
          itemGroups.Add((object) matched);
          flag = this.LayoutList((ElementList2) item.Element, itemGroups);
        }
        else if (item.Element is GridElement)
        {
          ArrayList itemGroups = new ArrayList();
          itemGroups.Add((object) matched);
          // A labelled nested grid gets an empty list carrying its labels, then the grid itself
          // goes back through CanHandle.
          ElementList2 list = new ElementList2();
          list.Parent = item.Element.Parent;
          this.LayoutList(list, itemGroups);
          flag = this.CanHandle(item.Element);
          // Context height becomes the span from the parent's top to the item's bottom, e.g.
          // parent Y 100 and item Bottom 340 give 240.
          this.Context.Height = item.Element.Bounds.Bottom - item.Element.Parent.Bounds.Y;
        }
      }
      return flag;
    }

    private ArrayList SelectGroups(LayoutElement element, ArrayList groups)
    {
      ArrayList result = null;
      for (int index = 0; index < groups.Count; ++index)
      {
        ArrayList matched = ContentLayout.MatchLabels((ArrayList) groups[index], element);
        if (matched != null)
        {
          if (result == null)
            result = new ArrayList();
          result.AddRange((ICollection) matched);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns the group's labels whose element mostly overlaps the given element vertically, in
    /// group order, or null when none does. An empty group or a non-ListLabel entry throws
    /// InvalidOperationException.
    /// </summary>
    private static ArrayList MatchLabels(ArrayList labels, LayoutElement element)
    {
      ArrayList matched = null;
      if (labels.Count == 0)
        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 5));
      for (int index = 0; index < labels.Count; ++index)
      {
        ListLabel label = labels[index] as ListLabel;
        if (label == null)
          throw new InvalidOperationException(PdfNamedAction.DecryptString("", 5));
        if (LayoutGeometry.IsMostlyVerticallyOverlapped(label.Element, element))
        {
          if (matched == null)
            matched = new ArrayList();
          matched.Add((object) label);
        }
      }
      return matched;
    }

    /// <summary>
    /// Walks the label cells by column and stops at the first column whose cell count is not one. A
    /// label that follows the last one in the current run extends it; otherwise the run is closed
    /// and a new one starts. For example, if B follows A but C does not follow B, the result is [A,
    /// B] and [C].
    /// </summary>
    private bool CollectLabels(ElementList2 labels, out ArrayList groups, GridElement unmatched)
    {
      groups = new ArrayList();
      ArrayList current = new ArrayList();
      for (int index = 0; index < labels.ColumnCount(); ++index)
      {
        if (labels.GetItemAt(index).CellCount() != 1)
          break;
        ArrayList numbers;
        ListLabel label = this.CreateLabel(labels, index, out numbers);
        // A cell with no label leaves the current run open, so the labels on either side can still
        // join one run.
        if (label == null)
          ((ElementGroup2) unmatched).AddElement(labels.GetItemAt(index).GetItemAt(0));
        else if (current.Count == 0)
          current.Add((object) label);
        else if (label.Follows((ListLabel) current[current.Count - 1]))
          current.Add((object) label);
        else
        {
          groups.Add((object) current);
          current = new ArrayList();
          current.Add((object) label);
        }
      }
      if (current.Count != 0)
        groups.Add((object) current);
      return groups.Count != 0;
    }

    /// <summary>
    /// A bullet takes defaultNumber and yields no numbers, while numbering text is parsed into its
    /// numbers. A number above 32767 makes the result null, so that cell is treated as unmatched.
    /// </summary>
    private ListLabel CreateLabel(ElementList2 labels, int index, out ArrayList numbers)
    {
      ListLabel label = (ListLabel) null;
      numbers = (ArrayList) null;
      if (ListLabel.IsBullet(labels.GetItemAt(index).GetItemAt(0).Text))
        label = new ListLabel(labels.GetItemAt(index).GetItemAt(0), this.defaultNumber);
      else if (ListLabel.TryParseNumbering(labels.GetItemAt(index).GetItemAt(0).Text, out numbers))
        label = new ListLabel(labels.GetItemAt(index).GetItemAt(0), numbers);
      if (numbers != null && !this.AreNumbersInRange(numbers))
        label = (ListLabel) null;
      return label;
    }

    private bool AreNumbersInRange(ArrayList numbers)
    {
      bool flag = true;
      foreach (int num in numbers)
      {
        if (num > 32767)
        {
          flag = false;
          break;
        }
      }
      return flag;
    }
}
