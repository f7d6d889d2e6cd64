/*
 * Sets up a converter that reads text from a stream or reader into a target document and tears its
 * state down on disposal. The stream constructor picks an encoding, either the one given or one
 * guessed from a marker in the first bytes, then rewinds and wraps the stream for the lexer.
 * LoadDocument then binds the lexer and document and resets the builder, import state, code page
 * and table/row/cell tracking. Page-setup helpers apply fixed defaults or copy another section's
 * settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocumentConverter : IDisposable
{
	public DocumentConverter(Document targetDocument, Stream stream, Encoding textEncoding)
	{
		// The position is saved and restored so the bytes DetectEncoding reads are parsed again
		// from the same point.
		long position = stream.Position;
		Encoding encoding = textEncoding ?? DetectEncoding(stream);
		stream.Position = position;
		TextStreamReader reader = new TextStreamReader(stream, encoding);
		this.LoadDocument(targetDocument, reader);
	}

	public DocumentConverter(Document targetDocument, TextReader textReader)
	{
		TextStreamReader reader = new TextStreamReader(textReader);
		this.LoadDocument(targetDocument, reader);
	}

	/// <summary>
	/// Falls back to code page 1252 and switches to 10000, 437 or 850 only when a marker and a
	/// matching prefix appear in the first 50 bytes.
	/// </summary>
	private Encoding DetectEncoding(Stream stream)
	{
		Encoding encoding = Encoding.GetEncoding(1252);
		if (stream == null)
		{
			return encoding;
		}
		byte[] buffer = new byte[50];
		// For a 30-byte stream, count is 30 and the last 20 buffer bytes stay zero.
		int count = stream.Length > 50L ? 50 : (int)stream.Length;
		stream.Read(buffer, 0, count);
		string text = Encoding.Default.GetString(buffer).ToLower();
		int index = text.IndexOf(BookmarkStart.b("9mj(0re'", 5));
		if (index > -1)
		{
			// The five characters starting five past the marker are the ones tested for the
			// code-page prefixes.
			string codePage = text.Substring(index + 5, 5);
			if (codePage.Contains(BookmarkStart.b("9qyfny)", 5)))
			{
				if (codePage.StartsWith(BookmarkStart.b("9d`)Qw{)9mj(0re'", 5)))
				{
					encoding = Encoding.GetEncoding(10000);
				}
				else if (codePage.StartsWith(BookmarkStart.b("9d`)Tkwkzq)9mj(0re'", 5)))
				{
					encoding = Encoding.GetEncoding(437);
				}
				else if (codePage.StartsWith(BookmarkStart.b("9d`)tkwk\\\\lls{)9qyfny)", 5)))
				{
					encoding = Encoding.GetEncoding(850);
				}
			}
		}
		buffer = null;
		text = string.Empty;
		return encoding;
	}

	/// <summary>
	/// Every call replaces the lexer and target document and clears table, row, cell and font-name
	/// state.
	/// </summary>
	private void LoadDocument(Document targetDocument, TextStreamReader reader)
	{
		Lexer = new RtfLexer(reader);
		document = targetDocument;
		this.CommitSettings();
		CurrentBuilder = this.CreateDefaultBuilder();
		CurrentImportState = new ColumnState();
		// The converter's code page starts at 1252 whatever encoding the reader was given.
		this.SetCodePage(1252);
		PendingObjectCount = 0;
		this.SetCurrentTable(null);
		currentRow = null;
		CurrentCell = null;
		FontNames = null;
	}

	private void ApplyDefaultPageSetup(ISection section)
	{
		if (section == null)
		{
			return;
		}
		section.PageSetup.Margins = new MarginsF(90f, 72f, 90f, 72f);
		section.PageSetup.HeaderDistance = 36f;
		section.PageSetup.FooterDistance = 36f;
		section.PageSetup.PageSize = new SizeF(612f, 792f);
	}

	/// <summary>
	/// A null source gives the target the defaults; if either section is not a concrete Section,
	/// the target is left unchanged.
	/// </summary>
	private void CopyPageSetup(ISection target, ISection source)
	{
		if (source == null)
		{
			this.ApplyDefaultPageSetup(target);
			return;
		}
		if (!(target is Section) || !(source is Section))
		{
			return;
		}
		target.PageSetup.Margins = source.PageSetup.Margins;
		target.PageSetup.HeaderDistance = source.PageSetup.HeaderDistance;
		target.PageSetup.FooterDistance = source.PageSetup.FooterDistance;
		target.PageSetup.PageSize = source.PageSetup.PageSize;
	}

	private void CommitSettings()
	{
		document.Settings.GetSettingsStore().Commit();
	}

	/// <summary>
	/// The lexer is disposed and the pending-object and font-name collections are cleared before
	/// their references are dropped.
	/// </summary>
	public void Dispose()
	{
		ControlWordPattern = null;
		ControlSymbolPattern = null;
		NumericPattern = null;
		IndentStack = null;
		NamedStyles = null;
		ListTable = null;
		cellFormats = null;
		LevelStack = null;
		StyleNameStack = null;
		FontNameStack = null;
		ListNameStack = null;
		ShadingNameStack = null;
		cellFormatStack = null;
		SavedCellFormatStack = null;
		BuilderStack = null;
		SavedBuilderStack = null;
		ListStyles = null;
		PropertyValues = null;
		ParagraphStyles = null;
		BodyStack = null;
		TableStack = null;
		ColorTable = null;
		RowFormatStack = null;
		SavedRowFormatStack = null;
		LanguageStack = null;
		HeaderStack = null;
		PropertyBagStack = null;
		levelStack = null;
		BinaryBuffer = null;
		KeywordStack = null;
		FontStack = null;
		PendingParagraphStack = null;
		SavedBodies = null;
		CellFormatHistory = null;
		TableInterfaceStack = null;
		RowStack = null;
		CellStack = null;
		PropertyBag = null;
		ParagraphStyleStack = null;
		BuilderHistory = null;
		ParagraphFormatStack = null;
		HiddenStack = null;
		if (Lexer != null)
		{
			Lexer.Dispose();
		}
		Lexer = null;
		if (PendingObjects != null)
		{
			PendingObjects.Clear();
			PendingObjects = null;
		}
		if (FontNames != null)
		{
			FontNames.Clear();
			FontNames = null;
		}
		CurrentPendingObject = null;
	}

	/// <summary>
	/// Tests ASCII codes for 'a'–'f', 'A'–'F' and '0'–'9'; for example 67 ('C') gives true and 103
	/// ('g') gives false.
	/// </summary>
	private static bool IsHexDigit(int value)
	{
		return (value >= 97 && value <= 102) || (value >= 65 && value <= 70) || (value >= 48 && value <= 57);
	}
}
