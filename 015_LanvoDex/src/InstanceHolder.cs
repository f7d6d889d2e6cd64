internal partial class InstanceHolder : FontProgram
{
	private static InstanceHolder instance;

	/// <summary>
	/// Runs once before first access, so instance is set before GetInstance reads it.
	/// </summary>
	static InstanceHolder()
	{
		instance = new InstanceHolder();
	}

	/// <summary>
	/// Each call returns the same shared object.
	/// </summary>
	public static InstanceHolder GetInstance()
	{
		return instance;
	}
}
