using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Spire.Linq;
using Spire.Windows.Data;
using PropertyGroupDescription = System.Windows.Data.PropertyGroupDescription;

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
	#region BaseCollectionView
	/// <summary>
	/// Picks a neighbouring item and stores it directly in currentItem: the row below the current
	/// one, or the row above when the current row is last. Nothing happens when there is no current
	/// item or it sits at position 0. The isCurrentChanging flag is set before the later early
	/// returns and is not cleared in this method.
	/// </summary>
	protected virtual void RefreshCurrentItem()
	{
		if (CurrentItem == null)
		{
			return;
		}
		if (CurrentPosition == 0)
		{
			return;
		}
		isCurrentChanging = true;
		if (!HasGroupDescriptions())
		{
			int currentItemIndex = CurrentPosition;
			// With 5 items and CurrentPosition 4, 4 + 1 equals the count, so index 3 is taken; at
			// position 2, index 3 is taken as well.
			currentItemIndex = currentItemIndex + 1 == GetCount() ? currentItemIndex - 1 : currentItemIndex + 1;
			currentItem = GetItemAt(currentItemIndex);
			return;
		}
		// When grouped, CurrentPosition indexes the root's flattened DisplayElements, which holds
		// both group headers and record rows.
		NodeEntry nodeEntry = EnsureRootGroup().DisplayElements[CurrentPosition];
		if (nodeEntry == null)
		{
			return;
		}
		Group group = nodeEntry.Parent as Group;
		// Only a record row whose parent group has at least one record goes on to the neighbour
		// search.
		if (!nodeEntry.IsRecords || group.Records == null || group.Records.Count <= 0)
		{
			return;
		}
		int num = group.Records.IndexOf((RecordEntry)nodeEntry);
		int currentPosition = CurrentPosition;
		// The record's index inside its own group is compared with group.v(); when the record is
		// judged last, the display row above is used, otherwise the row below.
		currentPosition = num + 1 == group.v() ? currentPosition - 1 : currentPosition + 1;
		nodeEntry = EnsureRootGroup().DisplayElements[currentPosition];
		if (nodeEntry == null)
		{
			return;
		}
		if (nodeEntry.IsRecords)
		{
			currentItem = ((RecordEntry)nodeEntry).Data;
		}
		// The neighbouring row can be a group header, so the item is looked up inside that group's
		// sibling tree.
		if (nodeEntry.IsGroups)
		{
			currentItem = FindNextItem(nodeEntry);
		}
	}

	/// <summary>
	/// Given a group node, returns the first item of a sibling group: the next sibling, or the
	/// previous one when the node is last among its siblings.
	/// </summary>
	private object FindNextItem(NodeEntry A_0)
	{
		Group group = A_0.Parent as Group;
		// An only child has no sibling to use, so the search climbs a level; under the top-level
		// group there is nothing to climb to and null is returned.
		if (group.Groups.Count <= 1)
		{
			if (group is TopLevelGroup)
			{
				return null;
			}
			Group parent = group.Parent;
			int num = parent.Groups.IndexOf(group);
			if (num == 0)
			{
				// The recursion passes parent, so the next round looks among the grandparent's
				// child groups.
				return FindNextItem((NodeEntry)parent);
			}
			num = num + 1 == parent.Groups.Count ? num - 1 : num + 1;
			// The neighbour of the parent is taken, and the search starts at that neighbour's
			// first child group.
			return FindFirstItem(parent.Groups[num].Groups[0]);
		}
		int index = group.Groups.IndexOf((Group)A_0);
		// With 3 sibling groups and A_0 at index 2, index 1 is used; at index 0, index 1 is used.
		index = index + 1 == group.Groups.Count ? index - 1 : index + 1;
		return FindFirstItem(group.Groups[index]);
	}

	/// <summary>
	/// Walks down the first child group at each level and returns the first record's data from the
	/// leaf group. A collapsed group anywhere on that path yields null.
	/// </summary>
	private object FindFirstItem(Group A_0)
	{
		if (!A_0.IsExpanded)
		{
			return null;
		}
		return A_0.Groups != null ? FindFirstItem(A_0.Groups[0]) : A_0.Records[0].Data;
	}

	/// <summary>
	/// Recomputes currentPosition for the stored currentItem after the data has changed. A position
	/// of -1 clears both fields directly, and no changing or changed events are raised on that
	/// path.
	/// </summary>
	protected virtual void SyncCurrentPosition()
	{
		if (currentItem == null)
		{
			return;
		}
		int currentPosition;
		if (HasGroupDescriptions())
		{
			currentPosition = GetRootIfGrouped().GetRowIndex(currentItem);
			// A row index outside DisplayElements is treated as not found.
			if (currentPosition >= EnsureRootGroup().DisplayElements.Count)
			{
				currentPosition = -1;
			}
		}
		else
		{
			currentPosition = IndexOf(currentItem);
		}
		if (currentPosition <= -1)
		{
			currentItem = null;
			this.currentPosition = -1;
			return;
		}
		MoveCurrentToPosition(currentPosition);
	}

	/// <summary>
	/// The base implementation returns null; derived classes can override it to supply a list.
	/// </summary>
	protected virtual Spire.Windows.Data.IRecordsList CreateRecordsList()
	{
		return null;
	}

	public bool CanFilter
	{
		get
		{
			return canFilter;
		}
	}

	/// <summary>
	/// Only stores the flag; no refresh or notification follows.
	/// </summary>
	public void SetCanFilter(bool A_0)
	{
		if (canFilter == A_0)
		{
			return;
		}
		canFilter = A_0;
	}

	public bool CanGroup
	{
		get
		{
			return true;
		}
	}

	public bool CanSort
	{
		get
		{
			return canSort;
		}
	}

	public void SetCanSort(bool A_0)
	{
		if (canSort == A_0)
		{
			return;
		}
		canSort = A_0;
	}

	/// <summary>
	/// Finds the first record whose data matches item through ItemMatcher, then asks Records()
	/// whether it holds that record, so Records() is enumerated twice.
	/// </summary>
	public bool Contains(object item)
	{
		ItemMatcher matcher = new ItemMatcher();
		matcher.data = item;
		RecordEntry recordEntry = Records().FirstOrDefault(matcher.MatchesRecordData);
		return Records().Contains(recordEntry);
	}

	/// <summary>
	/// Without grouping, the index is resolved against Records(). With grouping it reads the source
	/// list instead, returning null when that list is missing or the index is at or past its count.
	/// </summary>
	public object GetItemAt(int A_0)
	{
		if (!HasGroupDescriptions())
		{
			return Records().se(A_0);
		}
		IList list = GetSourceList();
		if (list == null)
		{
			return null;
		}
		return A_0 >= list.Count ? null : list[A_0];
	}

	public int IndexOf(object A_0)
	{
		int num = Records().sd(A_0);
		return num;
	}

	/// <summary>
	/// Counts Records() even when grouping is active.
	/// </summary>
	public int GetCount()
	{
		return Records().Count;
	}

	public CultureInfo Culture
	{
		get
		{
			return culture;
		}
		set
		{
			culture = value;
		}
	}

	/// <summary>
	/// The add and remove accessors retry CompareExchange until the field is unchanged between the
	/// read and the swap, so concurrent subscribers are not lost.
	/// </summary>
	public event EventHandler CurrentChanged
	{
		add
		{
			EventHandler eventHandler1 = currentChanged;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler1;
				EventHandler eventHandler3 = (EventHandler)Delegate.Combine((System.Delegate)eventHandler2, (System.Delegate)value);
				eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref currentChanged, eventHandler3, eventHandler2);
			}
			while (eventHandler1 != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler1 = currentChanged;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler1;
				EventHandler eventHandler3 = (EventHandler)Delegate.Remove((System.Delegate)eventHandler2, (System.Delegate)value);
				eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref currentChanged, eventHandler3, eventHandler2);
			}
			while (eventHandler1 != eventHandler2);
		}
	}

	private void RaiseCurrentChanged()
	{
		// No event is raised while deferDepth is nonzero.
		if (currentChanged == null || deferDepth != 0)
			return;

		currentChanged((object)this, EventArgs.Empty);
	}

	public event CurrentChangingEventHandler CurrentChanging
	{
		add
		{
			CurrentChangingEventHandler currentChangingEventHandler1 = currentChanging;
			CurrentChangingEventHandler currentChangingEventHandler2;
			do
			{
				currentChangingEventHandler2 = currentChangingEventHandler1;
				CurrentChangingEventHandler changingEventHandler = (CurrentChangingEventHandler)Delegate.Combine((System.Delegate)currentChangingEventHandler2, (System.Delegate)value);
				currentChangingEventHandler1 = System.Threading.Interlocked.CompareExchange<CurrentChangingEventHandler>(ref currentChanging, changingEventHandler, currentChangingEventHandler2);
			}
			while (currentChangingEventHandler1 != currentChangingEventHandler2);
		}
		remove
		{
			CurrentChangingEventHandler currentChangingEventHandler1 = currentChanging;
			CurrentChangingEventHandler currentChangingEventHandler2;
			do
			{
				currentChangingEventHandler2 = currentChangingEventHandler1;
				CurrentChangingEventHandler changingEventHandler = (CurrentChangingEventHandler)Delegate.Remove((System.Delegate)currentChangingEventHandler2, (System.Delegate)value);
				currentChangingEventHandler1 = System.Threading.Interlocked.CompareExchange<CurrentChangingEventHandler>(ref currentChanging, changingEventHandler, currentChangingEventHandler2);
			}
			while (currentChangingEventHandler1 != currentChangingEventHandler2);
		}
	}

	/// <summary>
	/// Returns true only when handlers ran and none cancelled. When there are no handlers, or while
	/// deferred, it returns false just as it does for a cancel.
	/// </summary>
	private bool RaiseCurrentChanging()
	{
		if (currentChanging != null && deferDepth == 0)
		{
			var currentChangingEventArgs = new CurrentChangingEventArgs();
			currentChanging((object)this, currentChangingEventArgs);
			return !currentChangingEventArgs.Cancel;
		}
		return false;
	}

	public object CurrentItem
	{
		get
		{
			EnsureNotDeferred();
			return currentItem;
		}
	}

	public int CurrentPosition
	{
		get
		{
			return currentPosition;
		}
	}

	/// <summary>
	/// Each call increments deferRefreshCount and returns a new handle bound to this view.
	/// </summary>
	public IDisposable DeferRefresh()
	{
		++deferRefreshCount;
		return (IDisposable)new DeferRefreshHandle(this);
	}

	public virtual bool PassesFilter(object A_0)
	{
		return Filter == null || Filter(A_0);
	}

	public Predicate<object> Filter
	{
		get
		{
			return filter;
		}
		set
		{
			// Assigning the same delegate again does nothing. While grouped, the setter only
			// stores the filter and does not call Refresh.
			if (filter == value)
			{
				return;
			}
			filter = value;
			if (HasGroupDescriptions())
			{
				return;
			}
			Refresh();
		}
	}
	public bool HasGroupDescriptions()
	{
		return GroupDescriptions.Count > 0;
	}
	public ObservableCollection<GroupDescription> GroupDescriptions
	{
		get
		{
			// The collection is created on first access, and the change handler is attached once,
			// at that point.
			if (groupDescriptions2 == null)
			{
				groupDescriptions2 = new ObservableCollection<GroupDescription>();
				groupDescriptions2.CollectionChanged += OnGroupDescriptionsChanged;
			}
			return groupDescriptions2;
		}
	}

	private void OnGroupDescriptionsChanged(object A_0, NotifyCollectionChangedEventArgs A_1)
	{
		// Changes are ignored while deferRefreshCount is above -1.
		if (deferRefreshCount > -1)
		{
			return;
		}
		if (topLevelGroup != null)
		{
			// The root is disposed and cleared so that the next EnsureRootGroup call builds a new
			// one from the current descriptions.
			topLevelGroup.Dispose();
			topLevelGroup = null;
		}
		Refresh();
	}

	public IRowLayout GetRootIfGrouped()
	{
		return this.HasGroupDescriptions() ? EnsureRootGroup() : null;
	}

	/// <summary>
	/// Returns the cached root unchanged when there is no grouping or the root is already built;
	/// otherwise builds it, caches it and returns it.
	/// </summary>
	public TopLevelGroup EnsureRootGroup()
	{
		if (!HasGroupDescriptions() || topLevelGroup != null)
		{
			return topLevelGroup;
		}

		// The field is assigned before the setup calls run, so a re-entrant call during setup
		// returns this same root.
		topLevelGroup = CreateRootGroup();
		// Only PropertyGroupDescription entries contribute names; the name selector delegate is
		// created once and cached in groupNameSelector.
		IEnumerable<global::GroupKey> groups = CreateGroupsFromNames(GroupDescriptions.OfType<PropertyGroupDescription>().Select<PropertyGroupDescription, string>(groupNameSelector ?? (groupNameSelector = GetGroupPropertyName)).ToArray());

		if (GetPageView() != null && GetIsRefreshNeeded())
			topLevelGroup.a(groups, GetPageView(), GetIsDetached());
		else
			((Group)topLevelGroup).a(groups);

		// Root changes are mirrored into Records() by OnSourceCollectionChanged2.
		topLevelGroup.CollectionChanged += OnSourceCollectionChanged2;
		this.InitializeRoot(topLevelGroup);
		topLevelGroup.j();

		if (Filter != null)
		{
			OnRefreshed();
		}
		if (!GetIsUpdating2())
		{
			Refresh();
		}

		return topLevelGroup;
	}

	/// <summary>
	/// Only the first new or old item of each notification is applied. Replace and Move actions
	/// leave Records() unchanged.
	/// </summary>
	protected virtual void OnSourceCollectionChanged2(object A_0, NotifyCollectionChangedEventArgs A_1)
	{
		switch (A_1.Action)
		{
			case NotifyCollectionChangedAction.Add:
				Spire.Windows.Data.RecordEntry recordEntry = A_1.NewItems[0] as Spire.Windows.Data.RecordEntry;
				// A start index at or past the current count appends the record instead of
				// inserting it.
				if (A_1.NewStartingIndex >= GetCount())
				{
					Records().Add(recordEntry);
					break;
				}
				Records().Insert(A_1.NewStartingIndex, recordEntry);
				break;
			case NotifyCollectionChangedAction.Remove:
				object obj = A_1.OldItems[0];
				Records().RemoveAt(A_1.OldStartingIndex);
				break;
			case NotifyCollectionChangedAction.Reset:
				// A reset empties Records() and detaches the source listeners.
				Records().Clear();
				DetachSourceListeners();
				break;
		}
	}

	protected virtual IEnumerable<global::GroupKey> CreateGroupsFromNames(string[] A_0)
	{
		return (IEnumerable<global::GroupKey>)null;
	}

	protected virtual void InitializeRoot(Spire.Windows.Data.TopLevelGroup A_0)
	{
	}

	protected virtual TopLevelGroup CreateRootGroup()
	{
		return new TopLevelGroup(this);
	}

	public ReadOnlyObservableCollection<object> Groups
	{
		get
		{
			// Each get builds a new read-only snapshot of the root's groups, or returns null when
			// no grouping is active.
			return this.HasGroupDescriptions() ? new ReadOnlyObservableCollection<object>(((IEnumerable)EnsureRootGroup().Groups).OfType<object>().ToObservableCollection<object>()) : (ReadOnlyObservableCollection<object>)null;
		}
	}

	public bool IsCurrentAfterLast
	{
		get
		{
			return isAfterLast;
		}
	}

	public bool IsCurrentBeforeFirst
	{
		get
		{
			return isBeforeFirst;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return emptyFlag;
		}
	}

	private void ReplaceItemAt(int A_0)
	{
		// Clamps trackedCount to the last record index. For example, trackedCount 7 with 5 records
		// gives 4. An empty list gives -1, which sets a null current item.
		int lastIndex = Records().Count - 1;
		int num = trackedCount < lastIndex ? trackedCount : lastIndex;
		needsRefresh = false;
		// The cancel result is ignored, so the current item changes even when a handler cancels.
		RaiseCurrentChanging();
		if (num >= 0)
		{
			this.ChangeCurrent(GetItemAt(num), num);
		}
		else
		{
			this.ChangeCurrent((object)null, num);
		}
		RaiseCurrentChanged();
	}
	#endregion BaseCollectionView
}
