/// <summary>
/// Builds a copy of a color whose payload is the GetState values, keeping its color space.
/// </summary>
internal class StateTransformer : TransformBase
{
	
	public override Color2 Transform(Color2 A_0)
	{
		PayloadWriter writer = new PayloadWriter(A_0);
		writer.Payload(GetState().GetValues());
		return new Color2(A_0.GetColorSpace(), writer.Payload());
	}
	
	protected override TransformBase CreateCopy()
	{
		// The copy is built with no arguments from this instance.
		return new StateTransformer();
	}
}
