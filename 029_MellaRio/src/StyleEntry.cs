internal partial class StyleEntry
{
	internal StyleEntry(string name)
	{
		Name = name;
		Data = new ColorValue2(true);
	}


	/// <summary>
	/// Replaces the name but copies into the existing Data object rather than sharing other's.
	/// </summary>
	internal void CopyFrom(StyleEntry other)
	{
		Name = other.Name;
		Data.CopyFrom(other.Data);
	}


	internal string Name;

	internal ColorValue2 Data;

}
