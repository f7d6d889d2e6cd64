using System;
using System.Collections;
using System.Drawing;

internal partial class PageCollector
{
    private CellInfo[] pageArray;
    private readonly PageTree tree;
    private readonly ArrayList cells = new ArrayList();

    /// <summary>
    /// Builds the page tree of the given block and prepares its lines.
    /// </summary>
    /// <param name="document">Block.</param>
    internal PageCollector(Block document)
    {
        cells = new ArrayList();
        this.document = document;
        tree = new PageTree(this.document);
        cells.Clear();
        CollectShapes();
    }

    /// <summary>
    /// Uses an existing page tree and prepares its lines.
    /// </summary>
    /// <param name="tree">The page tree.</param>
    internal PageCollector(PageTree tree)
    {
        this.tree = tree;
        InitLayout();
    }

    /// <summary>
    /// Finds the cells of every grid source and stores them as the page array.
    /// </summary>
    internal void BuildPageArray()
    {
        for (int index = 0; index < tree.GetSourceCount(); index++)
        {
            GridSource source = tree[index];
            GridSplitter splitter = new GridSplitter(source);
            if (splitter.BestSplit() == null)
            {
                continue;
            }
            cells.Add(splitter.BestSplit());
            ArrayList rowIndices;
            LineCollection rows = splitter.CollectRows(out rowIndices);
            SplitLines(true, rows, rowIndices, splitter);
            ArrayList columnIndices;
            LineCollection columns = splitter.CollectColumns(out columnIndices);
            SplitLines(false, columns, columnIndices, splitter);
        }

        if (cells.Count == 0)
        {
            return;
        }

        pageArray = new CellInfo[cells.Count];
        for (int i = 0; i < cells.Count; i++)
        {
            pageArray[i] = (CellInfo)cells[i];
        }
    }

    /// <summary>
    /// Splits the lines before and after the best cell into groups and handles each group.
    /// </summary>
    private void SplitLines(bool horizontal, LineCollection lines, ArrayList indices, GridSplitter splitter)
    {
        int mode = 0;
        LineCollection group = new LineCollection();
        ArrayList groupIndices = new ArrayList();
        for (int index = 0; index < lines.ItemCount(); index++)
        {
            LineSegment3 segment = lines[index];
            switch (mode)
            {
                case 0:
                    bool pastStart = !IsBefore(segment, horizontal, splitter.BestSplit());
                    if (!pastStart)
                    {
                        group.AddSegment(segment);
                        groupIndices.Add(index);
                    }
                    if (pastStart || index == lines.ItemCount() - 1)
                    {
                        group.AddSegment(horizontal ? splitter.BestSplit().TopEdge() : splitter.BestSplit().LeftEdge());
                        mode = 1;
                        if (group.ItemCount() <= 1)
                        {
                            index--;
                        }
                        else
                        {
                            SplitRange(horizontal, group, groupIndices, indices, splitter);
                            groupIndices.Clear();
                        }
                    }
                    break;
                case 1:
                    if (IsAfter(segment, horizontal, splitter.BestSplit()))
                    {
                        group = new LineCollection();
                        mode = 2;
                        index--;
                    }
                    break;
                case 2:
                    if (group.ItemCount() == 0)
                    {
                        group.AddSegment(horizontal ? splitter.BestSplit().BottomEdge() : splitter.BestSplit().RightEdge());
                    }
                    group.AddSegment(segment);
                    groupIndices.Add(index);
                    if (index == lines.ItemCount() - 1 && group.ItemCount() > 1)
                    {
                        SplitRange(horizontal, group, groupIndices, indices, splitter);
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// Splits a group of lines into a new grid and marks the lines it uses.
    /// </summary>
    private void SplitRange(bool horizontal, LineCollection group, ArrayList groupIndices, ArrayList indices, GridSplitter splitter)
    {
        GridSource source = new GridSource();
        source.AddLines(group);
        source.AddLines(horizontal ? splitter.Grid().VerticalLines() : splitter.Grid().HorizontalLines());
        GridSplitter child = new GridSplitter(source);
        if (child.BestSplit() == null)
        {
            return;
        }

        cells.Add(child.BestSplit());
        ArrayList columnIndices;
        LineCollection columns = child.CollectColumns(out columnIndices);
        SplitLines(false, columns, columnIndices, child);
        ArrayList rowIndices;
        LineCollection rows = child.CollectRows(out rowIndices);
        SplitLines(true, rows, rowIndices, child);

        for (int i = 0; i < groupIndices.Count; i++)
        {
            if (horizontal)
            {
                if (child.RowMarks()[i])
                {
                    splitter.RowMarks()[(int)indices[(int)groupIndices[i]]] = true;
                }
            }
            else
            {
                if (child.ColumnMarks()[i])
                {
                    splitter.ColumnMarks()[(int)indices[(int)groupIndices[i]]] = true;
                }
            }
        }
    }

    /// <summary>
    /// Checks whether the segment starts after the cell.
    /// </summary>
    /// <param name="segment">The segment.</param>
    /// <param name="horizontal">if set to <c>true</c> the segment is a row line.</param>
    /// <param name="cell">The cell.</param>
    /// <returns><c>true</c> if the segment lies after the cell, <c>false</c> otherwise.</returns>
    private static bool IsAfter(LineSegment3 segment, bool horizontal, CellInfo cell)
    {
        if (horizontal)
        {
            PointF start = segment.Start();
            return start.Y > cell.GetRectangle().Bottom;
        }
        return segment.Start().X > cell.GetRectangle().Right;
    }

    /// <summary>
    /// Checks whether the segment starts before the cell.
    /// </summary>
    /// <param name="segment">The segment.</param>
    /// <param name="horizontal">if set to <c>true</c> the segment is a row line.</param>
    /// <param name="cell">The cell.</param>
    /// <returns><c>true</c> if the segment lies before the cell, <c>false</c> otherwise.</returns>
    private static bool IsBefore(LineSegment3 segment, bool horizontal, CellInfo cell)
    {
        if (horizontal)
        {
            PointF start = segment.Start();
            return start.Y < cell.GetRectangle().Top;
        }
        return segment.Start().X < cell.GetRectangle().Left;
    }

    /// <summary>
    /// Turns the paths of the tree into line segments and content runs.
    /// </summary>
    private void CollectShapes()
    {
        for (int index = 0; index < tree.GetItems().Count; index++)
        {
            GraphicsPath2 path = tree.GetItems()[index] as GraphicsPath2;
            if (path == null)
            {
                continue;
            }

            if (LineSegment3.IsSegment(path))
            {
                LineSegment3 segment = new LineSegment3(path);
                segment.SetIndex(index);
                tree.AddItem(segment);
                continue;
            }

            if (!ContentRun.CanCreate(path))
            {
                continue;
            }

            ContentRun run = new ContentRun(path);
            run.SetIndex(index);
            RectangleF bounds = run.GetBounds();
            if (bounds.Width < 3f || run.GetBounds().Height < 3f)
            {
                if (run.IsStraight())
                {
                    tree.AddItem(run.GetCenterLine());
                }
                else
                {
                    for (int edge = 0; edge < 4; edge++)
                    {
                        tree.AddItem(run.GetEdges()[edge]);
                    }
                }
            }
            else
            {
                tree.RunStore().Add(run);
            }
        }
        InitLayout();
    }

    /// <summary>
    /// Collects the lines of the tree and builds its grid sources.
    /// </summary>
    private void InitLayout()
    {
        tree.AddLines(tree.RunStore().ToLineCollection());
        tree.AddLines(CollectPoints());
        tree.MergeLines();
        tree.SortLines();
        tree.BuildSources();
    }

    /// <summary>
    /// Collects the four edges of every content run.
    /// </summary>
    /// <returns>The edges.</returns>
    internal LineCollection CollectPoints()
    {
        LineCollection lines = new LineCollection();
        for (int run = 0; run < tree.Runs().GetCount(); run++)
        {
            for (int edge = 0; edge < 4; edge++)
            {
                lines.AddSegment(tree.Runs()[run].GetEdges()[edge]);
            }
        }
        return lines;
    }

    /// <summary>
    /// Gets the page tree.
    /// </summary>
    /// <returns>The page tree.</returns>
    internal PageTree GetDocument()
    {
        return tree;
    }

    /// <summary>
    /// Gets the collected cells.
    /// </summary>
    /// <returns>The cells.</returns>
    internal CellInfo[] GetPageArray()
    {
        return pageArray;
    }
}
