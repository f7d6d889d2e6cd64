/// <summary>
/// Holds a single process-wide locator, created by the static constructor and reached through
/// GetInstance, since the private constructor blocks other instances. Each of its six providers is
/// created on the first get with a default implementation if the field is still null, and
/// StreamProvider defaults to NullResolver. A setter replaces the provider for later gets, and
/// setting null makes the next get create a new default. To make every caller use a custom
/// provider, set it before anything reads the property, because references obtained earlier keep
/// pointing at the old object.
/// </summary>
internal class ServiceLocator : ServiceLocatorBase
{
    private static ServiceLocator instance;

    private IResourceResolver primaryProvider;

    private FileService fileService;

    private ResolverBase streamProvider;

    private CacheService cacheService;

    private SettingselneTra settingselneTra;

    private ResourceService resourceService;

    static ServiceLocator()
    {
        instance = new ServiceLocator();
    }

    public static ServiceLocator GetInstance
    {
        get
        {
            return instance;
        }
    }

    private ServiceLocator()
    {
    }

    public FileService FileProvider
    {
        get
        {
            if (fileService == null)
            {
                fileService = new FileServiceImpl();
            }
            return fileService;
        }
        set
        {
            fileService = value;
        }
    }

    public IResourceResolver PrimaryProvider
    {
        get
        {
            if (primaryProvider == null)
            {
                primaryProvider = new PrimaryServiceImpl();
            }
            return primaryProvider;
        }
        set
        {
            primaryProvider = value;
        }
    }

    public CacheService CacheProvider
    {
        get
        {
            if (cacheService == null)
            {
                cacheService = new CacheServiceImpl();
            }
            return cacheService;
        }
        set
        {
            cacheService = value;
        }
    }

    public SettingselneTra SettingsProvider
    {
        get
        {
            if (settingselneTra == null)
            {
                settingselneTra = new SettingselneTraImpl();
            }
            return settingselneTra;
        }
        set
        {
            settingselneTra = value;
        }
    }

    public ResolverBase StreamProvider
    {
        get
        {
            if (streamProvider == null)
            {
                streamProvider = new NullResolver();
            }
            return streamProvider;
        }
        set
        {
            streamProvider = value;
        }
    }

    public ResourceService ResourceProvider
    {
        get
        {
            if (resourceService == null)
            {
                resourceService = new ResourceServiceImpl();
            }
            return resourceService;
        }
        set
        {
            resourceService = value;
        }
    }
}
