/// <summary>
/// Exposes an untyped object payload.
/// </summary>
internal interface IValueHolder
{
	[System.Runtime.CompilerServices.SpecialName]
	object Payload();
}
