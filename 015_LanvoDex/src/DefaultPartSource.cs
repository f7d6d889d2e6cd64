/// <summary>
/// Factory whose CreatePart returns a new DefaultPart, typed as IPathSetter, on every call.
/// </summary>
class DefaultPartSource : StateBase
 {
	public IPathSetter CreatePart()
	{
		return new DefaultPart();
	}

	public DefaultPartSource()
	{
	}
}
