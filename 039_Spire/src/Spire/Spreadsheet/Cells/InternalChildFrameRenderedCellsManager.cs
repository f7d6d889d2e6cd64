/*
 * Keeps track of which DrawingVisual shows each visible cell, so that visuals can be reused from
 * one render frame to the next. BeginFrame moves the current map into previousCells and starts an
 * empty one. During the frame, TryRenderCell looks each cell up in the previous map and moves any
 * hit into the new map. A new NoHitTestDrawingVisual is appended to the shared visuals list only
 * on a miss. EndFrame passes whatever was left unclaimed to NotifyAndClear. EndFrame needs a prior
 * BeginFrame because it dereferences previousCells.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Cells
{
    internal class InternalChildFrameRenderedCellsManager : IRowColumnIndexValueDictionaryCallbacks<DrawingVisual>
    {
        /// <summary>
        /// Shared list that new visuals are appended to; ClearVisuals empties it.
        /// </summary>
        IList<Visual> visuals;
        internal CellDrawingVisualsDictionary currentCells;
        /// <summary>
        /// Non-null only between BeginFrame and EndFrame, and this is what switches TryRenderCell
        /// into reuse mode.
        /// </summary>
        internal CellDrawingVisualsDictionary previousCells;

        public InternalChildFrameRenderedCellsManager(IList<Visual> visuals)
        {
            this.visuals = visuals;
            currentCells = new CellDrawingVisualsDictionary(this);
        }

        public void BeginFrame()
        {
            previousCells = currentCells;
            currentCells = new CellDrawingVisualsDictionary(this);
        }

        public void EndFrame()
        {
            // Holds only the cells that no TryRenderCell call claimed during the frame.
            previousCells.NotifyAndClear();
            previousCells = null;
        }

        /// <summary>
        /// Attaches the control, the cell info and a freshly created renderer to the visual,
        /// replacing any earlier ones.
        /// </summary>
        public static void ApplyRenderInfo(DrawingVisual visual, RenderCellArgs renderCellArgs)
        {
            VirtualizingCellsControl.SetCellsControl(visual, renderCellArgs.CellsControl);
            VirtualizingCellsControl.SetRenderCellInfo(visual, renderCellArgs.CellInfo);
            VirtualizingCellsControl.SetCellRenderer(visual, renderCellArgs.CellsControl.CreateCellRenderer(renderCellArgs.CellInfo));
        }

        /// <summary>
        /// The stored rect is what GetOrCreateVisual compares the next requested cell rect against.
        /// </summary>
        public static void SetLayoutRect(Visual visual, Rect cellRect)
        {
            VisualContainer.a(visual, cellRect);
        }

        public static Rect GetLayoutRect(Visual visual)
        {
            return VisualContainer.b(visual);
        }

        /// <summary>
        /// Returns true when the visual is new or its render info was reapplied. Returns false when
        /// an existing visual was kept as is or only shifted by a transform.
        /// </summary>
        public bool TryRenderCell(RenderCellArgs renderCellArgs, out DrawingVisual visual)
        {
            bool initialized;
            bool created;
            RowColumnIndex index = new RowColumnIndex(renderCellArgs.VisibleRow.LineIndex, renderCellArgs.VisibleColumn.LineIndex);
            // Outside a frame, lookup is in currentCells itself: a hit stays where it is, and only
            // a new visual is added to the list and the map.
            if (previousCells == null)
            {
                GetOrCreateVisual(currentCells, renderCellArgs, index, out visual, out initialized, out created);
                if (initialized)
                {
                    visuals.Add(visual);
                    currentCells.AddCell(index, visual);
                }
                return created;
            }

            GetOrCreateVisual(previousCells, renderCellArgs, index, out visual, out initialized, out created);

            // A reused visual is already in the visuals list. Moving it out of previousCells keeps
            // EndFrame from handing it to NotifyAndClear.
            if (!initialized)
            {
                previousCells.RemoveCell(index);
                currentCells.AddCell(index, visual);
                return created;
            }

            visuals.Add(visual);
            currentCells.AddCell(index, visual);

            return created;
        }

        /// <summary>
        /// initialized is true only for a newly made visual, which the caller must still add to the
        /// list and map.
        /// </summary>
        void GetOrCreateVisual(CellDrawingVisualsDictionary renderedCells, RenderCellArgs renderCellArgs, RowColumnIndex index, out DrawingVisual visual, out bool initialized, out bool created)
        {
            if (renderedCells.TryGetCell(index, out visual))
            {
                initialized = false;

                Rect visualRect = GetLayoutRect(visual);

                bool clipRow;
                bool clipColumn;

                // Clipping counts only when covered-cell info exists and its dyv is true;
                // otherwise both flags stay false.
                if (renderCellArgs.VisibleCoveredCellInfo != null && renderCellArgs.VisibleCoveredCellInfo.dyv)
                {
                    CellSpanInfo cellSpan = renderCellArgs.VisibleCoveredCellInfo.CellSpan;
                    clipRow = cellSpan.ClipRows;
                    clipColumn = cellSpan.ClipColumns;
                }
                else
                {
                    clipRow = clipColumn = false;
                }

                // A clipped span cell always falls through to the full reapply below.
                if (!clipRow && !clipColumn)
                {
                    // Same rect as last time: drop any offset and skip re-rendering.
                    if (visualRect == renderCellArgs.OriginalCellRect)
                    {
                        if (visual.Transform != null)
                            visual.Transform = null;

                        created = false;
                        return;
                    }

                    // Same size at a new spot: offset with a transform instead of re-rendering.
                    // The stored layout rect stays unchanged, so offsets are measured from it.
                    // Example: stored (100,40), new (100,60) gives dx 0, dy 20.
                    if (visualRect.Size == renderCellArgs.OriginalCellRect.Size)
                    {
                        double dx = renderCellArgs.OriginalCellRect.X - visualRect.X;
                        double dy = renderCellArgs.OriginalCellRect.Y - visualRect.Y;
                        TranslateTransform transform = new TranslateTransform(dx, dy);
                        TranslateTransform oldTransform = visual.Transform as TranslateTransform;

                        // The transform is replaced only when the offset changed, and it is frozen
                        // before assignment.
                        if (oldTransform == null || oldTransform.X != transform.X || oldTransform.Y != transform.Y)
                        {
                            transform.Freeze();
                            visual.Transform = transform;
                        }

                        created = false;
                        return;
                    }
                }

                // Size changed or clipped: clear the offset, reapply render info and store the new
                // rect.
                if (visual.Transform != null)
                    visual.Transform = null;

                ApplyRenderInfo(visual, renderCellArgs);

                SetLayoutRect(visual, renderCellArgs.OriginalCellRect);

                created = true;
            }
            else
            {
                visual = new NoHitTestDrawingVisual();
                initialized = true;
                ApplyRenderInfo(visual, renderCellArgs);
                created = true;
            }
        }

        /// <summary>
        /// The visual stays in currentCells, but its layout rect becomes Empty, so no later
        /// exact-rect or size match succeeds and the next render reapplies its info. Returns false
        /// if no visual is at the index.
        /// </summary>
        public bool ReleaseCell(RowColumnIndex index)
        {
            DrawingVisual visual;
            if (currentCells.TryGetCell(index, out visual))
            {
                SetLayoutRect(visual, Rect.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks every current cell whose row passes a and whose column passes b for re-render by
        /// emptying its layout rect.
        /// </summary>
        public void ResetSpanVisuals(CellSpanInfoBase rowColumnSpanInfo)
        {
            foreach (KeyValuePair<int, IntegerValueCellsDictionary<DrawingVisual>> row in currentCells.Rows)
            {
                if (!rowColumnSpanInfo.a(row.Key))
                    continue;

                foreach (KeyValuePair<int, DrawingVisual> cell in row.Value.Cells)
                {
                    if (!rowColumnSpanInfo.b(cell.Key))
                        continue;

                    SetLayoutRect(cell.Value, Rect.Empty);
                }
            }
        }

        public void ClearVisuals()
        {
            for (int i = visuals.Count - 1; i >= 0; i--)
            {
                visuals.RemoveAt(i);
            }
            // currentCells is cleared as well, so the map holds no entries for visuals that were
            // removed.
            visuals.Clear();
            currentCells.Clear();
        }

        /// <summary>
        /// Each plain method here forwards to its Into/From/In form with a null dictionary, and
        /// those forward to a currentCells operation.
        /// </summary>
        public void InsertLines(int firstRow, int rowCount)
        {
            InsertLinesInto(firstRow, rowCount, null);
        }

        public void InsertLinesInto(int firstRow, int rowCount, CellDrawingVisualsDictionary visualsDictionary)
        {
            currentCells.MoveRowRange(firstRow, rowCount, visualsDictionary);
        }

        public void RemoveLines(int firstColumn, int columnCount)
        {
            RemoveLinesFrom(firstColumn, columnCount, null);
        }

        public void RemoveLinesFrom(int firstColumn, int columnCount, CellDrawingVisualsDictionary visualsDictionary)
        {
            currentCells.ShiftRows(firstColumn, columnCount, visualsDictionary);
        }

        public void MoveLines(int firstIndex, int count)
        {
            MoveLinesIn(firstIndex, count, null);
        }

        public void MoveLinesIn(int firstIndex, int count, CellDrawingVisualsDictionary visualsDictionary)
        {
            currentCells.TransferCellsToNewRows(firstIndex, count, visualsDictionary);
        }

        public void ClearLines(int firstIndex, int count)
        {
            ClearLinesIn(firstIndex, count, null);
        }

        public void ClearLinesIn(int firstIndex, int count, CellDrawingVisualsDictionary visualsDictionary)
        {
            currentCells.TransferCells(firstIndex, count, visualsDictionary);
        }

        /// <summary>
        /// Adding a cell needs no extra work.
        /// </summary>
        public void OnCellAdded(RowColumnIndex index, DrawingVisual visual) { }

        /// <summary>
        /// Expects the visual's parent to be a VisualContainer and takes the visual out of its
        /// Children.
        /// </summary>
        public void DetachVisual(RowColumnIndex index, DrawingVisual visual)
        {
            VisualContainer container = VisualTreeHelper.GetParent(visual) as VisualContainer;
            container.Children.Remove(visual);
        }
    }
}
