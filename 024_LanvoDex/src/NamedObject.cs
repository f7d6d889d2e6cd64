/*
 * Abstract base whose equality and hash code both come from Name. Two instances are equal when
 * string.Compare of their names returns zero.
 */
using System;

internal abstract class NamedObject
{
	public abstract string Name { get; }

	public override bool Equals(object obj)
	{
		NamedObject other = obj as NamedObject;
		if (other != null)
		{
			return string.Compare(Name, other.Name) == 0;
		}
		// Arguments that are not NamedObject, including null, fall back to the default object
		// equality.
		return base.Equals(obj);
	}

	public override int GetHashCode()
	{
		return Name.GetHashCode();
	}
}
