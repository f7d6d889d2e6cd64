/*
 * Evaluates to mfu()'s mfp result minus mfv()'s for the same context, and describes itself as both
 * operands joined by a space.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	internal class DifferenceOperation : spr4607
	{
		public DifferenceOperation(spr1920 left, spr1920 right) : base(left, right)
		{
		}
		protected internal override double Evaluate(spr4817 context)
		{
			return mfu().mfp(context) - mfv().mfp(context);
		}

		public override string Describe()
		{
			return mfu() + " " + mfv();
		}
	}
}
