/*
 * Holds a non-empty file name and saves it as the F entry. Initialize first puts a name-valued
 * placeholder under F, and Save later replaces it with the file name as a string.
 */
using LanvoDex.General;
using System;

internal partial class NamedFileSpecification : PdfFileSpecificationBase
{
	public NamedFileSpecification(string fileName)
		: base(fileName)
	{
		gtu = string.Empty;
	}

	public override string GetFileName()
	{
		return gtu;
	}

	public override void SetFileName(string value)
	{
		// Null and empty values are rejected, so the name is never empty once it has been set.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		if (value.Length == 0)
		{
			throw new ArgumentException("value");
		}
		gtu = value;
	}

	protected override void Initialize()
	{
		base.Initialize();
		Dictionary.jag("F", (IEnabledState)new PdfName("F"));
	}

	protected override void Save()
	{
		Dictionary.jag("F", (IEnabledState)new PdfString(FileName));
	}
}
