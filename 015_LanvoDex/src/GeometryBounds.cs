/*
 * Holds a mutable list of child items and six independent float measures (left, top, right,
 * bottom, width, height), each with its own get and set pair. Accept passes the object itself to
 * the visitor.
 */
using System.Collections;

internal class GeometryBounds : IListenerRegistry
{
	/// <summary>
	/// GetChildItems hands out this live list, so callers add and remove items in place.
	/// </summary>
	private ArrayList childItems = new ArrayList();

	private float left;

	private float top;

	private float right;

	private float bottom;

	/// <summary>
	/// Width and height are stored apart from the edges: setting left or right never updates width,
	/// nor top or bottom height, so callers keep them consistent.
	/// </summary>
	private float width;

	private float height;

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList GetChildItems()
	{
		return childItems;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetLeft()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLeft(float value)
	{
		left = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetTop()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTop(float value)
	{
		top = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetRight()
	{
		return right;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRight(float value)
	{
		right = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetBottom()
	{
		return bottom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBottom(float value)
	{
		bottom = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetWidth()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWidth(float value)
	{
		width = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetHeight()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHeight(float value)
	{
		height = value;
	}

	public void Accept(Visitor visitor)
	{
		visitor.Visit(this);
	}
}
