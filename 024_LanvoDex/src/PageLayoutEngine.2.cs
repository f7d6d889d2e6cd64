/*
 * Regroups a page's child elements in two passes: flowing merges neighbouring element sources into
 * an existing source, and layout merges over-constrained elements that overlap. Flowing sorts
 * children by top and, per element, tries to span the rows above it, then the rows below it,
 * pulling accepted neighbours into a tabular ElementSource. Layout sorts children by width and
 * merges elements that contain one another through Overlay and Merge. Both passes detach changed
 * nodes, gather their elements in a ResultList, then call ReplaceChildren followed by Recalculate
 * on the page. Each returns whether anything changed.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageLayoutEngine
{
  /// <summary>
  /// Upper bound for the spread of boundary gaps after dividing by 0.3 in HasRegularSpacing, so
  /// gaps pass when their spread is at most 0.75.
  /// </summary>
  private static readonly float s_fHeaderRatio = 2.5f;
  private static readonly int s_iRows = 5;

  /// <summary>
  /// Exposes s_iRows, which is fixed at 5.
  /// </summary>
  internal static int Limit
  {
    get
    {
      return s_iRows;
    }
  }

  /// <summary>
  /// Flows every child of the page, because the exclusion set is empty.
  /// </summary>
  internal static bool FlowPage(TextNode page)
  {
    return FlowElements(page, new ElementCollection());
  }

  /// <summary>
  /// Elements in excluded are never spanned and never taken as neighbours. The result is true if at
  /// least one element absorbed neighbours.
  /// </summary>
  internal static bool FlowElements(TextNode page,
    ElementCollection excluded)
  {
    bool changed = false;

    ResultList collectedElements = new ResultList();
    ElementCollection elmSort = page.GetSortedChildren(PageElementSortDimensionEnum.Top, false);

    foreach (ElementNode currEE in elmSort)
    {
      if (excluded.Contains(currEE))
        continue;

      System.Drawing.PointF currTop = currEE.GetElement().GetLocation();
      // The || short-circuits, so the following rows are only tried when spanning the preceding
      // rows fails.
      bool changedForPage =
        SpanNeighbours(currEE, page, collectedElements, excluded, false) ||
        SpanNeighbours(currEE, page, collectedElements, excluded, true);
      // Comparing locations before and after spanning shows whether the element itself was
      // affected.
      if (currTop != currEE.GetElement().GetLocation())
      {
        // The element has moved, so it is handed over to the page again.
        collectedElements.Add(currEE.GetElement());
        currEE.Remove();
      }
      changed |= changedForPage;
    }
    // The page children are rebuilt from the detached elements, and Recalculate runs only after
    // that rebuild.
    page.ReplaceChildren(collectedElements);
    page.Recalculate();
    return changed;
  }

  /// <summary>
  /// Delegates to PageFlowHelper.Flow with an empty exclusion set.
  /// </summary>
  internal static bool FlowPageWithDefaults(TextNode page)
  {
    return PageFlowHelper.Flow(page, new ElementCollection());
  }

  internal static bool LayoutPage(TextNode page)
  {
    return LayoutElements(page, new ElementCollection());
  }

  /// <summary>
  /// Only non-container, non-excluded, over-constrained elements with non-empty bounds start a
  /// merge. Widest elements are visited first, per the sort flag.
  /// </summary>
  internal static bool LayoutElements(TextNode page,
    ElementCollection excluded)
  {
    bool layoutChanged = false;
    ElementCollection elmSort = page.GetSortedChildren(PageElementSortDimensionEnum.Width,
      true);
    ResultList notLayouted = new ResultList();

    foreach (ElementNode currEE in elmSort)
    {
      if (currEE.GetElement() is Container)
        continue;

      if (excluded.Contains(currEE))
        continue;

      if (!currEE.GetElement().IsOverConstrained())
        continue;

      if (currEE.GetElement().Bounds().IsEmpty)
        continue;

      // All elements sharing space with the over-constrained one.
      ElementCollection children = page.GetIntersecting(
        currEE.GetElement().Bounds(), false);
      // The element itself, containers and excluded elements are dropped so Overlay only compares
      // it with real overlapping peers.
      children.Remove(currEE);
      RemoveContainers(children);
      children.RemoveRange(excluded);
      bool overlaid = Overlay(currEE, children);
      if (overlaid)
      {
        foreach (ElementNode child in children)
        {
          // A top-level RichTextSpan gives up its own nodes instead. Any other child is
          // recalculated and handed back together with the current element, and spacers are never
          // handed back.
          if (!Unwrap(child, notLayouted))
          {
            if (child.GetElement() is TextNode)
            {
              TextNode childEl =
                (TextNode)child.GetElement();
              childEl.Recalculate();
            }
            if (!(child.GetElement() is Spacer))
              notLayouted.Add(child.GetElement());

            if (currEE.GetElement() is TextNode)
            {
              TextNode currEl =
                (TextNode)currEE.GetElement();
              currEl.Recalculate();
            }
            if (!(currEE.GetElement() is Spacer))
              notLayouted.Add(currEE.GetElement());
          }
          // Both nodes are detached whether or not they were unwrapped; their content survives
          // only through notLayouted.
          child.Remove();
          currEE.Remove();
        }
      }
      layoutChanged |= overlaid;
    }
    page.ReplaceChildren(notLayouted);
    page.Recalculate();
    return layoutChanged;
  }

  /// <summary>
  /// Flattens a level-0 RichTextSpan by moving its child elements into collected. It returns false
  /// for any other element or for a span with no nodes.
  /// </summary>
  private static bool Unwrap(ElementNode node,
    ResultList collected)
  {
    bool result = false;

    RichTextSpan animated = node.GetElement() as
      RichTextSpan;
    if (animated == null ||
      animated.GetLevel() != 0)
      return false;
    ElementCollection elments = animated.Nodes();
    foreach (ElementNode cureE in elments)
    {
      result = true;
      collected.Add(cureE.GetElement());
      cureE.Remove();
    }
    return result;
  }

  /// <summary>
  /// Moves the element of the first node of the item at index from source to target, then detaches
  /// that node from source.
  /// </summary>
  internal static void MoveItemTo(ElementSource source, int index,
    ElementSource target)
  {
    ElementNode tmp = source.GetItem(index).GetNode(0);
    target.Add(tmp.GetElement());
    tmp.Remove();
  }

  /// <summary>
  /// The node must hold an ElementSource, otherwise InvalidOperationException is thrown. On success
  /// the spanned rows are appended to it, and every remaining neighbour is detached and collected.
  /// </summary>
  private static bool SpanNeighbours(ElementNode node, TextNode page,
    ResultList collected,
    ElementCollection excluded,
    bool following)
  {
    bool result = false;

    ElementCollection layouter;
    if (following)
      layouter = page.FindFollowing(node, 0.3f, 0f);
    else
      layouter = page.FindPreceding(node, 0.3f, 0f);

    RemoveContainers(layouter);
    layouter.RemoveRange(excluded);
    // Neighbours that include a table, or whose ratio is above 1, stop the span. So does a union
    // that neither contains the node nor lies within it.
    if (!IsWithinBounds(layouter, node))
      return result;

    ElementSource currData = node.GetElement() as ElementSource;
    if (currData == null)
      throw new InvalidOperationException();

    // The anchor sits on the side facing the neighbours: the first row when spanning forward, the
    // last row when spanning backward.
    Element anchor;
    if (following)
      anchor = currData.GetItem(0).GetElement(0);
    else
      anchor = currData.GetItem(currData.GetRowCount() - 1).GetElement(0);

    ElementSource subData;
    if (!TryBuildSpan(anchor, layouter, out subData, page, following))
      return result;

    currData.Add(subData);
    result = true;
    foreach (ElementNode cur in layouter)
    {
      collected.Add(cur.GetElement());
      cur.Remove();
    }
    return result;
  }

  /// <summary>
  /// Containers are gathered first and removed afterwards, so the list is not changed while it is
  /// enumerated.
  /// </summary>
  private static void RemoveContainers(ElementCollection list)
  {
    ElementCollection containers =
      new ElementCollection();
    foreach (ElementNode cur in list)
    {
      if (!(cur.GetElement() is Container))
        continue;
      containers.Add(cur);
    }
    list.RemoveRange(containers);
  }

  /// <summary>
  /// Grows the span row by row from the anchor. Each accepted boundary row becomes the reference
  /// that the next row must cross.
  /// </summary>
  private static bool TryBuildSpan(
    Element anchor,
    ElementCollection neighbours,
    out ElementSource spanned,
    TextNode page,
    bool following)
  {
    bool result = false;
    spanned = null;
    System.Collections.ArrayList all =
      new System.Collections.ArrayList();
    all.Add(anchor);
    bool related;
    do
    {
      ElementCollection layoutPos = CollectBoundaries(
        neighbours, following, false);
      ElementCollection layoutNeg = CollectBoundaries(
        neighbours, following, true);
      related = CrossesAll(all, layoutPos);
      // Since & binds tighter than |, this reads crosses AND ((regular spacing AND layout allowed)
      // OR closer to anchor). The non-short-circuit operators evaluate all four checks every
      // round.
      related &= HasRegularSpacing(all, layoutPos) & IsLayoutAllowed(anchor, layoutPos, page) |
        IsCloserToElement(layoutPos, layoutNeg, anchor);
      if (related)
      {
        result = true;
        if (spanned == null)
          spanned = new ElementSource();
        // All is replaced, not extended, so later rounds test against the last accepted row only.
        all.Clear();
        foreach (ElementNode layoutCur in layoutPos)
        {
          all.Add(layoutCur.GetElement());
          layoutCur.Remove();
        }
        spanned.SetItems(all);
        RemoveBlankSources(neighbours);
      }
      // The loop ends on the first rejected row or when no neighbours remain.
      related &= !neighbours.IsEmpty();
    }
    while (related);

    if (spanned != null)
      spanned.SetAnchor(anchor);

    return result;
  }

  /// <summary>
  /// Compares the mean distance from each boundary to the anchor element with the mean
  /// boundary-to-other distance. For example, boundary-to-other distances 4 and 6 give 5, and
  /// anchor distances 2 and 3 give 2.5, so the result is true.
  /// </summary>
  private static bool IsCloserToElement(ElementCollection boundaries,
    ElementCollection others,
    Element element)
  {
    int size1 = 0;
    float area1 = 0;
    float area2 = 0;
    for (int i = 0; i < boundaries.GetCount(); ++i)
    {
      for (int j = 0; j < others.GetCount(); ++j)
      {
        ++size1;
        area1 +=
          (float)GeometryHelper.GetDistance(boundaries.GetAt(i).GetElement(),
            others.GetAt(j).GetElement());
      }
      area2 +=
        (float)GeometryHelper.GetDistance(boundaries.GetAt(i).GetElement(), element);
    }
    area2 /= boundaries.GetCount();
    area1 /= size1;
    // An empty others collection makes area1 0/0, which is NaN, so this check fails and returns
    // false. A mean of 1 or less also fails.
    if (!(area1 > 1f))
      return false;
    return area2 < area1;
  }

  /// <summary>
  /// Rejects the span if the area it would cover holds a TextNode that is a table with at least two
  /// columns, or a non-table with at least three rows.
  /// </summary>
  private static bool IsLayoutAllowed(Element anchor,
    ElementCollection boundaries,
    TextNode page)
  {
    bool result = true;

    // The union uses each boundary's parent bounds, not the boundary element itself.
    System.Drawing.RectangleF bounds =
      anchor.Bounds();
    foreach (ElementNode cur in boundaries)
      bounds = System.Drawing.RectangleF.Union(bounds,
        cur.GetElement().GetParent().Bounds());

    ElementCollection overConstrained = page.GetElementsInArea(bounds, 0.001f);
    foreach (ElementNode cur in overConstrained)
      if (cur.GetElement() is TextNode)
      {
        TextNode maybeParent =
          (TextNode)cur.GetElement();
        if (GeometryHelper.IsTable(cur.GetElement()))
        {
          if (maybeParent.GetColumnCount() < 2)
            continue;
        }
        else if (maybeParent.GetRowCount() < 3)
          continue;

        result = false;
        break;
      }

    return result;
  }

  /// <summary>
  /// True only when boundaries is non-empty and every element crosses every boundary. Once false,
  /// the result stays false.
  /// </summary>
  private static bool CrossesAll(System.Collections.ArrayList elements,
    ElementCollection boundaries)
  {
    bool result = !boundaries.IsEmpty();
    foreach (Element curBound in elements)
    foreach (ElementNode cur in boundaries)
    {
      if (GeometryHelper.Crosses(curBound, cur.GetElement()))
        continue;

      result = false;
      break;
    }

    return result;
  }

  /// <summary>
  /// Both inputs must be non-empty. A single boundary yields no gaps and passes.
  /// </summary>
  private static bool HasRegularSpacing(System.Collections.ArrayList elements,
    ElementCollection boundaries)
  {
    bool result = !boundaries.IsEmpty() && elements.Count != 0;
    if (!result)
      return result;

    ElementNode prevEE = null;
    System.Collections.ArrayList sepys = new System.Collections.ArrayList();
    foreach (ElementNode currEE in boundaries)
    {
      // The first boundary has no predecessor, so n boundaries give n-1 gaps between neighbours in
      // collection order.
      if (ElementNode.AreDifferent(prevEE, null))
        sepys.Add(GeometryHelper.GetGap(
          currEE.GetElement(), prevEE.GetElement()));
      prevEE = currEE;
    }
    if (sepys.Count == 0)
      return result;

    // A spread of 0.6 gives 0.6 / 0.3 = 2.0, which passes against 2.5; a spread of 0.9 gives 3.0
    // and fails.
    double minLayoutPosDistance = Statistics.Spread(sepys);
    if (minLayoutPosDistance != 0)
      result = minLayoutPosDistance / 0.3f <= s_fHeaderRatio;
    else
      result = true;
    return result;
  }

  /// <summary>
  /// Recalculates each ElementSource and detaches those that turn out blank, then drops them from
  /// the list. Elements of other kinds stay.
  /// </summary>
  private static void RemoveBlankSources(ElementCollection list)
  {
    ElementCollection layouter =
      new ElementCollection();
    foreach (ElementNode cur in list)
    {
      ElementSource l =
        cur.GetElement() as ElementSource;

      if (l == null)
        continue;

      l.Recalculate();
      if (l.IsBlank())
      {
        cur.Remove();
        layouter.Add(cur);
      }
    }
    list.RemoveRange(layouter);
  }

  /// <summary>
  /// Returns the first node of the outer row facing away from the anchor, or, with inner, the row
  /// next to it. Paragraph elements are returned whole.
  /// </summary>
  private static ElementCollection CollectBoundaries(
    ElementCollection columns,
    bool following,
    bool inner)
  {
    ElementCollection result =
      new ElementCollection();
    foreach (ElementNode col in columns)
    {
      ElementSource colData =
        col.GetElement() as ElementSource;

      if (colData != null)
      {
        // Sources with no columns are detached and contribute nothing.
        if (colData.GetColumnCount() == 0)
        {
          col.Remove();
          continue;
        }

        // The inner row needs at least two rows: the second-last when following, the second when
        // preceding.
        if (inner)
        {
          if (following)
          {
            if (colData.GetRowCount() - 2 >= 0)
              result.Add(
                colData.GetItem(colData.GetRowCount() - 2).
                  GetNode(0));
          }
          else if (colData.GetRowCount() > 1)
          {
            result.Add(
              colData.GetItem(1).GetNode(0));
          }
        }
        else
        {
          if (following)
            result.Add(
              colData.GetItem(colData.GetRowCount() - 1).
                GetNode(0));
          else
            result.Add(colData.GetItem(0).GetNode(0));
        }
      }

      ParagraphElement el =
        col.GetElement() as ParagraphElement;
      if (el == null)
        continue;

      result.Add(col);
    }
    return result;
  }

  /// <summary>
  /// Checks that neighbours and node nest in one direction or the other by bounds; the node must
  /// hold an ElementSource.
  /// </summary>
  private static bool IsWithinBounds(
    ElementCollection neighbours,
    ElementNode node)
  {
    const float c_maxUnclearness = 1f;
    bool result = true;
    System.Drawing.RectangleF bounds =
      neighbours.GetBounds();
    foreach (ElementNode cur in neighbours)
    {
      if (GeometryHelper.IsTable(cur.GetElement()) ||
        GeometryHelper.GetRatio(cur.GetElement()) > c_maxUnclearness)
      {
        result = false;
        break;
      }
    }
    if (!result)
      return false;

    if (!(node.GetElement() is ElementSource))
      return false;

    if (GeometryHelper.Contains(node.GetElement().Bounds(), bounds))
      return true;

    return GeometryHelper.Contains(bounds, node.GetElement().Bounds());
  }

  /// <summary>
  /// Merges each over-constrained candidate that contains the node or lies inside it. For a
  /// partially overlapping TextNode, it recurses into the children inside the shared rectangle.
  /// </summary>
  private static bool Overlay(ElementNode node,
   ElementCollection candidates)
  {
    bool result = false;
    foreach (ElementNode cur in candidates)
    {
      if (!cur.GetElement().IsOverConstrained())
        continue;

      if (GeometryHelper.Contains(cur.GetElement(), node.GetElement()) ||
        GeometryHelper.Contains(node.GetElement(), cur.GetElement()))
      {
        Merge(cur, node);
        result = true;
        continue;
      }

      System.Drawing.RectangleF common =
        System.Drawing.RectangleF.Intersect(
          node.GetElement().Bounds(),
          cur.GetElement().Bounds());
      if (common.IsEmpty)
        continue;

      // Only parent elements are searched for overlaid children.
      if (!(cur.GetElement() is TextNode))
        continue;

      TextNode el =
        (TextNode)cur.GetElement();
      ElementCollection inner = el.GetChildrenIn(common);
      // The result is reassigned here from the recursion, so a later candidate can reset an
      // earlier true.
      result = Overlay(node, inner);
      if (!result)
        continue;

      el.Recalculate();
      cur.SetElement(el);
    }
    return result;
  }

  /// <summary>
  /// Absorbs the overlaid element into the current node's element. An ElementSource group takes it
  /// directly; a RichTextSpan or TextElement2 is wrapped with it in a new ElementSource.
  /// </summary>
  private static void Merge(ElementNode overLaidEE, ElementNode currEE)
  {
    Element current = currEE.GetElement();
    Element overLaid = overLaidEE.GetElement();

    if (current.IsGroup())
    {
      ElementSource temp = current as ElementSource;
      if (temp != null)
      {
        overLaidEE.Remove();
        temp.Add(overLaid);
        currEE.SetElement(temp);
        return;
      }
      // Any other group kind throws, and non-group elements that are not TextElement2 are left
      // unchanged.
      if (!(current is RichTextSpan))
        throw new ArgumentException(
          "unsupported overlaid aggregation " +
          current.ToString());

      ElementSource list = new ElementSource();
      list.Add(current);
      overLaidEE.Remove();
      list.Add(overLaid);
      currEE.SetElement(list);
      return;
    }

    if (current is TextElement2)
    {
      ElementSource aggregation = new ElementSource();
      aggregation.Add(current);
      aggregation.Add(overLaid);
      overLaidEE.Remove();
      currEE.SetElement(aggregation);
    }
  }
}
