/// <summary>
/// Builds one shared instance during type initialization; GetInstance always returns that same
/// object.
/// </summary>
internal class SingletonHolder
	: GlyphNameMap
{

	private static SingletonHolder instance;

	static SingletonHolder()
	{
		instance = new SingletonHolder();
	}

	public static SingletonHolder GetInstance()
	{
		return instance;
	}
}
