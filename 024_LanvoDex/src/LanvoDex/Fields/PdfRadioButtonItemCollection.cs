using System;
using System.Collections.Generic;

using LanvoDex.Annotations.Appearance;
using LanvoDex.Collections;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Primitives;

namespace LanvoDex.Fields
{
	/// <summary>
	/// Represents a collection of PdfRadioButtonListItem objects.
	/// </summary>
	public class PdfRadioButtonItemCollection : PdfCollection, IPageNumberHost
	{
		#region Constructors
		/// <summary>
		/// Initializes an instance of the PdfRadioButtonItemCollection class with a parent radio button list field.
		/// </summary>
		/// <param name="field">The parent radio button list field.</param>
		public PdfRadioButtonItemCollection(PdfRadioButtonListField field)
		{
			radioField = field;
		}
		#endregion

		#region implement IPageNumberHost's member

		IActionTarget IPageNumberHost.Element
		{
			get { return m_kids; }
		}
		#endregion
		#region Variables
		PdfArray m_kids = new PdfArray();
		private PdfRadioButtonListField radioField;
		#endregion

		#region Methods
		/// <summary>
		/// Adds a new radio button item to the collection.
		/// </summary>
		/// <param name="item">The item.</param>
		public int Add(PdfRadioButtonListItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			return DoAdd(item);
		}
		/// <summary>
		/// Inserts a new radio button item into the collection.
		/// </summary>
		/// <param name="index">Index of the item.</param>
		/// <param name="item">The item.</param>
		public void Insert(int index, PdfRadioButtonListItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			DoInsert(index, item);
		}
		/// <summary>
		/// Removes a new radio button item to the collection.
		/// </summary>
		/// <param name="item">The item.</param>
		public void Remove(PdfRadioButtonListItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			DoRemove(item);
		}
		/// <summary>
		/// Removes a new radio button item to the collection.
		/// </summary>
		/// <param name="index">Index of the radio item to remove.</param>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= List.Count)
				throw new ArgumentOutOfRangeException("index");
			PdfRadioButtonListItem item = (PdfRadioButtonListItem)List[index];
			m_kids.RemoveAt(index);
			List.RemoveAt(index);
		}
		/// <summary>
		/// Determines the index of a specific radio item item in the collection. If the item was not found, return -1.
		/// </summary>
		/// <param name="item">Item to locate in the collection.</param>
		public int IndexOf(PdfRadioButtonListItem item)
		{
			return List.IndexOf(item);
		}
		/// <summary>
		/// Determines whether collection contains a specific radio item.
		/// </summary>
		/// <param name="item">The item to locate in the collection.</param>
		/// <returns>Whether collection contains a specific radio item.</returns>
		public bool Contains(PdfRadioButtonListItem item)
		{
			return List.Contains(item);
		}
		public void Clear()
		{
			DoClear();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the item with a specified index.
		/// <param name="index">The index.</param>
		/// <returns>The radio item by index.</returns>
		/// </summary>
		public PdfRadioButtonListItem this[int index]
		{
			get
			{
				return (PdfRadioButtonListItem)List[index];
			}
		}

		#endregion
		#region private Methods
		private int DoAdd(PdfRadioButtonListItem item)
		{
			m_kids.Add(new PdfReference(item));
			item.SetField(radioField);
			return List.Add(item);
		}

		private void DoInsert(int index, PdfRadioButtonListItem item)
		{
			m_kids.Insert(index, new PdfReference(item));
			item.SetField(radioField);
			List.Insert(index, item);
		}
		
		private void DoRemove(PdfRadioButtonListItem item)
		{
			while (List.Contains(item))
			{
				int num = List.IndexOf(item);
				m_kids.RemoveAt(num);
				item.SetField(null);
				List.RemoveAt(num);
			}
		}
		private void DoClear()
		{
			foreach (PdfRadioButtonListItem item in List)
			{
				item.SetField(null);
			}
			m_kids.Clear();
			List.Clear();
		}
		#endregion
	}
}
