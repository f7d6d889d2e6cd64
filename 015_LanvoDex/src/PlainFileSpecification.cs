/*
 * Holds a file name that is stored as given and written by Save as a PDF string. Initialize first
 * sets a PDF name entry on the dictionary after the base setup. The constructor hands the name
 * only to the base and starts the field empty.
 */
using System;
using LanvoDex.General;

internal class PlainFileSpecification : PdfFileSpecificationBase
{
	// Fields
	private string m_fileName;

	public PlainFileSpecification(string fileName)
		: base(fileName)
	{
		m_fileName = string.Empty;
	}

	public override string FileName
	{
		get
		{
			return m_fileName;
		}
		// Null throws ArgumentNullException and an empty string throws ArgumentException, so a
		// stored name is never empty once set through here.
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}
			if (value.Length == 0)
			{
				throw new ArgumentException();
			}
			if (m_fileName != value)
			{
				m_fileName = value;
			}
		}
	}

	protected override void Initialize()
	{
		base.Initialize();
		Dictionary.SetProperty("", new PdfName(""));
	}

	protected override void Save()
	{
		Dictionary.SetProperty("", new PdfString(FileName));
	}
}
