/// <summary>
/// Supplies an IOwnable host through Host; it is the type that IOwnable.Owner gets and sets.
/// </summary>
interface IHostProvider
{
	IOwnable Host();
}
