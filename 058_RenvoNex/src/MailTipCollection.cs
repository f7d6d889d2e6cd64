/*
 * Keeps an ordered, typed list of PropertyDefinition items on top of CollectionBase's untyped
 * list. It also looks items up by the local name and namespace taken from a DavProperty.
 */
using System.Collections;

internal class MailTipCollection : CollectionBase
{
	/// <summary>
	/// Returns the index at which value was appended.
	/// </summary>
	internal int Add(PropertyDefinition value)
	{
		return base.List.Add(value);
	}

	/// <summary>
	/// Appends each item of value in order, including duplicates, and returns the new total count
	/// rather than an index.
	/// </summary>
	internal int AddRange(MailTipCollection value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			base.List.Add(value[i]);
		}
		return base.List.Count;
	}

	internal bool Contains(PropertyDefinition value)
	{
		return base.List.Contains(value);
	}

	internal void CopyTo(PropertyDefinition[] array, int index)
	{
		base.List.CopyTo(array, index);
	}

	internal int IndexOf(PropertyDefinition value)
	{
		return base.List.IndexOf(value);
	}

	internal void Insert(int index, PropertyDefinition value)
	{
		base.List.Insert(index, value);
	}

	internal void Remove(PropertyDefinition value)
	{
		base.List.Remove(value);
	}

	/// <summary>
	/// Linear scan that returns the first item whose local name equals property's uzm result and
	/// whose namespace equals its uzo result. Returns null when nothing matches or the list is
	/// empty.
	/// </summary>
	internal PropertyDefinition Find(DavProperty property)
	{
		for (int i = 0; i < base.List.Count; i++)
		{
			PropertyDefinition item = this[i];
			if (property.uzm().Equals(item.GetLocalName()) && property.uzo().Equals(item.GetNamespaceUri()))
			{
				return item;
			}
		}
		return null;
	}

	internal PropertyDefinition this[int index]
	{
		get
		{
			return (PropertyDefinition)base.List[index];
		}
		set
		{
			base.List[index] = value;
		}
	}
}
