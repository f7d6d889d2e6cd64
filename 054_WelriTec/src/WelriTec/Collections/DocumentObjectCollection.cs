using System;
using WelriTec.Interface;

namespace WelriTec.Collections
{
	/// <summary>
	/// The children of a composite node. Adding a child makes the collection's owner its owner (taking it out of
	/// the list it was in before); removing it clears the link.
	/// </summary>
	public class DocumentObjectCollection : CollectionEx, IDocumentObjectCollection, IXDLSSerializableCollection
	{
		internal DocumentObjectCollection(Document doc)
			: base(doc, null)
		{
		}

		internal DocumentObjectCollection(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		/// <summary>
		/// True for a view of items that belong elsewhere (a comment's commented range): adding or removing an item
		/// leaves its owner and its place in its own paragraph as they are.
		/// </summary>
		internal bool KeepsItemOwners { get; set; }

		/// <summary>
		/// The node whose children these are (null for a holder that belongs to no node).
		/// </summary>
		internal DocumentObject Owner
		{
			get { return OwnerBase as DocumentObject; }
		}

		public DocumentObject this[int index]
		{
			get { return (DocumentObject)InnerList[index]; }
		}

		public DocumentObject FirstItem
		{
			get { return Count > 0 ? this[0] : null; }
		}

		public DocumentObject LastItem
		{
			get { return Count > 0 ? this[Count - 1] : null; }
		}

		public int Add(IDocumentObject entity)
		{
			int index = Count;
			Insert(index, entity);
			return index;
		}

		public void Insert(int index, IDocumentObject entity)
		{
			DocumentObject item = (DocumentObject)entity;
			if (!IsAccepted(item))
			{
				throw new ArgumentException("This collection does not take " + item.GetType().Name + " items.");
			}
			if (!KeepsItemOwners && item.Owner != null && item.Owner.ChildObjects != null)
			{
				DocumentObjectCollection old = item.Owner.ChildObjects;
				int oldIndex = old.IndexOf(item);
				if (oldIndex >= 0)
				{
					old.InnerList.RemoveAt(oldIndex);
					if (old == this && oldIndex < index)
					{
						index--;
					}
				}
			}
			InnerList.Insert(index, item);
			if (KeepsItemOwners)
			{
				return;
			}
			item.SetOwner(OwnerBase != null ? OwnerBase : Document);
			OnInsertComplete(index, item);
		}

		public int IndexOf(IDocumentObject entity)
		{
			return InnerList.IndexOf(entity);
		}

		public bool Contains(IDocumentObject entity)
		{
			return InnerList.Contains(entity);
		}

		public void Remove(IDocumentObject entity)
		{
			int index = IndexOf(entity);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		public void RemoveAt(int index)
		{
			DocumentObject item = this[index];
			InnerList.RemoveAt(index);
			if (KeepsItemOwners)
			{
				return;
			}
			item.SetOwner(item.Document, null);
			OnRemoveComplete(index, item);
		}

		public void Clear()
		{
			while (Count > 0)
			{
				RemoveAt(Count - 1);
			}
		}

		/// <summary>
		/// Called after an item went into the list; collections that keep a second view of their items
		/// override it.
		/// </summary>
		protected virtual void OnInsertComplete(int index, DocumentObject item)
		{
		}

		protected virtual void OnRemoveComplete(int index, DocumentObject item)
		{
		}

		/// <summary>
		/// The kinds of items this collection takes; null takes every kind.
		/// </summary>
		protected virtual Type[] TypesOfElement
		{
			get { return null; }
		}

		private bool IsAccepted(DocumentObject item)
		{
			Type[] types = TypesOfElement;
			if (types == null)
			{
				return true;
			}
			foreach (Type type in types)
			{
				if (type.IsInstanceOfType(item))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tag of the items of this collection in XDLS.
		/// </summary>
		protected virtual string GetTagItemName()
		{
			return null;
		}

		/// <summary>
		/// Creates the item the XDLS reader stands on; collections that can be read override it.
		/// </summary>
		protected virtual OwnerHolder CreateItem(IXDLSContentReader reader)
		{
			return null;
		}

		string IXDLSSerializableCollection.TagItemName
		{
			get { return GetTagItemName(); }
		}

		IDocumentSerializable IXDLSSerializableCollection.CreateNewItem(IXDLSContentReader reader)
		{
			return CreateItem(reader) as IDocumentSerializable;
		}

		IDocumentSerializable IXDLSSerializableCollection.AddNewItem(IXDLSContentReader reader)
		{
			IDocumentSerializable item = CreateItem(reader) as IDocumentSerializable;
			if (item is IDocumentObject)
			{
				Add((IDocumentObject)item);
			}
			return item;
		}

		void IXDLSSerializableCollection.AddItem(IDocumentSerializable item)
		{
			Add((IDocumentObject)item);
		}
	}
}
