/*
 * Rearranges a tree of positioned page elements into larger groups by repeatedly merging siblings
 * that touch or line up. LayoutRoot and LayoutRows both recurse into active child containers
 * first, so inner containers are arranged before their parent. LayoutRoot then runs six merge
 * passes in a loop until none reports a change, while LayoutRows only joins adjacent text of
 * similar height. Both finish with one MergeAbove and one MergeBelow pass. Each pass finds
 * geometric neighbours through the container's Find and GetSorted queries, moves elements between
 * nodes, and relies on Refresh after a round that changed something. A skipped collection is
 * passed through every pass, and any node in it is neither a merge target nor a candidate.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class LayoutEngine2
{
  /// <summary>
  /// Tolerance passed as the second argument to FindRight when MergeAdjacentText looks for the
  /// single piece to the right of a text node; the static constructor sets it to 0.25.
  /// </summary>
  private static readonly float NeighbourTolerance;

  /// <summary>
  /// Entry point for a full layout: it starts with an empty skipped collection, so no node is
  /// excluded, and hands over to LayoutChildren.
  /// </summary>
  internal static void LayoutRoot(Container container)
  {
    ElementCollection skipped = new ElementCollection();
    LayoutEngine2.LayoutChildren(container, skipped);
  }

  /// <summary>
  /// Children are laid out bottom-up: each active child container gets its own LayoutRoot run, with
  /// a fresh skipped collection, before this container's merge loop. An inactive container still
  /// has its children processed, but it is not merged itself.
  /// </summary>
  internal static void LayoutChildren(Container container, ElementCollection skipped)
  {
    foreach (ElementNode node in container)
    {
      if (skipped.Contains(node))
        continue;
      if (!node.GetElement().IsActive())
        continue;
      if (node.GetElement() is Container)
        LayoutEngine2.LayoutRoot((Container) node.GetElement());
    }
    if (!container.IsActive())
      return;
    LayoutEngine2.MergeUntilStable(container, skipped);
  }

  /// <summary>
  /// Lighter variant of LayoutRoot that recurses the same way but only merges adjacent text, with
  /// the height-ratio check switched on, before the final above and below passes.
  /// </summary>
  internal static void LayoutRows(Container container)
  {
    ElementCollection skipped = new ElementCollection();
    foreach (ElementNode node in container)
    {
      if (skipped.Contains(node))
        continue;
      if (!node.GetElement().IsActive())
        continue;
      if (node.GetElement() is Container)
        LayoutEngine2.LayoutRows((Container) node.GetElement());
    }
    if (!container.IsActive())
      return;
    bool changed;
    // Rounds repeat until MergeAdjacentText reports no merge, and the container is refreshed after
    // each round that changed something, before the next neighbour search.
    do
    {
      changed = false;
      changed |= LayoutEngine2.MergeAdjacentText(container, skipped, true);
      if (changed)
        container.Refresh();
    }
    while (changed);
    // The above and below passes run once, after the loop has settled, not inside each round.
    LayoutEngine2.MergeAbove(container, skipped);
    LayoutEngine2.MergeBelow(container, skipped);
  }

  /// <summary>
  /// Walks up the parent chain and returns the nearest ancestor that is a Container, setting found
  /// to true. The element itself is never tested, only its parents. If found is already true on
  /// entry, or no ancestor is a Container, the result is null and found is left unchanged.
  /// </summary>
  internal static Element FindRootNode(Element element, ref bool found)
  {
    Element result = null;
    if (element.GetParent() != null && !found)
    {
      if (element.GetParent() is Container)
      {
        found = true;
        result = element.GetParent();
      }
      else
        result = LayoutEngine2.FindRootNode(element.GetParent(), ref found);
    }
    return result;
  }

  /// <summary>
  /// Builds one ElementSource from a container's children, recursing into nested containers. Each
  /// nested container's flattened ElementSource is passed to Add as one entry, and leaf elements
  /// are added directly.
  /// </summary>
  internal static ElementSource FlattenElements(Container container)
  {
    ElementSource result = new ElementSource();
    foreach (ElementNode node in container)
    {
      if (node.GetElement() is Container)
      {
        Container inner = (Container) node.GetElement();
        ElementSource flattened = LayoutEngine2.FlattenElements(inner);
        result.Add(flattened);
      }
      else
        result.Add(node.GetElement());
    }
    return result;
  }

  /// <summary>
  /// Fixed-point loop: each round runs all six passes in the order shown and ORs their results, so
  /// every pass still runs after an earlier one has changed something. The loop ends only after a
  /// full round in which no pass reports a change.
  /// </summary>
  private static void MergeUntilStable(Container container, ElementCollection skipped)
  {
    bool changed;
    do
    {
      changed = false;
      changed |= LayoutEngine2.RegroupCells(container, skipped);
      changed |= LayoutEngine2.MergeAdjacentText(container, skipped, false);
      changed |= LayoutEngine2.UnwrapSingleCells(container, skipped);
      changed |= LayoutEngine2.MoveIntoContainers(container, skipped);
      changed |= LayoutEngine2.MergeAlignedNeighbours(container, skipped);
      changed |= LayoutEngine2.MergeIntoCells(container, skipped);
      if (changed)
        container.Refresh();
    }
    while (changed);
    LayoutEngine2.MergeAbove(container, skipped);
    LayoutEngine2.MergeBelow(container, skipped);
  }

  /// <summary>
  /// Joins a text node with the one element directly to its right. A pair merges only if exactly
  /// one neighbour is found, that neighbour is active and is neither a Container nor a
  /// RichTextSpan, and the union of both bounds covers at most two elements. With compareHeights
  /// set, the taller height must be under 2.5 times the shorter: heights 10 and 24 give 2.4 and
  /// merge, while 10 and 25 give 2.5 and are skipped. Returns true if any pair merged.
  /// </summary>
  private static bool MergeAdjacentText(Container container, ElementCollection skipped, bool compareHeights)
  {
    bool merged = false;
    foreach (ElementNode node in container)
    {
      if (skipped.Contains(node))
        continue;
      if (node.GetElement() is Container)
        continue;
      if (!node.GetElement().IsActive())
        continue;
      TextNode text = node.GetElement() as TextNode;
      if (text == null)
        continue;
      ElementCollection neighbours = container.FindRight(node, LayoutEngine2.NeighbourTolerance, 0.0f);
      if (neighbours.GetCount() != 1)
        continue;
      if (neighbours.GetAt(0).GetElement() is Container)
        continue;
      if (neighbours.GetAt(0).GetElement() is RichTextSpan)
        continue;
      if (!neighbours.GetAt(0).GetElement().IsActive())
        continue;
      // A third element inside the combined rectangle blocks the merge.
      ElementCollection covered = container.FindInRect(RectangleF.Union(text.Bounds(), neighbours.GetAt(0).GetElement().Bounds()));
      if (covered.GetCount() > 2)
        continue;
      RectangleF firstBounds = covered.GetAt(0).GetElement().Bounds();
      RectangleF secondBounds = covered.GetAt(1).GetElement().Bounds();
      float larger = Math.Max(firstBounds.Height, secondBounds.Height);
      float smaller = Math.Min(firstBounds.Height, secondBounds.Height);
      if (compareHeights && !(larger / smaller < 2.5))
        continue;
      // A RichTextSpan on the left is first wrapped in a new ElementSource that takes its place in
      // the node, and the neighbour is then added to that source instead of to the span.
      if (text is RichTextSpan)
        text = LayoutEngine2.WrapInSource(text, node, container);
      merged = true;
      text.Add(neighbours.GetAt(0).GetElement());
      // The neighbour's node is removed after its element has been added to the text, so the
      // element is not listed twice in the container.
      neighbours.GetAt(0).Remove();
    }
    return merged;
  }

  /// <summary>
  /// Replaces the node's element with a new ElementSource that is parented to the container and
  /// holds the original text, then returns that source through the node.
  /// </summary>
  private static TextNode WrapInSource(TextNode text, ElementNode node, Container container)
  {
    Element element = text;
    ElementSource source = new ElementSource();
    source.SetParent(container);
    source.Add(element);
    node.SetElement((Element) source);
    return (TextNode) node.GetElement();
  }

  /// <summary>
  /// Each visited node is treated as a possible target container, and the first active neighbour it
  /// can take is moved into it, at most one per node. Nodes are visited in left order for
  /// horizontal containers and top order otherwise. In a vertical container the neighbours are
  /// searched to the left and right; in a horizontal one, above and below.
  /// </summary>
  private static bool MoveIntoContainers(Container container, ElementCollection skipped)
  {
    // Earlier passes of the same round do not refresh, so the refresh here comes before the sorted
    // list and the neighbour queries below.
    container.Refresh();
    bool moved = false;
    PageElementSortDimensionEnum dimension = container.IsHorizontal() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
    ElementCollection sorted = container.GetSorted(dimension, false);
    foreach (ElementNode node in sorted)
    {
      if (!node.GetElement().IsActive())
        continue;
      if (skipped.Contains(node))
        continue;
      ElementCollection neighbours;
      if (!container.IsHorizontal())
      {
        neighbours = container.FindLeft(node, 0.0f, container.Bounds().Height);
        neighbours.AddRange(container.FindRight(node, 0.0f, container.Bounds().Height));
      }
      else
      {
        neighbours = container.FindAbove(node, container.Bounds().Width, 0.0f);
        neighbours.AddRange(container.FindBelow(node, container.Bounds().Width, 0.0f));
      }
      // Skipped nodes are dropped from the neighbour list, so they are never moved.
      neighbours.RemoveAll(skipped);
      foreach (ElementNode neighbour in neighbours)
      {
        if (!neighbour.GetElement().IsActive())
          continue;
        if (!LayoutEngine2.TryMoveIntoContainer(neighbour, node, container.IsHorizontal()))
          continue;
        moved = true;
        break;
      }
    }
    return moved;
  }

  /// <summary>
  /// Moves the node's element into the target only if the target is a Container whose extent
  /// contains it, tested horizontally or vertically according to the flag, and removes the node on
  /// success. Otherwise it returns false and changes nothing.
  /// </summary>
  private static bool TryMoveIntoContainer(ElementNode node, ElementNode target, bool horizontal)
  {
    bool moved = false;
    if (target.GetElement() is Container)
    {
      bool contained;
      if (horizontal)
        contained = GeometryHelper.ContainsHorizontally(target.GetElement(), node.GetElement());
      else
        contained = GeometryHelper.ContainsVertically(target.GetElement(), node.GetElement());
      if (contained)
      {
        ((Container) target.GetElement()).Add(node.GetElement());
        node.Remove();
        moved = true;
      }
    }
    return moved;
  }

  /// <summary>
  /// Pulls each active ElementSource found above a horizontal container into that container,
  /// visiting nodes from the top. Non-container nodes and vertical containers take nothing, and
  /// skipped nodes are excluded both as targets and as candidates.
  /// </summary>
  private static void MergeAbove(Container container, ElementCollection skipped)
  {
    ElementCollection sorted = container.GetSorted(PageElementSortDimensionEnum.Top, false);
    foreach (ElementNode node in sorted)
    {
      if (skipped.Contains(node))
        continue;
      if (!node.GetElement().IsActive())
        continue;
      ElementCollection above = container.FindAbove(node, 0.0f, container.Bounds().Width);
      above.RemoveAll(skipped);
      foreach (ElementNode other in above)
      {
        if (!other.GetElement().IsActive())
          continue;
        if (!(node.GetElement() is Container))
          continue;
        if (!(other.GetElement() is ElementSource))
          continue;
        Container target = (Container) node.GetElement();
        if (!target.IsHorizontal())
          continue;
        target.Add(other.GetElement());
        other.Remove();
      }
    }
  }

  /// <summary>
  /// Joins horizontal containers stacked vertically. Every horizontal container found below a
  /// horizontal container has all its children moved into the upper one, and its own node is then
  /// removed. Nodes are visited in left order.
  /// </summary>
  private static void MergeBelow(Container container, ElementCollection skipped)
  {
    ElementCollection sorted = container.GetSorted(PageElementSortDimensionEnum.Left, false);
    foreach (ElementNode node in sorted)
    {
      if (skipped.Contains(node))
        continue;
      if (!node.GetElement().IsActive())
        continue;
      ElementCollection below = container.FindBelow(node, 0.0f, container.Bounds().Width);
      below.RemoveAll(skipped);
      foreach (ElementNode other in below)
      {
        if (!other.GetElement().IsActive())
          continue;
        if (!(node.GetElement() is Container))
          continue;
        if (!(other.GetElement() is Container))
          continue;
        Container target = (Container) node.GetElement();
        Container source = (Container) other.GetElement();
        if (!target.IsHorizontal())
          continue;
        if (!source.IsHorizontal())
          continue;
        // Each child is added to the target and then removed from the source, which empties it
        // before its node is removed.
        foreach (ElementNode child in source)
        {
          target.Add(child.GetElement());
          child.Remove();
        }
        other.Remove();
      }
    }
  }

  /// <summary>
  /// In horizontal containers, containers below each node are tried as matching rows. In vertical
  /// ones, plain pieces to the right are tried as parts of the same text. The return flag is true
  /// if any merge attempt succeeded.
  /// </summary>
  private static bool MergeAlignedNeighbours(Container container, ElementCollection skipped)
  {
    bool merged = false;
    PageElementSortDimensionEnum dimension = container.IsHorizontal() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
    ElementCollection sorted = container.GetSorted(dimension, false);
    foreach (ElementNode node in sorted)
    {
      if (skipped.Contains(node))
        continue;
      if (!node.GetElement().IsActive())
        continue;
      ElementCollection neighbours;
      if (container.IsHorizontal())
        neighbours = container.FindBelow(node, 0.0f, container.Bounds().Width);
      else
        neighbours = container.FindRight(node, container.Bounds().Height, 0.0f);
      neighbours.RemoveAll(skipped);
      foreach (ElementNode other in neighbours)
      {
        if (!other.GetElement().IsActive())
          continue;
        bool canMerge = false;
        // A pair of containers goes to MergeContainers, which decides on its own whether they form
        // matching rows. Mixed pairs of one container and one plain piece never merge.
        if (node.GetElement() is Container && other.GetElement() is Container)
        {
          merged |= LayoutEngine2.MergeContainers(node, other, container);
        }
        else if (!(node.GetElement() is Container) && !(other.GetElement() is Container) && !container.IsHorizontal())
        {
          // Two plain pieces in a vertical container merge when they are vertically aligned;
          // otherwise CanJoin decides from line spacing, gap, baseline and orientation.
          if (GeometryHelper.IsVerticallyAligned(node.GetElement(), other.GetElement()))
            canMerge = true;
          else
            canMerge = LayoutEngine2.CanJoin(node.GetElement(), other.GetElement());
        }
        if (canMerge)
          merged |= LayoutEngine2.MergeNodes(node, other);
      }
    }
    return merged;
  }

  /// <summary>
  /// Moves pieces from an ElementSource just right of a container into a text child of that
  /// container. It needs exactly one right neighbour that is an ElementSource, searched with 0.5 as
  /// the second argument. The first child whose horizontal extent contains that source becomes the
  /// target, and if that child is not a TextNode nothing happens. Each item that CanMergeInto
  /// accepts is moved into the target.
  /// </summary>
  private static bool MergeIntoCells(Container container, ElementCollection skipped)
  {
    bool merged = false;
    foreach (ElementNode node in container)
    {
      if (skipped.Contains(node))
        continue;
      if (!(node.GetElement() is Container))
        continue;
      TextNode target = null;
      ElementCollection neighbours = container.FindRight(node, 0.5f, 0.0f);
      if (neighbours.GetCount() == 1 && neighbours.GetAt(0).GetElement() is ElementSource)
      {
        foreach (ElementNode child in (Container) node.GetElement())
        {
          if (!GeometryHelper.ContainsHorizontally(child.GetElement(), neighbours.GetAt(0).GetElement()))
            continue;
          target = child.GetElement() as TextNode;
          break;
        }
      }
      if (target == null)
        continue;
      foreach (ElementNode item in (ElementSource) neighbours.GetAt(0).GetElement())
      {
        if (!GeometryHelper.CanMergeInto(item.GetElement(), target))
          continue;
        target.Add(item.GetElement());
        item.Remove();
        merged = true;
      }
    }
    return merged;
  }

  /// <summary>
  /// Compares the two containers cell by cell in left order and returns false at the first pair
  /// whose left edges differ. The second list is indexed by position in the first, so it needs at
  /// least as many cells; MergeContainers checks for equal child counts before calling.
  /// </summary>
  private static bool HaveMatchingCells(Container first, Container second)
  {
    bool matching = true;
    ElementCollection firstCells = first.GetSorted(PageElementSortDimensionEnum.Left, false);
    ElementCollection secondCells = second.GetSorted(PageElementSortDimensionEnum.Left, false);
    int index = 0;
    foreach (ElementNode cell in firstCells)
    {
      if (GeometryHelper.HaveSameLeft(cell.GetElement(), secondCells.GetAt(index++).GetElement()))
        continue;
      matching = false;
      break;
    }
    return matching;
  }

  /// <summary>
  /// Turns two horizontal rows with the same cell count and matching left edges into one horizontal
  /// container of vertical columns, where column i gets the i-th cell of each row in left order.
  /// Two rows of three cells give three columns of two items each. The result replaces the first
  /// node and the second node is removed, but only if no column overlaps the leftmost one and
  /// nothing else in the parent lies inside the combined bounds. Otherwise it returns false and
  /// neither node is changed.
  /// </summary>
  private static bool MergeContainers(ElementNode firstNode, ElementNode secondNode, Container parent)
  {
    bool merged = false;
    Container first = (Container) firstNode.GetElement();
    Container second = (Container) secondNode.GetElement();
    if (!first.IsHorizontal() || !second.IsHorizontal())
      return merged;
    if (first.GetChildCount() != second.GetChildCount())
      return merged;
    if (!LayoutEngine2.HaveMatchingCells(first, second))
      return merged;
    Container combined = new Container(true);
    ArrayList columns = new ArrayList();
    for (int index = 0; index < first.GetChildCount(); ++index)
    {
      Container column = new Container(false);
      columns.Add((object) column);
    }
    LayoutEngine2.Distribute(first, columns);
    LayoutEngine2.Distribute(second, columns);
    foreach (Container column in columns)
      combined.Add(column);
    bool blocked = LayoutEngine2.HasOverlap(combined) || LayoutEngine2.OverlapsOthers(combined, parent, firstNode, secondNode);
    if (blocked)
      return merged;
    secondNode.Remove();
    combined.SetParent(parent);
    firstNode.SetElement((Element) combined);
    merged = true;
    return merged;
  }

  /// <summary>
  /// Appends the container's children to the columns by position, in left order, so the leftmost
  /// child goes to column 0. There must be at least as many columns as children.
  /// </summary>
  private static void Distribute(Container container, ArrayList columns)
  {
    int index = -1;
    ElementCollection sorted = container.GetSorted(PageElementSortDimensionEnum.Left, false);
    foreach (ElementNode node in sorted)
    {
      ++index;
      Container column = (Container) columns[index];
      column.Add(node.GetElement());
    }
  }

  /// <summary>
  /// Compares the leftmost column with each later one and returns true at the first overlap. Later
  /// columns are not compared with each other.
  /// </summary>
  private static bool HasOverlap(Container container)
  {
    bool overlaps = false;
    ElementCollection sorted = container.GetSorted(PageElementSortDimensionEnum.Left, false);
    ElementNode first = null;
    foreach (ElementNode node in sorted)
    {
      if (ElementNode.AreEqual(first, (ElementNode) null))
      {
        first = node;
        continue;
      }
      if (!GeometryHelper.Overlaps(first.GetElement(), node.GetElement()))
        continue;
      overlaps = true;
      break;
    }
    return overlaps;
  }

  /// <summary>
  /// Any element of the parent inside the combined bounds, other than the two rows being merged,
  /// blocks the merge.
  /// </summary>
  private static bool OverlapsOthers(Container combined, Container parent, ElementNode first, ElementNode second)
  {
    ElementCollection found = parent.FindInRect(combined.Bounds());
    found.Remove(first);
    found.Remove(second);
    return !found.IsEmpty();
  }

  /// <summary>
  /// Gathers two elements into one ElementSource. If the first node already holds a source, that
  /// source is reused; otherwise a new source takes the first element, replaces it in the node and
  /// inherits the element's former parent. The second element is then added and its node removed.
  /// Returns true if either Add succeeded, and a failed Add leaves that node unchanged.
  /// </summary>
  private static bool MergeNodes(ElementNode first, ElementNode second)
  {
    bool merged = false;
    ElementSource source;
    if (first.GetElement() is ElementSource)
    {
      source = (ElementSource) first.GetElement();
    }
    else
    {
      source = new ElementSource();
      Element parent = first.GetElement().GetParent();
      if (source.Add(first.GetElement()))
      {
        first.SetElement((Element) source);
        source.SetParent(parent);
        merged = true;
      }
    }
    if (source.Add(second.GetElement()))
    {
      second.Remove();
      merged = true;
    }
    return merged;
  }

  /// <summary>
  /// Join test for two plain pieces, which requires the second to be an ElementSource. After an
  /// ElementSource, the second source's line spacing must be non-zero and at least the gap, so
  /// spacing 12 with gap 8 joins. After a RichTextSpan, the spacing must be at least the gap and
  /// the two must share a baseline. Any other first element never joins.
  /// </summary>
  private static bool CanJoin(Element first, Element second)
  {
    bool result = false;
    if (first is ElementSource)
    {
      ElementSource source = second as ElementSource;
      if (source != null)
      {
        float spacing = source.GetLineSpacing();
        if (spacing == 0.0f)
          result = false;
        else
          result = spacing >= GeometryHelper.GetGap(first, second);
      }
    }
    else if (first is RichTextSpan)
    {
      ElementSource source = second as ElementSource;
      if (source != null)
      {
        float spacing = source.GetLineSpacing();
        if (spacing >= GeometryHelper.GetGap(first, second))
          result = GeometryHelper.IsSameBaseline(first, second);
        else
          result = false;
      }
    }
    // The non-short-circuit & always evaluates the orientation check, and a mismatch can only turn
    // a true result false.
    return result & second.GetOrientation() == first.GetOrientation();
  }

  /// <summary>
  /// Replaces every child container that holds exactly one child with that single item (column 0,
  /// item 0), reparented to this container.
  /// </summary>
  private static bool UnwrapSingleCells(Container container, ElementCollection skipped)
  {
    bool changed = false;
    foreach (ElementNode node in container)
    {
      if (skipped.Contains(node))
        continue;
      if (!(node.GetElement() is Container))
        continue;
      Container inner = (Container) node.GetElement();
      if (inner.GetChildCount() != 1)
        continue;
      node.SetElement(inner.GetColumn(0).GetItem(0));
      node.GetElement().SetParent(container);
      changed = true;
    }
    return changed;
  }

  /// <summary>
  /// Groups RichTextSpans into lines by Y location and wraps each line of two or more spans in
  /// ElementSource groups. A node counts as a span if its element is a RichTextSpan or an
  /// ElementSource whose only child is one; every other node is kept as an obstacle. Each span
  /// joins the first line whose leading span has a nearly equal Y, so spans within a line keep
  /// container order.
  /// </summary>
  private static void GroupIntoLines(Container container)
  {
    ArrayList spans = new ArrayList();
    ArrayList others = new ArrayList();
    foreach (ElementNode node in container)
    {
      if (node.GetElement() is RichTextSpan)
      {
        spans.Add((object) node);
        continue;
      }
      ElementSource source = node.GetElement() as ElementSource;
      bool hasSpan = false;
      if (source != null && source.GetChildCount() == 1)
      {
        foreach (ElementNode child in source)
        {
          if (!(child.GetElement() is RichTextSpan))
            continue;
          spans.Add((object) node);
          hasSpan = true;
          break;
        }
      }
      if (!hasSpan)
        others.Add((object) node);
    }
    ArrayList lines = new ArrayList();
    for (int index = 0; index < spans.Count; ++index)
    {
      ElementNode span = (ElementNode) spans[index];
      if (index == 0)
      {
        ArrayList firstLine = new ArrayList();
        firstLine.Add((object) span);
        lines.Add((object) firstLine);
        continue;
      }
      bool placed = false;
      foreach (ArrayList existing in lines)
      {
        Element lead = ((ElementNode) existing[0]).GetElement();
        Element current = span.GetElement();
        PointF location = lead.GetLocation();
        if (!GeometryHelper.NearlyEqual(location.Y, current.GetLocation().Y))
          continue;
        placed = true;
        existing.Add((object) span);
        break;
      }
      if (!placed)
      {
        ArrayList newLine = new ArrayList();
        newLine.Add((object) span);
        lines.Add((object) newLine);
      }
    }
    foreach (ArrayList line in lines)
    {
      if (line.Count < 2)
        continue;
      ElementSource group = new ElementSource();
      for (int position = 0; position < line.Count; ++position)
      {
        ElementNode item = (ElementNode) line[position];
        // Before a later span is added, the group is extended in thought to include it. If that
        // area intersects any obstacle, the current group is committed and a new one is started.
        // For spans A, B and C with an obstacle between B and C, A and B form one group and C
        // forms another.
        if (position != 0)
        {
          RectangleF area = RectangleF.Union(group.Bounds(), item.GetElement().Bounds());
          foreach (ElementNode other in others)
          {
            if (!area.IntersectsWith(other.GetElement().Bounds()))
              continue;
            container.Add(group);
            group = new ElementSource();
            break;
          }
        }
        group.Add(item.GetElement());
        item.Remove();
      }
      // The last group is added even if it holds a single span.
      if (group.GetChildCount() > 0)
        container.Add(group);
    }
  }

  /// <summary>
  /// Each active child container is either flattened into one ElementSource holding all its
  /// children, when ShouldFlatten approves, or has its spans grouped into lines. Only flattening
  /// sets the return flag; line grouping does not count as a change.
  /// </summary>
  private static bool RegroupCells(Container container, ElementCollection skipped)
  {
    bool changed = false;
    foreach (ElementNode node in container)
    {
      if (skipped.Contains(node))
        continue;
      if (!(node.GetElement() is Container))
        continue;
      if (!node.GetElement().IsActive())
        continue;
      Container inner = (Container) node.GetElement();
      if (!LayoutEngine2.ShouldFlatten(inner))
      {
        LayoutEngine2.GroupIntoLines(inner);
        continue;
      }
      ElementSource source = new ElementSource();
      source.SetParent(inner.GetParent());
      foreach (ElementNode child in inner)
      {
        source.Add(child.GetElement());
        child.Remove();
      }
      node.SetElement((Element) source);
      changed = true;
    }
    return changed;
  }

  /// <summary>
  /// True when each child is a ParagraphElement or a non-empty ElementSource whose children are all
  /// ParagraphElements. An empty container also yields true.
  /// </summary>
  private static bool ContainsOnlyParagraphs(Container container)
  {
    foreach (ElementNode node in container)
    {
      if (node.GetElement() is ParagraphElement)
        continue;
      ElementSource source = node.GetElement() as ElementSource;
      if (source == null || source.GetChildCount() <= 0)
        return false;
      foreach (ElementNode child in source)
      {
        if (!(child.GetElement() is ParagraphElement))
          return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Flattening is approved in two cases. The first is a horizontal container whose first item is
  /// blank and which IsSeparated reports, provided no child is an ElementSource or Container or has
  /// an aspect ratio of 3.5 or more; a child with ratio 4 rules this case out. The second is a grid
  /// with at least two children that are not all paragraphs, and that case ignores the child-type
  /// test.
  /// </summary>
  private static bool ShouldFlatten(Container container)
  {
    bool result;
    if (container.IsHorizontal() && GeometryHelper.IsBlank(container.GetColumn(0).GetItem(0)))
      result = container.IsSeparated();
    else
      result = false;
    foreach (ElementNode node in container)
    {
      if (node.GetElement() is ElementSource || node.GetElement() is Container || GeometryHelper.GetAspectRatio(node.GetElement()) >= 3.5)
      {
        result = false;
        break;
      }
    }
    if (result)
      return result;
    if (container.GetChildCount() < 2 || !container.IsGrid())
      return false;
    return !LayoutEngine2.ContainsOnlyParagraphs(container);
  }

  static LayoutEngine2()
  {
    NeighbourTolerance = 0.25f;
  }
}
