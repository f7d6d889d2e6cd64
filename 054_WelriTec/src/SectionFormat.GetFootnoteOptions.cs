// Written from its callers (the docx reader and the WordML writer): the footnote and endnote options
// kept in a section format. WordMlWriter reads them as lsf() (footnotes) and ᜯ() (endnotes), its twin WordMlWriter.2 as
// GetFootnoteOptions()/GetEndnoteOptions(); the docx reader's other rendering (DocxReader.ReadNoteSettings) names the footnote ones lrx(),
// DocxReader.17.2 and spr_.6.2 lsa().
using WelriTec;
using WelriTec.Documents;

internal partial class SectionFormat
{
	private FootEndnoteOptions m_footnoteOptions;

	private FootEndnoteOptions m_endnoteOptions;

	/// <summary>
	/// The footnote options of this section format, kept in it (FootEndnoteOptions maps their keys onto the section's).
	/// </summary>
	internal FootEndnoteOptions GetFootnoteOptions()
	{
		if (m_footnoteOptions == null)
		{
			m_footnoteOptions = new FootEndnoteOptions(this, true);
		}
		return m_footnoteOptions;
	}

	/// <summary>
	/// The endnote options of this section format.
	/// </summary>
	internal FootEndnoteOptions GetEndnoteOptions()
	{
		if (m_endnoteOptions == null)
		{
			m_endnoteOptions = new FootEndnoteOptions(this, false);
		}
		return m_endnoteOptions;
	}

	internal FootEndnoteOptions lsf()
	{
		return GetFootnoteOptions();
	}

	internal FootEndnoteOptions lrx()
	{
		return GetFootnoteOptions();
	}

	internal FootEndnoteOptions lsa()
	{
		return GetFootnoteOptions();
	}

	internal FootEndnoteOptions ᜯ()
	{
		return GetEndnoteOptions();
	}

	// The docx section reader (DocxReader.ReadPageNumberStyle) sets the grid type through the overloaded setter aguz (SectionFormat.cs).
	internal void aguz(GridPitchType value)
	{
		SetGridType(value);
	}
}
