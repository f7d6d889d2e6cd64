/// <summary>
/// Exposes a key and four page-action names, each fetched from PdfNamedAction.DecryptString by a
/// fixed index; Key and PrevPageName both pass index 19.
/// </summary>
internal class ActionNames : KeyedItem
{
	public override string Key()
	{
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", 19);
	}


	public string FirstPageName()
	{
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", 1);
	}


	public string GoToPageName()
	{
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", 12);
	}


	public string NextPageName()
	{
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", 6);
	}


	public string PrevPageName()
	{
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", 19);
	}
}
