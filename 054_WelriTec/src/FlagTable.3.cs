/*
 * Reads and writes a fixed sequence of 28 BookmarkRange entries, then answers presence questions
 * by testing EndPosition on particular entries. ReadFlags and WriteFlags walk the same fields in
 * the same order, so a table written by one reads back with the other. The Has methods give
 * meaningful results only after the ranges hold data, normally after ReadFlags. Some ranges are
 * internal so other code can use them directly, while the rest are reached only through the Has
 * methods.
 */
using System.IO;

internal class FlagTable
{
	/// <summary>
	/// Each Has method treats an EndPosition above zero as present, so zero or a negative value
	/// means absent.
	/// </summary>
	internal bool HasFields()
	{
		return this.Fields.EndPosition > 0;
	}

	internal bool HasNotes()
	{
		// True when either the endnote or the footnote range is non-empty.
		return this.Endnotes.EndPosition > 0 || this.Footnotes.EndPosition > 0;
	}

	internal bool HasMacros()
	{
		return this.Macros.EndPosition > 0;
	}

	internal bool HasShapesOrBorders()
	{
		// Any one of the three ranges being non-empty is enough.
		return this.Borders.EndPosition > 0 || this.Shapes.EndPosition > 0 || this.Drawings.EndPosition > 0;
	}

	internal bool HasStylesOrNumbering()
	{
		return this.Styles.EndPosition > 0 || this.Numbering.EndPosition > 0 || this.ListOverrides.EndPosition > 0;
	}

	internal bool HasTables()
	{
		return this.Tables.EndPosition > 0;
	}

	/// <summary>
	/// Tests the same range and condition as HasTables, so the two always agree.
	/// </summary>
	internal bool HasTableCount()
	{
		return this.Tables.EndPosition > 0;
	}

	/// <summary>
	/// Each range reads from the same reader in turn. Reordering, adding or removing a call shifts
	/// every later range out of step with the data and with WriteFlags.
	/// </summary>
	internal void ReadFlags(BinaryReader reader)
	{
		this.Range0.Read(reader);
		this.Range1.Read(reader);
		this.Footnotes.Read(reader);
		this.Endnotes.Read(reader);
		this.Fonts.Read(reader);
		this.Tables.Read(reader);
		this.Pictures.Read(reader);
		this.Hyperlinks.Read(reader);
		this.Fields.Read(reader);
		this.Headers.Read(reader);
		this.Footers.Read(reader);
		this.Range11.Read(reader);
		this.Styles.Read(reader);
		this.Numbering.Read(reader);
		this.ListOverrides.Read(reader);
		this.Shapes.Read(reader);
		this.Drawings.Read(reader);
		this.Borders.Read(reader);
		this.Range18.Read(reader);
		this.Range19.Read(reader);
		this.Range20.Read(reader);
		this.Range21.Read(reader);
		this.Range22.Read(reader);
		this.Range23.Read(reader);
		this.Macros.Read(reader);
		this.Range25.Read(reader);
		this.Range26.Read(reader);
		this.Range27.Read(reader);
	}

	/// <summary>
	/// Mirrors ReadFlags call for call; any change to the order here needs the same change there.
	/// </summary>
	internal void WriteFlags(BinaryWriter writer)
	{
		this.Range0.Write(writer);
		this.Range1.Write(writer);
		this.Footnotes.Write(writer);
		this.Endnotes.Write(writer);
		this.Fonts.Write(writer);
		this.Tables.Write(writer);
		this.Pictures.Write(writer);
		this.Hyperlinks.Write(writer);
		this.Fields.Write(writer);
		this.Headers.Write(writer);
		this.Footers.Write(writer);
		this.Range11.Write(writer);
		this.Styles.Write(writer);
		this.Numbering.Write(writer);
		this.ListOverrides.Write(writer);
		this.Shapes.Write(writer);
		this.Drawings.Write(writer);
		this.Borders.Write(writer);
		this.Range18.Write(writer);
		this.Range19.Write(writer);
		this.Range20.Write(writer);
		this.Range21.Write(writer);
		this.Range22.Write(writer);
		this.Range23.Write(writer);
		this.Macros.Write(writer);
		this.Range25.Write(writer);
		this.Range26.Write(writer);
		this.Range27.Write(writer);
	}

	/// <summary>
	/// Field order below matches the read and write order, with the numbered ranges kept at their
	/// position in the sequence.
	/// </summary>
	private BookmarkRange Range0 = new BookmarkRange();

	private BookmarkRange Range1 = new BookmarkRange();

	private BookmarkRange Footnotes = new BookmarkRange();

	private BookmarkRange Endnotes = new BookmarkRange();

	internal BookmarkRange Fonts = new BookmarkRange();

	private BookmarkRange Tables = new BookmarkRange();

	internal BookmarkRange Pictures = new BookmarkRange();

	internal BookmarkRange Hyperlinks = new BookmarkRange();

	private BookmarkRange Fields = new BookmarkRange();

	internal BookmarkRange Headers = new BookmarkRange();

	internal BookmarkRange Footers = new BookmarkRange();

	private BookmarkRange Range11 = new BookmarkRange();

	private BookmarkRange Styles = new BookmarkRange();

	private BookmarkRange Numbering = new BookmarkRange();

	private BookmarkRange ListOverrides = new BookmarkRange();

	private BookmarkRange Shapes = new BookmarkRange();

	private BookmarkRange Drawings = new BookmarkRange();

	private BookmarkRange Borders = new BookmarkRange();

	internal BookmarkRange Range18 = new BookmarkRange();

	internal BookmarkRange Range19 = new BookmarkRange();

	private BookmarkRange Range20 = new BookmarkRange();

	private BookmarkRange Range21 = new BookmarkRange();

	private BookmarkRange Range22 = new BookmarkRange();

	private BookmarkRange Range23 = new BookmarkRange();

	private BookmarkRange Macros = new BookmarkRange();

	private BookmarkRange Range25 = new BookmarkRange();

	private BookmarkRange Range26 = new BookmarkRange();

	private BookmarkRange Range27 = new BookmarkRange();
}
