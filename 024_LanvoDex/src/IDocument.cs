/*
 * Holds a node's child list, enabled flag and level, and joins visiting by passing itself to
 * ContentWriter3.Visit.
 */
using System.Collections;

internal class IDocument : IVisitorTarget
{
	private System.Collections.ArrayList children = new System.Collections.ArrayList();
	private bool isEnabled;

	private short level;

	/// <summary>
	/// Returns the list itself, so callers change the children directly.
	/// </summary>
	public System.Collections.ArrayList Children()
	{
		return this.children;
	}

	public bool IsEnabled()
	{
		return this.isEnabled;
	}

	public void IsEnabled(bool A_0)
	{
		this.isEnabled = A_0;
	}

	public short Level()
	{
		return this.level;
	}

	public void Level(short A_0)
	{
		this.level = A_0;
	}

	public void Accept(ContentWriter3 A_0)
	{
		A_0.Visit(this);
	}
}
