/*
 * Encodes document content into a Word binary text stream and records the formatting and drawing
 * data that goes with it. Text and control characters are encoded into Output's stream, and most
 * writes record character properties at the new byte offset before the abstract AdvancePosition
 * moves the character position on. Paragraph, cell and page-break characters also flush paragraph
 * formatting taken from CharState. Fields are bracketed by begin, separator and end marks whose
 * descriptors are registered at their chunk positions, and a stack pairs each opened field with
 * the end IsEmpty writes later. Shapes, pictures, text boxes and watermarks become Escher records
 * registered with the Sections writer and anchored by a shape character. BeginDocument must run
 * first, because it seeds the id counters and creates the chunk store and state readers used by
 * every write.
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
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using Spire.Layouting;

/// <summary>
/// Writes in a document stream as defined in the Word97 spec
/// </summary>
[CLSCompliant(false)]
internal abstract class WordDocumentWriter2 : IDocumentPart
{
    public OutputStreamHolder Output;
    public ApplicationContext Host;
    protected StyleSheet ChunkStore;
    /// <summary>
    /// Byte offset in Output.pux() where the latest picture or object data starts; it is handed to
    /// PrimaryBody().fma so the following picture character points at that data.
    /// </summary>
    protected int PictureOffset;
    protected ChildReader PrimaryState;
    protected CharacterFormatState CharState;
    protected ChildReader SecondaryState;
    protected BookmarkCollection TableState2;
    /// <summary>
    /// Number of cell marks written in the current depth-1 row; TableCell increments it, TableRow
    /// resets it to 0, and CreateEmptyCell reads it.
    /// </summary>
    private int cellIndex;
    /// <summary>
    /// Index checked by SetPosition against 0 through ChunkStore.SectionCount() - 1; BeginDocument
    /// seeds it from ChunkStore.cif().
    /// </summary>
    private int position;
    /// <summary>
    /// Shape, picture and object id counters; BeginDocument seeds them and the shape-writing
    /// methods advance them.
    /// </summary>
    protected int NextShapeId;
    protected int NextPictureId;
    protected int NextObjectId;
    /// <summary>
    /// Grows by 65536 on each NextTextBoxIdentifier call, and AssignShapeIds also updates it by
    /// reference.
    /// </summary>
    private int textBoxIdentifier;
    /// <summary>
    /// Reset to 0 before every AssignShapeIds call, which advances it by reference.
    /// </summary>
    protected int ShapeTextIndex;
    /// <summary>
    /// Byte offset subtracted from the stream position in CurrentChunkPosition, so chunk positions
    /// count from this point.
    /// </summary>
    protected int StartOffset;
    protected BinaryWriter Writer;
    protected WordSubdocument Subdocument;
    /// <summary>
    /// One pending end descriptor for each open field, innermost on top; SetFlag, BeginField and
    /// BeginFormField push, and IsEmpty pops.
    /// </summary>
    private Stack<FieldDescriptor> fieldStack = new Stack<FieldDescriptor>();

    /// <summary>
    /// Called after each write with the number of characters written, not bytes.
    /// </summary>
    protected abstract void AdvancePosition(int count);

    public WordDocumentWriter2(OutputStreamHolder output)
    {
        Output = output;
    }

    protected WordDocumentWriter2()
    {
    }

    public StyleSheet GetChunkStore()
    {
        return ChunkStore;
    }

    public int Position()
    {
        return position;
    }

    /// <summary>
    /// An unchanged value returns before the range check. Otherwise the value must lie between 0
    /// and SectionCount() - 1, so with 3 sections 0 to 2 pass and 3 throws.
    /// </summary>
    public void SetPosition(int value)
    {
        if (position == value)
        {
            return;
        }
        if (value < 0 || value > ChunkStore.SectionCount() - 1)
        {
            throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 18), string.Format(WelriTec.Collections.ColumnCollection.b("", 18), ChunkStore.SectionCount() - 1));
        }
        position = value;
    }

    public ChildReader PrimaryBody()
    {
        return PrimaryState;
    }

    public void ParentBody(ChildReader value)
    {
        PrimaryState = value;
    }

    public CharacterFormatState Layout()
    {
        return CharState;
    }

    public void SetLayout(CharacterFormatState value)
    {
        CharState = value;
    }

    public ChildReader ParentBody()
    {
        return SecondaryState;
    }

    public void SetSecondaryState(ChildReader value)
    {
        SecondaryState = value;
    }

    /// <summary>
    /// Created on first use from Host and the CharState current at that moment, so both must be set
    /// before the first call.
    /// </summary>
    public BookmarkCollection Bookmarks()
    {
        if (TableState2 == null)
        {
            TableState2 = new BookmarkCollection(Host.jnc().abaz(), CharState);
        }
        return TableState2;
    }

    public ContentWriter2 Sections()
    {
        return Host.jnc().abbc();
    }

    public void SetSections(ContentWriter2 value)
    {
        Host.jnc().aban(value);
    }

    public OutputStreamHolder Output2()
    {
        return Output;
    }

    /// <summary>
    /// Wraps Output.puv() with the encoding from Host.jnb().ablv() on first call and returns that
    /// same writer afterwards.
    /// </summary>
    public BinaryWriter Writer2()
    {
        if (Writer == null)
        {
            Writer = new BinaryWriter(Output.puv(), Host.jnb().ablv());
        }
        return Writer;
    }

    /// <summary>
    /// The first call returns 65536, the second 131072, and so on.
    /// </summary>
    internal int NextTextBoxIdentifier()
    {
        textBoxIdentifier += 65536;
        return textBoxIdentifier;
    }

    /// <summary>
    /// Writes text that may contain several lines, placing a '\r' paragraph mark between lines so
    /// each line but the last ends its own paragraph. The state flags are saved first and restored
    /// at the end.
    /// </summary>
    public virtual void WriteMultilineText(string text)
    {
        bool primaryFlag = PrimaryBody().fmw();
        bool layoutFlag = Layout().pyi();
        bool secondaryFlag = ParentBody().fmw();
        bool inTable = Layout().pzy();
        bool firstFlag = Layout().qag();
        bool secondFlag = Layout().qah();
        // Line breaks are normalised: a replacement pass, then '\n' turned into '\r', then a split
        // on the characters of the b(..) string.
        text = text.Replace(WelriTec.Collections.ColumnCollection.b("", 18), WelriTec.Collections.ColumnCollection.b("", 18));
        text = text.Replace('\n', '\r');
        string[] lines = text.Split(WelriTec.Collections.ColumnCollection.b("", 18).ToCharArray());
        int count = lines.Length;

        // Only multi-line text switches on flx for both bodies and pyj for the layout, and adds
        // property 9291 or 9292 when qag or qah was set.
        if (count > 1)
        {
            PrimaryBody().flx(true);
            Layout().pyj(true);
            ParentBody().flx(true);
            if (firstFlag)
            {
                Layout().pxf().aeqr(9291);
            }
            if (secondFlag)
            {
                Layout().pxf().aeqr(9292);
            }
        }

        // No mark follows the last line; for example, three lines give exactly two '\r'
        // characters.
        for (int i = 0; i < count; i++)
        {
            WriteText(lines[i]);
            if (i < count - 1)
            {
                WriteCharacter('\r');
            }
        }

        if (count > 1)
        {
            // The primary fkv().aequ() call happens only when the primary flx flag was off before
            // this method began.
            if (!primaryFlag)
            {
                PrimaryBody().fkv().aequ();
            }
            if (firstFlag)
            {
                Layout().pxr(true);
            }
            if (secondFlag)
            {
                Layout().pxa(true);
            }
        }

        PrimaryBody().flx(primaryFlag);
        Layout().pyj(layoutFlag);
        ParentBody().flx(secondaryFlag);
        // The table flag is only put back when it was set; a flag that was off is left as the
        // writes set it.
        if (inTable)
        {
            Layout().pzj(inTable);
        }
    }

    /// <summary>
    /// Writes text as one run with no line splitting and is used for field codes. It calls
    /// fkv().aequ() unless the primary fmw flag is set, and re-asserts the table flag pzj when it
    /// was set before.
    /// </summary>
    public virtual void RemoveBookmark(string text)
    {
        bool inTable = Layout().pzy();
        WriteText(text);
        if (!PrimaryBody().fmw())
        {
            PrimaryBody().fkv().aequ();
        }
        if (inTable)
        {
            Layout().pzj(inTable);
        }
    }

    /// <summary>
    /// A depth-1 cell gets its mark through WriteChunk. Deeper cells set pzj, the depth and pxr,
    /// then write the mark through WriteSectionBreak, which uses primary-state properties.
    /// </summary>
    public void EndCell(int depth)
    {
        if (depth == 1)
        {
            WriteChunk(WordChunkType.TableCell);
            return;
        }
        Layout().pzj(true);
        Layout().pxm(depth);
        Layout().pxr(true);
        WriteSectionBreak();
    }

    public void EndRow(int depth, int cellCount)
    {
        if (depth == 1)
        {
            // Stored before WriteChunk so the TableRow case builds CreateEmptyCell from this
            // count. For example, cellCount 4 gives CellReference(4), and cellIndex is then reset
            // to 0.
            cellIndex = cellCount;
            WriteChunk(WordChunkType.TableRow);
            return;
        }
        // A nested row uses CellAt(cellCount) directly and fills in the cell reference and the
        // border defaults only when qbd or qbe is not already set.
        if (!Layout().qbd())
        {
            Layout().pxe(CellAt(cellCount));
        }
        if (!Layout().qbe())
        {
            Layout().pxi(NewTextBoxDefaults());
        }
        Layout().pzj(true);
        Layout().pxm(depth);
        Layout().pxr(true);
        Layout().pxa(true);
        WriteSectionBreak();
        // The table flag is cleared after a nested row end, so text written next is not treated as
        // inside the row mark.
        Layout().pzj(false);
    }

    /// <summary>
    /// Maps each chunk type to its Word control character. Text, SectionEnd, ColumnBreak and
    /// DocumentEnd write nothing, and several marks are written between fky(true) and fky(false) so
    /// only that one character carries the special flag.
    /// </summary>
    public virtual void WriteChunk(WordChunkType chunk)
    {
        switch (chunk)
        {
            case WordChunkType.Text:
            case WordChunkType.SectionEnd:
            case WordChunkType.ColumnBreak:
            case WordChunkType.DocumentEnd:
                break;
            case WordChunkType.ParagraphEnd:
                WriteCharacter('\r');
                break;
            case WordChunkType.PageBreak:
                WriteCharacter('\f');
                break;
            case WordChunkType.Image:
                WriteCharacter('\u0001');
                break;
            case WordChunkType.Shape:
                // fma(0) clears any data offset left from an earlier picture before the shape
                // character is written.
                PrimaryBody().fma(0);
                PrimaryBody().fky(true);
                WriteCharacter('\b');
                PrimaryBody().fky(false);
                break;
            case WordChunkType.Table:
                WriteCharacter('\u0007');
                break;
            case WordChunkType.TableRow:
                // A row end supplies a cell reference and empty borders only when the layout lacks
                // them, and sets pzz so the mark is written as a row end.
                if (!Layout().qbd())
                {
                    Layout().pxe(CreateEmptyCell());
                }
                if (!Layout().qbe())
                {
                    Layout().pxi(NewTextBoxDefaults());
                }
                Layout().pzj(true);
                Layout().pzz(true);
                WriteCharacter('\u0007');
                Layout().pzj(false);
                // The next row counts its cells from zero again.
                cellIndex = 0;
                break;
            case WordChunkType.TableCell:
                Layout().pzj(true);
                WriteCharacter('\u0007');
                cellIndex++;
                break;
            case WordChunkType.Footnote:
                PrimaryBody().fky(true);
                WriteCharacter('\u0002');
                PrimaryBody().fky(false);
                break;
            case WordChunkType.FieldBeginMark:
                PrimaryBody().fky(true);
                WriteCharacter('\u0013');
                PrimaryBody().fky(false);
                break;
            case WordChunkType.FieldSeparator:
                PrimaryBody().fky(true);
                WriteCharacter('\u0014');
                PrimaryBody().fky(false);
                break;
            case WordChunkType.FieldEndMark:
                PrimaryBody().fky(true);
                WriteCharacter('\u0015');
                PrimaryBody().fky(false);
                break;
            case WordChunkType.Tab:
                WriteCharacter('\t');
                break;
            case WordChunkType.Annotation:
                PrimaryBody().fky(true);
                WriteCharacter('\u0005');
                PrimaryBody().fky(false);
                break;
            case WordChunkType.LineBreak:
                WriteCharacter('\u000B');
                break;
            case WordChunkType.Symbol:
                PrimaryBody().fky(true);
                WriteCharacter('(');
                PrimaryBody().fky(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reflects the number of cells written so far in the current row.
    /// </summary>
    public CellReference CreateEmptyCell()
    {
        return new CellReference(cellIndex);
    }

    public CellReference CellAt(int index)
    {
        return new CellReference(index);
    }

    public BorderCollection NewTextBoxDefaults()
    {
        return new BorderCollection();
    }

    /// <summary>
    /// Opens a field with the given code, throwing on a null or empty code. The caller then writes
    /// the result and closes the field with IsEmpty.
    /// </summary>
    public void SetFlag(string code, bool hasSeparator)
    {
        if (code == null || code.Length == 0)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 16));
        }

        bool primaryFlag = PrimaryBody().fmw();
        PrimaryBody().flx(true);
        // Captured before BeginField writes the begin mark, so the descriptor points at the mark
        // itself and not at the character after it.
        int chunkPosition = CurrentChunkPosition();
        FieldDescriptor begin = BeginField(FieldTypeNames.Parse(code));
        AddFieldDescriptor(begin, chunkPosition);
        RemoveBookmark(code);
        // The primary flx flag is restored before the separator, so the separator is written with
        // the caller's setting.
        PrimaryBody().flx(primaryFlag);

        if (hasSeparator)
        {
            chunkPosition = CurrentChunkPosition();
            FieldDescriptor separator = BeginFieldSeparator();
            AddFieldDescriptor(separator, chunkPosition);
        }

        // The pending descriptor remembers whether a separator was written; IsEmpty later turns it
        // into the end descriptor.
        FieldDescriptor pending = new FieldDescriptor();
        pending.HasSeparator(hasSeparator);
        fieldStack.Push(pending);
    }

    /// <summary>
    /// Opens a field typed from the Field object. Unknown types keep their source type number, and
    /// reference-like fields also write binary field data before the separator.
    /// </summary>
    public void BeginField(string code, Field field, bool hasSeparator)
    {
        if (code == null || code.Length == 0)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 4));
        }

        bool primaryFlag = PrimaryBody().fmw();
        PrimaryBody().flx(true);
        int chunkPosition = CurrentChunkPosition();
        FieldDescriptor begin = BeginField(field.Type);
        if (field.Type == FieldType.FieldUnknown)
        {
            begin.Kind((FieldType)field.SourceFieldType);
        }
        AddFieldDescriptor(begin, chunkPosition);

        // The b(..) suffix is appended only when the code lacks it, no merge field follows, and
        // the field has no stored code.
        if (!code.EndsWith(WelriTec.Collections.ColumnCollection.b("", 4))
            && !(field.NextSibling is MergeField)
            && string.IsNullOrEmpty(field.Code))
        {
            code += WelriTec.Collections.ColumnCollection.b("", 4);
        }
        RemoveBookmark(code);

        if (field.Type == FieldType.FieldRef || field.Type == FieldType.FieldPageRef || field.Type == FieldType.FieldNoteRef)
        {
            WriteFieldData(field);
        }

        PrimaryBody().flx(primaryFlag);

        if (hasSeparator)
        {
            chunkPosition = CurrentChunkPosition();
            FieldDescriptor separator = BeginFieldSeparator();
            AddFieldDescriptor(separator, chunkPosition);
        }

        // The pending descriptor is always marked as having a separator, whatever hasSeparator
        // was, and it carries the field's lock state.
        FieldDescriptor pending = new FieldDescriptor();
        pending.HasSeparator(true);
        pending.IsLocked(field.IsLocked);
        fieldStack.Push(pending);
    }

    /// <summary>
    /// For callers that opened a field without a separator and now need one.
    /// </summary>
    public void WriteFieldSeparator()
    {
        int chunkPosition = CurrentChunkPosition();
        FieldDescriptor separator = BeginFieldSeparator();
        AddFieldDescriptor(separator, chunkPosition);
    }

    /// <summary>
    /// Closes the innermost open field with character code 21 and returns true; with no open field
    /// it writes nothing and returns false. The nested flag is read after the pop, so with two
    /// fields open the first call marks the end nested and the second does not.
    /// </summary>
    public bool IsEmpty()
    {
        if (fieldStack.Count > 0)
        {
            FieldDescriptor end = fieldStack.Pop();
            end.CharCode((byte)21);
            end.IsNested(fieldStack.Count != 0);
            int chunkPosition = CurrentChunkPosition();
            AddFieldDescriptor(end, chunkPosition);
            EndField();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes begin mark, code and end mark only; no descriptors are registered and the field stack
    /// is untouched.
    /// </summary>
    public void WriteEmptyField(string code)
    {
        bool primaryFlag = PrimaryBody().fmw();
        PrimaryBody().flx(true);
        WriteChunk(WordChunkType.FieldBeginMark);
        RemoveBookmark(code);
        WriteChunk(WordChunkType.FieldEndMark);
        PrimaryBody().fkv().aequ();
        PrimaryBody().flx(primaryFlag);
    }

    public void WriteField(string code, string result)
    {
        // A separator is written only when a result is given.
        SetFlag(code, result != null);
        WriteMultilineText(result);
        IsEmpty();
    }

    /// <summary>
    /// Opens a form field whose binary data goes into Output.pux(). A separator is recorded for
    /// text inputs, or whenever igh() returns 1.
    /// </summary>
    public void BeginFormField(string code, FieldSpan formField)
    {
        if (code == null || code.Length == 0)
        {
            throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 15));
        }

        bool primaryFlag = PrimaryBody().fmw();
        PrimaryBody().flx(true);
        bool hasSeparator = false;
        if (formField != null)
        {
            hasSeparator = formField.igf() == FormFieldType.TextInput;
            if (formField.igh() == 1)
            {
                hasSeparator = true;
            }
        }

        int chunkPosition = CurrentChunkPosition();
        FieldDescriptor begin = BeginField(FieldTypeNames.Parse(code));
        AddFieldDescriptor(begin, chunkPosition);
        RemoveBookmark(code);
        PrimaryBody().flx(false);
        // Offset taken before formField.igi writes its data, so the picture character written next
        // refers to the start of that data.
        int dataOffset = (int)Output.pux().Position;

        if (formField != null)
        {
            formField.igi(Output.pux());
            PrimaryBody().fnb(true);
            PrimaryBody().fma(dataOffset);
            PrimaryBody().fnd(true);
            PrimaryBody().fky(true);
            WriteChunk(WordChunkType.Image);
            PrimaryBody().flx(true);
        }

        PrimaryBody().flx(primaryFlag);
        FieldDescriptor pending = new FieldDescriptor();
        pending.HasSeparator(hasSeparator);
        fieldStack.Push(pending);
    }

    /// <summary>
    /// The code is built from the b(..) format with an optional prefix (empty when omitPrefix is
    /// true) and the argument, and the field always gets a separator.
    /// </summary>
    public void WriteFieldWithArgument(string result, string argument, bool omitPrefix)
    {
        string format = WelriTec.Collections.ColumnCollection.b("", 4);
        string prefix = omitPrefix ? "" : WelriTec.Collections.ColumnCollection.b("", 4);
        SetFlag(string.Format(format, prefix, argument), true);
        WriteMultilineText(result);
        IsEmpty();
    }

    public void WritePicture(DocPicture picture)
    {
        WritePicture(picture, picture.Image.Height, picture.Image.Width);
    }

    /// <summary>
    /// Does nothing when there is no image. The data offset is recorded before Host.jne().ndd
    /// writes the picture, so the picture character's properties point at the start of that data.
    /// </summary>
    public void WritePicture(DocPicture picture, int height, int width)
    {
        if (!picture.HasImage)
        {
            return;
        }
        PictureOffset = (int)Output.pux().Position;
        PrimaryBody().fma(PictureOffset);
        PrimaryBody().fky(true);
        Host.jne().ndd(picture, height, width);
        WriteChunk(WordChunkType.Image);
        PrimaryBody().fky(false);
    }

    /// <summary>
    /// Writes an anchored picture. When the picture's et flag is set, it reuses the id of an
    /// already registered record that holds the same image, and it only creates a new shape record
    /// when no record is reused.
    /// </summary>
    public void WriteFloatingPicture(DocPicture picture, PictureSettings settings)
    {
        bool reused = false;
        int chunkPosition = CurrentChunkPosition();
        WriteChunk(WordChunkType.Shape);

        PictureShape3 existing = null;
        if (Sections().uhg().ContainsKey(settings.cka()))
        {
            existing = Sections().uhg()[settings.cka()] as PictureShape3;
        }

        // The keys are copied into an array so the loop can index the registered records by
        // position.
        int[] keys = new int[Sections().uhg().Count];
        Sections().uhg().Keys.CopyTo(keys, 0);

        if (picture.et)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                // The scan gives up, leaving reused false, at the first registered record that is
                // not a PictureShape3.
                if (!(Sections().uhg()[keys[i]] is PictureShape3))
                {
                    reused = false;
                    break;
                }

                PictureShape3 candidate = Sections().uhg()[keys[i]] as PictureShape3;
                // Matching compares object references of image records, not image contents.
                if (candidate.Blip == null || (object)candidate.Blip.aeqj().__nd4735e3a265e16eee03f5971() != (object)picture.ImageRecord)
                {
                    continue;
                }

                // A match is reused when the picture has no document, its document has Escher
                // data, or this writer is not writing a header or footer.
                if (picture.Document == null || picture.Document.Escher != null || Subdocument != WordSubdocument.HeaderFooter)
                {
                    settings.ckb(keys[i]);
                    Host.jnc().abah().yts((ContentRange)settings, Subdocument, chunkPosition);
                    reused = true;
                }
                break;
            }
        }

        if (!reused)
        {
            AssignShapeId(settings);
            WritePictureShape(picture, existing, settings);
            Host.jnc().abah().yts((ContentRange)settings, Subdocument, chunkPosition);
        }
    }

    /// <summary>
    /// Writes a text box and returns its shape id. A new inline box goes through WriteNewTextBox.
    /// Otherwise an existing record with a property is reused, or a new one is registered, before
    /// the anchor and shape character are written.
    /// </summary>
    public int WriteTextBox(TextBoxFormat format)
    {
        PictureShape3 existing = null;
        if (Sections().uhg().ContainsKey(format.TextBoxShapeID))
        {
            existing = Sections().uhg()[format.TextBoxShapeID] as PictureShape3;
        }

        if (existing == null && format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return WriteNewTextBox(format);
        }

        if (existing != null && existing.PropertyRecord.GetPropertyOrNull() != null)
        {
            ReuseTextBox(existing, format);
        }
        else
        {
            RegisterTextBox(format);
        }

        int chunkPosition = CurrentChunkPosition();
        ContentRange range = new ContentRange();
        ShapeFormatHelper.hld(range, format);
        Host.jnc().abah().yts(range, Subdocument, chunkPosition);
        WriteChunk(WordChunkType.Shape);

        if (format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            WriteTextBoxData(format);
        }
        return format.TextBoxShapeID;
    }

    /// <summary>
    /// Wraps a new text box in a field with a separator. The anchor range is built by hld after the
    /// id is assigned, so it carries that id; RegisterTextBox then advances NextShapeId.
    /// </summary>
    public int WriteNewTextBox(TextBoxFormat format)
    {
        format.TextBoxShapeID = NextShapeId;
        ContentRange range = new ContentRange();
        ShapeFormatHelper.hld(range, format);
        RegisterTextBox(format);
        SetFlag(WelriTec.Collections.ColumnCollection.b("", 11), true);
        int chunkPosition = CurrentChunkPosition();
        range.ckr(0);
        range.ckv(true);
        range.ckm(TextWrappingStyle.InFrontOfText);
        Host.jnc().abah().yts(range, Subdocument, chunkPosition);
        WriteChunk(WordChunkType.Shape);
        WriteTextBoxData(format);
        IsEmpty();
        return format.TextBoxShapeID;
    }

    /// <summary>
    /// PictureOffset is first the stream offset passed to fma and then replaced by the value
    /// Host.jne().ndd returns.
    /// </summary>
    private void WriteTextBoxData(TextBoxFormat format)
    {
        if (format == null)
        {
            return;
        }
        PictureOffset = (int)Output.pux().Position;
        PrimaryBody().fma(PictureOffset);
        PrimaryBody().fky(true);
        PictureOffset = Host.jne().ndd(format);
        WriteChunk(WordChunkType.Image);
        PrimaryBody().fky(false);
    }

    /// <summary>
    /// Writes a drawn shape. A record already registered under the FSPA id is reused after its text
    /// items get fresh ids; otherwise a new Escher tree is built and registered. NextObjectId
    /// advances in both branches.
    /// </summary>
    public void WriteShape(ShapeObject shape)
    {
        if (Sections().uhg().ContainsKey(shape.FSPA.cka()))
        {
            GroupShape2 existing = Sections().uhg()[shape.FSPA.cka()];
            TextBoxItemCollection textItems = shape.AutoShapeTextCollection;
            ShapeTextIndex = 0;
            if (textItems.Count > 0)
            {
                existing.AssignShapeIds(textItems, ref NextShapeId, ref NextPictureId, ref textBoxIdentifier, ref ShapeTextIndex);
            }
            int shapeCount = existing.CountShapes();
            // The reused branch passes the record's shape count to FSPA.ckb.
            shape.FSPA.ckb(shapeCount);
            Sections().uhk(existing);
            NextObjectId++;
        }
        else
        {
            shape.Id = NextObjectId++;
            GroupShape2 created = CreateEscherShape(shape, EscherShapeKind.Top);
            Sections().uhj(Subdocument, (EscherRecordBase2)created);
            Sections().uhk(created);
        }

        int chunkPosition = CurrentChunkPosition();
        Host.jnc().abah().yts(shape.FSPA, Subdocument, chunkPosition);
        WriteChunk(WordChunkType.Shape);
    }

    /// <summary>
    /// Calls shape.xf with Sections().uha before building; group shapes become a container and all
    /// other shapes a single record.
    /// </summary>
    internal GroupShape2 CreateEscherShape(ShapeObject shape, EscherShapeKind kind)
    {
        shape.xf(Sections().uha);
        if (shape.IsGroup)
        {
            return CreateGroupContainer(shape, kind);
        }
        return CreateShapeRecord(shape, kind);
    }

    /// <summary>
    /// The container's first child is the group's own record, followed by each child shape in
    /// sibling order, built recursively as Child.
    /// </summary>
    private GroupShapeContainer CreateGroupContainer(ShapeObject shape, EscherShapeKind kind)
    {
        GroupShapeContainer container = new GroupShapeContainer(shape.Document);
        PictureShape3 groupRecord = CreateShapeRecord(shape, kind);
        container.Children().Add(groupRecord);

        DocumentObject child = shape.FirstChild;
        while (child != null)
        {
            GroupShape2 childRecord = CreateEscherShape((ShapeObject)child, EscherShapeKind.Child);
            container.Children().Add(childRecord);
            child = (DocumentObject)child.NextSibling;
        }
        return container;
    }

    /// <summary>
    /// Builds one shape record. Its children come in a fixed order: coordinates for groups, the
    /// shape atom, non-empty properties and position lists, then anchor, client data and text box
    /// data as the kind allows, and a picture fill last.
    /// </summary>
    internal PictureShape3 CreateShapeRecord(ShapeObject shape, EscherShapeKind kind)
    {
        PictureShape3 record = new PictureShape3(shape.Document);

        if (shape.IsGroup)
        {
            ShapeCoordinates coordinates = new ShapeCoordinates(shape.Document);
            coordinates.__n5feceb66ffc86f38d952786c(shape.CoordOrigin);
            coordinates.__n5feceb66ffc86f38d952786c(shape.CoordSize);
            record.Children().Add(coordinates);
        }

        EscherShapeProperties atom = new EscherShapeProperties(shape.Document);
        shape.wj();
        atom.Instance(shape.FSPA.cka());
        // Group shapes are written as msosptMin; every other shape type is cast directly, so the
        // two enums must share values.
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Group)
        {
            atom.ShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptMin);
        }
        else
        {
            atom.ShapeType((WelriTec.Core.DataStreamParser.Escher.EscherShapeType)shape.ShapeType);
        }

        atom.Flag0(shape.IsGroup);
        atom.Flag10(kind == EscherShapeKind.Background);
        atom.Flag1(kind == EscherShapeKind.Child);
        atom.Flag8(shape.IsConnector);
        // Flag4 is set only for OLE shapes that are not inline; Flag9 is set on every record.
        atom.Flag4(shape.IsOle ? !shape.IsInline : false);
        atom.Flag11(!shape.IsGroup);
        atom.Flag9(true);
        atom.Orientation(shape.FlipOrientation);
        record.Children().Add(atom);

        PropertyRecord properties = new PropertyRecord(shape.Document);
        ShapePosition shapePosition = new ShapePosition(shape.Document);
        shape.xf(properties.hew(), shapePosition.eyt(), atom.Flag10());
        if (properties.hew().Count > 0)
        {
            record.Children().Add(properties);
        }
        if (shapePosition.eyt().Count > 0)
        {
            record.Children().Add(shapePosition);
        }

        // An InlineReal record gets only an inline child anchor, with no client data or text box
        // data.
        if (kind == EscherShapeKind.InlineReal)
        {
            ChildAnchor inlineAnchor = new ChildAnchor(shape.Document);
            inlineAnchor.cor(GetAnchorFlags(shape, true));
            inlineAnchor.__n5feceb66ffc86f38d952786c(WelriTec.Core.DataStreamParser.Escher.EscherClientAnchorFlags.Inline);
            record.Children().Add(inlineAnchor);
        }
        else
        {
            // Background records get no anchor; top-level records get a child anchor, and child
            // records get a wrap record with bounds truncated to int, so a Left of 10.7 is stored
            // as 10.
            if (!atom.Flag10())
            {
                if (!atom.Flag1())
                {
                    ChildAnchor anchor = new ChildAnchor(shape.Document);
                    anchor.cor(GetAnchorFlags(shape, true));
                    record.Children().Add(anchor);
                }
                else
                {
                    ShapeWrap wrap = new ShapeWrap(shape.Document);
                    wrap.cor(GetAnchorFlags(shape, true));
                    RotatedBox bounds = RotatedBox.ReadBounds((WelriTec.Fields.Shape.ShapeBase)shape);
                    wrap.aepz((int)bounds.Left);
                    wrap.aeqc((int)bounds.Top);
                    wrap.aepy((int)bounds.Width);
                    wrap.aeqe((int)bounds.Height);
                    record.Children().Add(wrap);
                }
            }

            ClientData clientData = new ClientData(shape.Document);
            clientData.cot(0);
            clientData.cor(GetAnchorFlags(shape, false));
            record.Children().Add(clientData);

            if (shape.Txid != 0)
            {
                TextboxData textboxData = new TextboxData(shape.Document);
                textboxData.TextIndex(shape.Txid);
                record.Children().Add(textboxData);
            }
        }

        if (shape.Fill.FillType == WelriTec.Fields.Shape.FillType.Picture)
        {
            Background background = new Background(BackgroundType.Picture);
            background.ImageRecord = new BlipImage(shape.Fill.ImageBytes);
            ApplyPictureFill(record, shape, background, Sections());
        }
        return record;
    }

    /// <summary>
    /// Property 390 holding uint.MaxValue means the record has no blip index yet. The entry is then
    /// appended to the blip store and the new store count becomes the index, so the first entry in
    /// an empty store gets 1; otherwise the entry replaces the one at the stored index.
    /// </summary>
    private void ApplyPictureFill(PictureShape3 record, ShapeObject shape, Background background, ContentWriter2 sections)
    {
        BlipStoreEntry entry = new BlipStoreEntry(shape.Document);
        entry.__n5feceb66ffc86f38d952786c(background.ImageRecord);
        record.Blip = entry;
        uint blipIndex = record.GetPropertyValue(390);
        if (blipIndex == uint.MaxValue)
        {
            sections.uha.fbi().Children().Add(entry);
            blipIndex = (uint)sections.uha.fbi().Children().Count;
        }
        else
        {
            sections.uhj((int)blipIndex, entry);
        }
        record.ApplyBackgroundFill(background, (int)blipIndex);
    }

    /// <summary>
    /// Returns four flag bytes. Client data always gets GetBytes(1). Anchors get zeros, except
    /// image and text box shapes, which get byte 3 set to 128 when inline, or else byte 0 set to 2
    /// when the name contains the b(..) string.
    /// </summary>
    internal byte[] GetAnchorFlags(ShapeObject shape, bool forAnchor)
    {
        if (!forAnchor)
        {
            return BitConverter.GetBytes(1);
        }

        byte[] flags = BitConverter.GetBytes(0);
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Image || shape.ShapeType == WelriTec.Fields.Shape.ShapeType.TextBox)
        {
            if (shape.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                flags = new byte[4];
                flags[3] = 128;
            }
            else if (shape.Name.Contains(WelriTec.Collections.ColumnCollection.b("", 15)))
            {
                flags = new byte[4];
                flags[0] = 2;
            }
        }
        return flags;
    }

    /// <summary>
    /// OLE shapes only write a picture character with flg and fky set. Other shapes get a new
    /// record wrapped in a field with a separator, followed by the object data from Host.jne().ndb
    /// and a picture character.
    /// </summary>
    public void WriteObjectShape(ShapeObject shape)
    {
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.OleObject)
        {
            PrimaryBody().flg(true);
            PrimaryBody().fky(true);
            WriteChunk(WordChunkType.Image);
            return;
        }

        shape.Id = NextObjectId++;
        GroupShape2 created = CreateEscherShape(shape, EscherShapeKind.Top);
        ContentRange range = new ContentRange(shape);
        Sections().uhj(Subdocument, (EscherRecordBase2)created);
        Sections().uhk(created);
        SetFlag(WelriTec.Collections.ColumnCollection.b("", 16), true);
        int chunkPosition = CurrentChunkPosition();
        Host.jnc().abah().yts(range, Subdocument, chunkPosition);
        WriteChunk(WordChunkType.Shape);

        int dataOffset = (int)Output.pux().Position;
        PictureOffset = dataOffset;
        PrimaryBody().fma(PictureOffset);
        PictureOffset = Host.jne().ndb(shape, this);
        // When ndb returns the start offset unchanged, the data stream is advanced by one byte.
        if (dataOffset == PictureOffset)
        {
            Output.pux().Position += 1L;
        }

        PrimaryBody().fky(true);
        WriteChunk(WordChunkType.Image);
        PrimaryBody().fky(false);
        IsEmpty();
    }

    /// <summary>
    /// The start position is recorded before the name's index is looked up. Column ranges are kept
    /// only when ColumnLast is above -1 and the name is found, and the last column is stored plus
    /// one, so columns 1 to 3 are stored as 1 and 4.
    /// </summary>
    public void WriteBookmarkStart(string name, BookmarkStart start)
    {
        Host.jnc().abav().utb(name);
        int chunkPosition = CurrentChunkPosition();
        Host.jnc().abax().cqy(chunkPosition);
        int index = Host.jnc().abav().utc(name);
        if (start.ColumnLast > -1 && index != -1)
        {
            BookmarkTable table = Host.jnc().abax();
            table.cqv(index, true);
            table.cqw(index, start.ColumnFirst);
            table.cqu(index, start.ColumnLast + 1);
        }
    }

    /// <summary>
    /// Names that were never started are ignored.
    /// </summary>
    public void WriteBookmarkEnd(string name)
    {
        int index = Host.jnc().abav().utc(name);
        if (index == -1)
        {
            return;
        }
        int chunkPosition = CurrentChunkPosition();
        Host.jnc().abax().cqx(index, chunkPosition);
    }

    public void WriteWatermark(WatermarkBase watermark, PrintUnitConverter converter, float maxWidth)
    {
        ContentRange range = CreateWatermarkRange();
        PictureShape3 record;
        if (watermark.Type == WatermarkType.TextWatermark)
        {
            record = CreateTextWatermarkShape(watermark, range, converter);
        }
        else
        {
            record = CreatePictureWatermarkShape(watermark, range, converter, maxWidth);
        }
        // The record is always registered in the header/footer subdocument, while the anchor uses
        // this writer's Subdocument.
        Sections().uhj(WordSubdocument.HeaderFooter, (EscherRecordBase2)record);
        int chunkPosition = CurrentChunkPosition();
        Host.jnc().abah().yts(range, Subdocument, chunkPosition);
        WriteChunk(WordChunkType.Shape);
    }

    /// <summary>
    /// Keeps an existing ChunkStore and creates fresh primary, secondary and character states over
    /// it.
    /// </summary>
    protected virtual void BeginDocument()
    {
        NextShapeId = 3026;
        NextPictureId = 17000;
        NextObjectId = 18000;
        if (ChunkStore == null)
        {
            ChunkStore = new StyleSheet(true);
        }
        PrimaryState = new ChildReader(ChunkStore);
        SecondaryState = new ChildReader(ChunkStore);
        CharState = new CharacterFormatState();
        position = ChunkStore.cif();
    }

    protected void WriteText(string text)
    {
        // Null or empty text writes nothing. The position advances by characters, not bytes, so
        // "abc" in a two-byte encoding writes 6 bytes and advances by 3.
        if (text != null && text != string.Empty)
        {
            byte[] buffer = Host.jnb().ablv().GetBytes(text);
            Output.puv().Write(buffer, 0, buffer.Length);
            InsertCharacterProperties(false);
            AdvancePosition(text.Length);
        }
    }

    /// <summary>
    /// Properties are keyed to the stream position after the write, that is, the end of the run
    /// just written.
    /// </summary>
    protected void InsertCharacterProperties(bool fromSecondary)
    {
        PropertyHolder properties;
        if (fromSecondary)
        {
            properties = SecondaryState.fof();
        }
        else
        {
            properties = PrimaryState.fof();
        }
        Host.jnd().abwd((uint)Output.puv().Position, properties);
    }

    /// <summary>
    /// Builds the paragraph record from CharState and stamps it with Position(); the lbe stamp is
    /// added only when the format source has property 17920.
    /// </summary>
    protected void FlushParagraph()
    {
        MemoryStream stream = Output.puv();
        FormatSource source = CharState.pxg();
        EncodedRecord record = new EncodedRecord(CharState.qbh());
        if (source.lbe().aeqx(17920) != null)
        {
            record.lbe((ushort)Position());
        }
        record.__n5feceb66ffc86f38d952786c((ushort)Position());
        Host.jnd().abwd((uint)stream.Position, record, Output.pux());
    }

    protected void WriteRawCharacter(char value)
    {
        MemoryStream stream = Output.puv();
        byte[] buffer = Host.jnb().ablv().GetBytes(value.ToString());
        stream.Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Paragraph marks and cell marks (7) take their properties from the secondary state, and those
    /// marks plus page breaks (12) also flush the paragraph.
    /// </summary>
    protected void WriteCharacter(char value)
    {
        WriteRawCharacter(value);
        InsertCharacterProperties(value == '\r' || value == (char)7);
        if (value == '\r' || value == (char)12 || value == (char)7)
        {
            FlushParagraph();
        }
        AdvancePosition(1);
    }

    /// <summary>
    /// Records no properties and flushes nothing; only the position advances.
    /// </summary>
    public void AppendCharacter(char value)
    {
        WriteRawCharacter(value);
        AdvancePosition(1);
    }

    /// <summary>
    /// Writes a cell mark with primary-state properties, where WriteCharacter would use the
    /// secondary state, and always flushes the paragraph; nested cell and row ends use it.
    /// </summary>
    protected void WriteSectionBreak()
    {
        WriteRawCharacter('\u0007');
        InsertCharacterProperties(false);
        FlushParagraph();
        AdvancePosition(1);
    }

    /// <summary>
    /// Bytes written since StartOffset divided by Host.jnb().ablx(), truncating; for example, 40
    /// bytes with a divisor of 2 gives 20.
    /// </summary>
    internal virtual int CurrentChunkPosition()
    {
        int byteOffset = (int)(Output.puv().Position - StartOffset);
        return byteOffset / Host.jnb().ablx();
    }

    /// <summary>
    /// Picture settings take the picture counter and everything else the shape counter; neither
    /// counter is advanced here.
    /// </summary>
    private void AssignShapeId(ElementBase element)
    {
        if (element is PictureSettings)
        {
            element.ckb(NextPictureId);
            return;
        }
        element.ckb(NextShapeId);
    }

    /// <summary>
    /// Character code 19 marks a field begin; FieldShape is recorded as FieldRefNoKeyword.
    /// </summary>
    protected FieldDescriptor BeginField(FieldType fieldType)
    {
        FieldDescriptor descriptor = new FieldDescriptor();
        descriptor.CharCode((byte)19);
        if (fieldType == FieldType.FieldShape)
        {
            descriptor.Kind(FieldType.FieldRefNoKeyword);
        }
        else
        {
            descriptor.Kind(fieldType);
        }
        WriteChunk(WordChunkType.FieldBeginMark);
        return descriptor;
    }

    protected FieldDescriptor BeginFieldSeparator()
    {
        FieldDescriptor descriptor = new FieldDescriptor();
        descriptor.CharCode((byte)20);
        // Nested only when more than one field is already on the stack at the time of the call.
        descriptor.IsNested(fieldStack.Count > 1);
        WriteChunk(WordChunkType.FieldSeparator);
        return descriptor;
    }

    protected void EndField()
    {
        WriteChunk(WordChunkType.FieldEndMark);
    }

    /// <summary>
    /// Writes the binary data of a reference-like field into Output.pux() and points a picture
    /// character at it. For a Value of "abc", fja is 29 + 4 * 2 = 37 plus fjb, the data array holds
    /// 37 bytes, and byte 25 holds 4.
    /// </summary>
    protected void WriteFieldData(Field field)
    {
        PrimaryBody().flx(false);
        int dataOffset = (int)Output.pux().Position;
        BinaryWriter writer = new BinaryWriter(Output.pux());
        FieldRecord2 header = new FieldRecord2();
        header.fja = 29 + (field.Value.Length + 1) * 2 + header.fjb;
        header.fkj(Output.pux());

        byte[] data = new byte[header.fja - header.fjb];
        data[0] = Convert.ToByte(8);
        string hexBytes = WelriTec.Collections.ColumnCollection.b("", 8);
        string[] parts = hexBytes.Split(new char[] { ' ' });
        byte[] prefix = new byte[parts.Length];
        for (int i = 0; i < prefix.Length; i++)
        {
            // Each space-separated part of the b(..) string is parsed as a hexadecimal byte and
            // copied in from offset 1.
            int value = int.Parse(parts[i], NumberStyles.HexNumber);
            prefix[i] = Convert.ToByte(value);
        }
        prefix.CopyTo(data, 1);
        data[17] = 2;
        data[21] = 8;
        data[25] = Convert.ToByte(field.Value.Length + 1);
        // The value and the b(..) suffix are written as UTF-16 starting at offset 29.
        byte[] text = Encoding.Unicode.GetBytes((field.Value + WelriTec.Collections.ColumnCollection.b("", 8)).ToCharArray());
        text.CopyTo(data, 29);
        writer.Write(data);

        PrimaryBody().fnb(true);
        PrimaryBody().fma(dataOffset);
        PrimaryBody().fnd(true);
        PrimaryBody().fky(true);
        WriteChunk(WordChunkType.Image);
        PrimaryBody().flx(true);
    }

    protected void AddFieldDescriptor(FieldDescriptor descriptor, int chunkPosition)
    {
        Host.jnc().abbd().lca(Subdocument, descriptor, chunkPosition);
    }

    /// <summary>
    /// The box takes the current NextShapeId and a new identifier, and the counter advances only
    /// after the record is registered.
    /// </summary>
    public void RegisterTextBox(TextBoxFormat format)
    {
        format.TextBoxShapeID = NextShapeId;
        format.TextBoxIdentificator = (float)NextTextBoxIdentifier();
        PictureShape3 record = new PictureShape3(format.Document);
        record.AddTextBox(format);
        Sections().uhj(Subdocument, (EscherRecordBase2)record);
        NextShapeId++;
    }

    /// <summary>
    /// Registers the existing record under the current NextShapeId, then lets AssignShapeIds
    /// advance the counters by reference; the identifier is read only after that call.
    /// </summary>
    internal void ReuseTextBox(PictureShape3 record, TextBoxFormat format)
    {
        ShapeTextIndex = 0;
        if (record.PropertyRecord == null)
        {
            return;
        }
        RegisterShape(record.ShapeAtom.Instance(), NextShapeId, record);
        record.PropertyRecord.GetPropertyOrNull().FlagValue();
        format.TextBoxShapeID = NextShapeId;
        record.AssignShapeIds(null, ref NextShapeId, ref NextPictureId, ref textBoxIdentifier, ref ShapeTextIndex);
        format.TextBoxIdentificator = (float)textBoxIdentifier;
        record.ApplyTextBoxFormat(format);
    }

    internal void WritePictureShape(DocPicture picture, PictureShape3 record, PictureSettings settings)
    {
        // A new record is built when there is no record or blip, when a metafile meets a bitmap
        // blip, when the blip's cnx is true, or when the document's asj is set.
        bool createNew = record == null
            || record.Blip == null
            || (picture.IsMetaFile && record.Blip.aeqj() is BitmapBlip)
            || record.Blip.aeqj().cnx()
            || picture.Document.asj;

        if (createNew)
        {
            record = new PictureShape3(picture.Document);
            record.AddPictureWithOptions(picture, settings);
            NextPictureId++;
            Sections().uhj(Subdocument, (EscherRecordBase2)record);
            return;
        }

        if (record.PropertyRecord == null || record.PropertyRecord.GetBlipPropertyOrNull() == null)
        {
            return;
        }
        // The existing blip is re-registered at the index stored in its blip property before the
        // settings are applied.
        Sections().uhj((int)record.PropertyRecord.GetBlipPropertyOrNull().FlagValue(), record.Blip);
        ApplySettings(record, settings);
    }

    /// <summary>
    /// Registers the record under NextPictureId and makes that its instance id, then advances the
    /// counter.
    /// </summary>
    internal void ApplySettings(PictureShape3 record, PictureSettings settings)
    {
        RegisterShape(record.ShapeAtom.Instance(), NextPictureId, record);
        record.ShapeAtom.Flag9(true);
        record.ShapeAtom.Instance(NextPictureId);
        NextPictureId++;
        record.ApplyPictureOptions(settings);
    }

    private void RegisterShape(int previousId, int newId, PictureShape3 record)
    {
        try
        {
            // Dictionary.Add throws on a key that is already present; the catch then leaves the
            // earlier entry in place.
            Sections().uhg().Add(newId, record);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Starts with 2000 by 2000 and front-of-text placement; the create methods then overwrite the
    /// size.
    /// </summary>
    private ContentRange CreateWatermarkRange()
    {
        ContentRange range = new ContentRange();
        range.ckv(2000);
        range.ckt(2000);
        range.ckm(HorizontalOrigin.Column);
        range.ckm(VerticalOrigin.Paragraph);
        range.ckm(TextWrappingStyle.InFrontOfText);
        range.ckm(TextWrappingType.Both);
        return range;
    }

    private PictureShape3 CreateTextWatermarkShape(WatermarkBase watermark, ContentRange range, PrintUnitConverter converter)
    {
        TextWatermark textWatermark = watermark as TextWatermark;
        PictureShape3 record = new PictureShape3(watermark.Document);
        record.AddTextWatermark(GetHeaderIndex(), textWatermark);

        // A height of -1 means sizes come from ShapeSize, so a height of 100 gives 1343; otherwise
        // the pixel sizes are used directly.
        if (textWatermark.ShapeHeightInPixels == -1)
        {
            SizeF size = textWatermark.ShapeSize;
            range.ckv((int)(size.Height * 13.43f));
            size = textWatermark.ShapeSize;
            range.ckt((int)(size.Width * 13.88f));
        }
        else
        {
            range.ckv(textWatermark.ShapeHeightInPixels);
            range.ckt(textWatermark.ShapeWidthInPixels);
        }

        range.ckb(NextShapeId);
        record.ShapeAtom.Instance(NextShapeId);
        NextShapeId++;
        record.IsHidden = true;
        return record;
    }

    private PictureShape3 CreatePictureWatermarkShape(WatermarkBase watermark, ContentRange range, PrintUnitConverter converter, float maxWidth)
    {
        PictureShape3 record = new PictureShape3(watermark.Document);
        PictureWatermark pictureWatermark = watermark as PictureWatermark;
        SizeF size = GetWatermarkSize(pictureWatermark, maxWidth, converter);
        PrepareWatermarkPicture(pictureWatermark, record);

        // Point sizes from converter.zxv are multiplied by 15 and then by Scaling as a percent, so
        // a zxv result of 100 becomes 1500, and 750 at Scaling 50.
        float scale = 15;
        float height = converter.zxv(size.Height, PrintUnits.Point) * scale;
        float width = converter.zxv(size.Width, PrintUnits.Point) * scale;
        range.ckt((int)(width / 100f * pictureWatermark.Scaling));
        range.ckv((int)(height / 100f * pictureWatermark.Scaling));

        range.ckb(NextPictureId);
        record.ShapeAtom.Instance(NextPictureId);
        NextPictureId++;
        record.IsHidden = true;
        return record;
    }

    /// <summary>
    /// Returns the picture's own width and height.
    /// </summary>
    private SizeF GetWatermarkSize(PictureWatermark watermark, float maxWidth, PrintUnitConverter converter)
    {
        float height = watermark.WordPicture.Height;
        float width = watermark.WordPicture.Width;
        return new SizeF(width, height);
    }

    private void PrepareWatermarkPicture(PictureWatermark watermark, PictureShape3 record)
    {
        // The original blip index is kept only when Sections().uhk finds it; otherwise it becomes
        // -1 before being set on the record.
        if (watermark.OriginalPib != -1)
        {
            bool found = Sections().uhk(watermark.OriginalPib);
            watermark.OriginalPib = found ? watermark.OriginalPib : -1;
        }
        record.AddPictureWatermark(GetHeaderIndex(), watermark);
        record.SetBlipIndex(watermark.OriginalPib);
    }

    /// <summary>
    /// Requires this writer to be a HeaderFooterText. Odd headers map to 2, first-page headers to
    /// 1, and every other kind to 3.
    /// </summary>
    private int GetHeaderIndex()
    {
        HeaderType kind = (this as HeaderFooterText).HeaderKind();
        if (kind == HeaderType.OddHeader)
        {
            return 2;
        }
        if (kind == HeaderType.FirstPageHeader)
        {
            return 1;
        }
        return 3;
    }
}
