/*
 * Adapts mail-merge data to IRowsEnumerator from three sources: a DataTable, a single DataRow, or
 * a MailMergeDataTable whose enumerator yields plain objects. Callers step through rows with
 * NextRow, starting from index -1, and read cells by column name or, for objects, by public
 * property name. PageItem is a plain holder for a page's index, sizes, picture, per-row anchor and
 * bounds dictionaries, level and owning list. OutlineTreeNode holds an outline entry, and
 * TryAddChild links a child to its parent without duplicating it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using WelriTec.Reporting;


class DataRowsEnumerator : IRowsEnumerator
{

	private DataTable table;

	private DataRow row;

	private string[] columnNames;

	private string groupName;

	private IEnumerator sourceData;

	private Type itemType;

	private int itemCount;

	/// <summary>
	/// -1 means before the first row, so NextRow must be called once before the first cell read.
	/// </summary>
	private int currentIndex = -1;

	int IRowsEnumerator.CurrentRowIndex
	{
		get
		{
			return this.currentIndex;
		}
	}

	int IRowsEnumerator.RowsCount
	{
		get
		{
			if (this.table != null)
			{
				return this.table.Rows.Count;
			}
			// In single-row mode itemCount stays 0, so a row with at least one value counts as one
			// row and a row with an empty ItemArray gives zero rows.
			if (this.itemCount == 0 && this.row != null && this.row.ItemArray != null && this.row.ItemArray.Length > 0)
			{
				return 1;
			}
			return this.itemCount;
		}
	}

	string IRowsEnumerator.TableName
	{
		get
		{
			if (this.table != null)
			{
				return this.table.TableName;
			}
			return this.groupName;
		}
	}

	bool IRowsEnumerator.IsEnd
	{
		get
		{
			return this.currentIndex >= ((IRowsEnumerator)this).RowsCount;
		}
	}

	bool IRowsEnumerator.IsLast
	{
		get
		{
			// With zero rows RowsCount - 1 is -1, so IsLast is already true before any NextRow
			// call.
			return this.currentIndex >= (((IRowsEnumerator)this).RowsCount - 1);
		}
	}

	string[] IRowsEnumerator.ColumnNames
	{
		get
		{
			return this.columnNames;
		}
	}

	protected object GetCurrentItem()
	{
		if (this.currentIndex >= ((IRowsEnumerator)this).RowsCount)
		{
			return null;
		}
		if (this.sourceData != null)
		{
			// The enumerator is rewound and stepped currentIndex + 1 times on every call, so
			// reading row 2 takes three MoveNext calls, and GetCellValue repeats this up to three
			// times per cell.
			this.sourceData.Reset();
			for (int i = 0; i <= this.currentIndex; i++)
			{
				this.sourceData.MoveNext();
			}
			return this.sourceData.Current;
		}
		if (this.table != null)
		{
			return this.table.Rows[this.currentIndex];
		}
		// Only single-row mode reaches here, and then RowsCount is at most 1, so the index can
		// only be 0.
		return this.row;
	}

	public DataRowsEnumerator(DataTable A_0)
	{
		this.table = A_0;
		this.InitColumnNames(this.table);
	}

	public DataRowsEnumerator(DataRow A_0)
	{
		this.row = A_0;
		this.InitColumnNames(A_0.Table);
	}

	public DataRowsEnumerator(MailMergeDataTable A_0)
	{
		this.groupName = A_0.GroupName;
		// Moving onto the first item lets its runtime type supply the column names. If reading it
		// fails, the catch leaves itemType and columnNames null, and GetCellValue then uses each
		// item's own type.
		A_0.SourceData.Reset();
		A_0.SourceData.MoveNext();
		this.sourceData = A_0.SourceData;
		try
		{
			this.itemType = this.sourceData.Current.GetType();
			this.InitColumnNames(this.sourceData);
		}
		catch
		{
			this.itemType = null;
			this.columnNames = null;
		}
		// CountItems makes a full pass and rewinds afterwards, so the source must support Reset.
		this.CountItems();
	}

	public void Reset()
	{
		this.currentIndex = -1;
	}

	public bool NextRow()
	{
		// The index stops growing at RowsCount. With 2 rows the calls go -1→0 (true), 0→1 (true),
		// 1→2 (false), and later calls stay at 2 and keep returning false.
		if (this.currentIndex < ((IRowsEnumerator)this).RowsCount)
		{
			this.currentIndex++;
		}
		return !((IRowsEnumerator)this).IsEnd;
	}

	public object GetCellValue(string A_0)
	{
		if (this.GetCurrentItem() is DataRow)
		{
			return (this.GetCurrentItem() as DataRow)[A_0];
		}
		if (this.GetCurrentItem() == null)
		{
			return null;
		}
		// Names are matched by exact, case-sensitive comparison and the first match wins. A name
		// with no matching property returns null.
		PropertyInfo[] array = (this.itemType ?? this.GetCurrentItem().GetType()).GetProperties();
		for (int i = 0; i < array.Length; i++)
		{
			PropertyInfo propertyInfo = array[i];
			if (propertyInfo.Name == A_0)
			{
				return propertyInfo.GetValue(this.GetCurrentItem(), null);
			}
		}
		return null;
	}

	private void InitColumnNames(DataTable A_0)
	{
		this.columnNames = new string[A_0.Columns.Count];
		for (int i = 0; i < this.columnNames.Length; i++)
		{
			this.columnNames[i] = A_0.Columns[i].ColumnName;
		}
	}

	/// <summary>
	/// This needs itemType to be set first. A null itemType throws here, and the constructor's
	/// catch handles it.
	/// </summary>
	private void InitColumnNames(IEnumerator A_0)
	{
		List<string> list = new List<string>();
		PropertyInfo[] array = this.itemType.GetProperties();
		for (int i = 0; i < array.Length; i++)
		{
			list.Add(array[i].Name);
		}
		this.columnNames = list.ToArray();
	}

	private void CountItems()
	{
		this.sourceData.Reset();
		while (this.sourceData.MoveNext())
		{
			this.itemCount++;
		}
		this.sourceData.Reset();
	}

}

class PageItem
{

	private int index;

	private SizeF[] sizes;

	private Image picture;

	private List<Dictionary<string, Anchor>> cells;

	private List<Dictionary<string, RectangleF>> bounds;

	private int level;

	private ItemList owner;

	public int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	public SizeF[] Sizes
	{
		get
		{
			return this.sizes;
		}
		set
		{
			this.sizes = value;
		}
	}

	public Image Picture
	{
		get
		{
			return this.picture;
		}
		set
		{
			this.picture = value;
		}
	}

	public List<Dictionary<string, Anchor>> Cells
	{
		get
		{
			return this.cells;
		}
		set
		{
			this.cells = value;
		}
	}

	public List<Dictionary<string, RectangleF>> Bounds
	{
		get
		{
			return this.bounds;
		}
		set
		{
			this.bounds = value;
		}
	}

	public int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	public ItemList Owner
	{
		get
		{
			return this.owner;
		}
		set
		{
			this.owner = value;
		}
	}

	public PageItem()
	{
	}
}

// Outline-tree node (name, title, depth, child list); named apart from the layout engine's laid-out LayoutNode.
class OutlineTreeNode
{

	private string name;

	private string title;

	private bool isVisible;

	private int depth;

	private bool isSelected;

	private OutlineTreeNode parent;

	private RectangleF bounds = default(RectangleF);

	private List<OutlineTreeNode> children = new List<OutlineTreeNode>();

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public string Title
	{
		get
		{
			return this.title;
		}
		set
		{
			this.title = value;
		}
	}

	public OutlineTreeNode Parent
	{
		get
		{
			return this.parent;
		}
		set
		{
			this.parent = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public List<OutlineTreeNode> Children
	{
		get
		{
			return this.children;
		}
	}

	public RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
		set
		{
			this.bounds = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
		}
	}

	public int Depth
	{
		get
		{
			return this.depth;
		}
		set
		{
			this.depth = value;
		}
	}

	public bool TryAddChild(OutlineTreeNode A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		// Parent is assigned before the duplicate check, so adding an existing child again returns
		// false without creating a second entry. Depth is not set here.
		A_0.Parent = this;
		if (this.Children.Contains(A_0))
		{
			return false;
		}
		this.Children.Add(A_0);
		return true;
	}

	public OutlineTreeNode()
	{
	}
}
