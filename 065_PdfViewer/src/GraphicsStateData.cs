/*
 * Tracks how many transforms and paths one saved graphics state has pushed onto shared stacks, so
 * that RestoreState can pop that many back off. The transform stack and the pushed-path count are
 * static, so every instance shares them. Each instance keeps its own transform count and its own
 * path stack reference.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Spire.PdfViewer.SL.Graphics;

class GraphicsStateData
{
	internal static Stack<Transform> TransformStack;

	internal Stack<PathGeometry> PathStack = new Stack<PathGeometry>();

	private Matrix matrix;

	internal bool Restored;

	private int pushedTransformCount;

	/// <summary>
	/// This count is static: PushPath on any instance raises it, and RestoreState on any instance
	/// pops that many paths and then zeroes it.
	/// </summary>
	private static int pushedPathCount;

	private int savedPathCount;

	internal Canvas2 Context;

	internal WPFGraphicsState GraphicsState;

	internal Stack<Transform> GetTransformStack()
	{
		return TransformStack;
	}

	internal void SetTransformStack(Stack<Transform> transformStack)
	{
		TransformStack = transformStack;
	}

	internal Stack<PathGeometry> GetPathStack()
	{
		return PathStack;
	}

	internal void SetPathStack(Stack<PathGeometry> pathStack)
	{
		PathStack = pathStack;
	}

	public Matrix GetMatrix()
	{
		return matrix;
	}

	public void SetMatrix(Matrix value)
	{
		matrix = value;
	}

	public GraphicsStateData(Canvas2 context)
	{
		Context = context;
	}

	/// <summary>
	/// Takes the path stack of context.atd.Current instead of creating a new one, and links the
	/// graphics state back to this instance.
	/// </summary>
	public GraphicsStateData(Canvas2 context, WPFGraphicsState graphicsState)
	{
		Context = context;
		GraphicsState = graphicsState;
		PathStack = context.atd.Current.GetPathStack();
		graphicsState.StateData = this;
	}

	public GraphicsStateData(Canvas2 context, GraphicsStateOwner owner)
	{
		Context = context;
		owner.State = this;
	}

	public void Reset()
	{
	}

	public void RestoreState()
	{
		Restored = true;
		for (int i = 0; i < pushedTransformCount; i++)
		{
			TransformStack.Pop();
		}
		pushedTransformCount = 0;
		// Stack.Pop throws InvalidOperationException on an empty stack. The exception is caught so
		// the loop still finishes and the counters below still reset.
		for (int j = 0; j < pushedPathCount; j++)
		{
			try
			{
				PathStack.Pop();
			}
			catch
			{
			}
		}
		pushedPathCount = 0;
		savedPathCount = 0;
	}

	public void PushTransform(MatrixTransform transform)
	{
		TransformStack.Push(transform);
		pushedTransformCount++;
	}

	public void PushPath(PathGeometry path)
	{
		PathStack.Push(path);
		savedPathCount++;
		pushedPathCount++;
	}

	internal int GetPathDepth()
	{
		return pushedPathCount;
	}

	internal int GetSavedPathCount()
	{
		return savedPathCount;
	}

	static GraphicsStateData()
	{
		TransformStack = new Stack<Transform>();
	}
}
