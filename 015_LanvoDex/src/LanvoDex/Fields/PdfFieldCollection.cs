using System;
using LanvoDex.General;
using System.Collections.Generic;
using LanvoDex.Widget;
using LanvoDex.Xfa;
using LanvoDex.Graphics;

namespace LanvoDex.Fields
{
	/// <summary>
	/// Represents a collection of <see cref="PdfField"/>.
	/// </summary>
	public class PdfFieldCollection : PdfCollection, IProvider2
	{
		#region Fields
		internal string lookupKey;
		private PdfArray2 m_items;
		private Dictionary<string, int> fieldNames;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFieldCollection" /> class.
		/// </summary>
		public PdfFieldCollection()
		{
			lookupKey = string.Empty;
			m_items = new PdfArray2();
		}
		#endregion

		#region Implementation
		#endregion

		#region Properties.Public
		/// <summary>
		/// Gets the <see cref="PdfField"/> at the specified index. In C#, this property is the indexer for the <see cref="PdfFieldCollection"/> class.
		/// </summary>
		/// <param name="index">The index of <see cref="PdfField"/> to retrieve.</param>
		/// <returns>A <see cref="PdfField"/> at the specified index.</returns>
		public virtual PdfField this[int index]
		{
			get
			{
				return (PdfField)List[index];
			}
		}
		/// <summary>
		/// Gets the first <see cref="PdfField"/>, matching the specified <paramref name="name"/>. In C#, this property is the indexer for the <see cref="PdfFieldCollection"/> class.
		/// </summary>
		/// <param name="name">The name of <see cref="PdfField"/> to search for.</param>
		/// <returns>A <see cref="PdfField"/> with the specified name.</returns>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="name"/> is a null reference.</exception>
		/// <exception cref="T:System.ArgumentException">The specified <paramref name="name"/> is an empty string or no field has this name.</exception>
		public PdfField this[string name]
		{
			get
			{
				if( name == null )
					throw new ArgumentNullException();

				if( name == string.Empty )
					throw new ArgumentException();

				int index = Seek(name);

				if( index != -1 )
					return this[index];

				throw new ArgumentException();
			}
		}

		internal PdfArray2 Items
		{
			get { return m_items; }
		}

		IEnabledState IProvider2.Content
		{
			get { return m_items; }
		}
		#endregion

		#region Methods.Public
		/// <summary>
		/// Adds a PDF field to the collection.
		/// </summary>
		/// <param name="field">The element to add. It cannot be a null reference.</param>
		/// <returns>The index at which the element has been added.</returns>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="field"/> is a null reference.</exception>
		public int Add(PdfField field)
		{
			if( field == null )
				throw new ArgumentNullException("field");

			return DoAdd(field);
		}
		/// <summary>
		/// Inserts a <see cref="PdfField"/> to the <see cref="PdfFieldCollection">collection</see> at the specified position.
		/// </summary>
		/// <param name="index">The zero-based index where the <paramref name="field"/> should be inserted.</param>
		/// <param name="field">The <see cref="PdfField"/> to insert.</param>
		/// <remarks>The <see cref="PdfField"/> is inserted into the collection at the specified position. 
		/// The item at that position and all items after it are moved down to accommodate  the new item.</remarks>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="field"/> is a null reference.</exception>
		public void Insert(int index, PdfField field)
		{
			if( field == null )
				throw new ArgumentNullException();

			DoInsert(index, field);
		}
		/// <summary>
		/// Determines whether an element is in the <see cref="PdfFieldCollection"/>.
		/// </summary>
		/// <param name="field">The <see cref="PdfField"/> to locate in the collection.</param>
		/// <returns>True, if <paramref name="field"/> is found in the  <see cref="PdfFieldCollection">collection</see>; otherwise, false.</returns>
		public bool Contains(PdfField field)
		{
			return List.Contains(field);
		}
		/// <summary>
		/// Searches for the specified <see cref="PdfField"/> and returns the zero-based index of the
		/// first occurrence within the entire <see cref="PdfFieldCollection"/>.
		/// </summary>
		/// <param name="field">The <see cref="PdfField"/> to locate in the <see cref="PdfFieldCollection"/>.</param>
		/// <returns>The zero-based index of the first occurrence of <paramref name="field"/> 
		/// within the entire <see cref="PdfFieldCollection"/>, if found; otherwise, –1.</returns>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="field"/> is a null reference.</exception>
		public int IndexOf(PdfField field)
		{
			if( field == null )
				throw new ArgumentNullException();

			return List.IndexOf(field);
		}
		/// <summary>
		/// Removes the specified <see cref="PdfField"/> from the <see cref="PdfFieldCollection">collection</see>.
		/// </summary>
		/// <param name="field">The <see cref="PdfField"/> to remove. It cannot be a null reference.</param>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="field"/> is a null reference.</exception>
		/// <remarks>This method provides functionality for disposing of a <see cref="PdfField"/> object at runtime.</remarks>
		public void Remove(PdfField field)
		{
			if( field == null )
				throw new ArgumentNullException();

			DoRemove(field);
		}
		/// <summary>
		/// Removes the <see cref="PdfField"/> element at a specified index
		/// from the <see cref="PdfFieldCollection">collection</see>.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		public void RemoveAt(int index)
		{
			DoRemoveAt(index);
		}
		/// <summary>
		/// Removes all <see cref="PdfField"/> objects from the <see cref="PdfFieldCollection"/> collection.
		/// </summary>
		public void Clear()
		{
			DoClear();
		}
		#endregion

		#region Methods.Internal
		internal int AddResolved(PdfField field, PdfPageBase page)
		{
			field = (field as PdfFieldWidget) != null ? CloneWidget(field, page) : field;
			int index = DoAdd(field);
			return index;
		}
		#endregion

		#region Methods.Protected
		/// <summary>
		/// Adds a PDF field to the collection.
		/// </summary>
		/// <param name="field">The element to add. It cannot be a null reference.</param>
		/// <returns>The index at which the element has been added.</returns>
		/// <remarks>This method provides the actual functionality for the Add method.</remarks>
		protected virtual int DoAdd(PdfField field)
		{
			m_items.Add(new IndirectObjectEntry(field));
			return List.Add(field);
		}
		/// <summary>
		/// Inserts a <see cref="PdfField"/> to the <see cref="PdfFieldCollection">collection</see> at the specified position.
		/// </summary>
		/// <param name="index">The zero-based index where the <paramref name="field"/> should be inserted.</param>
		/// <param name="field">The <see cref="PdfField"/> to insert.</param>
		/// <remarks>This method provides the actual functionality for the <see cref="Insert"/> method.</remarks>
		protected virtual void DoInsert(int index, PdfField field)
		{
			m_items.Insert(index, new IndirectObjectEntry(field));
			List.Insert(index, field);
		}
		/// <summary>
		/// Removes the specified <see cref="PdfField"/> from the <see cref="PdfFieldCollection">collection</see>.
		/// </summary>
		/// <param name="field">The <see cref="PdfField"/> to remove.</param>
		/// <remarks>This method provides the actual functionality for the <see cref="Remove"/> method.</remarks>
		protected virtual void DoRemove(PdfField field)
		{
			int index = List.IndexOf(field);
			m_items.RemoveAt(index);
			List.Remove(field);
		}
		/// <summary>
		/// Removes the <see cref="PdfField"/> element at a specified index
		/// from the <see cref="PdfFieldCollection">collection</see>.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <remarks>This method provides the actual functionality for the <see cref="RemoveAt"/> method.</remarks>
		protected virtual void DoRemoveAt(int index)
		{
			m_items.RemoveAt(index);
			List.RemoveAt(index);
		}
		/// <summary>
		/// Removes all <see cref="PdfField"/> objects from the <see cref="PdfFieldCollection"/> collection.
		/// </summary>
		/// <remarks>This method provides the actual functionality for the <see cref="Clear"/> method.</remarks>
		protected virtual void DoClear()
		{
			m_items.Clear();
			List.Clear();
		}
		#endregion

		#region Methods.Private
		private PdfField CloneWidget(PdfField field, PdfPageBase newPage)
		{
			PdfObjectDictionary dic = (field as PdfFieldWidget).Dictionary;
			(field as PdfFieldWidget).SetAnnots(dic, (field as PdfFieldWidget).CrossTable);
			PdfObjectDictionary oldPage = (field as PdfFieldWidget).Page.Dictionary;
			PdfObjectDictionary newPageDictionary = newPage.Dictionary;

			field = field.Clone(newPage) as PdfFieldWidget;

			PdfArray2 arrNew = (field as PdfFieldWidget).CrossTable.WriteObject(dic.GetValue("Annots")) as PdfArray2;
			PdfArray2 arrOldPage = (field as PdfFieldWidget).CrossTable.WriteObject(oldPage.GetValue("Annots")) as PdfArray2;
			PdfArray2 arrNewPage = (field as PdfFieldWidget).CrossTable.WriteObject(newPageDictionary.GetValue("Annots")) as PdfArray2;

			if (arrNew == null)
			{
				IndirectObjectEntry holder1 = new IndirectObjectEntry(dic);
				int index1 = arrOldPage.IndexOf(holder1);
				if (index1 < 0) return field;
				(field as PdfFieldWidget).Dictionary = PdfFileWriter.ResolveObject(arrNewPage.GetItem(index1)) as PdfObjectDictionary;
				return field;
			}
			else
			{
				arrNew = new PdfArray2(arrNew);
				(field as PdfFieldWidget).Dictionary.SetProperty("Annots", arrNew);
				CloneParents(arrNew, arrOldPage, arrNewPage, field);
				(field as PdfFieldWidget).Dictionary.RemoveName("Parent");
			}

			return field;
		}

		private void CloneParents(PdfArray2 arrNew, PdfArray2 arrOldPage, PdfArray2 arrNewPage, PdfField field)
		{
			if (arrNew == null) return;

			int count = arrNew.ItemCount();
			for (int i = 0; i < count; i++)
			{
				IndirectObjectEntry holder = arrNew.GetItem(i) as IndirectObjectEntry;

				if (arrOldPage == null)
					continue;

				int index = arrOldPage.IndexOf(holder);

				if (index < 0)
					continue;

				IEnabledState holderTemp = arrNewPage.GetItem(index);
				arrNew.RemoveAt(i);
				arrNew.Insert(i, holderTemp);
				PdfObjectDictionary temp = PdfFileWriter.ResolveObject(holderTemp) as PdfObjectDictionary;

				if (!temp.ContainsName("Parent"))
					continue;

				temp.SetProperty("Parent", new IndirectObjectEntry(field));
			}
		}

		private int Seek(string name)
		{
			if (fieldNames == null)
			{
				fieldNames = new Dictionary<string, int>();
				foreach (PdfField item in List)
				{
					string[] Name = item.Name.Split('[');
					fieldNames.Add(Name[0], (List.IndexOf(item)));
				}
			}
			int index = -1;

			if (!fieldNames.TryGetValue(name, out index))
				index = -1;

			return index;
		}
		#endregion
	}
}
