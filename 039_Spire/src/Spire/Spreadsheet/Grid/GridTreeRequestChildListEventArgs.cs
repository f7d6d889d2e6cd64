/*
 * Carries a parent item, an optional parent node and a reset flag, plus a ChildList slot for
 * returning that parent's children. Every member, the constructor inputs included, can be
 * reassigned after construction.
 */
using System;
using System.Collections;

namespace Spire.Spreadsheet.Grid
{
	internal class GridTreeRequestChildListEventArgs : EventArgs
	{
		private GridTreeNode     parentNode;
		private bool             resetChildList;
		private object           parentItem;
		private IEnumerable      childList;

		public GridTreeRequestChildListEventArgs(object parentItem)
		{
			this.parentItem = parentItem;
		}

		/// <summary>
		/// The overloads without a parentNode leave ParentNode null. Those without resetChildList
		/// leave the flag false.
		/// </summary>
		public GridTreeRequestChildListEventArgs(object parentItem, bool resetChildList)
		{
			this.resetChildList = resetChildList;
			this.parentItem     = parentItem;
		}

		public GridTreeRequestChildListEventArgs(GridTreeNode parentNode, object parentItem, bool resetChildList)
		{
			this.resetChildList = resetChildList;
			this.parentItem     = parentItem;
			this.parentNode     = parentNode;
		}

		public GridTreeRequestChildListEventArgs(GridTreeNode parentNode, object parentItem)
		{
			this.parentItem = parentItem;
			this.parentNode = parentNode;
		}

		public GridTreeNode ParentNode
		{
			get { return this.parentNode;  }
			set { this.parentNode = value; }
		}

		/// <summary>
		/// The public name differs from its backing field, but both refer to the same reset flag
		/// that the constructors set.
		/// </summary>
		public bool ResetChildAndRepopulate
		{
			get { return this.resetChildList;  }
			set { this.resetChildList = value; }
		}

		public object ParentItem
		{
			get { return this.parentItem;  }
			set { this.parentItem = value; }
		}

		public IEnumerable ChildList
		{
			// Null until assigned, since no constructor sets it.
			get { return this.childList;  }
			set { this.childList = value; }
		}
	}
}
