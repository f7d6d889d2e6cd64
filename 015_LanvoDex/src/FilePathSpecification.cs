/*
 * Holds a path whose handling depends on the path type given at construction, and writes it as the
 * F entry on Save. The setter rejects null or empty input and stores relative paths unchanged. An
 * absolute path is kept as given when its first backslash-separated segment passes IsDriveSegment;
 * otherwise it is resolved with Path.GetFullPath.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using System;
using System.IO;

internal partial class FilePathSpecification : PdfFileSpecificationBase
{
	public FilePathSpecification(string fileName, PdfFilePathType pathType)
		: base(fileName)
	{
		hia = string.Empty;
		hib = pathType;
		FileName = fileName;
	}

	public override string __n4e07408562bedb8b60ce05c1()
	{
		return hia;
	}

	public override void __n4e07408562bedb8b60ce05c1(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		if (value.Length == 0)
		{
			throw new ArgumentException("value");
		}
		if (hib == PdfFilePathType.Absolute)
		{
			string[] array = value.Split('\\');
			// A value with no backslash is always resolved to a full path, even if it is made only
			// of letters.
			if (array.Length <= 1)
			{
				hia = Path.GetFullPath(value);
				return;
			}
			if (IsDriveSegment(array[0]))
			{
				hia = value;
				return;
			}
			hia = Path.GetFullPath(value);
			return;
		}
		if (hib == PdfFilePathType.Relative)
		{
			hia = value;
		}
	}

	/// <summary>
	/// Returns true only when every character is one of C through Z in either case. An empty
	/// segment, such as the one before a leading backslash, therefore also returns true.
	/// </summary>
	private bool IsDriveSegment(string segment)
	{
		string text = "CDEFGHIJKLMNOPQRSTUVWXYZ";
		text += text.ToLower();
		for (int i = 0; i < segment.Length; i++)
		{
			char c = segment[i];
			if (!text.Contains(c.ToString()))
			{
				return false;
			}
		}
		return true;
	}

	protected override void Save()
	{
		bool requiredRelativePath = hib == PdfFilePathType.Relative;
		string value = FormatFileName(FileName, requiredRelativePath);
		Dictionary.jag("F", (IEnabledState)new PdfString(value));
	}
}
