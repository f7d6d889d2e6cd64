/*
 * Routed-event counterpart of the child-list request. It carries a parent item in and a settable
 * ChildList out, and goes through the WPF routed-event system.
 */
using System.Windows;
using System.Collections.Generic;
using System.Collections;

namespace Spire.Spreadsheet.Grid
{
	internal class GridTreeRequestTreeItemsEventArgs : RoutedEventArgs
	{
		private object      parentItem;
		private IEnumerable childList;

		/// <summary>
		/// The base constructor records which routed event is raised and its source. ChildList
		/// stays null until assigned.
		/// </summary>
		public GridTreeRequestTreeItemsEventArgs(object parentItem, RoutedEvent routedEvent, object source) : base(routedEvent, source)
		{
			this.parentItem = parentItem;
		}

		public object ParentItem
		{
			get { return this.parentItem;  }
			set { this.parentItem = value; }
		}

		public IEnumerable ChildList
		{
			get { return this.childList;  }
			set { this.childList = value; }
		}
	}
}
