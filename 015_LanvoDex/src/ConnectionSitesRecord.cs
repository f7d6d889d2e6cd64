/// <summary>
/// Vertices record variant that adds nothing to the inherited behavior.
/// </summary>
internal class ConnectionSitesRecord : VerticesRecord
{
	public ConnectionSitesRecord()
	{
	}
}
