/*
 * Holds a vCard's KEY and CLASS values. The constructor takes the first property of each name and
 * removes it from the list. WriteTo puts the values back, replacing the first property with that
 * name or adding one.
 */
using System;

internal sealed class KeyClassInfo
{
	private string key;

	private string className;

	public string GetKey()
	{
		return this.key;
	}

	public void SetKey(string value)
	{
		this.key = value;
	}

	public string GetClassName()
	{
		return this.className;
	}

	public void SetClassName(string value)
	{
		this.className = value;
	}

	public KeyClassInfo()
	{
	}

	internal KeyClassInfo(HeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// Remove deletes only the first KEY, so any further KEY properties stay in the list.
		if (properties.Contains("KEY"))
		{
			this.key = properties.GetHeader("KEY").GetEncodedValue();
			properties.Remove("KEY");
		}
		if (properties.Contains("CLASS"))
		{
			this.className = properties.GetHeader("CLASS").GetEncodedValue();
			properties.Remove("CLASS");
		}
	}

	internal void WriteTo(HeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// KEY is written back as base64 and CLASS as it was read; an empty value writes
		// nothing.
		if (!string.IsNullOrEmpty(this.key))
		{
			VCardProperty property = new VCardProperty();
			property.SetName("KEY");
			property.SetTransferEncoding(RetryPolicy3.Base64);
			property.SetEncodedValue(this.key);
			properties.SetHeader("KEY", property);
		}
		if (!string.IsNullOrEmpty(this.className))
		{
			VCardProperty classProperty = new VCardProperty();
			classProperty.SetName("CLASS");
			classProperty.SetEncodedValue(this.className);
			properties.SetHeader("CLASS", classProperty);
		}
	}
}
