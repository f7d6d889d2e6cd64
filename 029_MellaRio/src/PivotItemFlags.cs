/*
 * Plain mutable holder for one pivot item's state: eight boolean flags, a caption and an item
 * type. Each property reads and writes its own backing field directly, with no checks and no link
 * between the flags.
 */
using System;
using MellaRio;

/// <summary>
/// Flags of a pivot table item.
/// </summary>
internal class PivotItemFlags
{
	private bool isHidden;
	private bool isExpanded;
	private bool showDetails;
	private bool hasSubtotal;
	private bool isDataItem;
	private bool isSelected;
	private string caption;
	private bool isFiltered;
	/// <summary>
	/// This is the only field with a non-default start. A new item counts as visible, while every
	/// other flag starts false, the caption starts null and the item type takes its default value.
	/// </summary>
	private bool isVisible = true;
	private PivotItemType itemType;

	public bool IsHidden2
	{
		get { return this.isHidden; }
		set { this.isHidden = value; }
	}

	public bool IsExpanded2
	{
		get { return this.isExpanded; }
		set { this.isExpanded = value; }
	}

	public bool ShowDetails2
	{
		get { return this.showDetails; }
		set { this.showDetails = value; }
	}

	public bool HasSubtotal2
	{
		get { return this.hasSubtotal; }
		set { this.hasSubtotal = value; }
	}

	public bool IsDataItem2
	{
		get { return this.isDataItem; }
		set { this.isDataItem = value; }
	}

	public bool IsSelected2
	{
		get { return this.isSelected; }
		set { this.isSelected = value; }
	}

	public string Caption2
	{
		get { return this.caption; }
		set { this.caption = value; }
	}

	public bool IsFiltered2
	{
		get { return this.isFiltered; }
		set { this.isFiltered = value; }
	}

	public bool IsVisible2
	{
		get { return this.isVisible; }
		set { this.isVisible = value; }
	}

	public PivotItemType ItemType2
	{
		get { return this.itemType; }
		set { this.itemType = value; }
	}
}
