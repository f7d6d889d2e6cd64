/// <summary>
/// Process-wide singleton built by the static field initializer with a new SettingsStore and
/// ResourceMap; the setters replace either one for every caller of Instance(), since all share this
/// object, and the empty static constructor delays building it until the type is first used.
/// </summary>
internal class GlobalContext
{
	private static GlobalContext instance = new GlobalContext();

	private ISettingsStore settings;
	private IResourceMap resources;

	static GlobalContext() { }

	[System.Runtime.CompilerServices.SpecialName]
	public static GlobalContext Instance() {
		return instance;
	}

	private GlobalContext() {
		settings = new SettingsStore();
		resources = new ResourceMap();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ISettingsStore Settings(){
		return settings;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Settings(ISettingsStore value){
		settings = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IResourceMap Resources() {
		return resources;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Resources(IResourceMap value){
		resources = value;
	}
}
