/*
 * Walks the Items list lazily, yielding each item that has at most one child as it is. For an item
 * with several children, it shifts each child's bounds by the parent's, records the parent in
 * owner.pageFrame, and then yields what owner.EnumerateRanges produces for those children.
 * MoveNext resumes from the saved state each call, and Dispose releases whichever enumerators that
 * state says are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

internal partial class ImageRenderer : CanvasTarget {
	private sealed partial class ItemIterator : IEnumerable<CellLayout>, IEnumerator<CellLayout> {

		bool IEnumerator.MoveNext() {
			bool result = false;
			bool finished = false;
			try {
				bool resumeInner;
				switch (state) {

					// State 0 is the first call and opens the list enumerator, state 4 resumes the
					// inner enumerator, and state 5 fetches the next list item.
					case 0:
						state = -1;
						listEnumerator = Items.GetEnumerator();
						state = 1;
						resumeInner = false;
						break;
					case 4:
						state = 3;
						resumeInner = true;
						break;
					case 5:
						state = 1;
						resumeInner = false;
						break;
					default:
						finished = true;
						return false;
				}
				while (true) {
					if (!resumeInner) {
						if (!listEnumerator.MoveNext()) {
							DisposeItemEnumerator();
							break;
						}
						item = (CellLayout)listEnumerator.Current;
						// Items with null or single-child Items are yielded directly, with no
						// offset applied.
						if (item.Items == null || item.Items.Count <= 1) {
							current = item;
							state = 5;
							result = true;
							break;
						}
						owner.pageFrame = item;
						foreach (CellLayout child in item.Items) {
							// Each child's four values are made absolute by adding the parent's;
							// for example, a parent FirstRow of 2 and a child FirstRow of 3 give
							// 5.
							child.SetBounds((item.ColumnOffset() + child.ColumnOffset()), (item.FirstRow() + child.FirstRow()), (item.FirstColumn() + child.FirstColumn()), (item.RowOffset() + child.RowOffset()));
						}
						NodeEnumerator = owner.EnumerateRanges(item.Items).GetEnumerator();
						state = 3;
					}
					resumeInner = false;
					if (NodeEnumerator.MoveNext()) {
						nextItem = NodeEnumerator.Current;
						current = nextItem;
						state = 4;
						result = true;
						break;
					}
					DisposeNodeEnumerator();
				}
				finished = true;
			}
			finally {
				// If an exception escapes before finished is set, Dispose releases any open
				// enumerators.
				if (!finished) {
					((IDisposable)this).Dispose();
				}
			}
			return result;
		}

		CellLayout IEnumerator<CellLayout>.Current {

			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset() {
			throw new NotSupportedException();
		}

		void IDisposable.Dispose() {
			switch (this.state) {

				case 1:
				case 3:
				case 4:
				case 5:
					try {
						// Only states 3 and 4 hold an open inner enumerator, while the list
						// enumerator is disposed in every listed state, even if disposing the
						// inner one throws.
						if (this.state == 3 || this.state == 4) {
							this.DisposeNodeEnumerator();
						}
					}
					finally {
						this.DisposeItemEnumerator();
					}
					break;
			}
		}

		object IEnumerator.Current {

			[DebuggerHidden]
			get {
				return this.current;
			}
		}

		[DebuggerHidden]
		public ItemIterator(int initialState) {
			this.state = initialState;
			this.initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		private void DisposeItemEnumerator() {
			this.state = -1;
			this.Disposable = this.listEnumerator as IDisposable;
			if (this.Disposable != null) {
				this.Disposable.Dispose();
			}
		}

		private void DisposeNodeEnumerator() {
			this.state = 1;
			if (this.NodeEnumerator != null) {
				this.NodeEnumerator.Dispose();
			}
		}
	}
}
