/*
 * File specification for local paths that validates names, resolves absolute paths to full form
 * unless they begin with a qualifying prefix segment, and saves the formatted name into its
 * dictionary. The name is checked on every assignment through SetFileName, and Save formats it
 * according to the stored path type.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class LocalFileSpecification : PdfFileSpecificationBase
{
	public LocalFileSpecification(string fileName, PdfFilePathType pathType) : base(fileName)
	{
		// The field starts empty so it is never null before the first assignment completes.
		this.fileName = string.Empty;
		// pathType must be stored before FileName is assigned, because SetFileName branches on it.
		this.pathType = pathType;
		FileName = fileName;
	}

	[SpecialName]
	public override string GetFileName()
	{
		return fileName;
	}

	[SpecialName]
	public override void SetFileName(string value)
	{
		// Null and empty names are rejected with different exception types.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
		}
		if (value.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 13));
		}
		if (pathType == PdfFilePathType.Absolute)
		{
			// A name such as "docs\a.pdf" splits into "docs" and "a.pdf", and only the first
			// segment is checked.
			string[] parts = value.Split('\\');
			// A leading backslash makes parts[0] empty, which passes the check, so "\\share\x" is
			// kept unchanged.
			if (parts.Length > 1 && HasOnlyAllowedChars(parts[0]))
			{
				fileName = value;
			}
			else
			{
				// Names without a backslash, or whose first segment fails the check, are resolved
				// against the current directory; Path.GetFullPath can throw on an invalid path.
				fileName = Path.GetFullPath(value);
			}
		}
		else if (pathType == PdfFilePathType.Relative)
		{
			// Relative names are stored exactly as given; any other path type leaves the stored
			// name unchanged.
			fileName = value;
		}
	}

	private bool HasOnlyAllowedChars(string text)
	{
		// The allowed set is the first decoded string, its lower-case form, and a second decoded
		// string, concatenated.
		string allowed = PdfNamedAction.DecryptString("", 19);
		allowed = string.Concat(allowed, allowed.ToLower(), PdfNamedAction.DecryptString("", 19));
		// Returns false at the first character outside the set; empty text returns true.
		foreach (char c in text)
		{
			if (!allowed.Contains(c.ToString()))
			{
				return false;
			}
		}
		return true;
	}

	protected override void Save()
	{
		bool isRelative = pathType == PdfFilePathType.Relative;
		// The relative flag tells FormatFileName which form to write.
		string formatted = FormatFileName(FileName, isRelative);
		Dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfStringValue(formatted));
	}
}
