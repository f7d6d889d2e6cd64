internal partial class ResourceList : NamedResource
{
	internal ResourceList(RenderContext context)
		: base(context)
	{
		ajvp = new StringListWriter();
		ajvo = new ResourceRegistry2(context);
	}

	internal void AddEntry(string entry)
	{
		ajvp.Add(entry);
	}

	/// <summary>
	/// This writes the entry count and string list, with the registry's dictionaries nested inside.
	/// Only after the object is closed and ended does it write the registry's entries, so they
	/// follow this object in the output.
	/// </summary>
	public override void WriteTo(XrefWriter writer)
	{
		int num = 5;
		writer.RecordObject(this);
		writer.WriteStartObject();
		writer.WriteNamedValue(num.ToString(), num.ToString());
		writer.WriteNamedInt(num.ToString(), ajvp.Count);
		writer.WriteRaw(num.ToString());
		ajvp.WriteStrings(writer);
		writer.WriteRaw(num.ToString());
		writer.WriteStartObject();
		ajvo.WriteAllDictionaries(writer);
		writer.WriteEndObject();
		writer.WriteEndObject();
		writer.WriteEnd();
		ajvo.WriteAllEntries(writer);
	}

	/// <summary>
	/// This is the same count that WriteTo writes.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetCount()
	{
		return ajvp.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ResourceRegistry2 GetResources()
	{
		return ajvo;
	}
}
