/// <summary>
/// Validates a StyleDeclaration and returns a boolean result.
/// </summary>
internal interface IValidator
{
	bool Validate(StyleDeclaration declaration);
}
