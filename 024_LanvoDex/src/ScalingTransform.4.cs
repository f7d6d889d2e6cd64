/// <summary>
/// Scales one value taken from the input color by izy().agdm() and builds a new color from the
/// result.
/// </summary>
internal class ScalingTransform : ColorAdjuster
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1( ArgbColor A_0 )
	{
		BufferWriter state = new BufferWriter( A_0 );
		state.agwc( state.agwe() * izy().agdm() );
		// A_0.zgq() carries over unchanged; only the value read back through agwd reflects the
		// scaling.
		return new ArgbColor( A_0.zgq(), state.agwd() );
	}

	protected override ColorAdjuster __n4e07408562bedb8b60ce05c1()
	{
		return new ScalingTransform();
	}
}
