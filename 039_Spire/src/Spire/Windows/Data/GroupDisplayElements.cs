/*
 * Presents a tree of groups, records and summary records rooted at a TopLevelGroup as one flat
 * list of NodeEntry items in display order. Reads by index go through a NodeNavigator and a
 * one-entry cache, so that reading neighbouring indexes steps from the last node instead of
 * descending from the root. Add and AddAt route a record down the tree by matching group keys,
 * creating any groups that are missing, and then raise change notifications through the top-level
 * group. RemoveEntry removes a node and then removes each ancestor that is left empty. Insert,
 * RemoveAt, Clear and the indexer setter throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Data;
using Spire.Windows.Collections;

namespace Spire.Windows.Data
{
    internal partial class GroupDisplayElements : IDisposable, IList<NodeEntry>
    {
        /// <summary>
        /// Walks the tree for the indexer and CopyTo.
        /// </summary>
        private NodeNavigator navigator;
        /// <summary>
        /// Display index of cachedEntry; set to -2 when the cache is reset.
        /// </summary>
        private int cachedIndex;
        /// <summary>
        /// Last entry returned by the indexer. RemoveFromDataStore clears it when that entry is
        /// removed, so the indexer never steps from a detached node.
        /// </summary>
        private NodeEntry cachedEntry;
        private TopLevelGroup topLevelGroup;
        public GroupDisplayElements(TopLevelGroup topLevelGroup)
        {
            TopLevelGroup = topLevelGroup;
            navigator = new NodeNavigator();
        }

        /// <summary>
        /// Only drops the reference to the top-level group; the navigator and the cache are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            TopLevelGroup=null;
        }

        public TopLevelGroup TopLevelGroup
        {
            get { return topLevelGroup; }
            private set { topLevelGroup = value; }
        }

        /// <summary>
        /// A group's position is its ComputeIndex result plus Level - 1, so a Level 2 group with
        /// ComputeIndex 5 maps to 6. A result past Count - 1 becomes -1; the -1 that ComputeIndex
        /// returns for a collapsed record passes through unchanged.
        /// </summary>
        public int IndexOf(NodeEntry item)
        {
            int index;
            if (item is Group)
                index = ComputeIndex(item, true) + ((Group)item).Level - 1;
            else
                index = ComputeIndex(item, true);
            if (index <= Count - 1)
                return index;
            return -1;
        }

        /// <summary>
        /// Works recursively. A record or summary adds its offset inside its group and then adds
        /// the group's own index; a group adds the sizes of its visible earlier siblings and then
        /// adds its parent's index. The recursive call for a group always passes true, whatever
        /// includeLevels was.
        /// </summary>
        private int ComputeIndex(NodeEntry item, bool includeLevels)
        {
            int index = 0;
            if (item == null)
                return index;
            if (item is RecordEntry)
            {
                var group = item.Parent as Group;
                // Only the record's own group is checked; -1 marks a record that is not displayed.
                if (!group.IsExpanded)
                    return -1;
                // When ai() is non-zero, each record occupies ai() + 1 slots. For example, the
                // record at position 3 with ai() returning 2 adds 3 * 3 = 9.
                if (group.ai() != 0)
                    index += group.Records.IndexOf(item as RecordEntry) * (group.ai() + 1);
                else
                    index += group.Records.IndexOf(item as RecordEntry);
                if (includeLevels)
                    index += group.Level;
                return index + ComputeIndex(group, includeLevels);
            }
            // Summary records come after all of the group's records, so the offset is the full
            // record count, scaled the same way as for records.
            if (item is SummaryRecordEntry)
            {
                var group = item.Parent as Group;
                if (group.ai() != 0)
                    index += group.Records.Count * (group.ai() + 1);
                else
                    index += group.Records.Count;
                if (includeLevels)
                    index += group.Level;
                return index + ComputeIndex(group, includeLevels);
            }
            // From here item is a group; a node with no parent Group (the root) has index 0.
            var parent = item.Parent as Group;
            if (parent == null)
                return index;
            foreach (var sibling in parent.Groups)
            {
                bool visible = false;
                // Siblings for which a() leaves visible false take no rows and add nothing to the
                // sum.
                parent.a(sibling, ref visible);
                if (!visible)
                    continue;
                if (sibling == item)
                    return index + ComputeIndex(parent, true);
                // When aj() is negative, w() is called on the sibling first, so the size added is
                // the value read after that call.
                if (sibling.aj() < 0)
                    sibling.w();
                index += sibling.aj();
            }
            return index;
        }

        public void Insert(int index, NodeEntry item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null for an index outside 0..Count-1. When the index equals the cached one, or
        /// is one step from it, the node comes from the cache or from one navigator step; otherwise
        /// it descends from the root. For example, reading 10 and then 11 needs only GetNextNode.
        /// </summary>
        public NodeEntry this[int index]
        {
            get
            {
                NodeEntry nodeEntry=null;
                if (index >= 0 && index < Count)
                {
                    // The top-level group raises this flag to invalidate the cache; it is cleared
                    // here after one use.
                    if (this.TopLevelGroup.ResetCache)
                    {
                        cachedEntry = null;
                        cachedIndex = -2;
                        this.TopLevelGroup.ResetCache = false;
                    }
                    if (cachedEntry != null)
                    {
                        if (index == cachedIndex)
                            nodeEntry = cachedEntry;
                        else if (index == cachedIndex - 1)
                            nodeEntry = navigator.GetPreviousNode(cachedEntry);
                        else if (index == cachedIndex + 1)
                            nodeEntry = navigator.GetNextNode(cachedEntry);
                    }
                    // Also covers a neighbour step that returns null.
                    if (nodeEntry == null)
                        nodeEntry = navigator.GetNodeAtDepth((Group) this.TopLevelGroup, index);
                    cachedEntry = nodeEntry;
                    cachedIndex = index;
                }
                return nodeEntry;
            }
            set { throw new NotSupportedException();}
        }

        /// <summary>
        /// Accepts only a RecordEntry. num stays -1 when the record did not land in a visible,
        /// expanded group, and in that case no Add notification is raised.
        /// </summary>
        public void Add(NodeEntry item)
        {
            var record1 = item as RecordEntry;
            if (record1 == null)
                throw new InvalidOperationException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString(null, 9));
            List<NodeEntry> changed = new List<NodeEntry>();
            int num = -1;
            InsertRecord((Group)this.TopLevelGroup, record1, ref changed, ref num);
            this.TopLevelGroup.w();
            if (num != -1)
                this.TopLevelGroup.a(NotifyCollectionChangedAction.Add, changed, num);
        }

        /// <summary>
        /// Same as Add, but itemIndex chooses the record's position inside its bottom-level group.
        /// </summary>
        public void AddAt(NodeEntry groupEntry, int itemIndex)
        {
            var record1 = groupEntry as RecordEntry;
            if (record1 == null)
                throw new InvalidOperationException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString(null, 8));
            List<NodeEntry> changed = new List<NodeEntry>();
            int num = -1;
            InsertRecord((Group)this.TopLevelGroup, record1, ref changed, ref num, itemIndex);
            this.TopLevelGroup.w();
            if (num != -1)
                this.TopLevelGroup.a(NotifyCollectionChangedAction.Add, changed, num);
        }

        /// <summary>
        /// Looks among group's children for the one whose key matches the entry's value at that
        /// level and descends into it; at the bottom level it attaches the record. If no child
        /// matches, GetGroupForEntry creates the missing chain down to depth count, the number of
        /// group descriptions.
        /// </summary>
        private bool InsertRecord(Group group, RecordEntry entry, ref List<NodeEntry> changed, ref int start, int insertIndex)
        {
            bool flag = false;
            int count = this.TopLevelGroup.GroupDescriptions.Count;
            foreach (var current in group.Groups)
            {
                int compare;
                object data;
                var descriptions = this.TopLevelGroup.GroupDescriptions[current.Level - 1] as PropertyGroupDescription;
                IValueConverter valueConverter = descriptions != null ? descriptions.Converter : null;
                // A group with a null or DBNull key matches only entries whose value is also null
                // or DBNull, and compare is then forced to 0.
                if (current.Key is DBNull || current.Key == null)
                {
                    if (valueConverter == null)
                        data = GetGroupValue(current.Level, entry.Data);
                    else
                        data = valueConverter.Convert(entry.Data, current.Key.GetType(), null, this.TopLevelGroup.CollectionView.Culture);
                    if (data != null && !(data is DBNull))
                        continue;
                    compare = 0;
                }
                else
                {
                    if (valueConverter == null)
                        data = GetGroupValue(current.Level - 1, entry.Data);
                    else
                        data = valueConverter.Convert(entry.Data, current.Key.GetType(), null, this.TopLevelGroup.CollectionView.Culture);
                    if (data is DBNull || data == null)
                        continue;
                    // Requires the keys to implement IComparable and to be comparable with the
                    // value type produced for the entry.
                    compare = ((IComparable) current.Key).CompareTo(data);
                }
                if (compare != 0)
                    continue;

                if (!current.IsBottomLevel)
                {
                    // If the nested search fails, the loop tries the next sibling; on success it
                    // stops.
                    flag = InsertRecord(current, entry, ref changed, ref start);
                    if (flag)
                        break;
                    continue;
                }

                flag = true;
                entry.Parent = current;
                int pos;
                // The record is appended when there are no sort descriptions or when insertIndex
                // is outside 0..Records.Count-1. Otherwise it is inserted there; for example,
                // insertIndex 2 in a group at display index 7 gives pos 10.
                if (this.TopLevelGroup.CollectionView.SortDescriptions.Count <= 0 || insertIndex <= -1 || insertIndex >= current.Records.Count)
                {
                    pos = this.IndexOf(current) + current.v() + 1;
                    current.Records.Add(entry);
                }
                else
                {
                    current.Records.Insert(insertIndex, entry);
                    pos = this.IndexOf(current) + insertIndex + 1;
                }
                this.TopLevelGroup.a(NotifyCollectionChangedAction.Add, entry);
                // start and changed are filled only when both the group and its parent are
                // expanded, which is what makes the caller raise a notification.
                if (current.IsExpanded && current.Parent.IsExpanded)
                {
                    start = pos;
                    changed.Add(entry);
                    if (current.IsBottomLevel)
                    {
                        current.w();
                        var records = current.Details as GroupRecordsEntry;
                        // The group's summaries are passed to ti from the display index of the
                        // first summary, spanning all of them.
                        if (records.SummaryRecords().Count > 0)
                        {
                            this.TopLevelGroup.c(current);
                            var summaryIndex = this.IndexOf(records.SummaryRecords()[0]);
                            this.TopLevelGroup.ti(summaryIndex, records.SummaryRecords().Count);
                        }
                    }
                }
                this.TopLevelGroup.j();
                var group1 = current;
                // Calls ti with a count of 1 for the group and for each ancestor below the root;
                // the root is excluded because the loop stops when Parent is null.
                while (group1.Parent != null)
                {
                    this.TopLevelGroup.ti(this.IndexOf(group1), 1);
                    group1 = group1.Parent;
                }
                break;
            }
            if (flag)
                return true;
            // No existing group matched, so the groups for the remaining levels are built and the
            // record is attached to the deepest one.
            var groupForEntry = GetGroupForEntry(group, count, entry.Data, ref changed, ref start);
            groupForEntry.a(groupForEntry, groupForEntry.Level);
            entry.Parent = groupForEntry;
            groupForEntry.Records.Add(entry);
            this.TopLevelGroup.c(groupForEntry);
            this.TopLevelGroup.d(groupForEntry);
            this.TopLevelGroup.a(NotifyCollectionChangedAction.Add, entry);
            return true;
        }

        /// <summary>
        /// Binary-searches the group's records with a SortComparer2 built from the view's sort
        /// settings. A negative result is complemented into the insertion point, so -4 becomes 3.
        /// </summary>
        private int FindSortedIndex(Group group, object data)
        {
            var collectionView = this.TopLevelGroup.CollectionView;
            var comparer = new SortComparer2(collectionView.SortDescriptions, collectionView.SortComparers, collectionView.Culture,
                (item, propertyName) =>
                {
                    var valueComparer = collectionView.aal();
                    if (valueComparer != null)
                        return valueComparer.GetComparableValue(item, propertyName);
                    return null;
                });
            int index = Array.BinarySearch<object>(group.Records.ToArray(), data, (IComparer<object>) comparer);
            if (index < 0)
                index = ~index;
            return index;
        }

        /// <summary>
        /// Returns the position of the first record whose value is greater than the new value
        /// (ascending) or smaller (descending). It returns 0 when there is no value comparer, when
        /// the new value is null or DBNull, or when no record matches. Records with null values are
        /// skipped.
        /// </summary>
        private int FindRecordIndex(object data, Group group, SortDescription sortDescription)
        {
            int result = 0;
            bool ascending = sortDescription.Direction == ListSortDirection.Ascending;
            var collectionView = this.TopLevelGroup.CollectionView;
            var valueComparer = collectionView.aal();
            if (this.TopLevelGroup.IsLegacyDataTable)
                return FindLegacyRecordIndex(data as DataRowView, ascending, sortDescription.PropertyName, group);
            if (valueComparer == null)
                return result;
            var value = valueComparer.GetComparableValue(data, sortDescription.PropertyName);
            if (value is DBNull || value == null)
                return 0;
            foreach (var record in group.Records)
            {
                var recordValue = valueComparer.GetComparableValue(record.Data, sortDescription.PropertyName);
                if (recordValue == null || recordValue is DBNull)
                    continue;
                var num = ((IComparable) recordValue).CompareTo(value);
                if (MatchesDirection(num, ascending))
                    return group.Records.IndexOf(record);
            }
            return result;
        }

        /// <summary>
        /// The counter starts at -1 and counts only records that have a non-null value. For
        /// example, with values null, 1, 5 and a new value of 3 sorted ascending, it returns 1.
        /// This counter can differ from a position in Records.
        /// </summary>
        private int FindLegacyRecordIndex(DataRowView data, bool ascending, string pname, Group group)
        {
            int result1 = -1;
            object data3 = data[pname];
            if (data3 == null)
                return 0;
            using (var enumerator = group.Records.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    var data2 = current.Data as DataRowView;
                    object data4 = data2[pname];
                    if (data4 != null && !(data4 is DBNull))
                    {
                        var num = ((IComparable) data4).CompareTo(data3);
                        result1++;
                        if (MatchesDirection(num, ascending))
                        {
                            return result1;
                        }
                    }
                }
            }

            return result1;
        }

        /// <summary>
        /// value is the existing record's value compared with the new one, so ascending order
        /// selects the first existing value that is larger.
        /// </summary>
        private bool MatchesDirection(int value, bool ascending)
        {
            if (ascending)
                return value > 0;
            return value < 0;
        }

        /// <summary>
        /// Selects the PropertyGroupDescription at zero-based position level, counting only
        /// descriptions of that type; level 1 gives the second one. The value is read from the
        /// DataRowView column in legacy mode, or else through the view's value comparer.
        /// </summary>
        private object GetGroupValue(int level, object data)
        {
            object result = null;
            var enumerator = this.TopLevelGroup.GroupDescriptions.OfType<PropertyGroupDescription>().GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (level <= 0)
                    break;
                level--;
            }

            var propertyGroupDescription = enumerator.Current;
            if (this.TopLevelGroup.IsLegacyDataTable)
            {
                var dataRowView = data as DataRowView;
                result = dataRowView[propertyGroupDescription.PropertyName];
            }
            else
            {
                var valueComparer = this.TopLevelGroup.CollectionView.aal();
                if (valueComparer != null)
                    result = valueComparer.GetComparableValue(data, propertyGroupDescription.PropertyName);
            }

            return result;
        }

        /// <summary>
        /// Creates a child of group keyed by the data's value at group.Level, inserts it in key
        /// order, and recurses until the new group's Level equals level. Sort direction comes from
        /// the sort description on the same property; when there is none, the default
        /// SortDescription's direction, Ascending, is used.
        /// </summary>
        private Group GetGroupForEntry(Group group, int level, object data, ref List<NodeEntry> changed, ref int start)
        {
            var key = GetGroupValue(group.Level, data);
            var newGroup = group.a(group, key, group.Level + 1);
            var rootGroup = GroupingExtensions.AsTopLevelGroup(group);
            var groupDescription = rootGroup.CollectionView.GroupDescriptions[group.Level] as PropertyGroupDescription;
            var sortDescription = rootGroup.CollectionView.SortDescriptions.FirstOrDefault(desc => desc.PropertyName == groupDescription.PropertyName);
            var comparer = new GroupKeyComparer();
            comparer.SetSortDirection(sortDescription.Direction);
            int index = Array.BinarySearch<Group>(group.Groups.ToArray(), newGroup, (IComparer<Group>) comparer);
            if (index < 0)
                index = ~index;
            int count = 0;
            // For an expanded parent, start becomes the total size of the siblings before the
            // insertion point: aj() for expanded siblings and 1 for collapsed ones. For example,
            // one expanded sibling with aj() 4 and one collapsed sibling give 5. Each deeper
            // expanded level overwrites start.
            if (group.IsExpanded)
            {
                int position = index - 1;
                while (position < group.Groups.Count && position >= 0)
                {
                    var sibling = group.Groups[position];
                    if (sibling.IsExpanded)
                        count += sibling.aj();
                    else
                        count++;
                    position--;
                }
                group.w();
                start = count;
                changed.Add(newGroup);
            }
            group.Groups.Insert(index, newGroup);
            group.w();
            group.ae();
            if (newGroup.Level == level)
                return newGroup;
            newGroup.b(newGroup.Level);
            return GetGroupForEntry(newGroup, level, data, ref changed, ref start);
        }

        void ICollection<NodeEntry>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only works for a record whose Parent is a Group, because of the casts.
        /// </summary>
        public bool Contains(NodeEntry item)
        {
            return ((Group) item.Parent).Records.Contains((RecordEntry) item);
        }

        /// <summary>
        /// arrayIndex serves as both the starting display position and the destination offset in
        /// array.
        /// </summary>
        public void CopyTo(NodeEntry[] array, int arrayIndex)
        {
            var enumerator = GetEnumerator();
            SkipTo(navigator.GetNodeAtDepth((Group) this.TopLevelGroup, arrayIndex), enumerator);
            while (enumerator.MoveNext())
            {
                array[arrayIndex] = enumerator.Current;
                arrayIndex++;
            }
        }

        /// <summary>
        /// If target is never found, the enumerator ends up exhausted and CopyTo writes nothing.
        /// </summary>
        private void SkipTo(NodeEntry target, IEnumerator<NodeEntry> enumerator)
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current == target)
                    return;
            }
        }

        /// <summary>
        /// One less than aj() of the top-level group.
        /// </summary>
        public int Count
        {
            get
            {
                return TopLevelGroup.aj() - 1;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(NodeEntry item)
        {
            return RemoveEntry(item) > -1;
        }

        /// <summary>
        /// Returns the index the entry had before removal, computed without level offsets. After
        /// removal, the parent of the last collected entry has its summaries refreshed, and every
        /// ancestor of the node returned by RemoveFromDataStore is passed to ti, including the
        /// root.
        /// </summary>
        public int RemoveEntry(NodeEntry originalEntry)
        {
            var removes = new List<NodeEntry>();
            int start = -1;
            var oldStart = ComputeIndex(originalEntry, false);
            var next = RemoveFromDataStore(originalEntry, ref removes, ref start);
            this.TopLevelGroup.w();
            Group rows = null;
            if (removes.Count != 0)
            {
                if (removes.Count == 1)
                    rows = (Group) removes[0].Parent;
                else
                    rows = (Group) removes[removes.Count - 1].Parent;
                if (start != -1)
                    this.TopLevelGroup.a(NotifyCollectionChangedAction.Remove, removes, start);
                var details = rows.Details as GroupRecordsEntry;
                if (details != null && details.SummaryRecords().Count > 0)
                {
                    this.TopLevelGroup.c(rows);
                    var position = IndexOf(details.SummaryRecords()[0]);
                    this.TopLevelGroup.ti(position, details.SummaryRecords().Count);
                }
                this.TopLevelGroup.j();
            }
            while (next.Parent != null)
            {
                next = next.Parent;
                this.TopLevelGroup.ti(IndexOf(next), 1);
            }
            return oldStart;
        }

        /// <summary>
        /// Removes entry from its parent. When it is the last child, the parent is removed
        /// recursively; each recursion overwrites start, so start ends at the highest removed row.
        /// The collected removes are reset whenever a collapsed group is met, because its rows are
        /// not displayed.
        /// </summary>
        NodeEntry RemoveFromDataStore(NodeEntry entry, ref List<NodeEntry> removes, ref int start)
        {
            NodeEntry parent = entry;
            var group = entry.Parent as Group;
            if (group == null)
                return parent;
            start = this.IndexOf(entry);
            if (cachedEntry == entry)
                cachedEntry = null;
            if (group.IsExpanded)
                removes.Add(entry);
            else
                removes.Clear();
            // Emptying a bottom-level group also collects and clears its summaries and removes the
            // group itself. The record is removed from Records only after that recursion, so the
            // IndexOf calls above still see it in place.
            if (entry is RecordEntry && group.IsBottomLevel)
            {
                if (group.Records.Count == 1)
                {
                    var recordsEntry = group.Details as GroupRecordsEntry;
                    foreach (var summaryRecord in recordsEntry.SummaryRecords())
                        removes.Add(summaryRecord);
                    recordsEntry.SummaryRecords().Clear();
                    parent = RemoveFromDataStore(group, ref removes, ref start);
                }
                else
                {
                    group.w();
                    parent = entry;
                }
                if (group.Records.Remove((RecordEntry) entry))
                    this.TopLevelGroup.a(NotifyCollectionChangedAction.Remove, (RecordEntry) entry);
                return parent;
            }
            if (group.Groups.Count != 1)
            {
                group.w();
                parent = entry;
                group.Groups.Remove((Group) entry);
                return parent;
            }
            // The root is never removed. A last child of the root is removed here, and the
            // recursive call then returns the root unchanged, because the root has no parent.
            if (group is TopLevelGroup)
                group.Groups.Remove((Group) entry);
            return RemoveFromDataStore(group, ref removes, ref start);
        }

        /// <summary>
        /// Casts the non-generic FlatNodeEnumerator to the generic interface with as.
        /// </summary>
        public IEnumerator<NodeEntry> GetEnumerator()
        {
            return ((IEnumerable) this).GetEnumerator() as IEnumerator<NodeEntry>;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new FlatNodeEnumerator(this.TopLevelGroup);
        }
    }
}
