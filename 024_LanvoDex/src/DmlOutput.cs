/*
 * Container shape that evaluates its children in insertion order into an accumulator node supplied
 * by the subclass, then passes that node through the inherited effect collection. AddChild ignores
 * null and sets this container as the child's parent.
 */
using System.Collections;

internal abstract class DmlOutput : ShapeBase2
{
	private readonly ArrayList children = new ArrayList();

	private ScaledElement state;

	protected abstract ContainerNode2 CreateAccumulator();

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList Children()
	{
		return children;
	}

	public override GraphicElement GetState()
	{
		if (state == null)
		{
			state = new ScaledElement();
		}
		return state;
	}

	internal void SetState(ScaledElement value)
	{
		state = value;
	}

	public override TreeNode Evaluate(RenderContext2 context)
	{
		TreeNode result;
		// The oqi call in the finally block pairs with this call, so it runs even when a child's
		// Evaluate throws.
		context.aavy().oqh(GetState());
		try
		{
			ContainerNode2 node = CreateAccumulator();
			foreach (PdfDocument2 child in Children())
			{
				TreeNode childNode = child.Evaluate(context);
				node.Add3(childNode);
			}
			node = Combiner().ApplyEffects(node, context.aavx());
			result = node;
		}
		finally
		{
			context.aavy().oqi();
		}
		return result;
	}

	internal void AddChild(PdfDocument2 child)
	{
		if (child == null)
		{
			return;
		}
		children.Add(child);
		child.Parent(this);
	}
}
