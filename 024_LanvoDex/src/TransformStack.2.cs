internal class TransformStack
{
	private readonly System.Collections.Stack states = new System.Collections.Stack();

	public TransformState Current
	{
		get
		{
			// With nothing pushed, a new default state is returned each time and is never stored
			// on the stack.
			if (states.Count == 0)
			{
				return new TransformState();
			}
			return (TransformState)states.Peek();
		}
	}

	public void PushTransform(Transform A_0)
	{
		// Each new state is derived from the current top, or from a default when the stack is
		// empty.
		TransformState state = Current.aguh(A_0);
		states.Push(state);
	}

	public void Reset()
	{
		// Removes only the most recent state; an empty stack is left unchanged.
		if (states.Count > 0)
		{
			states.Pop();
		}
	}

	public BoundsPair ToCorners(System.Drawing.RectangleF A_0)
	{
		TransformState state = Current;
		TransformMatrix first = state.aguj();
		TransformMatrix second = state.agug();
		return new BoundsPair(first, second);
	}
}
