/// <summary>
/// Holds one ActionNames, one RegistryContext and one StandardNameProvider, all created together by
/// the static constructor before first use, and returns those same instances to every caller of
/// Options, Context and Config.
/// </summary>
internal class SharedRegistry
{
	private static readonly ActionNames actionNames;

	private static readonly RegistryContext context;

	private static readonly StandardNameProvider nameProvider;

	public static ActionNames Options()
	{
		return actionNames;
	}

	public static RegistryContext Context()
	{
		return context;
	}

	public static StandardNameProvider Config()
	{
		return nameProvider;
	}

	static SharedRegistry()
	{
		actionNames = new ActionNames();
		context = new RegistryContext();
		nameProvider = new StandardNameProvider();
	}
}
