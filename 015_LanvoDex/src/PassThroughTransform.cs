/*
 * Apply returns the same TransformBase reference it is given.
 */
using LanvoDex.General.Paper.Svg.FilterEffects;

internal class PassThroughTransform : TransformBase
{
	public virtual TransformBase Apply(TransformBase value)
	{
		return value;
	}

	public PassThroughTransform()
	{
	}
}
