/// <summary>
/// Shape with a renderer and an effect collection. The renderer falls back to a FallbackRenderer
/// when unset, and the effect collection is created on first read.
/// </summary>
internal abstract class ShapeBase2 : PdfDocument2, IEffectResolver
{
	private AxisDefinition renderer;

	private ShapeEffectCollection combiner;

	[System.Runtime.CompilerServices.SpecialName]
	public AxisDefinition Renderer()
	{
		if (renderer == null)
		{
			renderer = new FallbackRenderer();
		}
		return renderer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Renderer(AxisDefinition value)
	{
		renderer = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeEffectCollection Combiner()
	{
		if (combiner == null)
		{
			combiner = new ShapeEffectCollection();
		}
		return combiner;
	}

	AxisDefinition IEffectResolver.ResolveRenderer()
	{
		// An IResolvable renderer defers to the parent's resolver, which can recurse further up
		// the chain. A parent that is not an IEffectResolver yields null.
		if (Renderer() is IResolvable)
		{
			PdfDocument2 parent = Parent();
			if (parent is IEffectResolver)
			{
				return ((IEffectResolver)parent).ResolveRenderer();
			}
			return null;
		}
		return Renderer();
	}
}
