/*
 * Writes document content into an encoded character stream and records side data alongside it.
 * Text and special characters go into the memory stream returned by Stream.ᜃ(), and each write
 * records character properties at the stream position it reached. Paragraph, page and cell marks
 * also record paragraph properties. Field data, pictures and form-field data go into the stream
 * returned by Stream.hzq(). A field is written as begin mark, code, optional separator and end
 * mark, with field markers at character offsets and open fields kept on a stack for nesting.
 * Shapes, pictures, text boxes and watermarks become Escher containers registered with the
 * drawings and placed in the text by a shape character plus attributes at the current offset.
 * Initialize, or the setters, must supply the buffers before any write, and subclasses supply
 * Advance.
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
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using Spire.Layouting;
using ContentWriter = IWordContentWriter;

[CLSCompliant(false)]
internal abstract partial class WordWriterBase : ContentWriter
{
    #region Fields
    /// <summary>
    /// Document stream
    /// </summary>
    public sprẸ Stream;
    /// <summary>
    /// Document model that receives the written data.
    /// </summary>
    public DocumentModel Document;
    /// <summary>
    /// Main Sections
    /// </summary>
    protected StyleCollection3 Root;
    /// <summary>
    /// Pic offset
    /// </summary>
    protected int pictureOffset;
    /// <summary>
    /// Character properties of the current run.
    /// </summary>
    protected PropertyValue frontBuffer;
    /// <summary>
    /// Paragraph properties of the current paragraph.
    /// </summary>
    protected sprᰪ styleSheet;
    /// <summary>
    /// Character properties of the paragraph mark.
    /// </summary>
    protected PropertyValue backBuffer;
    /// <summary>
    /// Lazily created layout writer.
    /// </summary>
    protected sprẜ layout;
    /// <summary>
    /// Index of the current table cell.
    /// </summary>
    private int cellIndex;
    /// <summary>
    /// Current style level.
    /// </summary>
    private int level;
    /// <summary>
    /// Shape id counter.
    /// </summary>
    protected int shapeIdCounter;
    /// <summary>
    /// Picture shape id counter.
    /// </summary>
    protected int pictureIdCounter;
    /// <summary>
    /// Shape count.
    /// </summary>
    protected int textBoxCounter;
    /// <summary>
    /// Last text box identificator.
    /// </summary>
    private int identificator;
    /// <summary>
    /// Index of the current text box.
    /// </summary>
    protected int textBoxIndex;
    /// <summary>
    /// Stream position where the text starts.
    /// </summary>
    protected int startOffset;
    /// <summary>
    /// Binary output.
    /// </summary>
    protected BinaryWriter writer;
    /// <summary>
    /// WordSubdocument type
    /// </summary>
    protected WordSubdocument subdocument;
    #endregion

    /// <summary>
    /// Moves the text position forward by the given number of characters.
    /// </summary>
    protected abstract void Advance(int count);

    #region Properties
    public StyleCollection3 Styles()
    {
        return Root;
    }

    /// <summary>
    /// Explicit interface members such as this one forward to the public member of the same role,
    /// so both access paths read and write the same field.
    /// </summary>
    StyleCollection3 ContentWriter.ᜀ()
    {
        return this.Styles();
    }

    public int Level()
    {
        return level;
    }

    int ContentWriter.ᜁ()
    {
        return this.Level();
    }

    /// <summary>
    /// Sets the current style level.
    /// </summary>
    public void MoveTo(int value)
    {
        // Returning early when the value is unchanged skips the range check. The current level can
        // therefore always be set again, even when Root's count would reject it.
        if (level == value)
            return;
        // Accepted values run from 0 to one less than Root.ᜇ(). If that returns 5, only 0 to 4 are
        // valid and 5 throws.
        if (value < 0 || value > Root.ᜇ() - 1)
            throw new System.ArgumentOutOfRangeException("FieldCount", string.Format("FieldCount can only be set to a value between 0 and {0}.", Root.ᜇ() - 1));
        level = value;
    }

    void ContentWriter.ᜀ(int value)
    {
        this.MoveTo(value);
    }

    public PropertyValue FrontBuffer()
    {
        return frontBuffer;
    }

    PropertyValue ContentWriter.ᜂ()
    {
        return this.FrontBuffer();
    }

    public void SetFrontBuffer(PropertyValue value)
    {
        frontBuffer = value;
    }

    void ContentWriter.ᜀ(PropertyValue value)
    {
        this.SetFrontBuffer(value);
    }

    public sprᰪ ParagraphStyles()
    {
        return styleSheet;
    }

    sprᰪ ContentWriter.ᜃ()
    {
        return this.ParagraphStyles();
    }

    public void SetParagraphStyles(sprᰪ value)
    {
        styleSheet = value;
    }

    public PropertyValue BackBuffer()
    {
        return backBuffer;
    }

    PropertyValue ContentWriter.ᜅ()
    {
        return this.BackBuffer();
    }

    public void SetBackBuffer(PropertyValue value)
    {
        backBuffer = value;
    }

    void ContentWriter.ᜁ(PropertyValue value)
    {
        this.SetBackBuffer(value);
    }

    sprẜ ContentWriter.ᜇ()
    {
        // The layout is built on first access from Document and the styleSheet held at that
        // moment. It is not rebuilt when SetParagraphStyles later replaces styleSheet.
        if (layout == null)
            layout = new sprẜ(Document.ᜃ().mxc(), styleSheet);
        return layout;
    }

    DrawingContainer ContentWriter.ᜆ()
    {
        return Document.ᜃ().ᜋ();
    }

    public void SetDrawings(DrawingContainer value)
    {
        Document.ᜃ().ᜀ(value);
    }

    /// <summary>
    /// Gets the main data stream.
    /// </summary>
    public sprẸ Subdocuments()
    {
        return Stream;
    }

    /// <summary>
    /// Gets the binary writer.
    /// </summary>
    public BinaryWriter GetWriter()
    {
        // The writer is created once, over the memory stream, with the same encoding that
        // Bookmarks and WriteCharBytes use to turn text into bytes.
        if (writer == null)
            writer = new BinaryWriter(Stream.ᜃ(), Document.ᜀ().ឋ());
        return writer;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Sets the next text box identificator.
    /// </summary>
    internal int NextIdentificator()
    {
        // Each call adds 65536 before returning. Starting from zero, the first call returns 65536
        // and the second 131072. UpdateTextBox and WriteShape also pass this field by ref, so
        // other code can move it between calls.
        identificator += 65536;
        return identificator;
    }

    /// <summary>
    /// Writes text; every line is written separately, followed by a paragraph mark except the last one.
    /// </summary>
    /// <param name="text">string text to write.</param>
    public virtual void WriteText(string text)
    {
        // These six values are read before the text is split, so that the temporary changes made
        // for multi-line text can be undone at the end.
        bool frontState = FrontBuffer().ᜩ();
        bool styleState = ParagraphStyles().ibd();
        bool backState = BackBuffer().ᜩ();
        bool paragraphState = ParagraphStyles().ᝣ();
        bool hasFirstMark = ParagraphStyles().iby();
        bool hasSecondMark = ParagraphStyles().ᜧ();

        // The two ColumnCollection strings normalise the text, and then every '\n' becomes '\r'.
        // Split then cuts at each character of the separator string.
        text = text.Replace(ColumnCollection.b("", 18), ColumnCollection.b("", 18));
        text = text.Replace('\n', '\r');
        string[] lines = text.Split(ColumnCollection.b("", 18).ToCharArray());

        // A length of 1 means no separator character was found. The text is then written as one
        // run and the multi-line branches below are skipped.
        int length = lines.Length;

        // The buffer flags are forced to true only when the text spans several lines.
        // ParagraphStyles().iat().ᜆ is called with 9291 or 9292 only for the marks that were
        // present on entry.
        if (length > 1)
        {
            FrontBuffer().ᜉ(true);
            ParagraphStyles().ᜋ(true);
            BackBuffer().ᜉ(true);
            if (hasFirstMark)
                ParagraphStyles().iat().ᜆ(9291);
            if (hasSecondMark)
                ParagraphStyles().iat().ᜆ(9292);
        }

        // Each line is written through Bookmarks, and a paragraph mark follows every line but the
        // last. Three lines give two marks, and the last line stays open in the current paragraph.
        // Empty lines write no bytes, so consecutive separators still yield consecutive paragraph
        // marks.
        for (int i = 0; i < length; i++)
        {
            this.Bookmarks(lines[i]);
            if (i < length - 1)
            {
                this.WriteSpecialChar('\r');
            }
        }

        if (length > 1)
        {
            // When the front state was false on entry, FrontBuffer().ᜦ().ᜃ() is called once after
            // all lines are written.
            if (!frontState)
                FrontBuffer().ᜦ().ᜃ();
            if (hasFirstMark)
                ParagraphStyles().ᜆ(true);
            if (hasSecondMark)
                ParagraphStyles().ᜉ(true);
        }

        // The saved values are passed back so the caller's state is kept. The paragraph value is
        // passed back only when it was true, so a false value on entry is not reapplied.
        FrontBuffer().ᜉ(frontState);
        ParagraphStyles().ᜋ(styleState);
        BackBuffer().ᜉ(backState);
        if (paragraphState)
            ParagraphStyles().ᜇ(paragraphState);
    }

    /// <summary>
    /// Writes a run of text without splitting it.
    /// </summary>
    /// <param name="text">text to write</param>
    public virtual void WriteTextRun(string text)
    {
        // Unlike WriteText, the run is not split, so any separator characters in it are written as
        // plain text.
        bool paragraphState = ParagraphStyles().ᝣ();
        this.Bookmarks(text);
        if (!FrontBuffer().ᜩ())
            FrontBuffer().ᜦ().ᜃ();
        if (paragraphState)
            ParagraphStyles().ᜇ(paragraphState);
    }

    void ContentWriter.ᜂ(string text)
    {
        this.WriteTextRun(text);
    }

    /// <summary>
    /// Writes the end mark of a table cell.
    /// </summary>
    /// <param name="nestingLevel">Nesting level of the table.</param>
    public void WriteCellEnd(int nestingLevel)
    {
        // At nesting level 1 the ordinary cell mark from WriteChunk is used. Deeper cells get the
        // nesting level set and are closed through WriteLineBreak, which always flushes paragraph
        // properties.
        if (nestingLevel == 1)
        {
            WriteChunk(WordChunkType.TableCell);
            return;
        }
        ParagraphStyles().ᜇ(true);
        ParagraphStyles().ᜄ(nestingLevel);
        ParagraphStyles().ᜆ(true);
        WriteLineBreak();
    }

    void ContentWriter.ᜁ(int nestingLevel)
    {
        this.WriteCellEnd(nestingLevel);
    }

    /// <summary>
    /// Writes the end mark of a table row.
    /// </summary>
    /// <param name="nestingLevel">Nesting level of the table.</param>
    /// <param name="cellCount">Number of cells in the row.</param>
    public void WriteRowEnd(int nestingLevel, int cellCount)
    {
        if (nestingLevel == 1)
        {
            // cellIndex must be set before the TableRow chunk. That case builds its position from
            // cellIndex when none is set, and afterwards resets cellIndex to 0.
            cellIndex = cellCount;
            WriteChunk(WordChunkType.TableRow);
            return;
        }
        // In nested tables the position comes straight from cellCount, and the position and chunk
        // are filled in only when they are absent.
        if (!ParagraphStyles().ᜟ())
            ParagraphStyles().ᜀ(ChunkPositionAt(cellCount));
        if (!ParagraphStyles().ᜢ())
            ParagraphStyles().ᜁ(CreateTextChunk());
        ParagraphStyles().ᜇ(true);
        ParagraphStyles().ᜄ(nestingLevel);
        ParagraphStyles().ᜆ(true);
        ParagraphStyles().ᜉ(true);
        WriteLineBreak();
        // False is passed again after the mark, so the true value set above applies only to this
        // one row mark.
        ParagraphStyles().ᜇ(false);
    }

    /// <summary>
    /// Writes the special character of the given chunk.
    /// </summary>
    /// <param name="unit">chunk type</param>
    public virtual void WriteChunk(WordChunkType unit)
    {
        // Text, SectionEnd, ColumnBreak, DocumentEnd and any unlisted kind write nothing. Kinds
        // bracketed by FrontBuffer().ᜀ(true) and ᜀ(false) keep that flag on only while the
        // properties of their single character are recorded.
        switch (unit)
        {
            case WordChunkType.Text:
            case WordChunkType.SectionEnd:
            case WordChunkType.ColumnBreak:
            case WordChunkType.DocumentEnd:
                break;
            case WordChunkType.ParagraphEnd:
                WriteSpecialChar('\r');
                break;
            case WordChunkType.PageBreak:
                WriteSpecialChar('\u000C');
                break;
            case WordChunkType.Image:
                // Image does not set the flag itself, so callers set FrontBuffer().ᜀ before
                // requesting it and clear it afterwards.
                WriteSpecialChar('\u0001');
                break;
            case WordChunkType.Shape:
                // A shape character always has 0 passed to FrontBuffer().ᜅ, unlike the picture
                // paths, which pass a data stream position.
                FrontBuffer().ᜅ(0);
                FrontBuffer().ᜀ(true);
                WriteSpecialChar('\u0008');
                FrontBuffer().ᜀ(false);
                break;
            case WordChunkType.Table:
                WriteSpecialChar('\u0007');
                break;
            case WordChunkType.TableRow:
                // The row's position and chunk are filled in only when absent, so a value set
                // earlier by the caller wins over cellIndex.
                if (!ParagraphStyles().ᜟ())
                    ParagraphStyles().ᜀ(CurrentPosition());
                if (!ParagraphStyles().ᜢ())
                    ParagraphStyles().ᜁ(CreateTextChunk());
                ParagraphStyles().ᜇ(true);
                ParagraphStyles().ibu(true);
                WriteSpecialChar('\u0007');
                ParagraphStyles().ᜇ(false);
                // cellIndex returns to 0 after every row mark, so each row counts its cells from
                // zero. After three TableCell chunks it is 3 until the next row.
                cellIndex = 0;
                break;
            case WordChunkType.TableCell:
                ParagraphStyles().ᜇ(true);
                WriteSpecialChar('\u0007');
                cellIndex++;
                break;
            case WordChunkType.Footnote:
                FrontBuffer().ᜀ(true);
                WriteSpecialChar('\u0002');
                FrontBuffer().ᜀ(false);
                break;
            case WordChunkType.FieldBeginMark:
                FrontBuffer().ᜀ(true);
                WriteSpecialChar('\u0013');
                FrontBuffer().ᜀ(false);
                break;
            case WordChunkType.FieldSeparator:
                FrontBuffer().ᜀ(true);
                WriteSpecialChar('\u0014');
                FrontBuffer().ᜀ(false);
                break;
            case WordChunkType.FieldEndMark:
                FrontBuffer().ᜀ(true);
                WriteSpecialChar('\u0015');
                FrontBuffer().ᜀ(false);
                break;
            case WordChunkType.Tab:
                WriteSpecialChar('\t');
                break;
            case WordChunkType.Annotation:
                FrontBuffer().ᜀ(true);
                WriteSpecialChar('\u0005');
                FrontBuffer().ᜀ(false);
                break;
            case WordChunkType.LineBreak:
                WriteSpecialChar('\u000B');
                break;
            case WordChunkType.Symbol:
                FrontBuffer().ᜀ(true);
                WriteSpecialChar('(');
                FrontBuffer().ᜀ(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each call wraps the current cellIndex in a new object. ChunkPositionAt does the same for any
    /// index the caller gives.
    /// </summary>
    public CellProperties2 CurrentPosition()
    {
        return new CellProperties2(cellIndex);
    }

    public CellProperties2 ChunkPositionAt(int index)
    {
        return new CellProperties2(index);
    }

    public TableFormatState CreateTextChunk()
    {
        return new TableFormatState();
    }

    /// <summary>
    /// Writes the begin mark and the code of a field.
    /// </summary>
    /// <param name="code">Field code.</param>
    /// <param name="hasSeparator">Whether a separator follows the code.</param>
    public void BeginField(string code, bool hasSeparator)
    {
        // A null or empty code throws before anything is written.
        if (code == null || code.Length == 0)
            throw new ArgumentException(ColumnCollection.b("", 14));

        bool frontState = FrontBuffer().ᜩ();
        FrontBuffer().ᜉ(true);
        // The offset is taken before the begin mark is written, so the marker records the
        // character position of the mark itself.
        int offset = CurrentOffset();
        // The value spr᳟.ᜀ returns for the code is passed as the marker's field type.
        FieldMarker marker = CreateFieldStart(spr᳟.ᜀ(code));
        WriteFieldMarker(marker, offset);
        WriteTextRun(code);
        // The front value was forced to true only for the begin mark and the code, and is passed
        // back before the separator.
        FrontBuffer().ᜉ(frontState);
        if (hasSeparator)
        {
            offset = CurrentOffset();
            FieldMarker separator = CreateFieldSeparator();
            WriteFieldMarker(separator, offset);
        }
        // A fresh marker recording hasSeparator is pushed, not the begin marker. The end member
        // pops it later and turns it into the end marker, so every begin needs exactly one
        // matching end.
        FieldMarker field = new FieldMarker();
        field.ᜃ(hasSeparator);
        fieldStack.Push(field);
    }

    void ContentWriter.ᜀ(string code, bool hasSeparator)
    {
        this.BeginField(code, hasSeparator);
    }

    /// <summary>
    /// Writes the begin mark and the code of the given field.
    /// </summary>
    /// <param name="code">Field code.</param>
    /// <param name="field">Field value.</param>
    /// <param name="hasSeparator">Whether a separator follows the code.</param>
    public void BeginField(string code, Field field, bool hasSeparator)
    {
        if (code == null || code.Length == 0)
            throw new ArgumentException(ColumnCollection.b("", 1));

        bool frontState = FrontBuffer().ᜩ();
        FrontBuffer().ᜉ(true);
        int offset = CurrentOffset();
        FieldMarker marker = CreateFieldStart(field.Type);
        // For unknown fields, the marker carries the field's source type cast to FieldType
        // instead.
        if (field.Type == FieldType.FieldUnknown)
            marker.ᜀ((FieldType)field.SourceFieldType);
        WriteFieldMarker(marker, offset);
        // The ColumnCollection string is appended to the code only when the code does not already
        // end with it, the next sibling is not a MergeField, and the field's Code is null or
        // empty.
        if (!code.EndsWith(ColumnCollection.b("", 1)) && !(field.NextSibling is MergeField) && string.IsNullOrEmpty(field.Code))
            code += ColumnCollection.b("", 1);
        WriteTextRun(code);
        // Only Ref, PageRef and NoteRef fields get a data block after their code.
        if (field.Type == FieldType.FieldRef || field.Type == FieldType.FieldPageRef || field.Type == FieldType.FieldNoteRef)
            WriteFieldData(field);
        FrontBuffer().ᜉ(frontState);
        if (hasSeparator)
        {
            offset = CurrentOffset();
            FieldMarker separator = CreateFieldSeparator();
            WriteFieldMarker(separator, offset);
        }
        FieldMarker entry = new FieldMarker();
        // Unlike the other overload, the pushed entry is always given true whatever hasSeparator
        // is, and it also carries the field's locked state.
        entry.ᜃ(true);
        entry.ᜁ(field.IsLocked);
        fieldStack.Push(entry);
    }

    /// <summary>
    /// Writes the separator of the current field.
    /// </summary>
    public void EndFieldSeparator()
    {
        // The separator is written without touching the stack. It is nested when the stack holds
        // more than one marker at the time of the call.
        int offset = CurrentOffset();
        FieldMarker separator = CreateFieldSeparator();
        WriteFieldMarker(separator, offset);
    }

    void ContentWriter.ᜉ()
    {
        this.EndFieldSeparator();
    }

    bool ContentWriter.ᜈ()
    {
        // With no open field nothing is written and false is returned.
        if (fieldStack.Count > 0)
        {
            FieldMarker marker = fieldStack.Pop();
            // Byte 21 equals 0x15, the end character written by EndFieldMark. The marker is nested
            // when fields remain open after the pop. With two open fields, the inner end sees one
            // left and the outer end sees none.
            marker.ᜀ((byte)21);
            marker.ᜄ(fieldStack.Count != 0);
            int offset = CurrentOffset();
            WriteFieldMarker(marker, offset);
            EndFieldMark();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes a complete field made of the given code without result.
    /// </summary>
    /// <param name="code">Field code.</param>
    public void StartField(string code)
    {
        // The begin mark, code and end mark are written directly, with no markers and no stack
        // entry. The end member must not be called for a field written this way.
        bool frontState = FrontBuffer().ᜩ();
        FrontBuffer().ᜉ(true);
        WriteChunk(WordChunkType.FieldBeginMark);
        WriteTextRun(code);
        WriteChunk(WordChunkType.FieldEndMark);
        // FrontBuffer().ᜦ().ᜃ() is called after the end mark, before the saved front value is
        // passed back.
        FrontBuffer().ᜦ().ᜃ();
        FrontBuffer().ᜉ(frontState);
    }

    void ContentWriter.ᜃ(string code)
    {
        this.StartField(code);
    }

    /// <summary>
    /// Writes a field with its code and result.
    /// </summary>
    /// <param name="code">Field code.</param>
    /// <param name="result">Field result, or null.</param>
    public void WriteField(string code, string result)
    {
        // Only a null result omits the separator. An empty result still gets a separator, and
        // WriteText writes no bytes for it. The field is closed with FinishField.
        if (result != null)
            BeginField(code, true);
        else
            BeginField(code, false);
        if (result != null)
            WriteText(result);
        FinishField();
    }

    /// <summary>
    /// Writes the begin mark, code and data of a form field.
    /// </summary>
    /// <param name="code">Field code.</param>
    /// <param name="arguments">Form field data.</param>
    public void BeginFormField(string code, FieldArguments arguments)
    {
        if (code == null || code.Length == 0)
            throw new ArgumentException(ColumnCollection.b("", 9));

        bool frontState = FrontBuffer().ᜩ();
        FrontBuffer().ᜉ(true);
        // A separator follows when the form field is a text input, or when arguments.est() returns
        // 1. With null arguments there is never one.
        bool hasSeparator = false;
        if (arguments != null)
        {
            hasSeparator = arguments.ᜇ() == FormFieldType.TextInput;
            if (arguments.est() == 1)
                hasSeparator = true;
        }
        int offset = CurrentOffset();
        FieldMarker marker = CreateFieldStart(spr᳟.ᜀ(code));
        WriteFieldMarker(marker, offset);
        WriteTextRun(code);
        // False is passed before the data is written, and the saved value is passed back only
        // after the data character.
        FrontBuffer().ᜉ(false);
        // This is the data stream position before the arguments write their data, and it is
        // recorded in the front buffer before the Image character is written.
        int dataOffset = (int)Stream.hzq().Position;
        if (arguments != null)
        {
            arguments.ᜀ((System.IO.Stream)Stream.hzq());
            FrontBuffer().ᜏ(true);
            FrontBuffer().ᜅ(dataOffset);
            FrontBuffer().ᜆ(true);
            FrontBuffer().ᜀ(true);
            WriteChunk(WordChunkType.Image);
            FrontBuffer().ᜉ(true);
        }
        FrontBuffer().ᜉ(frontState);
        FieldMarker field = new FieldMarker();
        field.ᜃ(hasSeparator);
        fieldStack.Push(field);
    }

    /// <summary>
    /// Writes a hyperlink field.
    /// </summary>
    /// <param name="text">Displayed text.</param>
    /// <param name="address">Link target.</param>
    /// <param name="noSwitch">Whether the code is written without the switch.</param>
    public void WriteHyperlink(string text, string address, bool noSwitch)
    {
        // The option and the address are the two format arguments. With noSwitch the option is
        // empty and only the address goes into the code.
        string format = ColumnCollection.b("", 5);
        string option;
        if (noSwitch)
            option = "";
        else
            option = ColumnCollection.b("", 5);
        BeginField(string.Format(format, option, address), true);
        WriteText(text);
        FinishField();
    }

    /// <summary>
    /// Writes an inline picture with its own size.
    /// </summary>
    public void WritePicture(DocPicture picture)
    {
        // Height comes before width here, matching the overload's parameter order.
        WritePicture(picture, picture.Image.Height, picture.Image.Width);
    }

    /// <summary>
    /// Writes an inline picture.
    /// </summary>
    public void WritePicture(DocPicture picture, int height, int width)
    {
        // A picture without an image writes nothing, not even its character.
        if (!picture.HasImage)
            return;
        // The data stream position before Document.ᜂ().ᜀ writes the picture data is the offset
        // given to the front buffer for the Image character.
        pictureOffset = (int)Stream.hzq().Position;
        FrontBuffer().ᜅ(pictureOffset);
        FrontBuffer().ᜀ(true);
        Document.ᜂ().ᜀ(picture, height, width);
        WriteChunk(WordChunkType.Image);
        FrontBuffer().ᜀ(false);
    }

    /// <summary>
    /// Writes a floating picture; a picture that is already stored is referenced again.
    /// </summary>
    public void WriteFloatingPicture(DocPicture picture, spr᷷ attributes)
    {
        bool isRegistered = false;
        // The offset is taken before the shape character, so the placement registered below refers
        // to that character.
        int offset = CurrentOffset();
        WriteChunk(WordChunkType.Shape);
        EscherContainer container = null;
        if (GetDrawings().ᜉ().ContainsKey(attributes.ᜦ()))
            container = GetDrawings().ᜉ()[attributes.ᜦ()] as EscherContainer;
        // The keys are copied first so the scan below uses a fixed snapshot of the drawings.
        int[] keys = new int[GetDrawings().ᜉ().Count];
        GetDrawings().ᜉ().Keys.CopyTo(keys, 0);
        // The scan runs only when the picture's ᜁ flag is set. It stops at the first entry that is
        // not an EscherContainer, leaving isRegistered false.
        if (((ParagraphBase)picture).ᜁ)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (!(GetDrawings().ᜉ()[keys[i]] is EscherContainer))
                {
                    isRegistered = false;
                    break;
                }
                EscherContainer existing = GetDrawings().ᜉ()[keys[i]] as EscherContainer;
                // The (object) casts make this a reference comparison, so only an entry holding
                // the very same image record object matches.
                if (existing.ᜉ() == null || (object)existing.ᜉ().ᜃ().ᜂ() != (object)picture.ImageRecord)
                    continue;
                // On a match, the attributes take the entry's key and are registered without a new
                // shape. The loop ends after the first match whether or not that happened.
                if (picture.Document == null || picture.Document.Escher != null
                    || subdocument != WordSubdocument.HeaderFooter || !((ParagraphBase)picture).ᜁ)
                {
                    ((IPictureAttributes)attributes).ᜅ(keys[i]);
                    Document.ᜃ().mwv().ᜀ((IPictureAttributes)attributes, subdocument, offset);
                    isRegistered = true;
                }
                break;
            }
        }
        // Without reuse, a fresh id is assigned and the picture shape is written before the
        // attributes are registered at the saved offset.
        if (!isRegistered)
        {
            AssignShapeId((FloatingShapeAlignment)attributes);
            WritePictureShape(picture, container, attributes);
            Document.ᜃ().mwv().ᜀ((IPictureAttributes)attributes, subdocument, offset);
        }
    }

    /// <summary>
    /// Writes a text box and returns its shape id.
    /// </summary>
    public int WriteTextBox(TextBoxFormat format)
    {
        EscherContainer container = null;
        if (GetDrawings().ᜉ().ContainsKey(format.TextBoxShapeID))
            container = GetDrawings().ᜉ()[format.TextBoxShapeID] as EscherContainer;
        // A text box with no stored container and inline wrapping takes the field-based inline
        // path instead.
        if (container == null && format.TextWrappingStyle == TextWrappingStyle.Inline)
            return WriteInlineTextBox(format);
        // A stored container whose ᜋ().ᜆ() is non-null is reused. Otherwise a new container is
        // registered under a new shape id.
        if (container != null && container.ᜋ().ᜆ() != null)
            UpdateTextBox(container, format);
        else
            RegisterTextBox(format);
        int offset = CurrentOffset();
        IPictureAttributes attributes = new IPictureAttributes();
        TextBoxFormatConverter.WriteLayout(attributes, format);
        Document.ᜃ().mwv().ᜀ(attributes, subdocument, offset);
        WriteChunk(WordChunkType.Shape);
        if (format.TextWrappingStyle == TextWrappingStyle.Inline)
            WriteTextBoxImage(format);
        // The id returned is the one that RegisterTextBox or UpdateTextBox left in the format,
        // which can differ from the id it had on entry.
        return format.TextBoxShapeID;
    }

    int ContentWriter.ᜀ(TextBoxFormat format)
    {
        return this.WriteTextBox(format);
    }

    /// <summary>
    /// Writes an inline text box inside a field and returns its shape id.
    /// </summary>
    public int WriteInlineTextBox(TextBoxFormat format)
    {
        // RegisterTextBox assigns the same counter value again and then increments it. The
        // returned id is therefore the counter's value on entry, for example 3026 for the first
        // text box after Initialize.
        format.TextBoxShapeID = shapeIdCounter;
        IPictureAttributes attributes = new IPictureAttributes();
        TextBoxFormatConverter.WriteLayout(attributes, format);
        RegisterTextBox(format);
        BeginField(ColumnCollection.b("", 6), true);
        int offset = CurrentOffset();
        // These values override what WriteLayout set, so every inline text box is placed in front
        // of the text.
        attributes.ᜆ(0);
        attributes.ᜄ(true);
        attributes.ᜀ(TextWrappingStyle.InFrontOfText);
        Document.ᜃ().mwv().ᜀ(attributes, subdocument, offset);
        WriteChunk(WordChunkType.Shape);
        WriteTextBoxImage(format);
        FinishField();
        return format.TextBoxShapeID;
    }

    private void WriteTextBoxImage(TextBoxFormat format)
    {
        if (format == null)
            return;
        // The front buffer receives the position before Document.ᜂ().ᜀ writes the image.
        // pictureOffset is then overwritten by that call's return value, which the front buffer
        // does not see.
        pictureOffset = (int)Stream.hzq().Position;
        FrontBuffer().ᜅ(pictureOffset);
        FrontBuffer().ᜀ(true);
        pictureOffset = Document.ᜂ().ᜀ(format);
        WriteChunk(WordChunkType.Image);
        FrontBuffer().ᜀ(false);
    }

    /// <summary>
    /// Writes a drawing shape.
    /// </summary>
    public void WriteShape(ShapeObject shape)
    {
        // A record already stored under the anchor's key is reused. Its text items are renumbered
        // with the counters passed by ref, so the shape, picture and identificator counters may
        // advance.
        if (GetDrawings().ᜉ().ContainsKey(shape.FSPA.ᜦ()))
        {
            ShapeRecordBase record = GetDrawings().ᜉ()[shape.FSPA.ᜦ()];
            TextBoxItemCollection items = shape.AutoShapeTextCollection;
            textBoxIndex = 0;
            if (items.Count > 0)
                record.ᜀ(items, ref shapeIdCounter, ref pictureIdCounter, ref identificator, ref textBoxIndex);
            int spid = record.dir();
            shape.FSPA.ᜅ(spid);
            GetDrawings().ᜂ(record);
            // textBoxCounter advances in both branches, so every written shape consumes one value.
            textBoxCounter++;
        }
        else
        {
            ((ShapeBase)shape).Id = textBoxCounter++;
            ShapeRecordBase record = CreateShapeRecord(shape, EscherShapeKind.Top);
            GetDrawings().ᜀ(subdocument, (IEscherRecord)record);
            GetDrawings().ᜂ(record);
        }
        // The shape's anchor is registered at the offset taken before its shape character is
        // written.
        int offset = CurrentOffset();
        Document.ᜃ().mwv().ᜀ(shape.FSPA, subdocument, offset);
        WriteChunk(WordChunkType.Shape);
    }

    internal ShapeRecordBase CreateShapeRecord(ShapeObject shape, EscherShapeKind kind)
    {
        ShapeRecordBase record;
        ((ShapeBase)shape).ᜀ(GetDrawings().kac);
        if (!shape.IsGroup)
            record = CreateShapeContainer(shape, kind);
        else
            record = CreateGroupRecord(shape, kind);
        return record;
    }

    /// <summary>
    /// The group's own container comes first, followed by each child in sibling order. Each child
    /// is built through CreateShapeRecord as a Child, so nested groups recurse.
    /// </summary>
    private ShapeGroup2 CreateGroupRecord(ShapeObject shape, EscherShapeKind kind)
    {
        ShapeGroup2 group = new ShapeGroup2(shape.Document);
        EscherContainer container = CreateShapeContainer(shape, kind);
        group.diq().Add(container);
        DocumentObject child = shape.FirstChild;
        while (child != null)
        {
            IEscherRecord record = CreateShapeRecord((ShapeObject)child, EscherShapeKind.Child);
            group.diq().Add(record);
            child = (DocumentObject)child.NextSibling;
        }
        return group;
    }

    internal EscherContainer CreateShapeContainer(ShapeObject shape, EscherShapeKind kind)
    {
        EscherContainer container = new EscherContainer(shape.Document);
        // Only groups get a coordinate record, and it is added before the shape record.
        if (shape.IsGroup)
        {
            ShapeCoordinates coordinates = new ShapeCoordinates(shape.Document);
            coordinates.ᜀ(shape.CoordOrigin);
            coordinates.ᜀ(shape.CoordSize);
            container.diq().Add(coordinates);
        }
        EscherShape escherShape = new EscherShape(shape.Document);
        shape.ᝮ();
        escherShape.ᜀ(shape.FSPA.ᜦ());
        // Group shapes are stored with msosptMin as their shape type. Any other shape type is cast
        // directly to the Escher type.
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Group)
            escherShape.ᜀ(EscherShapeType.msosptMin);
        else
            escherShape.ᜀ((EscherShapeType)shape.ShapeType);
        escherShape.ᜊ(shape.IsGroup);
        escherShape.ᜃ(kind == EscherShapeKind.Background);
        escherShape.ᜈ(kind == EscherShapeKind.Child);
        escherShape.ᜀ(shape.IsConnector);
        escherShape.ᜆ(shape.IsOle && !shape.IsInline);
        escherShape.ᜄ(!shape.IsGroup);
        escherShape.ᜁ(true);
        escherShape.ᜀ(shape.FlipOrientation);
        container.diq().Add(escherShape);
        PropertyTable properties = new PropertyTable(shape.Document);
        SecondaryPropertyTable secondaryProperties = new SecondaryPropertyTable(shape.Document);
        shape.ᜀ(properties.ᜄ(), secondaryProperties.dhw(), escherShape.ᜈ());
        // The property tables are added only when shape.ᜀ put entries into them, so shapes without
        // properties get no empty tables.
        if (properties.ᜄ().Count > 0)
            container.diq().Add(properties);
        if (secondaryProperties.dhw().Count > 0)
            container.diq().Add(secondaryProperties);
        // Only InlineReal shapes get an anchor with the Inline flag, and they get no options or id
        // record.
        if (kind == EscherShapeKind.InlineReal)
        {
            ClientAnchor2 anchor = new ClientAnchor2(shape.Document);
            anchor.ᜀ(GetAnchorFlags(shape, true));
            anchor.ᜀ(EscherClientAnchorFlags.Inline);
            container.diq().Add(anchor);
        }
        else
        {
            // When escherShape.ᜈ() returns false, ᜍ() decides whether a text box record filled
            // with the shape's bounds or a plain client anchor is added.
            if (!escherShape.ᜈ())
            {
                if (escherShape.ᜍ())
                {
                    TextBoxRecord textBox = new TextBoxRecord(shape.Document);
                    textBox.ᜀ(GetAnchorFlags(shape, true));
                    ShapeBounds bounds = ShapeBounds.ᜀ((ShapeBase)shape);
                    textBox.ᜅ((int)bounds.nlx);
                    textBox.ᜁ((int)bounds.nly);
                    textBox.ᜄ((int)bounds.ᜂ);
                    textBox.ᜃ((int)bounds.ᜃ);
                    container.diq().Add(textBox);
                }
                else
                {
                    ClientAnchor2 clientAnchor = new ClientAnchor2(shape.Document);
                    clientAnchor.ᜀ(GetAnchorFlags(shape, true));
                    container.diq().Add(clientAnchor);
                }
            }
            // Non-inline shapes always get an options record built from the non-anchor flags. An
            // id record is added only for a non-zero Txid.
            ShapeOptions2 options = new ShapeOptions2(shape.Document);
            options.ᜀ(0);
            options.ᜀ(GetAnchorFlags(shape, false));
            container.diq().Add(options);
            if (shape.Txid != 0)
            {
                IdRecord id = new IdRecord(shape.Document);
                id.ᜀ(shape.Txid);
                container.diq().Add(id);
            }
        }
        // A picture fill adds a blip built from the fill's image bytes after all other records.
        if (shape.Fill.FillType == WelriTec.Fields.Shape.FillType.Picture)
        {
            WelriTec.Background background = new WelriTec.Background(BackgroundType.Picture);
            background.ImageRecord = new sprḺ(shape.Fill.ImageBytes);
            WriteFillPicture(container, shape, background, GetDrawings());
        }
        return container;
    }

    private void WriteFillPicture(EscherContainer container, ShapeObject shape, WelriTec.Background background, DrawingContainer drawings)
    {
        BlipRecord blip = new BlipRecord(shape.Document);
        blip.ᜀ(background.ImageRecord);
        container.ᜀ(blip);
        // uint.MaxValue from container.ᜁ(390) means no index was found. The blip is then appended
        // and its index becomes the new count, so the first blip in an empty store gets 1.
        uint blipIndex = container.ᜁ(390);
        if (blipIndex == uint.MaxValue)
        {
            drawings.kac.ᜀ().diq().Add(blip);
            blipIndex = (uint)drawings.kac.ᜀ().diq().Count;
        }
        else
        {
            // With a found index, the blip is stored at that index instead of being appended.
            drawings.ᜀ((int)blipIndex, blip);
        }
        container.ᜀ(background, (int)blipIndex);
    }

    /// <summary>
    /// Gets the anchor flags of a shape.
    /// </summary>
    internal byte[] GetAnchorFlags(ShapeObject shape, bool isAnchor)
    {
        // The default is the four bytes of the int 0. With isAnchor false it is the int 1, which
        // is {1,0,0,0} on little-endian platforms.
        byte[] flags = BitConverter.GetBytes(0);
        if (!isAnchor)
        {
            flags = BitConverter.GetBytes(1);
        }
        else if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Image || shape.ShapeType == WelriTec.Fields.Shape.ShapeType.TextBox)
        {
            // Only image and text box shapes get special anchor bytes. Inline ones get 128 in the
            // last byte, and ones whose name contains the ColumnCollection string get 2 in the
            // first byte. All other shapes keep zeros.
            if (shape.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                flags = new byte[4];
                flags[3] = 128;
            }
            else if (shape.Name.Contains(ColumnCollection.b("", 7)))
            {
                flags = new byte[4];
                flags[0] = 2;
            }
        }
        return flags;
    }

    /// <summary>
    /// Writes an inline shape inside a field.
    /// </summary>
    public void WriteInlineShape(ShapeObject shape)
    {
        // OLE objects write only the Image character with the flags set, and return without a
        // field, record or id.
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.OleObject)
        {
            FrontBuffer().ᜈ(true);
            FrontBuffer().ᜀ(true);
            WriteChunk(WordChunkType.Image);
            return;
        }
        ((ShapeBase)shape).Id = textBoxCounter++;
        ShapeRecordBase record = CreateShapeRecord(shape, EscherShapeKind.Top);
        IPictureAttributes attributes = new IPictureAttributes(shape);
        GetDrawings().ᜀ(subdocument, (IEscherRecord)record);
        GetDrawings().ᜂ(record);
        BeginField(ColumnCollection.b("", 17), true);
        int offset = CurrentOffset();
        Document.ᜃ().mwv().ᜀ(attributes, subdocument, offset);
        WriteChunk(WordChunkType.Shape);
        int position = (int)Stream.hzq().Position;
        pictureOffset = position;
        FrontBuffer().ᜅ(pictureOffset);
        pictureOffset = Document.ᜂ().ᜂ(shape, this);
        // When the writer returns the unchanged position, nothing was written. The data stream is
        // moved one byte on, so the offset recorded for this image character is always passed.
        if (position == pictureOffset)
            Stream.hzq().Position += 1L;
        FrontBuffer().ᜀ(true);
        WriteChunk(WordChunkType.Image);
        FrontBuffer().ᜀ(false);
        FinishField();
    }

    /// <summary>
    /// Writes the start of a bookmark.
    /// </summary>
    public void StartBookmark(string name, BookmarkStart bookmark)
    {
        // The name is added before the offset is stored, and the index is looked up only
        // afterwards.
        Document.ᜃ().ᜇ().ᜁ(name);
        int offset = CurrentOffset();
        Document.ᜃ().ᜃ().ᜅ(offset);
        int index = Document.ᜃ().ᜇ().ᜀ(name);
        // The column range is stored only when ColumnLast is set and the name was found. The end
        // is stored one past the last column, so columns 1 to 2 are stored as 1 and 3.
        if (bookmark.ColumnLast > -1 && index != -1)
        {
            BookmarkStore store = Document.ᜃ().ᜃ();
            store.ᜀ(index, true);
            store.ᜂ(index, bookmark.ColumnFirst);
            store.ᜁ(index, bookmark.ColumnLast + 1);
        }
    }

    /// <summary>
    /// Writes the end of a bookmark.
    /// </summary>
    public void EndField(string name)
    {
        // An end for an unknown name is ignored and records no offset.
        int index = Document.ᜃ().ᜇ().ᜀ(name);
        if (index == -1)
            return;
        int offset = CurrentOffset();
        Document.ᜃ().ᜃ().ᜃ(index, offset);
    }

    void ContentWriter.ᜁ(string name)
    {
        this.EndField(name);
    }

    /// <summary>
    /// Writes a text or picture watermark.
    /// </summary>
    public void WriteWatermark(WatermarkBase watermark, UnitConverter converter, float fontScale)
    {
        IPictureAttributes attributes = CreateWatermarkAttributes();
        EscherContainer container = new EscherContainer(watermark.Document);
        // The empty container created above is always replaced by the one the chosen creator
        // returns.
        if (watermark.Type == WatermarkType.TextWatermark)
            container = CreateTextWatermark(watermark, attributes, converter);
        else
            container = CreatePictureWatermark(watermark, attributes, converter, fontScale);
        // The watermark container is always registered under HeaderFooter, while its attributes
        // are registered under the current subdocument.
        GetDrawings().ᜀ(WordSubdocument.HeaderFooter, (IEscherRecord)container);
        int offset = CurrentOffset();
        Document.ᜃ().mwv().ᜀ(attributes, subdocument, offset);
        WriteChunk(WordChunkType.Shape);
    }

    /// <summary>
    /// Stack of open fields.
    /// </summary>
    private Stack<FieldMarker> fieldStack = new Stack<FieldMarker>();

    /// <summary>
    /// This stores only the stream. Counters, buffers and Root stay unset until Initialize runs.
    /// </summary>
    public WordWriterBase(sprẸ stream)
    {
        Stream = stream;
    }

    protected WordWriterBase()
    {
    }

    /// <summary>
    /// Do predefined work.
    /// </summary>
    protected virtual void Initialize()
    {
        // The shape, picture and text box counters start at different bases, and each path above
        // advances only its own counter.
        shapeIdCounter = 3026;
        pictureIdCounter = 17000;
        textBoxCounter = 18000;
        // A Root that is already set is kept, so the buffers are built from it.
        if (Root == null)
            Root = new StyleCollection3(true);
        frontBuffer = new PropertyValue(Root);
        backBuffer = new PropertyValue(Root);
        styleSheet = new sprᰪ();
        level = Root.ᜂ();
    }

    /// <summary>
    /// Write string with length.
    /// </summary>
    /// <param name="text">string text to write.</param>
    protected void Bookmarks(string text)
    {
        // Null or empty text writes nothing and does not advance. Otherwise the bytes are written
        // first, so the character properties are recorded at the end of the run. The advance is by
        // character count, not byte count, so "abc" advances 3 even when the encoding writes 6
        // bytes.
        if (text != null && text != string.Empty)
        {
            byte[] buffer = Document.ᜀ().ឋ().GetBytes(text);
            Stream.ᜃ().Write(buffer, 0, buffer.Length);
            WriteCharacterProperties(false);
            Advance(text.Length);
        }
    }

    /// <summary>
    /// Saves character properties at the current stream position.
    /// </summary>
    /// <param name="useBackBuffer">Whether the paragraph mark properties are used.</param>
    protected void WriteCharacterProperties(bool useBackBuffer)
    {
        spr᳧ properties = null;
        if (!useBackBuffer)
            properties = frontBuffer.dok();
        else
            properties = backBuffer.dok();
        // The memory stream position, taken as uint, is the key under which these properties are
        // stored. It is the position just after the last written byte.
        Document.ᜄ().ᜀ((uint)Stream.ᜃ().Position, properties);
    }

    /// <summary>
    /// Saves paragraph properties at the current stream position.
    /// </summary>
    protected void FlushBuffer()
    {
        MemoryStream stream = Stream.ᜃ();
        ChunkStream chunks = styleSheet.ᜎ();
        ChunkProperties properties = new ChunkProperties(styleSheet.icj());
        // The level is passed through ᜁ only when the chunk stream's lookup for 17920 returns
        // non-null. It is always passed through ᜀ.
        if (chunks.ᜁ().ᜇ(17920) != null)
            properties.ᜁ((ushort)Level());
        properties.ᜀ((ushort)Level());
        Document.ᜄ().ᜀ((uint)stream.Position, properties, Stream.hzq());
    }

    /// <summary>
    /// Saves a char to the main stream
    /// </summary>
    /// <param name="ch">char value.</param>
    protected void WriteCharBytes(char ch)
    {
        MemoryStream stream = Stream.ᜃ();
        // The character is encoded on its own with the document's encoding, so its byte length
        // depends on that encoding.
        byte[] buffer = Document.ᜀ().ឋ().GetBytes(ch.ToString());
        stream.Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Writes a special character with its properties.
    /// </summary>
    /// <param name="ch">char value.</param>
    protected void WriteSpecialChar(char ch)
    {
        WriteCharBytes(ch);
        // Paragraph marks and cell marks use the paragraph-mark properties from backBuffer, while
        // every other character uses frontBuffer.
        WriteCharacterProperties(ch == '\r' || ch == '\u0007');
        // Paragraph, page and cell marks also flush paragraph properties at the position after the
        // character. Every special character advances by exactly one.
        if (ch == '\r' || ch == '\u000C' || ch == '\u0007')
            FlushBuffer();
        Advance(1);
    }

    /// <summary>
    /// Write char data.
    /// </summary>
    public void AppendChar(char ch)
    {
        // No properties are recorded here, so the character falls into whichever run is recorded
        // next.
        WriteCharBytes(ch);
        Advance(1);
    }

    /// <summary>
    /// Writes a cell mark with paragraph properties.
    /// </summary>
    protected void WriteLineBreak()
    {
        // Unlike WriteSpecialChar with the same character, this mark records frontBuffer's
        // properties while still flushing paragraph properties. The nested table paths rely on
        // this.
        WriteCharBytes('\u0007');
        WriteCharacterProperties(false);
        FlushBuffer();
        Advance(1);
    }

    /// <summary>
    /// Return the length of the converted text.
    /// </summary>
    internal virtual int CurrentOffset()
    {
        // The byte distance from startOffset is divided by Document.ᜀ().nhl() using integer
        // division. With 10 bytes and a divisor of 2 the offset is 5, and a partial character
        // rounds down.
        int length = (int)(Stream.ᜃ().Position - startOffset);
        return length / Document.ᜀ().nhl();
    }

    private void AssignShapeId(FloatingShapeAlignment alignment)
    {
        // spr᷷ alignments take the picture counter and all others the shape counter. Neither
        // counter is incremented here, so callers advance it when a shape is created.
        if (alignment is spr᷷)
        {
            alignment.ᜅ(pictureIdCounter);
            return;
        }
        alignment.ᜅ(shapeIdCounter);
    }

    /// <summary>
    /// Creates the field begin marker and writes the begin mark.
    /// </summary>
    /// <param name="type">Field type.</param>
    protected FieldMarker CreateFieldStart(FieldType type)
    {
        FieldMarker marker = new FieldMarker();
        // Byte 19 equals 0x13, the begin character written below. The caller captures the offset
        // before this call, so the marker and the character share one position.
        marker.ᜀ((byte)19);
        // FieldShape is recorded as FieldRefNoKeyword, and every other type is kept as given.
        if (type != FieldType.FieldShape)
            marker.ᜀ(type);
        else
            marker.ᜀ(FieldType.FieldRefNoKeyword);
        WriteChunk(WordChunkType.FieldBeginMark);
        return marker;
    }

    /// <summary>
    /// Creates the field separator marker and writes the separator.
    /// </summary>
    protected FieldMarker CreateFieldSeparator()
    {
        FieldMarker marker = new FieldMarker();
        // Byte 20 equals 0x14, the separator character written below.
        marker.ᜀ((byte)20);
        marker.ᜄ(fieldStack.Count > 1);
        WriteChunk(WordChunkType.FieldSeparator);
        return marker;
    }

    /// <summary>
    /// Writes the field end unit.
    /// </summary>
    protected void EndFieldMark()
    {
        WriteChunk(WordChunkType.FieldEndMark);
    }

    /// <summary>
    /// Writes the data block of a reference field.
    /// </summary>
    /// <param name="field">Field value.</param>
    protected void WriteFieldData(Field field)
    {
        // The front flag is cleared for the data, and the data's start position is kept for the
        // front buffer before the Image character.
        FrontBuffer().ᜉ(false);
        int beginOffset = (int)Stream.hzq().Position;
        BinaryWriter wr = new BinaryWriter((System.IO.Stream)Stream.hzq());
        FieldData odf = new FieldData();
        // The record length is 29 plus two bytes per character of the value plus one, plus dmf.
        // For the value "ab" this is 35 plus dmf, and the payload buffer is 35 bytes.
        odf.dme = 29 + (field.Value.Length + 1) * 2 + odf.dmf;
        odf.ᜁ((System.IO.Stream)Stream.hzq());
        byte[] pDataBytes = new byte[odf.dme - odf.dmf];
        pDataBytes[0] = System.Convert.ToByte(8);
        string atrdTag = "9C016464";
        string[] ttrdArray = atrdTag.Split(' ');
        byte[] authorBytes = new byte[ttrdArray.Length];
        for (int i = 0; i < authorBytes.Length; i++)
        {
            authorBytes[i] = System.Convert.ToByte(int.Parse(ttrdArray[i], NumberStyles.HexNumber).ToString());
        }
        authorBytes.CopyTo(pDataBytes, 1);
        // Bytes 17, 21 and 25 get fixed header values, with byte 25 holding the value's length
        // plus one. The text is copied from offset 29.
        pDataBytes[17] = System.Convert.ToByte(2U);
        pDataBytes[21] = System.Convert.ToByte(8);
        pDataBytes[25] = System.Convert.ToByte(field.Value.Length + 1);
        byte[] textBytes = Encoding.Unicode.GetBytes((field.Value + "9C016464").ToCharArray());
        textBytes.CopyTo(pDataBytes, 29);
        wr.Write(pDataBytes);
        // As in BeginFormField, the saved data position goes to the front buffer before the Image
        // character, and true is passed afterwards.
        FrontBuffer().ᜏ(true);
        FrontBuffer().ᜅ(beginOffset);
        FrontBuffer().ᜆ(true);
        FrontBuffer().ᜀ(true);
        WriteChunk(WordChunkType.Image);
        FrontBuffer().ᜉ(true);
    }

    /// <summary>
    /// Writes the field marker.
    /// </summary>
    /// <param name="marker">Field marker</param>
    /// <param name="offset">Character offset.</param>
    protected void WriteFieldMarker(FieldMarker marker, int offset)
    {
        // Markers are kept per subdocument at a character offset, so the same offset in different
        // subdocuments does not clash.
        Document.ᜃ().ᜂ().ᜀ(subdocument, marker, offset);
    }

    /// <summary>
    /// Registers a new text box shape.
    /// </summary>
    public void RegisterTextBox(TextBoxFormat format)
    {
        // The text box takes the current shape counter and a new identificator. The counter
        // advances only after registration, so the next text box gets the next id.
        format.TextBoxShapeID = shapeIdCounter;
        format.TextBoxIdentificator = NextIdentificator();
        EscherContainer container = new EscherContainer(format.Document);
        container.ᜁ(format);
        GetDrawings().ᜀ(subdocument, (IEscherRecord)container);
        shapeIdCounter++;
    }

    /// <summary>
    /// Reuses an existing text box shape.
    /// </summary>
    internal void UpdateTextBox(EscherContainer container, TextBoxFormat format)
    {
        textBoxIndex = 0;
        if (container.ᜋ() != null)
        {
            // The container is registered under the current counter first. AddShape ignores an id
            // that is already present.
            AddShape(container.ᜄ().ᜀ(), shapeIdCounter, container);
            container.ᜋ().ᜆ().ᜁ();
            format.TextBoxShapeID = shapeIdCounter;
            // Renumbering passes the counters by ref, so the identificator copied into the format
            // afterwards is whatever value this call left.
            container.ᜀ((TextBoxItemCollection)null, ref shapeIdCounter, ref pictureIdCounter, ref identificator, ref textBoxIndex);
            format.TextBoxIdentificator = identificator;
            container.ᜀ(format);
        }
    }

    /// <summary>
    /// Writes the shape of a floating picture.
    /// </summary>
    internal void WritePictureShape(DocPicture picture, EscherContainer container, spr᷷ attributes)
    {
        // A new container is built when there is none, it has no picture record, a metafile meets
        // ImageData2, the record's ᜅ() is true, or the document's bic flag is set. Each new
        // container consumes one picture id.
        if (container == null
            || container.ᜉ() == null
            || (picture.IsMetaFile && container.ᜉ().ᜃ() is ImageData2)
            || container.ᜉ().ᜃ().ᜅ()
            || picture.Document.bic)
        {
            container = new EscherContainer(picture.Document);
            container.ᜀ(picture, attributes);
            pictureIdCounter++;
            GetDrawings().ᜀ(subdocument, (IEscherRecord)container);
            return;
        }
        // Otherwise the stored blip is placed at the container's index and the shape is reused.
        // When ᜋ() or its ᜃ() is null, nothing is written.
        if (container.ᜋ() != null && container.ᜋ().ᜃ() != null)
        {
            GetDrawings().ᜀ((int)container.ᜋ().ᜃ().ᜁ(), container.ᜉ());
            ReusePictureShape(container, attributes);
        }
    }

    /// <summary>
    /// Gives an existing picture shape a new id.
    /// </summary>
    internal void ReusePictureShape(EscherContainer container, spr᷷ attributes)
    {
        // The container is registered under the current picture counter before the id is set, and
        // the counter advances only afterwards.
        AddShape(container.ᜄ().ᜀ(), pictureIdCounter, container);
        container.ᜄ().ᜁ(true);
        container.ᜄ().ᜀ(pictureIdCounter);
        pictureIdCounter++;
        container.ᜀ(attributes);
    }

    private void AddShape(int shapeType, int spid, EscherContainer container)
    {
        try
        {
            // When Add throws, for example for a key that is already present, the existing entry
            // stays in place and writing continues.
            GetDrawings().ᜉ().Add(spid, (ShapeRecordBase)container);
        }
        catch
        {
            // the id is already registered
        }
    }

    private IPictureAttributes CreateWatermarkAttributes()
    {
        IPictureAttributes attributes = new IPictureAttributes();
        // 2000 is only a default size. Both watermark creators overwrite it.
        attributes.ᜄ(2000);
        attributes.ᜇ(2000);
        attributes.ᜀ(HorizontalOrigin.Column);
        attributes.ᜀ(VerticalOrigin.Paragraph);
        attributes.ᜀ(TextWrappingStyle.InFrontOfText);
        attributes.ᜀ(TextWrappingType.Both);
        return attributes;
    }

    /// <summary>
    /// Creates the text watermark.
    /// </summary>
    private EscherContainer CreateTextWatermark(WatermarkBase watermark, IPictureAttributes attributes, UnitConverter converter)
    {
        TextWatermark textWatermark = watermark as TextWatermark;
        EscherContainer container = new EscherContainer(watermark.Document);
        container.ᜀ(GetHeaderRelation(), textWatermark);
        // A height of -1 means no pixel size is set, so the size is derived from ShapeSize. A 100
        // by 100 size gives a height of 1343 and a width of 1388 after truncation.
        if (textWatermark.ShapeHeightInPixels == -1)
        {
            attributes.ᜄ((int)(textWatermark.ShapeSize.Height * 13.43f));
            attributes.ᜇ((int)(textWatermark.ShapeSize.Width * 13.88f));
        }
        else
        {
            attributes.ᜄ(textWatermark.ShapeHeightInPixels);
            attributes.ᜇ(textWatermark.ShapeWidthInPixels);
        }
        // The attributes and the container's shape record share the current shape counter, which
        // then advances.
        attributes.ᜅ(shapeIdCounter);
        container.ᜄ().ᜀ(shapeIdCounter);
        shapeIdCounter++;
        container.ᜀ(true);
        return container;
    }

    /// <summary>
    /// Creates the picture watermark.
    /// </summary>
    private EscherContainer CreatePictureWatermark(WatermarkBase watermark, IPictureAttributes attributes, UnitConverter converter, float limitedWidth)
    {
        EscherContainer container = new EscherContainer(watermark.Document);
        PictureWatermark pictureWatermark = watermark as PictureWatermark;
        SizeF size = GetPictureSize(pictureWatermark, limitedWidth, converter);
        WritePictureWatermark(pictureWatermark, container);
        _ = pictureWatermark.Picture;
        // The point size is multiplied by 15 and then scaled as a percentage. A width of 200
        // points at Scaling 50 gives 3000, then 1500.
        float scale = 15;
        float height = converter.ᜀ(size.Height, PrintUnits.Point) * scale;
        float width = converter.ᜀ(size.Width, PrintUnits.Point) * scale;
        attributes.ᜇ((int)(width / 100f * pictureWatermark.Scaling));
        attributes.ᜄ((int)(height / 100f * pictureWatermark.Scaling));
        // Picture watermarks draw their ids from the picture counter, unlike text watermarks.
        attributes.ᜅ(pictureIdCounter);
        container.ᜄ().ᜀ(pictureIdCounter);
        pictureIdCounter++;
        container.ᜀ(true);
        return container;
    }

    /// <summary>
    /// Get size of picture
    /// </summary>
    private SizeF GetPictureSize(PictureWatermark watermark, float limitedWidth, UnitConverter converter)
    {
        // The picture's own width and height are returned unchanged whatever limitedWidth is.
        float height = watermark.WordPicture.Height;
        float width = watermark.WordPicture.Width;
        SizeF size = new SizeF(width, height);
        if (width > limitedWidth)
        {
            _ = watermark.Picture;
        }
        return size;
    }

    /// <summary>
    /// Writes the picture of a watermark into its shape.
    /// </summary>
    private void WritePictureWatermark(PictureWatermark watermark, EscherContainer container)
    {
        bool isExist;
        // A recorded OriginalPib is kept only when the drawings report it as present. Otherwise it
        // becomes -1 before being stored in the container.
        if (watermark.OriginalPib != -1)
        {
            isExist = GetDrawings().ᜂ(watermark.OriginalPib);
            watermark.OriginalPib = isExist ? watermark.OriginalPib : -1;
        }
        container.ᜀ(GetHeaderRelation(), watermark);
        container.ᜀ(watermark.OriginalPib);
    }

    /// <summary>
    /// Gets the relation with the current header.
    /// </summary>
    private int GetHeaderRelation()
    {
        // OddHeader maps to 2, FirstPageHeader to 1, and every other header kind to 3.
        int type = 0;
        WelriTec.Core.HeaderType headerType = (this as ChunkWriterBase).HeaderKind();
        if (headerType == WelriTec.Core.HeaderType.OddHeader)
            type = 2;
        else if (headerType == WelriTec.Core.HeaderType.FirstPageHeader)
            type = 1;
        else
            type = 3;
        return type;
    }

    /// <summary>
    /// Checks whether the buffers agree on their common length.
    /// </summary>
    private bool BytesMatch(byte[] buffer, byte[] destBytes)
    {
        // Only the common prefix is compared. A shorter buffer that matches the start of the
        // longer one returns true, and an empty buffer always returns true.
        bool retValue = true;
        for (int i = 0; i < buffer.Length && i < destBytes.Length; i++)
        {
            if (buffer[i] != destBytes[i])
            {
                retValue = false;
                break;
            }
        }
        return retValue;
    }
    #endregion
}
