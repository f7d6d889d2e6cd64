// Base of the .doc text import (SubdocumentWriters and its subdocument writers), written from its callers.
using System;
using System.Collections.Generic;
using WelriTec.Core;

/// <summary>
/// Holds the document being built and reads a chunk stream into a body (<c>nae(DocumentChunkReader, Body)</c>):
/// text, tabs, breaks and paragraph marks become paragraphs, cell and row marks close table cells and rows, and the
/// chunks a writer handles itself (the end of a body, comments, notes, text boxes, shapes, finished paragraphs) go to
/// its overrides. Formats come from the chunk's sprms ([MS-DOC] sprm codes, SprmCode/SprmOpcode).
/// </summary>
internal abstract partial class DocumentWriterBase
{
	// The document being built; set first by ConvertDocument and WriteWithDocument.
	protected WelriTec.Document mzz;

	// False until the body reader has started a paragraph of the current body.
	protected bool paragraphStarted;

	// The paragraph being read; null between a paragraph mark and the next content.
	protected WelriTec.Documents.Paragraph mzj;

	// The body being read, and the table, row and cell its current paragraph belongs to (null outside a table).
	private WelriTec.Body currentBody;

	private WelriTec.Table currentTable;

	private WelriTec.TableRow currentRow;

	private WelriTec.TableCell currentCell;

	// The pictures of the list picture bullets, by their index in the list levels (PicIndex).
	private readonly List<WelriTec.Fields.DocPicture> pictureBullets = new List<WelriTec.Fields.DocPicture>();

	// One entry per open field: true while its code is read (before the separator), false in its result.
	protected readonly Stack<bool> fieldCodes = new Stack<bool>();

	protected void nae(WelriTec.Document document)
	{
		this.mzz = document;
	}

	/// <summary>
	/// True when the chunk ends the body being read; the end of the document ends every body.
	/// </summary>
	protected virtual bool IsSectionEnd(DocumentChunkReader chunk, WordChunkType chunkType)
	{
		return chunkType == WordChunkType.DocumentEnd;
	}

	// The main text adds the comment met at an annotation reference; a subdocument adds none.
	protected virtual void WriteComments(DocumentChunkReader chunk)
	{
	}

	// The main text adds the footnote or endnote met at a note reference; a subdocument adds none.
	protected virtual void WriteFootnotes(DocumentChunkReader chunk)
	{
	}

	protected virtual void SkipChunk(DocumentChunkReader chunk)
	{
	}

	protected virtual void WriteTextBox(DocumentChunkReader chunk, FloatingShapeLayout properties)
	{
	}

	protected virtual void WritePictureBody(ComponentBase part, WelriTec.Fields.DocPicture picture)
	{
	}

	protected virtual void WriteShape(int shapeIndex, ShapeObject2 shape)
	{
	}

	protected virtual void WriteParagraph(DocumentChunkReader chunk, WelriTec.Documents.Paragraph paragraph)
	{
	}

	/// <summary>
	/// True when the chunk was a watermark and has been applied to the document; only header
	/// stories carry the watermark.
	/// </summary>
	protected virtual bool CanWrite(DocumentChunkReader chunk)
	{
		return false;
	}

	/// <summary>
	/// The paragraph being read; a new one is added to the current cell, or to the body outside a table.
	/// </summary>
	protected WelriTec.Documents.Paragraph naa()
	{
		if (this.mzj == null)
		{
			WelriTec.Body container = this.currentCell != null ? this.currentCell : this.currentBody;
			this.mzj = container.AddParagraph();
			this.paragraphStarted = true;
		}
		return this.mzj;
	}

	protected List<WelriTec.Fields.DocPicture> nad()
	{
		return this.pictureBullets;
	}

	/// <summary>
	/// The stacking order of a shape: its place (from 1) among the drawing's shapes, which the shape index holds in
	/// the order the drawing containers list them (back to front); 0 when the shape is not in the drawing.
	/// </summary>
	protected int GetOrderIndex(Dictionary<int, EscherContainerBase> shapes, int shapeId)
	{
		int order = 0;
		foreach (int id in shapes.Keys)
		{
			order++;
			if (id == shapeId)
			{
				return order;
			}
		}
		return 0;
	}

	/// <summary>
	/// Reads chunks into <paramref name="body" /> until the writer says the body ends (IsSectionEnd). The paragraph
	/// left open by the ending chunk (a section mark ends the last paragraph of a section) stays the current one.
	/// </summary>
	protected void nae(DocumentChunkReader chunk, WelriTec.Body body)
	{
		this.currentBody = body;
		this.currentTable = null;
		this.currentRow = null;
		this.currentCell = null;
		this.mzj = null;
		this.fieldCodes.Clear();
		while (true)
		{
			WordChunkType chunkType = chunk.NextChunk();
			if (this.IsSectionEnd(chunk, chunkType))
			{
				break;
			}
			switch (chunkType)
			{
				case WordChunkType.Text:
				case WordChunkType.Tab:
				case WordChunkType.Symbol:
					if (this.fieldCodes.Count > 0 && this.fieldCodes.Peek())
					{
						// A field's code is not shown; its result is.
						this.SkipChunk(chunk);
						break;
					}
					this.AppendText(chunk);
					break;
				case WordChunkType.LineBreak:
					this.StartParagraph(chunk).AppendBreak(WelriTec.Documents.BreakType.LineBreak);
					break;
				case WordChunkType.PageBreak:
					this.StartParagraph(chunk).AppendBreak(WelriTec.Documents.BreakType.PageBreak);
					break;
				case WordChunkType.ColumnBreak:
					this.StartParagraph(chunk).AppendBreak(WelriTec.Documents.BreakType.ColumnBreak);
					break;
				case WordChunkType.ParagraphEnd:
				case WordChunkType.SectionEnd:
					this.EndParagraph(chunk);
					break;
				case WordChunkType.TableCell:
				case WordChunkType.Table:
					// A cell mark ends the cell's last paragraph and the cell.
					this.EndParagraph(chunk);
					this.currentCell = null;
					break;
				case WordChunkType.TableRow:
					// The row mark carries the row's properties and no text; the next cell starts a new row. The row ends as
					// the twin builders end theirs (DocumentBuilder.2 row.UpdateCellWidths, DocumentConverter row.CompleteRow).
					if (this.currentRow != null)
					{
						this.currentRow.CompleteRow();
					}
					this.currentRow = null;
					this.currentCell = null;
					break;
				case WordChunkType.FieldBeginMark:
					this.fieldCodes.Push(true);
					this.SkipChunk(chunk);
					break;
				case WordChunkType.FieldSeparator:
					if (this.fieldCodes.Count > 0)
					{
						this.fieldCodes.Pop();
						this.fieldCodes.Push(false);
					}
					this.SkipChunk(chunk);
					break;
				case WordChunkType.FieldEndMark:
					if (this.fieldCodes.Count > 0)
					{
						this.fieldCodes.Pop();
					}
					this.SkipChunk(chunk);
					break;
				case WordChunkType.Footnote:
					this.StartParagraph(chunk);
					this.WriteFootnotes(chunk);
					break;
				case WordChunkType.Annotation:
					this.StartParagraph(chunk);
					this.WriteComments(chunk);
					break;
				case WordChunkType.Image:
					if (this.fieldCodes.Count > 0 && this.fieldCodes.Peek())
					{
						this.SkipChunk(chunk);
						break;
					}
					this.AppendPicture(chunk);
					break;
				case WordChunkType.Shape:
					if (!this.CanWrite(chunk))
					{
						FloatingShapeLayout properties = chunk.GetShapeProperties();
						if (properties != null)
						{
							PictureComponent picture = chunk.ReadShape() as PictureComponent;
							if (picture != null)
							{
								this.AppendShapePicture(chunk, picture);
								break;
							}
							this.StartParagraph(chunk);
							this.WriteTextBox(chunk, properties);
						}
					}
					break;
				default:
					this.SkipChunk(chunk);
					break;
			}
		}
	}

	// Starts the paragraph of a content chunk: inside a table (sprmPFInTable) in the current cell, else in the body.
	private WelriTec.Documents.Paragraph StartParagraph(DocumentChunkReader chunk)
	{
		if (this.mzj == null)
		{
			bool inTable = chunk.PreviousChunk != null && chunk.PreviousChunk.Sprms.GetBoolOrDefault((int)SprmCode.PFInTable, false);
			if (!inTable)
			{
				this.currentTable = null;
				this.currentRow = null;
				this.currentCell = null;
			}
			else
			{
				if (this.currentTable == null)
				{
					this.currentTable = this.currentBody.AddTable();
				}
				if (this.currentRow == null)
				{
					this.currentRow = new WelriTec.TableRow(this.mzz);
					this.currentTable.Rows.Add(this.currentRow);
				}
				if (this.currentCell == null)
				{
					this.currentCell = new WelriTec.TableCell(this.mzz);
					this.currentRow.Cells.Add(this.currentCell);
				}
			}
		}
		return this.naa();
	}

	private void AppendText(DocumentChunkReader chunk)
	{
		WelriTec.Documents.Paragraph paragraph = this.StartParagraph(chunk);
		WelriTec.Fields.TextRange textRange = paragraph.AppendText(chunk.ChunkText);
		this.nae(chunk, textRange.CharacterFormat);
		this.WriteParagraph(chunk, paragraph);
	}

	// A paragraph mark: the paragraph takes the mark's list, mark and paragraph formats and its style, and ends.
	private void EndParagraph(DocumentChunkReader chunk)
	{
		WelriTec.Documents.Paragraph paragraph = this.StartParagraph(chunk);
		this.nae(chunk, paragraph.ListFormat);
		this.nae(chunk, paragraph.BreakCharacterFormat);
		this.nae(chunk, paragraph);
		this.nae(paragraph, chunk);
		this.mzj = null;
	}

	/// <summary>
	/// The character properties of the chunk's run (its CHPX sprms): toggles (0 off, 1 on, 0x81 the opposite of the
	/// style's off; 0x80 keeps the style's), size in half points, underline kind, super/subscript and colour.
	/// </summary>
	protected void nae(DocumentChunkReader chunk, WelriTec.Formatting.CharacterFormat format)
	{
		ApplyCharacterSprms(chunk.CharacterSprms(), format);
	}

	/// <summary>
	/// A style's character format: the sprms of its STD's CHPX, which the style pass has put in its sprm list, read into it.
	/// </summary>
	protected void nae(WelriTec.Formatting.CharacterFormat format)
	{
		ApplyCharacterSprms(format.Sprms, format);
	}

	private static void ApplyCharacterSprms(PropertyCollection sprms, WelriTec.Formatting.CharacterFormat format)
	{
		if (sprms == null)
		{
			return;
		}
		byte value;
		if (ReadToggle(sprms, (int)SprmOpcode.CFBold, out value)) format.Bold = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFItalic, out value)) format.Italic = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFStrike, out value)) format.IsStrikeout = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFSmallCaps, out value)) format.IsSmallCaps = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFCaps, out value)) format.AllCaps = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFVanish, out value)) format.Hidden = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFOutline, out value)) format.IsOutLine = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFShadow, out value)) format.IsShadow = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFEmboss, out value)) format.Emboss = value != 0;
		if (ReadToggle(sprms, (int)SprmOpcode.CFImprint, out value)) format.Engrave = value != 0;
		if (sprms.HasEntry((int)SprmOpcode.CHps))
		{
			format.FontSize = sprms.GetUShortOrDefault((int)SprmOpcode.CHps, 0) / 2f;
		}
		if (sprms.HasEntry((int)SprmOpcode.CKul))
		{
			format.UnderlineStyle = (WelriTec.Documents.UnderlineStyle)sprms.GetByteOrDefault((int)SprmOpcode.CKul, 0);
		}
		if (sprms.HasEntry((int)SprmOpcode.CIss))
		{
			format.SubSuperScript = (WelriTec.Documents.SubSuperScript)sprms.GetByteOrDefault((int)SprmOpcode.CIss, 0);
		}
		if (sprms.HasEntry((int)SprmOpcode.CCv))
		{
			// A COLORREF: red, green, blue, then 0xFF for the automatic colour.
			int colorRef = sprms.GetInt32OrDefault((int)SprmOpcode.CCv, 0);
			if (((colorRef >> 24) & 0xFF) != 0xFF)
			{
				format.TextColor = System.Drawing.Color.FromArgb(colorRef & 0xFF, (colorRef >> 8) & 0xFF, (colorRef >> 16) & 0xFF);
			}
		}
	}

	private static bool ReadToggle(PropertyCollection sprms, int sprm, out byte value)
	{
		value = 0;
		if (!sprms.HasEntry(sprm))
		{
			return false;
		}
		byte operand = sprms.GetByteOrDefault(sprm, 0);
		if (operand == 0x80)
		{
			return false;
		}
		value = operand == 0x81 ? (byte)1 : operand;
		return true;
	}

	// The list level of a numbered paragraph (sprmPIlvl).
	protected void nae(DocumentChunkReader chunk, WelriTec.Formatting.ListFormat listFormat)
	{
		if (chunk.PreviousChunk == null)
		{
			return;
		}
		PropertyCollection sprms = chunk.PreviousChunk.Sprms;
		if (sprms.HasEntry((int)SprmCode.PIlvl))
		{
			listFormat.ListLevelNumber = sprms.GetByteOrDefault((int)SprmCode.PIlvl, 0);
		}
	}

	/// <summary>
	/// The paragraph properties of the chunk's paragraph (its PAPX sprms): alignment, indents and spacing in twips
	/// (points are twips / 20), line spacing (LSPD: 240 a single line when multiple, else a height, exact when
	/// negative), keep, widow control, page break before and right-to-left.
	/// </summary>
	protected void nae(DocumentChunkReader chunk, WelriTec.Interface.IParagraph paragraph)
	{
		WelriTec.Documents.Paragraph target = paragraph as WelriTec.Documents.Paragraph;
		if (target == null || chunk.PreviousChunk == null)
		{
			return;
		}
		PropertyCollection sprms = chunk.PreviousChunk.Sprms;
		WelriTec.Formatting.ParagraphFormat format = target.Format;
		int jc = sprms.HasEntry((int)SprmCode.PJc) ? sprms.GetByteOrDefault((int)SprmCode.PJc, 0)
			: (sprms.HasEntry((int)SprmCode.PJcEx) ? sprms.GetByteOrDefault((int)SprmCode.PJcEx, 0) : -1);
		if (jc >= 0 && jc <= 4)
		{
			format.HorizontalAlignment = (WelriTec.Documents.HorizontalAlignment)jc;
		}
		short twips;
		if (ReadTwips(sprms, (int)SprmCode.PDxaLeft, (int)SprmCode.PDxaLeft80, out twips)) format.LeftIndent = twips / 20f;
		if (ReadTwips(sprms, (int)SprmCode.PDxaRight, (int)SprmCode.PDxaRight80, out twips)) format.RightIndent = twips / 20f;
		if (ReadTwips(sprms, (int)SprmCode.PDxaLeft1, (int)SprmCode.PDxaLeft180, out twips)) format.FirstLineIndent = twips / 20f;
		if (sprms.HasEntry((int)SprmCode.PDyaBefore)) format.BeforeSpacing = sprms.GetUShortOrDefault((int)SprmCode.PDyaBefore, 0) / 20f;
		if (sprms.HasEntry((int)SprmCode.PDyaAfter)) format.AfterSpacing = sprms.GetUShortOrDefault((int)SprmCode.PDyaAfter, 0) / 20f;
		if (sprms.HasEntry((int)SprmCode.PDyaLine))
		{
			int lspd = sprms.GetInt32OrDefault((int)SprmCode.PDyaLine, 0);
			short dyaLine = (short)(lspd & 0xFFFF);
			bool multiple = ((lspd >> 16) & 0xFFFF) != 0;
			if (multiple)
			{
				format.LineSpacingRule = WelriTec.LineSpacingRule.Multiple;
				format.LineSpacing = dyaLine / 20f;
			}
			else
			{
				format.LineSpacingRule = dyaLine < 0 ? WelriTec.LineSpacingRule.Exactly : WelriTec.LineSpacingRule.AtLeast;
				format.LineSpacing = Math.Abs((int)dyaLine) / 20f;
			}
		}
		if (sprms.HasEntry((int)SprmCode.PFKeep)) format.KeepLines = sprms.GetBoolOrDefault((int)SprmCode.PFKeep, false);
		if (sprms.HasEntry((int)SprmCode.PFKeepFollow)) format.KeepFollow = sprms.GetBoolOrDefault((int)SprmCode.PFKeepFollow, false);
		if (sprms.HasEntry((int)SprmCode.PFPageBreakBefore)) format.PageBreakBefore = sprms.GetBoolOrDefault((int)SprmCode.PFPageBreakBefore, false);
		if (sprms.HasEntry((int)SprmCode.PFWidowControl)) format.IsWidowControl = sprms.GetBoolOrDefault((int)SprmCode.PFWidowControl, false);
		if (sprms.HasEntry((int)SprmCode.PFBiDi)) format.IsBidi = sprms.GetBoolOrDefault((int)SprmCode.PFBiDi, false);
	}

	// The later sprm when the file has it, else the Word 97 one.
	private static bool ReadTwips(PropertyCollection sprms, int sprm, int sprm80, out short twips)
	{
		twips = 0;
		int id = sprms.HasEntry(sprm) ? sprm : (sprms.HasEntry(sprm80) ? sprm80 : -1);
		if (id < 0)
		{
			return false;
		}
		twips = sprms.GetShortOrDefault(id, 0);
		return true;
	}

	// The paragraph's style: the name the style pass gave the PAPX's style index (istd) in the style sheet.
	protected void nae(WelriTec.Interface.IParagraph paragraph, DocumentChunkReader chunk)
	{
		WelriTec.Documents.Paragraph target = paragraph as WelriTec.Documents.Paragraph;
		if (target == null)
		{
			return;
		}
		string name;
		if (chunk.__n6b86b273ff34fce19d6b804e().GetNamesByIndex().TryGetValue(chunk.CurrentStyleIndex, out name))
		{
			target.ApplyStyle(name);
		}
	}
}
