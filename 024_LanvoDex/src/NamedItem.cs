/*
 * Gives subclasses equality and hash codes based only on the Name string they supply.
 */
using System;
internal abstract class NamedItem
{

	public abstract string Name { get; }

	public override bool Equals(object obj)
	{
		NamedItem other = obj as NamedItem;
		if (other != null)
		{

			return string.Compare(this.Name, other.Name) == 0;
		}
		// Objects that are not a NamedItem fall back to reference equality.
		return base.Equals(obj);
	}

	public override int GetHashCode()
	{
		return this.Name.GetHashCode();
	}
}
