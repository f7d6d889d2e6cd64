/*
 * Raises the grid model's cell-text and query events and keeps track of the grid controls attached
 * to the model. Each On* method passes the event args first to every attached view that implements
 * IGridModelEventsHost, then to EventsHost, then to the subscribed delegate, so all three see the
 * same args object in that order. Controls join and leave through AttachGridControl and
 * DetachGridControl, and the Invalidate and Update methods fan out to each of them. Selection
 * state is read through the active range of SelectedRanges.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using XamlGeneratedNamespace;

using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Base;

using Spire.Spreadsheet.Grid.IO;
using Spire.Spreadsheet.Grid.Formula;
using Spire.Spreadsheet.Grid;

using GridLN = Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.Windows.Controls;

#endregion

namespace Spire.Spreadsheet.Grid
{
    using GridEvent;

    internal partial class GridModel : FormulaEngineBase, IGridVolatileCellStylesHost
    {
        #region Events

        protected virtual void OnCellTextEditing(SpreadCellTextEventArgs e)
        {
            foreach (GridControlBase grid in Views)
            {
                IGridModelEventsHost host = grid as IGridModelEventsHost;
                if (host != null)
                    host.TextChanging(e);
            }

            if (EventsHost != null)
                EventsHost.TextChanging(e);
            if (this.cellTextEditingHandler != null)
                cellTextEditingHandler(this, e);
        }

        /// <summary>
        /// Public entry point that simply runs the overridable OnCellTextEditing dispatch.
        /// </summary>
        public void RaiseCellTextEditing(SpreadCellTextEventArgs e)
        {
            this.OnCellTextEditing(e);
        }

        protected virtual void OnCellTextEdited(SpreadCellTextEventArgs e)
        {
            foreach (GridControlBase grid in Views)
            {
                IGridModelEventsHost host = grid as IGridModelEventsHost;
                if (host != null)
                    host.TextChanged(e);
            }

            if (EventsHost != null)
                EventsHost.TextChanged(e);
            if (this.cellTextEditedHandler != null)
                cellTextEditedHandler(this, e);
        }

        /// <summary>
        /// Public entry point that simply runs the overridable OnCellTextEdited dispatch.
        /// </summary>
        public void RaiseCellTextEdited(SpreadCellTextEventArgs e)
        {
            this.OnCellTextEdited(e);
        }

        /// <summary>
        /// Views receive the commit through TextChanged2, which sets it apart from the TextChanged
        /// call used for an edit in progress.
        /// </summary>
        protected virtual void OnCellTextCommitted(SpreadCellTextEventArgs e)
        {
            foreach (GridControlBase grid in Views)
            {
                IGridModelEventsHost host = grid as IGridModelEventsHost;
                if (host != null)
                    host.TextChanged2(e);
            }

            if (EventsHost != null)
                EventsHost.TextChanged2(e);
            if (this.cellTextCommittedHandler != null)
                cellTextCommittedHandler(this, e);
        }

        public void RaiseCellTextCommitted(SpreadCellTextEventArgs e)
        {
            this.OnCellTextCommitted(e);
            // Parsing runs only after every listener has seen the commit, so any view, host or
            // handler that marks the args as handled makes ParseCellTextValue do nothing.
            this.ParseCellTextValue(e);
        }

        /// <summary>
        /// 处理百分比数值
        /// </summary>
        /// <param name="e"></param>
        internal void ParseCellTextValue(SpreadCellTextEventArgs e)
        {
            // Stops early on text already handled, on empty or null text, or on a null format,
            // leaving CellValue untouched in each of these cases.
            if (e.GetHandled())
                return;

            if (e.Text == "")
                return;

            if (e.Text == null)
                return;

            string format = e.Style.Format;
            if (format == null)
                return;

            // The format is compared against a string from
            // GeneratedInternalTypeHelper.DecryptString, and this branch always returns whether or
            // not the text ends with a percent sign.
            if (format == GeneratedInternalTypeHelper.DecryptString("", 3))
            {
                if (e.Text.EndsWith("%"))
                {
                    string value1 = e.Text;
                    value1 = value1.TrimEnd('%');

                    // For example, "12.5%" is trimmed to "12.5", parsed with the cell's culture to
                    // 12.5 and divided by 100 to give 0.125. A string that cannot be parsed makes
                    // decimal.Parse throw.
                    decimal text = decimal.Parse(value1, System.Globalization.NumberStyles.Any, e.Style.GetCultureInfo(true)) / 100;

                    // The decimal is converted to the style's CellValueType before it is stored,
                    // and the args are marked handled so later processing can see that the text
                    // has been consumed.
                    e.Style.CellValue = System.Convert.ChangeType(text, e.Style.CellValueType);
                    e.SetHandled(true);
                }
                return;
            }

            if (format == GeneratedInternalTypeHelper.DecryptString("", 3))
            {
                // AllowHexSpecifier parses bare hex digits without a "0x" prefix, so "ff" becomes
                // 255. Text that is not valid hex makes long.Parse throw.
                long text = long.Parse(e.Text, System.Globalization.NumberStyles.AllowHexSpecifier, e.Style.GetCultureInfo(true));

                e.Style.CellValue = System.Convert.ChangeType(text, e.Style.CellValueType);
                e.SetHandled(true);
            }
        }

        internal void RaiseCoveredRangeQuery(GridQueryCoveredRangeEventArgs e)
        {
            OnCoveredRangeQuery(e);
        }

        /// <summary>
        /// Listeners fill in the covered range on the shared args. When several listeners respond,
        /// later ones can overwrite what earlier ones set.
        /// </summary>
        internal virtual void OnCoveredRangeQuery(GridQueryCoveredRangeEventArgs e)
        {
            foreach (GridControlBase grid in Views)
            {
                IGridModelEventsHost host = grid as IGridModelEventsHost;
                if (host != null)
                    host.QueryCoveredRange(e);
            }

            if (EventsHost != null)
                EventsHost.QueryCoveredRange(e);
            if (coveredRangeHandler != null)
                coveredRangeHandler(this, e);
        }

        /// <summary>
        /// Lock-free subscribe: the current delegate is read, combined with value and written back
        /// only if the field still holds the delegate that was read. Otherwise the loop retries, so
        /// a concurrent add or remove is not lost.
        /// </summary>
        public void AddCoveredRangeHandler(GridQueryCoveredRangeEventHandler value)
        {
            GridQueryCoveredRangeEventHandler handler;
            GridQueryCoveredRangeEventHandler handler2;
            do
            {
                handler = this.coveredRangeHandler;
                handler2 = (GridQueryCoveredRangeEventHandler)System.Delegate.Combine(handler, value);
            }
            while (System.Threading.Interlocked.CompareExchange<GridQueryCoveredRangeEventHandler>(ref this.coveredRangeHandler, handler2, handler) != handler);
        }

        /// <summary>
        /// Same compare-and-swap retry as the add method, but removing value. When value is not
        /// subscribed, Delegate.Remove returns the list unchanged.
        /// </summary>
        public void RemoveCoveredRangeHandler(GridQueryCoveredRangeEventHandler value)
        {
            GridQueryCoveredRangeEventHandler handler;
            GridQueryCoveredRangeEventHandler handler2;
            do
            {
                handler = this.coveredRangeHandler;
                handler2 = (GridQueryCoveredRangeEventHandler)System.Delegate.Remove(handler, value);
            }
            while (System.Threading.Interlocked.CompareExchange<GridQueryCoveredRangeEventHandler>(ref this.coveredRangeHandler, handler2, handler) != handler);
        }

        internal void RaiseCellSpanBackgroundsQuery(GridQueryCellSpanBackgroundsEventArgs e)
        {
            OnCellSpanBackgroundsQuery(e);
        }

        /// <summary>
        /// Dispatched in the same order as the other queries: attached views, then EventsHost, then
        /// the delegate.
        /// </summary>
        protected virtual void OnCellSpanBackgroundsQuery(GridQueryCellSpanBackgroundsEventArgs e)
        {
            foreach (GridControlBase grid in Views)
            {
                IGridModelEventsHost host = grid as IGridModelEventsHost;
                if (host != null)
                    host.QueryCellSpanBackgrounds(e);
            }

            if (EventsHost != null)
                EventsHost.QueryCellSpanBackgrounds(e);
            if (cellSpanBackgroundsHandler != null)
                cellSpanBackgroundsHandler(this, e);
        }

        /// <summary>
        /// Compare-and-swap subscribe loop, with the same pattern as AddCoveredRangeHandler.
        /// </summary>
        public void AddCellSpanBackgroundsHandler(GridQueryCellSpanBackgroundsEventHandler value)
        {
            GridQueryCellSpanBackgroundsEventHandler handler;
            GridQueryCellSpanBackgroundsEventHandler handler2;
            do
            {
                handler = this.cellSpanBackgroundsHandler;
                handler2 = (GridQueryCellSpanBackgroundsEventHandler)System.Delegate.Combine(handler, value);
            }
            while (System.Threading.Interlocked.CompareExchange<GridQueryCellSpanBackgroundsEventHandler>(ref this.cellSpanBackgroundsHandler, handler2, handler) != handler);
        }

        /// <summary>
        /// Compare-and-swap unsubscribe loop, with the same pattern as RemoveCoveredRangeHandler.
        /// </summary>
        public void RemoveCellSpanBackgroundsHandler(GridQueryCellSpanBackgroundsEventHandler value)
        {
            GridQueryCellSpanBackgroundsEventHandler handler;
            GridQueryCellSpanBackgroundsEventHandler handler2;
            do
            {
                handler = this.cellSpanBackgroundsHandler;
                handler2 = (GridQueryCellSpanBackgroundsEventHandler)System.Delegate.Remove(handler, value);
            }
            while (System.Threading.Interlocked.CompareExchange<GridQueryCellSpanBackgroundsEventHandler>(ref this.cellSpanBackgroundsHandler, handler2, handler) != handler);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the internal control collection directly rather than a copy.
        /// </summary>
        public IEnumerable<GridControlBase> Views
        {
            get { return this.controls; }
        }

        #endregion

        #region Views

        /// <summary>
        /// After removing the control, clears the current-cell state's control and every cell
        /// model's ActiveRenderer that still points at it, so none of them refers to a control that
        /// is no longer in Views.
        /// </summary>
        internal void DetachGridControl(GridControlBase control)
        {
            controls.Remove(control);
            GridModelCurrentCellState state = CurrentCellState;
            if (state.GridControl == control)
                currentCellState.GridControl = null;

            foreach (SpreadCellModelBase model in CellModels.Values)
            {
                if ((object)model.ActiveRenderer == control)
                    model.ActiveRenderer = null;
            }
        }

        internal void AttachGridControl(GridControlBase control)
        {
            controls.Add(control);
            // A newly attached control takes over the current cell only when one is recorded,
            // meaning the state is not empty, and no control owns it yet. An earlier owner is
            // never replaced.
            if (CurrentCellState.GridControl == null && !CurrentCellState.IsEmpty)
                currentCellState.GridControl = control;
        }

        public void InvalidateViewsForIndex(RowColumnIndex index)
        {
            foreach (GridControlBase grid in controls)
                grid.InvalidateCell(index);
        }

        internal void InvalidateViewsForSpan(CellSpanInfoBase span)
        {
            foreach (GridControlBase grid in controls)
                grid.InvalidateCellSpan(span);
        }

        public void InvalidateViewsForRange(GridRangeInfo range)
        {
            // The range is first turned into a cell span for this model, then every view
            // invalidates that span.
            CellSpanInfoBase span = range.GetCellSpanInfo(this);
            InvalidateViewsForSpan(span);
        }

        public void RefreshViews()
        {
            // Same as UpdateViews with refresh set to true.
            UpdateViews(true);
        }

        public void UpdateViews(bool refresh)
        {
            if (controls != null)
            {
                foreach (GridControlBase grid in controls)
                    grid.UpdateView(refresh);
            }
        }

        #endregion

        #region Selections

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridModelSelections Selections
        {
            get { return this.selections; }
        }

        public GridRangeInfo SelectedCells
        {
            // Falls back to GridRangeInfo.Empty when there is no active range, so callers never
            // get null.
            get 
            {
                if (this.SelectedRanges.ActiveRange != null)
                {
                    return this.SelectedRanges.ActiveRange;
                }

                return GridRangeInfo.Empty;
            }
            set
            {
                // SelectedCells is read before any change, so the range that gets deselected is
                // the old active range. The new range is then selected.
                this.Selections.ApplyRangeSelection(this.SelectedCells, false);

                this.Selections.ApplyRangeSelection(value, true);
            }
        }

        #endregion

        public GridModelCurrentCellState CurrentCellState
        {
            get { return this.currentCellState; }
            set { this.currentCellState = value; }
        }

        /// <summary>
        /// Created on first access, so the getter never returns null.
        /// </summary>
        public virtual GridRangeInfoList SelectedRanges
        {
            get
            {
                if (this.rangeInfos == null)
                {
                    this.rangeInfos = new GridRangeInfoList();
                }
                return this.rangeInfos;
            }
        }

        /// <summary>
        /// Forwards selection changes to OnSelectionChanged.
        /// </summary>
        internal void HandleSelectionChanged(GridSelectionChangedEventArgs e)
        {
            this.OnSelectionChanged(e);
        }
    }
}
