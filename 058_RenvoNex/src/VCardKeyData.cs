/*
 * Holds a vCard's KEY and CLASS values. The constructor takes them from a header list and removes
 * them from it, so later readers of that list no longer see them. WriteTo puts them back through
 * SetHeader, which replaces the first entry with the same name or appends a new one.
 */
using System;

internal sealed class VCardKeyData
{
	private string key;
	private string className;
	public VCardKeyData()
	{
	}
	internal VCardKeyData(VCardHeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// Contains, GetHeader and Remove each find the first entry by name ignoring case, so the
		// entry read is the one removed; any further KEY or CLASS entries stay in the list.
		if (properties.Contains("KEY"))
		{
			this.key = properties.GetHeader("KEY").Content;
			properties.Remove("KEY");
		}
		if (properties.Contains("CLASS"))
		{
			this.className = properties.GetHeader("CLASS").Content;
			properties.Remove("CLASS");
		}
	}
	public string Key
	{
		get
		{
			return this.key;
		}
		set
		{
			this.key = value;
		}
	}
	public string ClassName
	{
		get
		{
			return this.className;
		}
		set
		{
			this.className = value;
		}
	}
	internal void WriteTo(VCardHeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// KEY is written back as base64 and CLASS as it was read; a null or empty value writes
		// nothing.
		if (!string.IsNullOrEmpty(this.key))
		{
			ContentLine keyLine = new ContentLine();
			keyLine.Name = "KEY";
			keyLine.EncodingKind = ValueEncoding.Base64;
			keyLine.Content = this.key;
			properties.SetHeader("KEY", keyLine);
		}
		if (!string.IsNullOrEmpty(this.className))
		{
			ContentLine classLine = new ContentLine();
			classLine.Name = "CLASS";
			classLine.Content = this.className;
			properties.SetHeader("CLASS", classLine);
		}
	}
}
