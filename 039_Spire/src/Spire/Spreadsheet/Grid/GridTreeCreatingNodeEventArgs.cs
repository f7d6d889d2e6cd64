/*
 * Carries the inputs for creating one tree node: the source item, its depth level, its expanded
 * state and its parent node. All of these are read-only. Node is the single writable member, for
 * returning the created node.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	internal class GridTreeCreatingNodeEventArgs : EventArgs
	{
		private object  item;
		private int     level;
		private bool    expanded;
		private GridTreeNode parentNode;
		private GridTreeNode node;

		public GridTreeCreatingNodeEventArgs(int level, object item, bool expanded, GridTreeNode parentNode)
		{
			this.item       = item;
			this.level      = level;
			this.expanded   = expanded;
			this.parentNode = parentNode;
		}

		public object Item
		{
			get { return this.item; }
		}

		public int Level
		{
			get { return this.level; }
		}

		public bool Expanded
		{
			get { return this.expanded; }
		}

		public GridTreeNode ParentNode
		{
			get { return this.parentNode;  }
		}

		public GridTreeNode Node
		{
			get { return this.node;  }
			// The node starts null and stays null unless something assigns it.
			set { this.node = value; }
		}
	}
}
