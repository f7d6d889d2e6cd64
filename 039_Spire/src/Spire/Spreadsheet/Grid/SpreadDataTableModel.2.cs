/*
 * Applies record-level changes from a bound source list to the grid's rows and manages this
 * model's lifecycle. Record moves, removals and insertions become grid row range moves, removals
 * and insertions. Each record spans one row, or two when the table has nested tables. A pending
 * current-cell edit is usually committed first. Insert and remove build a GridMoveCellsState with
 * this model's volatile cell styles, and selections are suspended while the currency manager is
 * ending an edit. The rest of the code disposes owned components, loads the model once, and adds
 * or removes Loaded handlers without locking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.Data;

namespace Spire.Spreadsheet.Grid {
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize {
        /// <summary>
        /// Stored in the isRowSizing field, and only this class or derived classes can set it.
        /// </summary>
        public bool IsSourceListReset {
            get { return isRowSizing; }
            protected set { isRowSizing = value; }
        }

        /// <summary>
        /// Only during a source list change, a SpreadDataMoveCellsState's current record move state
        /// goes to CurrencyManager with the start and count. Rows A_0 and A_0 - 1 are repainted
        /// before the base class moves the cells; for example, A_0 = 5 repaints rows 5 and 4.
        /// </summary>
        internal override void MoveCells2(int A_0, int A_1, GridMoveCellsState A_2) {
            if (IsInSourceListChanged) {
                SpreadDataCurrentRecordMoveState ca = null;
                if (A_2 is SpreadDataMoveCellsState) {
                    ca = ((SpreadDataMoveCellsState) A_2).CurrentRecordMoveState;
                    CurrencyManager.a(A_0, A_1, ca);
                }

                base.InvalidateViewsForRange(GridRangeInfo.d(A_0));
                base.InvalidateViewsForRange(GridRangeInfo.d(A_0 - 1));
            }

            base.MoveCells2(A_0, A_1, A_2);
        }

        /// <summary>
        /// Base handling runs first; only during a source list change is the source list refreshed
        /// and the removed start and count passed to the currency manager.
        /// </summary>
        internal override void OnRangeRemoved2(GridRangeRemovedEventArgs A_0) {
            base.OnRangeRemoved2(A_0);

            if (IsInSourceListChanged) {
                RefreshSourceList();
                CurrencyManager.b(A_0.RemoveAt, A_0.Count, null);
            }
        }

        /// <summary>
        /// Commits a pending edit, then moves the record's span (1 row, or 2 with nested tables)
        /// from the old record position to the new one.
        /// </summary>
        private void MoveRecord(ListChangedArgs A_0) {
            CommitCurrentCell(false);
            int ca = SpreadDataTableModelHelper.d(this, A_0.OldIndex);
            int cj = SpreadDataTableModelHelper.d(this, A_0.NewIndex);
            int cm = 1;
            if (Table.HasNestedTables) cm++;
            this.MoveRange(ca, cm, cj);
        }

        /// <summary>
        /// A negative OldIndex means nothing is removed. Every removal uses the same OldIndex
        /// because later records shift up after each one, so three old items at index 4 remove
        /// index 4 three times. With no OldItems, one record is removed. IsInDeteteRecord stays
        /// true while this runs.
        /// </summary>
        private void RemoveOldItems(ListChangedArgs A_0) {
            if (A_0.OldIndex < 0) return;

            IsInDeteteRecord = true;
            CommitCurrentCell(true);
            if (A_0.OldItems.Count > 0) {
                for (int ca = 0; ca < A_0.OldItems.Count; ca++) {
                    this.RemoveRecordAt(A_0.OldIndex);
                }
            } else {
                this.RemoveRecordAt(A_0.OldIndex);
            }

            IsInDeteteRecord = false;
        }

        /// <summary>
        /// With nested tables a record occupies two rows, so two rows are removed from its first
        /// row.
        /// </summary>
        internal void RemoveRecordAt(int A_0) {
            int ca = SpreadDataTableModelHelper.d(this, A_0);
            var cj = 1;
            if (Table.HasNestedTables) cj++;
            this.RemoveRange2(ca, cj);
        }

        internal void RemoveRange2(int A_0, int A_1) {
            var ca = new GridMoveCellsState(true, null, CreateVolatileCellStyles());
            if (CurrencyManager.IsInEndEdit) ca.SuspendSelections = true;
            MoveCells(A_0, A_1, ca);
            var cj = new GridRangeRemovedEventArgs(A_0, A_1);
            OnRangeRemoved2(cj);
        }

        /// <summary>
        /// Nothing happens when not editing, in PropertyChanged update mode, with no current cell,
        /// or while the cell is confirming changes. Passing false also calls bf on the cell, and
        /// CurrencyManager.o is skipped while an end edit is already running.
        /// </summary>
        private void CommitCurrentCell(bool A_0) {
            if (!CurrencyManager.IsEditing ||
                (CurrencyManager.UpdateMode == UpdateMode.PropertyChanged)) return;

            GridCurrentCell ca = CurrencyManager.CurrentCell;

            if ((ca == null) || (ca.IsInConfirmChanges)) return;

            if (!A_0) ca.bf();

            if (!CurrencyManager.IsInEndEdit) CurrencyManager.o();
        }

        /// <summary>
        /// The pending edit is committed unless deactivating, bzy is set, or the current cell's
        /// MoveFromRowIndex equals the helper's b value. Then the record's rows are inserted at its
        /// new position.
        /// </summary>
        private void ApplyListChange(ListChangedArgs A_0) {
            if (!CurrencyManager.IsInDeactivate && !CurrencyManager.bzy &&
                (CurrencyManager.CurrentCell.MoveFromRowIndex != SpreadDataTableModelHelper.b(this)))
                CommitCurrentCell(false);
            int ca = SpreadDataTableModelHelper.d(this, A_0.NewIndex);
            int cj = 1;
            if (Table.HasNestedTables) cj++;
            InsertRange(ca, cj);
        }

        /// <summary>
        /// Uses MoveCells2, so during a source list change the currency manager and the
        /// neighbouring rows are updated as well.
        /// </summary>
        internal void InsertRange(int A_0, int A_1) {
            var ca = new GridMoveCellsState(true, null, CreateVolatileCellStyles());
            if (CurrencyManager.IsInEndEdit) ca.SuspendSelections = true;
            MoveCells2(A_0, A_1, ca);
            var cj = new GridRangeInsertedEventArgs(A_0, A_1);
            OnRangeInserted2(cj);
        }

        protected override GridVolatileCellStyles CreateVolatileCellStyles() {
            return new SpreadDataVolatileCellStyles(this);
        }

        /// <summary>
        /// IsDisposing is true throughout. Handlers and the view are detached before base disposal,
        /// and owned objects are released only when A_0 is true.
        /// </summary>
        protected override void DisposeComponents(bool A_0) {
            IsDisposing = true;
            if (DefaultModel != null && !isRefreshPending) DefaultModel = null;

            DetachGridHandlers();

            if (View != null) this.DetachView(View);

            base.DisposeComponents(A_0);

            if (A_0) {
                if (Table != null) {
                    Table.Dispose();
                    table = null;
                }

                if (TableProperties != null) tableProperties.Dispose();

                if (ChildTableModelCollection != null) {
                    ChildTableModelCollection.Clear();
                    ChildTableModelCollection = null;
                }

                if (View != null) View.Dispose();

                if (valueConverter != null) valueConverter = null;

                if (CellModels != null) {
                    CellModels.c();
                    CellModels.Dispose();
                }

                if (ColumnAutoSizer != null) ColumnAutoSizer.Dispose();

                _ = ContextMenuEventArgs;

                if (CurrencyManager != null) {
                    // Unhooks the selection-changed handler before the currency manager is
                    // disposed.
                    CurrencyManager.a(OnCurrentRecordSelectionChanged);
                    CurrencyManager.Dispose();
                    CurrencyManager = null;
                }

                GridModelCurrentCellState cj = CurrentCellState;
                cj.Dispose();

                EmptyColumnStyle.Dispose();

                if (VisualStyle != null) VisualStyle = null;

                if (cachedIndentStyle != null) cachedIndentStyle.Dispose();

                if (SourceItems != null) SourceItems = null;

                if (ViewCache != null) {
                    ViewCache.Clear();
                    ViewCache = null;
                }

                // When the view is a CollectionViewBase, its sort descriptions, summary rows and
                // records are cleared.
                var ca = View as CollectionViewBase;

                if (ca != null) {
                    if (ca.SortDescriptions != null) ca.SortDescriptions.Clear();

                    if (ca.GetBottomSummaryRows() != null) ca.GetBottomSummaryRows().Clear();

                    if (ca.GetTopSummaryRows() != null) ca.GetTopSummaryRows().Clear();

                    if (ca.Records() != null) ca.Records().Clear();
                }
            }


            IsDisposing = false;
        }

        /// <summary>
        /// IsInitialized is set before SourceList is checked, so a call without a source list still
        /// blocks later loads; IsLoaded and the Loaded handlers fire only when a source list
        /// exists.
        /// </summary>
        protected virtual void Load() {
            if (IsInitialized) return;

            IsInitialized = true;
            if (SourceList != null) {
                i();
                Table.ae();
                RefreshTable(true);
                this.RefreshColumnWidths(true, true);
                IsLoaded = true;
                if (loadedHandler != null) loadedHandler(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded {
            get { return isLoaded; }
            private set { isLoaded = value; }
        }

        /// <summary>
        /// Combines the handler and retries the compare-exchange until no other thread changed
        /// loadedHandler between the read and the write.
        /// </summary>
        public void AddLoaded(EventHandler value) {
            EventHandler ca0 = loadedHandler;
            EventHandler ca1;
            do {
                ca1 = ca0;
                ca0 = Interlocked.CompareExchange(ref loadedHandler, (EventHandler) Delegate.Combine(ca0, value), ca0);
            } while (ca0 != ca1);
        }

        /// <summary>
        /// Same retry loop as AddLoaded, using Delegate.Remove.
        /// </summary>
        public void RemoveLoaded(EventHandler value) {
            EventHandler ca0 = loadedHandler;
            EventHandler ca1;
            do {
                ca1 = ca0;
                ca0 = Interlocked.CompareExchange(ref loadedHandler, (EventHandler) Delegate.Remove(ca0, value), ca0);
            } while (ca0 != ca1);
        }
    }
}
