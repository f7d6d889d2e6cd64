// The RTF reader's names for the parts of a field result (FieldResult.cs): its items and their character states.
internal partial class FieldResult
{
	/// <summary>The result's items (text, pictures, objects): Values.</summary>
	public System.Collections.Generic.List<object> GetItems()
	{
		return values;
	}

	/// <summary>The result's items as the reader adds to them: Values.</summary>
	public System.Collections.Generic.List<object> GetEntries()
	{
		return values;
	}

	/// <summary>The character state of each item: Entries.</summary>
	public System.Collections.Generic.List<RtfDocumentReader.BreakFormatSource> GetFormats()
	{
		return entries;
	}

	public System.Collections.Generic.List<RtfDocumentReader.BreakFormatSource> GetResultFormats()
	{
		return entries;
	}
}
