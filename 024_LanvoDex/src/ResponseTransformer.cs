/*
 * Builds a new Envelope from a builder seeded with the input, changed once by ywr, and makes fresh
 * ResponseTransformer instances.
 */
using System.Linq.Expressions;

class ResponseTransformer : PipelineStage
{
	public override Envelope __n5feceb66ffc86f38d952786c(Envelope A_0)
	{
		EnvelopeBuilder builder = new EnvelopeBuilder(A_0);
		builder.ywr(fsz().yix());
		// The output keeps the input's sgf() value alongside the builder's result.
		return new Envelope(A_0.sgf(), builder.yws());
	}

	protected override PipelineStage __n5feceb66ffc86f38d952786c()
	{
		return new ResponseTransformer();
	}
}
