/*
 * Keeps nested saved graphics states, with a root state that Current returns while none has been
 * pushed. RestoreTo unwinds the stack down to a chosen state and restores each state it pops.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;

class GraphicsStateStack
{
	private GraphicsStateData rootState;

	internal Stack<GraphicsStateData> StateStack = new Stack<GraphicsStateData>();

	public int GetDepth()
	{
		return StateStack.Count;
	}

	public GraphicsStateStack(Canvas2 canvas)
	{
		rootState = new GraphicsStateData(canvas);
	}

	public void Push(GraphicsStateData state)
	{
		StateStack.Push(state);
		state.Reset();
	}

	/// <summary>
	/// Pops states from the top down to and including the given one, calling RestoreState on each,
	/// and returns how many were popped. With A, B and C pushed in that order, RestoreTo(A) pops C,
	/// B and A and returns 3. It throws if the state is not on the stack or is already restored.
	/// </summary>
	public int RestoreTo(GraphicsStateData state)
	{
		int stringKey = 3;
		if (!StateStack.Contains(state))
		{
			throw new ArgumentException(LookUpTableFPInterp.b("魯龺", stringKey), LookUpTableFPInterp.b("魯龺", stringKey));
		}
		if (state.Restored)
		{
			string value = LookUpTableFPInterp.b("觫", stringKey);
			string value2 = LookUpTableFPInterp.b("魯龺", stringKey);
			throw new ArgumentException(value, value2);
		}
		int count = 1;
		GraphicsStateData item = StateStack.Pop();
		item.RestoreState();
		while (item != state)
		{
			count++;
			state.Restored = true;
			item = StateStack.Pop();
			item.RestoreState();
		}
		state.SetPathStack(new Stack<PathGeometry>());
		state.Restored = true;
		return count;
	}

	public GraphicsStateData Current
	{
		get
		{
			if (StateStack.Count != 0)
			{
				return StateStack.Peek();
			}
			return rootState;
		}
	}
}
