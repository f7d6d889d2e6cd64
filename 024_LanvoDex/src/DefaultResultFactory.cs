/// <summary>
/// Command whose CreateResult returns a new EmptyResult on every call.
/// </summary>
internal class DefaultResultFactory : CommandBase
{
	public ResultBase CreateResult()
	{
		return new EmptyResult();
	}
}
