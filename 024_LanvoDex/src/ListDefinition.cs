/*
 * Holds a list element's two attribute values and its child items, and exposes them through the
 * ElementBase attribute and element accessors. BuildActions pairs Owner and Number with names from
 * PdfNamedAction.DecodeString. BuildNamedItems wraps each entry of Items as a named child element.
 */
using System.Collections;
using LanvoDex.Actions;
using System.Runtime.CompilerServices;

internal class ListDefinition : ElementBase
{
	private ArrayList items = new ArrayList();

	private CellMargin owner;

	private MergeSpan number;

	public ArrayList Items
	{
		get
		{
			return this.items;
		}
	}

	public CellMargin Owner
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

	public MergeSpan Number
	{
		get
		{
			return this.number;
		}
		set
		{
			this.number = value;
		}
	}

	public NamedValue[] BuildActions()
	{
		ArrayList arrayList = new ArrayList();
		int num = 19;
		// Owner and Number are added even when null, and both names come from DecodeString with
		// the same arguments.
		arrayList.Add(new NamedValue(PdfNamedAction.DecodeString("", num), this.owner));
		arrayList.Add(new NamedValue(PdfNamedAction.DecodeString("", num), this.number));
		return (NamedValue[])arrayList.ToArray(typeof(NamedValue));
	}

	NamedValue[] ElementBase.GetAttributes()
	{
		return this.BuildActions();
	}

	public NamedElement[] BuildNamedItems()
	{
		ArrayList arrayList = new ArrayList();
		int num = 0;
		// The foreach casts each entry to DocumentField and then to ElementBase, so any other type
		// in Items throws InvalidCastException.
		foreach (DocumentField item in Items)
		{
			arrayList.Add(new NamedElement(PdfNamedAction.DecodeString("", num), (ElementBase)item));
		}
		return (NamedElement[])arrayList.ToArray(typeof(NamedElement));
	}

	NamedElement[] ElementBase.GetElements()
	{
		return this.BuildNamedItems();
	}
}
