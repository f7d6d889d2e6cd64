/*
 * Holds a break's kind and its clear setting, each starting as NullValue until its setter runs,
 * and exposes both as child nodes.
 */
using LanvoDex.Actions;
using System.Collections;
using System.ComponentModel;

internal class BreakOptions : PropertyBase
{
	/// <summary>
	/// Each member's Description attribute carries its text form, and NullValue marks an unset
	/// choice.
	/// </summary>
	internal enum WbrType
	{
		[Description("page")]
		Page,
		[Description("column")]
		Column,
		[Description("text-wrapping")]
		TextWrapping,
		[Description("null value")]
		NullValue
	}

	internal enum WbrClearType
	{
		[Description("none")]
		None,
		[Description("left")]
		Left,
		[Description("right")]
		Right,
		[Description("all")]
		All,
		[Description("null value")]
		NullValue
	}

	private WbrType wrapping = WbrType.NullValue;

	private WbrClearType clearing = WbrClearType.NullValue;

	public WbrType GetWrapping()
	{
		return wrapping;
	}

	public void SetWrapping(WbrType value)
	{
		wrapping = value;
	}

	public WbrClearType GetClearing()
	{
		return clearing;
	}

	public void SetClearing(WbrClearType value)
	{
		clearing = value;
	}

	/// <summary>
	/// Builds exactly two nodes, break kind first and clearing second, each holding the field's
	/// current value, which may still be NullValue.
	/// </summary>
	public ChildNode[] GetChildNodes()
	{
		int key = 14;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), wrapping));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", key), clearing));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	/// <summary>
	/// Always returns an empty array, never null.
	/// </summary>
	public NamedActionItem[] GetNoItems()
	{
		return new NamedActionItem[0];
	}
}
