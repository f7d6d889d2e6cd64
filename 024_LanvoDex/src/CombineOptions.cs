/*
 * Builds the attribute list and the child list for a combine element: five named attributes and no
 * children, exposed through ElementBase by explicit implementations that forward to the public
 * methods. Attribute names come from PdfNamedAction.ResolveString, and both enum fields start at
 * NullValue.
 */
using System.Collections;

internal class CombineOptions : ElementBase
{
	private MergeSpan mergeSpan;
        public  ElementAttribute[] BuildItems()
	{
		ArrayList items;
		int key = 6;
		while (true) { items = new ArrayList();
		// Each attribute pairs a name resolved with key 6 and the current field value, in the
		// order merge span, combine type, brackets type, first margin, second margin.
		items.Add(new ElementAttribute(LanvoDex.Actions.PdfNamedAction.ResolveString("", key), this.mergeSpan));
		items.Add(new ElementAttribute(LanvoDex.Actions.PdfNamedAction.ResolveString("", key), this.combineType));
		items.Add(new ElementAttribute(LanvoDex.Actions.PdfNamedAction.ResolveString("", key), this.bracketsType));
		items.Add(new ElementAttribute(LanvoDex.Actions.PdfNamedAction.ResolveString("", key), this.firstMargin));
		items.Add(new ElementAttribute(LanvoDex.Actions.PdfNamedAction.ResolveString("", key), this.secondMargin));
		// Passing the element type to ToArray yields an ElementAttribute[] rather than object[],
		// so the cast succeeds.
		return (ElementAttribute[])items.ToArray(typeof(ElementAttribute));
		}
	}
	ElementAttribute[] ElementBase.GetAttributes()
	{
		return BuildItems();
	}
	public  ElementDescriptor[] GetEmptyChildren()
	{
		while (1 != 0)
		{
			// A new zero-length array is returned, never null, so callers can iterate it without a
			// null check.
			return new  ElementDescriptor[0];
		}
	}
	ElementDescriptor[] ElementBase.GetChildElements()
	{
		return GetEmptyChildren();
	}
	private WcombineType combineType = WcombineType.NullValue;
	private WcombineBracketsType bracketsType = WcombineBracketsType.NullValue;
	private CellMargin firstMargin;
	private CellMargin secondMargin;
	internal enum WcombineType
	{
		[System.ComponentModel.Description("lines")]
		Lines = 0,
		[System.ComponentModel.Description("letters")]
		Letters = 1,
		[System.ComponentModel.Description("null value")]
		NullValue = 2
	}
	internal enum WcombineBracketsType
	{
		[System.ComponentModel.Description("none")]
		None = 0,
		[System.ComponentModel.Description("round")]
		Round = 1,
		[System.ComponentModel.Description("square")]
		Square = 2,
		[System.ComponentModel.Description("angle")]
		Angle = 3,
		[System.ComponentModel.Description("curly")]
		Curly = 4,
		[System.ComponentModel.Description("null value")]
		NullValue = 5
	}
}
