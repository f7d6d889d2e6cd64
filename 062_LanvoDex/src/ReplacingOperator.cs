/*
 * Replaces the value read from the color through a BoundsAdapter with the operand's value, then
 * rebuilds the RGB while keeping the input's alpha.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class ReplacingOperator : ColorOperator
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		BoundsAdapter boundsAdapter = new BoundsAdapter(A_0);
		boundsAdapter.SetValue(this.Operand().Value());
		return new ArgbColor(A_0.Alpha(), boundsAdapter.ToRgb());
	}

	protected override ColorOperator CreateCopy()
	{
		return new ReplacingOperator();
	}
}
