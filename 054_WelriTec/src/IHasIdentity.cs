internal partial interface IHasIdentity
{
	ISettings Identity();
}
