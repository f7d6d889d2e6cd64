/*
 * A BaseComponent subclass that adds no members or behaviour of its own.
 */
using System.Drawing.Drawing2D;

internal class EmptyPresenter : BaseComponent
{
	public EmptyPresenter()
	{
	}
}
