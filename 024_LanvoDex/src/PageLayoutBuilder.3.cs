/*
 * Arranges page elements into a nested tree of ElementCollection nodes whose direction alternates
 * at each level. BuildElementTree stores the given ElementList in the shared elements field, which
 * every neighbour and region lookup queries, so it must be set before grouping starts. Starting
 * from a non-vertical root, each cell's neighbours are gathered by FindGroup. A cell whose group
 * satisfies ajkf, or whose element is a TextRun2 with zgp true, is added directly; any other cell
 * gets a nested collection of the opposite direction. The finished tree is then rebuilt bottom-up
 * through SortTree and Rebuild.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class PageLayoutBuilder
{
  /// <summary>
  /// Shared lookup source for FindGroup and CollectInDimension. Each BuildElementTree call replaces
  /// it.
  /// </summary>
  private ElementList elements;

  internal PageLayoutBuilder()
  {
    this.elements = new ElementList();
  }

  internal ElementCollection BuildElementTree(ElementList elementList)
  {
    this.elements = elementList;
    ElementCollection root = new ElementCollection(false);
    this.AppendElements(root, this.elements.kpl(PageElementSortDimensionEnum.Default, false), false);
    root.__n71ee45a3c0db9a9865f7313d();
    this.SortTree(root);
    return root;
  }

  /// <summary>
  /// Recursive: vertical flips at each level, so a nested collection runs opposite to its parent.
  /// </summary>
  private void AppendElements(ElementCollection target, ElementCollection2 cells, bool vertical)
  {
    foreach (Cell cell in cells)
    {
      ElementCollection nested = (ElementCollection) null;
      ElementCollection2 group = this.FindGroup(cell, cells, vertical);
      if (group.ajkf() || (cell.nel() is TextRun2 && ((TextRun2) cell.nel()).zgp()))
      {
        target.Add(cell.nel());
        cell.neh();
      }
      else
      {
        nested = new ElementCollection(!vertical);
        this.AppendElements(nested, group, !vertical);
        target.Add(nested);
      }
      // Runs only when a nested collection was made: a non-empty cell element goes inside that
      // collection, after its group. The collection is already in target, and the later add still
      // shows there.
      if (!(cell.nel() is EmptyPageElement) && nested != null)
      {
        nested.Add(cell.nel());
        cell.neh();
      }
    }
  }

  /// <summary>
  /// Post-order: child collections are rebuilt before their parent.
  /// </summary>
  private void SortTree(ElementCollection collection)
  {
    foreach (Cell cell in collection)
    {
      if (cell.nel() is ElementCollection)
        this.SortTree((ElementCollection) cell.nel());
    }
    this.Rebuild(collection);
  }

  /// <summary>
  /// Copies each cell's element and calls neh on the cell. The collection is then refilled with kpl
  /// from the copied list.
  /// </summary>
  private void Rebuild(ElementCollection collection)
  {
    ArrayList arrayList = new ArrayList();
    foreach (Cell cell in collection)
    {
      arrayList.Add((object) cell.nel());
      cell.neh();
    }
    collection.__n71ee45a3c0db9a9865f7313d();
    collection.kpl(arrayList);
  }

  /// <summary>
  /// Vertical lookups and groups satisfying ajkf are returned unchanged. Otherwise the group grows:
  /// the region covering the group's ajki rectangle and the cell bounds is queried. The candidate
  /// replaces the group only when its ajkl lies strictly between the group's and the cells' ajkl.
  /// For example, with a group of 2, a candidate of 4 and cells of 6, the group grows; a candidate
  /// of 6 ends the loop.
  /// </summary>
  private ElementCollection2 FindGroup(Cell cell, ElementCollection2 cells, bool vertical)
  {
    ElementCollection2 group = this.CollectNeighbours(cell, cells, vertical);
    if (vertical || group.ajkf())
      return group;
    bool grown;
    do
    {
      grown = false;
      RectangleF bounds = group.ajki();
      RectangleF rectangleF = RectangleF.Union(bounds, cell.nel().Bounds());
      ElementCollection2 candidate = this.elements.kpo(rectangleF);
      // No elements in the region ends growth with the current group.
      if (candidate == null)
        break;
      candidate.ajkh(cells);
      if (group.ajkl() < candidate.ajkl() && candidate.ajkl() < cells.ajkl())
      {
        grown = true;
        group = candidate;
      }
    }
    while (grown);
    return group;
  }

  private ElementCollection2 CollectNeighbours(Cell cell, ElementCollection2 cells, bool vertical)
  {
    ElementCollection2 result = new ElementCollection2();
    // Queries dimension 0, then dimension 1, in the flipped direction and merges both results.
    for (int index = 0; index < 2; ++index)
      result.ajkd(this.CollectInDimension(cell, cells, !vertical, index));
    return result;
  }

  private void SortGroup(ElementCollection2 group, bool vertical, int dimension)
  {
    // Dimension 0 uses the Width sort keys with flag true; dimension 1 uses the Height keys with
    // flag false.
    bool flag = dimension == 0;
    group.ajkd(vertical ? (dimension == 0 ? PageElementSortDimensionEnum.WidthWithListNumberParagraph : PageElementSortDimensionEnum.HeightWithListNumberParagraph) : (dimension == 0 ? PageElementSortDimensionEnum.WidthWithoutEmptyParagraph : PageElementSortDimensionEnum.HeightWithoutEmptyParagraph), flag);
  }

  private ElementCollection2 CollectInDimension(Cell cell, ElementCollection2 cells, bool vertical, int dimension)
  {
    // Vertical lookups span 0 to the width of __n7902699be42c8a8e46fbbb45(). Horizontal ones span
    // the distance from the cells' rectangle bottom to the cell's bottom (dimension 0) or top
    // (dimension 1); for example, a bottom of 300 against 250 gives 50.
    ElementCollection2 result = vertical ? (dimension != 0 ? this.elements.kpw(cell, 0.0f, this.elements.__n7902699be42c8a8e46fbbb45().Width) : this.elements.kpo(cell, 0.0f, this.elements.__n7902699be42c8a8e46fbbb45().Width)) : (dimension != 0 ? this.elements.kpv(cell, Math.Abs(cell.nel().Bounds().Top - cells.ajki().Bottom), 0.0f) : this.elements.kpl(cell, Math.Abs(cells.ajki().Bottom - cell.nel().Bounds().Bottom), 0.0f));
    result.ajkc(PageLayoutBuilder.FilterCells(cell, vertical, result));
    result.ajkh(cells);
    if (!result.ajkf())
      this.SortGroup(result, vertical, dimension);
    return result;
  }

  private static ElementCollection2 FilterCells(Cell cell, bool vertical, ElementCollection2 candidates)
  {
    ElementCollection2 result = new ElementCollection2();
    foreach (Cell candidate in candidates)
    {
      // A candidate is kept only when the anjv test (vertical) or the anjw test (horizontal)
      // against the cell returns false.
      bool flag = vertical ? !ElementComparer.anjv(candidate.nel(), cell.nel()) : !ElementComparer.anjw(candidate.nel(), cell.nel());
      if (flag)
        result.Add(candidate);
    }
    return result;
  }
}
