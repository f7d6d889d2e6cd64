/// <summary>
/// Holds six border specifications: one for each outer edge of a table, plus the inside horizontal
/// and inside vertical lines. They sit behind plain get/set pairs with no checks, so any of them
/// may be null. GetChildNodes exposes them as child nodes in a fixed order, while GetSubElements
/// contributes none.
/// </summary>
internal class BorderSet : ActionBase4
{
	private BorderSpec top;

	private BorderSpec left;

	private BorderSpec bottom;

	private BorderSpec right;

	private BorderSpec insideHorizontal;

	private BorderSpec insideVertical;

	public BorderSpec GetTop()
	{
		return top;
	}

	public void SetTop(BorderSpec border)
	{
		top = border;
	}

	public BorderSpec GetLeft()
	{
		return left;
	}

	public void SetLeft(BorderSpec border)
	{
		left = border;
	}

	public BorderSpec GetBottom()
	{
		return bottom;
	}

	public void SetBottom(BorderSpec border)
	{
		bottom = border;
	}

	public BorderSpec GetRight()
	{
		return right;
	}

	public void SetRight(BorderSpec border)
	{
		right = border;
	}

	public BorderSpec GetInsideHorizontal()
	{
		return insideHorizontal;
	}

	public void SetInsideHorizontal(BorderSpec border)
	{
		insideHorizontal = border;
	}

	public BorderSpec GetInsideVertical()
	{
		return insideVertical;
	}

	public void SetInsideVertical(BorderSpec border)
	{
		insideVertical = border;
	}

	public ChildNode[] GetChildNodes()
	{
		// Builds the six nodes in the order top, left, bottom, right, inside horizontal, inside
		// vertical, each with the same label. A null field is not skipped; it gives a node with a
		// null owner.
		return (ChildNode[])new System.Collections.ArrayList
		{
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("䙝噟歡息哣啥內", 18), (ActionOwner)top),
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("䙝噟歡息哣啥內", 18), (ActionOwner)left),
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("䙝噟歡息哣啥內", 18), (ActionOwner)bottom),
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("䙝噟歡息哣啥內", 18), (ActionOwner)right),
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("䙝噟歡息哣啥內", 18), (ActionOwner)insideHorizontal),
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("䙝噟歡息哣啥內", 18), (ActionOwner)insideVertical)
		}.ToArray(typeof(ChildNode));
	}

	public FormField[] GetSubElements()
	{
		return new FormField[0];
	}
}
