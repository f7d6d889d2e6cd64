/*
 * Holds six border levels (top, left, bottom, right, inside horizontal, inside vertical) behind
 * plain get/set properties and exposes them as child nodes in that order; it has no named items.
 */
using System.Collections;
using LanvoDex.Actions;

internal class TableBorders : PropertyBase
{
	/// <summary>
	/// Any of the six may be null; GetChildNodes still adds a node for each.
	/// </summary>
	private LevelInfo top;

	private LevelInfo left;

	private LevelInfo bottom;

	private LevelInfo right;

	private LevelInfo insideH;

	private LevelInfo insideV;

	public LevelInfo Top
	{
		get
		{
			return this.top;
		}
		set
		{
			this.top = value;
		}
	}

	public LevelInfo Left
	{
		get
		{
			return this.left;
		}
		set
		{
			this.left = value;
		}
	}

	public LevelInfo Bottom
	{
		get
		{
			return this.bottom;
		}
		set
		{
			this.bottom = value;
		}
	}

	public LevelInfo Right
	{
		get
		{
			return this.right;
		}
		set
		{
			this.right = value;
		}
	}

	public LevelInfo InsideH
	{
		get
		{
			return this.insideH;
		}
		set
		{
			this.insideH = value;
		}
	}

	public LevelInfo InsideV
	{
		get
		{
			return this.insideV;
		}
		set
		{
			this.insideV = value;
		}
	}

	/// <summary>
	/// Returns six nodes in field order, wrapping the current values, including null ones.
	/// </summary>
	public ChildNode[] GetChildNodes()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 7), this.top));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 7), this.left));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 7), this.bottom));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 7), this.right));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 7), this.insideH));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", 7), this.insideV));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	/// <summary>
	/// Returns an empty array; the borders appear only as child nodes.
	/// </summary>
	public NamedActionItem[] GetChildren()
	{
		return new NamedActionItem[0];
	}
}
