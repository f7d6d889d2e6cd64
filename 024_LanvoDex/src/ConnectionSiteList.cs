/// <summary>
/// Adds nothing to VertexList; its empty constructor only runs VertexList's parameterless
/// constructor.
/// </summary>
internal class ConnectionSiteList : VertexList
{
	public ConnectionSiteList()
	{
	}
}
