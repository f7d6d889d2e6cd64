/*
 * Maps a MetricsRef to one of three renderers by comparing it with three Platform values. Other
 * values throw NotSupportedException, and the object casts force reference comparison over any
 * overloaded ==.
 */
using System;

internal class RendererFactory : RendererFactoryBase
{
	public RendererFactory()
	{
	}
	public IRenderer __n5feceb66ffc86f38d952786c(MetricsRef metrics)
	{
		if ((object)metrics == (object)Platform.npq())
		{
			return new SecondaryRenderer();
		}
		if ((object)metrics == (object)Platform.npr())
		{
			return new PrimaryRenderer();
		}
		if ((object)metrics == (object)Platform.nps())
		{
			return new FallbackRenderer();
		}
		throw new NotSupportedException();
	}
}
