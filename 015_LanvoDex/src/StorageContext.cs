/// <summary>
/// One shared instance holds the current store and serializer, starting with an in-memory store and
/// an object factory. Replacing either through the setters affects every later user of Instance.
/// </summary>
internal class StorageContext
{
	private static StorageContext instance = new StorageContext();

	private IStore store;

	private ISerializer serializer;

	public static StorageContext Instance
	{
		get
		{
			return instance;
		}
	}

	private StorageContext()
	{
		store = new MemoryStore();
		serializer = new ObjectFactory();
	}

	public IStore Store
	{
		get
		{
			return store;
		}
		set
		{
			store = value;
		}
	}

	public ISerializer Serializer
	{
		get
		{
			return serializer;
		}
		set
		{
			serializer = value;
		}
	}
}
