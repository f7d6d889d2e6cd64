using System;
using System.Collections.Generic;
using LanvoDex.General;

namespace LanvoDex.Fields
{
	/// <summary>
	/// Represents a collection of <see cref="PdfListField"/> items.
	/// </summary>
	public class PdfListFieldItemCollection : PdfCollection, IProvider2
	{
		#region Fields
		private PdfArray2 m_items = new PdfArray2();
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfListFieldItemCollection" /> class.
		/// </summary>
		public PdfListFieldItemCollection()
		{
		}
		#endregion

		#region Implementation
		#endregion

		#region Properties.Public
		/// <summary>
		/// Gets the <see cref="PdfListFieldItem"/> at the specified index. In C#, this property is the indexer for the <see cref="PdfListFieldItemCollection"/> class.
		/// </summary>
		/// <param name="index">The index of <see cref="PdfListFieldItem"/> to retrieve.</param>
		/// <returns>A <see cref="PdfListFieldItem"/> at the specified index.</returns>
		public PdfListFieldItem this[int index]
		{
			get
			{
				return (PdfListFieldItem)List[index];
			}
		}
		#endregion

		#region Methods.Public
		/// <summary>
		/// Adds the specified <paramref name="item"/> to the <see cref="PdfListFieldItemCollection">collection</see>.
		/// </summary>
		/// <param name="item">The <see cref="PdfListFieldItem"/> to add.</param>
		/// <returns>The zero-based index where the <paramref name="item"/> is inserted.</returns>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="item"/> is a null reference.</exception>
		public int Add(PdfListFieldItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			return AddItem(item);
		}
		/// <summary>
		/// Inserts a <see cref="PdfListFieldItem"/> into the <see cref="PdfListFieldItemCollection">collection</see> at the specified index.
		/// </summary>
		/// <param name="index">Index that specifies the location of the <paramref name="item"/>.</param>
		/// <param name="item">The <see cref="PdfListFieldItem"/> to insert.</param>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="item"/> is a null reference.</exception>
		public void Insert(int index, PdfListFieldItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			InsertItem(index, item);
		}
		/// <summary>
		/// Removes the specified <see cref="PdfListFieldItem"/> from the <see cref="PdfListFieldItemCollection">collection</see>.
		/// </summary>
		/// <param name="item">The <see cref="PdfListFieldItem"/> to remove.</param>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="item"/> is a null reference.</exception>
		public void Remove(PdfListFieldItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			if (List.Contains(item))
			{
				DoRemove(item);
			}
		}
		/// <summary>
		/// Removes the <see cref="PdfListFieldItem"/> at the specified index from the <see cref="PdfListFieldItemCollection">collection</see>.
		/// </summary>
		/// <param name="index">Index of the element to remove.</param>
		/// <exception cref="T:System.ArgumentNullException">The specified <paramref name="index"/> is out of range.</exception>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= List.Count)
			{
				throw new ArgumentNullException("index");
			}

			DoRemoveAt(index);
		}
		/// <summary>
		/// Determines whether an element is in the <see cref="PdfListFieldItemCollection">collection</see>.
		/// </summary>
		/// <param name="item">The <see cref="PdfListFieldItem"/> to locate in the <see cref="PdfListFieldItemCollection">collection</see>.</param>
		/// <returns>True, if <paramref name="item"/> is found within the collection; otherwise, false.</returns>
		public bool Contains(PdfListFieldItem item)
		{
			return List.Contains(item);
		}
		/// <summary>
		/// Searches for the specified <see cref="PdfListFieldItem"/> and returns the zero-based index of 
		/// the first occurrence within the entire <see cref="PdfListFieldItemCollection">collection</see>.
		/// </summary>
		/// <param name="item">The <see cref="PdfListFieldItem"/> to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of <paramref name="item"/> 
		/// within the entire collection, if found; otherwise, -1.</returns>
		public int IndexOf(PdfListFieldItem item)
		{
			return List.IndexOf(item);
		}
		/// <summary>
		/// Removes all PDF list field items from the <see cref="PdfListFieldItemCollection"/>.
		/// </summary>
		public void Clear()
		{
			m_items.Clear();
			List.Clear();
		}
		#endregion

		#region Methods.Private
		private int AddItem(PdfListFieldItem item)
		{
			m_items.Add((item as IProvider2).Content());
			return List.Add(item);
		}
		private void InsertItem(int index, PdfListFieldItem item)
		{
			m_items.Insert(index, (item as IProvider2).Content());
			List.Insert(index, item);
		}
		private void DoRemoveAt(int index)
		{
			m_items.RemoveAt(index);
			List.RemoveAt(index);
		}
		private void DoRemove(PdfListFieldItem item)
		{
			int index = List.IndexOf(item);
			m_items.RemoveAt(index);
			List.RemoveAt(index);
		}
		#endregion

		#region Properties.Protected.Explicit
		IEnabledState IProvider2.Content()
		{
			return m_items;
		}
		#endregion

		#region Methods.Explicit
		#endregion
	}
}
