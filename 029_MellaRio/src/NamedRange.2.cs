/*
 * Holds a name paired with a cell range and an optional label, all settable after construction;
 * the two-argument constructor leaves the label null.
 */
using System;
using MellaRio;

internal class NamedRange
{
	private string name;

	private CellRange range;

	private string label;

	public string Name
	{
		get { return this.name; }
		set { this.name = value; }
	}

	public CellRange Range
	{
		get { return this.range; }
		set { this.range = value; }
	}

	public string Label
	{
		get { return this.label; }
		set { this.label = value; }
	}

	private NamedRange()
	{
	}

	public NamedRange(
		string name, 
		CellRange range, 
		string label)
	{
		this.Name = name;
		this.Range = range;
		this.Label = label;
	}

	public NamedRange(
		string name, 
		CellRange range)
		: this(name, range, null)
	{
	}
}
