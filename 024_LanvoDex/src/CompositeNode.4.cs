/*
 * Groups layout elements into one node whose bounds, location, origin, font and size ratio come
 * from its members and are cached. Add marks the node dirty, and each cached getter runs
 * Recalculate first when it is dirty. The node is its own non-generic enumerator over the element
 * collection, and GetEnumerator resets and returns this same object, so a nested foreach,
 * including those inside Recalculate and Spacing, restarts the shared position. A separate
 * iterator field serves IElementIterator.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class CompositeNode : PageNode, IEnumerator, IElementIterator, IEnumerable
{
	internal CompositeNode()
	{
		this.elements = new LayoutElementCollection();
	}

	internal CompositeNode(LayoutElement element) : this()
	{
		this.Add(element);
	}

	internal virtual void AddRange(CompositeNode nodes)
	{
		foreach (object obj in nodes)
		{
			LayoutElement element = (LayoutElement)obj;
			this.Add(element);
		}
	}

	/// <summary>
	/// Contains skips duplicates, so re-adding an element neither grows the collection nor
	/// invalidates the cached values.
	/// </summary>
	internal void Add(LayoutElement element)
	{
		if (!this.elements.Contains(element))
		{
			this.elements.Add(element);
			this.Invalidate();
		}
	}

	internal override void Accept(NodeVisitor visitor)
	{
	}

	/// <summary>
	/// Only marks the cache stale; the work waits until a getter reads a derived value.
	/// </summary>
	internal override void Invalidate()
	{
		this.isDirty = true;
		base.Invalidate();
	}

	public override void Reset()
	{
		this.enumerator = ((IEnumerable)this.elements).GetEnumerator();
	}

	void IEnumerator.Reset()
	{
		((PageNode)this).Reset();
	}

	public override bool MoveNext()
	{
		return this.enumerator.MoveNext();
	}

	bool IEnumerator.MoveNext()
	{
		return ((PageNode)this).MoveNext();
	}

	/// <summary>
	/// Returns this node rather than a fresh object, after Reset points it at a new collection
	/// enumerator.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	/// <summary>
	/// First must run before IsDone, Next or CurrentItem, since it creates the iterator they use.
	/// </summary>
	void IElementIterator.First()
	{
		this.iterator = this.elements.CreateIterator();
		this.iterator.First();
	}

	bool IElementIterator.IsDone()
	{
		return this.iterator.IsDone();
	}

	bool IElementIterator.Next()
	{
		return this.iterator.Next();
	}

	private void Recalculate()
	{
		// The flag is cleared before any work, so reading Bounds below returns the field just set
		// instead of re-entering Recalculate.
		this.isDirty = false;
		this.elements.Sort(PageElementSortDimensionEnum.Default, false);
		this.bounds = this.ComputeBounds();
		this.sizeRatio = NodeMetrics.GetSizeRatio((IEnumerable)this, this.Bounds.Width, this.Bounds.Height);
		this.fontSize = NodeMetrics.GetFontSize((IEnumerable)this);
		this.origin = NodeMetrics.GetOrigin((IEnumerable)this);
		this.fontStyle = NodeMetrics.GetFontStyle((IEnumerable)this);
		this.location = default(PointF);
		// Each pass overwrites location, so it ends as the Location of the last element in sorted
		// order, or the default point when there are no elements.
		foreach (object obj in (IEnumerable)this)
		{
			LayoutElement element = (LayoutElement)obj;
			this.location = element.Node.Location;
		}
	}

	private RectangleF ComputeBounds()
	{
		RectangleF result = default(RectangleF);
		foreach (object obj in this.elements)
		{
			LayoutElement element = (LayoutElement)obj;
			// The first rectangle seeds the union; for example (0,0,10,5) and (20,0,10,5) give
			// (0,0,30,5). A seed with zero width or height also counts as empty, so the next
			// rectangle replaces it.
			if (result.IsEmpty)
			{
				result = element.Node.Bounds;
			}
			else
			{
				result = RectangleF.Union(result, element.Node.Bounds);
			}
		}
		return result;
	}

	/// <summary>
	/// Built anew on each call, not cached: sorts the elements and joins their text with no
	/// separator.
	/// </summary>
	private string BuildText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		this.elements.Sort(PageElementSortDimensionEnum.Default, false);
		foreach (object obj in this.elements)
		{
			LayoutElement element = (LayoutElement)obj;
			stringBuilder.Append(element.Node.Text);
		}
		return stringBuilder.ToString();
	}

	internal override PointF Location
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.location;
		}
		set
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("喘㐆哘刚洶&౼橤椦椨渪榬栮渰⡲⁴⡢਄", 18));
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.bounds;
		}
	}

	internal override RectangleF ClipBounds
	{
		get
		{
			return Rectangle.Empty;
		}
		set
		{
		}
	}

	internal override string Text
	{
		get
		{
			return this.BuildText();
		}
	}

	internal override PointF Origin
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.origin;
		}
	}

	internal override float FontSize
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.fontSize;
		}
	}

	internal override FontStyle FontStyle
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.fontStyle;
		}
	}

	internal override float SizeRatio
	{
		get
		{
			if (this.isDirty)
			{
				this.Recalculate();
			}
			return this.sizeRatio;
		}
	}

	internal override float Spacing
	{
		get
		{
			// Guards the division below; for spacings 2 and 4 the result is 3.
			if (this.ElementCount == 0)
			{
				return 0f;
			}
			float num = 0f;
			foreach (object obj in this)
			{
				LayoutElement element = (LayoutElement)obj;
				num += element.Node.Spacing;
			}
			return num / (float)this.ElementCount;
		}
	}

	public override object Current
	{
		get
		{
			return this.enumerator.Current;
		}
	}

	LayoutElement IElementIterator.CurrentItem
	{
		get
		{
			return this.iterator.CurrentItem;
		}
	}

	internal int ElementCount
	{
		get
		{
			return this.elements.Count;
		}
	}

	internal override bool IsComposite
	{
		get
		{
			return true;
		}
	}

	internal override bool IsSimple
	{
		get
		{
			throw new InvalidOperationException("CompositeNode.Location setter is unavailable now.");
		}
	}

	private bool isDirty;

	private RectangleF bounds;

	private float fontSize;

	private LayoutElementCollection elements;

	private float sizeRatio;

	private FontStyle fontStyle;

	private PointF origin;

	private PointF location;

	private IEnumerator enumerator;

	private IElementIterator iterator;
}
