/*
 * Keeps the grid model's grouping state and data source in step with collection views. Group
 * changes on the view are copied into TableProperties.GroupedColumns, after which column widths
 * are refreshed and views invalidated. Source objects are unwrapped to an underlying enumerable,
 * such as a DataTable to its DefaultView or a collection view to its source collection. When
 * nothing can be resolved, a one-shot handler waits for the first added item and then calls
 * SetSourceView. Views are created per source and stored in ViewCache, so later lookups for the
 * same source return the same view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Spire.Windows.Data;
using System.Collections.ObjectModel;

namespace Spire.Spreadsheet.Grid
{
	internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
	{
		private void OnGroupDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// While grouping, suspended or with btn set, the view's change is not copied into
			// GroupedColumns and nothing is refreshed.
			if (IsInGroup || IsInSuspend || TableProperties.btn)
			{
				return;
			}
			TableProperties.cc();
			ICollectionViewAdv view = View;
			switch (e.Action)
			{
			case NotifyCollectionChangedAction.Add:
				foreach (PropertyGroupDescription description in e.NewItems)
				{
					// Matching is by column name, so a description whose PropertyName is already
					// grouped adds no second column.
					bool exists = TableProperties.GroupedColumns.FirstOrDefault(column => column.ColumnName == description.PropertyName) != null;
					if (!exists)
					{
						// The position comes from the view's own list, so GroupedColumns keeps the
						// view's order; a description that sits second in the view is inserted at
						// index 1.
						int index = view.GroupDescriptions.IndexOf(description);
						SpreadDataGroupColumn groupColumn = new SpreadDataGroupColumn();
						groupColumn.ColumnName = description.PropertyName;
						TableProperties.GroupedColumns.Insert(index, groupColumn);
					}
				}
				break;
			case NotifyCollectionChangedAction.Remove:
				foreach (PropertyGroupDescription description in e.OldItems)
				{
					// Removal is also by name; a description with no matching column is ignored.
					SpreadDataGroupColumn groupColumn = TableProperties.GroupedColumns.FirstOrDefault(column => column.ColumnName == description.PropertyName);
					if (groupColumn != null)
					{
						TableProperties.GroupedColumns.Remove(groupColumn);
					}
				}
				break;
			// Replace and Move change nothing here but still reach the width refresh and
			// invalidation below.
			case NotifyCollectionChangedAction.Reset:
				TableProperties.GroupedColumns.Clear();
				break;
			}
			RefreshColumnWidths(true, true);
			base.InvalidateViewsForRange(GridRangeInfo.d(TableProperties.StackedHeaderRows.Count));
			TableProperties.w();
		}
		/// <summary>
		/// Removes this model's handlers from the view's item, currency, property, sort and group
		/// events, so the view no longer calls into this model.
		/// </summary>
		private void DetachView(ICollectionViewAdv view)
		{
			view.CollectionChanged -= OnSourceListChanged;
			view.CurrentChanged -= HandleCurrencyUpdate;
			INotifyPropertyChanged notifyPropertyChanged = view;
			if (notifyPropertyChanged != null)
			{
				notifyPropertyChanged.PropertyChanged -= OnViewPropertyChanged;
			}
			((INotifyCollectionChanged)view.SortDescriptions).CollectionChanged -= OnSortDescriptionsChanged;
			view.GroupDescriptions.CollectionChanged -= OnGroupDescriptionsChanged;
		}
		/// <summary>
		/// isUpdating records the current state, so a repeated call with the same value does
		/// nothing. Without a view the call is a no-op and the flag is left unchanged.
		/// </summary>
		internal void SetListeningEnabled(bool enabled)
		{
			if (View == null)
			{
				return;
			}
			if (isUpdating != enabled)
			{
				isUpdating = enabled;
				if (enabled)
				{
					View.zv(HandlePropertyChanged);
				}
				else
				{
					View.zw(HandlePropertyChanged);
				}
			}
		}
		private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Table state is reapplied only when columns are auto-populated and the changed
			// property matches the expected name.
			if (TableProperties.AutoPopulateColumns)
			{
				if (e.PropertyName == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 4))
				{
					this.ApplyTableState(true);
				}
			}
		}
		/// <summary>
		/// Order matters: DataTable and DataView are handled first, and PagedCollectionView before
		/// the general ICollectionView case, so that only it gets a change subscription. A null
		/// source, or a CollectionViewSource with no View, yields null.
		/// </summary>
		public virtual IEnumerable ResolveSourceCollection(object source)
		{
			IEnumerable result = null;
			if (source == null)
			{
				return result;
			}
			if (source is DataTable)
			{
				return ((DataTable)source).DefaultView;
			}
			if (source is DataView)
			{
				return source as DataView;
			}
			if (source is CollectionViewSource)
			{
				CollectionViewSource viewSource = source as CollectionViewSource;
				if (viewSource.View == null)
				{
					return result;
				}
				return ResolveSourceCollection(viewSource.View.SourceCollection);
			}
			if (source is PagedCollectionView)
			{
				if (source is INotifyCollectionChanged)
				{
					INotifyCollectionChanged notifyCollectionChanged = source as INotifyCollectionChanged;
					notifyCollectionChanged.CollectionChanged += OnSourceCollectionChanged;
				}
				return ((PagedCollectionView)source).SourceCollection;
			}
			if (source is ICollectionView)
			{
				IEnumerable sourceCollection = ((ICollectionView)source).SourceCollection;
				return ResolveSourceCollection(sourceCollection);
			}
			// Any other source must be enumerable for this cast to succeed.
			result = CollectionViewHelper.ToTrackedItemsOfType((IEnumerable)source, TableProperties.SourceType);
			if (result != null)
			{
				return result;
			}
			// When no items could be resolved, a once-only handler is attached and null is still
			// returned; IBindingList takes precedence over INotifyCollectionChanged.
			if (source is IBindingList)
			{
				IBindingList bindingList = source as IBindingList;
				bindingList.ListChanged += OnSourceListChangedOnce;
			}
			else if (source is INotifyCollectionChanged)
			{
				INotifyCollectionChanged notifyCollectionChanged = source as INotifyCollectionChanged;
				notifyCollectionChanged.CollectionChanged += OnSourceCollectionChangedOnce;
			}
			return result;
		}
		/// <summary>
		/// Add rebinds with the second flag true; Reset rebinds with it false, but only outside
		/// grouping. Each branch detaches this handler before rebinding. Caches are reset unless
		/// the change comes from a filter refresh.
		/// </summary>
		private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			INotifyCollectionChanged notifyCollectionChanged = sender as INotifyCollectionChanged;
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				notifyCollectionChanged.CollectionChanged -= OnSourceCollectionChanged;
				this.SetSourceView(sender, true, true, null);
			}
			if (e.Action == NotifyCollectionChangedAction.Reset && !IsInGroup)
			{
				notifyCollectionChanged.CollectionChanged -= OnSourceCollectionChanged;
				this.SetSourceView(sender, true, false, null);
			}
			if (!RefreshFromFilter)
			{
				ResetCaches();
			}
		}
		/// <summary>
		/// Only Add triggers rebinding; other actions leave the handler attached.
		/// </summary>
		private void OnSourceCollectionChangedOnce(object sender, NotifyCollectionChangedEventArgs e)
		{
			INotifyCollectionChanged notifyCollectionChanged = sender as INotifyCollectionChanged;
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				notifyCollectionChanged.CollectionChanged -= OnSourceCollectionChangedOnce;
				this.SetSourceView(sender, true, true, null);
			}
		}
		/// <summary>
		/// Only ItemAdded triggers rebinding; other list changes leave the handler attached.
		/// </summary>
		private void OnSourceListChangedOnce(object sender, ListChangedEventArgs e)
		{
			IBindingList bindingList = sender as IBindingList;
			if (e.ListChangedType == ListChangedType.ItemAdded)
			{
				bindingList.ListChanged -= OnSourceListChangedOnce;
				this.SetSourceView(sender, true, true, null);
			}
		}
		/// <summary>
		/// The first request for a source creates its view through DefaultModel; later requests
		/// return the cached one.
		/// </summary>
		internal static ICollectionViewAdv GetCollectionView(IEnumerable source)
		{
			if (!ViewCache.ContainsKey(source))
			{
				ICollectionViewAdv collectionViewAdv = DefaultModel.CreateCollectionView(source);
				ViewCache.Add(source, collectionViewAdv);
			}
			return ViewCache[source];
		}
		internal ObservableCollection<SpreadDataChildTableModel> ChildTableModelCollection
		{
			get
			{
				return childTableModels;
			}
			set
			{
				childTableModels = value;
			}
		}
		/// <summary>
		/// DataTable and DataView sources get the table wrapper with BuildRecordEntryOnce; all
		/// other sources get the queryable wrapper with BuildRecordEntry.
		/// </summary>
		public virtual ICollectionViewAdv CreateCollectionView(IEnumerable source)
		{
			ICollectionViewAdv view = null;
			if (source != null)
			{
				if (IsDataTableOrView(source))
				{
					Func<object, ICollectionViewAdv, RecordEntry> recordEntryFactory = new Func<object, ICollectionViewAdv, RecordEntry>(this.BuildRecordEntryOnce);
					view = new SpreadDataTableCollectionViewWrapper(source, this, recordEntryFactory);
					((SpreadDataTableCollectionViewWrapper)view).a(TableProperties.SourceType);
				}
				else
				{
					Func<object, ICollectionViewAdv, RecordEntry> recordEntryFactory = new Func<object, ICollectionViewAdv, RecordEntry>(this.BuildRecordEntry);
					view = new SpreadDataQueryableCollectionViewWrapper(source, this, recordEntryFactory);
					((SpreadDataQueryableCollectionViewWrapper)view).bf(TableProperties.UsePLINQ);
					((SpreadDataQueryableCollectionViewWrapper)view).a(TableProperties.SourceType);
				}
				if (TableProperties.CaptionSummaryRow != null)
				{
					view.CaptionSummaryRow = TableProperties.CaptionSummaryRow;
				}
			}
			// Adds only when absent, so an existing cache entry is kept even though the new view
			// is returned.
			if (!ViewCache.ContainsKey(source))
			{
				ViewCache.Add(source, view);
			}
			if (view != null)
			{
				return view;
			}
			// Reached only for a null source.
			return GetCollectionView(source);
		}
		internal bool IsDataTableOrView(IEnumerable source)
		{
			return source is DataTable || source is DataView;
		}
		/// <summary>
		/// Tests the bound SourceList, not a passed-in source.
		/// </summary>
		internal bool IsLegacyDataTable
		{
			get
			{
				return (object)SourceList is DataView || (object)SourceList is DataTable;
			}
		}
		/// <summary>
		/// Only clears IsInitialized; no other state is reset.
		/// </summary>
		public void BeginInit2()
		{
			IsInitialized = false;
		}
		internal int SortColumnVisibleIndexPosition
		{
			get
			{
				return nestingDepth;
			}
			set
			{
				nestingDepth = value;
			}
		}
	}
}
