/// <summary>
/// Decides whether a filter key passes, returning a boolean from Validate.
/// </summary>
internal interface IValidator
{
	bool Validate(FilterKey key);
}
