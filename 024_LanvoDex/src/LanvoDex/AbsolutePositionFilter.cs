/*
 * Apply builds a Matrix2 from the color, sets it via ᜁ to the filter's value, and rebuilds the
 * color from A_0.ᜁ() and the matrix's ᜁ().
 */
namespace LanvoDex
{
	internal class AbsolutePositionFilter : Filter
	{
		public override ArgbColor Apply(ArgbColor A_0)
		{
			Matrix2 matrix = new Matrix2(A_0);
			matrix.ᜁ(base.ᜂ().ᜀ());
			return new ArgbColor(A_0.ᜁ(), matrix.ᜁ());
		}

		protected override Filter Create()
		{
			return new AbsolutePositionFilter();
		}
	}
}
