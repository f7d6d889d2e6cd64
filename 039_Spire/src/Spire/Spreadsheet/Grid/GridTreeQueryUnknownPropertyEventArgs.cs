/*
 * Holds a tree node and a property name, plus a settable Value slot for returning that property's
 * value.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	internal class GridTreeQueryUnknownPropertyEventArgs : EventArgs
	{
		private GridTreeNode node;
		private object       value;
		private string       propertyName = "";

		public GridTreeQueryUnknownPropertyEventArgs(GridTreeNode node, string propertyName)
		{
			this.node         = node;
			this.propertyName = propertyName;
		}

		/// <summary>
		/// Exposed as object even though the backing field is a GridTreeNode.
		/// </summary>
		public object Node
		{
			get { return this.node; }
		}

		public object Value
		{
			// Stays null until something assigns it.
			get { return this.value;  }
			set { this.value = value; }
		}

		public string PropertyName
		{
			get { return this.propertyName; }
		}
	}
}
