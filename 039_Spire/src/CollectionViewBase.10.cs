/*
 * Holds private helpers for the collection view: two matchers that pick an aggregate state whose
 * Name equals a stored summary descriptor's Name, and a set of bit values for view state.
 */
using System.Windows;
using Spire.Windows.Data;

abstract internal partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    private sealed class GroupMatchContext
    {
        public ISummaryColumnDescriptor ReferenceItem;

        /// <summary>
        /// The descriptor must be assigned before calling, since its Name is read directly; the
        /// string comparison is ordinal and case-sensitive.
        /// </summary>
        public bool Matches(AggregateState state)
        {
            return state.Name == ReferenceItem.Name;
        }
    }

    private sealed class ColumnSummaryContext
    {
        public ISummaryColumnDescriptor TargetItem;

        public bool Matches(AggregateState state)
        {
            return state.Name == TargetItem.Name;
        }
    }

    private enum CollectionViewFlags
    {
        /// <summary>
        /// Each value is a distinct power of two, so several can be combined in one integer and
        /// tested separately.
        /// </summary>
        ShouldProcessCollectionChanged = 0x4,
        UpdatedOutsideDispatcher = 0x2,
        IsCurrentBeforeFirst = 0x8,
        IsCurrentAfterLast = 0x10,
        IsDynamic = 0x20,
        IsDataInGroupOrder = 0x40,
        NeedsRefresh = 0x80,
        CachedIsEmpty = 0x200,
        IsMultiThreadCollectionChangeAllowed = 0x100,
    }
}
