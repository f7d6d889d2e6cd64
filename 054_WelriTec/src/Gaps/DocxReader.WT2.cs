// Members of the docx reader (DocxReader) its pieces use and its field block (DocxReader.26) lacks, taken from the
// reader's twin block in WordXmlReader.20 (same order of fields and constructor), in the method form the pieces call.
using System.Collections;
using System.Collections.Generic;
using WelriTec.Fields;

internal partial class DocxReader
{
	private bool InFormatRevision;
	private bool fieldActive;
	// hasContent: joined with the own DocxReader.26 formatRevisionEnabled (the w:tblPrChange flag) (WT216 S27)
	private bool hasThemeFonts;
	private bool hasEmbeddedFlag;
	private bool hasSectionCount;

	private Dictionary<string, Comment> commentIndex;
	private Stack<Comment> commentStack;
	private Dictionary<string, int> fieldIndexes;
	private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedFieldData;

	/// <summary>The comments by paragraph id that replies (commentsExtended) refer to.</summary>
	internal Dictionary<string, Comment> CommentIndex()
	{
		if (commentIndex == null)
		{
			commentIndex = new Dictionary<string, Comment>();
		}
		return commentIndex;
	}

	internal Stack<Comment> CommentStack()
	{
		if (commentStack == null)
		{
			commentStack = new Stack<Comment>();
		}
		return commentStack;
	}

	/// <summary>The document's comments by id; the comments part is read on first use (ReadBodyPart fills commentsById).</summary>
	internal Dictionary<string, Comment> Comments()
	{
		if (commentsById == null)
		{
			ReadBodyPart();
		}
		return commentsById;
	}

	/// <summary>Image record index of each background image already loaded, by relationship id.</summary>
	internal Dictionary<string, int> FieldIndexes()
	{
		if (fieldIndexes == null)
		{
			fieldIndexes = new Dictionary<string, int>();
		}
		return fieldIndexes;
	}

	/// <summary>The relationship entries read per part name (LoadEntries).</summary>
	private Dictionary<string, Dictionary<string, DictionaryEntry>> NestedFieldData()
	{
		if (nestedFieldData == null)
		{
			nestedFieldData = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
		}
		return nestedFieldData;
	}
}
