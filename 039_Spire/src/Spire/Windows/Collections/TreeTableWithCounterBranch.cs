/*
 * A branch node of a counter tree that caches a combined counter for its subtree and derives each
 * child's position counter on request. GetStartRange combines the left and right children's start
 * ranges and caches the result. GetEndRange asks the parent through FindCounterFor, bottoming out
 * at the table's root counter. SetExpanded clears the cache up the parent chain, and the root then
 * notifies counter sources. SetIsRangeActive clears caches down through both children. While the
 * table is initializing, all of these return early.
 */
using System;
using Spire.Windows.Collections;

namespace Spire.Windows.Collections
{
    /// <summary>
    /// Represents a non-leaf node in a TreeTableWithCounter.
    /// </summary>
    internal class TreeTableWithCounterBranch : Session, IRangeSelectionNode
    {
        /// <summary>
        /// Cached combination of both children's start ranges; null means it must be recomputed.
        /// </summary>
        private IMatrixAccessor mStateBit;

        /// <summary>
        /// Initializes an instance of the TreeTableWithCounterBranch class.
        /// </summary>
        /// <param name="parentEntry">TreeTable to which the branch belongs.</param>
        public TreeTableWithCounterBranch(TreeTableContext parentEntry)
            : base(parentEntry)
        {
        }

        /// <summary>
        /// Represents the TreeTable to which the TreeTableWithCounterBranch belongs.
        /// </summary>
        public TreeTableWithCounter TreeTableWithCounter
        {
            get { return (TreeTableWithCounter)this.ParentTable; }
        }

        /// <summary>
        /// Gets or sets the parent entry as a TreeTableWithCounterBranch object.
        /// </summary>
        public TreeTableWithCounterBranch Parent
        {
            get { return this.ParentEntry as TreeTableWithCounterBranch; }
            set { this.SetParentEntry(value); }
        }

        public IMatrixAccessor FindCounterFor(ITreeNode id)
        {
            // The left child gets this node's end range unchanged, while the right child gets that
            // range combined with the left subtree's start range. Any other node throws
            // ArgumentException.
            IMatrixAccessor myBit = this.GetEndRange();
            // Check special cases
            if (ReferenceEquals(id, this.ChildBranch2))
                return myBit.GetRow(this.GetLeft().GetStartRange(), 65535);
            else if (ReferenceEquals(id, this.ChildBranch1))
                return myBit;
            else
                throw new ArgumentException("", "");
        }

        public IRangeSelectionNode GetLeft()
        {
            return (IRangeSelectionNode)this.ChildBranch1;
        }

        public IRangeSelectionNode GetRight()
        {
            return (IRangeSelectionNode)this.ChildBranch2;
        }

        public IMatrixAccessor GetStartRange()
        {
            // While initializing it returns null and caches nothing.
            if (this.ParentTable.IsInitializing)
                return null;
            if (this.mStateBit == null)
            {
                IMatrixAccessor bit1 = this.GetLeft().GetStartRange();
                IMatrixAccessor bit2 = this.GetRight().GetStartRange();
                // If either child has no range yet the cache stays null, so the next call retries.
                if (bit1 != null && bit2 != null)
                    this.mStateBit = bit1.GetRow(bit2, 65535);
            }
            return this.mStateBit;
        }

        public IMatrixAccessor GetEndRange()
        {
            // The root has no parent, so its end range is the table's RootStateBit.
            if (Parent == null)
                return this.TreeTableWithCounter.RootStateBit;
            return Parent.FindCounterFor(this);
        }

        public override void SetExpanded(bool inResetMode)
        {
            if (this.ParentTable.IsInitializing)
                return;
            // The cache is cleared before delegating upward, so every ancestor on the path
            // recomputes.
            this.mStateBit = null;
            if (this.Parent != null)
            {
                this.Parent.SetExpanded(inResetMode);
                return;
            }
            // Only the root sends reset notifications, to both the table's Tag source and its
            // ParentCounterSource; either may be absent.
            if (inResetMode && this.ParentTable is TreeTableWithCounter)
            {
                ITreeTableCounterSource parentCounterSource
                    = this.ParentTable.Tag as ITreeTableCounterSource;
                if (parentCounterSource != null)
                    parentCounterSource.ReceiveCountResetNotification();
                parentCounterSource = ((TreeTableWithCounter)this.ParentTable).ParentCounterSource;
                if (parentCounterSource != null)
                    parentCounterSource.ReceiveCountResetNotification();
            }
        }

        public void SetIsRangeActive(bool isFirstNotified)
        {
            if (this.ParentTable.IsInitializing) return;
            // The cache is cleared here and the call is pushed to both children, invalidating the
            // whole subtree.
            this.mStateBit = null;
            this.GetLeft().SetIsRangeActive(isFirstNotified);
            this.GetRight().SetIsRangeActive(isFirstNotified);
        }
    }
}
