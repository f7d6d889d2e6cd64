/*
 * Keeps cell models in a Hashtable keyed by cell type name, binds each added model to the owning
 * grid model and initializes it, and reports each Add, Remove and Clear to the grid model's
 * OnCellModelsChanged. The string indexer returns a registered model. For an unknown name it
 * raises the grid model's query event, falling back to the default cell type's model. The default
 * cell type takes the first name added or looked up while none is set, and is reset when its model
 * is removed or the table cleared. Serialization stores each model under its name plus one
 * "DefaultCellType" entry.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Represents a collection of cell models registered by cell type name.
	/// </summary>
	internal class SpreadCellModelCollection : DisposableResource, ICollection, ISerializable, ICloneable
	{
		GridModel gridModel;

		/// <summary>Gets the grid model this collection belongs to</summary>
		public GridModel GridModel
		{
			get	{	return gridModel; 	}
		}

		/// <summary>
		/// Empty means no default; with "TextBox" added before "CheckBox", the default stays
		/// "TextBox".
		/// </summary>
		string defaultCellType = "";

		internal Hashtable cellTable = new Hashtable();

		public SpreadCellModelCollection(GridModel gridModel)
			: base()
		{
			this.gridModel = gridModel;
		}

		/// <summary>
		/// Only on explicit disposal are models disposed and the table emptied; unlike Clear, no
		/// change notification is raised and models keep their GridModel.
		/// </summary>
		protected override void ReleaseResources(bool disposing)
		{
			if (disposing)
			{
				if (this.cellTable != null)
				{
					foreach (object value in cellTable.Values)
					{
						SpreadCellModelBase m = value as SpreadCellModelBase;
						if (m != null)
							m.Dispose();
					}
					cellTable.Clear();
				}
				this.defaultCellType = null;
			}
			base.ReleaseResources(disposing);
		}

		/// <summary>
		/// Reverses GetObjectData: the "DefaultCellType" entry restores the default and every other
		/// entry becomes a model keyed by its entry name; gridModel stays unset here.
		/// </summary>
		protected SpreadCellModelCollection(SerializationInfo info, StreamingContext context)
		{
			cellTable = new Hashtable();
			SerializationInfoEnumerator e = info.GetEnumerator();
			while (e.MoveNext())
			{
				if (e.Name == "DefaultCellType")
					defaultCellType = e.Value as string;
				else
					cellTable[e.Name] = e.Value as SpreadCellModelBase;
			}
		}

		// ISerializable overrides
		[System.Security.SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (cellTable != null)
			{
				foreach (string key in cellTable.Keys)
					info.AddValue(key, cellTable[key]);
			}
			info.AddValue("DefaultCellType", defaultCellType);
		}

		public object Clone()
		{
			// MemberwiseClone copies references, so the clone shares this instance's cellTable and
			// gridModel.
			return MemberwiseClone();
		}

		protected virtual void OnCellModelsChanged(CollectionChangeEventArgs e)
		{
			this.GridModel.OnCellModelsChanged(e);
		}

		internal void NotifyCellModelsChanged(CollectionChangeEventArgs e)
		{
			OnCellModelsChanged(e);
		}

		public string DefaultCellType
		{
			get	{ return defaultCellType; 	}
			set	
			{				
				// Only registered names are accepted, so the model must be added before it can
				// become the default.
				if (!Contains(value))
					throw new ArgumentException(value + " - unregistered cell type", value);
				
				defaultCellType = value;
			}
		}

		public virtual IEnumerator GetEnumerator()
		{
			return cellTable.GetEnumerator();
		}

		public virtual void Remove(string name)
		{
			// An absent name yields null here and Hashtable.Remove ignores it, but the Remove
			// notification is still raised.
			SpreadCellModelBase m = cellTable[name] as SpreadCellModelBase;
			if (m != null)
			{
				m.Dispose();
				m.GridModel = null;
			}
			cellTable.Remove(name);
			if (name == defaultCellType)
				defaultCellType = "";
			OnCellModelsChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, name));
		}

		public virtual void CopyTo(SpreadCellModelBase[] array, int index)
		{
			cellTable.Values.CopyTo(array, index);
		}

		void ICollection.CopyTo(Array array, Int32 index)
		{
			this.CopyTo((SpreadCellModelBase[])array, index);
		}

		public virtual bool Contains(SpreadCellModelBase cellModel)
		{
			return cellTable.ContainsValue(cellModel);
		}

		public virtual bool Contains(string name)
		{
			return cellTable.ContainsKey(name);
		}

		public virtual void Clear()
		{
			foreach (SpreadCellModelBase m in cellTable.Values)
				if (m != null)
				{
					m.Dispose();
					m.GridModel = null;
				}
			cellTable.Clear();
			this.defaultCellType = "";
			OnCellModelsChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		public virtual void Add(string name, SpreadCellModelBase cellModel)
		{
			// Hashtable.Add throws on a duplicate name before any other state changes.
			cellTable.Add(name, cellModel);
			if (String.IsNullOrEmpty(this.defaultCellType))
				defaultCellType = name;
			// The model is bound to the grid before Initialize runs.
			cellModel.GridModel = gridModel;			
			cellModel.Initialize();
			OnCellModelsChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, name));
		}

		public virtual ICollection Values
		{
			get { return cellTable.Values; }
		}

		public virtual object SyncRoot
		{
			get { return cellTable.SyncRoot; }
		}

		public virtual ICollection Keys
		{
			get { return cellTable.Keys; }
		}

		public virtual SpreadCellModelBase this[string name]
		{
			get	
			{
				if (Contains(name))
				{
					if (String.IsNullOrEmpty(this.defaultCellType))
						this.defaultCellType = name;
					return cellTable[name] as SpreadCellModelBase;
				}

				try
				{
					// The flag stays set while query handlers run and is cleared in finally even
					// if one throws.
					this.gridModel.queryingCellModel = true;

					GridQueryCellModelEventArgs queryArgs = new GridQueryCellModelEventArgs(this.gridModel, name);
					this.gridModel.OnQueryCellModel(queryArgs);
					if (queryArgs.CellModel != null)
					{
						// The supplied model is registered under queryArgs.CellType, which may
						// differ from the requested name, and only if that type is not yet
						// registered.
						if (!this.Contains(queryArgs.CellType))
							Add(queryArgs.CellType, queryArgs.CellModel);
						return queryArgs.CellModel;
					}
					else
						name = this.defaultCellType;
				}
				finally
				{
					this.gridModel.queryingCellModel = false;
				}

				// No handler supplied a model, so the default type's model is returned, or null if
				// the default is empty or unregistered.
				return cellTable[name] as SpreadCellModelBase;
			}
			set
			{
				// A different model under an existing name is replaced by Remove then Add, raising
				// both notifications; assigning the same instance does nothing.
				if (Contains(name) && cellTable[name] != value)
					Remove(name);
				if (!Contains(name))
					Add(name, value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether access to the ICollection is synchronized (thread-safe).
		/// </summary>
		public virtual bool IsSynchronized
		{
			get { return cellTable.IsSynchronized; }
		}

		/// <summary>
		/// Gets the number of elements contained in the ICollection.
		/// </summary>
		public virtual int Count
		{
			get { return cellTable.Count; }
		}
	}
}
