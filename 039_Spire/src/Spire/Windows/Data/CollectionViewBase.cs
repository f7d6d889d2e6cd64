/*
 * Tracks the current item of a collection view, with its position and the before-first and
 * after-last states kept as bits in one flags field. Each public move first refuses to run while a
 * refresh is deferred. It then works out a target index that steps over a new-item placeholder at
 * either end, and passes it to MoveCurrentToPosition. That method raises the changing and changed
 * events around ChangeCurrent, then sends property notices. ChangeCurrent has UpdateCurrentState
 * set the flags, item and position, then pushes the item into the view from GetCollectionView.
 * Private helpers shift the current position after removals, moves and in-place changes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Spire.Windows.Data
{
	internal abstract partial class CollectionViewBase : Object, ICollectionViewAdv, IUnboundExpressionFunc
	{
		#region Private Methods

		/// <summary>
		/// Count matters only when item is null, to tell an empty view from a position outside the
		/// records. It stays zero for a non-null item or an empty view, so a null item in an empty
		/// view sets both flags.
		/// </summary>
		protected void ChangeCurrent(object item, int position) {
			int count = (item != null || this.IsEmpty) ? 0 : this.Records().Count;

			this.UpdateCurrentState(item, position, count);

			// The outer view is moved only when its current item differs, which avoids calling
			// MoveCurrentTo again for an item it already holds.
			if (this.GetCollectionView() != null &&
				this.GetCollectionView().CurrentItem != item) {
				this.GetCollectionView().MoveCurrentTo(item);
			}
		}
		#endregion

		/// <summary>
		/// The position argument only decides the flags; the stored position is looked up again
		/// from the item, via zd on the grouped root or sd on the records. Example: null item,
		/// count 5, position 5 gives before-first false and after-last true.
		/// </summary>
		protected void UpdateCurrentState(object item, int position, int count) {
			if (item != null) {
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentBeforeFirst, false);
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentAfterLast, false);
			}
			else if (count == 0) {
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentBeforeFirst, true);
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentAfterLast, true);
			}
			else {
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentBeforeFirst, position < 0);
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentAfterLast, position >= count);
			}

			this.currentItem = item;

			if (this.GetRootIfGrouped() != null) {
				this.currentPosition = this.GetRootIfGrouped().zd(this.currentItem);
			}
			else {
				this.currentPosition = this.Records().sd(this.currentItem);
			}
		}

		#region Private Methods

		/// <summary>
		/// Several flags may be combined in one call, as RefreshCurrentAt does, to set or clear
		/// them together.
		/// </summary>
		private void SetFlag(CollectionViewBase.CollectionViewFlags flag, bool value) {
			if (value) {
				this.flags |= flag;
			} 
			else {
				this.flags &= ~flag;
			}
		}

		private bool IsCurrentInRange {
			get {
				this.EnsureNotDeferred();
				// The range is measured against the record count, not against the grouped display
				// elements.
				return this.CurrentPosition >= 0 && this.CurrentPosition < this.Records().Count;
			}
		}
		#endregion

		#region Public Methods

		public bool MoveCurrentTo(object item) {
			int newIndex;

			this.EnsureNotDeferred();

			// If the item is already current in an ungrouped view, or equals CurrentItemStore, the
			// range state is returned without moving. The one exception is a null item while out
			// of range, which falls through to a move to -1.
			if ((object.Equals(this.CurrentItem, item) && !this.HasGroupDescriptions()) ||
				object.Equals(this.CurrentItemStore, item)) {

				if (item != null || this.IsCurrentInRange) {
					return this.IsCurrentInRange;
				}
			}

			newIndex = -1;

			// A null or filtered-out item maps to -1, before the first item. With groups, the
			// item's group is expanded and s is called on the root first, so the final index
			// counts the root's display elements, not records.
			if (item != null && this.PassesFilter(item)) {
				newIndex = this.Records().sd(item);

				if (this.HasGroupDescriptions()) {
					this.ExpandGroupToItem((Group)EnsureRootGroup(), item);
					EnsureRootGroup().s();

					newIndex = this.Records().sd(item);
					newIndex = EnsureRootGroup().DisplayElements.IndexOf(Records()[newIndex]);
				}
			}

			return this.MoveCurrentToPosition(newIndex);
		}

		public bool MoveCurrentToFirst() {
			this.EnsureNotDeferred();

			// With a placeholder at the beginning, first means index 1, so the placeholder is
			// never made current.
			int newIndex = 0;
			IEditableCollectionView iecv = this;

			if (iecv != null &&
				iecv.NewItemPlaceholderPosition ==
					NewItemPlaceholderPosition.AtBeginning) {

				newIndex = 1;
			}

			return this.MoveCurrentToPosition(newIndex);
		}

		public bool MoveCurrentToLast() {
			this.EnsureNotDeferred();

			// With a placeholder at the end, last is Count - 2. An empty record list gives -1,
			// before the first item.
			int newIndex = Records().Count - 1;
			IEditableCollectionView iecv = this;

			if (iecv != null &&
				iecv.NewItemPlaceholderPosition ==
					NewItemPlaceholderPosition.AtEnd) {					
					
				--newIndex;
				
			}

			return this.MoveCurrentToPosition(newIndex);
		}
		
		public bool MoveCurrentToNext() {
			this.EnsureNotDeferred();

			// Stepping from -1 onto a leading placeholder jumps to 1. Landing on a trailing
			// placeholder jumps past it to count, which is after the last item. Example: count 5,
			// position 3 gives 4, which becomes 5.
			int newIndex = this.CurrentPosition + 1;
			int count = Records().Count;
			IEditableCollectionView iecv = this;

			if (iecv != null && newIndex == 0 &&
				iecv.NewItemPlaceholderPosition ==
					NewItemPlaceholderPosition.AtBeginning) {

				newIndex = 1;
			}

			if (iecv != null && newIndex == (count - 1) &&
				iecv.NewItemPlaceholderPosition ==
					NewItemPlaceholderPosition.AtEnd) {

				newIndex = count;
			}

			// Only a step beyond count fails without touching the current item.
			if (newIndex > count) {
				return false;
			}

			return this.MoveCurrentToPosition(newIndex);
		}

		/// <summary>
		/// In range, the view counts as synced when the item at the position is the same reference
		/// as CurrentItem. Out of range, it is synced only when CurrentItem is null.
		/// </summary>
		protected bool IsCurrentSynced {
			get {
				if (this.IsCurrentInRange) {
					return this.GetItemAt(this.CurrentPosition) == this.CurrentItem;
				}

				return this.CurrentItem == null;
			}
		}

		public bool MoveCurrentToPosition(int position) {
			this.EnsureNotDeferred();
			
			object currentItem;

			// With groups, the bound is the display element count. Valid positions run from -1 to
			// count inclusive.
			int count =	this.HasGroupDescriptions() ? EnsureRootGroup().DisplayElements.Count : Records().Count;

			if (position < -1 || position > count) {					
				throw new ArgumentOutOfRangeException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5));
			}

			// Nothing happens when the position is unchanged, still synced, and no change is
			// pending.
			if (position == this.CurrentPosition && this.IsCurrentSynced && !this.isCurrentChanging) {
				return this.IsCurrentInRange;
			}

			this.isCurrentChanging = false;

			// The item comes from the records only inside their range. With groups, a record entry
			// at that display position replaces it.
			if (0 <= position && position < Records().Count) {
				currentItem = this.GetItemAt(position);
			}
			else {
				currentItem = null;
			}

			if (this.HasGroupDescriptions()) {
				NodeEntry ne = EnsureRootGroup().DisplayElements[position];

				if (ne != null && ne.IsRecords) {
					currentItem = ((RecordEntry)ne).Data;
				}
			}

			// A placeholder or null target, which includes positions -1 and count, returns without
			// raising events or changing the current item.
			if (currentItem == System.Windows.Data.CollectionView.NewItemPlaceholder ||
				currentItem == null) {
				return this.IsCurrentInRange;
			}

			// The old flags are kept so that notices go out only for flags that flipped. The last
			// two notices are always raised.
			bool wasAfterLast = this.IsCurrentAfterLast;
			bool wasBeforeFirst = this.IsCurrentBeforeFirst;

			this.RaiseCurrentChanging();
			this.ChangeCurrent(currentItem, position);
			this.RaiseCurrentChanged();

			if (this.IsCurrentAfterLast != wasAfterLast) {
				this.OnPropertyChanged(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5));
			}

			if (this.IsCurrentBeforeFirst != wasBeforeFirst) {
				this.OnPropertyChanged(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5));
			}

			this.OnPropertyChanged(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5));
			this.OnPropertyChanged(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5));

			return this.IsCurrentInRange;
		}

		/// <summary>
		/// A negative position clears the current item to -1, and a position past the records
		/// clears it to Count. Otherwise the record's data becomes current.
		/// </summary>
		private void RefreshCurrentAt(int position) {
			if (position < 0) {					
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentBeforeFirst, true);
					
				this.ChangeCurrent(null, -1);
				return;
			}

			if (position >= Records().Count) {										
				this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentAfterLast, true);
			
				this.ChangeCurrent(null, Records().Count);
				return;
			}

			this.SetFlag(CollectionViewBase.CollectionViewFlags.IsCurrentBeforeFirst | CollectionViewBase.CollectionViewFlags.IsCurrentAfterLast, false);
			
			RecordEntry re = this.Records()[position];
			this.ChangeCurrent(re.Data, position);
		}

		public bool MoveCurrentToPrevious() {
			this.EnsureNotDeferred();

			// From position count, the step to count - 1 with a trailing placeholder skips to
			// count - 2. Example: count 5, position 5 gives 4, which becomes 3. Landing on a
			// leading placeholder goes to -1.
			int newIndex = this.CurrentPosition - 1;
			int count = Records().Count;
			IEditableCollectionView iecv = this;

			if (iecv != null && newIndex == (count - 1) &&
				iecv.NewItemPlaceholderPosition ==
					NewItemPlaceholderPosition.AtEnd) {

				newIndex = count - 2;
			}

			if (iecv != null && newIndex == 0 &&
				iecv.NewItemPlaceholderPosition ==
					NewItemPlaceholderPosition.AtBeginning) {

				newIndex = -1;
			}

			if (newIndex < -1) {
				return false;
			}

			return this.MoveCurrentToPosition(newIndex);
		}

		internal void EnsureNotDeferred() {
			// Every public move calls this first, so moves fail while a refresh is deferred.
			if (this.IsRefreshDeferred()) {
				throw new InvalidOperationException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 16));					
			}
		}
		#endregion

		#region Protected Properties

		#region OnCollectionChanged

		private void AdjustCurrentAfterRemoval(int index) {
			// When only one record remains, the current item is cleared to -1.
			if (Records().Count == 1) {
				this.ChangeCurrent(null, -1);

				return;
			}

			// A removal after the current position leaves it untouched.
			if (index > this.CurrentPosition) {
				return;
			}

			// Otherwise the item at CurrentPosition + 1 becomes current, or the view goes after
			// the last item past the end. Example: count 4, position 2, removing index 1 makes the
			// item at 3 current.
			int newIndex = this.CurrentPosition + 1;

			if (newIndex >= Records().Count) {
				this.ChangeCurrent(null, Records().Count);
			}
			else {
				this.ChangeCurrent(this.GetItemAt(newIndex), newIndex);
			}
		}

		private void AdjustCurrentForRange(int oldIndex, int newIndex) {

			// If the current item itself moved, it follows to the new index. Items between the two
			// indexes shift by one the other way. Example: old 1, new 4, position 3 keeps the item
			// at 2.
			if (oldIndex == this.CurrentPosition) {
				this.ChangeCurrent(this.GetItemAt(newIndex), newIndex);
			}
			else if (oldIndex < this.CurrentPosition &&
				this.CurrentPosition <= newIndex) {

				this.ChangeCurrent(this.CurrentItem, this.CurrentPosition - 1);
			}
			else if (newIndex <= this.CurrentPosition &&
				this.CurrentPosition < oldIndex) {

				this.ChangeCurrent(this.CurrentItem, this.CurrentPosition + 1);
			}

		}

		private void SetRefreshPending(int index) {
			// An index before the current one shifts the position down by one. An equal index only
			// marks a refresh as needed, and a later index does nothing.
			if (index < this.CurrentPosition) {					
				this.ChangeCurrent(this.CurrentItem, this.CurrentPosition - 1);
			}
			else if (index == this.CurrentPosition) {									
				this.needsRefresh = true;
			}
		}

		#endregion

		#region OnItemsChanged

		private void FlagPendingIfCurrent(int index) {
			// Only a change at the current position marks a refresh as needed.
			if (index == this.CurrentPosition) {					
				this.needsRefresh = true;
			}
		}
		#endregion

		#region NotifyChanged

		private void OnSourceCollectionChanged(NotifyCollectionChangedEventArgs args) {
			// Only checks the arguments and changes no state. It throws for multi-item changes, a
			// move with a negative new index, or any other action; a reset passes.
			switch (args.Action) {
				case NotifyCollectionChangedAction.Add:
					if (args.NewItems.Count != 1) {
						throw new NotSupportedException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
					}
					break;

				case NotifyCollectionChangedAction.Remove:
					if (args.OldItems.Count != 1) {
						throw new NotSupportedException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
					}
					break;

				case NotifyCollectionChangedAction.Replace:
					if (args.NewItems.Count != 1) {
						throw new NotSupportedException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
					}

					if (args.OldItems.Count != 1) {
						throw new NotSupportedException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
					}
					break;

				case NotifyCollectionChangedAction.Move:
					if (args.NewItems.Count != 1) {
						throw new NotSupportedException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
					}

					if (args.NewStartingIndex < 0) {
						throw new InvalidOperationException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
					}
					break;

				case NotifyCollectionChangedAction.Reset:
					break;

				default:
					throw new NotSupportedException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7));
			}
		}
		#endregion

		#region NewItemList
		
		/// <summary>
		/// Reads and writes SummaryAggregator, which MoveCurrentTo compares against the requested
		/// item.
		/// </summary>
		private object CurrentItemStore {
			get { return this.SummaryAggregator; }
			set { this.SummaryAggregator = value; }
		}
		#endregion
		#endregion

	}
}
