/*
 * Holds a source file name, an entry name, a comment and a flag, all fixed at construction and
 * read back through getters.
 */
using System.Runtime.CompilerServices;

class FileEntryInfo
{
	readonly string sourceFileName;
	readonly bool flag;

	readonly string comment;
	readonly string entryName;

	public FileEntryInfo(string sourceFileName, string entryName, string comment, bool flag)
	{
		// The three strings go through Utilities2.ThrowIfEmpty before any field is set; the flag
		// gets no check.
		Utilities2.ThrowIfEmpty(sourceFileName, "sourceFileName");
		Utilities2.ThrowIfEmpty(entryName, "entryName");
		Utilities2.ThrowIfEmpty(comment, "comment");

		this.sourceFileName = sourceFileName;
		this.comment = comment;
		this.entryName = entryName;
		this.flag = flag;
	}

	[SpecialName] public string GetSourceFileName()
	{
		return sourceFileName;
	}

	[SpecialName] public string GetEntryName()
	{
		return entryName;
	}

	[SpecialName] public string GetComment()
	{
		return comment;
	}

	[SpecialName] public bool GetFlag()
	{
		return flag;
	}
}
