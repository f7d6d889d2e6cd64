/*
 * Holds a file name for a PDF file specification and writes it in either absolute or relative
 * form. The path type is set before FileName is assigned, so the setter knows whether to expand
 * the name. Save then formats the stored name and writes it to the dictionary as a string.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;

internal class PathFileSpecification : PdfFileSpecificationBase
{
	// Fields
	private string m_fileName;
	private PdfFilePathType m_pathType;

	public PathFileSpecification(string fileName, PdfFilePathType pathType)
		: base(fileName)
	{
		// Starts empty, so a path type other than Absolute or Relative leaves the name empty
		// instead of null.
		m_fileName = string.Empty;
		m_pathType = pathType;
		FileName = fileName;
	}

	public override string FileName
	{
		get
		{
			return m_fileName;
		}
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
			if (m_pathType == PdfFilePathType.Absolute)
			{
				// Path.GetFullPath resolves a relative value against the current working
				// directory.
				m_fileName = Path.GetFullPath(value);
			}
			else if (m_pathType == PdfFilePathType.Relative)
			{
				m_fileName = value;
			}
		}
	}

	protected override void Save()
	{
		// FormatFileName receives the relative flag along with the name, so both path types share
		// one save step.
		bool isRelative = m_pathType == PdfFilePathType.Relative;
		string fileName = FormatFileName(FileName, isRelative);
		Dictionary.SetProperty("", new PdfString(fileName));
	}
}
