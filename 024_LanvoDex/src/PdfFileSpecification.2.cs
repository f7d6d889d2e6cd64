/*
 * Holds a file specification's name, resolved to a full path for the Absolute path type and kept
 * as given for Relative. Save formats the name and writes it as a PDF string under the UF key.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Security;
using LanvoDex.IO;
using LanvoDex.Annotations;
using LanvoDex.General;
using LanvoDex.Actions;
using Spire.License;

internal class PdfFileSpecification : PdfFileSpecificationBase
{
	private string resolvedFileName;
	private PdfFilePathType pathType;

	public PdfFileSpecification(string fileName, PdfFilePathType pathType): base(fileName)
	{
		resolvedFileName = string.Empty;
		this.pathType = pathType;
		// The setter reads pathType, so pathType must be assigned before this line runs.
		FileName = fileName;
	}

	public override string FileName
	{
		get
		{
			return resolvedFileName;
		}
		set
		{
			if(value == null)
			{
				throw new ArgumentNullException("FileName");
			}

			if(value.Length == 0)
			{
				throw new ArgumentException("FileName can not be empty");
			}

			// Any other path type leaves resolvedFileName unchanged, which is the empty string
			// when this runs from the constructor.
			if(pathType == PdfFilePathType.Absolute)
			{
				// GetFullPath resolves a relative name against the process's current directory.
				resolvedFileName = System.IO.Path.GetFullPath(value);
			}
			else if(pathType == PdfFilePathType.Relative)
			{
				resolvedFileName = value;
			}
		}
	}

	protected override void Save()
	{
		bool isRelative = pathType == PdfFilePathType.Relative;

		string file = FormatFileName(FileName, isRelative);

		Dictionary.SetItem("UF", new PdfString(file));
	}	
}
