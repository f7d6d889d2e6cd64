/*
 * A tree-table entry that caches a counter accessor taken from the counter source behind its
 * underlying object. GetStartRange fills that cache lazily. GetEndRange instead asks the parent
 * branch for this node's counter and falls back to the owning TreeTableWithCounter. SetExpanded
 * and SetIsRangeActive both clear the cache first, so the next GetStartRange fetches a fresh
 * accessor.
 */
namespace Spire.Windows.Collections
{
    /// <summary>
    /// Base class of our TreeTableWithCounter entries
    /// </summary>
    internal class TreeTableWithCounterEntry
        : EntryLoader, IRangeSelectionNode
    {
        static internal bool EnableTracing;

        /// <summary>
        /// Null means not fetched yet or invalidated.
        /// </summary>
        IMatrixAccessor _counter;

        public TreeTableWithCounter TreeTableWithCounter => (TreeTableWithCounter)(object)GetTreeTable();

        public TreeTableWithCounterBranch Parent
        {
            get => base.CurrentSession() as TreeTableWithCounterBranch;
            set => base.SetCurrentSession((Session)value);
        }

        public override ITreeNodeContainer CreateSession(TreeTableContext context)
        {
            return new TreeTableWithCounterBranch(context);
        }

        /// <summary>
        /// Get the counter from our parent branch, or else from the owning TreeTableWithCounter.
        /// </summary>
        /// <returns></returns>
        public virtual IMatrixAccessor GetEndRange()
        {
            if (Parent != null)
                return Parent.FindCounterFor((ITreeNode)this);
            else if (TreeTableWithCounter != null)
                return TreeTableWithCounter.GetCounter();
            else
                return null;
        }

        internal virtual ITreeTableCounterSource GetParentCounterSource()
        {
            return GetUnderlyingObject() as ITreeTableCounterSource;
        }

        public bool HasNoCounterTable()
        {
            return _counter == null;
        }

        public IMatrixAccessor GetStartRange()
        {
            // If the underlying object is not an ITreeTableCounterSource, the cache stays null and
            // every call repeats the lookup.
            if (this._counter == null)
            {
                var counter = GetParentCounterSource();
                if (counter != null)
                    this._counter = counter.GetCounter();
            }
            return this._counter;
        }

        public virtual void ClearCounterTable()
        {
            this._counter = null;
        }

        public override void SetExpanded(bool expanded)
        {
            this._counter = null;

            // An entry with a parent branch hands expansion to it and leaves the counter sources
            // alone.
            if (Parent != null)
            {
                Parent.SetExpanded(expanded);
                return;
            }

            // Only a root entry of a TreeTableWithCounter that is expanding pokes both the native
            // object's source and the table's ParentCounterSource. Collapsing pokes neither.
            if (expanded && GetTreeTable() is TreeTableWithCounter)
            {
                var counter = GetTreeTable().GetNativeObject() as ITreeTableCounterSource;
                if (counter != null)
                    counter.PokeTreeTableCounter();

                var other = ((TreeTableWithCounter)(object)GetTreeTable()).ParentCounterSource;
                if (other != null)
                    other.PokeTreeTableCounter();
            }
        }

        public void SetIsRangeActive(bool active)
        {
            this._counter = null;

            // Deactivating only clears the cache; the recursive counter flag is pushed only when
            // the entry becomes active.
            if (active)
            {
                var counter = GetParentCounterSource();
                if (counter != null)
                    counter.SetTreeTableCounter_Recursive(active);
            }
        }
    }
}
