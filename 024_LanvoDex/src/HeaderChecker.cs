/// <summary>
/// Throws unless afzc() reports xrm 8, Kind 0, xrl 61463 and Tag 0.
/// </summary>
class HeaderChecker : HeaderBase
{
	override protected void CheckHeader()
	{
		if (afzc().xrm() != 8L || afzc().Kind() != 0 || afzc().xrl() != 61463 || afzc().Tag() != 0)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
	}
}
