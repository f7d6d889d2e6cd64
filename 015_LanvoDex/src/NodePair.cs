/*
 * Holds two ArgbColor values, left and right, that can never be null. The constructor goes through
 * the setters, so a null is rejected with ArgumentNullException both at construction and on later
 * changes.
 */
using System;
using LanvoDex.Actions;

internal class NodePair
{
	private ArgbColor right;

	private ArgbColor left;

	public NodePair(ArgbColor left, ArgbColor right)
	{
		SetLeft(left);
		SetRight(right);
	}

	public ArgbColor Left()
	{
		return left;
	}

	public void SetLeft(ArgbColor value)
	{
		// Because of this guard, Left() and Right() never return null once the object is
		// constructed.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 0));
		}
		left = value;
	}

	public ArgbColor Right()
	{
		return right;
	}

	public void SetRight(ArgbColor value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 18));
		}
		right = value;
	}
}
