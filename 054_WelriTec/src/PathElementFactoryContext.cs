/*
 * Captures the shape flags and render context once, at construction, for path entry creation to
 * consult. The getters only return the stored values.
 */
using WelriTec.Fields;

using System.Runtime.CompilerServices;

internal class PathElementFactoryContext
{
	private readonly spr䎩 context;

	private readonly bool extrusionOn;

	private readonly bool shadowOn;

	private readonly bool extrusionFlat;

	private readonly bool customLine;

	internal PathElementFactoryContext(spr䎩 renderContext, ShapeObject shape)
	{
		// A null shape leaves all three shape flags false, and extrusionFlat also needs
		// FullRender. renderContext is read either way: customLine is set when context.ᜀ().ᜂ() or
		// context.ᜁ().ᜂ() is non-zero.
		if (shape != null)
		{
			extrusionOn = shape.ExtrusionOn;
			shadowOn = shape.ShadowOn;
			extrusionFlat = shape.ExtrusionOn && shape.ThreeDMode() == WelriTec.Fields.Shape.ThreeDRenderMode.FullRender;
		}
		context = renderContext;
		customLine = context.ᜀ().ᜂ() != 0 || context.ᜁ().ᜂ() != 0;
	}

	[SpecialName]
	internal spr䎩 GetContext()
	{
		return context;
	}

	[SpecialName]
	internal bool IsExtrusionOn()
	{
		return extrusionOn;
	}

	[SpecialName]
	internal bool IsShadowOn()
	{
		return shadowOn;
	}

	[SpecialName]
	internal bool IsExtrusionFlat()
	{
		return extrusionFlat;
	}

	[SpecialName]
	internal bool HasCustomLine()
	{
		return customLine;
	}
}
