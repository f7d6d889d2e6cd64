/*
 * Serves a package part's stream by looking the part up through the resolver given at
 * construction.
 */
using System.IO;

internal class PartStreamProvider : IPartStreamSource
{
	private readonly PartResolver resolver;

	internal PartStreamProvider(PartResolver partResolver)
	{
		resolver = partResolver;
	}

	public Stream __n5feceb66ffc86f38d952786c(PackagePart part)
	{
		return resolver.acmf().kiv(PartResolver.acmf(part.wjg())).acmd();
	}
}
