/// <summary>
/// Exposes a body and a way to close its owner.
/// </summary>
internal interface IBodyOwner
{
	Interface19 Body { get; }

	void Close();
}
