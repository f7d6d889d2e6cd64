/// <summary>
/// Resolves a ServiceLocator from the element read by an XmlElementReader.
/// </summary>
internal interface IResolver
{
	ServiceLocator Resolve(XmlElementReader reader);
}
