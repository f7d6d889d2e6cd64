/*
 * Binds the grid model to a data source through a collection view and keeps the table properties
 * and the view in step. SetSourceView runs the main path: it drops any earlier source through
 * ResetSource, builds or adopts an ICollectionViewAdv, copies paging, grouping, sorting and filter
 * settings into it under one deferred refresh, then wires the view's events through SubscribeView.
 * OnSortDescriptionsChanged carries sort changes made on the view back into
 * TableProperties.SortColumns. Suspend and Resume set a flag that makes that handler ignore
 * changes, and a lock-free helper removes column refresh handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Spire.Linq;
using Spire.Windows.Data;


namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
    {
        /// <summary>
        /// Removes the handler without a lock by retrying a compare-and-swap. If another thread
        /// changes the field between the read and the swap, CompareExchange returns that newer
        /// delegate and the loop retries with it. For example, removing B from A+B while another
        /// thread makes it A+B+C ends with A+C. If the handler is absent, Delegate.Remove returns
        /// the same delegate and the first swap succeeds.
        /// </summary>
        public void RemoveRefreshHandler(EventHandler handler)
        {
            EventHandler current = this.columnRefreshHandler;
            while (true)
            {
                EventHandler handler2 = current;
                EventHandler handler3 = (EventHandler)System.Delegate.Remove(handler2, handler);
                current = Interlocked.CompareExchange<EventHandler>(ref this.columnRefreshHandler, handler3, handler2);
                if (object.ReferenceEquals(current, handler2))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Empties four per-cell caches: volatile styles, the data store, covered cells and span
        /// backgrounds.
        /// </summary>
        internal void ClearCellState()
        {
            this.VolatileCellStyles.Clear();
            this.Data.c();
            this.CoveredCells.Clear();
            this.CellSpanBackgrounds.Clear();
        }

        /// <summary>
        /// A plain flag, not a counter: two Suspend calls are undone by a single Resume.
        /// </summary>
        public void Suspend()
        {
            if (!this.IsInSuspend)
            {
                this.IsInSuspend = true;
            }
        }

        /// <summary>
        /// The value is kept in the isGroupingEnabled field. While it is true,
        /// OnSortDescriptionsChanged returns without syncing.
        /// </summary>
        public bool IsInSuspend
        {
            get
            {
                return this.isGroupingEnabled;
            }
            private set
            {
                this.isGroupingEnabled = value;
            }
        }

        public void Resume()
        {
            if (this.IsInSuspend)
            {
                this.IsInSuspend = false;
            }
        }

        internal void RefreshTable(bool updateViews)
        {
            this.RefreshCore(updateViews);
        }

        /// <summary>
        /// The source list is refreshed first, so the views that updateViews redraws read the new
        /// data.
        /// </summary>
        protected void RefreshCore(bool updateViews)
        {
            this.RefreshSourceList();
            if (updateViews)
            {
                this.Table.ab();
                this.UpdateViews(true);
            }
        }

        /// <summary>
        /// Does nothing until the model is initialized. The grid call is skipped when no grid is
        /// attached.
        /// </summary>
        internal void SyncGrid()
        {
            if (this.IsInitialized)
            {
                this.BeginInit2();
                if (this.Grid != null)
                {
                    this.Grid.dj();
                }
            }
        }

        internal void SetSourceView(object source, bool isAttached, bool resetState, Spire.Windows.Data.ICollectionViewAdv view)
        {
            // A new non-null source first releases the earlier list and view, so two sources are
            // never subscribed at once.
            if ((source != null) && (this.SourceList != null))
            {
                this.ResetSource();
            }
            if (source == null)
            {
                // A null source after a bound one leaves one row and no frozen rows or columns.
                // Columns are disposed and cut to one only when they were auto-populated. A null
                // source with nothing bound changes nothing.
                if (this.SourceList != null)
                {
                    if (this.TableProperties.AutoPopulateColumns)
                    {
                        this.TableProperties.VisibleColumns.Dispose();
                    }
                    this.ResetSource();
                    this.FrozenRows = 0;
                    this.FrozenColumns = 0;
                    this.RowCount = 1;
                    if (this.TableProperties.AutoPopulateColumns)
                    {
                        this.ColumnCount = 1;
                    }
                }
                return;
            }
            IEnumerable sourceList = this.ResolveSourceCollection(source);
            // An unattached or unresolvable source leaves the model empty with zero rows and no
            // view.
            if (!isAttached || (sourceList == null))
            {
                this.RowCount = 0;
                return;
            }
            this.SourceList = sourceList;
            if (view != null)
            {
                this.View = view;
            }
            else
            {
                this.View = this.CreateCollectionView(sourceList);
                CollectionViewBase collectionView = this.View as CollectionViewBase;
                if (collectionView != null)
                {
                    // A created view gets the grid's dispatcher, or null when there is no grid.
                    Dispatcher dispatcher = (this.Grid != null) ? this.Grid.Dispatcher : null;
                    collectionView.a(dispatcher);
                }
            }
            this.View.EnablePaging = this.TableProperties.EnablePaging;
            this.View.IsViewLevelPaging = this.TableProperties.IsViewLevelPaging;
            // The as-cast leaves PagedSource null unless the source itself is a
            // PagedCollectionView.
            this.View.PagedSource = source as Spire.Windows.Data.PagedCollectionView;
            this.TableProperties.VisibleColumns.b(this);
            if (this.TableProperties.IsSynchronizedWithCurrentItem)
            {
                ICollectionView defaultView = CollectionViewSource.GetDefaultView(this.View.SourceCollection);
                this.View.AttachView(defaultView);
                CollectionViewBase viewBase = this.View as CollectionViewBase;
                // Moves the default view's current item to match this view, so both start on the
                // same record.
                viewBase.GetCollectionView().MoveCurrentTo(this.View.CurrentItem);
            }
            this.View.PersistGroupsExpandedState = this.TableProperties.PersistGroupsExpandState;
            this.View.GroupComparer = this.TableProperties.CustomGroupComparer;
            Spire.Windows.Data.ICollectionViewAdv deferredView = this.View;
            // Group, sort and filter settings are applied while refresh is deferred. Disposing the
            // token in finally ends the deferral even if a step throws.
            IDisposable disposable = deferredView.DeferRefresh();
            try
            {
                if (this.TableProperties.ExpressionFunc != null)
                {
                    deferredView.SetUnboundSource(this.TableProperties.ExpressionFunc);
                }
                IEnumerable<SpreadDataGroupColumn> groupedColumns = this.TableProperties.GroupedColumns;
                FunctionalExtensions.ForEach<SpreadDataGroupColumn>(groupedColumns, new Action<SpreadDataGroupColumn>(this.ApplyGroupColumn));
                foreach (SpreadDataSortColumn sortColumn in this.TableProperties.SortColumns)
                {
                    SortDescription sortDescription = this.View.SortDescriptions.Where<SortDescription>(description => description.PropertyName.Equals(sortColumn.ColumnName)).FirstOrDefault<SortDescription>();
                    // A sort column is added only when the view has no description for that
                    // property name. Its custom comparer is registered only in that case too.
                    if (sortDescription == default(SortDescription))
                    {
                        this.View.SortDescriptions.Add(new SortDescription(sortColumn.ColumnName, sortColumn.SortDirection));
                        if (sortColumn.CustomComparer != null)
                        {
                            this.View.SortComparers.Add(sortColumn.ColumnName, sortColumn.CustomComparer);
                        }
                    }
                }
                ObservableCollection<IFilterableColumn> filterPredicates = Extensions.a<IFilterableColumn, SpreadDataVisibleColumn>(this.TableProperties.VisibleColumns);
                // Filters apply only when some exist and paging is either off or done at view
                // level.
                if ((filterPredicates.Count > 0) && (!this.TableProperties.EnablePaging || this.TableProperties.IsViewLevelPaging))
                {
                    this.View.FilterPredicates = filterPredicates;
                }
                this.CurrencyManager.a(new SpreadDataCurrentRecordSelectionChangedEventHandler(this.OnCurrentRecordSelectionChanged));
                // Handlers are attached only after grouping and sorting are set up, so the setup
                // changes above do not reach them.
                this.SubscribeView(this.View);
                this.CurrencyManager.b(new SpreadDataCurrentRecordSelectionChangedEventHandler(this.OnCurrentRecordSelectionChanged));
                this.ApplyTableState(resetState);
                this.isUpdating = false;
                this.SetListeningEnabled(this.TableProperties.NotifyPropertyChanges);
            }
            finally
            {
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (this.ColumnAutoSizer != null)
            {
                if (isAttached)
                {
                    this.ColumnAutoSizer.IsAutoOnLoad = false;
                }
                this.ColumnAutoSizer.d();
            }
        }

        /// <summary>
        /// The view's handlers are detached before the view is disposed, and View is set to null so
        /// later calls see no view.
        /// </summary>
        private void ResetSource()
        {
            this.SourceList = null;
            this.SourceListCount = 0;
            this.Table.ab();
            this.RefreshColumnWidths(true, true);
            this.IsRebuilt = true;
            IDisposable disposable = this.View;
            if (disposable != null)
            {
                this.DetachView(this.View);
                disposable.Dispose();
                this.View = null;
            }
            this.CurrencyManager.ac();
        }

        private void SubscribeView(Spire.Windows.Data.ICollectionViewAdv view)
        {
            view.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnSourceListChanged);
            view.CurrentChanged += new EventHandler(this.HandleCurrencyUpdate);
            INotifyPropertyChanged changed = view;
            if (changed != null)
            {
                changed.PropertyChanged += new PropertyChangedEventHandler(this.OnViewPropertyChanged);
            }
            ((INotifyCollectionChanged)view.SortDescriptions).CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnSortDescriptionsChanged);
            view.GroupDescriptions.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnGroupDescriptionsChanged);
        }

        /// <summary>
        /// Mirrors edits to the view's SortDescriptions into TableProperties.SortColumns. Changes
        /// are ignored while IsInSort, IsInSuspend or bto is set.
        /// </summary>
        private void OnSortDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (this.IsInSort || this.IsInSuspend || this.TableProperties.bto)
            {
                return;
            }
            this.TableProperties.cc();
            Spire.Windows.Data.ICollectionViewAdv view = this.View;
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (SortDescription sortDescription in args.NewItems)
                    {
                        // A column is added only if its name is not already listed. It goes in at
                        // the description's position in the view, so the order matches. Example:
                        // the view holds Name and Age, and Age is added at index 1, so its sort
                        // column is inserted at index 1.
                        if (this.TableProperties.SortColumns.FirstOrDefault<SpreadDataSortColumn>(column => column.ColumnName.Equals(sortDescription.PropertyName)) == null)
                        {
                            int index = view.SortDescriptions.IndexOf(sortDescription);
                            SpreadDataSortColumn sortColumn = new SpreadDataSortColumn();
                            sortColumn.ColumnName = sortDescription.PropertyName;
                            sortColumn.SortDirection = sortDescription.Direction;
                            this.TableProperties.SortColumns.Insert(index, sortColumn);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (SortDescription sortDescription in args.OldItems)
                    {
                        // Columns are matched by name alone. A description with no matching column
                        // is skipped.
                        SpreadDataSortColumn item = this.TableProperties.SortColumns.FirstOrDefault<SpreadDataSortColumn>(column => column.ColumnName.Equals(sortDescription.PropertyName));
                        if (item != null)
                        {
                            this.TableProperties.SortColumns.Remove(item);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // Replace and Move change nothing here, so reordering the view's sort
                    // descriptions is not copied into SortColumns.
                    break;

                case NotifyCollectionChangedAction.Move:
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Reset drops every sort column, matching a view whose sort descriptions were
                    // cleared.
                    this.TableProperties.SortColumns.Clear();
                    break;

                default:
                    break;
            }
            // After any handled change, the views are invalidated over a range built from the
            // stacked header row count.
            base.InvalidateViewsForRange(GridRangeInfo.d(this.TableProperties.StackedHeaderRows.Count));
            this.TableProperties.w();
        }
    }
}
