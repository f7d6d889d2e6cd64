/*
 * Typed add and remove wrappers over CollectionBase for DocumentPart items.
 */
using System.Collections;

internal class PartCollection : CollectionBase
{
	public void AddPart(DocumentPart part)
	{
		List.Add(part);
	}

	public void RemovePart(DocumentPart part)
	{
		List.Remove(part);
	}
}
