/*
 * Keeps a stack of GraphicsState3 values in which each Push stores the current top combined with
 * the new transform by LockAndCombine.
 */
#region Using directives

using System.Collections;
using System.Drawing;

#endregion

internal class GraphicsStateStack
{
	#region Fields

	private readonly Stack _stack = new Stack();

	#endregion

	#region Ctors

	#endregion

	#region Properties

	/// <summary>
	/// An empty stack yields a new default state on every read, so changes made to it are not kept;
	/// Pop on an empty stack does nothing.
	/// </summary>
	public GraphicsState3 Current
	{
		get
		{
			return _stack.Count == 0 ? new GraphicsState3() : ((GraphicsState3) _stack.Peek());
		}
	}

	#endregion

	#region Methods

	public void Push (TransformData transform)
	{
		var mergedState = Current.LockAndCombine (transform);
		this._stack.Push (mergedState);
	}

	public void Pop ()
	{
		if (this._stack.Count > 0)
		{
			this._stack.Pop();
		}
	}

	public BoundingBox GetBounds (RectangleF bounds)
	{
		var state = Current;
		var transform = state.GetTransform();
		var baseTransform = state.GetBaseTransform();
		return new BoundingBox (transform, baseTransform);
	}

	#endregion
}
