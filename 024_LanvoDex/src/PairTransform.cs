/*
 * Produces a point that keeps the input's first coordinate and takes its second from the inner
 * operation's evaluated value.
 */
using LanvoDex.Content;

internal class PairTransform : Operation
{
	public override Point2D Combine(Point2D chunk)
	{
		PointBuilder obj = new PointBuilder(chunk);
		obj.SetSecond(GetInner().Evaluate());
		return new Point2D(chunk.GetFirst(), obj.GetSecond());
	}

	protected override Operation CreateNew()
	{
		return new PairTransform();
	}
}
