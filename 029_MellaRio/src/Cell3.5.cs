/*
 * Reads a cell's boolean value, turns non-string values into their display text, and builds and
 * stores the cell's format shape. Each new shape is attached to the workbook at the index from
 * ComputeIndex. Rebalance then fills unset border edges from the facing edges of adjacent cells.
 * UpdateCells stores a shape through the workbook's rff().yok to set Position, and under a
 * workbook condition pushes changed border edges to neighbouring cells. PushEdge stores those
 * neighbour shapes through ResolveIndex. Rows run from 0 to 1048575 and columns from 0 to 16383.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class Cell3
{
      #region Properties

      /// <summary>
      /// A ResourceEntry is unwrapped to its Origin before the type check, so a wrapped bool is
      /// accepted; a null or non-bool value throws RecordException with InvalidType and the cell
      /// address.
      /// </summary>
      public bool ResolveBool()
      {
        if (Value == null)
          throw new RecordException(ErrorCode.InvalidType, RecordTableEnumerator.b("誃亅笈ꠉ萋싍", 12) + Address());
        object value = Value;
        ResourceEntry entry = value as ResourceEntry;
        if (entry != null)
          value = entry.Origin;
        if (!(value is bool))
          throw new RecordException(ErrorCode.InvalidType, RecordTableEnumerator.b("誃亅笈ꠉ萋싍", 12) + Address());
        return (bool) value;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Cells already holding a string are left as they are; any other value is replaced by its
      /// display text.
      /// </summary>
      internal void ProcessPending()
      {
        if (ValueKind() != CellKind6.String)
          SetStringValue(GetDisplayText());
      }

      /// <summary>
      /// The shape gets no neighbour adjustment; UpdateCells uses it as the default baseline and
      /// PushEdge uses it as the neighbour's fresh target.
      /// </summary>
      internal SheetShape NewNode()
      {
        SheetShape shape = new SheetShape(Workbook.Workbook);
        shape.Attach(Workbook.Workbook, ComputeIndex());
        return shape;
      }

      internal SheetShape CreateNode(int firstRow, int firstColumn, int lastRow, int lastColumn)
      {
        SheetShape shape = new SheetShape(Workbook.Workbook);
        shape.Attach(Workbook.Workbook, ComputeIndex());
        // shared is false, so Rebalance edits this newly attached shape in place rather than
        // swapping in a new one.
        shape = Rebalance(shape, firstRow, firstColumn, lastRow, lastColumn, false);
        return shape;
      }

      /// <summary>
      /// Each of the four edges is handled only when the cell is not on that side of the given
      /// range or the sheet, and its own edge is unset. In that case the neighbour's facing edge
      /// pattern and aybo are copied. When shared is true, the shape is replaced by a new
      /// SheetShape on the same drawing before the first write. shared is then cleared, so the swap
      /// happens at most once.
      /// </summary>
      private SheetShape Rebalance(
        SheetShape shape,
        int firstRow,
        int firstColumn,
        int lastRow,
        int lastColumn,
        bool shared)
      {
        Track track = null;
        int index = -1;

        // Row 0 has no row above; a missing or selected row track skips the copy.
        if (Row != firstRow && Row != 0 &&
            (shape.ExistingTextFrame() == null || shape.TextBody()[BorderEdge.Top].Pattern() == 0))
        {
          Track above = Workbook.GetCellStore().ttd(Row - 1, true, false);
          if (above != null && !above.IsSelected())
          {
            Cell3 upper = above.FindAt(Column);
            if (upper != null)
            {
              SheetShape upperShape = upper.GetRoot();
              if (upperShape.ExistingTextFrame() != null && upperShape.TextBody()[BorderEdge.Bottom].Pattern() != 0)
              {
                if (shared)
                {
                  shape = new SheetShape(shape.Drawing());
                  shared = false;
                }
                shape.TextBody()[BorderEdge.Top].Pattern(upperShape.TextBody()[BorderEdge.Bottom].Pattern());
                shape.TextBody()[BorderEdge.Top].aybo.fnq(upperShape.TextBody()[BorderEdge.Bottom].aybo);
              }
            }
          }
        }

        // Row 1048575 is the last row, so there is no row below to read.
        if (Row != lastRow && Row != 1048575 &&
            (shape.ExistingTextFrame() == null || shape.TextBody()[BorderEdge.Bottom].Pattern() == 0))
        {
          Track below = Workbook.GetCellStore().ttd(Row + 1, true, false);
          if (below != null && !below.IsSelected())
          {
            Cell3 lower = below.FindAt(Column);
            if (lower != null)
            {
              SheetShape lowerShape = lower.GetRoot();
              if (lowerShape.ExistingTextFrame() != null && lowerShape.TextBody()[BorderEdge.Top].Pattern() != 0)
              {
                if (shared)
                {
                  shape = new SheetShape(shape.Drawing());
                  shared = false;
                }
                shape.TextBody()[BorderEdge.Bottom].Pattern(lowerShape.TextBody()[BorderEdge.Top].Pattern());
                shape.TextBody()[BorderEdge.Bottom].aybo.fnq(lowerShape.TextBody()[BorderEdge.Top].aybo);
              }
            }
          }
        }

        // The row's track is searched for this column, and index is kept so the right-edge step
        // can reuse it. For example, if this cell is found at index 3 and sits in column 5, item 2
        // counts only if its Column is 4.
        if (Column != firstColumn && Column != 0 &&
            (shape.ExistingTextFrame() == null || shape.TextBody()[BorderEdge.Left].Pattern() == 0))
        {
          track = Workbook.GetCellStore().ttd(Row, true, false);
          if (track == null)
          {
            // With no row track, index 0 with a null track makes the right-edge step find no
            // neighbour and return the shape unchanged.
            index = 0;
          }
          else
          {
            index = track.BinarySearchIndex(Column, 0, track.Count() - 1);
            if (index > 0)
            {
              Cell3 left = track.GetItem(index - 1);
              if (left.Column == Column - 1)
              {
                SheetShape leftShape = left.GetRoot();
                if (leftShape.ExistingTextFrame() != null && leftShape.TextBody()[BorderEdge.Right].Pattern() != 0)
                {
                  if (shared)
                  {
                    shape = new SheetShape(shape.Drawing());
                    shared = false;
                  }
                  // The left edge is copied only when the left cell's column entry fails vlx(), or
                  // when this shape already has some border set.
                  if (!left.Sheet().jsq().aebn()[left.GetColumn()].vlx() ||
                      shape.ExistingTextFrame() != null && HasBorder(shape))
                  {
                    shape.TextBody()[BorderEdge.Left].Pattern(leftShape.TextBody()[BorderEdge.Right].Pattern());
                    shape.TextBody()[BorderEdge.Left].aybo.fnq(leftShape.TextBody()[BorderEdge.Right].aybo);
                  }
                }
              }
            }
          }
        }

        // Column 16383 is the last column; the method also stops when this shape's own right edge
        // is already set.
        if (Column == lastColumn || Column == 16383 ||
            shape.ExistingTextFrame() != null && shape.TextBody()[BorderEdge.Right].Pattern() != 0)
          return shape;

        Cell3 right = null;
        if (track != null)
        {
          // A non-negative index means this cell was found, so its right neighbour can only be the
          // next item. That item counts only if it sits in Column + 1; for example, index 3 in
          // column 5 needs item 4 in column 6.
          if (index >= 0)
          {
            index++;
            if (index < track.Count())
            {
              right = track.GetItem(index);
              if (right.Column != Column + 1)
                right = null;
            }
          }
          else
          {
            index = track.BinarySearchIndex(Column + 1, 0, track.Count() - 1);
            if (index >= 0)
              right = track.GetItem(index);
          }
        }
        else if (index < 0)
        {
          track = Workbook.GetCellStore().ttd(Row, true, false);
          if (track != null)
          {
            index = track.BinarySearchIndex(Column + 1, 0, track.Count() - 1);
            if (index >= 0)
              right = track.GetItem(index);
          }
        }

        if (right == null)
          return shape;
        SheetShape rightShape = right.GetRoot();
        if (rightShape.ExistingTextFrame() == null || rightShape.TextBody()[BorderEdge.Left].Pattern() == 0)
          return shape;
        if (shared)
        {
          shape = new SheetShape(shape.Drawing());
          shared = false;
        }
        // The same vlx() and HasBorder condition used for the left edge applies to copying the
        // right edge.
        if (!right.Sheet().jsq().aebn()[right.GetColumn()].vlx() ||
            shape.ExistingTextFrame() != null && HasBorder(shape))
        {
          shape.TextBody()[BorderEdge.Right].Pattern(rightShape.TextBody()[BorderEdge.Left].Pattern());
          shape.TextBody()[BorderEdge.Right].aybo.fnq(rightShape.TextBody()[BorderEdge.Left].aybo);
        }
        return shape;
      }

      /// <summary>
      /// The result is true when any one of the four edge patterns is nonzero.
      /// </summary>
      private static bool HasBorder(SheetShape shape)
      {
        return shape.TextBody()[BorderEdge.Right].Pattern() != 0
            || shape.TextBody()[BorderEdge.Left].Pattern() != 0
            || shape.TextBody()[BorderEdge.Top].Pattern() != 0
            || shape.TextBody()[BorderEdge.Bottom].Pattern() != 0;
      }

      public virtual SheetShape BuildNode()
      {
        SheetShape shape = new SheetShape(Workbook.Workbook);
        shape.Attach(Workbook.Workbook, ComputeIndex());
        shape = LocateRecord(shape, false);
        return shape;
      }

      /// <summary>
      /// Without locate, this returns the same attached shape as NewNode.
      /// </summary>
      public SheetShape EnsureNode(bool locate)
      {
        SheetShape shape = new SheetShape(Workbook.Workbook);
        shape.Attach(Workbook.Workbook, ComputeIndex());
        if (locate)
          shape = LocateRecord(shape, false);
        return shape;
      }

      /// <summary>
      /// A null shape clears Position to -1. Otherwise the shape's stored position becomes
      /// Position. Neighbours are touched only when the workbook's xhr() flag and the shape's
      /// Borders change flag are both set.
      /// </summary>
      public virtual void UpdateCells(SheetShape shape)
      {
        if (shape == null)
        {
          Position = -1;
          return;
        }

        SheetShape defaults = NewNode();
        Workbook2 workbook = Workbook.Workbook;
        if (shape.Drawing() == null)
          shape.Drawing(workbook);
        Position = workbook.rff().yok(shape);

        if (!workbook.rdq().acyd().xhr())
          return;
        if (!shape.HasChange(NodeFlag.Borders))
          return;

        // An edge is pushed only if it changed and now matches the default shape's edge, so the
        // neighbour's facing edge is set to that same value. The bounds guards skip neighbours
        // outside the sheet; for example, column 0 never pushes left.
        if (Column > 0 && shape.HasChange(NodeFlag.LeftBorder) &&
            !shape.TextBody()[BorderEdge.Left].DiffersFrom(defaults.TextBody()[BorderEdge.Left]))
          PushEdge(Workbook.GetCellAt(Row, Column - 1), BorderEdge.Right, shape.TextBody()[BorderEdge.Left]);

        if (Row > 0 && shape.HasChange(NodeFlag.TopBorder) &&
            !shape.TextBody()[BorderEdge.Top].DiffersFrom(defaults.TextBody()[BorderEdge.Top]))
          PushEdge(Workbook.GetCellAt(Row - 1, Column), BorderEdge.Bottom, shape.TextBody()[BorderEdge.Top]);

        if (Column < 16383 && shape.HasChange(NodeFlag.RightBorder) &&
            !shape.TextBody()[BorderEdge.Right].DiffersFrom(defaults.TextBody()[BorderEdge.Right]))
          PushEdge(Workbook.GetCellAt(Row, Column + 1), BorderEdge.Left, shape.TextBody()[BorderEdge.Right]);

        if (Row < 1048575 && shape.HasChange(NodeFlag.BottomBorder) &&
            !shape.TextBody()[BorderEdge.Bottom].DiffersFrom(defaults.TextBody()[BorderEdge.Bottom]))
          PushEdge(Workbook.GetCellAt(Row + 1, Column), BorderEdge.Top, shape.TextBody()[BorderEdge.Bottom]);
      }

      /// <summary>
      /// A null or invalid neighbour is skipped. The facing edge's aybo is copied only when the
      /// pattern is nonzero. ResolveIndex is used rather than UpdateCells, so the push does not
      /// spread to further cells.
      /// </summary>
      private static void PushEdge(Cell3 neighbour, BorderEdge edge, ShapeBorderEdge source)
      {
        if (neighbour == null || !neighbour.IsValid)
          return;
        SheetShape target = neighbour.NewNode();
        target.TextBody()[edge].Pattern(source.Pattern());
        if (source.Pattern() != 0)
          target.TextBody()[edge].aybo.fnq(source.aybo);
        neighbour.ResolveIndex(target);
      }

      /// <summary>
      /// This matches the storing step of UpdateCells, with no border push.
      /// </summary>
      internal void ResolveIndex(SheetShape shape)
      {
        if (shape == null)
        {
          Position = -1;
        }
        else
        {
          if (shape.Drawing() == null)
            shape.Drawing(Workbook.Workbook);
          Position = Workbook.Workbook.rff().yok(shape);
        }
      }
      #endregion
}
