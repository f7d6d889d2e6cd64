/// <summary>
/// An object that makes a deep copy of itself (the format revision and the revision wrappers implement it by
/// their explicit Clone).
/// </summary>
internal interface ICopyable
{
	ICopyable Clone();
}
