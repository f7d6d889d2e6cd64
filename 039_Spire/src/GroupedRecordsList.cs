/*
 * Builds and maintains a flat, filtered list of record entries for a collection view, either by
 * walking the view's group tree down to its bottom-level groups or by enumerating a source
 * sequence directly. All rows live in one observable collection, which is wrapped by an entry
 * tracker that answers index lookups and brackets bulk loading. When the view is not a data view,
 * every change to that collection passes through OnRecordsChanged. That handler registers the view
 * as a weak property-change listener on each row and on each object reached through a dotted
 * property path, then forwards the change to subscribers. Clear, DetachEntries, DisposeEntries and
 * Dispose undo those subscriptions before the rows are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;

using Spire.Windows.Data;

internal class GroupedRecordsList : IRecordsList
{
    /// <summary>
    /// Backing store for every row. All add, insert, remove and indexer calls go through it, so its
    /// CollectionChanged event is the single point where listeners get registered.
    /// </summary>
    private ObservableCollection<RecordEntry> innerCollection;
    /// <summary>
    /// Wraps innerCollection. Index lookups and the BeginUpdate/EndUpdate bracket go through this
    /// wrapper rather than the raw collection.
    /// </summary>
    private EntryTracker<RecordEntry> groupingEnsureDistinctList;
    /// <summary>
    /// True when the view is a data view. FindEntryByData then compares rows by their DataRow
    /// instead of by reference.
    /// </summary>
    private bool container;
    /// <summary>
    /// Entries wrapping nested objects reached through dotted paths, kept so their listeners can be
    /// removed later.
    /// </summary>
    private List<RecordEntry> cachedList;
    private NotifyCollectionChangedEventHandler notifyCollectionChanged;
    /// <summary>
    /// Set by the first row whose data implements INotifyPropertyChanged. Clear, DetachEntries and
    /// DisposeEntries skip unregistering entirely while it is false.
    /// </summary>
    private bool addedPropertyChangedListener;
    /// <summary>
    /// Holds the property paths that OnRecordsChanged follows for each row.
    /// </summary>
    private System.Collections.IList saveContext;
    private CollectionViewBase iepd;
    private IList<SummaryRecordEntry> summaryRecords;
    public static GroupedRecordsList Create(IEnumerable enumerable, CollectionViewBase iepd)
    {
        GroupedRecordsList _View = new GroupedRecordsList(enumerable, iepd);
        return _View;
    }
    private System.Collections.IList _SaveContext
    {
        get { return saveContext; }
        set { saveContext = value; }
    }

    /// <summary>
    /// Shared setup: the collections must exist before the public constructor starts adding rows.
    /// The change handler is attached here, so rows added during construction already get
    /// listeners.
    /// </summary>
    protected GroupedRecordsList(CollectionViewBase iepd)
    {
        this.View = iepd;
        this.container = iepd.IsDataView();
        this.SummaryRecords = new List<SummaryRecordEntry>();
        this.cachedList = new List<RecordEntry>();
        innerCollection = new ObservableCollection<RecordEntry>();
        groupingEnsureDistinctList = new EntryTracker<RecordEntry>(innerCollection);
        this.AddInnerCollectionChangedHandler();
    }

    /// <summary>
    /// Loads the initial rows inside a BeginUpdate/EndUpdate bracket on the tracker.
    /// </summary>
    public GroupedRecordsList(IEnumerable enumerable, CollectionViewBase iepd) : this(iepd)
    {
        this.View = iepd;
        BeginUpdate();
        if (_SaveContext != null)
        {
            _SaveContext.Clear();
        }
        else
        {
            // On a freshly constructed instance saveContext is always null, so this branch is the
            // one that runs.
            this._SaveContext = new List<string>();
        }
        IEnumerable<string> paths = this.View.GetPropertyPaths();
        if (paths != null)
        {
            foreach (string s in this.View.GetPropertyPaths())
            {
                // Keeps only dotted paths without an indexer. For example, "Customer.Name" is
                // kept, while "Name" and "Lines[0].Qty" are skipped.
                if (s != null && s.Contains('.') && !s.Contains('['))
                {
                    _SaveContext.Add(s);
                }
            }
        }
        if (this.View.HasGroupDescriptions())
        {
            // With grouping, rows come from the view's existing group tree in group order, and the
            // enumerable argument is not read.
            SaveGroup();
        }
        else
        {
            IEnumerator i = enumerable.GetEnumerator();
            if (i != null)
            {
                while (i.MoveNext())
                {
                    if (!this.View.PassesFilter(i.Current))
                    {
                        continue;
                    }
                    // When a refresh is pending and a page view exists, only items that the page
                    // view contains are added. Otherwise every item that passes the filter is
                    // added.
                    if (this.View.GetIsRefreshNeeded() && this.View.GetPageView() != null)
                    {
                        if (this.View.GetPageView().Contains(i.Current))
                        {
                            this.Add(CreateEntry(i.Current));
                        }
                    }
                    else
                    {
                        this.Add(CreateEntry(i.Current));
                    }
                }
            }
        }
        EndUpdate();
    }
    private void SaveGroup()
    {
        this.SaveGroup(View.EnsureRootGroup().Groups);
    }
    /// <summary>
    /// Depth-first walk that appends the filtered records of each bottom-level group, so rows end
    /// up in the same order as the groups.
    /// </summary>
    private void SaveGroup(List<Group> list)
    {
        foreach (Group g in list)
        {
            if (g.IsBottomLevel)
            {
                foreach (RecordEntry record in g.Records)
                {
                    if (View.PassesFilter(record.Data))
                    {
                        this.Add(record);
                    }
                }
            }
            else
            {
                this.SaveGroup(g.Groups);
            }
        }
    }
    /// <summary>
    /// Reuses the view's existing entry for the item so row state is shared. Only an item the view
    /// does not know gets a new entry with a null first argument and -1.
    /// </summary>
    protected virtual RecordEntry CreateEntry(object item)
    {
        RecordEntry entry = View.FindRecordEntry(item);
        if (entry == null)
        {
            entry = new RecordEntry(null, -1, item);
        }
        return entry;
    }
    private void AddInnerCollectionChangedHandler()
    {
        // Data views get no handler, so OnRecordsChanged never runs for them and no
        // property-change listeners are registered.
        if (!View.IsDataView())
        {
            innerCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnRecordsChanged);
        }
    }
    private void RemoveInnerCollectionChangedHandler()
    {
        if (!View.IsDataView())
        {
            innerCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnRecordsChanged);
        }
    }
    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        // Lock-free subscription: the combined delegate is swapped in only if the field still
        // holds the value that was read. If another thread changed it in between, the loop retries
        // with the newer value.
        add
        {
            NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler;
            NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler2 = this.notifyCollectionChanged;
            do
            {
                notifyCollectionChangedEventHandler = notifyCollectionChangedEventHandler2;
                NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Combine(notifyCollectionChangedEventHandler, value);
                notifyCollectionChangedEventHandler2 = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.notifyCollectionChanged, value2, notifyCollectionChangedEventHandler);
            }
            while (notifyCollectionChangedEventHandler2 != notifyCollectionChangedEventHandler);
        }
        // Same compare-and-swap retry loop as add, using Delegate.Remove.
        remove
        {
            NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler;
            NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler2 = this.notifyCollectionChanged;
            do
            {
                notifyCollectionChangedEventHandler = notifyCollectionChangedEventHandler2;
                NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Remove(notifyCollectionChangedEventHandler, value);
                notifyCollectionChangedEventHandler2 = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.notifyCollectionChanged, value2, notifyCollectionChangedEventHandler);
            }
            while (notifyCollectionChangedEventHandler2 != notifyCollectionChangedEventHandler);
        }
    }
    /// <summary>
    /// Runs after the inner collection changes. It keeps the property-change listeners in step with
    /// the rows, then forwards the same event arguments to subscribers. Reset only forwards the
    /// event; it does not add or remove any listeners.
    /// </summary>
    protected virtual void OnRecordsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
        {
                // Each added row gets one extra cached entry per saved path, wrapping the value
                // found at that path. This lets changes on nested objects reach the view as well
                // as changes on the row itself.
                PropertyDescriptorCollection propertyDescriptorCollection = this.View.GetItemPropertyDescriptors();
                foreach (object oitem in e.NewItems)
                {
                    RecordEntry recordEntry = (RecordEntry)oitem;
                    foreach (object path in this._SaveContext)
                    {
                        KeyValuePair<PropertyDescriptor, object> keyValuePair = PropertyDescriptorExtensions.FindPropertyEntry(propertyDescriptorCollection, recordEntry.Data, path.ToString());
                        RecordEntry newItem = new RecordEntry(null, -1, keyValuePair.Value);
                        this.cachedList.Add(newItem);
                        this.RegisterPropertyChangeListener(newItem);
                    }
                    this.RegisterPropertyChangeListener(recordEntry);
                }
        }
        // Replace runs both branches: listeners are added for NewItems above and removed for
        // OldItems here.
        if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
        {
                foreach (object oitem in e.OldItems)
                {
                    RecordEntry item = (RecordEntry)oitem;
                    foreach (object oldItem in e.OldItems)
                    {
                        RecordEntry oldEntry = (RecordEntry)oldItem;
                        PropertyDescriptorCollection descriptors = this.View.GetItemPropertyDescriptors();
                        foreach (object path in this._SaveContext)
                        {
                            KeyValuePair<PropertyDescriptor, object> keyValuePair = PropertyDescriptorExtensions.FindPropertyEntry(descriptors, oldEntry.Data, path.ToString());
                            // The cached entry is found by reference equality with the nested
                            // value. It is removed from cachedList only when that value implements
                            // INotifyPropertyChanged.
                            RecordEntry cached = this.cachedList.Where(r => r.Data == keyValuePair.Value).FirstOrDefault();
                            if (cached != null)
                            {
                                INotifyPropertyChanged npc = cached.Data as INotifyPropertyChanged;
                                if (npc != null)
                                {
                                    PropertyChangedEventManager.RemoveListener(npc, (IWeakEventListener)this.View, string.Empty);
                                    this.cachedList.Remove(cached);
                                }
                            }
                        }
                    }
                    this.UnRegisterPropertyChangeListener(item);
                }
        }
        // The handler is copied to a local first, so a concurrent unsubscribe cannot null it
        // between the check and the call.
        NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler = this.notifyCollectionChanged;
        if (notifyCollectionChangedEventHandler != null)
        {
            notifyCollectionChangedEventHandler(this, e);
        }
    }
    /// <summary>
    /// Passing an empty property name subscribes to changes of any property. The weak event
    /// managers do not keep the view alive through the data objects. The cast throws if the view
    /// does not implement IWeakEventListener.
    /// </summary>
    private void RegisterPropertyChangeListener(RecordEntry record)
    {
        INotifyPropertyChanged npc = record.Data as INotifyPropertyChanged;
        if (npc != null)
        {
            addedPropertyChangedListener = true;
            PropertyChangedEventManager.AddListener(npc, (IWeakEventListener)this.View, String.Empty);
        }
        INotifyPropertyChanging nc = record.Data as INotifyPropertyChanging;
        if (nc != null)
        {
            PropertyChangingEventManager.AddListener(nc, (IWeakEventListener)this.View, string.Empty);
        }
    }
    private void UnRegisterPropertyChangeListener(RecordEntry record)
    {
        INotifyPropertyChanging nc = record.Data as INotifyPropertyChanging;
        if (nc != null)
        {
            PropertyChangingEventManager.RemoveListener(nc, (IWeakEventListener)this.View, String.Empty);
        }
        INotifyPropertyChanged npc = record.Data as INotifyPropertyChanged;
        if (npc != null)
        {
            PropertyChangedEventManager.RemoveListener(npc, (IWeakEventListener)this.View, String.Empty);
        }
    }
    public RecordEntry GetEntry(object value)
    {
        return this.CreateEntry(value);
    }
    /// <summary>
    /// Searches the group tree depth-first, descending only into subgroups whose key matches the
    /// item. It returns the bottom-level entry whose data is the same reference as the item, or
    /// null if none is found.
    /// </summary>
    private RecordEntry ConvertToRecord(object item, Group group)
    {
        RecordEntry result = null;
        foreach (Group sub in group.Groups)
        {
            if (!this.Match(sub, item))
            {
                continue;
            }
            if (sub.IsBottomLevel)
            {
                foreach (RecordEntry current in sub.Records)
                {
                    if (current.Data == item)
                    {
                        result = current;
                        break;
                    }
                }
            }
            else
            {
                result = this.ConvertToRecord(item, sub);
            }
            if (result != null)
            {
                break;
            }
        }
        return result;
    }
    public void AddItem(object value)
    {
        RecordEntry item = this.CreateEntry(value);
        this.Add(item);
    }
    /// <summary>
    /// Group levels start at 1, so a level-1 group is checked against the first group description.
    /// The item's value for that description's property is read through the record set and compared
    /// with the group key. A null record set, a DBNull key or a null key all mean no match.
    /// </summary>
    private bool Match(Group group, object item)
    {
        object fieldValue;
        PropertyGroupDescription groupDescription = this.View.GroupDescriptions[group.Level - 1] as PropertyGroupDescription;
        IValueComparer recordSet = this.View.GetRecordSet();
        if (recordSet == null)
        {
            return false;
        }
        fieldValue = recordSet.GetComparableValue(item, groupDescription.PropertyName);
        if (group.Key is DBNull)
        {
            return false;
        }
        if (group.Key == null)
        {
            return false;
        }
        // The key and the value are compared through IComparable, and a result of 0 is treated as
        // a match.
        int result = ((IComparable)group.Key).CompareTo((IComparable)fieldValue);
        return result == 0;
    }
    public CollectionViewBase View
    {
        get { return iepd; }
        private set { this.iepd = value; }
    }
    public IList<SummaryRecordEntry> SummaryRecords
    {
        get { return summaryRecords; }
        private set { summaryRecords = value; }
    }
    /// <summary>
    /// Returns -1 when no row holds the value. Otherwise the index comes from the tracker, not from
    /// innerCollection.
    /// </summary>
    public int IndexOfData(object value)
    {
        RecordEntry entry = this.FindEntryByData(value);
        if (entry != null)
        {
            return this.groupingEnsureDistinctList.IndexOf(entry);
        }
        return -1;
    }
    public object GetDataAt(int index)
    {
        // Negative indexes return null. An index at or past Count is passed on to the collection
        // indexer, which throws.
        if (index < 0)
        {
            return null;
        }
        RecordEntry entry = this[index];
        if (entry == null)
        {
            return null;
        }
        return entry.Data;
    }
    /// <summary>
    /// Linear scan that returns the first match.
    /// </summary>
    public RecordEntry FindEntryByData(object value)
    {
        foreach (RecordEntry record in this.innerCollection)
        {
            if (this.container)
            {
                // Separate DataRowView objects can wrap the same DataRow, so data-view rows are
                // matched by their underlying row instead of by reference.
                if (((DataRowView)record.Data).Row == ((DataRowView)value).Row)
                {
                    return record;
                }
            }
            else if (record.Data == value)
            {
                return record;
            }
        }
        return null;
    }
    public int IndexOf(RecordEntry item)
    {
        // Goes through the tracker, so the result can differ from innerCollection.IndexOf only
        // through the tracker's own logic.
        int index = this.groupingEnsureDistinctList.IndexOf(item);
        return index;
    }
    public void Insert(int index, RecordEntry item)
    {
        this.innerCollection.Insert(index, item);
    }
    public void RemoveAt(int index)
    {
        this.innerCollection.RemoveAt(index);
    }
    public RecordEntry this[int index]
    {
        get
        {
            return this.innerCollection[index];
        }
        set
        {
            this.innerCollection[index] = value;
        }
    }
    public void Add(RecordEntry item)
    {
        this.innerCollection.Add(item);
    }
    /// <summary>
    /// Listeners must be removed here because the Reset raised by innerCollection.Clear is only
    /// forwarded by OnRecordsChanged, which then unregisters nothing.
    /// </summary>
    public void Clear()
    {
        if (this.addedPropertyChangedListener)
        {
            foreach (RecordEntry recordEntry in this.innerCollection)
            {
                this.UnRegisterPropertyChangeListener(recordEntry);
            }
            foreach (RecordEntry recordEntry2 in this.cachedList)
            {
                this.UnRegisterPropertyChangeListener(recordEntry2);
            }
        }
        this.cachedList.Clear();
        this.innerCollection.Clear();
    }
    /// <summary>
    /// Unsubscribes the view from every row and cached nested object but keeps the entries, so the
    /// list contents stay unchanged.
    /// </summary>
    public void DetachEntries()
    {
        if (this.addedPropertyChangedListener)
        {
            foreach (RecordEntry recordEntry in this.innerCollection)
            {
                this.UnRegisterPropertyChangeListener(recordEntry);
            }
            foreach (RecordEntry recordEntry2 in this.cachedList)
            {
                this.UnRegisterPropertyChangeListener(recordEntry2);
            }
        }
    }
    /// <summary>
    /// Like Clear, but also disposes each entry. Entries are disposed only when a listener was ever
    /// added, while both lists are emptied either way.
    /// </summary>
    public void DisposeEntries()
    {
        if (this.addedPropertyChangedListener)
        {
            foreach (RecordEntry recordEntry in this.innerCollection)
            {
                this.UnRegisterPropertyChangeListener(recordEntry);
                recordEntry.Dispose();
            }
            foreach (RecordEntry recordEntry2 in this.cachedList)
            {
                this.UnRegisterPropertyChangeListener(recordEntry2);
                recordEntry2.Dispose();
            }
        }
        this.cachedList.Clear();
        this.innerCollection.Clear();
    }
    public bool Contains(RecordEntry item)
    {
        return this.innerCollection.Contains(item);
    }
    public void CopyTo(RecordEntry[] array, int arrayIndex)
    {
        this.innerCollection.CopyTo(array, arrayIndex);
    }
    public int Count
    {
        get
        {
            return this.innerCollection.Count;
        }
    }
    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }
    public bool Remove(RecordEntry item)
    {
        return this.innerCollection.Remove(item);
    }
    public IEnumerator<RecordEntry> GetEnumerator()
    {
        return this.innerCollection.GetEnumerator();
    }
    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)this.innerCollection).GetEnumerator();
    }

    /// <summary>
    /// Clear runs while the change handler is still attached, so subscribers receive the Reset
    /// before the handler is removed. View is nulled last because
    /// RemoveInnerCollectionChangedHandler reads it. A second call skips the first block, since
    /// innerCollection is already null.
    /// </summary>
    public void Dispose()
    {
        if (this.innerCollection != null)
        {
            this.Clear();
            this.RemoveInnerCollectionChangedHandler();
            this.innerCollection = null;
            this.groupingEnsureDistinctList.Dispose();
            this.groupingEnsureDistinctList = null;
        }
        if (cachedList != null)
        {
            cachedList = null;
        }
        if (this.SummaryRecords != null)
        {
            this.SummaryRecords.Clear();
            this.SummaryRecords = null;
        }
        if (View != null)
        {
            this.View = null;
        }
    }
    /// <summary>
    /// BeginUpdate and EndUpdate delegate to the tracker and should be called in pairs around bulk
    /// changes, as the public constructor does.
    /// </summary>
    public void BeginUpdate()
    {
        groupingEnsureDistinctList.BeginUpdate();
    }
    public void EndUpdate()
    {
        groupingEnsureDistinctList.EndUpdate();
    }
    public bool IsUpdating
    {
        get { return groupingEnsureDistinctList.IsUpdating(); }
    }
}
