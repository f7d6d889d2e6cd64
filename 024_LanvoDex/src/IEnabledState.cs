/// <summary>
/// Exposes a single boolean query, GetEnabled, that implementations must answer.
/// </summary>
internal interface IEnabledState
{
	bool GetEnabled();
}
