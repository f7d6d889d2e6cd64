/// <summary>
/// A private constructor prevents instances, and ApplyDefaults has an empty body.
/// </summary>
class ShapeDefaults
{
	private ShapeDefaults() { }

	internal static void ApplyDefaults(DocumentImporter importer, ShapeSettings settings)
	{
	}
}
