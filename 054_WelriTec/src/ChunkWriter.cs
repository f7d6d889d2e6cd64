/*
 * Turns document editing calls into a character stream with property and record tables attached to
 * it. Text and control characters go into the stream from Streams.due(), while embedded data such
 * as pictures, form-field data and reference-field blocks go into Streams.dug(). After each
 * written run, its character properties are recorded at the stream position through
 * Model.Navigator.pee; paragraph, page, cell and row ends also record paragraph properties, and
 * the subclass's AdvanceCharacterCount keeps its own count in step. Fields are bracketed by begin,
 * separator and end marks whose offsets go to Model.Styles.OfficeArt, and m_fieldStack pairs each
 * field start with a later IsEmpty call. Pictures, text boxes, shape groups and watermarks take
 * ids from the shape and picture counters and add an anchor record to Model.Styles.ShapeTable;
 * InitializeLayout must run first because it creates Props, OtherProps and Format.
 */
using Spire.CompoundFile.Doc;
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Core;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

[CLSCompliant(false)]
internal abstract partial class ChunkWriter : IDocumentEditor
{
    const int SpaceToIgnore = 2;

    public CompoundStorage Streams;
    public DocumentReaderHost Model;
    protected IParentNode Pieces;
    /// <summary>
    /// Set to the data-stream position before a picture or shape is written; in some paths it is
    /// then overwritten with the value the parser returns.
    /// </summary>
    protected int ImageOffset;
    /// <summary>
    /// Character properties recorded after ordinary text and after most special characters; several
    /// methods clear its Entries once text has been written.
    /// </summary>
    protected BookmarkRef Props;
    /// <summary>
    /// Paragraph-level properties; WriteSpecialChunk stores a copy of its sprms at every paragraph,
    /// page, cell and row end.
    /// </summary>
    protected ParagraphProperties2 Format;
    protected BookmarkRef OtherProps;
    protected ListStyleTracker Styles;
    /// <summary>
    /// Counts top-level cell ends since the last row end; the row-end chunk stores it in
    /// Format.Outline and then resets it to zero.
    /// </summary>
    private int m_cellCount;
    /// <summary>
    /// Starts at Pieces.nhe() in InitializeLayout, is returned by Length() and is written into each
    /// paragraph record as its StyleId.
    /// </summary>
    private int m_writePosition;
    /// <summary>
    /// Shape and picture id counters, seeded with 3026 and 17000 in InitializeLayout; each writer
    /// that uses an id advances the matching counter.
    /// </summary>
    protected int NextShapeId;
    protected int NextPictureId;
    /// <summary>
    /// Grows by 65536 in NextTextBoxId and is also passed by reference to AssignShapeIds, which may
    /// advance it further.
    /// </summary>
    private int m_textBoxIdCounter;
    protected int TextBoxIndex;
    /// <summary>
    /// Byte position of the text stream that counts as character offset zero in CurrentCharOffset.
    /// </summary>
    protected int StreamBase;
    protected BinaryWriter Writer;
    /// <summary>
    /// Subdocument under which field marks, shape anchors and new shapes are recorded.
    /// </summary>
    protected WordSubdocument Subdocument2;
    /// <summary>
    /// Holds one entry per open field, pushed by WriteFieldStart or InsertFormField and popped by
    /// IsEmpty; its count also decides whether separator and end marks are flagged as nested.
    /// </summary>
    private Stack<ChunkInfo> m_fieldStack = new Stack<ChunkInfo>();

    /// <summary>
    /// Advances the character counter by the given count.
    /// </summary>
    protected abstract void AdvanceCharacterCount(int count);

    public ChunkWriter(CompoundStorage streams)
    {
        Streams = streams;
    }

    protected ChunkWriter()
    {
    }

    #region Accessors
    public IParentNode GetPieces()
    {
        return Pieces;
    }

    public int Length()
    {
        return m_writePosition;
    }

    /// <summary>
    /// An unchanged value returns before the range check. Otherwise only 0 through Pieces.nhb() - 1
    /// is accepted: if nhb() returns 5, values 0 to 4 are stored and 5 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetWritePosition(int value)
    {
        if (m_writePosition == value)
            return;

        if (value < 0 || value > Pieces.nhb() - 1)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 7), string.Format(ClipboardData.b("", 7), Pieces.nhb() - 1));

        m_writePosition = value;
    }

    public BookmarkRef Target()
    {
        return Props;
    }

    public void SetTarget(BookmarkRef value)
    {
        Props = value;
    }

    public ParagraphProperties2 GetFormat()
    {
        return Format;
    }

    public void SetFormat(ParagraphProperties2 value)
    {
        Format = value;
    }

    public BookmarkRef GetOtherProps()
    {
        return OtherProps;
    }

    public void SetAnchor(BookmarkRef value)
    {
        OtherProps = value;
    }

    /// <summary>
    /// Created on first call from the current Format; later calls return the same tracker even
    /// after SetFormat has replaced Format.
    /// </summary>
    public ListStyleTracker Selection()
    {
        if (Styles == null)
            Styles = new ListStyleTracker(Model.Styles.OleObjects, Format);
        return Styles;
    }

    public DocumentDrawing GetDrawing()
    {
        return Model.Styles.Drawings;
    }

    public void SetDrawing(DocumentDrawing value)
    {
        Model.Styles.Drawings = value;
    }

    public CompoundStorage GetStreams()
    {
        return Streams;
    }

    /// <summary>
    /// Created lazily over the text stream using the encoding from Model.Model.omb(), then reused
    /// on later calls.
    /// </summary>
    public BinaryWriter GetWriter()
    {
        if (Writer == null)
            Writer = new BinaryWriter(Streams.due(), Model.Model.omb());
        return Writer;
    }

    /// <summary>
    /// The counter is increased before it is returned, so the first call gives 65536 and the second
    /// 131072.
    /// </summary>
    internal int NextTextBoxId()
    {
        m_textBoxIdCounter += 65536;
        return m_textBoxIdCounter;
    }
    #endregion

    /// <summary>
    /// Writes text that may contain several paragraphs.
    /// </summary>
    public virtual void WriteMultilineText(string text)
    {
        // These flags are captured before writing so they can be restored at the end, whatever the
        // paragraph handling below changes.
        bool targetFlag = Target().egg();
        bool enabled = GetFormat().IsEnabled;
        bool otherFlag = GetOtherProps().egg();
        bool bold = GetFormat().Bold;
        bool hidden = GetFormat().Hidden;
        bool vanish = GetFormat().Vanish;

        // Line breaks are normalised to the separator string and '\n' becomes '\r', so every break
        // splits on the same characters.
        text = text.Replace(ClipboardData.b("", 18), ClipboardData.b("", 18));
        text = text.Replace('\n', '\r');
        string[] lines = text.Split(ClipboardData.b("", 18).ToCharArray());
        int count = lines.Length;

        // With more than one piece the text spans paragraphs, so the paragraph-level flags are
        // switched on and sprms 9291 and 9292 are taken out of Format while the pieces are
        // written.
        if (count > 1)
        {
            Target().ego(true);
            GetFormat().IsEnabled = true;
            GetOtherProps().ego(true);
            if (hidden)
                GetFormat().Sprms.RemoveById(9291);
            if (vanish)
                GetFormat().Sprms.RemoveById(9292);
        }

        // A paragraph-end character goes between pieces but not after the last one: three pieces
        // produce three text runs and two '\r' chunks.
        for (int i = 0; i < count; i++)
        {
            WriteText(lines[i]);
            if (i < count - 1)
                WriteCharChunk('\r');
        }

        // Clears the collected entries only when Target().egg() was false at the start; Hidden and
        // Vanish are set back if they were on before the sprms were removed.
        if (count > 1)
        {
            if (!targetFlag)
                Target().Entries.ClearEntries();
            if (hidden)
                GetFormat().Hidden = true;
            if (vanish)
                GetFormat().Vanish = true;
        }

        // Restores the captured flags; Bold is assigned back only when it was true at the start.
        Target().ego(targetFlag);
        GetFormat().IsEnabled = enabled;
        GetOtherProps().ego(otherFlag);
        if (bold)
            GetFormat().Bold = bold;
    }

    /// <summary>
    /// Writes the text as one run, then clears Target's entries unless Target().egg() returns true,
    /// and sets Bold back to true if it was true before.
    /// </summary>
    public virtual void InsertText(string text)
    {
        bool bold = GetFormat().Bold;
        WriteText(text);
        if (!Target().egg())
            Target().Entries.ClearEntries();
        if (bold)
            GetFormat().Bold = bold;
    }

    /// <summary>
    /// Writes the end mark of a table cell.
    /// </summary>
    public void WriteCellEnd(int depth)
    {
        // A top-level cell end is an ordinary cell chunk that also increments m_cellCount.
        if (depth == 1)
        {
            WriteChunk(WordChunkType.TableCell);
            return;
        }

        // Nested cell ends carry their depth in TabCount and are written through WriteTableEnd,
        // which records Props rather than OtherProps together with the paragraph properties.
        GetFormat().Bold = true;
        GetFormat().TabCount = depth;
        GetFormat().Hidden = true;
        WriteTableEnd();
    }

    /// <summary>
    /// Writes the end mark of a table row.
    /// </summary>
    public void WriteRowEnd(int depth, int cellCount)
    {
        // At depth 1 the caller's cell count replaces the running m_cellCount, so the row-end
        // chunk stores that count in Format.Outline.
        if (depth == 1)
        {
            m_cellCount = cellCount;
            WriteChunk(WordChunkType.TableRow);
            return;
        }

        // A nested row gets its cell count from the argument and an empty StyleSet for Borders,
        // unless Format already has row or table properties.
        if (!GetFormat().HasRowProperties)
            GetFormat().Outline = CharPositionAt(cellCount);
        if (!GetFormat().HasTableProperties)
            GetFormat().Borders = NewRevisionMarker();

        GetFormat().Bold = true;
        GetFormat().TabCount = depth;
        GetFormat().Hidden = true;
        GetFormat().Vanish = true;
        WriteTableEnd();
        GetFormat().Bold = false;
    }

    /// <summary>
    /// Writes the special character of a chunk.
    /// </summary>
    public virtual void WriteChunk(WordChunkType type)
    {
        // Text, SectionEnd, ColumnBreak, DocumentEnd and any unlisted type write nothing; each
        // other type writes one control character.
        switch (type)
        {
            case WordChunkType.Text:
            case WordChunkType.SectionEnd:
            case WordChunkType.ColumnBreak:
            case WordChunkType.DocumentEnd:
                return;
            case WordChunkType.ParagraphEnd:
                WriteCharChunk('\r');
                return;
            case WordChunkType.PageBreak:
                WriteCharChunk('\f');
                return;
            case WordChunkType.Image:
                WriteCharChunk('\u0001');
                return;
            case WordChunkType.Shape:
                // A shape character carries an Ordinal of 0; the eet(true)/eet(false) pair here
                // and in the field, footnote, annotation and symbol cases is set only while that
                // one character is written.
                Target().Ordinal = 0;
                Target().eet(true);
                WriteCharChunk('\b');
                Target().eet(false);
                return;
            case WordChunkType.Table:
                WriteCharChunk('\u0007');
                return;
            case WordChunkType.TableRow:
                // Unless Format already has row or table properties, the row end stores the
                // current cell count as Outline and an empty StyleSet as Borders before the mark
                // is written.
                if (!GetFormat().HasRowProperties)
                    GetFormat().Outline = CurrentCharPosition();
                if (!GetFormat().HasTableProperties)
                    GetFormat().Borders = NewRevisionMarker();
                // Bold is cleared after the row mark, but BoldCs stays set; m_cellCount is reset
                // to zero for the next row.
                GetFormat().Bold = true;
                GetFormat().BoldCs = true;
                WriteCharChunk('\u0007');
                GetFormat().Bold = false;
                m_cellCount = 0;
                return;
            case WordChunkType.TableCell:
                // Bold is set for the cell mark and not cleared here.
                GetFormat().Bold = true;
                WriteCharChunk('\u0007');
                m_cellCount++;
                return;
            case WordChunkType.Footnote:
                Target().eet(true);
                WriteCharChunk('\u0002');
                Target().eet(false);
                return;
            case WordChunkType.FieldBeginMark:
                Target().eet(true);
                WriteCharChunk('\u0013');
                Target().eet(false);
                return;
            case WordChunkType.FieldSeparator:
                Target().eet(true);
                WriteCharChunk('\u0014');
                Target().eet(false);
                return;
            case WordChunkType.FieldEndMark:
                Target().eet(true);
                WriteCharChunk('\u0015');
                Target().eet(false);
                return;
            case WordChunkType.Tab:
                WriteCharChunk('\t');
                return;
            case WordChunkType.Annotation:
                Target().eet(true);
                WriteCharChunk('\u0005');
                Target().eet(false);
                return;
            case WordChunkType.LineBreak:
                WriteCharChunk('\u000B');
                return;
            case WordChunkType.Symbol:
                Target().eet(true);
                WriteCharChunk('(');
                Target().eet(false);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Wraps the number of cells counted since the last row end.
    /// </summary>
    public TableLayout CurrentCharPosition()
    {
        return new TableLayout(m_cellCount);
    }

    public TableLayout CharPositionAt(int value)
    {
        return new TableLayout(value);
    }

    public StyleSet NewRevisionMarker()
    {
        return new StyleSet();
    }

    /// <summary>
    /// Writes the field start and its code.
    /// </summary>
    public void WriteFieldStart(string code, bool hasResult)
    {
        // An empty or null code throws before anything is written.
        if (code == null || code.Length == 0)
            throw new ArgumentException(ClipboardData.b("", 15));

        // The field code is written with Target().ego(true), and the caller's flag is restored
        // right after the code.
        bool targetFlag = Target().egg();
        Target().ego(true);
        // The offset is taken before the begin mark is written, so the entry records the position
        // of the mark itself.
        int offset = CurrentCharOffset();
        ChunkInfo begin = BeginField(FieldTypeNames.Parse(code));
        AddFieldChar(begin, offset);
        InsertText(code);
        Target().ego(targetFlag);

        // The separator is written only when a result will follow; without it the field goes
        // straight to its end mark when IsEmpty is called.
        if (hasResult)
        {
            offset = CurrentCharOffset();
            ChunkInfo separator = BeginFieldSeparator();
            AddFieldChar(separator, offset);
        }

        // The pushed entry is used later by IsEmpty to write the end mark and remembers whether a
        // separator was written.
        ChunkInfo info = new ChunkInfo();
        info.HasSeparator(hasResult);
        m_fieldStack.Push(info);
    }

    /// <summary>
    /// Writes the field start and its code for the given field.
    /// </summary>
    public void WriteFieldStart(string code, Field field, bool hasResult)
    {
        if (code == null || code.Length == 0)
            throw new ArgumentException(ClipboardData.b("", 11));

        bool targetFlag = Target().egg();
        Target().ego(true);
        int offset = CurrentCharOffset();
        ChunkInfo begin = BeginField(field.Type);
        // For an unknown field type, the entry takes the field's source type instead.
        if (field.Type == FieldType.FieldUnknown)
            begin.Kind((FieldType)field.SourceFieldType);
        AddFieldChar(begin, offset);

        // A trailing space is appended only when the code has none, the next sibling is not a
        // MergeField and the field's own Code is empty.
        if (!code.EndsWith(" ") && !(field.NextSibling is MergeField) && string.IsNullOrEmpty(field.Code))
        {
            code = code + " ";
        }

        InsertText(code);

        // Ref, PageRef and NoteRef fields also get a data block after their code through
        // WriteFieldData.
        if (field.Type == FieldType.FieldRef || field.Type == FieldType.FieldPageRef || field.Type == FieldType.FieldNoteRef)
            WriteFieldData(field);

        Target().ego(targetFlag);

        if (hasResult)
        {
            offset = CurrentCharOffset();
            ChunkInfo separator = BeginFieldSeparator();
            AddFieldChar(separator, offset);
        }

        // Unlike the overload without a Field, the entry is always marked as having a separator,
        // whatever hasResult is, and also carries the field's lock state.
        ChunkInfo info = new ChunkInfo();
        info.HasSeparator(true);
        info.IsLocked(field.IsLocked);
        m_fieldStack.Push(info);
    }

    /// <summary>
    /// Writes the field separator.
    /// </summary>
    public void Clear()
    {
        // Writes a separator mark and its entry without touching m_fieldStack; the nested flag
        // comes from the current stack count.
        int offset = CurrentCharOffset();
        ChunkInfo separator = BeginFieldSeparator();
        AddFieldChar(separator, offset);
    }

    /// <summary>
    /// Closes the innermost open field. Returns false when no field is open.
    /// </summary>
    public bool IsEmpty()
    {
        if (m_fieldStack.Count > 0)
        {
            // The popped entry is reused as the end-mark entry: char code 21, flagged as nested
            // when other fields are still open, at the offset taken before the end mark is
            // written.
            ChunkInfo info = m_fieldStack.Pop();
            info.CharCode((byte)21);
            info.IsNested(m_fieldStack.Count != 0);
            int offset = CurrentCharOffset();
            AddFieldChar(info, offset);
            EndField();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes begin mark, text and end mark directly, without a stack entry or field entries in
    /// OfficeArt, then clears Target's entries.
    /// </summary>
    public void WriteFieldWithResult(string text)
    {
        bool targetFlag = Target().egg();
        Target().ego(true);
        WriteChunk(WordChunkType.FieldBeginMark);
        InsertText(text);
        WriteChunk(WordChunkType.FieldEndMark);
        Target().Entries.ClearEntries();
        Target().ego(targetFlag);
    }

    /// <summary>
    /// Writes the field.
    /// </summary>
    public void InsertField(string code, string text)
    {
        // A null text gives a field with no separator; an empty string still writes a separator
        // followed by no result text.
        WriteFieldStart(code, text != null);
        if (text != null)
        {
            WriteMultilineText(text);
        }
        IsEmpty();
    }

    /// <summary>
    /// Writes the form field.
    /// </summary>
    public void InsertFormField(string code, FormFieldRecord formField)
    {
        if (code == null || code.Length == 0)
            throw new ArgumentException(ClipboardData.b("", 16));

        bool targetFlag = Target().egg();
        Target().ego(true);
        bool hasResult = false;
        // A text-input form field, or one whose Flags() is 1, counts as having a result; a null
        // form field has none.
        if (formField != null)
        {
            hasResult = formField.FormKind() == FormFieldType.TextInput;
            if (formField.Flags() == 1)
                hasResult = true;
        }

        // No separator is written here, so HasSeparator on the pushed entry only records
        // hasResult.
        int offset = CurrentCharOffset();
        ChunkInfo begin = BeginField(FieldTypeNames.Parse(code));
        AddFieldChar(begin, offset);
        InsertText(code);
        Target().ego(false);
        int dataPosition = (int)Streams.dug().Position;

        if (formField != null)
        {
            formField.Save(Streams.dug());
            Target().Linked = true;
            Target().Ordinal = dataPosition;
            Target().Distributed = true;
            Target().eet(true);
            WriteChunk(WordChunkType.Image);
            Target().ego(true);
        }

        Target().ego(targetFlag);
        ChunkInfo info = new ChunkInfo();
        info.HasSeparator(hasResult);
        m_fieldStack.Push(info);
    }

    /// <summary>
    /// The field code is built from a format string with the code and a space that is left empty
    /// for a filter form field; the text becomes the field result and the field is closed at once.
    /// </summary>
    public void InsertFolden(string foldenText, string code, bool isFilterFormField)
    {
        string format = ClipboardData.b("", 1);
        string space = isFilterFormField ? "" : ClipboardData.b("", 1);
        WriteFieldStart(string.Format(format, space, code), true);
        WriteMultilineText(foldenText);
        IsEmpty();
    }

    /// <summary>
    /// Saves DocPicture into filestream.
    /// </summary>
    /// <param name="picture">Picture to save.</param>
    public void SavePicture(DocPicture picture)
    {
        // Uses the image's own pixel height and width.
        SavePicture(picture, picture.Image.Height, picture.Image.Width);
    }

    /// <summary>
    /// Saves DocPicture into filestream.
    /// </summary>
    /// <param name="picture">Picture to save.</param>
    public void SavePicture(DocPicture picture, int height, int width)
    {
        if (picture.HasImage)
        {
            ImageOffset = (int)Streams.dug().Position;
            Target().Ordinal = ImageOffset;
            Target().eet(true);
            Model.Parser.WritePicture(picture, height, width);
            WriteChunk(WordChunkType.Image);
            Target().eet(false);
        }
    }

    /// <summary>
    /// Inserts a floating picture into file.
    /// </summary>
    public void SavePicture(DocPicture picture, PictureFormat format)
    {
        bool reused = false;
        // The anchor offset is taken before the shape character is written, so the anchor record
        // points at that character.
        int offset = CurrentCharOffset();
        WriteChunk(WordChunkType.Shape);

        // An existing shape registered under the format's id is kept so the final SavePicture
        // overload can update it instead of building a new one.
        ShapeRecordBuilder existing = null;
        if (GetDrawing().ShapeIndex().ContainsKey(format.GetId()))
            existing = GetDrawing().ShapeIndex()[format.GetId()] as ShapeRecordBuilder;

        int[] keys = new int[GetDrawing().ShapeIndex().Count];
        GetDrawing().ShapeIndex().Keys.CopyTo(keys, 0);

        // For a shared picture, the first indexed shape whose blip holds the same image-data
        // object is reused: the format takes that shape's id and only a new anchor is added.
        if (picture.IsShared)
        {
            //search same pictures
            for (int i = 0; i < keys.Length; i++)
            {
                // The scan stops at the first index entry that is not a ShapeRecordBuilder, so
                // later entries are not checked.
                ShapeRecordBuilder shape = GetDrawing().ShapeIndex()[keys[i]] as ShapeRecordBuilder;
                if (shape == null)
                    break;

                if (shape.GetPicture() == null
                    || !object.ReferenceEquals(shape.GetPicture().Blip().GetImageData(), picture.ImageRecord))
                    continue;

                // In a header or footer of a document with no Escher data, reuse is abandoned and
                // a new shape is written instead.
                if (picture.Document != null && picture.Document.Escher == null && Subdocument2 == WordSubdocument.HeaderFooter)
                    break;

                format.SetId(keys[i]);
                Model.Styles.ShapeTable.AddTextRecord((FloatingShapeLayout)format, Subdocument2, offset);
                reused = true;
                break;
            }
        }

        // Without reuse the format gets the next picture or shape id before the shape is written
        // or updated.
        if (!reused)
        {
            AssignShapeId(format);
            SavePicture(picture, existing, format);
            Model.Styles.ShapeTable.AddTextRecord((FloatingShapeLayout)format, Subdocument2, offset);
        }
    }

    /// <summary>
    /// Writes the text box and returns its shape id.
    /// </summary>
    public int SaveTextBox(TextBoxFormat format)
    {
        ShapeRecordBuilder shape = null;
        if (GetDrawing().ShapeIndex().ContainsKey(format.TextBoxShapeID))
            shape = GetDrawing().ShapeIndex()[format.TextBoxShapeID] as ShapeRecordBuilder;

        // An inline text box with no shape already registered under its id is written as a field
        // holding the box.
        if (shape == null && format.TextWrappingStyle == TextWrappingStyle.Inline)
            return SaveInlineTextBox(format);

        // A registered shape with its property present is updated in place; otherwise a new
        // text-box shape is built.
        if (shape != null && shape.GetShapeProperties().GetPropertyOrNull() != null)
            UpdateTextBoxShape(shape, format);
        else
            WriteTextBoxFormat(format);

        // The anchor is recorded at the offset of the shape character written just below it.
        int offset = CurrentCharOffset();
        FloatingShapeLayout properties = new FloatingShapeLayout();
        TextBoxFormatConverter.WriteShapeProperties(properties, format);
        Model.Styles.ShapeTable.AddTextRecord(properties, Subdocument2, offset);
        WriteChunk(WordChunkType.Shape);
        return format.TextBoxShapeID;
    }

    /// <summary>
    /// Writes an inline text box and returns its shape id.
    /// </summary>
    public int SaveInlineTextBox(TextBoxFormat format)
    {
        // WriteTextBoxFormat assigns this same id again and then advances NextShapeId, so the
        // returned id belongs to the shape just added.
        format.TextBoxShapeID = NextShapeId;
        FloatingShapeLayout properties = new FloatingShapeLayout();
        TextBoxFormatConverter.WriteShapeProperties(properties, format);
        WriteTextBoxFormat(format);
        WriteFieldStart(ClipboardData.b("", 0), true);

        int offset = CurrentCharOffset();
        // The anchor is forced to wrap type 0, locked and in front of text.
        properties.SetWrapType(0);
        properties.SetAnchorLocked(true);
        properties.SetWrapStyle(TextWrappingStyle.InFrontOfText);
        Model.Styles.ShapeTable.AddTextRecord(properties, Subdocument2, offset);
        WriteChunk(WordChunkType.Shape);

        // Target().Ordinal takes the data-stream position before WriteTextBox runs; ImageOffset is
        // then replaced by the value the parser returns.
        ImageOffset = (int)Streams.dug().Position;
        Target().Ordinal = ImageOffset;
        Target().eet(true);
        ImageOffset = Model.Parser.WriteTextBox(format);
        WriteChunk(WordChunkType.Image);
        Target().eet(false);
        // Closes the field opened above by popping its stack entry.
        IsEmpty();
        return format.TextBoxShapeID;
    }

    /// <summary>
    /// Writes the shape group.
    /// </summary>
    public void SaveShape(ShapeObject group)
    {
        // When the group is indexed, its contained text boxes take ids from the shared counters,
        // and the group's anchor takes the container's first shape id before the container is
        // indexed again.
        if (GetDrawing().ShapeIndex().ContainsKey(group.FSPA.GetId()))
        {
            EscherContainerBase container = GetDrawing().ShapeIndex()[group.FSPA.GetId()];
            TextBoxItemCollection textBoxes = group.AutoShapeTextCollection;
            TextBoxIndex = 0;
            if (textBoxes.Count > 0)
                container.AssignShapeIds(textBoxes, ref NextShapeId, ref NextPictureId, ref m_textBoxIdCounter, ref TextBoxIndex);

            int shapeId = container.GetFirstShapeId();
            group.FSPA.SetId(shapeId);
            GetDrawing().IndexContainer(container);
        }

        // An anchor and shape character are written whether or not the group was found in the
        // index.
        int offset = CurrentCharOffset();
        Model.Styles.ShapeTable.AddTextRecord(group.FSPA, Subdocument2, offset);
        WriteChunk(WordChunkType.Shape);
    }

    /// <summary>
    /// Writes the image data or a reference to it.
    /// </summary>
    public void SaveImage(IPictureShape image)
    {
        // An image already written with a known offset is only referenced again, with HasFormula
        // set, and no data is written.
        if (image.IsWritten() && image.GetWrittenOffset() != -1)
        {
            Target().Ordinal = image.GetWrittenOffset();
            Target().HasFormula = true;
        }
        else
        {
            // Target().Ordinal takes the position before writing, while ImageOffset ends up
            // holding the parser's return value.
            int position = (int)Streams.dug().Position;
            ImageOffset = position;
            Target().Ordinal = ImageOffset;
            ImageOffset = Model.Parser.WriteShape(image);
            // When WriteShape returns the start position unchanged, the data stream is moved one
            // byte forward, so later data starts at a different offset from this reference.
            if (position == ImageOffset)
                Streams.dug().Position += 1L;
        }

        Target().eet(true);
        WriteChunk(WordChunkType.Image);
    }

    /// <summary>
    /// Puts bookmark start to file.
    /// </summary>
    /// <param name="name">Bookmark Name.</param>
    public void SaveBookmarkStart(string name, BookmarkStart bookmarkStart)
    {
        // The name is added and the start offset recorded before the lookup, so the offset is
        // stored even when the column data below is skipped.
        Model.Styles.ListTable.Add(name);
        int offset = CurrentCharOffset();
        Model.Styles.ListLevels.mle(offset);
        int id = Model.Styles.ListTable.IndexOf(name);

        // Column data is stored only for a column range (ColumnLast above -1) and a name found in
        // the list table.
        if (bookmarkStart.ColumnLast <= -1 || id == -1)
            return;

        ListLevelTable bookmarks = Model.Styles.ListLevels;
        bookmarks.mla(id, true);
        bookmarks.mla(id, bookmarkStart.ColumnFirst);
        // The last column is stored one higher: columns 1 to 3 are saved as first 1 and end 4.
        bookmarks.mkz(id, bookmarkStart.ColumnLast + 1);
    }

    /// <summary>
    /// Puts bookmark end to file.
    /// </summary>
    /// <param name="name">Bookmark Name.</param>
    public void RemoveBookmark(string name)
    {
        // Unknown names are ignored; otherwise the end offset is stored at the bookmark's index.
        int index = Model.Styles.ListTable.IndexOf(name);
        if (index == -1)
            return;
        int offset = CurrentCharOffset();
        Model.Styles.ListLevels.mld(index, offset);
    }

    /// <summary>
    /// Inserts watermark to file.
    /// </summary>
    public void SaveWatermark(WatermarkBase watermark, UnitConverter converter, float angle)
    {
        // The shape itself goes to the header/footer subdocument, but its anchor is recorded under
        // Subdocument2 at the offset of the shape character.
        FloatingShapeLayout group = GetDefaultTextBoxFormat();

        ShapeRecordBuilder curShape;
        if (watermark.Type == WatermarkType.TextWatermark)
        {
            curShape = WriteTextWatermark(watermark, group, converter);
        }
        else
        {
            curShape = WriteImageWatermark(watermark, group, converter, angle);
        }
        GetDrawing().AddSubdocumentShape(WordSubdocument.HeaderFooter, curShape);

        int offset = CurrentCharOffset();
        Model.Styles.ShapeTable.AddTextRecord(group, Subdocument2, offset);
        WriteChunk(WordChunkType.Shape);
    }

    /// <summary>
    /// Must run before any writing, since Props, OtherProps and Format are created here and
    /// m_writePosition starts at Pieces.nhe(); an existing Pieces is kept.
    /// </summary>
    protected virtual void InitializeLayout()
    {
        NextShapeId = 3026;
        NextPictureId = 17000;
        if (Pieces == null)
            Pieces = new IParentNode(true);

        Props = new BookmarkRef(Pieces);
        OtherProps = new BookmarkRef(Pieces);
        Format = new ParagraphProperties2();
        m_writePosition = Pieces.nhe();
    }

    /// <summary>
    /// Null or empty text writes no bytes and records no properties.
    /// </summary>
    protected void WriteText(string value)
    {
        if (value == null || value == string.Empty)
            return;

        byte[] bytes = Model.Model.omb().GetBytes(value);
        Streams.due().Write(bytes, 0, bytes.Length);

        // Properties are recorded at the position after the bytes, and the count grows by the
        // number of characters rather than bytes.
        AppendCharProperties(false);
        AdvanceCharacterCount(value.Length);
    }

    /// <summary>
    /// Saves character properties at the current stream position.
    /// </summary>
    protected void AppendCharProperties(bool useOtherProps)
    {
        PropertySet2 properties = null;
        if (!useOtherProps)
            properties = Props.GetCharacterProperties();
        else
            properties = OtherProps.GetCharacterProperties();

        // The properties are keyed by the text-stream position after the characters just written.
        Model.Navigator.pee((uint)Streams.due().Position, properties);
    }

    /// <summary>
    /// Saves paragraph properties at the current stream position.
    /// </summary>
    protected void WriteSpecialChunk()
    {
        MemoryStream stream = Streams.due();
        ParagraphRecord container = Format.Container;
        ParagraphSprmRecord record = new ParagraphSprmRecord(Format.CloneSprmStore());
        // When Format has sprm 17920, the record's list override id is set to Length(); the
        // StyleId below always takes that value too.
        if (container.Sprms[17920] != null)
            record.SetListOverrideId((ushort)Length());

        record.StyleId = (ushort)Length();
        Model.Navigator.pee((uint)stream.Position, record, Streams.dug());
    }

    /// <summary>
    /// Puts char to stream.
    /// </summary>
    protected void WriteRawChar(char value)
    {
        // Writes the encoded character only, with no property record and no count change.
        MemoryStream dest = Streams.due();
        byte[] text = Model.Model.omb().GetBytes(value.ToString());
        dest.Write(text, 0, text.Length);
    }

    protected void WriteCharChunk(char value)
    {
        WriteRawChar(value);
        // Whether OtherProps is used depends only on the character value, not on the chunk type.
        AppendCharProperties(value == '\r' || value == '\u0007');
        if (value == '\r' || value == '\f' || value == '\u0007')
            WriteSpecialChunk();
        AdvanceCharacterCount(1);
    }

    /// <summary>
    /// Writes and counts one character without any property record.
    /// </summary>
    public void WriteChar(char value)
    {
        WriteRawChar(value);
        AdvanceCharacterCount(1);
    }

    protected void WriteTableEnd()
    {
        WriteRawChar('\u0007');
        AppendCharProperties(false);
        WriteSpecialChunk();
        AdvanceCharacterCount(1);
    }

    /// <summary>
    /// Divides the bytes written since StreamBase by the value from Model.Model.omd(): at 40 bytes
    /// past StreamBase and a divisor of 2, the offset is 20.
    /// </summary>
    internal virtual int CurrentCharOffset()
    {
        int byteOffset = (int)(Streams.due().Position - StreamBase);
        return byteOffset / Model.Model.omd();
    }

    /// <summary>
    /// Pictures take NextPictureId and every other shape NextShapeId; neither counter is advanced
    /// here.
    /// </summary>
    private void AssignShapeId(ShapeAlignmentBase shape)
    {
        if (shape is PictureFormat)
        {
            shape.SetId(NextPictureId);
            return;
        }
        shape.SetId(NextShapeId);
    }

    /// <summary>
    /// Builds the begin-mark entry (char code 19) and writes the mark; the caller takes the offset
    /// beforehand.
    /// </summary>
    protected ChunkInfo BeginField(FieldType type)
    {
        ChunkInfo info = new ChunkInfo();
        info.CharCode((byte)19);
        // A shape field is recorded as FieldRefNoKeyword.
        if (type == FieldType.FieldShape)
            info.Kind(FieldType.FieldRefNoKeyword);
        else
            info.Kind(type);
        WriteChunk(WordChunkType.FieldBeginMark);
        return info;
    }

    /// <summary>
    /// The entry is flagged nested when more than one field is on the stack at this point.
    /// </summary>
    protected ChunkInfo BeginFieldSeparator()
    {
        ChunkInfo info = new ChunkInfo();
        info.CharCode((byte)20);
        info.IsNested(m_fieldStack.Count > 1);
        WriteChunk(WordChunkType.FieldSeparator);
        return info;
    }

    protected void EndField()
    {
        WriteChunk(WordChunkType.FieldEndMark);
    }

    /// <summary>
    /// Writes the data block of a reference field.
    /// </summary>
    protected void WriteFieldData(Field field)
    {
        // Turns Target().ego off while the data block and its character are written, and turns it
        // back on afterwards.
        Target().ego(false);
        int position = (int)Streams.dug().Position;
        BinaryWriter writer = new BinaryWriter(Streams.dug());
        PictureDescriptor block = new PictureDescriptor();
        // The block holds 29 fixed bytes plus the value and one extra character in UTF-16, plus
        // the header: a value of length 3 gives 29 + 8 = 37 bytes after the header.
        block.TotalSize = 29 + (field.Value.Length + 1) * 2 + block.HeaderSize;
        block.Write(Streams.dug());

        // Bytes 0, 17, 21 and 25 are fixed or length fields, bytes from 1 onward come from the
        // parsed header string, and the text starts at byte 29.
        byte[] data = new byte[block.TotalSize - block.HeaderSize];
        data[0] = 8;
        string header = ClipboardData.b("", 12);
        string[] parts = header.Split(new char[] { ' ' });
        byte[] headerBytes = new byte[parts.Length];
        for (int i = 0; i < headerBytes.Length; i++)
        {
            // Each space-separated part is parsed as hexadecimal, and the result is converted back
            // to a byte through its decimal text.
            int value = int.Parse(parts[i], NumberStyles.HexNumber);
            headerBytes[i] = Convert.ToByte(value.ToString());
        }
        headerBytes.CopyTo(data, 1);
        data[17] = 2;
        data[21] = 8;
        // Convert.ToByte throws OverflowException when the value is longer than 254 characters.
        data[25] = Convert.ToByte(field.Value.Length + 1);
        byte[] text = Encoding.Unicode.GetBytes((field.Value + ClipboardData.b("", 12)).ToCharArray());
        text.CopyTo(data, 29);
        writer.Write(data);

        Target().Linked = true;
        Target().Ordinal = position;
        Target().Distributed = true;
        Target().eet(true);
        WriteChunk(WordChunkType.Image);
        Target().ego(true);
    }

    /// <summary>
    /// Records a field-character entry for the current subdocument at the given character offset.
    /// </summary>
    protected void AddFieldChar(ChunkInfo info, int offset)
    {
        Model.Styles.OfficeArt.AddEntry(Subdocument2, info, offset);
    }

    /// <summary>
    /// Takes the current shape id and a fresh text-box id, adds the new shape to the subdocument,
    /// and only then advances NextShapeId.
    /// </summary>
    public void WriteTextBoxFormat(TextBoxFormat format)
    {
        format.TextBoxShapeID = NextShapeId;
        format.TextBoxIdentificator = NextTextBoxId();
        ShapeRecordBuilder shape = new ShapeRecordBuilder(format.Document);
        shape.ApplyTextBox(format);
        GetDrawing().AddSubdocumentShape(Subdocument2, shape);
        NextShapeId++;
    }

    /// <summary>
    /// TextBoxIndex is reset even when the shape has no properties and the method returns early.
    /// </summary>
    internal void UpdateTextBoxShape(ShapeRecordBuilder shape, TextBoxFormat format)
    {
        TextBoxIndex = 0;
        if (shape.GetShapeProperties() == null)
            return;

        // Registers the shape under the next shape id; if Add throws, the index is left as it was.
        RegisterShape(shape.GetShapeRecord().uky(), NextShapeId, shape);
        shape.GetShapeProperties().GetPropertyOrNull().FlagValue();
        // The format takes the id before AssignShapeIds advances the counters, and takes the
        // text-box id after that call has run.
        format.TextBoxShapeID = NextShapeId;
        shape.AssignShapeIds((TextBoxItemCollection)null, ref NextShapeId, ref NextPictureId, ref m_textBoxIdCounter, ref TextBoxIndex);
        format.TextBoxIdentificator = m_textBoxIdCounter;
        shape.ApplyTextBoxFormat(format);
    }

    /// <summary>
    /// A new shape is built and the picture counter advanced when there is no usable existing shape
    /// or picture, a metafile would replace a BlipImageRecord blip, geb() is true, or the document
    /// asks to preserve picture records.
    /// </summary>
    internal void SavePicture(DocPicture picture, ShapeRecordBuilder shape, PictureFormat format)
    {
        if (shape == null
            || shape.GetPicture() == null
            || (picture.IsMetaFile && shape.GetPicture().Blip() is BlipImageRecord)
            || shape.GetPicture().Blip().geb()
            || picture.Document.PreservePictureRecords)
        {
            shape = new ShapeRecordBuilder(picture.Document);
            shape.ApplyPictureWithOptions(picture, format);
            NextPictureId++;
            GetDrawing().AddSubdocumentShape(Subdocument2, shape);
            return;
        }

        // Otherwise the picture replaces the group child found through the blip property, and the
        // shape is renumbered.
        GetDrawing().ReplaceGroupChild((int)shape.GetShapeProperties().GetBlipPropertyOrNull().FlagValue(), shape.GetPicture());
        UpdatePictureShape(shape, format);
    }

    /// <summary>
    /// Registers the shape under NextPictureId, marks it as anchored, gives it that id and advances
    /// the counter.
    /// </summary>
    internal void UpdatePictureShape(ShapeRecordBuilder shape, PictureFormat format)
    {
        RegisterShape(shape.GetShapeRecord().uky(), NextPictureId, shape);
        shape.GetShapeRecord().SetHasAnchor(true);
        shape.GetShapeRecord().ukw(NextPictureId);
        NextPictureId++;
        shape.ApplyPictureOptions(format);
    }

    private void RegisterShape(int oldId, int newId, ShapeRecordBuilder shape)
    {
        // Any exception thrown by Add is caught and ignored.
        try
        {
            GetDrawing().ShapeIndex().Add(newId, shape);
        }
        catch
        {
        }
    }

    #region InsertWatermark

    /// <summary>
    /// A 2000 by 2000 layout placed from the column and paragraph, in front of the text, wrapping
    /// on both sides.
    /// </summary>
    private FloatingShapeLayout GetDefaultTextBoxFormat()
    {
        FloatingShapeLayout properties = new FloatingShapeLayout();
        properties.SetHeight(2000);
        properties.SetWidth(2000);
        properties.SetHorizontalOrigin(HorizontalOrigin.Column);
        properties.SetVerticalOrigin(VerticalOrigin.Paragraph);
        properties.SetWrapStyle(TextWrappingStyle.InFrontOfText);
        properties.SetWrapType(TextWrappingType.Both);
        return properties;
    }

    private ShapeRecordBuilder WriteTextWatermark(WatermarkBase watermark, FloatingShapeLayout txtbxproperties, UnitConverter converter)
    {
        TextWatermark txtwmark = watermark as TextWatermark;
        ShapeRecordBuilder curShape = new ShapeRecordBuilder(watermark.Document);
        curShape.ApplyTextWatermark(GetHeaderFooterType(), txtwmark);
        // A set pixel size (anything but -1) is used as it is; otherwise ShapeSize is scaled, so a
        // height of 100 gives 1343 and a width of 100 gives 1388.
        if (txtwmark.ShapeHeightInPixels != -1)
        {
            txtbxproperties.SetHeight(txtwmark.ShapeHeightInPixels);
            txtbxproperties.SetWidth(txtwmark.ShapeWidthInPixels);
        }
        else
        {
            // The casts truncate, so a height of 10.5 gives 141 rather than 141.015.
            txtbxproperties.SetHeight((int)(txtwmark.ShapeSize.Height * 13.43f));
            txtbxproperties.SetWidth((int)(txtwmark.ShapeSize.Width * 13.88f));
        }
        txtbxproperties.SetId(NextShapeId);
        curShape.GetShapeRecord().ukw(NextShapeId);
        NextShapeId++;
        curShape.SetHidden(true);

        return curShape;
    }

    /// <summary>
    /// Takes the next picture id and hides the shape; the layout size comes from the picture size
    /// in points.
    /// </summary>
    private ShapeRecordBuilder WriteImageWatermark(WatermarkBase watermark, FloatingShapeLayout group, UnitConverter converter, float angle)
    {
        ShapeRecordBuilder curShape = new ShapeRecordBuilder(watermark.Document);
        PictureWatermark pictWmark = watermark as PictureWatermark;

        SizeF size = GetPictureSize(pictWmark, angle, converter);

        InitializeEscherWatermarkShape(pictWmark, curShape);
        WelriTec.Fields.DocPicture pict = pictWmark.WordPicture;
        float hmtopoints = 15;
        // The point size is converted to pixels and multiplied by 15, and Scaling is then applied
        // as a percentage: 100 pixels give 1500, and a Scaling of 50 gives 750.
        float height = converter.ToPixels(size.Height, Spire.Layouting.PrintUnits.Point) * hmtopoints;
        float widt = converter.ToPixels(size.Width, Spire.Layouting.PrintUnits.Point) * hmtopoints;
        group.SetWidth((int)((widt / 100) * pictWmark.Scaling));
        group.SetHeight((int)((height / 100) * pictWmark.Scaling));
        group.SetId(NextPictureId);
        curShape.GetShapeRecord().ukw(NextPictureId);
        NextPictureId++;
        curShape.SetHidden(true);
        return curShape;
    }

    /// <summary>
    /// Returns the picture's own width and height.
    /// </summary>
    private SizeF GetPictureSize(PictureWatermark watermark, float angle, UnitConverter converter)
    {
        float height = watermark.WordPicture.Height;
        float width = watermark.WordPicture.Width;
        SizeF size = new SizeF(width, height);
        return size;
    }

    /// <summary>
    /// An OriginalPib of -1 is kept, and any other value is kept only while the drawing still has a
    /// group child with that id.
    /// </summary>
    private void InitializeEscherWatermarkShape(PictureWatermark pictWmark, ShapeRecordBuilder curShape)
    {
        if (pictWmark.OriginalPib != -1)
        {
            bool exists = GetDrawing().HasGroupChild(pictWmark.OriginalPib);
            pictWmark.OriginalPib = exists ? pictWmark.OriginalPib : -1;
        }

        curShape.ApplyPictureWatermark(GetHeaderFooterType(), pictWmark);
        curShape.SetShapeIdValue(pictWmark.OriginalPib);
    }

    /// <summary>
    /// This instance must be a ChunkWriterBase: otherwise the as cast yields null and reading
    /// HeaderKind throws. Odd headers map to 2, first-page headers to 1 and every other kind to 3.
    /// </summary>
    private int GetHeaderFooterType()
    {
        WelriTec.Core.HeaderType type = (this as ChunkWriterBase).HeaderKind;
        if (type == WelriTec.Core.HeaderType.OddHeader)
            return 2;
        if (type == WelriTec.Core.HeaderType.FirstPageHeader)
            return 1;
        return 3;
    }
    #endregion

    #region Helper
    /// <summary>
    /// Compares bytes up to the shorter length: a mismatch returns false, and running out of target
    /// bytes returns true, so {1,2,3} against {1,2} compares equal.
    /// </summary>
    private bool CompareByteArr(byte[] source, byte[] target)
    {
        bool flag = true;
        int i = 0;
        while (i < source.Length)
        {
            if (i >= target.Length)
            {
                return flag;
            }
            if (source[i] != target[i])
            {
                return false;
            }
            i++;
        }
        return flag;
    }
    #endregion
}
