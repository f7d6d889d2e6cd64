/*
 * Keeps one GridStyleInfo per row number in a dictionary. Reading a missing row through the
 * indexer creates and stores an empty style, while TryGetStyle reads without creating one.
 */
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid
{
	internal class GridStyleInfoIndexer
	{
		private System.Collections.Generic.Dictionary<int, GridStyleInfo> styles;

		public GridStyleInfo this[int row]
		{
			get
			{
				this.styles.TryGetValue(row, out GridStyleInfo result);
				// A row stored as null also counts as missing, so reading it gets a fresh style.
				if (result == null)
				{
					result = new GridStyleInfo();
					this.styles[row] = result;
				}
				return result;
			}
			set
			{
				this.styles.TryGetValue(row, out GridStyleInfo style);
				bool isBla = !object.ReferenceEquals(style, value);
				// The dictionary is written only when a different instance is assigned.
				if (!isBla) return;
				this.styles[row] = value;
			}
		}

		public void TryGetStyle(int row, out GridStyleInfo style)
		{
			this.styles.TryGetValue(row, out style);
		}

		public GridStyleInfoIndexer()
		{
			this.styles = new System.Collections.Generic.Dictionary<int, GridStyleInfo>();
		}
	}
}
