/*
 * Records one piece of text placed at a point, with an index and a Handled flag. Accept dispatches
 * to the visitor's overload for this type.
 */
using System.Drawing;



internal class PositionedText : DrawingElement {
	private readonly int index;

	private readonly string text;

	private PointF position = PointF.Empty;

	/// <summary>
	/// Starts false and changes only through the Handled setter.
	/// </summary>
	private bool handled;

	public PositionedText(PointF position, int index, string text)
	{
		this.position = position;
		this.index = index;
		this.text = text;
	}

	public PointF Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	public bool Handled
	{
		get
		{
			return handled;
		}
		set
		{
			handled = value;
		}
	}

	public override void Accept(DrawingVisitor visitor)
	{
		visitor.Visit(this);
	}
}
