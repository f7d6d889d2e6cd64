/*
 * Keeps one shared instance, created by the static constructor, which builds each of five helper
 * objects on its first request and caches it.
 */
using System.Runtime.CompilerServices;

internal class ResourceRegistry
{
	private static ResourceRegistry instance;

	private sprᠴ first;

	private sprᦤ second;

	private mf fourth;

	private dn third;

	private ue fifth;

	static ResourceRegistry()
	{
		instance = new ResourceRegistry();
	}

	[SpecialName]
	public static ResourceRegistry Instance()
	{
		return instance;
	}

	[SpecialName]
	public sprᠴ First()
	{
		// After the first call, every later call returns the same cached object.
		if (first == null)
		{
			first = new sprᠴ();
		}
		return first;
	}

	[SpecialName]
	public sprᦤ Second()
	{
		if (second == null)
		{
			second = new sprᦤ();
		}
		return second;
	}

	[SpecialName]
	public mf Fourth()
	{
		if (fourth == null)
		{
			fourth = new mf();
		}
		return fourth;
	}

	[SpecialName]
	public dn Third()
	{
		if (third == null)
		{
			third = new dn();
		}
		return third;
	}

	[SpecialName]
	public ue Fifth()
	{
		if (fifth == null)
		{
			fifth = new ue();
		}
		return fifth;
	}
}
