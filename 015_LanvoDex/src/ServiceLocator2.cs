/*
 * A process-wide singleton, created by the static constructor, that hands out the services other
 * code resolves through it. Each getter creates a default implementation on first use and keeps
 * it. Each setter replaces the stored one, and setting null makes the next get create a fresh
 * default.
 */
using System;

internal class ServiceLocator2 : ITextStyleHolder
{
	private static ServiceLocator2 instance;

	private IBookmarkFinder configuration;

	private IConverter converter;

	private IConverter2 parserFactory;

	private IResolver resolver;

	private IResolver2 resourceMap;

	private IFactory cache;

	static ServiceLocator2()
	{
		ServiceLocator2.instance = new ServiceLocator2();
	}

	public static ServiceLocator2 GetInstance()
	{
		return ServiceLocator2.instance;
	}

	/// <summary>
	/// Private, so the static instance is the only one.
	/// </summary>
	private ServiceLocator2()
	{
	}

	public IConverter Converter()
	{
		if (this.converter == null)
		{
			// Later calls return this same ObjectConverter until a setter replaces it.
			this.converter = new ObjectConverter();
		}
		return this.converter;
	}

	public void Converter(IConverter value)
	{
		this.converter = value;
	}

	public IBookmarkFinder Configuration()
	{
		if (this.configuration == null)
		{
			this.configuration = new SourceFactory();
		}
		return this.configuration;
	}

	public void Configuration(IBookmarkFinder value)
	{
		this.configuration = value;
	}

	public IResolver Font()
	{
		if (this.resolver == null)
		{
			this.resolver = new ProviderFactory();
		}
		return this.resolver;
	}

	/// <summary>
	/// This sets the resolver that Font() returns, which ObjectConverter uses to pick font parsers.
	/// </summary>
	public void OutputSink(IResolver value)
	{
		this.resolver = value;
	}

	public IResolver2 ResourceMap()
	{
		if (this.resourceMap == null)
		{
			this.resourceMap = new ResourceMap();
		}
		return this.resourceMap;
	}

	public void ResourceMap(IResolver2 value)
	{
		this.resourceMap = value;
	}

	public IConverter2 ParserFactory()
	{
		if (this.parserFactory == null)
		{
			this.parserFactory = new ResourceFactory();
		}
		return this.parserFactory;
	}

	public void ParserFactory(IConverter2 value)
	{
		this.parserFactory = value;
	}

	public IFactory Cache()
	{
		if (this.cache == null)
		{
			this.cache = new HandlerFactory();
		}
		return this.cache;
	}

	public void Cache(IFactory value)
	{
		this.cache = value;
	}
}
