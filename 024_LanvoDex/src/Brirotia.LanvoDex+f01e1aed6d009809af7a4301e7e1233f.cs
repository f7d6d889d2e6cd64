/*
 * Holds a file name for a PDF file specification. The setter rejects null or empty names, and Save
 * writes the current name into the specification's dictionary as a PdfString.
 */
using System;
using LanvoDex.ColorSpace;
using LanvoDex.General;

internal class CustomFileSpecification : PdfFileSpecificationBase
{
	public CustomFileSpecification(string fileName)
		: base(fileName)
	{
		// Runs after the base constructor, so FileName reads as empty until it is assigned after
		// construction.
		rzj = string.Empty;
	}

	public override string FileName
	{
		get
		{
			return rzj;
		}
		set
		{
			int num = 16;
			if (value == null)
			{
				throw new ArgumentNullException(PdfICCColor.b(string.Empty, num));
			}
			if (value.Length == 0)
			{
				throw new ArgumentException(PdfICCColor.b(string.Empty, num));
			}
			if (rzj != value)
			{
				rzj = value;
			}
		}
	}

	protected override void Initialize()
	{
		int num = 10;
		base.Initialize();
		// Adds a name-valued entry after the base setup has run.
		Dictionary.dsp(PdfICCColor.b(string.Empty, num), new PdfName(PdfICCColor.b(string.Empty, num)));
	}

	protected override void Save()
	{
		int num = 9;
		// The name written here may still be empty if FileName was never assigned after
		// construction.
		Dictionary.dsp(PdfICCColor.b(string.Empty, num), new PdfString(FileName));
	}
}
