internal interface IHasIdentity
{
	ISettings Identity();
}
