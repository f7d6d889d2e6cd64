using System;

namespace LanvoDex.Fields
{
	#region PdfRadioButtonItemCollection

	/// <summary>
	/// Represents collection of the RadioButton items in one list field.
	/// </summary>
	public class PdfRadioButtonItemCollection : PdfCollection, IProvider2
	{
		#region Fields

		private PdfArray2 m_items = new PdfArray2();
		private PdfRadioButtonListField m_field;
		private int[] m_indexMapping;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PdfRadioButtonItemCollection class.
		/// </summary>
		/// <param name="field">Parent list field.</param>
		public PdfRadioButtonItemCollection(PdfRadioButtonListField field)
		{
			m_field = field;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds the specified RadioButton list item to the collection.
		/// </summary>
		/// <param name="item">An item to add.</param>
		/// <returns>The position which item has been added to.</returns>
        public int Add(PdfRadioButtonListItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			return AddEntry(item);
		}

		/// <summary>
		/// Inserts an entry into this collection at the specified location.
		/// </summary>
		/// <param name="index">Insertion position.</param>
		/// <param name="item">Item to be inserted.</param>
		public void Insert(int index, PdfRadioButtonListItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			InsertEntryInternal(index, item);
		}

		/// <summary>
		/// Removes specific item from the Collection.
		/// </summary>
		/// <param name="item">List item.</param>
        public void Remove(PdfRadioButtonListItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			RemoveEntryInternal(item);
		}

		/// <summary>
		/// Removes an entry at the specified index.
		/// </summary>
		/// <param name="index">Zero-based index which specify which entry should be removed.</param>
		public void RemoveAt(int index)
		{
			if (index >= 0 && index < List.Count)
			{
				PdfRadioButtonListItem item = (PdfRadioButtonListItem)List[index];
				m_items.RemoveAt(index);

				List.RemoveAt(index);
			}
			else
				throw new ArgumentOutOfRangeException("index");
		}

        /// <summary>
        /// Returns index of the specified item in the collection.
        /// </summary>
        /// <param name="item">An item to look for.</param>
        /// <returns>Index of the item</returns>
        public int IndexOf(PdfRadioButtonListItem item)
        {
            return List.IndexOf(item);
        }

		/// <summary>
		/// Determines whether the collection contains the specified item.
		/// </summary>
		/// <param name="item">Item to find.</param>
		/// <returns>>True if list contains item, false otherwise.</returns>
        public bool Contains(PdfRadioButtonListItem item)
		{
			return List.Contains(item);
		}

		/// <summary>
		/// Clears all entries of the list.
		/// </summary>
		public void Clear()
		{
			ClearEntries();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets a PdfRadioButtonListItem from the collection.
		/// </summary>
		/// <param name="index">Index of the item</param>
		/// <returns>PdfRadioButtonListItem item.</returns>
        public PdfRadioButtonListItem this[int index]
        {
            get
            {
                return (PdfRadioButtonListItem)List[index];
            }
        }

		#endregion

		#region Private Methods

		private int AddEntry(PdfRadioButtonListItem item)
		{
            m_items.Add(new IndirectObjectEntry(item));
			item.SetField(m_field);
			return this.List.Add(item);
		}

		private void InsertEntryInternal(int index, PdfRadioButtonListItem item)
		{
            m_items.Insert(index, new IndirectObjectEntry(item));
			item.SetField(m_field);
			List.Insert(index, item);
		}

		private void RemoveEntryInternal(PdfRadioButtonListItem item)
		{
			if (List.Contains(item))
			{
				int index = List.IndexOf(item);
				m_items.RemoveAt(index);

				item.SetField(null);
				List.RemoveAt(index);
			}
		}

		private void ClearEntries()
		{
			foreach (PdfRadioButtonListItem item in List)
                  item.SetField(null);

            m_items.Clear();
			List.Clear();
		}

		#endregion

		#region IProvider2

		IEnabledState IProvider2.Content
		{
			get{return m_items;}
		}

		#endregion
	}

	#endregion
}
