/*
 * Base effect that, when it visits a line shape, rewrites any ChildInfo-typed parts through the
 * overridable Transform. By default Transform returns them unchanged. The effect reports its order
 * as UnsupportedEffect and keeps the given theme resolver for subclasses.
 */
using LanvoDex.General.Paper.Base;

internal abstract class EffectBase : ActionResult
{
	protected readonly IThemeResolver options;

	protected EffectBase(IThemeResolver resolver)
	{
		options = resolver;
	}

	public virtual void Visit(ImageEditor editor, FileFormat format, ChartAxis2 axis)
	{
	}

	public virtual void Visit(LineShape shape, ChartAxis2 axis)
	{
		// izq() is null-checked before its yzn() value is tested. The second check needs no null
		// test, because "is" is false for null.
		if (shape.izq() != null && shape.izq().yzn() is ChildInfo)
		{
			shape.izq().yzf((BrushElement)Transform((ChildInfo)shape.izq().yzn(), axis));
		}
		if (shape.izs() is ChildInfo)
		{
			shape.izr((BrushElement)Transform((ChildInfo)shape.izs(), axis));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder ActionResult.Order()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.UnsupportedEffect;
	}

	protected virtual ChildInfo Transform(ChildInfo info, ChartAxis2 axis)
	{
		return info;
	}

	internal virtual EffectWrapper Wrap(ChartAxis2 axis)
	{
		return new EffectWrapper(this, axis);
	}
}
