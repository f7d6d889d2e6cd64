/// <summary>
/// Exposes a body and a way to close its owner.
/// </summary>
internal interface IBodyOwner
{
#if WELRITEC_IBODYOWNER_BODY_UNUSED // implemented and called by nothing built; Interface19 is declared nowhere and settled by no twin
	Interface19 Body { get; }
#endif

	void Close();
}
