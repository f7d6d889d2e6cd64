internal partial class ServiceRegistry : IServiceRegistry
{
    private static ServiceRegistry instance;

    static ServiceRegistry()
    {
        instance = new ServiceRegistry();
    }

    public static ServiceRegistry Instance()
    {
        return instance;
    }

    private ServiceRegistry()
    {
    }

    public sprᴫ Factory()
    {
        if (factory == null)
        {
            factory = new ObjectFactory2();
        }
        return factory;
    }

    sprᴫ IServiceRegistry.Instance()
    {
        return this.Factory();
    }

    public void Factory(sprᴫ value)
    {
        factory = value;
    }

    public sprᜲ Resolver()
    {
        if (resolver == null)
        {
            resolver = new sprᠸ();
        }
        return resolver;
    }

    sprᜲ IServiceRegistry.Parser()
    {
        return this.Resolver();
    }

    public void Resolver(sprᜲ value)
    {
        resolver = value;
    }

#if LANVODEX_062_UNNAMED_DECLS // the registry's parser, glyph-options and storage slots: called by no compiled file; their types and default classes (sprἌ/sprᯢ, sprᡯ, sprដ/xf) are held nowhere
    public sprἌ Parser()
    {
        if (parser == null)
        {
            parser = new sprᯢ();
        }
        return parser;
    }

    public void Parser(sprἌ value)
    {
        parser = value;
    }

#endif
    public spr᷄ Catalog()
    {
        if (catalog == null)
        {
            catalog = new FinderFactory();
        }
        return catalog;
    }

    spr᷄ IServiceRegistry.Resolver()
    {
        return this.Catalog();
    }

    public void Catalog(spr᷄ value)
    {
        catalog = value;
    }

#if LANVODEX_062_UNNAMED_DECLS // the registry's parser, glyph-options and storage slots: called by no compiled file; their types and default classes (sprἌ/sprᯢ, sprᡯ, sprដ/xf) are held nowhere
    public IGlyphProvider Options()
    {
        if (options == null)
        {
            options = new sprᡯ();
        }
        return options;
    }

    public void Options(IGlyphProvider value)
    {
        options = value;
    }

#endif
    private sprᴫ factory;

    private spr᷄ catalog;

    private sprᜲ resolver;

#if LANVODEX_062_UNNAMED_DECLS // the registry's parser, glyph-options and storage slots: called by no compiled file; their types and default classes (sprἌ/sprᯢ, sprᡯ, sprដ/xf) are held nowhere
    private sprἌ parser;

    private IGlyphProvider options;

    private sprដ storage;

    public void Storage(sprដ value)
    {
        storage = value;
    }

    public sprដ Storage()
    {
        if (storage == null)
        {
            storage = new xf();
        }
        return storage;
    }
#endif
}
