internal partial class Singleton
{

	/// <summary>
	/// Created lazily by GetInstance and reused while non-null.
	/// </summary>
	private static Singleton instance;

	protected Singleton()
	{
	}

	[System.Runtime.CompilerServices.SpecialName()]
	public static Singleton GetInstance()
	{
		// The body runs at most once per call, since the assignment makes the field non-null.
		while (instance == null) {
			instance = new Singleton();
		}
		return instance;
	}

}
