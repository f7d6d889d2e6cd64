/*
 * GroupEntryList is a List of GroupTables.GroupEntry with index-based GetItem and SetItem;
 * GroupTables keeps one inside its single lazily built instance and scans it in insertion order.
 */
using System.Collections.Generic;
using System.Reflection;

internal partial class PostalBarcodeEncoder
{
    [DefaultMember("Item")]
    private class GroupEntryList : List<GroupTables.GroupEntry>
    {
        internal GroupEntryList()
        {
        }

        internal GroupEntryList(int capacity)
            : base(capacity)
        {
        }

        internal GroupTables.GroupEntry GetItem(int index)
        {
            return this[index];
        }

        internal void SetItem(int index, GroupTables.GroupEntry value)
        {
            this[index] = ToEntry(value);
        }

        private GroupTables.GroupEntry ToEntry(object value)
        {
            return (GroupTables.GroupEntry)value;
        }
    }
}
