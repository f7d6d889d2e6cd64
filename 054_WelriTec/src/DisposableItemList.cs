/*
 * Holds a list of entries and disposes each non-null one when the list itself is disposed.
 */
using System;
using System.Collections.Generic;

internal class DisposableItemList : IDisposable {
	private System.Collections.Generic.List<DisposableEntry> items;
	public System.Collections.Generic.List<DisposableEntry> Items {
		get {
			return this.items;
		}
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public DisposableItemList() {
		this.items = new System.Collections.Generic.List<DisposableEntry>();
	}

	public void Dispose() {
		int i, count;
		DisposableEntry node;
		if (this.items != null) {
			i = 0;
			count = this.items.Count;
			while (i < count) {
				node = this.items[i];
				if (node != null) {
					node.Dispose();
				}
				// Each slot is cleared after disposal, and the list is then set to null. A second
				// Dispose does nothing, and Items returns null afterwards.
				this.items[i] = null;
				i++;
			}
			this.items.Clear();
			this.items = null;
		}
	}
}
