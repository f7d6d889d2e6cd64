/*
 * Base store for collections that keep their items in a plain object list, exposing the count,
 * enumeration and the live list itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanvoDex
{
	public class PdfCollection : IEnumerable
	{
		private List<object> list;

		public int Count
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// Returns the underlying list, so derived classes and callers change the collection
		/// through it directly.
		/// </summary>
		public IList List
		{
			get
			{
				return list;
			}
		}

		public PdfCollection()
		{
			list = new List<object>();
		}

		/// <summary>
		/// Because of array covariance each item must be an IPdfWrapper, or the copy throws
		/// ArrayTypeMismatchException.
		/// </summary>
		internal void CopyItemsTo(IPdfWrapper[] array, int arrayIndex)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (arrayIndex < 0)
			{
				throw new ArgumentOutOfRangeException("arrayIndex");
			}
			list.CopyTo(array, arrayIndex);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
