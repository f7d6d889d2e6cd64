/*
 * Counts the transforms and clips it pushes onto context.gsp so that RestoreState pops exactly
 * that many entries. Transforms also go onto a static stack shared by every scope, and
 * RestoreState pops them from it as well. The constructors that take a state or owner register
 * this scope on it through ᜀ. RestoreState resets both counts, so a second call pops nothing.
 */
using System.Windows.Media;

internal class GraphicsStateScope
{
	private Geometry clip;

	internal Geometry Clip
	{
		get { return clip; }
		set { clip = value; }
	}

	/// <summary>
	/// Static, so setting Transforms on any one scope replaces the stack for all of them.
	/// </summary>
	internal static System.Collections.Generic.Stack<System.Windows.Media.Transform> savedTransforms;

	internal System.Collections.Generic.Stack<Transform> Transforms
	{
		get { return savedTransforms; }
		set { savedTransforms = value; }
	}

	internal bool isComplete;
	private int transformCount;
	private int clipCount;
	internal RenderContext context;
	internal LanvoDex.General.Render.Graphics.WPFGraphicsState graphicsState;
	private Matrix currentMatrix = default(Matrix);

	public Matrix CurrentMatrix
	{
		get { return currentMatrix; }
		set { currentMatrix = value; }
	}

	public GraphicsStateScope(RenderContext renderContext)
	{
		context = renderContext;
	}

	public GraphicsStateScope(RenderContext renderContext, LanvoDex.General.Render.Graphics.WPFGraphicsState state)
	{
		context = renderContext;
		graphicsState = state;
		state.ᜀ = this;
	}

	public GraphicsStateScope(RenderContext renderContext, GraphicsStateOwner owner)
	{
		context = renderContext;
		owner.ᜀ = this;
	}

	public void Reset()
	{
	}

	public void RestoreState()
	{
		isComplete = true;
		// Transforms are popped before clips whatever the push order; the total number of gsp pops
		// still equals the number of pushes.
		for (int i = 0; i < transformCount; i++)
		{
			context.gsp.Pop();
			savedTransforms.Pop();
		}
		transformCount = 0;
		for (int i = 0; i < clipCount; i++)
		{
			context.gsp.Pop();
		}
		clipCount = 0;
	}

	public void PushTransform(System.Windows.Media.MatrixTransform transform)
	{
		context.gsp.PushTransform(transform);
		savedTransforms.Push(transform);
		transformCount++;
	}

	public void PushClip(System.Windows.Media.PathGeometry geometry)
	{
		context.gsp.PushClip(geometry);
		clipCount++;
	}

	static GraphicsStateScope()
	{
		savedTransforms = new System.Collections.Generic.Stack<System.Windows.Media.Transform>();
	}
}
