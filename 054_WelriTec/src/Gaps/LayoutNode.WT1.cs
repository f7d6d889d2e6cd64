// Core of the laid-out node (widget) of the FontResolver page renderer: laid-out item, children, bounds, parent.
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// One laid-out item: the document item it shows (iua), the nodes laid out inside it (iub: lines of a
/// paragraph, runs of a line, rows of a table ...), its bounds on the page (itw/isl) and the node it
/// sits in (ity; set by LayoutNode.3 SetParent). The other parts of the class (LayoutNode.cs, .2, .3, .4, .6) justify lines, move nodes, fit header,
/// footer and frame bounds and draw the node over these members.
/// </summary>
internal partial class LayoutNode : IDisposable
{
	private IHasIdentity contentNode;

	private LayoutNodeCollection children;

	private RectangleF bounds;

	private LayoutNode parent;

	internal LayoutNode()
	{
	}

	internal LayoutNode(IHasIdentity item)
	{
		this.contentNode = item;
	}

	internal IHasIdentity iua()
	{
		return this.contentNode;
	}

	internal LayoutNodeCollection iub()
	{
		if (this.children == null)
		{
			this.children = new LayoutNodeCollection(this);
		}
		return this.children;
	}

	internal RectangleF itw()
	{
		return this.bounds;
	}

	internal void isl(RectangleF value)
	{
		this.bounds = value;
	}

	internal LayoutNode ity()
	{
		return this.parent;
	}

	// The same members under the names the other layout passes call them by.
	internal IHasIdentity GetElement()
	{
		return this.iua();
	}

	internal LayoutNodeCollection GetChildren()
	{
		return this.iub();
	}

	internal LayoutNode GetParent()
	{
		return this.ity();
	}

	internal LayoutNodeCollection Children()
	{
		return this.iub();
	}

	internal IHasIdentity GetModel()
	{
		return this.iua();
	}

	internal IHasIdentity GetSource()
	{
		return this.iua();
	}

	internal IHasIdentity GetItem()
	{
		return this.iua();
	}

	internal IHasIdentity GetObject()
	{
		return this.iua();
	}

	internal IHasIdentity GetContent()
	{
		return this.iua();
	}

	internal RectangleF GetBounds()
	{
		return this.itw();
	}

	internal RectangleF GetClientBounds()
	{
		return this.itw();
	}

	internal void SetBounds(RectangleF value)
	{
		this.isl(value);
	}

	// The body layouter's names: gbv the laid-out item, gba the children, gbu the bounds.
	internal IHasIdentity gbv()
	{
		return this.iua();
	}

	internal LayoutNodeCollection gba()
	{
		return this.iub();
	}

	internal RectangleF gbu()
	{
		return this.itw();
	}

	// Text of a field result or page number the node shows, and the spacing a justified line spreads over its spaces.
	private string text;

	private int spaceCount;

	private float spaceWidth;

	private float extraWidth;

	internal string GetText()
	{
		return this.text;
	}

	internal void SetText(string value)
	{
		this.text = value;
	}

	internal int GetSpaceCount()
	{
		return this.spaceCount;
	}

	internal void SetSpaceCount(int value)
	{
		this.spaceCount = value;
	}

	internal float GetSpaceWidth()
	{
		return this.spaceWidth;
	}

	// Stored as a magnitude, as LayoutBlock's twin (AbsoluteOffset) stores it: the scaling pass hands a shrink in as a negative width.
	internal void SetSpaceWidth(float value)
	{
		this.spaceWidth = Math.Abs(value);
	}

	internal float GetExtraWidth()
	{
		return this.extraWidth;
	}

	internal void SetExtraWidth(float value)
	{
		this.extraWidth = value;
	}

	public void Dispose()
	{
		if (this.children != null)
		{
			foreach (LayoutNode child in this.children)
			{
				child.Dispose();
			}
			this.children.Clear();
		}
		this.contentNode = null;
		this.parent = null;
	}
}

/// <summary>
/// The child nodes of a laid-out node, in layout order; a node added here gets the owner as its parent. The node lists of a
/// page (PageLayoutCalculator) have the page instead, and a node added to them gets it as its page (LayoutNode.itz).
/// </summary>
internal class LayoutNodeCollection : List<LayoutNode>
{
	private readonly LayoutNode owner;

	private readonly PageLayoutCalculator page;

	internal LayoutNodeCollection()
	{
	}

	internal LayoutNodeCollection(LayoutNode owner)
	{
		this.owner = owner;
	}

	internal LayoutNodeCollection(PageLayoutCalculator page)
	{
		this.page = page;
	}

	internal LayoutNode iuu(int index)
	{
		return this[index];
	}

	internal void iuu(LayoutNode node)
	{
		this.ius(node);
	}

	internal void ius(LayoutNode node)
	{
		if (this.owner != null)
		{
			node.SetParent(this.owner);
		}
		if (this.page != null)
		{
			node.SetHost(this.page);
		}
		base.Add(node);
	}

	internal void iut(LayoutNode node)
	{
		base.Remove(node);
	}

	// Last node, or null when there is none (the paginator measures the footnote stack from its first top to this
	// node's bottom; twin ParagraphLayouter.21 Children().GetLast()).
	internal LayoutNode iuq()
	{
		return this.GetLast();
	}

	// Empties the list (twin ChildItemList.ClearItems in LayoutBlock.8 ResetLayout).
	internal void iuv()
	{
		this.Clear();
	}

	// Adds a node with the owner as its parent (the paginator's name for ius).
	internal void AddNode(LayoutNode node)
	{
		this.ius(node);
	}

	// The same members under the names the other layout passes call them by (ᜀ: the cj/ck renderings, as on ChildItemList).
	internal LayoutNode ᜀ(int index)
	{
		return this[index];
	}

	internal LayoutNode ItemAt(int index)
	{
		return this[index];
	}

	internal LayoutNode GetItem(int index)
	{
		return this[index];
	}

	internal LayoutNode GetAt(int index)
	{
		return this[index];
	}

	internal LayoutNode GetNode(int index)
	{
		return this[index];
	}

	internal LayoutNode GetChild(int index)
	{
		return this[index];
	}

	internal LayoutNode GetLast()
	{
		return this.Count > 0 ? this[this.Count - 1] : null;
	}

	internal LayoutNode LastItem()
	{
		return this.GetLast();
	}

	internal LayoutNode FirstItem()
	{
		return this.Count > 0 ? this[0] : null;
	}
}
