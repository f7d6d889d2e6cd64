// Written from its callers: the subdocument tables the .doc story readers (AnnotationReader, FootnoteReader, EndnoteSource) ask the bin-table navigator for.
using System;

internal partial class ChunkReader
{
	/// <summary>
	/// The document's tables of annotation, footnote and endnote reference marks.
	/// </summary>
	internal WordBinaryDocument GetSubdocuments()
	{
		return this.document;
	}
}

internal partial class WordBinaryDocument
{
	internal FootnoteTable GetFootnotes() { return this.Footnotes; }

	internal FootnoteTable GetEndnotes() { return this.Endnotes; }
}

internal partial class FootnoteTable
{
	/// <summary>
	/// True when a note reference mark stands at the character position cp.
	/// </summary>
	internal bool ContainsPosition(int cp)
	{
		return this.references.dmu(cp) >= 0;
	}

	/// <summary>
	/// The number of pieces of the note text-position table (PlcffndTxt/PlcfendTxt: n+2 CPs for n notes, so n+1
	/// pieces, the last the story's closing paragraph): the note readers read one note per piece but the last.
	/// </summary>
	internal int GetCount()
	{
		return this.positions.EntryCount();
	}
}

internal partial class ResourceTable
{
	/// <summary>
	/// True when an annotation reference mark stands at the character position cp.
	/// </summary>
	internal bool ContainsPosition(int cp)
	{
		for (int index = 0; index < GetCount(); index++)
		{
			if (GetOffset(index) == cp)
			{
				return true;
			}
		}
		return false;
	}

	internal int GetCount()
	{
		return ItemCount();
	}
}
