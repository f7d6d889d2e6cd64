/*
 * A list of ElementPart items. ContainsType compares each part's exact runtime type, so a subclass
 * of the given type does not match.
 */
using System;
using System.Collections;

internal class ResourceCollection : CollectionBase
{
	public void Append(ElementPart part)
	{
		List.Add(part);
	}

	public ElementPart this[int index]
	{
		get
		{
			return (ElementPart)List[index];
		}
	}

	public bool ContainsType(Type type)
	{
		foreach (ElementPart part in List)
		{
			if (part.GetType() == type)
			{
				return true;
			}
		}
		return false;
	}

	public ResourceCollection()
	{
	}
}
