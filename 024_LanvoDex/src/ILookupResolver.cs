/// <summary>
/// Maps a lookup key to a target value through one Resolve method.
/// </summary>
internal interface ILookupResolver
{
	TargetValue Resolve(LookupKey key);
}
