/// <summary>
/// Pairs a name with a ScalarFunction. The constructor assigns both through their setter methods,
/// and either one can be replaced later.
/// </summary>
internal class NamedFunction
{
	private string name;

	private ScalarFunction target;

	public NamedFunction(string name, ScalarFunction target)
	{
		this.Name(name);
		this.Target(target);
	}

	public string Name()
	{
		return this.name;
	}

	public void Name(string value)
	{
		this.name = value;
	}

	public ScalarFunction Target()
	{
		return this.target;
	}

	public void Target(ScalarFunction value)
	{
		this.target = value;
	}
}
