/*
 * Shifts a render state by adding the operation's parameter to its offset value, keeping the
 * original transform.
 */
using LanvoDex.Annotations;

internal class OffsetOperation : LayoutOperation
{
	public override RenderState Offset(RenderState A_0)
	{
		OffsetState obj = new OffsetState(A_0);
		obj.SetValue(obj.GetValue() + GetParameter().GetValue());
		return new RenderState(A_0.GetTransform(), obj.GetResult());
	}

	protected override LayoutOperation Create()
	{
		return new OffsetOperation();
	}
}
