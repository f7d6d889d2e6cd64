/*
 * Caches one cell renderer per cell-model name for a grid, creating each renderer lazily from the
 * grid's CellModels the first time its key is looked up. A one-entry cache of the last key and
 * renderer speeds up repeated lookups and is reset whenever renderers are removed or cleared. The
 * constructor subscribes to the grid model's cell-model changes so that removing a cell model
 * drops its renderer. Dispose unsubscribes and disposes the renderers.
 */
using System;
using System.Windows;
using System.Collections;
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// A collection of cell renderers. Keys are placed in the collection are associated with GridControl.Model.CellModels
	/// </summary>
	internal class SpreadCellRendererCollection : DisposableResource, ICollection
	{
		private ISpreadCellRenderer lastRenderer;
		private String lastCellModelName = "";
		internal Hashtable renderers = new Hashtable();
		GridControlBase grid;

		#region Constructors
		public SpreadCellRendererCollection(GridControlBase grid)
		{
			this.grid = grid;
			// The grid and its Model must be non-null here; the handler is removed again in
			// Dispose.
			grid.Model.AddCellModelsCollectionChanged(new CollectionChangeEventHandler(OnCellModelsCollectionChanged));
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (grid != null && grid.Model != null)
					grid.Model.RemoveCellModelsCollectionChanged(new CollectionChangeEventHandler(OnCellModelsCollectionChanged));
				this.ClearRenderers();
				if (lastRenderer != null)
					lastRenderer.Dispose();
				grid = null;
				renderers = null;
			}
			base.Dispose(disposing);
		}
		#endregion

		#region NamedObjectCollection events
		private void OnCellModelsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Additions need no action because renderers are created on demand. A change with no
			// element is treated as a reset and drops every renderer.
			if (e.Action == CollectionChangeAction.Add)
				return;

			if (e.Element == null)
			{
				ClearRenderers();
				return;
			}

			// The element is expected to be the cell-model name as a string; any other type makes
			// the cast throw.
			if (this.ContainsKey((string)e.Element))
				RemoveRenderer((string)e.Element);
		}
		#endregion

		#region IEnumerable Members

		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			return renderers.GetEnumerator();
		}

		#endregion

		#region IDictionary implementation

		public virtual void RemoveRenderer(string key)
		{
			if (ContainsKey(key))
			{
				ISpreadCellRenderer renderer = renderers[key] as ISpreadCellRenderer;

				// A renderer is disposed only when it has a CellModel, but its entry is removed
				// from the table either way.
				if (renderer != null && renderer.CellModel != null)
					renderer.Dispose();
				renderers.Remove(key);
			}

			// The last-lookup cache is reset even when the key was absent, so a later lookup of
			// that name cannot hit the cached renderer.
			lastCellModelName = "";
			lastRenderer = null;
		}

		public virtual void CopyRenderersTo(SpreadCellRendererBase[] dest, int index)
		{
			renderers.Values.CopyTo(dest, index);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			// The target array must be a SpreadCellRendererBase[]; any other array type makes the
			// cast throw.
			CopyRenderersTo((SpreadCellRendererBase[])array, index);
		} 

		public virtual bool ContainsRenderer(SpreadCellRendererBase renderer)
		{
			return renderers.ContainsValue(renderer);
		}

		public virtual bool ContainsKey(string cellModelKey)
		{
			return renderers.ContainsKey(cellModelKey);
		} 

		public virtual void ClearRenderers()
		{
			foreach(object widget in renderers.Values)
			{
				SpreadCellRendererBase renderer = widget as SpreadCellRendererBase;

				// Only SpreadCellRendererBase entries with a GridControl are disposed, but every
				// entry is removed afterwards.
				if (renderer != null && renderer.GridControl != null)
					renderer.Dispose();
			}

			renderers.Clear();
			lastCellModelName = "";
			lastRenderer = null;
		}

		public virtual void AddRenderer(string key, ISpreadCellRenderer value)
		{
			renderers.Add(key, value);
		}

		public virtual ICollection Values
		{
			get
			{
				return renderers.Values;
			}
		}

		public virtual object SyncRoot
		{
			get
			{
				return renderers.SyncRoot;
			}
		}

		public virtual ICollection Keys
		{
			get
			{
				return renderers.Keys;
			}
		}

		public virtual ISpreadCellRenderer this[string key]
		{
			get
			{
				// Two lookups of the same key in a row return the cached renderer on the second
				// one without touching the Hashtable.
				if (key == lastCellModelName)
					return lastRenderer;

				lastCellModelName = key;

				// Look up in internal dictionary
				if (ContainsKey(key))
				{
					lastRenderer = (ISpreadCellRenderer)renderers[key];
					return lastRenderer;
				}

				// Look up new
				lastCellModelName = key;
				// A name missing from the table is resolved through the grid's CellModels. The new
				// renderer is bound to this grid and stored under that name before it is returned.
				SpreadCellModelBase model = grid.Model.CellModels[key];
				lastRenderer = model.CreateRenderer();
				lastRenderer.GridControl = grid;
				AddRenderer(lastCellModelName, lastRenderer);

				return lastRenderer;
			}
			set
			{
				// Assigning a different renderer to an existing key disposes and removes the old
				// one first; assigning the same instance leaves the table unchanged.
				if (ContainsKey(key) && renderers[key] != value)
				{
					RemoveRenderer(key);
				}

				if (!ContainsKey(key))
					AddRenderer(key, value);
			}
		}

		public virtual bool IsSynchronized
		{
			get
			{
				return renderers.IsSynchronized;
			}
		}

		public virtual int Count
		{
			get
			{
				return renderers.Count;
			}
		}

		#endregion

		/// <summary>
		/// Calls ClearPendingState on each stored renderer; nothing is disposed or removed from the
		/// table.
		/// </summary>
		internal void DisposeRenderers()
		{
			foreach (ISpreadCellRenderer renderer in renderers.Values)
				if (renderer != null)
					renderer.ClearPendingState();
		}
	}
}
