/// <summary>
/// Returns an ArrayList derived from the given items and an IMeasurement.
/// </summary>
internal interface IListTransformer
{
	System.Collections.ArrayList Transform(System.Collections.ArrayList items, IMeasurement measurement);
}
