/*
 * Flattens a hierarchy of tree nodes into grid rows for a tree grid, and sizes the grid's rows and
 * columns to match. Root nodes are walked depth first, and only expanded nodes have their children
 * added. Each visited node raises a child-list request, so handlers can supply or refresh its
 * children. After flattening, the model's row and column counts are recomputed, and column widths
 * are either reset or kept. Mouse handlers track a hot row under the pointer through a stored span
 * and the last row index.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Implementation of the GridTreeControl.
	/// </summary>
	internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
	{
		#region properties specific to multitree control
		public bool LoadAllAtStartUp
		{
			get { return loadAllAtStartUp; }
			set { loadAllAtStartUp = value; }
		}
		public bool HideEmptyChildGlyphs
		{
			get { return hideEmptyChildGlyphs; }
			set { hideEmptyChildGlyphs = value; }
		}
		public GridTreeStartUpExpandState ExpandStateAtStartUp
		{
			get { return expandStateAtStartUp; }
			set { expandStateAtStartUp = value; }
		}
		#endregion

		#region code to calc which columns to display and flatten rows for fastest scrolling.
		/// <summary>
		/// Raises a child-list request with no parent node, which asks for the root list. When
		/// everything is loaded at startup, it infers the item type from the first loaded node,
		/// sizes the columns and returns without rebuilding the tree. Otherwise it infers the type
		/// from the pending nodes and finishes with a refreshing rebuild.
		/// </summary>
		public void RequestChildColumns()
		{
			var e = new GridTreeRequestChildListEventArgs(null);
			OnRequestChildList(e);
			if (LoadAllAtStartUp)
			{
				#region determine property type of this UI hierarchy from the loaded nodes
				if (ItemPropertyType == null)
				{
					if (Nodes != null && Nodes.Count > 0 && Nodes[0].Item != null)
						ItemPropertyType = Nodes[0].Item.GetType();
				}
				if (Columns.Count == 0 && ItemPropertyType != null)
					r();
				#endregion
				#region size rows and columns
				// Resets the deepest-level tracker to -1, so a node column measured before any
				// node is added uses the minimum width.
				autoSizeLevel = -1;
				RefreshModelSize();
				int i = ColumnOffset;
				// The first column, at ColumnOffset, is the node column and gets a measured width.
				// A width of negative infinity on any other column means that the default line
				// size is used.
				foreach (GridTreeColumn col in Columns)
				{
					if (i == ColumnOffset)
						ColumnWidths[i] = MeasureNodeColumnWidth(autoSizeLevel);
					else
						ColumnWidths[i] = (double.IsNegativeInfinity(col.Width)) ? ColumnWidths.DefaultLineSize : col.Width;
					i++;
				}
				#endregion
				return;
			}
			#region determine property type of this UI hierarchy from supplied data
			if (ItemPropertyType == null)
			{
				if (pendingNodes != null && pendingNodes.Count > 0 && pendingNodes[0].Item != null)
				{
					if (itemProperties == null && e.ChildList is ITypedList)
						itemProperties = ((ITypedList)e.ChildList).GetItemProperties(null);
					ItemPropertyType = pendingNodes[0].Item.GetType();
				}
			}
			#endregion
			#region build list of all properties we need to display
			if (ItemPropertyType != null && pendingNodes != null && pendingNodes.Count > 0 && pendingNodes[0].Item != null)
			{
				PropertyDescriptorCollection currentProps = null;
				if (e.ChildList is ITypedList)
				{
					currentProps = ((ITypedList)e.ChildList).GetItemProperties(null);
				}
				else if (e.ChildList != null)
				{
					foreach (object o in e.ChildList)
						currentProps = TypeDescriptor.GetProperties(o.GetType());
				}
				// The property collections are compared by reference, so r() runs again only when
				// a different collection instance is returned.
				if (currentProps != itemProperties)
				{
					itemProperties = currentProps;
					r();
				}
			}
			#endregion
			if (Columns.Count == 0 && ItemPropertyType != null && pendingNodes != null && pendingNodes.Count > 0)
				r();
			RebuildTree(true, false);
		}
		public void RebuildTreeKeepingSizes(bool RefreshNodes)
		{
			RebuildTree(RefreshNodes, true);
		}
		/// <summary>
		/// Clears the flat Nodes list and rebuilds it from RootNodes, then updates the model size.
		/// If KeepColumnSizes is true, it stops before any column width is touched.
		/// </summary>
		public void RebuildTree(bool RefreshNodes, bool KeepColumnSizes)
		{
			#region restore tree rows from the root nodes
			autoSizeLevel = -1;
			Nodes.Clear();
			foreach (GridTreeNode node in RootNodes)
				AddNodeTree(node, RefreshNodes);
			RefreshModelSize();
			if (ParentTreeControl != null)
				ParentTreeControl.ah();
			if (KeepColumnSizes)
				return;
			#endregion
			#region go thru columns and set them the the column width we need for them
			int i = ColumnOffset;
			// ColumnWidthSizer.f is set for the duration of the width assignments and cleared at
			// the end of the method.
			ColumnWidthSizer.f = true;
			foreach (GridTreeColumn col in Columns)
			{
				if (i == ColumnOffset && AllowAutoSizingNodeColumn)
					ColumnWidths[i] = MeasureNodeColumnWidth(autoSizeLevel);
				else
					ColumnWidths[i] = (double.IsNegativeInfinity(col.Width)) ? ColumnWidths.DefaultLineSize : col.Width;
				i++;
			}
			#endregion
			#region size tree column
			if (AllowAutoSizingNodeColumn && Columns.Count > 0)
			{
				if (PercentSizingBehavior == PercentSizingBehaviorOption.FixedToZoomLevel)
				{
					// With this option, the node column is sized by the number of displayed rows
					// instead of by the deepest level. For example, 30 rows are measured as level
					// 30.
					if (ParentTreeControl != null && ParentTreeControl.AutosizingNodeColumnOption == AutosizingNodeColumnOptionEnum.NodeColumnSizedForNumberOfNodesDisplayed)
						Columns[0].Width = MeasureNodeColumnWidth(Nodes.Count);
					else
						Columns[0].Width = MeasureNodeColumnWidth(autoSizeLevel);
				}
				else
				{
					ColumnWidthSizer.b();
				}
			}
			ColumnWidthSizer.f = false;
			#endregion
		}
		#region utility methods

		/// <summary>
		/// The indent per level is IndentStep, minus 7 for plus/minus glyphs, times the level plus
		/// 2, and never less than IndentStep. The column's own width, or the default line size, is
		/// added to that. For example, with IndentStep 20, plus/minus glyphs and level 2, the
		/// result is max(20, 4*13) = 52 plus the column width.
		/// </summary>
		double MeasureNodeColumnWidth(int MaxTreeLevel)
		{
			double space;
			switch (ExpandGlyphType)
			{
				case GridTreeExpandGlyph.PlusMinus:
				case GridTreeExpandGlyph.PlusMinusLines:
					space = IndentStep - 7;
					break;
				default:
					space = IndentStep;
					break;
			}
			double width = Math.Max(IndentStep, (MaxTreeLevel + 2) * space);
			double colwidth = Columns[0].Width;
			double ret = width + (double.IsNegativeInfinity(colwidth) ? ColumnWidths.DefaultLineSize : colwidth);
			return ret;
		}
		/// <summary>
		/// Adds nodes to Nodes in pre-order, so each parent comes right before its visible
		/// descendants. It also records the deepest level reached. Collapsed nodes stay in the
		/// list, but their children are skipped.
		/// </summary>
		void AddNodeTree(GridTreeNode Node, bool Refreshnode)
		{
			if (autoSizeLevel < Node.Level)
				autoSizeLevel = Node.Level;
			Nodes.Add(Node);
			GridTreeRequestChildListEventArgs args = new GridTreeRequestChildListEventArgs(Node, Node.Item, Refreshnode);
			OnRequestChildList(args);
			// HasChildNodes is only ever raised here, never cleared. A node already flagged keeps
			// its flag even if the handler returns no children.
			if (!Node.HasChildNodes)
				Node.HasChildNodes = (args.ParentNode.ChildNodes != null) ? args.ParentNode.ChildNodes.Count > 0 : false;
			if (!Node.Expanded) return;
			foreach (GridTreeNode childnode in Node.ChildNodes)
				AddNodeTree(childnode, Refreshnode);
		}
		public void RefreshModelSize()
		{
			UpdateGridModel(1);
		}
		public void UpdateGridModel(int HeaderRows)
		{
			// The extra column is added on top of one column per GridTreeColumn.
			Model.ColumnCount = 1 + Columns.Count;
			Model.RowCount = Nodes.Count + Model.HeaderRows;
			ApplyRowHeights(HeaderRows);
			ak(true);
		}
		/// <summary>
		/// Grid row r maps to Nodes[r - 1], so with one header row, row 1 shows Nodes[0]. A NaN
		/// NodeHeight leaves the model's row height unchanged.
		/// </summary>
		void ApplyRowHeights(int NumberOfHeaderRows)
		{
			//  get back user defined row heights
			if (SupportRowSizing)
			{
				for (int r = NumberOfHeaderRows; r < Model.RowCount; ++r)
				{
					if (!double.IsNaN(Nodes[r - 1].NodeHeight))
						((IEditableLineSizeHost)Model.RowHeights)[r] = Nodes[r - 1].NodeHeight;
				}
			}
		}
		#endregion
		/// <summary>
		/// Like RebuildTree, but without refreshing nodes or resizing columns, and it finishes by
		/// calling Reinitialize.
		/// </summary>
		public void ReloadRootNodes()
		{
			Nodes.Clear();
			foreach (GridTreeNode node in RootNodes)
				AddNodeTree(node, false);
			RefreshModelSize();
			Reinitialize();
		}

		public void RefreshNode(GridTreeNode node)
		{
			AddNodeTree(node, true);
			RefreshModelSize();
		}
		#endregion

		public void SetRootItems(object[] items)
		{
			SetRootItems(items, true, false);
		}

		/// <summary>
		/// When clear is false, the existing root nodes are left as they are and items is not read.
		/// </summary>
		public void SetRootItems(object[] items, bool clear, bool expanded)
		{
			if (clear)
			{
				RootNodes.Clear();
				foreach(var obj in items)
					RootNodes.Add(CreateNode(0, obj, expanded, (GridTreeNode) null));
			}
		}

		public Brush MarkRowBrush
		{
			get
			{
				// The brush is created lazily on first read and cached in box. It is a vertical
				// gradient, symmetric around its middle, with stops at 0, 0.4, 0.6 and 1. Setting
				// a value replaces the cached brush.
				if (box == null)
				{
					GradientStopCollection localGradientStopCollection = new GradientStopCollection();
					localGradientStopCollection.Add(new GradientStop(Color.FromArgb(byte.MaxValue, (byte) 149, (byte) 147, (byte) 178), 0.0));
					localGradientStopCollection.Add(new GradientStop(Color.FromArgb(byte.MaxValue, (byte) 193, (byte) 194, (byte) 204), 0.4));
					localGradientStopCollection.Add(new GradientStop(Color.FromArgb(byte.MaxValue, (byte) 193, (byte) 194, (byte) 204), 0.6));
					localGradientStopCollection.Add(new GradientStop(Color.FromArgb(byte.MaxValue, (byte) 149, (byte) 147, (byte) 178), 1.0));
					GradientStopCollection gradientStopCollection = localGradientStopCollection;
					box = new LinearGradientBrush(gradientStopCollection, new Point(0.0, 0.0), new Point(0.0, 1.0));
				}
				return box;
			}
			set
			{
				box = value;
			}
		}

		private void TreeGrid_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (!EnableHotRowMarker)
				return;
			RowColumnIndex rowColumnIndex = PointToCellRowColumnIndex(e);
			Point point = e.GetPosition(this);

			// The condition is true when the pointer lies outside the total column or row extent.
			var condition = point.X >= ColumnWidths.TotalExtent || point.X < 0.0 || point.Y < 0.0 || point.Y > RowHeights.TotalExtent;
			// If the pointer stays on the same row and is still inside or outside as before, only
			// the move to outside while a span exists needs handling.
			if (rowColumnIndex.RowIndex == hotCellIndex.RowIndex && lastHotRowState == condition)
			{
				if (condition && hotRowSpan != null)
				{
					abg(hotRowSpan);
					hotRowSpan = null;
					ak(false);
				}
			}
			else
			{
				hotCellIndex = rowColumnIndex;
				if (hotRowSpan != null)
				{
					base.a3 = hotRowSpan;
					abg(hotRowSpan);
					hotRowSpan = null;
				}
				// Row 0 is the header row, so it never gets a hot-row span. The span covers
				// columns 1 to ColumnCount of the hovered row.
				if (rowColumnIndex.RowIndex > 0 && !condition)
				{
					hotRowSpan = new CellSpanBackgroundInfo(rowColumnIndex.RowIndex, 1, rowColumnIndex.RowIndex, Model.ColumnCount);
					if (!Model.CellSpanBackgrounds.Contains(hotRowSpan))
						abg(hotRowSpan);
					ak(false);
				}
			}
			lastHotRowState = condition;
		}

		/// <summary>
		/// Releases the hot-row span when the pointer leaves, so that no row stays marked.
		/// </summary>
		private void TreeGrid_MouseLeave(object sender, MouseEventArgs e)
		{
			if (hotRowSpan != null)
			{
				abg(hotRowSpan);
				hotRowSpan = null;
				ak(false);
			}
		}
	}
}
