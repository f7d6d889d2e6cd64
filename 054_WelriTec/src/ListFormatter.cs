/*
 * Reads rich text from a stream or text reader into a Document. The stream constructor picks a
 * code page when none is given, then both constructors reset the reader state through
 * LoadDocument. New sections get fixed default page settings or copy them from an earlier section.
 * Dispose drops the collected state and disposes the tokenizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Tables;
using WelriTec.Formatting;

internal partial class ListFormatter : IDisposable
{
	private Stack<TableCell> cellStack = new Stack<TableCell>();

	/// <summary>
	/// When encoding is null, DetectEncoding reads up to 50 bytes. The saved position is restored
	/// afterwards so the tokenizer starts from the caller's original offset.
	/// </summary>
	public ListFormatter(Document document, Stream stream, Encoding encoding)
	{
		long position = stream.Position;
		bool flag = encoding == null;
		if (flag)
		{
			encoding = this.DetectEncoding(stream);
		}
		stream.Position = position;
		EncodedTextReader reader = new EncodedTextReader(stream, encoding);
		this.LoadDocument(document, reader);
	}

	public ListFormatter(Document document, TextReader textReader)
	{
		EncodedTextReader reader = new EncodedTextReader(textReader);
		this.LoadDocument(document, reader);
	}

	/// <summary>
	/// Falls back to code page 1252 unless a marker appears in the first 50 bytes, lower-cased. The
	/// five characters starting 5 past the marker's index then select code page 10000, 437 or 850.
	/// </summary>
	private Encoding DetectEncoding(Stream stream)
	{
		byte[] array = null;
		string text = string.Empty;
		int num = -1;
		Encoding encoding = Encoding.GetEncoding(1252);
		if (stream == null)
		{
			return encoding;
		}
		array = new byte[50];
		// Caps the read at the stream length so short streams do not over-read.
		int count = (stream.Length > 50L) ? 50 : (int)stream.Length;
		stream.Read(array, 0, count);
		text = Encoding.Default.GetString(array).ToLower();
		num = text.IndexOf(BookmarkStart.Decrypt("dB9hRm9zT2gMZGpwLGVTa2dgVw==", 9));
		if (num > -1)
		{
			string text2 = text.Substring(num + 5, 5);
			if (text2.Contains(BookmarkStart.Decrypt("dB9hRm9zT2gMZGpwLGVTa2dgVw==", 9)))
			{
				if (text2.StartsWith(BookmarkStart.Decrypt("dB9hRm9zT2gMZGpwLGVTa2dgVw==", 9)))
				{
					encoding = Encoding.GetEncoding(10000);
				}
				else if (text2.StartsWith(BookmarkStart.Decrypt("dB9hRm9zT2gMZGpwLGVTa2dgVw==", 9)))
				{
					encoding = Encoding.GetEncoding(437);
				}
				else if (text2.StartsWith(BookmarkStart.Decrypt("dB9hRm9zT2gMZGpwLGVTa2dgVw==", 9)))
				{
					encoding = Encoding.GetEncoding(850);
				}
			}
		}
		array = null;
		text = string.Empty;
		return encoding;
	}

	private void LoadDocument(Document document, EncodedTextReader reader)
	{
		// The document must be assigned before ApplySettings, which reads its Settings. The
		// starting code page, 1252, matches DetectEncoding's fallback.
		this.tokenizer = new RtfTextExtractor(reader);
		this.document = document;
		this.ApplySettings();
		this.activeBlock = this.CreateFormatState();
		this.layout = new PageLayout();
		this.SetCodePage(1252);
		this.byteCount = 0;
		this.SetCurrentTable((ITable)null);
		this.currentRow = null;
		this.currentCell = null;
		this.fontNames = null;
	}

	/// <summary>
	/// Sizes are in points: 612 by 792 is 8.5 by 11 inches at 72 points per inch. Margins are 90
	/// and 72 points, which is 1.25 and 1 inch. Header and footer distances are half an inch.
	/// </summary>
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
	/// With no source, the target gets the defaults. Otherwise values are copied only when both are
	/// the concrete Section type, so other ISection implementations are left unchanged.
	/// </summary>
	private void CopyPageSetup(ISection target, ISection source)
	{
		if (source == null)
		{
			this.ApplyDefaultPageSetup(target);
			return;
		}
		if (target is Section && source is Section)
		{
			target.PageSetup.Margins = source.PageSetup.Margins;
			target.PageSetup.HeaderDistance = source.PageSetup.HeaderDistance;
			target.PageSetup.FooterDistance = source.PageSetup.FooterDistance;
			target.PageSetup.PageSize = source.PageSetup.PageSize;
		}
	}

	private void ApplySettings()
	{
		this.document.Settings.GetExportOptions().ApplyDefaults();
	}

	/// <summary>
	/// Clears references so the collected tables, styles and stacks can be released. The tokenizer
	/// is disposed before being dropped because it owns the reader.
	/// </summary>
	public void Dispose()
	{
		this.NumberPattern = null;
		this.BulletPattern = null;
		this.GroupRegex = null;
		this.NamedScopes = null;
		this.IndexedScopes = null;
		this.cellFormats = null;
		this.indentStack = null;
		this.ParseTrail = null;
		this.headerNames = null;
		this.fieldNames = null;
		this.levelTextStack = null;
		this.cellFormatStack = null;
		this.cellFormatBackupStack = null;
		this.blockStack = null;
		this.contextBackupStack = null;
		this.listStyles = null;
		this.listStyleNames = null;
		this.styles = null;
		this.bodyStack = null;
		this.tableStack = null;
		this.paragraphContexts = null;
		this.rowFormatStack = null;
		this.rowFormatBackups = null;
		this.bookmarkNames2 = null;
		this.annotationNames = null;
		this.propertyBagStack = null;
		this.bookmarkStack = null;
		this.groupDepthStack = null;
		this.byteBuffer = null;
		this.keywordStack = null;
		this.textNames = null;
		this.paragraphQueue = null;
		this.bodyQueue = null;
		this.cellFormatMapStack = null;
		this.tableQueue = null;
		this.rowStack = null;
		this.cellStack = null;
		this.listStore = null;
		this.bookmarkNames = null;
		this.groupStack2 = null;
		this.paragraphFormats = null;
		this.flagStack2 = null;
		if (this.tokenizer != null)
		{
			this.tokenizer.Dispose();
		}
		this.tokenizer = null;
		if (this.pendingObjects != null)
		{
			this.pendingObjects.Clear();
			this.pendingObjects = null;
		}
		if (this.fontNames != null)
		{
			this.fontNames.Clear();
			this.fontNames = null;
		}
		this.currentSection = null;
	}

	/// <summary>
	/// Accepts the character codes for '0'–'9' (48–57), 'a'–'f' (97–102) and 'A'–'F' (65–70). For
	/// example, 'G' (71) reaches the 65 branch and fails 71 &lt;= 70, so it returns false.
	/// </summary>
	private static bool IsHexDigit(int value)
	{
		if (value >= 48 && value <= 57)
		{
			return true;
		}
		if (value >= 97)
		{
			return value <= 102;
		}
		if (value >= 65)
		{
			return value <= 70;
		}
		return false;
	}
}
