/// <summary>
/// Two NamedItems are equal when string.Compare finds their Name values equal. The hash code comes
/// from Name, and any other object falls back to reference equality.
/// </summary>
internal abstract class NamedItem
{
	public abstract string Name { get; }

	public override bool Equals(object obj)
	{
		if (obj is NamedItem other)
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
