/*
 * Turns a ColumnList layout fragment into nested containers (a FormattedBlock table,
 * ParagraphElement rows and SpacerNode cells) inside the document's current slot, and hands every
 * other fragment to the base visitor. Visit calls CreateTable, which picks a flow layout when the
 * fragment table has no entries and a grid layout otherwise. The grid path recurses through inner
 * tables or, for uniform grids, emits every sub-cell. Each Open method adds a node to the current
 * slot, pushes the old slot on canvasStack and makes the new node the slot, so every Open needs
 * its matching Close in reverse order.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;

internal class TableLayoutVisitor: LayoutBase
{
	/// <summary>
	/// Innermost open container as set by the Open and Close methods. CreateFlowTable reads it:
	/// when it is Cell, content is written into that cell instead of into a new table, row and
	/// cell.
	/// </summary>
	private TableCreationStatusType creationStatus;
	/// <summary>
	/// Slots that were current before each Open call. Close pops back to them, so unpaired calls
	/// would leave DocumentState writing into the wrong node or make Pop throw on an empty stack.
	/// </summary>
	private readonly Stack canvasStack = new Stack();

	internal TableLayoutVisitor(LayoutBase detector, PageDescriptor2 iExporterState) : 
		base(detector, iExporterState)
	{
	}

	internal TableLayoutVisitor(PageDescriptor2 iExporterState) : base(new ItemProcessor(iExporterState), iExporterState)
	{
	}

	/// <summary>
	/// Returns true when the fragment was laid out. A table that fails to build and any fragment
	/// that is not a ColumnList both go to base.Visit.
	/// </summary>
	internal override bool Visit(LayoutElement fragment)
	{
		bool result = false;

		ColumnList fragmentPageTable = fragment as ColumnList;
		// Reset so that a top-level flow table opens its own table, row and cell instead of
		// assuming an enclosing cell.
		creationStatus = TableCreationStatusType.None;

		if (fragmentPageTable != null)
		{
			result = CreateTable(fragmentPageTable);
		}

		if (result)
		{
			if (fragment.GetParent() != null)
			{
				LayoutBase.UpdateState(fragment, DocumentState);
			}
		}
		else
		{
			result = base.Visit(fragment);
		}

		return result;
	}

	private bool CreateTable(ColumnList fragmentPageTable)
	{
		bool result = false;
		// Normalize runs first because the flow-or-grid choice below depends on the entry count.
		fragmentPageTable.Normalize();

		if (fragmentPageTable.getFragmentTable().getCount() == 0)
		{
			result = CreateFlowTable(fragmentPageTable);
		}
		else
		{
			result = CreateGridTable(fragmentPageTable);
		}

		return result;
	}

	/// <summary>
	/// The table is opened here and closed at the end even when a child fails, so canvasStack stays
	/// balanced. Row and column loops stop after the first failing inner table.
	/// </summary>
	private bool CreateGridTable(ColumnList fragmentPageTable)
	{
		bool result = true;

		OpenTable(GetAlignment(fragmentPageTable), GetLeftOffset(fragmentPageTable), GetTopDistance(fragmentPageTable));

		if (IsUniformGrid(fragmentPageTable))
		{
			result = CreateCells(fragmentPageTable);
		}
		else if (fragmentPageTable.getFragmentTable().isColumnMajor())
		{
			// In column-major order each entry becomes its own row with a single cell holding that
			// entry's inner table.
			for(int i = 0; result && i < fragmentPageTable.getFragmentTable().getCount(); i++)
			{
				//创建行容器
				OpenRow(fragmentPageTable.getFragmentTable()[i].getRectangle().Height);
				OpenCell(fragmentPageTable.getFragmentTable()[i].getRectangle().Width, fragmentPageTable.getFragmentTable()[i].isVertical());

				// Recursing through CreateTable lets the inner table be flow or grid. A flow inner
				// table fills this cell directly because creationStatus is Cell here. A grid inner
				// table opens a nested table inside the cell.
				result &= CreateTable((ColumnList)fragmentPageTable.getFragmentTable()[i].getInnerTable()); //递归调用

				CloseCell();
				CloseRow();
			}
		}
		else
		{
			//创建行容器
			OpenRow(fragmentPageTable.getFragmentTable()[0].getRectangle().Height);

			// Otherwise all entries sit side by side in one row whose height is taken from the
			// first entry.
			for(int i = 0; result && i < fragmentPageTable.getFragmentTable().getCount(); i++)
			{
				OpenCell(fragmentPageTable.getFragmentTable()[i].getRectangle().Width, fragmentPageTable.getFragmentTable()[i].isVertical());

				result &= CreateTable((ColumnList)fragmentPageTable.getFragmentTable()[i].getInnerTable()); //递归调用

				CloseCell();
			}

			CloseRow();
		}

		//close TableCanvas
		CloseTable();
		return result;
	}

	/// <summary>
	/// The initial true is passed in as the running success flag that each cell's result is ANDed
	/// into.
	/// </summary>
	private bool CreateCells(ColumnList fragmentPageTable)
	{
		bool result = true;

		if (fragmentPageTable.getFragmentTable().isColumnMajor())
		{
			result = CreateColumnCells(fragmentPageTable, result);
		}
		else
		{
			result = CreateRowCells(fragmentPageTable, result);
		}

		return result;
	}

	/// <summary>
	/// Each entry becomes a row. An entry without sub-cells fills one cell, and otherwise each
	/// sub-cell gets its own cell.
	/// </summary>
	private bool CreateColumnCells(ColumnList fragmentTable, bool hasChild)
	{
		for(int i = 0; i < fragmentTable.getFragmentTable().getCount(); i++)
		{
			//创建行容器
			OpenRow(fragmentTable.getFragmentTable()[i].getRectangle().Height);

			if (fragmentTable.getFragmentTable()[i].getCount() == 0)
			{
				OpenCell(fragmentTable.getFragmentTable()[i].getRectangle().Width, fragmentTable.getFragmentTable()[i].isVertical());

				hasChild &= CreateFlowTable((ColumnList)fragmentTable.getFragmentTable()[i].getInnerTable());

				CloseCell();
			}
			else
			{
				for(int j = 0; j < fragmentTable.getFragmentTable()[i].getCount(); j++)
				{
					OpenCell(fragmentTable.getFragmentTable()[i][j].getRectangle().Width, fragmentTable.getFragmentTable()[i][j].isVertical());

					hasChild &= CreateFlowTable((ColumnList)fragmentTable.getFragmentTable()[i][j].getInnerTable());

					//关闭每个单元格
					CloseCell();

					// On failure the cell is already closed and the row is closed before the outer
					// break, so the stack stays balanced.
					if (!hasChild)
					{
						break;
					}
				}
			}

			//关闭每行的容器
			CloseRow();

			if (!hasChild)
			{
				break;
			}
		}

		return hasChild;
	}

	private bool CreateRowCells(ColumnList fragmentTable, bool hasChild)
	{
		// When the first entry has no sub-cells, every entry becomes a cell of a single row sized
		// from the whole fragment table's rectangle.
		if (fragmentTable.getFragmentTable()[0].getCount() == 0)
		{
			// create TableRowCanvas
			OpenRow(fragmentTable.getFragmentTable().getRectangle().Height);

			float gap = 0f;

			for(int i = 0; i < fragmentTable.getFragmentTable().getCount(); i++)
			{
				if (i == 0)
				{
					// The reference left edge is the nearest ColumnList ancestor, or the page left
					// margin when there is none. For example, a reference of 72 and a table left
					// of 100 give a 28-wide leading cell that holds only a separator.
					LayoutElement parent = fragmentTable.GetParent();
					while (parent != null && !(parent is ColumnList))
					{
						parent = parent.GetParent();
					}

					float left;
					if (parent != null)
					{
						left = parent.Bounds().Left;
					}
					else
					{
						left = (float)DocumentState.GetPages().getPropertyFormatAttribute()[FormatAttributeEnum.LeftMargin];
					}

					float indent = fragmentTable.Bounds().Left - left;
					if (indent > 1f)
					{
						OpenCell(indent, true);
						DocumentState.GetSlot().Add(LayoutBase.CreateSeparator());
						CloseCell();
					}
				}

				CellInfo cell = fragmentTable.getFragmentTable()[i];
				float width = cell.getRectangle().Width;

				// gap carries over from the last unmerged cell. An unmerged cell widens by 4, or
				// by the next merged cell's width minus 1 when that width exceeds 4. A merged cell
				// shrinks by gap, with a floor of 1. For example, 100 followed by merged 10 gives
				// gap 9, so the widths become 109 and 1.
				if (cell.isMerged())
				{
					if (gap > width)
					{
						width = 1f;
					}
					else
					{
						width -= gap;
					}
				}
				else
				{
					gap = 4f;

					if (i + 1 != fragmentTable.getFragmentTable().getCount())
					{
						CellInfo nextCell = fragmentTable.getFragmentTable()[i + 1];
						if (nextCell.isMerged() && nextCell.getRectangle().Width > gap)
						{
							gap = nextCell.getRectangle().Width - 1f;
						}
					}

					width += gap;
				}

				OpenCell(width, cell.isVertical());

				hasChild &= CreateFlowTable((ColumnList)cell.getInnerTable());

				CloseCell();

				if (!hasChild)
				{
					break;
				}
			}

			CloseRow();
		}
		else
		{
			// Here entries are columns. Row i takes the i-th sub-cell of each column, and the
			// first column sets both the number of rows and each row's height.
			for(int i = 0; i < fragmentTable.getFragmentTable()[0].getCount(); i++)
			{
				//like TR
				OpenRow(fragmentTable.getFragmentTable()[0][i].getRectangle().Height);

				for(int j = 0; j < fragmentTable.getFragmentTable().getCount(); j++)
				{
					CellInfo column = fragmentTable.getFragmentTable()[j];

					//like TD
					if (i >= column.getCount())
					{
						// A column with fewer sub-cells than row i uses its own width and inner
						// table, so that inner table goes through CreateFlowTable again for every
						// such row.
						OpenCell(column.getRectangle().Width, column.isVertical());

						hasChild &= CreateFlowTable((ColumnList)column.getInnerTable());
					}
					else
					{
						OpenCell(column[i].getRectangle().Width, column[i].isVertical());

						hasChild &= CreateFlowTable((ColumnList)column[i].getInnerTable());
					}

					//like ///TD
					CloseCell();

					if (!hasChild)
					{
						break;
					}
				}

				//like ///TR
				CloseRow();

				if (!hasChild)
				{
					break;
				}
			}
		}

		return hasChild;
	}

	/// <summary>
	/// The table must have no entries, or an ArgumentException is thrown. Outside a cell it is
	/// wrapped in its own table, row and cell sized from its fragment table rectangle.
	/// </summary>
	private bool CreateFlowTable(ColumnList fragmentTable)
	{
		bool result = false;
		bool isNewTable = creationStatus != TableCreationStatusType.Cell;

		if (fragmentTable.getFragmentTable().getCount() != 0)
		{
			throw new ArgumentException("");
		}

		if (isNewTable)
		{
			OpenTable(GetAlignment(fragmentTable), GetLeftOffset(fragmentTable), GetTopDistance(fragmentTable));
			OpenRow(fragmentTable.getFragmentTable().getRectangle().Height);
			OpenCell(fragmentTable.getFragmentTable().getRectangle().Width, fragmentTable.getFragmentTable().isVertical());
		}

		// An empty table counts as success and leaves the cell empty.
		if (fragmentTable.TotalCount() == 0)
		{
			result = true;
		}
		else
		{
			// The first item of the first list decides the path. For non-builder content the
			// result is that of the last item visited.
			LayoutBuilder arrayList = fragmentTable[0][0] as LayoutBuilder;
			if (arrayList == null)
			{
				foreach (ListCursor cursor in fragmentTable)
				{
					result = base.Visit(cursor.Current);
				}
			}
			else if (arrayList.HasNoContent())
			{
				// A builder with no content still gets a separator so the cell holds a node.
				DocumentState.GetSlot().Add(LayoutBase.CreateSeparator());
				result = true;
			}
			else
			{
				// Records visited cursors so that repeated ones are skipped. When an item fails, a
				// group is built from the builder, ExcludeItems is run with this set, and the
				// group is visited under fragmentTable instead.
				PageElementList hashtable = new PageElementList();

				foreach (ListCursor key in arrayList)
				{
					if (hashtable.Contains(key))
					{
						continue;
					}

					result = base.Visit(key.Current);

					if (!result)
					{
						ElementGroup3 group = ElementBuilder.BuildGroup(arrayList);
						ElementBuilder.ExcludeItems(arrayList, hashtable);
						group.SetParent(fragmentTable);
						result = base.Visit((LayoutElement)group);
					}

					hashtable.Add(key);
				}
			}
		}

		if (isNewTable)
		{
			// close TableCellCanvas
			CloseCell();
			CloseRow();
			// close TableCanvas
			CloseTable();
		}

		return result;
	}

	/// <summary>
	/// Non-zero only for a table whose parent is not a ColumnList and whose content top equals its
	/// bounds top. The distance is the parent-offset Y of the table's top-left corner minus the
	/// document scale.
	/// </summary>
	private float GetTopDistance(ColumnList fragmentTable)
	{
		float distance = 0f;

		if (!(fragmentTable.GetParent() is ColumnList))
		{
			if (fragmentTable.getContentBounds().Top - fragmentTable.Bounds().Top == 0f)
			{
				if (fragmentTable.GetParent() != null)
				{
					LayoutElement parent = fragmentTable.GetParent();
					PointF point = parent.Offset(new PointF(fragmentTable.Bounds().Left, fragmentTable.Bounds().Top));
					distance = point.Y - DocumentState.GetScale();
				}
			}
		}

		return distance;
	}

	/// <summary>
	/// Alignment is always set. The left margin is set only when positive and the top margin only
	/// when above 1.
	/// </summary>
	private void OpenTable(HorizontalAlignmentEnum alignment, float distanceLeft, float distanceTop)
	{
		FormattedBlock format = new FormattedBlock();

		format.getPropertyFormatAttribute().SetAttribute(FormatAttributeEnum.HorizontalAlignment, alignment);

		if (distanceLeft > 0)
		{
			format.getPropertyFormatAttribute().SetAttribute(FormatAttributeEnum.LeftMargin, distanceLeft);
		}

		if (distanceTop > 1)
		{
			format.getPropertyFormatAttribute().SetAttribute(FormatAttributeEnum.TopMargin, distanceTop);
		}

		DocumentState.GetSlot().Add(format);
		canvasStack.Push(DocumentState.GetSlot());
		DocumentState.SetSlot((LayoutNode2)format);
		creationStatus = TableCreationStatusType.Table;
	}

	private void CloseTable()
	{
		DocumentState.SetSlot((LayoutNode2)canvasStack.Pop());
		creationStatus = TableCreationStatusType.None;
	}

	/// <summary>
	/// The height is stored as a ratio of the page height through AttributeValue.ToRatio.
	/// </summary>
	private void OpenRow(float height)
	{
		ParagraphElement format = new ParagraphElement(AttributeValue.ToRatio(height, DocumentState.GetPages().getSize().Height));

		DocumentState.GetSlot().Add(format);
		canvasStack.Push(DocumentState.GetSlot());
		DocumentState.SetSlot((LayoutNode2)format);
		creationStatus = TableCreationStatusType.Row;
	}

	private void CloseRow()
	{
		DocumentState.SetSlot((LayoutNode2)canvasStack.Pop());
		// The status is set to Table regardless of what encloses the table, so after a nested
		// table closes the status stays None until the enclosing CloseCell sets Row.
		creationStatus = TableCreationStatusType.Table;
	}

	/// <summary>
	/// The width is stored as a ratio of the page width, and vertical selects the SpacerNode
	/// orientation.
	/// </summary>
	private void OpenCell(float width, bool vertical)
	{
		SpacerNode format;

		float widthScale = AttributeValue.ToRatio(width, DocumentState.GetPages().getSize().Width);

		format = vertical ? new SpacerNode(widthScale, true) : new SpacerNode(widthScale, false);

		DocumentState.GetSlot().Add(format);
		canvasStack.Push(DocumentState.GetSlot());
		DocumentState.SetSlot((LayoutNode2)format);
		creationStatus = TableCreationStatusType.Cell;
	}

	private void CloseCell()
	{
		DocumentState.SetSlot((LayoutNode2)canvasStack.Pop());
		creationStatus = TableCreationStatusType.Row;
	}

	/// <summary>
	/// The first entry fixes the expected sub-cell count and records the positions of all its
	/// sub-cells but the last: left-edge X in column-major order, top-edge Y otherwise. For
	/// example, 3 sub-cells record 2 positions. Later entries with sub-cells must match the count,
	/// and their positions must pass LineSegment3.IsNear.
	/// </summary>
	private bool IsUniformGrid(ColumnList fragmentTable)
	{
		bool result = true;

		int index = -1;
		ArrayList arrayList = new ArrayList();

		for(int i = 0; i < fragmentTable.getFragmentTable().getCount(); i++)
		{
			if (index == -1)
			{
				index = fragmentTable.getFragmentTable()[i].getCount();

				for(int j = 0; j < fragmentTable.getFragmentTable()[i].getCount() - 1; j++)
				{
					float temp;

					if (fragmentTable.getFragmentTable().isColumnMajor())
					{
						temp = fragmentTable.getFragmentTable()[i][j].getLeftEdge().Start().X;
					}
					else
					{
						temp = fragmentTable.getFragmentTable()[i][j].getTopEdge().Start().Y;
					}

					arrayList.Add(temp);
				}
			}
			else
			{
				// Entries with no sub-cells skip the count check, and their position loop runs
				// zero times. If the first entry has none, the expected count is 0, so any later
				// entry with sub-cells fails.
				if (fragmentTable.getFragmentTable()[i].getCount() != 0 && index != fragmentTable.getFragmentTable()[i].getCount())
				{
					result = false;
					break;
				}

				for(int j = 0; j < fragmentTable.getFragmentTable()[i].getCount() - 1; j++)
				{
					float temp;

					if (fragmentTable.getFragmentTable().isColumnMajor())
					{
						temp = fragmentTable.getFragmentTable()[i][j].getLeftEdge().Start().X;
					}
					else
					{
						temp = fragmentTable.getFragmentTable()[i][j].getTopEdge().Start().Y;
					}

					if (!LineSegment3.IsNear(temp, (float)arrayList[j]))
					{
						result = false;
						break;
					}
				}
			}
		}

		if (result == true)
		{
			// Any sub-cell that has entries of its own makes the grid non-uniform, because
			// CreateCells sends sub-cells straight to CreateFlowTable.
			for(int i = 0; i < fragmentTable.getFragmentTable().getCount(); i++)
			{
				for(int j = 0; j < fragmentTable.getFragmentTable()[i].getCount(); j++)
				{
					if (fragmentTable.getFragmentTable()[i][j].getCount() != 0)
					{
						result = false;
						break;
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// A table with no parent, or with empty parent bounds, is centred. Otherwise the smallest of
	/// three gaps wins: content left to parent left, content right to parent right, and the two
	/// centre X values. For example, a parent spanning 0–600 with content at 50–550 gives 50, 50
	/// and 0, which selects Center.
	/// </summary>
	private HorizontalAlignmentEnum GetAlignment(ColumnList fragmentTable)
	{
		System.Drawing.RectangleF tableBorder;

		HorizontalAlignmentEnum result;

		if (fragmentTable.GetParent() == null)
		{
			return HorizontalAlignmentEnum.Center;
		}

		tableBorder = fragmentTable.GetParent().Bounds();

		if (tableBorder.IsEmpty)
		{
			return HorizontalAlignmentEnum.Center;
		}

		/*检查左、中和右方向哪个偏差最小*/
		ArrayList distances = new ArrayList(3);
		distances.Add((double)System.Math.Abs(fragmentTable.getContentBounds().Left - tableBorder.Left));
		distances.Add((double)System.Math.Abs(fragmentTable.getContentBounds().Right - tableBorder.Right));
		distances.Add((double)System.Math.Abs(AttributeValue.GetCenter(fragmentTable.getContentBounds()).X - AttributeValue.GetCenter(fragmentTable.GetParent().Bounds()).X));
		int temp;
		StatisticsHelper.GetMinIndex(distances, out temp);

		switch(temp)
		{
			case 0:
				result = HorizontalAlignmentEnum.Left;
				break;
			case 1:
				result = HorizontalAlignmentEnum.Right;
				break;
			case 2:
				result = HorizontalAlignmentEnum.Center;
				break;
			default:
				throw new ArgumentOutOfRangeException("");
		}

		return result;
	}
	
	/// <summary>
	/// Positive only when the outer bounds start right of the content. Bounds left 80 with content
	/// left 72 gives 8, and OpenTable ignores values that are not positive.
	/// </summary>
	private float GetLeftOffset(ColumnList fragmentTable)
	{
		return fragmentTable.Bounds().Left - fragmentTable.getContentBounds().Left;
	}
}
