/*
 * Produces a render state keeping transform, fill and stroke, with alpha set to the parameter
 * times 255.
 */
using LanvoDex.Annotations;

internal class TintOperation : LayoutOperation
{
	public override RenderState Tint(RenderState A_0)
	{
		return new RenderState(A_0.GetTransform(), A_0.GetFill(), A_0.GetStroke(), AlphaHelper.ToAlpha(255.0 * GetParameter().GetValue()));
	}

	protected override LayoutOperation CreateTint()
	{
		return new TintOperation();
	}
}
