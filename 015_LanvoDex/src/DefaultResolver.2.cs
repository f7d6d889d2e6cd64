/// <summary>
/// Resolves no action: both overloads return null, and the single-argument one forwards with a null
/// entity array.
/// </summary>
internal class DefaultResolver : IActionResolver
{
	public ActionDescriptor Resolve(NamedElement element)
	{
		return this.Resolve(null, element);
	}

	public ActionDescriptor Resolve(NamedEntity[] entities, NamedElement element)
	{
		return null;
	}
}
