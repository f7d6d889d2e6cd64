/// <summary>
/// Resources are equal when string.Compare finds their names equal, and hashing uses Name, so Name
/// must be non-null.
/// </summary>
internal abstract class NamedResource
{
	public abstract string Name { get; }

	public override bool Equals(object obj)
	{
		NamedResource other = obj as NamedResource;
		if (other != null)
		{
			return string.Compare(Name, other.Name) == 0;
		}
		return base.Equals(obj);
	}

	public override int GetHashCode()
	{
		return Name.GetHashCode();
	}
}
