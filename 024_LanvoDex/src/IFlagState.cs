/// <summary>
/// Offers Start, two boolean status checks, and GetState returning an ElementWrapper.
/// </summary>
internal interface IFlagState
{
	void Start();

	bool IsActive();

	bool IsReady();

	ElementWrapper GetState();
}
