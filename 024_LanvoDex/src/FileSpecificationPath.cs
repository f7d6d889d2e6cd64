using LanvoDex.Actions;
using LanvoDex.General;
using System;
using System.IO;

internal partial class FileSpecificationPath : PdfFileSpecificationBase
{
	public FileSpecificationPath(string fileName, PdfFilePathType pathType) : base(fileName)
	{
		// hve is set before FileName because the setter branches on the path type.
		hvd = string.Empty;
		hve = pathType;
		FileName = fileName;
	}

	public override string FileName
	{
		get
		{
			return hvd;
		}
		// Null or empty input throws. An absolute path split on backslashes is kept as given if
		// its first segment has only allowed characters; otherwise it is expanded with
		// Path.GetFullPath. A relative path is stored unchanged, and any other path type leaves
		// the stored name as it was.
		set
		{
			int num = 18;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", num));
			}
			if (value.Length == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
			if (hve == PdfFilePathType.Absolute)
			{
				string[] array = value.Split('\\');
				if (array.Length > 1)
				{
					if (ContainsOnlyAllowedChars(array[0]))
					{
						hvd = value;
					}
					else
					{
						hvd = Path.GetFullPath(value);
					}
				}
				else
				{
					try
					{
						hvd = Path.GetFullPath(value);
					}
					catch
					{
						// A single-segment value that GetFullPath rejects becomes an empty name
						// instead of throwing.
						hvd = string.Empty;
					}
				}
			}
			else if (hve == PdfFilePathType.Relative)
			{
				hvd = value;
			}
		}
	}

	/// <summary>
	/// Returns true for empty text. Otherwise it stops at the first character outside the combined
	/// set, which is a string, its lowercase form and a second string.
	/// </summary>
	private bool ContainsOnlyAllowedChars(string text)
	{
		int num = 10;
		string allowed = PdfNamedAction.b("", num);
		allowed = allowed + allowed.ToLower() + PdfNamedAction.b("", num);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!allowed.Contains(c.ToString()))
			{
				return false;
			}
		}
		return true;
	}

	protected override void Save()
	{
		int num = 13;
		bool flag = hve == PdfFilePathType.Relative;
		// Whether the path is relative is passed on so FormatFileName can shape the stored string.
		string text = FormatFileName(FileName, flag);
		Dictionary.jvm(PdfNamedAction.b("", num), new PdfString(text));
	}
}
