internal interface IHasIdentity
{
	ISettings Identity
	{
		get;
	}
}
