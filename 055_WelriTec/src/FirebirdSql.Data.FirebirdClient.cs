/*
 * Writes document text, special control characters and their formatting runs into the text stream
 * of a binary word-processing document, and records fields, bookmarks, tables, pictures, text
 * boxes, embedded objects and watermarks in the shared document tables. Every write ends in
 * AppendText, WriteSpecialChar, WriteCellMark or WriteChar, which encode the character with the
 * file's encoding, add a character run and sometimes a paragraph run, then call the subclass's
 * AdvancePosition. Character positions come from the text stream offset, so each anchor, field or
 * bookmark is recorded just before or just after writing its control character. Fields keep a
 * stack of pending end marks, so StartField, StartFormField and EndField calls must nest. Shapes
 * take ids from two counters that are set in Initialize and only ever increase.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

[CLSCompliant(false)]
internal abstract partial class DocTextWriterBase : IDocTextWriter
{
	/// <summary>
	/// Source of the text and data streams. The constructor sets it; the protected constructor
	/// leaves it for a subclass to assign.
	/// </summary>
	public DocStreamSet Streams;
	public DocWriterContext Context;
	/// <summary>
	/// Style table shared by both character property builders. Initialize creates it only if a
	/// subclass has not already set it.
	/// </summary>
	protected StyleTable m_styles;
	/// <summary>
	/// Data stream offset of the last picture, text box image or embedded object that was written.
	/// </summary>
	protected int m_picturePosition;
	protected CharacterPropertyBuilder m_characterFormat;
	protected ParagraphPropertyBuilder m_paragraphFormat;
	protected CharacterPropertyBuilder m_breakCharacterFormat;
	protected ListPropertyBuilder m_listFormat;
	/// <summary>
	/// Number of cells written in the current top-level row. A TableCell chunk adds one,
	/// WriteRowEnd at depth 1 overwrites it, and a TableRow chunk resets it to zero.
	/// </summary>
	private int m_cellCount;
	private int m_styleIndex;
	/// <summary>
	/// Next id for non-picture shapes, such as text boxes and text watermarks. It starts at 3026 in
	/// Initialize.
	/// </summary>
	protected int m_shapeId;
	/// <summary>
	/// Next id for picture shapes and picture watermarks. It starts at 17000 in Initialize.
	/// </summary>
	protected int m_pictureShapeId;
	private int m_textBoxId;
	protected int m_textBoxIndex;
	/// <summary>
	/// Byte offset in the text stream where this writer's text begins. GetCharacterPosition
	/// subtracts it before dividing by the character size.
	/// </summary>
	protected int m_textStart;
	protected BinaryWriter m_textWriter;
	protected WelriTec.Core.WordSubdocument m_subdocument;
	/// <summary>
	/// End marks of fields that have been started but not yet closed, innermost on top. EndField
	/// pops one, and its count decides whether a mark is flagged as nested.
	/// </summary>
	private Stack<FieldMark> m_fieldStack = new Stack<FieldMark>();

	public DocTextWriterBase(DocStreamSet streams)
	{
		Streams = streams;
	}

	protected DocTextWriterBase()
	{
	}

	protected abstract void AdvancePosition(int count);

	public StyleTable Styles
	{
		get { return m_styles; }
	}

	StyleTable IDocTextWriter.Styles
	{
		get { return Styles; }
	}

	public int StyleIndex
	{
		get { return m_styleIndex; }
		set
		{
			// Setting the current value returns early, before the range check runs.
			if (m_styleIndex == value)
			{
				return;
			}
			// Valid indexes run from 0 to the style count minus one, so a table of 5 styles
			// accepts 0 to 4.
			if (value < 0 || value > m_styles.GetCount() - 1)
			{
				throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.DecodeString("", 4), string.Format(WelriTec.BookmarkStart.DecodeString("", 4), m_styles.GetCount() - 1));
			}
			m_styleIndex = value;
		}
	}

	int IDocTextWriter.StyleIndex
	{
		get { return StyleIndex; }
		set { StyleIndex = value; }
	}

	public CharacterPropertyBuilder CharacterFormat
	{
		get { return m_characterFormat; }
		set { m_characterFormat = value; }
	}

	CharacterPropertyBuilder IDocTextWriter.CharacterFormat
	{
		get { return CharacterFormat; }
		set { CharacterFormat = value; }
	}

	public ParagraphPropertyBuilder ParagraphFormat
	{
		get { return m_paragraphFormat; }
		set { m_paragraphFormat = value; }
	}

	ParagraphPropertyBuilder IDocTextWriter.ParagraphFormat
	{
		get { return ParagraphFormat; }
	}

	public CharacterPropertyBuilder BreakCharacterFormat
	{
		get { return m_breakCharacterFormat; }
		set { m_breakCharacterFormat = value; }
	}

	CharacterPropertyBuilder IDocTextWriter.BreakCharacterFormat
	{
		get { return BreakCharacterFormat; }
		set { BreakCharacterFormat = value; }
	}

	ListPropertyBuilder IDocTextWriter.ListFormat
	{
		get
		{
			// The list builder is created on first access around the paragraph builder current at
			// that moment. It keeps that builder even if ParagraphFormat is replaced later.
			if (m_listFormat == null)
			{
				m_listFormat = new ListPropertyBuilder(Context.GetDocumentTables().GetListTable(), m_paragraphFormat);
			}
			return m_listFormat;
		}
	}

	EscherData IDocTextWriter.Escher
	{
		get { return Context.GetDocumentTables().GetEscher(); }
	}

	public EscherData Escher
	{
		set { Context.GetDocumentTables().SetEscher(value); }
	}

	public DocStreamSet DocumentStreams
	{
		get { return Streams; }
	}

	public BinaryWriter TextWriter
	{
		get
		{
			// Created lazily over the text stream with the file's encoding, and then reused.
			if (m_textWriter == null)
			{
				m_textWriter = new BinaryWriter(Streams.GetTextStream(), Context.GetFileInfo().GetEncoding());
			}
			return m_textWriter;
		}
	}

	internal int NextTextBoxId
	{
		get
		{
			// Each call moves the id forward by 65536 before returning it, so the first call
			// returns 65536 and the second 131072.
			m_textBoxId += 65536;
			return m_textBoxId;
		}
	}

	/// <summary>
	/// Writes text that may span several paragraphs. The text is split on carriage returns, after
	/// newlines are turned into carriage returns. Each piece goes out through AppendText, and a
	/// paragraph-end character is written between pieces. For "a\nb" this writes "a", a paragraph
	/// mark, then "b".
	/// </summary>
	public virtual void WriteText(string text)
	{
		bool keepCharacter = CharacterFormat.GetKeepProperties();
		bool keepParagraph = ParagraphFormat.GetKeepProperties();
		bool keepBreak = BreakCharacterFormat.GetKeepProperties();
		bool inTable = ParagraphFormat.IsInTable();
		bool innerCell = ParagraphFormat.IsInnerCell();
		bool innerRowEnd = ParagraphFormat.IsInnerRowEnd();
		text = text.Replace(WelriTec.BookmarkStart.DecodeString("", 2), WelriTec.BookmarkStart.DecodeString("", 2));
		text = text.Replace('\n', '\r');
		string[] lines = text.Split(WelriTec.BookmarkStart.DecodeString("", 2).ToCharArray());
		int count = lines.Length;
		// With several lines, all three builders are told to keep their properties, so each piece
		// and paragraph mark shares the same formatting. The inner-cell and inner-row-end sprms
		// are removed so that the paragraph marks in between are not flagged that way.
		if (count > 1)
		{
			CharacterFormat.SetKeepProperties(true);
			ParagraphFormat.SetKeepProperties(true);
			BreakCharacterFormat.SetKeepProperties(true);
			if (innerCell)
			{
				ParagraphFormat.GetSprms().Remove(9291);
			}
			if (innerRowEnd)
			{
				ParagraphFormat.GetSprms().Remove(9292);
			}
		}
		for (int i = 0; i < count; i++)
		{
			AppendText(lines[i]);
			if (i < count - 1)
			{
				WriteSpecialChar('\r');
			}
		}
		if (count > 1)
		{
			// The character properties are cleared only if the caller had not asked to keep them.
			// The inner-cell and inner-row-end flags are restored so that the final paragraph mark
			// still carries them.
			if (!keepCharacter)
			{
				CharacterFormat.GetSprms().Clear();
			}
			if (innerCell)
			{
				ParagraphFormat.SetInnerCell(true);
			}
			if (innerRowEnd)
			{
				ParagraphFormat.SetInnerRowEnd(true);
			}
		}
		// Restores the caller's keep settings on all three builders, whatever the line count was.
		CharacterFormat.SetKeepProperties(keepCharacter);
		ParagraphFormat.SetKeepProperties(keepParagraph);
		BreakCharacterFormat.SetKeepProperties(keepBreak);
		if (inTable)
		{
			ParagraphFormat.SetInTable(inTable);
		}
	}

	/// <summary>
	/// Writes one run with no paragraph splitting. Character properties are cleared afterwards
	/// unless they are marked to be kept, and the in-table flag is written back.
	/// </summary>
	public virtual void WriteTextRun(string text)
	{
		bool inTable = ParagraphFormat.IsInTable();
		AppendText(text);
		if (!CharacterFormat.GetKeepProperties())
		{
			CharacterFormat.GetSprms().Clear();
		}
		if (inTable)
		{
			ParagraphFormat.SetInTable(inTable);
		}
	}

	void IDocTextWriter.WriteTextRun(string text)
	{
		WriteTextRun(text);
	}

	/// <summary>
	/// Depth 1 is a top-level cell and goes through the TableCell chunk. Nested cells write a cell
	/// mark with the depth and inner-cell flag set on the paragraph properties.
	/// </summary>
	public void WriteCellEnd(int depth)
	{
		if (depth == 1)
		{
			WriteChunk(WelriTec.Core.WordChunkType.TableCell);
			return;
		}
		ParagraphFormat.SetInTable(true);
		ParagraphFormat.SetTableDepth(depth);
		ParagraphFormat.SetInnerCell(true);
		WriteCellMark();
	}

	void IDocTextWriter.WriteCellEnd(int depth)
	{
		WriteCellEnd(depth);
	}

	/// <summary>
	/// At depth 1 the cell count is stored first, because the TableRow chunk builds default cell
	/// definitions from m_cellCount. Nested rows get cell definitions sized from cellCount, and
	/// table properties are added only if none are present. They are then written as an inner-cell,
	/// inner-row-end mark, and the in-table flag is cleared afterwards.
	/// </summary>
	public void WriteRowEnd(int depth, int cellCount)
	{
		if (depth == 1)
		{
			m_cellCount = cellCount;
			WriteChunk(WelriTec.Core.WordChunkType.TableRow);
			return;
		}
		if (!ParagraphFormat.HasCellDefinitions())
		{
			ParagraphFormat.SetCellDefinitions(CreateCellDefinitions(cellCount));
		}
		if (!ParagraphFormat.HasTableProperties())
		{
			ParagraphFormat.SetTableProperties(CreateTableProperties());
		}
		ParagraphFormat.SetInTable(true);
		ParagraphFormat.SetTableDepth(depth);
		ParagraphFormat.SetInnerCell(true);
		ParagraphFormat.SetInnerRowEnd(true);
		WriteCellMark();
		ParagraphFormat.SetInTable(false);
	}

	/// <summary>
	/// Maps each chunk kind to the control character written into the text. Text, section end,
	/// column break and document end write nothing here. Chunks that need a special-character run
	/// turn the Special flag on around the write and then off again.
	/// </summary>
	public virtual void WriteChunk(WelriTec.Core.WordChunkType chunkType)
	{
		switch (chunkType)
		{
			case WelriTec.Core.WordChunkType.Text:
			case WelriTec.Core.WordChunkType.SectionEnd:
			case WelriTec.Core.WordChunkType.ColumnBreak:
			case WelriTec.Core.WordChunkType.DocumentEnd:
				return;
			case WelriTec.Core.WordChunkType.ParagraphEnd:
				WriteSpecialChar('\r');
				return;
			case WelriTec.Core.WordChunkType.PageBreak:
				WriteSpecialChar('\u000C');
				return;
			case WelriTec.Core.WordChunkType.Image:
				WriteSpecialChar('\u0001');
				return;
			case WelriTec.Core.WordChunkType.Shape:
				// The picture location is reset to 0 before the shape character is written.
				CharacterFormat.SetPictureLocation(0);
				CharacterFormat.SetSpecial(true);
				WriteSpecialChar('\u0008');
				CharacterFormat.SetSpecial(false);
				return;
			case WelriTec.Core.WordChunkType.Table:
				WriteSpecialChar('\u0007');
				return;
			// A row end is written as a cell-mark character with the row-end flag set. Default
			// cell definitions come from m_cellCount, which is then reset to zero for the next
			// row.
			case WelriTec.Core.WordChunkType.TableRow:
				if (!ParagraphFormat.HasCellDefinitions())
				{
					ParagraphFormat.SetCellDefinitions(CreateCellDefinitions());
				}
				if (!ParagraphFormat.HasTableProperties())
				{
					ParagraphFormat.SetTableProperties(CreateTableProperties());
				}
				ParagraphFormat.SetInTable(true);
				ParagraphFormat.SetRowEnd(true);
				WriteSpecialChar('\u0007');
				ParagraphFormat.SetInTable(false);
				m_cellCount = 0;
				return;
			// The in-table flag is set so the cell mark's paragraph run is marked as inside a
			// table.
			case WelriTec.Core.WordChunkType.TableCell:
				ParagraphFormat.SetInTable(true);
				WriteSpecialChar('\u0007');
				m_cellCount++;
				return;
			case WelriTec.Core.WordChunkType.Footnote:
				CharacterFormat.SetSpecial(true);
				WriteSpecialChar('\u0002');
				CharacterFormat.SetSpecial(false);
				return;
			case WelriTec.Core.WordChunkType.FieldBeginMark:
				CharacterFormat.SetSpecial(true);
				WriteSpecialChar('\u0013');
				CharacterFormat.SetSpecial(false);
				return;
			case WelriTec.Core.WordChunkType.FieldSeparator:
				CharacterFormat.SetSpecial(true);
				WriteSpecialChar('\u0014');
				CharacterFormat.SetSpecial(false);
				return;
			case WelriTec.Core.WordChunkType.FieldEndMark:
				CharacterFormat.SetSpecial(true);
				WriteSpecialChar('\u0015');
				CharacterFormat.SetSpecial(false);
				return;
			case WelriTec.Core.WordChunkType.Tab:
				WriteSpecialChar('\t');
				return;
			case WelriTec.Core.WordChunkType.Annotation:
				CharacterFormat.SetSpecial(true);
				WriteSpecialChar('\u0005');
				CharacterFormat.SetSpecial(false);
				return;
			case WelriTec.Core.WordChunkType.LineBreak:
				WriteSpecialChar('\u000B');
				return;
			case WelriTec.Core.WordChunkType.Symbol:
				CharacterFormat.SetSpecial(true);
				WriteSpecialChar('(');
				CharacterFormat.SetSpecial(false);
				return;
			default:
				return;
		}
	}

	public CellDefinitionList CreateCellDefinitions()
	{
		return new CellDefinitionList(m_cellCount);
	}

	public CellDefinitionList CreateCellDefinitions(int cellCount)
	{
		return new CellDefinitionList(cellCount);
	}

	public TableRowProperties CreateTableProperties()
	{
		return new TableRowProperties();
	}

	/// <summary>
	/// The begin mark is recorded at the position of the begin character, before that character is
	/// written. The field code is then written with the character properties kept, so the code and
	/// the begin character share the same formatting. An optional separator is recorded the same
	/// way. The end mark is not written here; it is pushed for EndField to emit later.
	/// </summary>
	public void StartField(string code, bool hasSeparator)
	{
		// An empty or null code throws before anything is written to the streams.
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.DecodeString("", 11));
		}
		bool keepProperties = CharacterFormat.GetKeepProperties();
		CharacterFormat.SetKeepProperties(true);
		int position = GetCharacterPosition();
		FieldMark beginMark = CreateFieldBeginMark(FieldTypeParser.Parse(code));
		AddField(beginMark, position);
		WriteTextRun(code);
		CharacterFormat.SetKeepProperties(keepProperties);
		if (hasSeparator)
		{
			position = GetCharacterPosition();
			FieldMark separatorMark = CreateFieldSeparatorMark();
			AddField(separatorMark, position);
		}
		FieldMark endMark = new FieldMark();
		endMark.SetHasSeparator(hasSeparator);
		m_fieldStack.Push(endMark);
	}

	void IDocTextWriter.StartField(string code, bool hasSeparator)
	{
		StartField(code, hasSeparator);
	}

	/// <summary>
	/// Works like the code-only overload, but takes the field type from the field object. An
	/// unknown type falls back to the field's source type. Reference-type fields (Ref, PageRef,
	/// NoteRef) also get a data block written after their code.
	/// </summary>
	public void StartField(string code, WelriTec.Fields.Field field, bool hasSeparator)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.DecodeString("", 5));
		}
		bool keepProperties = CharacterFormat.GetKeepProperties();
		CharacterFormat.SetKeepProperties(true);
		int position = GetCharacterPosition();
		FieldMark beginMark = CreateFieldBeginMark(field.Type);
		if (field.Type == WelriTec.FieldType.FieldUnknown)
		{
			beginMark.SetFieldType((WelriTec.FieldType)field.SourceFieldType);
		}
		AddField(beginMark, position);
		// The suffix is added only when the code does not already end with it, the next sibling is
		// not a merge field, and the field's own Code is empty.
		if (!code.EndsWith(WelriTec.BookmarkStart.DecodeString("", 5)) && !(field.NextSibling is WelriTec.Fields.MergeField) && string.IsNullOrEmpty(field.Code))
		{
			code += WelriTec.BookmarkStart.DecodeString("", 5);
		}
		WriteTextRun(code);
		if (field.Type == WelriTec.FieldType.FieldRef || field.Type == WelriTec.FieldType.FieldPageRef || field.Type == WelriTec.FieldType.FieldNoteRef)
		{
			WriteFieldData(field);
		}
		CharacterFormat.SetKeepProperties(keepProperties);
		if (hasSeparator)
		{
			position = GetCharacterPosition();
			FieldMark separatorMark = CreateFieldSeparatorMark();
			AddField(separatorMark, position);
		}
		FieldMark endMark = new FieldMark();
		// In this overload the pending end mark is always flagged as having a separator, whatever
		// hasSeparator says. It also carries the field's locked state.
		endMark.SetHasSeparator(true);
		endMark.SetLocked(field.IsLocked);
		m_fieldStack.Push(endMark);
	}

	public void WriteFieldSeparator()
	{
		int position = GetCharacterPosition();
		FieldMark separatorMark = CreateFieldSeparatorMark();
		AddField(separatorMark, position);
	}

	void IDocTextWriter.WriteFieldSeparator()
	{
		WriteFieldSeparator();
	}

	void IDocTextWriter.EndField()
	{
		if (m_fieldStack.Count > 0)
		{
			FieldMark endMark = m_fieldStack.Pop();
			endMark.SetMarkType((byte)21);
			endMark.SetNested(m_fieldStack.Count != 0);
			int position = GetCharacterPosition();
			AddField(endMark, position);
			WriteFieldEndMark();
		}
	}

	/// <summary>
	/// Writes only the begin character, the code and the end character. No field table entries are
	/// made and nothing is pushed on the field stack. Character properties are cleared afterwards.
	/// </summary>
	public void WriteSimpleField(string code)
	{
		bool keepProperties = CharacterFormat.GetKeepProperties();
		CharacterFormat.SetKeepProperties(true);
		WriteChunk(WelriTec.Core.WordChunkType.FieldBeginMark);
		WriteTextRun(code);
		WriteChunk(WelriTec.Core.WordChunkType.FieldEndMark);
		CharacterFormat.GetSprms().Clear();
		CharacterFormat.SetKeepProperties(keepProperties);
	}

	void IDocTextWriter.WriteSimpleField(string code)
	{
		WriteSimpleField(code);
	}

	/// <summary>
	/// A non-null result gives the field a separator. The result text is then written and the field
	/// is closed with CompleteField.
	/// </summary>
	public void WriteField(string code, string result)
	{
		if (result != null)
		{
			StartField(code, true);
		}
		else
		{
			StartField(code, false);
		}
		WriteText(result);
		CompleteField();
	}

	public void StartFormField(string code, FormFieldData formField)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.DecodeString("", 7));
		}
		bool keepProperties = CharacterFormat.GetKeepProperties();
		CharacterFormat.SetKeepProperties(true);
		// A separator is used for text-input form fields, and also whenever the field kind is 1.
		bool hasSeparator = false;
		if (formField != null)
		{
			hasSeparator = formField.GetFormFieldType() == WelriTec.Documents.FormFieldType.TextInput;
			if (formField.GetFieldKind() == 1)
			{
				hasSeparator = true;
			}
		}
		int position = GetCharacterPosition();
		FieldMark beginMark = CreateFieldBeginMark(FieldTypeParser.Parse(code));
		AddField(beginMark, position);
		WriteTextRun(code);
		// The form field data is written to the data stream at dataPosition. An image character
		// then points the character run at that offset, marked as data and OLE2.
		CharacterFormat.SetKeepProperties(false);
		int dataPosition = (int)Streams.GetDataStream().Position;
		if (formField != null)
		{
			formField.WriteTo(Streams.GetDataStream());
			CharacterFormat.SetData(true);
			CharacterFormat.SetPictureLocation(dataPosition);
			CharacterFormat.SetOle2(true);
			CharacterFormat.SetSpecial(true);
			WriteChunk(WelriTec.Core.WordChunkType.Image);
			CharacterFormat.SetKeepProperties(true);
		}
		CharacterFormat.SetKeepProperties(keepProperties);
		FieldMark endMark = new FieldMark();
		endMark.SetHasSeparator(hasSeparator);
		m_fieldStack.Push(endMark);
	}

	public void WriteLinkField(string text, string target, bool isUrl)
	{
		string format = WelriTec.BookmarkStart.DecodeString("", 7);
		string switchText = isUrl ? "" : WelriTec.BookmarkStart.DecodeString("", 7);
		StartField(string.Format(format, switchText, target), true);
		WriteText(text);
		CompleteField();
	}

	public void WritePicture(WelriTec.Fields.DocPicture picture)
	{
		// The height and width are taken from the image, so this overload needs picture.Image to
		// be set.
		WritePicture(picture, picture.Image.Height, picture.Image.Width);
	}

	public void WritePicture(WelriTec.Fields.DocPicture picture, int height, int width)
	{
		// If there is no image, nothing is written. The picture location and Special flag are then
		// left unchanged.
		if (picture.Image == null)
		{
			return;
		}
		// The run's picture location is set to the data stream offset before the picture writer
		// appends the picture there, so the image character points at the start of its data.
		m_picturePosition = (int)Streams.GetDataStream().Position;
		CharacterFormat.SetPictureLocation(m_picturePosition);
		CharacterFormat.SetSpecial(true);
		Context.GetPictureWriter().Write(picture, height, width);
		WriteChunk(WelriTec.Core.WordChunkType.Image);
		CharacterFormat.SetSpecial(false);
	}

	/// <summary>
	/// The shape character is written first, at position. A shared picture then looks through the
	/// registered shapes for a container holding the same image record. If one is found, the anchor
	/// takes that container's id and only a shape table entry is added. Otherwise a new id is
	/// assigned and the picture is registered or reused through RegisterPicture.
	/// </summary>
	public void WritePictureShape(WelriTec.Fields.DocPicture picture, PictureAnchor anchor)
	{
		bool reused = false;
		int position = GetCharacterPosition();
		WriteChunk(WelriTec.Core.WordChunkType.Shape);
		ShapeContainer existing = null;
		if (GetShapeRegistry().GetShapes().ContainsKey(anchor.GetShapeId()))
		{
			existing = GetShapeRegistry().GetShapes()[anchor.GetShapeId()] as ShapeContainer;
		}
		int[] shapeIds = new int[GetShapeRegistry().GetShapes().Count];
		GetShapeRegistry().GetShapes().Keys.CopyTo(shapeIds, 0);
		if (((WelriTec.Fields.ParagraphBase)picture).IsShared)
		{
			for (int i = 0; i < shapeIds.Length; i++)
			{
				ShapeContainer candidate = GetShapeRegistry().GetShapes()[shapeIds[i]] as ShapeContainer;
				// A registered shape that is not a ShapeContainer stops the search, and the
				// picture is treated as not reused.
				if (candidate == null)
				{
					reused = false;
					break;
				}
				if (candidate.GetBlipEntry() == null || candidate.GetBlipEntry().GetBlip().GetImageRecord() != picture.ImageRecord)
				{
					continue;
				}
				// In a header or footer whose document has no Escher data, the search stops
				// without reuse, so a new shape is registered.
				if (picture.Document != null && picture.Document.Escher == null && m_subdocument == WelriTec.Core.WordSubdocument.HeaderFooter && ((WelriTec.Fields.ParagraphBase)picture).IsShared)
				{
					break;
				}
				((ShapeAnchor)anchor).SetShapeId(shapeIds[i]);
				Context.GetDocumentTables().GetShapeTable().Add((ShapeAnchor)anchor, m_subdocument, position);
				reused = true;
				break;
			}
		}
		if (!reused)
		{
			AssignShapeId((ShapeAnchorBase)anchor);
			RegisterPicture(picture, existing, anchor);
			Context.GetDocumentTables().GetShapeTable().Add((ShapeAnchor)anchor, m_subdocument, position);
		}
	}

	/// <summary>
	/// Returns the text box's shape id. An inline text box with no registered container goes
	/// through WriteInlineTextBox. A registered container that already holds a text box is reused;
	/// any other case creates a new container. The anchor is recorded at the position just before
	/// the shape character.
	/// </summary>
	public int WriteTextBox(WelriTec.Formatting.TextBoxFormat format)
	{
		ShapeContainer container = null;
		if (GetShapeRegistry().GetShapes().ContainsKey(format.TextBoxShapeID))
		{
			container = GetShapeRegistry().GetShapes()[format.TextBoxShapeID] as ShapeContainer;
		}
		if (container == null && format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
		{
			return WriteInlineTextBox(format);
		}
		if (container != null && container.GetShapeProperties().GetTextBox() != null)
		{
			ReuseTextBoxContainer(container, format);
		}
		else
		{
			CreateTextBoxContainer(format);
		}
		int position = GetCharacterPosition();
		ShapeAnchor anchor = new ShapeAnchor();
		ShapeAnchorBuilder.Apply(anchor, format);
		Context.GetDocumentTables().GetShapeTable().Add(anchor, m_subdocument, position);
		WriteChunk(WelriTec.Core.WordChunkType.Shape);
		return format.TextBoxShapeID;
	}

	int IDocTextWriter.WriteTextBox(WelriTec.Formatting.TextBoxFormat format)
	{
		return WriteTextBox(format);
	}

	/// <summary>
	/// Uses the current shape id before CreateTextBoxContainer increments it. The box is wrapped in
	/// a field with a separator. The shape character is followed by an image character whose data
	/// the picture writer produces, and the field is closed with CompleteField.
	/// </summary>
	public int WriteInlineTextBox(WelriTec.Formatting.TextBoxFormat format)
	{
		format.TextBoxShapeID = m_shapeId;
		ShapeAnchor anchor = new ShapeAnchor();
		ShapeAnchorBuilder.Apply(anchor, format);
		CreateTextBoxContainer(format);
		StartField(WelriTec.BookmarkStart.DecodeString("", 9), true);
		int position = GetCharacterPosition();
		// Inside the inline field the anchor is placed at left 0, anchored, and in front of text.
		anchor.SetLeft(0);
		anchor.SetAnchored(true);
		anchor.SetWrappingStyle(WelriTec.Documents.TextWrappingStyle.InFrontOfText);
		Context.GetDocumentTables().GetShapeTable().Add(anchor, m_subdocument, position);
		WriteChunk(WelriTec.Core.WordChunkType.Shape);
		m_picturePosition = (int)Streams.GetDataStream().Position;
		CharacterFormat.SetPictureLocation(m_picturePosition);
		CharacterFormat.SetSpecial(true);
		m_picturePosition = Context.GetPictureWriter().Write(format);
		WriteChunk(WelriTec.Core.WordChunkType.Image);
		CharacterFormat.SetSpecial(false);
		CompleteField();
		return format.TextBoxShapeID;
	}

	public void WriteTextBoxShape(TextBoxShapeData textBox)
	{
		// Only a registered container gets fresh ids, and only when it has text box items. The
		// anchor then takes the container's id and the container is registered again. The shape
		// table entry and the shape character are written in every case.
		if (GetShapeRegistry().GetShapes().ContainsKey(textBox.GetAnchor().GetShapeId()))
		{
			ShapeContainerBase container = GetShapeRegistry().GetShapes()[textBox.GetAnchor().GetShapeId()];
			WelriTec.Collections.TextBoxItemCollection items = textBox.GetItems();
			m_textBoxIndex = 0;
			if (items.Count > 0)
			{
				container.AssignIds(items, ref m_shapeId, ref m_pictureShapeId, ref m_textBoxId, ref m_textBoxIndex);
			}
			int shapeId = container.GetShapeId();
			textBox.GetAnchor().SetShapeId(shapeId);
			GetShapeRegistry().AddContainer(container);
		}
		int position = GetCharacterPosition();
		Context.GetDocumentTables().GetShapeTable().Add(textBox.GetAnchor(), m_subdocument, position);
		WriteChunk(WelriTec.Core.WordChunkType.Shape);
	}

	/// <summary>
	/// A stored object with a known data offset is pointed at directly and flagged as an object.
	/// Any other object is written through the picture writer at the current data stream offset.
	/// </summary>
	public void WriteEmbeddedObject(OleObjectData embeddedObject)
	{
		if (embeddedObject.IsStored() && embeddedObject.GetDataOffset() != -1)
		{
			CharacterFormat.SetPictureLocation(embeddedObject.GetDataOffset());
			CharacterFormat.SetObject(true);
		}
		else
		{
			int position = (int)Streams.GetDataStream().Position;
			m_picturePosition = position;
			CharacterFormat.SetPictureLocation(m_picturePosition);
			m_picturePosition = Context.GetPictureWriter().Write(embeddedObject);
			// If the writer returned the same offset it started from, the data stream is moved
			// forward one byte. The next picture or object then does not get the same location.
			if (position == m_picturePosition)
			{
				Streams.GetDataStream().Position += 1L;
			}
		}
		CharacterFormat.SetSpecial(true);
		WriteChunk(WelriTec.Core.WordChunkType.Image);
	}

	/// <summary>
	/// The name and the start position are added together, so a bookmark's index in the name list
	/// matches its index in the bookmark table. IndexOf returns the first match, so a duplicate
	/// name resolves to the earlier bookmark.
	/// </summary>
	public void WriteBookmarkStart(string name, WelriTec.BookmarkStart bookmark)
	{
		Context.GetDocumentTables().GetBookmarkNames().Add(name);
		int position = GetCharacterPosition();
		Context.GetDocumentTables().GetBookmarkTable().AddStart(position);
		int index = Context.GetDocumentTables().GetBookmarkNames().IndexOf(name);
		// For column bookmarks the last column is stored plus one: columns 1 to 3 are stored as
		// first 1 and last 4.
		if (bookmark.ColumnLast > -1 && index != -1)
		{
			BookmarkTable table = Context.GetDocumentTables().GetBookmarkTable();
			table.SetColumnBookmark(index, true);
			table.SetFirstColumn(index, bookmark.ColumnFirst);
			table.SetLastColumn(index, bookmark.ColumnLast + 1);
		}
	}

	public void WriteBookmarkEnd(string name)
	{
		// An end for an unknown name is ignored. A known name sets the end of the first bookmark
		// with that name.
		int index = Context.GetDocumentTables().GetBookmarkNames().IndexOf(name);
		if (index == -1)
		{
			return;
		}
		int position = GetCharacterPosition();
		Context.GetDocumentTables().GetBookmarkTable().SetEnd(index, position);
	}

	void IDocTextWriter.WriteBookmarkEnd(string name)
	{
		WriteBookmarkEnd(name);
	}

	public void WriteWatermark(WelriTec.WatermarkBase watermark, UnitConverter converter, float maxWidth)
	{
		// The watermark container is registered under the header/footer subdocument, while the
		// shape table entry uses this writer's current subdocument.
		ShapeAnchor anchor = CreateWatermarkAnchor();
		ShapeContainer container = new ShapeContainer(watermark.Document);
		if (watermark.Type == WelriTec.Documents.WatermarkType.TextWatermark)
		{
			container = CreateTextWatermark(watermark, anchor, converter);
		}
		else
		{
			container = CreatePictureWatermark(watermark, anchor, converter, maxWidth);
		}
		GetShapeRegistry().Add(WelriTec.Core.WordSubdocument.HeaderFooter, (EscherRecordBase)container);
		int position = GetCharacterPosition();
		Context.GetDocumentTables().GetShapeTable().Add(anchor, m_subdocument, position);
		WriteChunk(WelriTec.Core.WordChunkType.Shape);
	}

	/// <summary>
	/// Sets both shape id counters, creates the style table if a subclass has not already supplied
	/// one, and builds fresh property builders that share it. The style index starts at the table's
	/// default index.
	/// </summary>
	protected virtual void Initialize()
	{
		m_shapeId = 3026;
		m_pictureShapeId = 17000;
		if (m_styles == null)
		{
			m_styles = new StyleTable(true);
		}
		m_characterFormat = new CharacterPropertyBuilder(m_styles);
		m_breakCharacterFormat = new CharacterPropertyBuilder(m_styles);
		m_paragraphFormat = new ParagraphPropertyBuilder();
		m_styleIndex = m_styles.GetDefaultIndex();
	}

	protected void AppendText(string text)
	{
		// Null or empty text writes nothing and adds no run. Otherwise the encoded bytes are
		// written and a character run is closed at the new stream end. The position moves forward
		// by the number of UTF-16 characters in text, not by the number of bytes.
		if (text != null && text != string.Empty)
		{
			byte[] bytes = Context.GetFileInfo().GetEncoding().GetBytes(text);
			Streams.GetTextStream().Write(bytes, 0, bytes.Length);
			AddCharacterRun(false);
			AdvancePosition(text.Length);
		}
	}

	protected void AddCharacterRun(bool isBreak)
	{
		CharacterPropertyRun run = null;
		if (isBreak)
		{
			run = m_breakCharacterFormat.BuildRun();
		}
		else
		{
			run = m_characterFormat.BuildRun();
		}
		// The run is keyed by the text stream offset after the write, so it covers the text up to
		// that point.
		Context.GetFormatTables().AddCharacterRun((uint)Streams.GetTextStream().Position, run);
	}

	protected void AddParagraphRun()
	{
		MemoryStream stream = Streams.GetTextStream();
		PropertyHolder holder = m_paragraphFormat.GetPropertyHolder();
		ParagraphPropertyRun run = new ParagraphPropertyRun(m_paragraphFormat.BuildSprms());
		// The style sprm is set only when the held properties contain sprm 17920. The style index
		// is set in every case.
		if (holder.GetSprms().Find(17920) != null)
		{
			run.SetStyleSprm((ushort)StyleIndex);
		}
		run.SetStyleIndex((ushort)StyleIndex);
		Context.GetFormatTables().AddParagraphRun((uint)stream.Position, run, Streams.GetDataStream());
	}

	protected void WriteRawChar(char character)
	{
		MemoryStream stream = Streams.GetTextStream();
		byte[] bytes = Context.GetFileInfo().GetEncoding().GetBytes(character.ToString());
		stream.Write(bytes, 0, bytes.Length);
	}

	protected void WriteSpecialChar(char character)
	{
		WriteRawChar(character);
		AddCharacterRun(character == '\r' || character == '\u0007');
		if (character == '\r' || character == '\u000C' || character == '\u0007')
		{
			AddParagraphRun();
		}
		AdvancePosition(1);
	}

	/// <summary>
	/// Writes the character and moves the position forward without adding any character or
	/// paragraph run.
	/// </summary>
	public void WriteChar(char character)
	{
		WriteRawChar(character);
		AdvancePosition(1);
	}

	/// <summary>
	/// Unlike a cell mark written through WriteSpecialChar, this uses the normal character format
	/// for its run. It is the path used for nested cell and row ends.
	/// </summary>
	protected void WriteCellMark()
	{
		WriteRawChar('\u0007');
		AddCharacterRun(false);
		AddParagraphRun();
		AdvancePosition(1);
	}

	internal virtual int GetCharacterPosition()
	{
		// The byte offset is converted to characters. With a character size of 2, an offset of 20
		// bytes past m_textStart gives position 10.
		int offset = (int)(Streams.GetTextStream().Position - m_textStart);
		return offset / Context.GetFileInfo().GetCharacterSize();
	}

	private void AssignShapeId(ShapeAnchorBase anchor)
	{
		// Picture anchors take the picture counter, and all other anchors take the general shape
		// counter. Neither counter is incremented here.
		if (anchor is PictureAnchor)
		{
			anchor.SetShapeId(m_pictureShapeId);
			return;
		}
		anchor.SetShapeId(m_shapeId);
	}

	protected FieldMark CreateFieldBeginMark(WelriTec.FieldType fieldType)
	{
		FieldMark mark = new FieldMark();
		mark.SetMarkType((byte)19);
		if (fieldType == WelriTec.FieldType.FieldShape)
		{
			mark.SetFieldType(WelriTec.FieldType.FieldRefNoKeyword);
		}
		else
		{
			mark.SetFieldType(fieldType);
		}
		WriteChunk(WelriTec.Core.WordChunkType.FieldBeginMark);
		return mark;
	}

	protected FieldMark CreateFieldSeparatorMark()
	{
		FieldMark mark = new FieldMark();
		mark.SetMarkType((byte)20);
		mark.SetNested(m_fieldStack.Count > 1);
		WriteChunk(WelriTec.Core.WordChunkType.FieldSeparator);
		return mark;
	}

	protected void WriteFieldEndMark()
	{
		WriteChunk(WelriTec.Core.WordChunkType.FieldEndMark);
	}

	/// <summary>
	/// Writes a data block for a reference field and points an image character at it. The data area
	/// is 29 + (value length + 1) * 2 bytes. For a 3-character value that is 29 + 8 = 37 bytes
	/// after the header.
	/// </summary>
	protected void WriteFieldData(WelriTec.Fields.Field field)
	{
		CharacterFormat.SetKeepProperties(false);
		int dataPosition = (int)Streams.GetDataStream().Position;
		BinaryWriter writer = new BinaryWriter(Streams.GetDataStream());
		PictureDataHeader header = new PictureDataHeader();
		header.TotalSize = 29 + (field.Value.Length + 1) * 2 + header.HeaderSize;
		header.Write(Streams.GetDataStream());
		byte[] data = new byte[header.TotalSize - header.HeaderSize];
		data[0] = Convert.ToByte(8);
		string hexText = WelriTec.BookmarkStart.DecodeString("", 13);
		// A space-separated list of hex values is parsed into bytes and copied into the block
		// starting at offset 1.
		string[] hexParts = hexText.Split(new char[] { ' ' });
		byte[] prefix = new byte[hexParts.Length];
		for (int i = 0; i < hexParts.Length; i++)
		{
			int value = int.Parse(hexParts[i], NumberStyles.HexNumber);
			prefix[i] = Convert.ToByte(value.ToString());
		}
		prefix.CopyTo(data, 1);
		data[17] = Convert.ToByte(2u);
		data[21] = Convert.ToByte(8);
		// Offset 25 holds the character count including the extra suffix. The UTF-16 text starts
		// at offset 29.
		data[25] = Convert.ToByte(field.Value.Length + 1);
		byte[] valueBytes = Encoding.Unicode.GetBytes((field.Value + WelriTec.BookmarkStart.DecodeString("", 13)).ToCharArray());
		valueBytes.CopyTo(data, 29);
		writer.Write(data);
		CharacterFormat.SetData(true);
		CharacterFormat.SetPictureLocation(dataPosition);
		CharacterFormat.SetOle2(true);
		CharacterFormat.SetSpecial(true);
		WriteChunk(WelriTec.Core.WordChunkType.Image);
		CharacterFormat.SetKeepProperties(true);
	}

	protected void AddField(FieldMark mark, int position)
	{
		Context.GetDocumentTables().GetFieldTable().Add(m_subdocument, mark, position);
	}

	/// <summary>
	/// The shape id is taken from m_shapeId, which is then incremented. The text box identifier
	/// comes from NextTextBoxId, so each new box moves that counter forward by 65536.
	/// </summary>
	public void CreateTextBoxContainer(WelriTec.Formatting.TextBoxFormat format)
	{
		format.TextBoxShapeID = m_shapeId;
		format.TextBoxIdentificator = (float)NextTextBoxId;
		ShapeContainer container = new ShapeContainer(format.Document);
		container.InitTextBox(format);
		GetShapeRegistry().Add(m_subdocument, (EscherRecordBase)container);
		m_shapeId++;
	}

	/// <summary>
	/// The container is registered under the current shape id and its text box is reset. AssignIds
	/// may advance the id counters through the ref arguments. The identifier is read from
	/// m_textBoxId after that call.
	/// </summary>
	internal void ReuseTextBoxContainer(ShapeContainer container, WelriTec.Formatting.TextBoxFormat format)
	{
		m_textBoxIndex = 0;
		if (container.GetShapeProperties() != null)
		{
			RegisterShape(container.GetShape().GetShapeId(), m_shapeId, container);
			container.GetShapeProperties().GetTextBox().Reset();
			format.TextBoxShapeID = m_shapeId;
			container.AssignIds((WelriTec.Collections.TextBoxItemCollection)null, ref m_shapeId, ref m_pictureShapeId, ref m_textBoxId, ref m_textBoxIndex);
			format.TextBoxIdentificator = (float)m_textBoxId;
			container.SetTextBoxFormat(format);
		}
	}

	internal void RegisterPicture(WelriTec.Fields.DocPicture picture, ShapeContainer container, PictureAnchor anchor)
	{
		// A new container is built when there is none, it has no blip, a metafile picture meets a
		// metafile blip, the blip is shared, or the document preserves blips. Otherwise the
		// existing blip is registered under its blip property value and the container is reused.
		bool createNew = container == null
			|| container.GetBlipEntry() == null
			|| (picture.IsMetaFile && container.GetBlipEntry().GetBlip() is MetafileBlip)
			|| container.GetBlipEntry().GetBlip().IsShared()
			|| picture.Document.PreserveBlips;
		if (!createNew)
		{
			GetShapeRegistry().SetBlip((int)container.GetShapeProperties().GetBlipProperty().GetValue(), container.GetBlipEntry());
			ReusePictureContainer(container, anchor);
			return;
		}
		container = new ShapeContainer(picture.Document);
		container.InitPicture(picture, anchor);
		// The picture counter is incremented after InitPicture, so the new container uses the id
		// that AssignShapeId put on the anchor.
		m_pictureShapeId++;
		GetShapeRegistry().Add(m_subdocument, (EscherRecordBase)container);
	}

	internal void ReusePictureContainer(ShapeContainer container, PictureAnchor anchor)
	{
		// The container is registered under the current picture id and renumbered to it. The
		// counter is then incremented for the next picture.
		RegisterShape(container.GetShape().GetShapeId(), m_pictureShapeId, container);
		container.GetShape().SetIdAssigned(true);
		container.GetShape().SetShapeId(m_pictureShapeId);
		m_pictureShapeId++;
		container.SetAnchor(anchor);
	}

	private void RegisterShape(int previousId, int shapeId, ShapeContainer container)
	{
		try
		{
			// If Add throws, for example because the key is already present, the error is
			// discarded and the earlier entry stays.
			GetShapeRegistry().GetShapes().Add(shapeId, (ShapeContainerBase)container);
		}
		catch
		{
		}
	}

	private ShapeAnchor CreateWatermarkAnchor()
	{
		// These size defaults are later overwritten by CreateTextWatermark or
		// CreatePictureWatermark.
		ShapeAnchor anchor = new ShapeAnchor();
		anchor.SetHeight(2000);
		anchor.SetWidth(2000);
		anchor.SetHorizontalOrigin(WelriTec.Documents.HorizontalOrigin.Column);
		anchor.SetVerticalOrigin(WelriTec.Documents.VerticalOrigin.Paragraph);
		anchor.SetWrappingStyle(WelriTec.Documents.TextWrappingStyle.InFrontOfText);
		anchor.SetWrappingType(WelriTec.Documents.TextWrappingType.Both);
		return anchor;
	}

	private ShapeContainer CreateTextWatermark(WelriTec.WatermarkBase watermark, ShapeAnchor anchor, UnitConverter converter)
	{
		WelriTec.TextWatermark textWatermark = watermark as WelriTec.TextWatermark;
		ShapeContainer container = new ShapeContainer(watermark.Document);
		container.InitTextWatermark(GetHeaderIndex(), textWatermark);
		// A height of -1 means the size comes from ShapeSize scaled by fixed factors. A 100 by 200
		// shape size gives a height of 1343 and a width of 2776.
		if (textWatermark.ShapeHeightInPixels == -1)
		{
			System.Drawing.SizeF heightSize = textWatermark.ShapeSize;
			anchor.SetHeight((int)(heightSize.Height * 13.43f));
			System.Drawing.SizeF widthSize = textWatermark.ShapeSize;
			anchor.SetWidth((int)(widthSize.Width * 13.88f));
		}
		else
		{
			anchor.SetHeight(textWatermark.ShapeHeightInPixels);
			anchor.SetWidth(textWatermark.ShapeWidthInPixels);
		}
		anchor.SetShapeId(m_shapeId);
		container.GetShape().SetShapeId(m_shapeId);
		m_shapeId++;
		container.SetWatermark(true);
		return container;
	}

	private ShapeContainer CreatePictureWatermark(WelriTec.WatermarkBase watermark, ShapeAnchor anchor, UnitConverter converter, float maxWidth)
	{
		ShapeContainer container = new ShapeContainer(watermark.Document);
		WelriTec.PictureWatermark pictureWatermark = watermark as WelriTec.PictureWatermark;
		System.Drawing.SizeF size = GetWatermarkSize(pictureWatermark, maxWidth, converter);
		InitPictureWatermark(pictureWatermark, container);
		_ = pictureWatermark.Picture;
		// The converted point sizes are multiplied by 15 and then scaled as a percentage. A
		// converted width of 100 becomes 1500, and a Scaling of 50 gives 750.
		float scale = 15;
		float height = converter.Convert(size.Height, Spire.Layouting.PrintUnits.Point) * scale;
		float width = converter.Convert(size.Width, Spire.Layouting.PrintUnits.Point) * scale;
		anchor.SetWidth((int)(width / 100f * pictureWatermark.Scaling));
		anchor.SetHeight((int)(height / 100f * pictureWatermark.Scaling));
		anchor.SetShapeId(m_pictureShapeId);
		container.GetShape().SetShapeId(m_pictureShapeId);
		m_pictureShapeId++;
		container.SetWatermark(true);
		return container;
	}

	private System.Drawing.SizeF GetWatermarkSize(WelriTec.PictureWatermark watermark, float maxWidth, UnitConverter converter)
	{
		float height = watermark.WordPicture.Height;
		float width = watermark.WordPicture.Width;
		System.Drawing.SizeF size = new System.Drawing.SizeF(width, height);
		if (width > maxWidth)
		{
			_ = watermark.Picture;
		}
		return size;
	}

	private void InitPictureWatermark(WelriTec.PictureWatermark watermark, ShapeContainer container)
	{
		// A blip index is kept only if the registry already holds that blip. Otherwise it is
		// replaced with -1.
		if (watermark.OriginalPib != -1)
		{
			bool exists = GetShapeRegistry().ContainsBlip(watermark.OriginalPib);
			watermark.OriginalPib = exists ? watermark.OriginalPib : -1;
		}
		container.InitPictureWatermark(GetHeaderIndex(), watermark);
		container.SetBlipIndex(watermark.OriginalPib);
	}

	/// <summary>
	/// Requires this writer to be a HeaderFooterTextWriter. An odd header maps to 2, a first-page
	/// header to 1, and every other header type to 3.
	/// </summary>
	private int GetHeaderIndex()
	{
		WelriTec.Core.HeaderType headerType = (this as HeaderFooterTextWriter).GetHeaderType();
		if (headerType == WelriTec.Core.HeaderType.OddHeader)
		{
			return 2;
		}
		if (headerType == WelriTec.Core.HeaderType.FirstPageHeader)
		{
			return 1;
		}
		return 3;
	}
}
