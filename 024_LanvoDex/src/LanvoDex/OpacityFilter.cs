/*
 * Apply rebuilds the color from A_0.ᜁ(), ᜇ() and ᜄ(). The second argument is the filter's value
 * times 255, passed through AngleHelper.ᜂ.
 */
namespace LanvoDex
{
	internal class OpacityFilter : Filter
	{
		public override ArgbColor Apply(ArgbColor A_0)
		{
			return new ArgbColor(A_0.ᜁ(), AngleHelper.ᜂ(255.0 * base.ᜂ().ᜀ()), A_0.ᜇ(), A_0.ᜄ());
		}

		protected override Filter Create()
		{
			return new OpacityFilter();
		}
	}
}
