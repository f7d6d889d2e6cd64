/*
 * Writes document content as an encoded character stream into the package's main stream, and
 * records side tables as it goes: character and paragraph property runs, field characters,
 * bookmarks, shape anchors and drawing objects. Text and control characters all go through
 * WriteRawChar. WriteChpx and WritePapx then key the current character-layer or paragraph-layer
 * properties to the stream position, and the abstract WriteText(int) lets derived writers count
 * the characters. Fields use a stack of StoryRange entries: WriteFieldStart and WriteFormField
 * push onto it and WriteFieldEnd pops, so starts and ends must be balanced. Shapes, pictures, text
 * boxes and watermarks build Escher containers, take ids from shared counters seeded in
 * BuiltinProperties, register with the DrawingContext and anchor at the current text position
 * before writing the shape character.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using Spire.Layouting;

[CLSCompliant(false)]
internal abstract class DocumentBase : ParagraphWriter
{
	/// <summary>
	/// Package whose main stream receives the text bytes and whose data stream receives picture,
	/// shape, form-field and embedded field data.
	/// </summary>
	public ZipPackage file;
	/// <summary>
	/// Source of the text encoding and character size, the format tables, the structure tables
	/// (fields, bookmarks, anchors, drawing context) and the picture writer.
	/// </summary>
	public ContentIndex fs;
	protected StringTable stringTable;
	/// <summary>
	/// Data-stream offset of the picture or shape data most recently written; it is copied into
	/// CharacterLayer.Offset so the following image character's run points at that data.
	/// </summary>
	protected int picStartPos;
	protected StyleLayer characterLayer;
	protected ParagraphPropertySet paragraphProperties;
	protected StyleLayer paragraphLayer;
	protected FormattingWriter formattingWriter;
	/// <summary>
	/// Number of top-level cells written in the current row: TableCell increments it, TableRow
	/// resets it to 0, and CreateTableProperties() uses it as the row's cell count.
	/// </summary>
	private int cellIndex;
	private int styleIndex;
	/// <summary>
	/// Id counters seeded in BuiltinProperties (3026, 17000, 18000): textboxStartId goes to text
	/// boxes and text watermarks, wordShapeID to pictures and picture watermarks, textboxShapeCount
	/// to shapes written by WriteShape and WriteShapeField.
	/// </summary>
	protected int textboxStartId;
	protected int wordShapeID;
	protected int textboxShapeCount;
	/// <summary>
	/// Last text-box identifier handed out; NextTextBoxIdentifier advances it by 65536 and
	/// AssignShapeIds may also advance it through its ref parameter.
	/// </summary>
	private int txboxIdAutoIniter;
	protected int shapeChildCount;
	/// <summary>
	/// Main-stream byte offset where the text begins; GetTextPosition measures character positions
	/// from here.
	/// </summary>
	protected int textStartOffset;
	protected BinaryWriter binaryWriter;
	/// <summary>
	/// Subdocument under which anchors, field characters and drawing objects from this writer are
	/// filed.
	/// </summary>
	protected WordSubdocument subdocumentType;
	/// <summary>
	/// Open fields, innermost on top; each entry becomes the field-end character when WriteFieldEnd
	/// pops it.
	/// </summary>
	private Stack<StoryRange> fieldStack = new Stack<StoryRange>();

	protected abstract void WriteText(int length);

	public DocumentBase(ZipPackage file)
	{
		this.file = file;
	}

	protected DocumentBase()
	{
	}

	public StringTable Strings
	{
		get { return stringTable; }
	}

	/// <summary>
	/// Index into the string table that WritePapx stamps on each paragraph record.
	/// </summary>
	public int StyleIndex
	{
		get { return styleIndex; }
		set
		{
			// Setting the current value is a no-op that returns before the range check.
			if (styleIndex == value)
			{
				return;
			}
			// Any other value must lie in 0..Count-1; with 5 entries, 4 is accepted and 5 throws.
			if (value < 0 || value > stringTable.GetCount() - 1)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.b("", 19),
					string.Format(ColumnCollection.b("", 19), stringTable.GetCount() - 1));
			}
			styleIndex = value;
		}
	}

	public StyleLayer CharacterLayer
	{
		get { return characterLayer; }
		set { characterLayer = value; }
	}

	public ParagraphPropertySet ParagraphProperties
	{
		get { return paragraphProperties; }
		set { paragraphProperties = value; }
	}

	public StyleLayer ParagraphLayer
	{
		get { return paragraphLayer; }
		set { paragraphLayer = value; }
	}

	public FormattingWriter FormatWriter
	{
		get
		{
			// Created on first use with the style sheet and whichever property set
			// ParagraphProperties held at that moment; later reads return the same instance.
			if (formattingWriter == null)
			{
				formattingWriter = new FormattingWriter(fs.Structures().GetStyleSheet(), paragraphProperties);
			}
			return formattingWriter;
		}
	}

	public EscherDrawingContext DrawingContext
	{
		// No caching here: each get and set goes through fs.Structures(), so all writers sharing
		// that structure table see the same context.
		get { return fs.Structures().GetDrawingContext(); }
		set { fs.Structures().SetDrawingContext(value); }
	}

	public ZipPackage Package
	{
		get { return file; }
	}

	public BinaryWriter Writer
	{
		get
		{
			// Created lazily over the main stream with the document's text encoding, then reused.
			if (binaryWriter == null)
			{
				binaryWriter = new BinaryWriter(file.MainStream(), fs.TextSettings().GetEncoding());
			}
			return binaryWriter;
		}
	}

	internal int NextTextBoxIdentifier
	{
		// Each read has a side effect. Starting from 0, the first read returns 65536 and the
		// second returns 131072.
		get
		{
			txboxIdAutoIniter += 65536;
			return txboxIdAutoIniter;
		}
	}

	/// <summary>
	/// Writes text that may span several paragraphs. It normalises newlines, splits the text into
	/// pieces, writes each piece as a run and puts a paragraph mark between consecutive pieces. The
	/// layer and table flags are saved first and restored at the end.
	/// </summary>
	public virtual void WriteString(string text)
	{
		bool charEnabled = CharacterLayer.Enabled;
		bool keepTogether = ParagraphProperties.GetKeepTogether();
		bool paraEnabled = ParagraphLayer.Enabled;
		bool inTable = ParagraphProperties.GetInTable();
		bool innerTableCell = ParagraphProperties.GetInnerTableCell();
		bool innerTtp = ParagraphProperties.GetInnerTtp();
		text = text.Replace(ColumnCollection.b("", 10), ColumnCollection.b("", 10));
		text = text.Replace('\n', '\r');
		string[] lines = text.Split(ColumnCollection.b("", 10).ToCharArray());
		int count = lines.Length;
		// With more than one piece, both layers are enabled and keep-together is set, so the
		// paragraph marks written in between carry recorded properties. The inner-cell and
		// inner-ttp sprms are removed so those intermediate marks do not end a nested cell or row.
		if (count > 1)
		{
			CharacterLayer.Enabled = true;
			ParagraphProperties.SetKeepTogether(true);
			ParagraphLayer.Enabled = true;
			if (innerTableCell)
			{
				ParagraphProperties.Sprms().Remove(9291);
			}
			if (innerTtp)
			{
				ParagraphProperties.Sprms().Remove(9292);
			}
		}
		for (int i = 0; i < count; i++)
		{
			WriteText(lines[i]);
			if (i < count - 1)
			{
				// No mark follows the last piece, so its paragraph stays open for the caller to
				// end.
				WriteControlChar('\r');
			}
		}
		if (count > 1)
		{
			// Character sprms gathered while the layer was forced on are dropped if the caller had
			// it disabled, so they do not leak into later runs.
			if (!charEnabled)
			{
				CharacterLayer.Sprms.Clear();
			}
			if (innerTableCell)
			{
				ParagraphProperties.SetInnerTableCell(true);
			}
			if (innerTtp)
			{
				ParagraphProperties.SetInnerTtp(true);
			}
		}
		CharacterLayer.Enabled = charEnabled;
		ParagraphProperties.SetKeepTogether(keepTogether);
		ParagraphLayer.Enabled = paraEnabled;
		// InTable is only re-asserted when it was set beforehand; a false value is left as the
		// writes left it.
		if (inTable)
		{
			ParagraphProperties.SetInTable(inTable);
		}
	}

	/// <summary>
	/// Writes one run with no splitting or paragraph marks. Afterwards it clears character sprms
	/// when the layer is disabled and re-asserts InTable if it was set.
	/// </summary>
	public virtual void WriteRun(string text)
	{
		bool inTable = ParagraphProperties.GetInTable();
		WriteText(text);
		if (!CharacterLayer.Enabled)
		{
			CharacterLayer.Sprms.Clear();
		}
		if (inTable)
		{
			ParagraphProperties.SetInTable(inTable);
		}
	}

	public void WriteCellEnd(int depth)
	{
		// A top-level cell end is a plain '\a' written through WriteChunk, which also advances
		// cellIndex.
		if (depth == 1)
		{
			WriteChunk(WordChunkType.TableCell);
			return;
		}
		// A nested cell needs an explicit depth and the inner-cell flag. The mark is written
		// through WriteNestedCellMark, which records both a character and a paragraph property
		// record.
		ParagraphProperties.SetInTable(true);
		ParagraphProperties.SetTableDepth(depth);
		ParagraphProperties.SetInnerTableCell(true);
		WriteNestedCellMark();
	}

	public void WriteRowEnd(int depth, int cellCount)
	{
		if (depth == 1)
		{
			// Seeding cellIndex lets CreateTableProperties() inside the TableRow chunk use the
			// caller's cell count; the chunk then resets it to 0.
			cellIndex = cellCount;
			WriteChunk(WordChunkType.TableRow);
			return;
		}
		// Nested rows build table properties from the explicit cellCount because cellIndex only
		// counts top-level cells.
		if (!ParagraphProperties.HasTableProperties())
		{
			ParagraphProperties.SetTableProperties(CreateTableProperties(cellCount));
		}
		if (!ParagraphProperties.HasRowProperties())
		{
			ParagraphProperties.SetRowProperties(CreateRowProperties());
		}
		ParagraphProperties.SetInTable(true);
		ParagraphProperties.SetTableDepth(depth);
		ParagraphProperties.SetInnerTableCell(true);
		ParagraphProperties.SetInnerTtp(true);
		WriteNestedCellMark();
		// InTable is cleared after the row mark so the next paragraph does not start inside the
		// table.
		ParagraphProperties.SetInTable(false);
	}

	/// <summary>
	/// Maps each chunk type to one control character written through WriteControlChar; unknown
	/// types write nothing. Marks that stand for objects or field characters have Emboss set on
	/// their own run only, by switching it on before the character and off after it.
	/// </summary>
	public virtual void WriteChunk(WordChunkType chunkType)
	{
		switch (chunkType)
		{
			case WordChunkType.ParagraphEnd:
				WriteControlChar('\r');
				return;
			case WordChunkType.PageBreak:
				WriteControlChar('\f');
				return;
			case WordChunkType.Image:
				WriteControlChar('\u0001');
				return;
			case WordChunkType.Shape:
				// Offset is reset so the shape character's run does not carry a data offset left
				// from an earlier picture.
				CharacterLayer.Offset = 0;
				CharacterLayer.Emboss = true;
				WriteControlChar('\b');
				CharacterLayer.Emboss = false;
				return;
			case WordChunkType.Table:
				WriteControlChar('\a');
				return;
			case WordChunkType.TableRow:
				// Table and row properties are created only when absent, so values set by the
				// caller for this row are kept.
				if (!ParagraphProperties.HasTableProperties())
				{
					ParagraphProperties.SetTableProperties(CreateTableProperties());
				}
				if (!ParagraphProperties.HasRowProperties())
				{
					ParagraphProperties.SetRowProperties(CreateRowProperties());
				}
				ParagraphProperties.SetInTable(true);
				ParagraphProperties.SetTtp(true);
				WriteControlChar('\a');
				ParagraphProperties.SetInTable(false);
				// Resets the cell counter for the next row.
				cellIndex = 0;
				return;
			case WordChunkType.TableCell:
				ParagraphProperties.SetInTable(true);
				WriteControlChar('\a');
				cellIndex++;
				return;
			case WordChunkType.Footnote:
				CharacterLayer.Emboss = true;
				WriteControlChar('\u0002');
				CharacterLayer.Emboss = false;
				return;
			case WordChunkType.FieldBeginMark:
				CharacterLayer.Emboss = true;
				WriteControlChar('\u0013');
				CharacterLayer.Emboss = false;
				return;
			case WordChunkType.FieldSeparator:
				CharacterLayer.Emboss = true;
				WriteControlChar('\u0014');
				CharacterLayer.Emboss = false;
				return;
			case WordChunkType.FieldEndMark:
				CharacterLayer.Emboss = true;
				WriteControlChar('\u0015');
				CharacterLayer.Emboss = false;
				return;
			case WordChunkType.Tab:
				WriteControlChar('\t');
				return;
			case WordChunkType.Annotation:
				CharacterLayer.Emboss = true;
				WriteControlChar('\u0005');
				CharacterLayer.Emboss = false;
				return;
			case WordChunkType.LineBreak:
				WriteControlChar('\u000B');
				return;
			case WordChunkType.Symbol:
				CharacterLayer.Emboss = true;
				WriteControlChar('(');
				CharacterLayer.Emboss = false;
				return;
			default:
				return;
		}
	}

	public TableProperties CreateTableProperties()
	{
		return new TableProperties(cellIndex);
	}

	public TableProperties CreateTableProperties(int cellCount)
	{
		return new TableProperties(cellCount);
	}

	public RowProperties CreateRowProperties()
	{
		return new RowProperties();
	}

	/// <summary>
	/// Opens a field from a code string. It writes the begin mark, then the code, then an optional
	/// separator, and pushes an entry that WriteFieldEnd turns into the end character. Null or
	/// empty code throws.
	/// </summary>
	public void WriteFieldStart(string code, bool hasSeparator)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException(ColumnCollection.b("", 1));
		}
		bool enabled = CharacterLayer.Enabled;
		// The character layer is forced on so the begin mark and the code get character properties
		// recorded; the caller's setting is restored after the code.
		CharacterLayer.Enabled = true;
		// Position is captured before the mark is written, so the recorded field character points
		// at the mark itself.
		int position = GetTextPosition();
		StoryRange fieldBegin = WriteFieldBeginMark(FieldCodeParser.GetFieldType(code));
		AddFieldChar(fieldBegin, position);
		WriteRun(code);
		CharacterLayer.Enabled = enabled;
		if (hasSeparator)
		{
			position = GetTextPosition();
			StoryRange separator = CreateFieldSeparator();
			AddFieldChar(separator, position);
		}
		StoryRange fieldChar = new StoryRange();
		fieldChar.SetHasSeparator(hasSeparator);
		fieldStack.Push(fieldChar);
	}

	/// <summary>
	/// Same as the code-only overload, except the field type, lock state and extra data come from
	/// the Field object.
	/// </summary>
	public void WriteFieldStart(string code, Field field, bool hasSeparator)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException(ColumnCollection.b("", 16));
		}
		bool enabled = CharacterLayer.Enabled;
		CharacterLayer.Enabled = true;
		int position = GetTextPosition();
		StoryRange fieldBegin = WriteFieldBeginMark(field.Type);
		// An unknown type is replaced with the field's source type so the recorded begin character
		// keeps that value.
		if (field.Type == FieldType.FieldUnknown)
		{
			fieldBegin.SetType((FieldType)field.SourceFieldType);
		}
		AddFieldChar(fieldBegin, position);
		// A suffix is appended only when the code lacks it, the next sibling is not a MergeField
		// and the field has no code of its own.
		if (!code.EndsWith(ColumnCollection.b("", 16))
			&& !(field.NextSibling is MergeField)
			&& string.IsNullOrEmpty(field.Code))
		{
			code += ColumnCollection.b("", 16);
		}
		WriteRun(code);
		// Reference-type fields also get an embedded data block written after the code.
		if (field.Type == FieldType.FieldRef
			|| field.Type == FieldType.FieldPageRef
			|| field.Type == FieldType.FieldNoteRef)
		{
			WriteField(field);
		}
		CharacterLayer.Enabled = enabled;
		if (hasSeparator)
		{
			position = GetTextPosition();
			StoryRange separator = CreateFieldSeparator();
			AddFieldChar(separator, position);
		}
		StoryRange fieldChar = new StoryRange();
		// The pushed entry always records a separator, whatever hasSeparator was, and it carries
		// the field's lock state.
		fieldChar.SetHasSeparator(true);
		fieldChar.SetLocked(field.IsLocked);
		fieldStack.Push(fieldChar);
	}

	/// <summary>
	/// Records and writes a separator character. Nesting is judged from how many fields are open on
	/// the stack at that moment.
	/// </summary>
	public void WriteFieldSeparator()
	{
		int position = GetTextPosition();
		StoryRange separator = CreateFieldSeparator();
		AddFieldChar(separator, position);
	}

	/// <summary>
	/// Closes the innermost open field and returns true. With no open field it writes nothing and
	/// returns false.
	/// </summary>
	public bool WriteFieldEnd()
	{
		if (fieldStack.Count > 0)
		{
			StoryRange fieldChar = fieldStack.Pop();
			fieldChar.SetType((byte)21);
			// The end character is marked nested when other fields are still open after the pop.
			fieldChar.SetNested(fieldStack.Count != 0);
			int position = GetTextPosition();
			AddFieldChar(fieldChar, position);
			WriteFieldEndMark();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Writes begin mark, code and end mark as plain characters. It records nothing in the field
	/// table and leaves the field stack unchanged, then clears the character sprms before restoring
	/// the layer's enabled state.
	/// </summary>
	public void WriteSimpleField(string code)
	{
		bool enabled = CharacterLayer.Enabled;
		CharacterLayer.Enabled = true;
		WriteChunk(WordChunkType.FieldBeginMark);
		WriteRun(code);
		WriteChunk(WordChunkType.FieldEndMark);
		CharacterLayer.Sprms.Clear();
		CharacterLayer.Enabled = enabled;
	}

	/// <summary>
	/// A separator and result are written only for a non-null result. An empty result still gets a
	/// separator, and WriteString then writes no text.
	/// </summary>
	public void WriteField(string code, string result)
	{
		if (result != null)
		{
			WriteFieldStart(code, true);
		}
		else
		{
			WriteFieldStart(code, false);
		}
		if (result != null)
		{
			WriteString(result);
		}
		WriteFieldEnd();
	}

	/// <summary>
	/// Opens a form field. The separator flag is set for text-input fields or when Flags() is 1.
	/// The form data is saved into the data stream and referenced by an image character.
	/// </summary>
	public void WriteFormField(string code, FormFieldRecord formField)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException(ColumnCollection.b("", 11));
		}
		bool enabled = CharacterLayer.Enabled;
		CharacterLayer.Enabled = true;
		bool hasSeparator = false;
		if (formField != null)
		{
			hasSeparator = formField.FormKind() == FormFieldType.TextInput;
			if (formField.Flags() == 1)
			{
				hasSeparator = true;
			}
		}
		int position = GetTextPosition();
		StoryRange fieldBegin = WriteFieldBeginMark(FieldCodeParser.GetFieldType(code));
		AddFieldChar(fieldBegin, position);
		WriteRun(code);
		CharacterLayer.Enabled = false;
		// The data-stream position before saving becomes the image run's Offset, so the run points
		// at the start of the saved form data.
		int dataPosition = (int)file.DataStream().Position;
		if (formField != null)
		{
			formField.Save(file.DataStream());
			CharacterLayer.Highlight = true;
			CharacterLayer.Offset = dataPosition;
			CharacterLayer.Tracked = true;
			CharacterLayer.Emboss = true;
			WriteChunk(WordChunkType.Image);
			CharacterLayer.Enabled = true;
		}
		CharacterLayer.Enabled = enabled;
		StoryRange fieldChar = new StoryRange();
		fieldChar.SetHasSeparator(hasSeparator);
		fieldStack.Push(fieldChar);
	}

	/// <summary>
	/// Builds the field code from a format string, the optional switch (empty when omitSwitch) and
	/// the target. The field always has a separator, with the display text as its result.
	/// </summary>
	public void WriteHyperlinkField(string text, string target, bool omitSwitch)
	{
		string format = ColumnCollection.b("", 14);
		string fieldSwitch = omitSwitch ? "" : ColumnCollection.b("", 14);
		WriteFieldStart(string.Format(format, fieldSwitch, target), true);
		WriteString(text);
		WriteFieldEnd();
	}

	public void WritePicture(DocPicture picture)
	{
		// Uses the image's own size; note that height is passed before width.
		WritePicture(picture, picture.Image.Height, picture.Image.Width);
	}

	public void WritePicture(DocPicture picture, int height, int width)
	{
		// Pictures without image data write nothing, not even a character.
		if (!picture.HasImage)
		{
			return;
		}
		// The offset is taken before the picture bytes are written, so the image character's run
		// points at where they begin.
		picStartPos = (int)file.DataStream().Position;
		CharacterLayer.Offset = picStartPos;
		CharacterLayer.Emboss = true;
		fs.Pictures().Write(picture, height, width);
		WriteChunk(WordChunkType.Image);
		CharacterLayer.Emboss = false;
	}

	/// <summary>
	/// Writes a floating picture. The shape character is written first, and the anchor uses the
	/// position taken before it. When the picture shares its image, an existing shape holding the
	/// same image record object is reused and only a new anchor is added.
	/// </summary>
	public void WritePicture(DocPicture picture, PictureProperties properties)
	{
		bool found = false;
		int position = GetTextPosition();
		WriteChunk(WordChunkType.Shape);
		ShapeContainer2 container = null;
		if (DrawingContext.Shapes().ContainsKey(properties.GetId()))
		{
			container = DrawingContext.Shapes()[properties.GetId()] as ShapeContainer2;
		}
		int[] ids = new int[DrawingContext.Shapes().Count];
		DrawingContext.Shapes().Keys.CopyTo(ids, 0);
		if (picture.ShareImage)
		{
			for (int i = 0; i < ids.Length; i++)
			{
				ShapeContainer2 existing = DrawingContext.Shapes()[ids[i]] as ShapeContainer2;
				// An entry that is not a ShapeContainer2 ends the search, and a new container is
				// made.
				if (existing == null)
				{
					found = false;
					break;
				}
				if (existing.Blip == null
					|| !object.ReferenceEquals(existing.Blip.GetRecord().GetImageRecord(), picture.ImageRecord))
				{
					continue;
				}
				// In a header or footer whose document has no Escher data, a match is not reused
				// and a new container is created.
				if (picture.Document != null
					&& picture.Document.Escher == null
					&& subdocumentType == WordSubdocument.HeaderFooter)
				{
					break;
				}
				properties.SetId(ids[i]);
				fs.Structures().Anchors().Add((FloatingShapeLayout)properties, subdocumentType, position);
				found = true;
				break;
			}
		}
		// No reusable shape: a new id is assigned, a container is built or re-identified, and the
		// anchor is added.
		if (!found)
		{
			AssignShapeId((ShapeLayoutBase)properties);
			AddPictureContainer(picture, container, properties);
			fs.Structures().Anchors().Add((FloatingShapeLayout)properties, subdocumentType, position);
		}
	}

	public int WriteTextBox(TextBoxFormat format)
	{
		ShapeContainer2 container = null;
		if (DrawingContext.Shapes().ContainsKey(format.TextBoxShapeID))
		{
			container = DrawingContext.Shapes()[format.TextBoxShapeID] as ShapeContainer2;
		}
		// Inline text boxes with no existing container take the inline path, which wraps them in a
		// field.
		if (container == null && format.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			return WriteInlineTextBox(format);
		}
		// An existing container with a text id is re-identified and reused; otherwise a new
		// text-box container is registered.
		if (container != null && container.Properties.TextIdProperty() != null)
		{
			ReuseTextBox(container, format);
		}
		else
		{
			WriteTxbxReference(format);
		}
		int position = GetTextPosition();
		FloatingShapeLayout layout = new FloatingShapeLayout();
		ShapeFormatter.Apply(layout, format);
		fs.Structures().Anchors().Add(layout, subdocumentType, position);
		WriteChunk(WordChunkType.Shape);
		return format.TextBoxShapeID;
	}

	/// <summary>
	/// Writes an inline text box. It registers a text-box container (which advances
	/// textboxStartId), opens a field, anchors a locked in-front-of-text shape, writes the shape
	/// character and an image character over its picture data, then closes the field. It returns
	/// the id that textboxStartId held on entry.
	/// </summary>
	public int WriteInlineTextBox(TextBoxFormat txbxFormat)
	{
		txbxFormat.TextBoxShapeID = textboxStartId;
		FloatingShapeLayout layout = new FloatingShapeLayout();
		ShapeFormatter.Apply(layout, txbxFormat);
		WriteTxbxReference(txbxFormat);
		WriteFieldStart(ColumnCollection.b("", 19), true);
		int position = GetTextPosition();
		layout.SetReserved(0);
		layout.SetAnchorLocked(true);
		layout.SetWrapStyle(TextWrappingStyle.InFrontOfText);
		fs.Structures().Anchors().Add(layout, subdocumentType, position);
		WriteChunk(WordChunkType.Shape);
		picStartPos = (int)file.DataStream().Position;
		CharacterLayer.Offset = picStartPos;
		CharacterLayer.Emboss = true;
		picStartPos = fs.Pictures().Write(txbxFormat);
		WriteChunk(WordChunkType.Image);
		CharacterLayer.Emboss = false;
		WriteFieldEnd();
		return txbxFormat.TextBoxShapeID;
	}

	/// <summary>
	/// Shapes not yet in the drawing context get a new container with an id from textboxShapeCount.
	/// Existing containers get fresh ids for their auto-shape text items, and the first shape id
	/// goes into the FSPA. Both paths advance textboxShapeCount and end with an anchor and a shape
	/// character.
	/// </summary>
	public void WriteShape(ShapeObject shapeObj)
	{
		if (!DrawingContext.Shapes().ContainsKey(shapeObj.FSPA.GetId()))
		{
			shapeObj.Id = textboxShapeCount++;
			ShapeContainer newContainer = CreateShapeContainer(shapeObj, EscherShapeKind.Top);
			DrawingContext.Add(subdocumentType, (EscherObject)newContainer);
			DrawingContext.Track(newContainer);
		}
		else
		{
			ShapeContainer container = DrawingContext.Shapes()[shapeObj.FSPA.GetId()];
			TextBoxItemCollection autoShapeText = shapeObj.AutoShapeTextCollection;
			shapeChildCount = 0;
			if (autoShapeText.Count > 0)
			{
				container.AssignShapeIds(autoShapeText, ref textboxStartId, ref wordShapeID, ref txboxIdAutoIniter, ref shapeChildCount);
			}
			int shapeId = container.GetFirstShapeId();
			shapeObj.FSPA.SetId(shapeId);
			DrawingContext.Track(container);
			textboxShapeCount++;
		}
		int position = GetTextPosition();
		fs.Structures().Anchors().Add(shapeObj.FSPA, subdocumentType, position);
		WriteChunk(WordChunkType.Shape);
	}

	/// <summary>
	/// Single shapes become one container. Groups recurse through CreateGroup, so nested groups are
	/// built depth first.
	/// </summary>
	internal ShapeContainer CreateShapeContainer(ShapeObject shapeObj, EscherShapeKind kind)
	{
		shapeObj.PrepareEscher(DrawingContext.Root);
		ShapeContainer container;
		if (!shapeObj.IsGroup)
		{
			container = CreateShape(shapeObj, kind);
		}
		else
		{
			container = CreateGroup(shapeObj, kind);
		}
		return container;
	}

	/// <summary>
	/// The group's own shape container comes first, followed by each child in sibling order, each
	/// built as a child shape.
	/// </summary>
	private ClientDataRecord2 CreateGroup(ShapeObject shapeObj, EscherShapeKind kind)
	{
		ClientDataRecord2 group = new ClientDataRecord2(shapeObj.Document);
		ShapeContainer2 groupShape = CreateShape(shapeObj, kind);
		group.Children().Add(groupShape);
		DocumentObject child = shapeObj.FirstChild;
		while (child != null)
		{
			ShapeContainer childContainer = CreateShapeContainer((ShapeObject)child, EscherShapeKind.Child);
			group.Children().Add(childContainer);
			child = (DocumentObject)child.NextSibling;
		}
		return group;
	}

	internal ShapeContainer2 CreateShape(ShapeObject shapeObj, EscherShapeKind kind)
	{
		ShapeContainer2 container = new ShapeContainer2(shapeObj.Document);
		if (shapeObj.IsGroup)
		{
			EscherGroupShape groupShape = new EscherGroupShape(shapeObj.Document);
			groupShape.SetOrigin(shapeObj.CoordOrigin);
			groupShape.SetSize(shapeObj.CoordSize);
			container.Children().Add(groupShape);
		}
		EscherShape escherShape = new EscherShape(shapeObj.Document);
		// UpdateFspa runs before the id is read so the shape record takes the current FSPA id.
		shapeObj.UpdateFspa();
		escherShape.SetShapeId(shapeObj.FSPA.GetId());
		if (shapeObj.ShapeType == ShapeType.Group)
		{
			escherShape.SetShapeType(EscherShapeType.msosptMin);
		}
		else
		{
			escherShape.SetShapeType((EscherShapeType)shapeObj.ShapeType);
		}
		escherShape.SetGroup(shapeObj.IsGroup);
		escherShape.SetBackground(kind == EscherShapeKind.Background);
		escherShape.SetChild(kind == EscherShapeKind.Child);
		escherShape.SetConnector(shapeObj.IsConnector);
		escherShape.SetHasAnchor(shapeObj.IsOle && !shapeObj.IsInline);
		escherShape.SetHasShapeType(!shapeObj.IsGroup);
		escherShape.SetHasSpid(true);
		escherShape.SetFlip(shapeObj.FlipOrientation);
		container.Children().Add(escherShape);
		EscherOptRecord options = new EscherOptRecord(shapeObj.Document);
		EscherClientAnchor anchor = new EscherClientAnchor(shapeObj.Document);
		shapeObj.PrepareEscher(options.Properties(), anchor.Items(), escherShape.IsChild());
		// Option and anchor records are added only when PrepareEscher filled them.
		if (options.Properties().Count > 0)
		{
			container.Children().Add(options);
		}
		if (anchor.Items().Count > 0)
		{
			container.Children().Add(anchor);
		}
		if (kind == EscherShapeKind.InlineReal)
		{
			EscherClientData inlineData = new EscherClientData(shapeObj.Document);
			inlineData.SetData(GetClientData(shapeObj, true));
			inlineData.SetFlags(EscherClientAnchorFlags.Inline);
			container.Children().Add(inlineData);
		}
		else
		{
			// Only top-level shapes get an anchor-type record: a child anchor holding the shape
			// bounds when in a group, otherwise client data.
			if (!escherShape.IsChild())
			{
				if (escherShape.IsInGroup())
				{
					EscherChildAnchor childAnchor = new EscherChildAnchor(shapeObj.Document);
					childAnchor.SetData(GetClientData(shapeObj, true));
					ShapeBounds bounds = ShapeBounds.FromShape((WelriTec.Fields.Shape.ShapeBase)shapeObj);
					childAnchor.SetLeft((int)bounds.Left);
					childAnchor.SetTop((int)bounds.Top);
					childAnchor.SetRight((int)bounds.Right);
					childAnchor.SetBottom((int)bounds.Bottom);
					container.Children().Add(childAnchor);
				}
				else
				{
					EscherClientData clientData = new EscherClientData(shapeObj.Document);
					clientData.SetData(GetClientData(shapeObj, true));
					container.Children().Add(clientData);
				}
			}
			// Every non-inline shape gets a client textbox record with data value 1; a text-box id
			// record follows only when Txid is non-zero.
			EscherClientTextbox clientTextbox = new EscherClientTextbox(shapeObj.Document);
			clientTextbox.SetTextId(0);
			clientTextbox.SetData(GetClientData(shapeObj, false));
			container.Children().Add(clientTextbox);
			if (shapeObj.Txid != 0)
			{
				EscherTextBoxId textBoxId = new EscherTextBoxId(shapeObj.Document);
				textBoxId.SetTextId(shapeObj.Txid);
				container.Children().Add(textBoxId);
			}
		}
		if (shapeObj.Fill.GetFillType() == WelriTec.Fields.Shape.FillType.Picture)
		{
			Background background = new Background(BackgroundType.Picture);
			background.ImageRecord = new ImageSource(shapeObj.Fill.GetImageData());
			ApplyPictureFill(container, shapeObj, background, DrawingContext);
		}
		return container;
	}

	/// <summary>
	/// Attaches a blip for a picture fill. If property 390 is unset (uint.MaxValue), the blip is
	/// appended to the blip store and its index is the new store count, so the first blip gets 1.
	/// Otherwise the blip is registered at the existing index.
	/// </summary>
	private void ApplyPictureFill(ShapeContainer2 container, ShapeObject shapeObj, Background background, EscherDrawingContext context)
	{
		EscherBlip blip = new EscherBlip(shapeObj.Document);
		blip.SetImage(background.ImageRecord);
		container.Blip = blip;
		uint blipIndex = container.GetPropertyValue(390);
		if (blipIndex == uint.MaxValue)
		{
			context.Root.BlipStore().Children().Add(blip);
			blipIndex = (uint)context.Root.BlipStore().Children().Count;
		}
		else
		{
			context.Add((int)blipIndex, blip);
		}
		container.ApplyPictureBackground(background, (int)blipIndex);
	}

	/// <summary>
	/// Returns 4-byte client data. Non-anchor data is the integer 1. Inline images and text boxes
	/// have only the highest byte set to 128. An image or text box whose name contains the marker
	/// has first byte 2. Every other case is all zero.
	/// </summary>
	internal byte[] GetClientData(ShapeObject shapeObj, bool isAnchor)
	{
		byte[] data = BitConverter.GetBytes(0);
		if (!isAnchor)
		{
			data = BitConverter.GetBytes(1);
			return data;
		}
		if (shapeObj.ShapeType == ShapeType.Image || shapeObj.ShapeType == ShapeType.TextBox)
		{
			if (shapeObj.WrapType == TextWrappingStyle.Inline)
			{
				data = new byte[4];
				data[3] = 128;
			}
			else if (shapeObj.Name.Contains(ColumnCollection.b("", 3)))
			{
				data = new byte[4];
				data[0] = 2;
			}
		}
		return data;
	}

	public void WriteShapeField(ShapeObject shapeObj)
	{
		// OLE objects get only a deleted, embossed image character, with no container or field.
		if (shapeObj.ShapeType == ShapeType.OleObject)
		{
			CharacterLayer.Deleted = true;
			CharacterLayer.Emboss = true;
			WriteChunk(WordChunkType.Image);
			return;
		}
		shapeObj.Id = textboxShapeCount++;
		ShapeContainer container = CreateShapeContainer(shapeObj, EscherShapeKind.Top);
		FloatingShapeLayout layout = new FloatingShapeLayout(shapeObj);
		DrawingContext.Add(subdocumentType, (EscherObject)container);
		DrawingContext.Track(container);
		WriteFieldStart(ColumnCollection.b("", 7), true);
		int position = GetTextPosition();
		fs.Structures().Anchors().Add(layout, subdocumentType, position);
		WriteChunk(WordChunkType.Shape);
		int dataPosition = (int)file.DataStream().Position;
		picStartPos = dataPosition;
		CharacterLayer.Offset = picStartPos;
		picStartPos = fs.Pictures().WriteShape(shapeObj, this);
		// When the shape writer added no data, the data stream is moved on one byte so later data
		// does not start at the offset this run already refers to.
		if (dataPosition == picStartPos)
		{
			file.DataStream().Position += 1L;
		}
		CharacterLayer.Emboss = true;
		WriteChunk(WordChunkType.Image);
		CharacterLayer.Emboss = false;
		WriteFieldEnd();
	}

	/// <summary>
	/// Registers the name, records the start position and, for column-limited bookmarks whose name
	/// is found, stores the column range with the last column made exclusive. For example, columns
	/// 0 to 2 are stored as 0 and 3.
	/// </summary>
	public void WriteBookmarkStart(string bookmarkName, BookmarkStart bookmark)
	{
		fs.Structures().BookmarkNames().AddBookmark(bookmarkName);
		int textCharFirst = GetTextPosition();
		fs.Structures().Bookmarks().AddStart(textCharFirst);
		int bookMarkNo = fs.Structures().BookmarkNames().GetBookMarkNo(bookmarkName);
		if (bookmark.ColumnLast > -1)
		{
			if (bookMarkNo != -1)
			{
				BookmarkTable tcf = fs.Structures().Bookmarks();
				tcf.Set(bookMarkNo, true);
				tcf.SetFirstColumn(bookMarkNo, bookmark.ColumnFirst);
				tcf.SetLastColumn(bookMarkNo, bookmark.ColumnLast + 1);
			}
		}
	}

	public void WriteBookmarkEnd(string bookmarkName)
	{
		int bookMarkNo = fs.Structures().BookmarkNames().GetBookMarkNo(bookmarkName);
		// Names never started are ignored.
		if (bookMarkNo == -1)
		{
			return;
		}
		int textCharLast = GetTextPosition();
		fs.Structures().Bookmarks().SetLastOffset(bookMarkNo, textCharLast);
	}

	/// <summary>
	/// The container is always filed under HeaderFooter, while the anchor uses this writer's
	/// subdocument type. The first container made is replaced by the one the text or picture branch
	/// builds.
	/// </summary>
	public void WriteWatermark(WatermarkBase watermark, OutputDeviceManager painter, float contentHeight)
	{
		FloatingShapeLayout layout = CreateWatermarkLayout();
		ShapeContainer2 shapeWm = new ShapeContainer2(watermark.Document);
		if (watermark.Type == WatermarkType.TextWatermark)
		{
			shapeWm = CreateTextWatermarkWithFormat(watermark, layout, painter);
		}
		else
		{
			shapeWm = CreatePictureWatermarkWithFormat(watermark, layout, painter, contentHeight);
		}
		DrawingContext.Add(WordSubdocument.HeaderFooter, (EscherObject)shapeWm);
		int position = GetTextPosition();
		fs.Structures().Anchors().Add(layout, subdocumentType, position);
		WriteChunk(WordChunkType.Shape);
	}

	/// <summary>
	/// Seeds the id counters, creates a string table only when none exists, builds fresh layers
	/// sharing it and resets the style index to its default. The write methods use these objects,
	/// so this must run (or the properties must be assigned) before writing.
	/// </summary>
	protected virtual void BuiltinProperties()
	{
		textboxStartId = 3026;
		wordShapeID = 17000;
		textboxShapeCount = 18000;
		if (stringTable == null)
		{
			stringTable = new StringTable(true);
		}
		characterLayer = new StyleLayer(stringTable);
		paragraphLayer = new StyleLayer(stringTable);
		paragraphProperties = new ParagraphPropertySet();
		styleIndex = stringTable.GetDefaultIndex();
	}

	protected void WriteText(string text)
	{
		// Null or empty text writes nothing and records no run.
		if ((text != null) && (text != string.Empty))
		{
			byte[] t = fs.TextSettings().GetEncoding().GetBytes(text);
			file.MainStream().Write(t, 0, t.Length);
			// The property run is keyed by the stream position after the bytes, which is where the
			// run ends.
			WriteChpx(false);
			WriteText(text.Length);
		}
	}

	/// <summary>
	/// Keys the extracted character properties to the current main-stream position; true takes them
	/// from the paragraph layer instead.
	/// </summary>
	protected void WriteChpx(bool fromParagraphLayer)
	{
		PropertyBag2 properties = null;
		if (fromParagraphLayer)
		{
			properties = paragraphLayer.ExtractProperties();
		}
		else
		{
			properties = characterLayer.ExtractProperties();
		}
		fs.FormatTables().Add((uint)file.MainStream().Position, properties);
	}

	protected void WritePapx()
	{
		MemoryStream stream = file.MainStream();
		PropertyRecord record = paragraphProperties.GetPropertyRecord();
		BlockCodec codec = new BlockCodec(paragraphProperties.GetSprmData());
		// The style override is set only when sprm 17920 is present; the style index itself is
		// always stamped.
		if (record.Sprms().Find(17920) != null)
		{
			codec.SetStyleOverride((ushort)StyleIndex);
		}
		codec.SetStyleIndex((ushort)StyleIndex);
		fs.FormatTables().Add((uint)stream.Position, codec, file.DataStream());
	}

	/// <summary>
	/// Writes only the encoded bytes, with no property record and no character count.
	/// </summary>
	protected void WriteRawChar(char text)
	{
		MemoryStream stream = file.MainStream();
		byte[] data = fs.TextSettings().GetEncoding().GetBytes(text.ToString());
		stream.Write(data, 0, data.Length);
	}

	protected void WriteControlChar(char text)
	{
		WriteRawChar(text);
		// Paragraph and cell marks take their character properties from the paragraph layer.
		// Paragraph, page-break and cell marks also record paragraph properties.
		WriteChpx(text == '\r' || text == (char)7);
		if (text == '\r' || text == (char)12 || text == (char)7)
		{
			WritePapx();
		}
		WriteText(1);
	}

	/// <summary>
	/// Writes and counts one character without recording any properties.
	/// </summary>
	public void WriteChar(char text)
	{
		WriteRawChar(text);
		WriteText(1);
	}

	/// <summary>
	/// Unlike the top-level cell mark, this uses the character layer for its run and always records
	/// paragraph properties.
	/// </summary>
	protected void WriteNestedCellMark()
	{
		WriteRawChar('\a');
		WriteChpx(false);
		WritePapx();
		WriteText(1);
	}

	internal virtual int GetTextPosition()
	{
		// Converts a byte offset into a character index. For example, a stream position of 1124
		// with textStartOffset 1024 and a character size of 2 gives 50.
		int offset = (int)(file.MainStream().Position - textStartOffset);
		return offset / fs.TextSettings().GetCharSize();
	}

	private void AssignShapeId(ShapeLayoutBase layout)
	{
		if (layout is PictureProperties)
		{
			// Pictures take wordShapeID and everything else takes textboxStartId; neither counter
			// is advanced here.
			layout.SetId(wordShapeID);
			return;
		}
		layout.SetId(textboxStartId);
	}

	protected StoryRange WriteFieldBeginMark(FieldType fieldType)
	{
		StoryRange fieldBegin = new StoryRange();
		fieldBegin.SetType((byte)19);
		// Records the begin character (19) and its field type; a shape field is recorded as type
		// 2.
		if (fieldType == FieldType.FieldShape)
		{
			fieldBegin.SetType((FieldType)2);
		}
		else
		{
			fieldBegin.SetType(fieldType);
		}
		WriteChunk(WordChunkType.FieldBeginMark);
		return fieldBegin;
	}

	protected StoryRange CreateFieldSeparator()
	{
		StoryRange separator = new StoryRange();
		separator.SetType((byte)20);
		separator.SetNested(fieldStack.Count > 1);
		WriteChunk(WordChunkType.FieldSeparator);
		return separator;
	}

	protected void WriteFieldEndMark()
	{
		WriteChunk(WordChunkType.FieldEndMark);
	}

	protected void WriteField(Field field)
	{
		CharacterLayer.Enabled = false;
		int dataPosition = (int)file.DataStream().Position;
		BinaryWriter writer = new BinaryWriter(file.DataStream());
		FieldHeader fieldData = new FieldHeader();
		// The block after the header is 29 bytes plus the value and one more UTF-16 character. For
		// a value of length 3 that gives 29 + 8 = 37 bytes.
		fieldData.fieldContainLength = 29
			+ ((field.Value.Length + 1) * 2)
			+ fieldData.fieldContainLengthPosition;
		fieldData.WriteFieldData(file.DataStream());

		byte[] buffer = new byte[fieldData.fieldContainLength -
			fieldData.fieldContainLengthPosition];

		// Fixed bytes are set at offsets 0, 17, 21 and 25 (the last holding the character count),
		// and the header bytes are copied in from offset 1.
		buffer[0] = Convert.ToByte(8);

		string[] fieldHeadByte = ColumnCollection.b("", 17).Split(new char[] { ' ' });
		byte[] fieldHead = new byte[fieldHeadByte.Length];
		for (int i = 0; i < fieldHeadByte.Length; i++)
		{
			fieldHead[i] = Convert.ToByte(
							int.Parse(fieldHeadByte[i],
											NumberStyles.HexNumber)
										.ToString());
		}
		fieldHead.CopyTo(buffer, 1);

		buffer[17] = Convert.ToByte(2u);
		buffer[21] = Convert.ToByte(8);
		buffer[25] = Convert.ToByte(field.Value.Length + 1);

		byte[] fieldCode = Encoding.Unicode.GetBytes((field.Value + ColumnCollection.b("", 17)).ToCharArray());
		// The UTF-16 value and its suffix start at byte 29.
		fieldCode.CopyTo(buffer, 29);

		writer.Write(buffer);

		// The image character's run points at dataPosition, where this block begins.
		CharacterLayer.Highlight = true;
		CharacterLayer.Offset = dataPosition;
		CharacterLayer.Tracked = true;
		CharacterLayer.Emboss = true;
		WriteChunk(WordChunkType.Image);
		CharacterLayer.Enabled = true;
	}

	protected void AddFieldChar(StoryRange fieldChar, int position)
	{
		fs.Structures().Fields().Add(subdocumentType, fieldChar, position);
	}

	public void WriteTxbxReference(TextBoxFormat txboxFormat)
	{
		// Gives the format the current textboxStartId and a new identifier, registers a container
		// for it and then advances textboxStartId so the next text box gets a different id.
		txboxFormat.TextBoxShapeID = textboxStartId;
		txboxFormat.TextBoxIdentificator = NextTextBoxIdentifier;
		ShapeContainer2 container = new ShapeContainer2(txboxFormat.Document);
		container.AddTextBox(txboxFormat);
		DrawingContext.Add(subdocumentType, (EscherObject)container);
		textboxStartId++;
	}

	internal void ReuseTextBox(ShapeContainer2 container, TextBoxFormat txbxFormat)
	{
		// Registers the container under the next text-box id, then AssignShapeIds advances the
		// shared counters. The identifier is read after that call so it reflects the updated
		// counter.
		shapeChildCount = 0;
		if (container.Properties != null)
		{
			RegisterContainer(container.Shape.GetShapeId(), textboxStartId, container);
			container.Properties.TextIdProperty().Value();
			txbxFormat.TextBoxShapeID = textboxStartId;
			container.AssignShapeIds(null, ref textboxStartId, ref wordShapeID, ref txboxIdAutoIniter, ref shapeChildCount);
			txbxFormat.TextBoxIdentificator = txboxIdAutoIniter;
			container.ApplyTextBoxFormat(txbxFormat);
		}
	}

	internal void AddPictureContainer(DocPicture picture, ShapeContainer2 container, PictureProperties properties)
	{
		// A new picture container is built when none exists, it has no usable blip, a metafile
		// meets a picture blip, or the document keeps pictures separate. Otherwise the existing
		// blip is registered at its picture id and the shape gets a new id.
		if (container == null
			|| container.Blip == null
			|| (picture.IsMetaFile && container.Blip.GetRecord() is EscherPictureBlip)
			|| container.Blip.GetRecord().IsEmpty()
			|| picture.Document.SeparatePictures)
		{
			container = new ShapeContainer2(picture.Document);
			container.AddPicture(picture, properties);
			wordShapeID++;
			DrawingContext.Add(subdocumentType, (EscherObject)container);
			return;
		}
		DrawingContext.Add((int)container.Properties.PictureIdProperty().Value(), container.Blip);
		AddPictureToContainer(container, properties);
	}

	internal void AddPictureToContainer(ShapeContainer2 container, PictureProperties properties)
	{
		// Registers the container under the current wordShapeID, gives its shape that id and
		// advances the counter.
		RegisterContainer(container.Shape.GetShapeId(), wordShapeID, container);
		container.Shape.SetHasSpid(true);
		container.Shape.SetShapeId(wordShapeID);
		wordShapeID++;
		container.ApplyPictureProperties(properties);
	}

	private void RegisterContainer(int oldShapeId, int newShapeId, ShapeContainer2 container)
	{
		// If the add throws, the map is left as it was and writing continues.
		try
		{
			DrawingContext.Shapes().Add(newShapeId, container);
		}
		catch
		{
		}
	}

	private FloatingShapeLayout CreateWatermarkLayout()
	{
		// Default 2000 by 2000 in-front-of-text layout; each watermark branch overwrites the size.
		FloatingShapeLayout layout = new FloatingShapeLayout();
		layout.SetHeight(2000);
		layout.SetWidth(2000);
		layout.SetHorizontalOrigin(HorizontalOrigin.Column);
		layout.SetVerticalOrigin(VerticalOrigin.Paragraph);
		layout.SetWrapStyle(TextWrappingStyle.InFrontOfText);
		layout.SetWrapType(TextWrappingType.Both);
		return layout;
	}

	private ShapeContainer2 CreateTextWatermarkWithFormat(WatermarkBase watermark, FloatingShapeLayout layout, OutputDeviceManager painter)
	{
		TextWatermark textWatermark = watermark as TextWatermark;
		ShapeContainer2 textWm = new ShapeContainer2(watermark.Document);
		textWm.AddTextWatermark(AutoIdInitializer(), textWatermark);
		// A height of -1 means no explicit size, so it is derived from ShapeSize; a height of 100
		// gives 1343. The shape takes textboxStartId, which is then advanced.
		if (textWatermark.ShapeHeightInPixels == -1)
		{
			layout.SetHeight((int)(textWatermark.ShapeSize.Height * 13.43f));
			layout.SetWidth((int)(textWatermark.ShapeSize.Width * 13.88f));
		}
		else
		{
			layout.SetHeight(textWatermark.ShapeHeightInPixels);
			layout.SetWidth(textWatermark.ShapeWidthInPixels);
		}
		layout.SetId(textboxStartId);
		textWm.Shape.SetShapeId(textboxStartId);
		textboxStartId++;
		textWm.IsHidden = true;
		return textWm;
	}

	private ShapeContainer2 CreatePictureWatermarkWithFormat
		(WatermarkBase watermark, FloatingShapeLayout layout, OutputDeviceManager painter, float contentHeight)
	{
		ShapeContainer2 pictureWm = new ShapeContainer2(watermark.Document);
		PictureWatermark picWatermark = watermark as PictureWatermark;
		SizeF fitShapeSize = ComputeBestPictureSizeForWatermark(picWatermark, contentHeight, painter);
		SetOriginalPibOnShape(picWatermark, pictureWm);
		float scalingOffset = 15;
		// The fitted size is converted to points and multiplied by 15, then scaled by Scaling
		// percent. For example, 100 points becomes 1500, and at Scaling 50 gives 750. The shape
		// takes wordShapeID, which is then advanced.
		float imageHeightConvertedToTwips = painter.ConvertUnits(fitShapeSize.Height, PrintUnits.Point) * scalingOffset;
		float imageWidthConvertedToTwips = painter.ConvertUnits(fitShapeSize.Width, PrintUnits.Point) * scalingOffset;
		layout.SetWidth((int)(imageWidthConvertedToTwips / 100f * picWatermark.Scaling));
		layout.SetHeight((int)(imageHeightConvertedToTwips / 100f * picWatermark.Scaling));
		layout.SetId(wordShapeID);
		pictureWm.Shape.SetShapeId(wordShapeID);
		wordShapeID++;
		pictureWm.IsHidden = true;
		return pictureWm;
	}

	/// <summary>
	/// Returns the picture's own width and height unchanged.
	/// </summary>
	private SizeF ComputeBestPictureSizeForWatermark(PictureWatermark picWatermark, float contentHeight, OutputDeviceManager painter)
	{
		float height, width;
		height = picWatermark.WordPicture.Height;
		width = picWatermark.WordPicture.Width;
		SizeF fitShapeSize = new SizeF(width, height);
		return fitShapeSize;
	}

	private void SetOriginalPibOnShape(PictureWatermark picWatermark, ShapeContainer2 pictureWm)
	{
		// The original blip index is kept only if the drawing context can repoint to it; otherwise
		// it becomes -1 before the picture is added and referenced.
		bool isRePointToNewPlace = false;
		if (picWatermark.OriginalPib != -1)
		{
			isRePointToNewPlace = DrawingContext.RepointGraphicPos(picWatermark.OriginalPib);
		}
		picWatermark.OriginalPib = isRePointToNewPlace ? picWatermark.OriginalPib : -1;
		pictureWm.AddPictureWatermark(AutoIdInitializer(), picWatermark);
		pictureWm.BlipReference = picWatermark.OriginalPib;
	}

	/// <summary>
	/// Requires this writer to be a HeaderFooterStory; otherwise the as-cast gives null and the
	/// call throws. Odd headers give 2, first-page headers give 1 and every other type gives 3.
	/// </summary>
	private int AutoIdInitializer()
	{
		int canbeMultipageWatermark;
		HeaderType headerType = (this as HeaderFooterStory).GetHeaderType();
		switch (headerType)
		{
			case HeaderType.OddHeader:
				canbeMultipageWatermark = 2;
				break;
			case HeaderType.FirstPageHeader:
				canbeMultipageWatermark = 1;
				break;
			default:
				canbeMultipageWatermark = 3;
				break;
		}
		return canbeMultipageWatermark;
	}
}
