/*
 * Internal contracts for a tree-structured, sortable row store and the elements that present it,
 * plus delegate types for grid events and a holder of eight static string-to-int tables. The tree
 * contracts are layered: ITreeNode gives parent, depth, index, expand and select state;
 * ITreeNodeContainer adds first and last child, sibling links, a node colour, rotations and a
 * delete fix-up; ITreeItem adds a value and item data and creates child containers. ISortableList
 * and ISortableSource expose an IList that applies and removes ITreeItem entries under a sort
 * comparer, with BeginInit and EndInit bracketing bulk work. IBindableList, IPagedList and
 * ITypedGrid stack keyed lookup, paging and accessor-based cell access on one another.
 */
using Spire.Linq;
using Spire.Windows.Collections;
using Spire.Windows.ComponentModel;
using Spire.Windows.Data;
using Spire.Windows.Styles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

/// <summary>
/// Row layout in two passes, measure then arrange: MeasureRowCount returns a row count for the
/// available size, ArrangeRows works against the final size, and GetRowElement returns the
/// FrameworkElement for a row index.
/// </summary>
internal interface IVisualRowProvider
{
	int MeasureRowCount(Size availableSize);

	void ArrangeRows(Size finalSize);

	FrameworkElement GetRowElement(int index);
}
/// <summary>
/// GetElements returns element nodes for a list source and reports through its out flag whether
/// they changed; Begin, Commit and Release are separate calls on the same source.
/// </summary>
internal interface IElementSource
{
	IElementNode[] GetElements(IElementListSource source, out bool changed);

	void Begin();

	void Commit();

	void Release();
}
/// <summary>
/// A sortable IList that is also IDisposable; ApplySortItem and RemoveSortItem each take a tree
/// item and return one, and sort state, comparer and descriptor are read or set through methods
/// rather than properties.
/// </summary>
internal interface ISortableList : IList, IDisposable
{
	bool GetIsSorted();

	IComparer GetSortComparer();

	void SetSortComparer(IComparer comparer);

	ITreeNode GetSortDescriptor();

	bool GetAllowSorting();

	void BeginInit();

	void EndInit();

	ITreeItem ApplySortItem(ITreeItem item);

	ITreeItem RemoveSortItem(ITreeItem item);
}
internal delegate void GridRoutedEventHandler(object sender, GridRoutedEventArgs e);
internal interface IToggleable
{
	bool GetIsActive();

	void SetIsActive(bool isActive);
}
/// <summary>
/// GetParentNode returns an ITreeNodeContainer and SetParentNode takes one, so any parent a node
/// has is a container, never a bare ITreeNode.
/// </summary>
internal interface ITreeNode
{
	ITreeNodeContainer GetParentNode();

	void SetParentNode(ITreeNodeContainer parent);

	int GetDepth();

	int GetChildCount();

	bool GetIsExpanded();

	bool GetIsSelected();

	int GetIndex();

	object GetTag();

	void SetExpanded(bool expanded);

	void SetSelected(bool selected);
}
internal interface ITreeItem : ITreeNode, IDisposable
{
	object GetValue();

	object GetItemData();

	void SetItemData(object data);

	ITreeNodeContainer CreateChildNode(TreeTableContext context);
}
internal interface IChangeNotifier
{
	void Subscribe(EventHandler handler);

	void Unsubscribe(EventHandler handler);
}
internal interface IElementNode
{
	IElementNode FindNode(IElementNode node);
}
interface ISummaryColumnDescriptor
{
	ISummaryAggregate CustomAggregate
	{
		get;
		set;
	}

	string Format
	{
		get;
		set;
	}

	string MappingName
	{
		get;
		set;
	}

	string Name
	{
		get;
		set;
	}

	SummaryType SummaryType
	{
		get;
		set;
	}
}
internal delegate void DataRecordEventHandler(object sender, StyleInfoPropertyWrapper e);
internal delegate void LayoutEventHandler(object sender, ValueHolder e);
interface IRangeSelectionNode : IAnimatedTreeNode
{
	IMatrixAccessor GetStartRange();

	IMatrixAccessor GetEndRange();

	void SetIsRangeActive(bool active);
}
interface IMatrixAccessor
{
	IMatrixAccessor GetRow(IMatrixAccessor accessor, int index);

	double GetValueAt(IMatrixAccessor accessor, int index);

	bool IsColumnHidden(int column);

	double GetColumnWidth(int column);
}
/// <summary>
/// Eight static maps from string to int; this class has no initializers, so each field starts out
/// null and nothing here fills it.
/// </summary>
internal class FunctionNameIndexTables
{
	internal static Dictionary<string, int> FunctionNameIndexA;

	internal static Dictionary<string, int> FunctionNameIndexB;

	internal static Dictionary<string, int> FunctionNameIndexC;

	internal static Dictionary<string, int> FunctionNameIndexD;

	internal static Dictionary<string, int> FunctionNameIndexE;

	internal static Dictionary<string, int> FunctionNameIndexF;

	internal static Dictionary<string, int> FunctionNameIndexG;

	internal static Dictionary<string, int> FunctionNameIndexH;
}
interface IStyleModifier
{
	StyleInfoProperty GetStyleProperty();

	BordersCopier GetModifyType();

	object GetValue();

	IStyleModifier ApplyModifier(BordersCopier copier, StyleInfoProperty property);
}
interface ISourceHolder
{
	ITreeItem GetSource();

	void SetSource(ITreeItem source);
}
/// <summary>
/// InsertNode and AppendNode both take a notify flag, and InsertNode also takes insertBefore;
/// sibling getters return containers, not plain nodes.
/// </summary>
internal interface ITreeNodeContainer : ITreeNode
{
	ITreeNode GetFirstChild();

	void SetFirstChild(ITreeNode node);

	void InsertNode(ITreeNode node, bool insertBefore, bool notify);

	ITreeNode GetLastChild();

	void SetLastChild(ITreeNode node);

	void AppendNode(ITreeNode node, bool notify);

	ITreeNodeContainer GetNextSibling();

	ITreeNodeContainer GetPreviousSibling();

	TreeTableNodeColor GetNodeColor();

	void SetNodeColor(TreeTableNodeColor color);

	int IndexOfChild(ITreeNode node);

	void Rebalance();

	void RotateLeft();

	void RotateRight();

	void FixupAfterDelete();
}
/// <summary>
/// Returns object rather than bool, given a filter context and the item being filtered.
/// </summary>
internal delegate object ItemFilterHandler(ItemFilterContext context, object item);
internal delegate void GridCancelRoutedEventHandler(object sender, GridCancelRoutedEventArgs e);
internal interface ISortableSource
{
	ISortableList GetSortList();
}
internal delegate void TableRowEventHandler(object sender, WriteContext e);
interface IDescriptorProvider
{
	PropertyDescriptorCollection GetPropertyDescriptors();
}
internal interface IRecordSink
{
	void WriteRecord(StyleInfoPropertyWrapper record);
}
internal interface IIndexedItems
{
	ITreeItem GetItem(int index);

	void SetItem(int index, ITreeItem item);
}
internal interface ISortDirectionHolder
{
	ListSortDirection GetSortDirection();

	void SetSortDirection(ListSortDirection direction);
}
internal interface IEnumeratorHolder
{
	object GetCurrent();

	void Reset();

	bool MoveNext();

	bool IsAtEnd();
}
internal interface ICollectionChangeSource
{
	void AddChangedHandler(NotifyCollectionChangedEventHandler handler);

	void RemoveChangedHandler(NotifyCollectionChangedEventHandler handler);

	void BindCollection(INotifyCollectionChanged collection);

	void BindBindingList(IBindingList list);
}
internal interface IStyleNode
{
	bool GetIsLocked();

	bool GetIsModified();

	bool IsSameStyle(IStyleNode other);

	void MergeStyle(IStyleNode style, StyleModifyType modifyType);

	void CopyStyle(IStyleNode style);

	StyleInfoStoreBase GetStyleSheet();

	void SetStyleName(string name);

	bool HasProperty(StyleInfoProperty property);

	object GetPropertyValue(StyleInfoProperty property);
}
internal delegate void FilterChangedHandler(object sender, WrappedException e);
interface IFilterableColumn
{
	string MappingName
	{
		get;
		set;
	}

	ObservableCollection<FilterPredicate> Filters
	{
		get;
	}

	FilterBehavior FilterBehavior
	{
		get;
		set;
	}
}
interface IValueComparer
{
	object GetComparableValue(object record, string propertyName);

	bool MatchValue(object record, string propertyName, object value);
}
/// <summary>
/// Extends ITreeNode with an animating flag and a way to fetch element nodes from a list source;
/// IRangeSelectionNode builds on it.
/// </summary>
internal interface IAnimatedTreeNode : ITreeNode
{
	bool GetIsAnimating();

	IElementNode[] GetAnimatedElements(IElementListSource source);

	void SetIsAnimating(bool animating);
}
internal interface IPropertyAccessor
{
	void SetPropertyValue(object target, string propertyName);

	void ClearPropertyValue(object target, string propertyName);

	void ValidatePropertyValue(object target, string propertyName);

	object GetPropertyValue(string propertyName);
}
/// <summary>
/// An IBindingList that adds item-changed handler registration and a read-write change-tracking
/// switch.
/// </summary>
internal interface IObservableBindingList : IList, ICollection, IEnumerable, IBindingList
{
	void AddItemChangedHandler(ItemChangedHandler handler);

	void RemoveItemChangedHandler(ItemChangedHandler handler);

	bool GetIsChangeTracking();

	void SetIsChangeTracking(bool tracking);
}
internal interface IFlagHolder
{
	bool GetIsFlagged();

	void SetIsFlagged(bool flagged);
}
interface IScopedResource
{
	void Enter();

	void Exit();

	IDisposable CreateDisposable();
}
internal delegate void ArrayListChangedHandler(ArrayList list, int index, object value);
internal interface IElementListSource
{
	IElementNode[] GetElements();
}
/// <summary>
/// Mirrors IList-style members (Count, IsReadOnly, indexer, Insert, RemoveAt) without inheriting
/// any list interface, and adds keyed add, lookup by key and removal by key.
/// </summary>
internal interface IBindableList<T>
{
	int GetIndexOfItem2(T item);

	void BeginInit();

	void Clear();

	bool Contains(T item);

	void CopyTo(T[] array, int arrayIndex);

	int Count
	{
		get;
	}

	void Dispose();

	void EndInit();

	IEnumerator<T> GetEnumerator();

	T ApplyItem2(T item);

	T RemoveItem2(T item);

	int IndexOf(T item);

	void Insert(int index, T item);

	bool GetIsSorted();

	bool IsReadOnly
	{
		get;
	}

	bool Remove(T item);

	void RemoveAt(int index);

	T this[int index]
	{
		get;
		set;
	}

	T AddWithKey2(object key, T item);

	int GetIndexByKey(object key);

	T GetItemByKey(object key);

	T RemoveByKey(object key);
}
/// <summary>
/// TAccessor must implement IMatrixAccessor; paging and keyed list members come in through
/// IPagedList&lt;T&gt; and, from it, IBindableList&lt;T&gt;.
/// </summary>
internal interface ITypedGrid<T, TAccessor> : IPagedList<T> where TAccessor : IMatrixAccessor
{
	TAccessor GetBase();

	T GetCellValue2(TAccessor accessor, int index);

	T SetCellValue2(TAccessor accessor, int index, bool notify);

	T InsertCell2(T item, int index);

	T AppendCell2(T item);

	T RemoveCell2(T item, int index);

	T ClearCell2(T item);

	TAccessor GetRootNode();

	void SetIsReadOnly(bool readOnly);
}
internal delegate void ItemChangedHandler(object sender, ItemChangedEventArgs e);
internal interface IRowLayout
{
	void ResetLayout(object row);

	void SetRowHeight(object row, int height);

	int GetRowHeight(object row);

	bool IsRowVisible(object row);

	int GetRowIndex(object row);
}
/// <summary>
/// A RecordEntry list that raises collection-changed events and brackets batched updates with
/// BeginRecordUpdate and EndRecordUpdate; GetIsUpdating reads whether one is open.
/// </summary>
interface IRecordEntryList : IList<RecordEntry>, ICollection<RecordEntry>, IEnumerable<RecordEntry>, IEnumerable, IDisposable, INotifyCollectionChanged
{
	void BeginRecordUpdate();

	void EndRecordUpdate();

	bool GetIsUpdating();
}
interface IPagedList<T> : IBindableList<T>
{
	IElementNode[] GetPageElements(IElementListSource source);

	bool GetIsPaged();

	void SetIsPaged(bool paged);
}
internal delegate void MuEventHandler(object sender, ReadContext e);
interface ISummaryAggregateProvider : ISummaryAggregate
{
	/// <summary>
	/// The returned action takes the items, a string, an expression mapping a string and an object
	/// to an object, and a property descriptor.
	/// </summary>
	Action<IEnumerable, string, Expression<Func<string, object, object>>, PropertyDescriptor> GetAggregateAction();
}
