// Written from its callers (the control-word step RtfImporter.14 ApplyControlWord, built as a half of RtfDocumentReader).
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentReader
{
	// The kind of the header or footer being read (\header, \footerl, ...), as the reader's other renderings keep it
	// (054 RtfDocumentReader.23, ListFormatter).
	private HeaderFooterType headerFooterType;

	// The footnote or endnote whose text is being read (\footnote); the group end adds it to the paragraph it interrupts.
	private Footnote currentFootnote;

	/// <summary>The tab stop being read (\tx with its \tq* kind and \tl* leader); a paragraph start sets a new one.</summary>
	private DefaultParagraphFormat GetTab()
	{
		return tabStop;
	}

	/// <summary>The column being read (\colno, \colsr, \colw); the first use adds one to the section (054 .23 GetColumn).</summary>
	private Column GetColumn()
	{
		if (column == null)
		{
			column = GetSection().AddColumn(0, 0);
		}
		return column;
	}

	/// <summary>The table row being read.</summary>
	private TableRow GetRow()
	{
		return currentRow;
	}
}

/// <summary>The setters the control words \tx, \tq*, \tl* use on the tab stop being read.</summary>
internal partial class DefaultParagraphFormat
{
	public void SetPosition(float value)
	{
		position = value;
	}

	public void SetJustification(TabJustification value)
	{
		justification = value;
	}

	public void SetLeader(TabLeader value)
	{
		leader = value;
	}
}

/// <summary>
/// The control-word index the control-word step (RtfImporter.14 ApplyControlWord) fills on first use. Its own table:
/// the character-format step RtfDocumentReader.ApplyListProperty keeps another (ahyh), which the out rendering RtfImporter.12 also
/// called KeywordIndex.
/// </summary>
internal partial class LookupTables
{
	internal static System.Collections.Generic.Dictionary<string, int> KeywordIndex;
}
