/// <summary>
/// Wraps the input in a ChannelBuffer, passes afsi() times hyi().aezq() to afsg, then builds a
/// Color4 from yal() and afsh().
/// </summary>
internal class ScaleFilter : TransformBase
{
		public override Color4 __n4e07408562bedb8b60ce05c1(Color4 A_0)
		{
			ChannelBuffer buffer = new ChannelBuffer(A_0);
			buffer.afsg(buffer.afsi() * this.hyi().aezq());
			return new Color4(A_0.yal(), buffer.afsh());
		}

		protected override TransformBase __n4e07408562bedb8b60ce05c1()
		{
			return new ScaleFilter();
		}
}
