/*
 * Holds a priority number and a text label, each read and written through a plain property.
 */
using System.Runtime.CompilerServices;

internal class ItemInfo
{
	private int priority;
	private string label;

	internal int Priority
	{
		get
		{
			return this.priority;
		}
		set
		{
			this.priority = value;
		}
	}

	internal string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}
}
