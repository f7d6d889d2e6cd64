/// <summary>
/// Writes a document's text stream into the compound output one run at a time, and records
/// character and paragraph formats, fields, bookmarks, tables and drawing objects alongside it.
/// Each write goes through WriteCharBytes or WriteTextChunk into Output.dus(). It then goes through
/// WriteCharacterFormat, and for paragraph-ending marks through WriteParagraphFormat, and reports
/// its character count to OnCharactersWritten. Pictures, form field data and field data go into the
/// separate Output.duu() stream, and MainCache.Ordinal is pointed at their offset before the mark
/// character is written. Fields open and close through a stack of pending FieldCode entries, while
/// ShapeId, PictureId and textBoxIdentifier are counters shared by the drawing methods. Initialize
/// must run before any writing, since the caches and Formats start out null.
/// </summary>
[System.CLSCompliant(false)]
internal abstract class PictureWriterBase : ChunkSink
{
    /// <summary>
    /// Source of both streams written here: dus() receives the text bytes and duu() receives
    /// picture, form field and field data.
    /// </summary>
    public CompoundFile3 Output;
    /// <summary>
    /// Gives access to the page builder (drawings, bookmarks, recorded field codes), the layout
    /// builder that records formats, the chunk writer for picture data and the style cache that
    /// supplies the text encoding.
    /// </summary>
    public DocumentPipeline Context;
    /// <summary>
    /// Style sheet used for the range check in SetStyleIndex and for building both format caches;
    /// Initialize creates one only when none was set.
    /// </summary>
    protected StyleSheet2 TableStore;
    /// <summary>
    /// Data stream offset most recently used for a picture, text box or object; it is set before
    /// the data is written and is sometimes overwritten with tsz's return value.
    /// </summary>
    protected int ImageOffset;
    /// <summary>
    /// Character format applied to ordinary text and to most marks; its Ordinal, Visible and other
    /// flags are set just before a mark is written and reset afterwards.
    /// </summary>
    protected CellFormat3 MainCache;
    /// <summary>
    /// Paragraph and table state read by WriteParagraphFormat and toggled around table marks in
    /// WriteCellEnd, WriteRowEnd and WriteChunk.
    /// </summary>
    protected BitWriter Formats;
    /// <summary>
    /// Character format used instead of MainCache for the '\r' and '\a' marks in WriteSpecialChar.
    /// </summary>
    protected CellFormat3 BackupCache;
    /// <summary>
    /// Created lazily by GetListStyleWriter.
    /// </summary>
    protected ListStyleWriter CharFormatterCache;
    /// <summary>
    /// Cells counted in the current top-level row: each TableCell mark adds one, and the TableRow
    /// mark uses the count for the row's layout and then resets it to zero.
    /// </summary>
    private int cellCount;
    /// <summary>
    /// Current paragraph style, stamped into every paragraph format record.
    /// </summary>
    private int styleIndex;
    /// <summary>
    /// Next id for text boxes and text watermarks; it starts at 3026 in Initialize and is
    /// incremented each time one is registered.
    /// </summary>
    protected int ShapeId;
    /// <summary>
    /// Next id for picture shapes and picture watermarks; it starts at 17000 and is incremented
    /// each time a picture shape is created or reused.
    /// </summary>
    protected int PictureId;
    /// <summary>
    /// Grows by 65536 on each NextTextBoxIdentifier call and is also advanced by AssignTextBoxIds
    /// through a ref argument.
    /// </summary>
    private int textBoxIdentifier;
    /// <summary>
    /// Reset to zero before each group's text box ids are assigned, then passed by ref so the group
    /// can advance it.
    /// </summary>
    protected int TextBoxOffset;
    /// <summary>
    /// Stream offset where this part's text starts; GetCharacterPosition measures from here.
    /// </summary>
    protected int StartPosition;
    /// <summary>
    /// Created lazily by GetWriter.
    /// </summary>
    protected System.IO.BinaryWriter Writer;
    /// <summary>
    /// Subdocument under which field codes and shape positions are recorded.
    /// </summary>
    protected WelriTec.Core.WordSubdocument Subdocument;
    /// <summary>
    /// Called after each write with the number of characters just added: the text length for a
    /// chunk, or one for each single mark.
    /// </summary>
    protected abstract void OnCharactersWritten(int count);

    public StyleSheet2 GetStyleSheet()
    {
        return TableStore;
    }

    public int GetStyleIndex()
    {
        return styleIndex;
    }

    /// <summary>
    /// Setting the current value returns early without the range check. Otherwise the value must
    /// lie between 0 and the style count minus one: with five styles, 0 through 4 are accepted and
    /// 5 throws, with the highest valid index placed in the message.
    /// </summary>
    public void SetStyleIndex(int value)
    {
        if (styleIndex == value)
        {
            return;
        }

        if (value < 0 || value > TableStore.GetStyleCount() - 1)
        {
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b(
                            "", 17), string.Format(
                            Spire.CompoundFile.Doc.ClipboardData.b("", 17), (object)(TableStore.GetStyleCount() - 1)));
        }

        styleIndex = value;
    }

    public CellFormat3 GetMainFormat()
    {
        return MainCache;
    }

    public void SetMainFormat(CellFormat3 value)
    {
        MainCache = value;
    }

    public BitWriter GetFormats()
    {
        return Formats;
    }

    public void SetFormats(BitWriter value)
    {
        Formats = value;
    }

    public CellFormat3 GetBackupFormat()
    {
        return BackupCache;
    }

    public void SetBackupFormat(CellFormat3 value)
    {
        BackupCache = value;
    }

    /// <summary>
    /// Builds the writer once, from the Formats present at the first call; a later SetFormats does
    /// not replace it.
    /// </summary>
    public ListStyleWriter GetListStyleWriter()
    {
        if (CharFormatterCache == null)
        {
            CharFormatterCache = new ListStyleWriter(Context.GetPageBuilder().fez(), Formats);
        }

        return CharFormatterCache;
    }

    /// <summary>
    /// Drawings are stored in the page builder rather than here, so every call reads the shared
    /// instance.
    /// </summary>
    public DocumentDrawings GetDrawings()
    {
        return Context.GetPageBuilder().ffc();
    }

    /// <summary>
    /// Replaces the shared instance held by the page builder.
    /// </summary>
    public void SetDrawings(DocumentDrawings value)
    {
        Context.GetPageBuilder().feo(value);
    }

    public CompoundFile3 GetOutput()
    {
        return Output;
    }

    /// <summary>
    /// The BinaryWriter is created on the first call over the text stream, using the style cache's
    /// encoding; later calls return the same writer.
    /// </summary>
    public System.IO.BinaryWriter GetWriter()
    {
        if (Writer == null)
        {
            Writer = new System.IO.BinaryWriter(Output.dus(), Context.GetStyleCache().omq());
        }

        return Writer;
    }

    /// <summary>
    /// Each call adds 65536 and returns the new total, so from zero the calls return 65536, 131072,
    /// 196608.
    /// </summary>
    internal int NextTextBoxIdentifier()
    {
        textBoxIdentifier += 65536;
        return textBoxIdentifier;
    }

    /// <summary>
    /// Normalises the text, then splits it into pieces and writes each piece as a character run
    /// with a '\r' mark between neighbours and none after the last; three pieces produce two marks.
    /// The original flag states are captured first so they can be restored at the end.
    /// </summary>
    public virtual void WriteText(string text)
    {
        int stringKey = 4;
        bool mainEnabled = GetMainFormat().IsEnabled;
        bool formatsFlag = GetFormats().mhl();
        bool backupEnabled = GetBackupFormat().IsEnabled;
        bool savedFlag = GetFormats().mir();
        bool firstMarker = GetFormats().miz();
        bool secondMarker = GetFormats().mja();
        text = text.Replace(Spire.CompoundFile.Doc.ClipboardData.b(
                        "", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        text = text.Replace('\n', '\r');
        string[] lines = text.Split(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey).ToCharArray());
        int count = lines.Length;

        // With more than one piece, both format caches and the Formats flag set through mhm are
        // forced on for the whole write. The values 9291 and 9292 are passed to mgj().vhc when the
        // matching marker flags were set at entry.
        if (count > 1)
        {
            GetMainFormat().IsEnabled = true;
            GetFormats().mhm(true);
            GetBackupFormat().IsEnabled = true;
            if (firstMarker)
            {
                GetFormats().mgj().vhc(9291);
            }

            if (secondMarker)
            {
                GetFormats().mgj().vhc(9292);
            }
        }

        for (int i = 0; i < count; i++)
        {
            WriteTextChunk(lines[i]);
            if (i < count - 1)
            {
                WriteSpecialChar('\r');
            }
        }

        // After a multi-piece write, MainCache entries are cleared through vhh when the cache had
        // been disabled, and the marker flags captured at entry are set again through mgp and mgl.
        if (count > 1)
        {
            if (!mainEnabled)
            {
                GetMainFormat().Entries.vhh();
            }

            if (firstMarker)
            {
                GetFormats().mgp(true);
            }

            if (secondMarker)
            {
                GetFormats().mgl(true);
            }
        }

        // Restores the enabled states captured at entry; the mis flag is set back only when it was
        // true, so a false entry value leaves whatever the writes set.
        GetMainFormat().IsEnabled = mainEnabled;
        GetFormats().mhm(formatsFlag);
        GetBackupFormat().IsEnabled = backupEnabled;
        if (savedFlag)
        {
            GetFormats().mis(savedFlag);
        }
    }

    /// <summary>
    /// Writes the text as a single run with no newline handling or splitting, as the field methods
    /// do for field codes.
    /// </summary>
    public virtual void WriteRawText(string text)
    {
        bool savedFlag = GetFormats().mir();
        WriteTextChunk(text);
        if (!GetMainFormat().IsEnabled)
        {
            GetMainFormat().Entries.vhh();
        }

        if (savedFlag)
        {
            GetFormats().mis(savedFlag);
        }
    }

    /// <summary>
    /// Level 1 cells end with the ordinary TableCell mark. Deeper levels set the nesting level with
    /// mgx and write a row mark instead, whose character format comes from MainCache rather than
    /// BackupCache.
    /// </summary>
    public void WriteCellEnd(int level)
    {
        if (level == 1)
        {
            WriteChunk(WelriTec.Core.WordChunkType.TableCell);
            return;
        }

        GetFormats().mis(true);
        GetFormats().mgx(level);
        GetFormats().mgp(true);
        WriteRowMark();
    }

    /// <summary>
    /// Level 1 stores the cell count first so that the TableRow chunk builds its layout from it;
    /// WriteRowEnd(1, 3) yields a TableLayout of 3 cells. Deeper levels create a layout and list
    /// state only when Formats lacks them, write a row mark with the level set, and clear mis again
    /// afterwards.
    /// </summary>
    public void WriteRowEnd(int level, int cells)
    {
        if (level == 1)
        {
            cellCount = cells;
            WriteChunk(WelriTec.Core.WordChunkType.TableRow);
            return;
        }

        if (!GetFormats().mjw())
        {
            GetFormats().mgi(CreateTableLayout(cells));
        }

        if (!GetFormats().mjx())
        {
            GetFormats().mgm(CreateListState());
        }

        GetFormats().mis(true);
        GetFormats().mgx(level);
        GetFormats().mgp(true);
        GetFormats().mgl(true);
        WriteRowMark();
        GetFormats().mis(false);
    }

    /// <summary>
    /// Maps each chunk type to one control character and writes it through WriteSpecialChar; Text,
    /// SectionEnd, ColumnBreak and DocumentEnd write nothing. Marks that refer to other data are
    /// written with MainCache.Visible set and cleared straight after, so only that one character
    /// carries the flag.
    /// </summary>
    public virtual void WriteChunk(WelriTec.Core.WordChunkType chunkType)
    {
        switch (chunkType)
        {
            case WelriTec.Core.WordChunkType.Text:
                return;
            case WelriTec.Core.WordChunkType.ParagraphEnd:
                WriteSpecialChar('\r');
                return;
            case WelriTec.Core.WordChunkType.SectionEnd:
                return;
            case WelriTec.Core.WordChunkType.PageBreak:
                WriteSpecialChar('\u000C');
                return;
            case WelriTec.Core.WordChunkType.ColumnBreak:
                return;
            case WelriTec.Core.WordChunkType.DocumentEnd:
                return;
            case WelriTec.Core.WordChunkType.Image:
                WriteSpecialChar('\u0001');
                return;
            case WelriTec.Core.WordChunkType.Shape:
                // Ordinal is set to zero before the shape mark so that the mark does not carry an
                // offset left over from an earlier picture.
                GetMainFormat().Ordinal = 0;
                GetMainFormat().Visible = true;
                WriteSpecialChar('\b');
                GetMainFormat().Visible = false;
                return;
            case WelriTec.Core.WordChunkType.Table:
                WriteSpecialChar('\u0007');
                return;
            case WelriTec.Core.WordChunkType.TableRow:
                if (!GetFormats().mjw())
                {
                    GetFormats().mgi(CreateTableLayout());
                }

                if (!GetFormats().mjx())
                {
                    GetFormats().mgm(CreateListState());
                }

                GetFormats().mis(true);
                GetFormats().mgm(true);
                WriteSpecialChar('\u0007');
                GetFormats().mis(false);
                cellCount = 0;
                return;
            case WelriTec.Core.WordChunkType.TableCell:
                // Cell marks count toward the layout of the next row mark.
                GetFormats().mis(true);
                WriteSpecialChar('\u0007');
                cellCount++;
                return;
            case WelriTec.Core.WordChunkType.Footnote:
                GetMainFormat().Visible = true;
                WriteSpecialChar('\u0002');
                GetMainFormat().Visible = false;
                return;
            case WelriTec.Core.WordChunkType.FieldBeginMark:
                GetMainFormat().Visible = true;
                WriteSpecialChar('\u0013');
                GetMainFormat().Visible = false;
                return;
            case WelriTec.Core.WordChunkType.FieldSeparator:
                GetMainFormat().Visible = true;
                WriteSpecialChar('\u0014');
                GetMainFormat().Visible = false;
                return;
            case WelriTec.Core.WordChunkType.FieldEndMark:
                GetMainFormat().Visible = true;
                WriteSpecialChar('\u0015');
                GetMainFormat().Visible = false;
                return;
            case WelriTec.Core.WordChunkType.Tab:
                WriteSpecialChar('\t');
                return;
            case WelriTec.Core.WordChunkType.Annotation:
                GetMainFormat().Visible = true;
                WriteSpecialChar('\u0005');
                GetMainFormat().Visible = false;
                return;
            case WelriTec.Core.WordChunkType.LineBreak:
                WriteSpecialChar('\v');
                return;
            case WelriTec.Core.WordChunkType.Symbol:
                GetMainFormat().Visible = true;
                WriteSpecialChar('(');
                GetMainFormat().Visible = false;
                return;
        }
    }

    public TableLayout CreateTableLayout()
    {
        // Layout sized by the cells counted since the last row mark.
        return new TableLayout(cellCount);
    }

    public TableLayout CreateTableLayout(int cells)
    {
        return new TableLayout(cells);
    }

    public ListState CreateListState()
    {
        return new ListState();
    }

    /// <summary>
    /// Position is taken before each mark is written, because writing advances the stream and the
    /// recorded FieldCode must point at the mark itself. The begin mark and code text are written
    /// with MainCache enabled, and a separator follows only when asked. A pending end entry whose
    /// IsLocked value equals hasSeparator is then pushed for EndField to complete.
    /// </summary>
    public void StartField(string code, bool hasSeparator)
    {
        if (code == null || code.Length == 0)
        {
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b(
                            "", 3));
        }

        bool mainEnabled = GetMainFormat().IsEnabled;
        GetMainFormat().IsEnabled = true;
        int position = GetCharacterPosition();
        FieldCode begin = WriteFieldBegin(FieldTypeNames.eem(code));
        AddFieldCode(begin, position);
        WriteRawText(code);
        GetMainFormat().IsEnabled = mainEnabled;

        if (hasSeparator)
        {
            position = GetCharacterPosition();
            FieldCode separator = WriteFieldSeparatorMark();
            AddFieldCode(separator, position);
        }

        FieldCode pending = new FieldCode();
        pending.IsLocked(hasSeparator);
        fieldStack.Push(pending);
    }

    /// <summary>
    /// Follows the same sequence as the string overload but uses the field's own type; an unknown
    /// type records the source field type instead. The code gets a suffix appended unless it
    /// already ends with it, the next sibling is a merge field, or the field has its own code. Ref,
    /// PageRef and NoteRef fields also write a data block after the code. The pending end entry
    /// always gets IsLocked true, and HasResult taken from the field's IsLocked.
    /// </summary>
    public void StartField(string code, WelriTec.Fields.Field field, bool hasSeparator)
    {
        int stringKey = 0;
        if (code == null || code.Length == 0)
        {
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b(
                            "", stringKey));
        }

        bool mainEnabled = GetMainFormat().IsEnabled;
        GetMainFormat().IsEnabled = true;
        int position = GetCharacterPosition();
        FieldCode begin = WriteFieldBegin(field.Type);
        if (field.Type == WelriTec.FieldType.FieldUnknown)
        {
            begin.FieldKind((WelriTec.FieldType)field.SourceFieldType);
        }

        AddFieldCode(begin, position);

        if (!code.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey))
            && !(field.NextSibling is WelriTec.Fields.MergeField)
            && string.IsNullOrEmpty(field.Code))
        {
            code = code + Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
        }

        WriteRawText(code);

        if (field.Type == WelriTec.FieldType.FieldRef
            || field.Type == WelriTec.FieldType.FieldPageRef
            || field.Type == WelriTec.FieldType.FieldNoteRef)
        {
            WriteFieldData(field);
        }

        GetMainFormat().IsEnabled = mainEnabled;

        if (hasSeparator)
        {
            position = GetCharacterPosition();
            FieldCode separator = WriteFieldSeparatorMark();
            AddFieldCode(separator, position);
        }

        FieldCode pending = new FieldCode();
        pending.IsLocked(true);
        pending.HasResult(field.IsLocked);
        fieldStack.Push(pending);
    }

    /// <summary>
    /// Records a separator for the innermost open field at the current position.
    /// </summary>
    public void WriteFieldSeparator()
    {
        int position = GetCharacterPosition();
        FieldCode separator = WriteFieldSeparatorMark();
        AddFieldCode(separator, position);
    }

    public bool EndField()
    {
        if (fieldStack.Count > 0)
        {
            FieldCode field = fieldStack.Pop();
            field.RawType((byte)21);
            field.IsComputed(fieldStack.Count != 0);
            int position = GetCharacterPosition();
            AddFieldCode(field, position);
            WriteFieldEndMark();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes begin and end marks around the text but records no FieldCode and pushes nothing, so
    /// EndField plays no part here.
    /// </summary>
    public void WriteSimpleField(string text)
    {
        bool mainEnabled = GetMainFormat().IsEnabled;
        GetMainFormat().IsEnabled = true;
        WriteChunk(WelriTec.Core.WordChunkType.FieldBeginMark);
        WriteRawText(text);
        WriteChunk(WelriTec.Core.WordChunkType.FieldEndMark);
        GetMainFormat().Entries.vhh();
        GetMainFormat().IsEnabled = mainEnabled;
    }

    public void WriteField(string code, string result)
    {
        // A separator is written only when there is a result.
        if (result != null)
        {
            StartField(code, true);
        }
        else
        {
            StartField(code, false);
        }

        WriteText(result);
        EndField();
    }

    /// <summary>
    /// Follows StartField's sequence, except that the form field's data is saved into the data
    /// stream and an Image mark pointing at that offset through Ordinal is written after the code.
    /// The pending end entry is locked for text inputs or when Flags is 1. No separator is written
    /// here.
    /// </summary>
    public void StartFormField(string code, FormField2 formField)
    {
        bool mainEnabled;
        bool isLocked;
        if (code == null || code.Length == 0)
        {
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b(
                            "", 13));
        }

        mainEnabled = GetMainFormat().IsEnabled;
        GetMainFormat().IsEnabled = true;
        isLocked = false;
        if (formField != null)
        {
            isLocked = (formField.FormType == WelriTec.Documents.FormFieldType.TextInput);
            if (formField.Flags == 1)
            {
                isLocked = true;
            }
        }

        int position = GetCharacterPosition();
        FieldCode begin = WriteFieldBegin(FieldTypeNames.eem(code));
        AddFieldCode(begin, position);
        WriteRawText(code);
        GetMainFormat().IsEnabled = false;
        // The offset is read before Save so that Ordinal points at the start of the saved data.
        int dataOffset = (int)Output.duu().Position;

        if (formField != null)
        {
            formField.Save(Output.duu());
            GetMainFormat().Distributed = true;
            GetMainFormat().Ordinal = dataOffset;
            GetMainFormat().Linked = true;
            GetMainFormat().Visible = true;
            WriteChunk(WelriTec.Core.WordChunkType.Image);
            GetMainFormat().IsEnabled = true;
        }

        GetMainFormat().IsEnabled = mainEnabled;
        FieldCode pending = new FieldCode();
        pending.IsLocked(isLocked);
        fieldStack.Push(pending);
    }

    /// <summary>
    /// Builds the field code from a format string filled with the switch text and the target;
    /// omitSwitch substitutes an empty switch.
    /// </summary>
    public void WriteLinkField(string text, string target, bool omitSwitch)
    {
        int stringKey = 7;
        string format = Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
        string switchText;
        if (omitSwitch)
        {
            switchText = "";
        }
        else
        {
            switchText = Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
        }

        StartField(string.Format(format, (object)switchText, (object)target), true);
        WriteText(text);
        EndField();
    }

    public void WritePicture(WelriTec.Fields.DocPicture picture)
    {
        // Uses the image's own height and width.
        WritePicture(picture, picture.Image.Height, picture.Image.Width);
    }

    /// <summary>
    /// Pictures without an image write nothing. The offset is taken before tsz writes the picture
    /// data, so MainCache.Ordinal points at the start of that data when the Image mark is written.
    /// </summary>
    public void WritePicture(WelriTec.Fields.DocPicture picture, int height, int width)
    {
        if (!picture.HasImage)
        {
            return;
        }

        ImageOffset = (int)Output.duu().Position;
        GetMainFormat().Ordinal = ImageOffset;
        GetMainFormat().Visible = true;
        Context.GetChunkWriter().tsz(picture, height, width);
        WriteChunk(WelriTec.Core.WordChunkType.Image);
        GetMainFormat().Visible = false;
    }

    /// <summary>
    /// Position is captured before the shape mark so the shape is anchored at it. When picture.aea
    /// is set, the drawings are scanned for a container whose blip holds the same ImageRecord
    /// object, and a match reuses that key as the id. The scan stops at the first entry that is not
    /// a ShapeContainer. It also stops without reuse in the header/footer case with no Escher data,
    /// so a new shape is registered instead.
    /// </summary>
    public void WriteShapePicture(WelriTec.Fields.DocPicture picture, WatermarkSettings settings)
    {
        bool written = false;
        int position = GetCharacterPosition();
        WriteChunk(WelriTec.Core.WordChunkType.Shape);
        ShapeContainer existing = null;
        if (GetDrawings().mew().ContainsKey(settings.hoj()))
        {
            existing = GetDrawings().mew()[settings.hoj()] as ShapeContainer;
        }

        // Keys are copied into an array so the scan indexes a fixed snapshot.
        int[] keys = new int[GetDrawings().mew().Count];
        GetDrawings().mew().Keys.CopyTo(keys, 0);

        if (picture.aea)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (!(GetDrawings().mew()[keys[i]] is ShapeContainer))
                {
                    written = false;
                    break;
                }

                ShapeContainer shape = GetDrawings().mew()[keys[i]] as ShapeContainer;
                if (shape.GetImageBlip() == null
                    || (object)shape.GetImageBlip().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971() != (object)picture.ImageRecord)
                {
                    continue;
                }

                if (picture.Document != null
                    && picture.Document.Escher == null
                    && Subdocument == WelriTec.Core.WordSubdocument.HeaderFooter
                    && picture.aea)
                {
                    break;
                }

                settings.hok(keys[i]);
                Context.GetPageBuilder().fei().iow((ShapeProperties2)settings, Subdocument, position);
                written = true;
                break;
            }
        }

        // With WatermarkSettings, AssignShapeId takes PictureId, and RegisterPictureShape then
        // advances PictureId.
        if (!written)
        {
            AssignShapeId(settings);
            RegisterPictureShape(picture, existing, settings);
            Context.GetPageBuilder().fei().iow((ShapeProperties2)settings, Subdocument, position);
        }
    }

    /// <summary>
    /// An existing shape under the format's id is reused when its options record has tui();
    /// otherwise a new text box is registered. A missing shape with inline wrapping takes the
    /// inline path instead. Returns the id stored in the format.
    /// </summary>
    public int WriteTextBox(WelriTec.Formatting.TextBoxFormat format)
    {
        ShapeContainer shape = null;
        if (GetDrawings().mew().ContainsKey(format.TextBoxShapeID))
        {
            shape = GetDrawings().mew()[format.TextBoxShapeID] as ShapeContainer;
        }

        if (shape == null && format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
        {
            return WriteInlineTextBox(format);
        }

        if (shape != null && shape.GetOptionsRecord().tui() != null)
        {
            ReuseTextBoxShape(shape, format);
        }
        else
        {
            RegisterTextBox(format);
        }

        int position = GetCharacterPosition();
        ShapeProperties2 properties = new ShapeProperties2();
        ShapeFormatHelper.uoe(properties, format);
        Context.GetPageBuilder().fei().iow(properties, Subdocument, position);
        WriteChunk(WelriTec.Core.WordChunkType.Shape);
        return format.TextBoxShapeID;
    }

    /// <summary>
    /// The id is taken from ShapeId before the properties are built and the box is registered, so
    /// both share it; RegisterTextBox then advances ShapeId. The shape is written inside a field
    /// with a separator: first the properties and Shape mark, then the text box data from tsz with
    /// an Image mark at the data offset, then the field end.
    /// </summary>
    public int WriteInlineTextBox(WelriTec.Formatting.TextBoxFormat format)
    {
        ShapeProperties2 properties;
        int position;
        format.TextBoxShapeID = ShapeId;
        properties = new ShapeProperties2();
        ShapeFormatHelper.uoe(properties, format);
        RegisterTextBox(format);
        StartField(Spire.CompoundFile.Doc.ClipboardData.b(
                        "", 16), true);
        position = GetCharacterPosition();
        properties.hov(0);
        properties.hpd(true);
        properties.hov(WelriTec.Documents.TextWrappingStyle.InFrontOfText);
        Context.GetPageBuilder().fei().iow(properties, Subdocument, position);
        WriteChunk(WelriTec.Core.WordChunkType.Shape);
        ImageOffset = (int)Output.duu().Position;
        GetMainFormat().Ordinal = ImageOffset;
        GetMainFormat().Visible = true;
        ImageOffset = Context.GetChunkWriter().tsz(format);
        WriteChunk(WelriTec.Core.WordChunkType.Image);
        GetMainFormat().Visible = false;
        EndField();
        return format.TextBoxShapeID;
    }

    /// <summary>
    /// When the drawings already hold a group for the shape's id, its text boxes get ids from the
    /// shared counters through ref arguments. The shape's format then takes the id found in the
    /// group before mfa receives the group. Either way the shape is anchored at the current
    /// position.
    /// </summary>
    public void WriteShape(ShapeItem shape)
    {
        if (GetDrawings().mew().ContainsKey(shape.GetFormat().hoj()))
        {
            ShapeGroup2 group = GetDrawings().mew()[shape.GetFormat().hoj()];
            WelriTec.Collections.TextBoxItemCollection textBoxes = shape.GetTextBoxes();
            TextBoxOffset = 0;
            if (textBoxes.Count > 0)
            {
                group.AssignTextBoxIds(textBoxes, ref ShapeId, ref PictureId, ref textBoxIdentifier, ref TextBoxOffset);
            }

            int shapeId = group.FindShapeId();
            shape.GetFormat().hok(shapeId);
            GetDrawings().mfa(group);
        }

        int position = GetCharacterPosition();
        Context.GetPageBuilder().fei().iow(shape.GetFormat(), Subdocument, position);
        WriteChunk(WelriTec.Core.WordChunkType.Shape);
    }

    /// <summary>
    /// An object with a stored offset (vno true and vnp not -1) reuses that offset and sets
    /// HasFormula; otherwise its data is written at the current data offset. If tsz returns the
    /// starting offset, the stream is moved forward one byte so the next data does not start at the
    /// offset just recorded.
    /// </summary>
    public void WriteObject(FieldSeparatorNode node)
    {
        if (node.vno() && node.vnp() != -1)
        {
            GetMainFormat().Ordinal = node.vnp();
            GetMainFormat().HasFormula = true;
        }
        else
        {
            int offset = (int)Output.duu().Position;
            ImageOffset = offset;
            GetMainFormat().Ordinal = ImageOffset;
            ImageOffset = Context.GetChunkWriter().tsz(node);
            if (offset == ImageOffset)
            {
                Output.duu().Position += 1;
            }
        }

        GetMainFormat().Visible = true;
        WriteChunk(WelriTec.Core.WordChunkType.Image);
    }

    /// <summary>
    /// The start position is recorded for every bookmark. Column bounds are stored only when
    /// ColumnLast is 0 or more and the name is found, and the last column is stored plus one, so
    /// columns 1 to 2 are stored as 1 and 3.
    /// </summary>
    public void StartBookmark(string name, WelriTec.BookmarkStart bookmark)
    {
        Context.GetPageBuilder().few().eig(name);
        int position = GetCharacterPosition();
        Context.GetPageBuilder().fex().mlt(position);
        int index = Context.GetPageBuilder().few().eif(name);
        if (bookmark.ColumnLast <= -1 || index == -1)
        {
            return;
        }

        BookmarkRange ranges = Context.GetPageBuilder().fex();
        ranges.mlp(index, true);
        ranges.mlp(index, bookmark.ColumnFirst);
        ranges.mlo(index, (bookmark.ColumnLast + 1));
    }

    /// <summary>
    /// An unknown name is ignored; otherwise the end position is stored at the bookmark's index.
    /// </summary>
    public void EndBookmark(string name)
    {
        int index = Context.GetPageBuilder().few().eif(name);
        if (index == -1)
        {
            return;
        }

        int position = GetCharacterPosition();
        Context.GetPageBuilder().fex().mls(index, position);
    }

    /// <summary>
    /// Text watermarks get a text shape and other types a picture shape. The container is
    /// registered under HeaderFooter whatever this part's Subdocument is, while the anchor position
    /// is recorded under Subdocument.
    /// </summary>
    public void WriteWatermark(WelriTec.WatermarkBase watermark, UnitConverter3 converter, float maxWidth)
    {
        ShapeProperties2 properties = CreateWatermarkShapeProperties();
        ShapeContainer shape = new ShapeContainer(watermark.Document);
        if (watermark.Type != WelriTec.Documents.WatermarkType.TextWatermark)
        {
            shape = CreatePictureWatermarkShape(watermark, properties, converter, maxWidth);
        }
        else
        {
            shape = CreateTextWatermarkShape(watermark, properties, converter);
        }

        GetDrawings().mey(WelriTec.Core.WordSubdocument.HeaderFooter, (DrawingGroupRecord2)shape);
        int position = GetCharacterPosition();
        Context.GetPageBuilder().fei().iow(properties, Subdocument, position);
        WriteChunk(WelriTec.Core.WordChunkType.Shape);
    }

    /// <summary>
    /// Open fields with the innermost on top; StartField and StartFormField push, EndField pops.
    /// </summary>
    private System.Collections.Generic.Stack<FieldCode> fieldStack = new System.Collections.Generic.Stack
            <FieldCode>();

    /// <summary>
    /// Neither constructor calls Initialize.
    /// </summary>
    public PictureWriterBase(CompoundFile3 output)
    {
        Output = output;
    }

    protected PictureWriterBase()
    {
    }

    /// <summary>
    /// Sets the starting ids, creates a style sheet only when none is set, and builds fresh caches
    /// and Formats over it; the style index starts at the sheet's default.
    /// </summary>
    protected virtual void Initialize()
    {
        ShapeId = 3026;
        PictureId = 17000;
        if (TableStore == null)
        {
            TableStore = new StyleSheet2(true);
        }

        MainCache = new CellFormat3(TableStore);
        BackupCache = new CellFormat3(TableStore);
        Formats = new BitWriter();
        styleIndex = TableStore.GetDefaultStyleIndex();
    }

    /// <summary>
    /// Null or empty text writes nothing and reports no characters. The MainCache format is
    /// recorded after the bytes are written, at the stream position where they end.
    /// </summary>
    protected void WriteTextChunk(string text)
    {
        if (text == null || text == string.Empty)
        {
            return;
        }

        byte[] bytes = Context.GetStyleCache().omq().GetBytes(text);
        Output.dus().Write(bytes, 0, bytes.Length);
        WriteCharacterFormat(false);
        OnCharactersWritten(text.Length);
    }

    /// <summary>
    /// Records the format from BackupCache or MainCache at the current text offset.
    /// </summary>
    protected void WriteCharacterFormat(bool useBackup)
    {
        SprmCollection2 properties;
        if (useBackup)
        {
            properties = BackupCache.RecordGroup2();
        }
        else
        {
            properties = MainCache.RecordGroup2();
        }

        Context.GetLayoutBuilder().pet((uint)Output.dus().Position, properties);
    }

    /// <summary>
    /// Builds a paragraph record from Formats and stamps the current style index through the
    /// underscore-named setter. When the source has an entry at key 17920, the index is also set
    /// through mkk. The record is stored with the text offset and the data stream.
    /// </summary>
    protected void WriteParagraphFormat()
    {
        System.IO.MemoryStream stream = Output.dus();
        FormatSource source = Formats.mgk();
        RecordChunk chunk = new RecordChunk(Formats.mkd());
        if (source.mki()[17920] != null)
        {
            chunk.mkk((ushort)GetStyleIndex());
        }

        chunk.__n5feceb66ffc86f38d952786c((ushort)GetStyleIndex());
        Context.GetLayoutBuilder().pet((uint)stream.Position, chunk, Output.duu());
    }

    /// <summary>
    /// Encodes one character with the style cache's encoding and appends it, recording no format.
    /// </summary>
    protected void WriteCharBytes(char value)
    {
        System.IO.MemoryStream stream = Output.dus();
        byte[] bytes = Context.GetStyleCache().omq().GetBytes(value.ToString());
        stream.Write(bytes, 0, bytes.Length);
    }

    protected void WriteSpecialChar(char value)
    {
        WriteCharBytes(value);
        WriteCharacterFormat((value == '\r') || (value == '\a'));
        if (value == '\r' || value == '\f' || value == '\a')
        {
            WriteParagraphFormat();
        }

        OnCharactersWritten(1);
    }

    /// <summary>
    /// Writes a character with no format record, unlike WriteSpecialChar.
    /// </summary>
    public void WriteChar(char value)
    {
        WriteCharBytes(value);
        OnCharactersWritten(1);
    }

    /// <summary>
    /// Same as WriteSpecialChar('\a'), except that the character format comes from MainCache.
    /// </summary>
    protected void WriteRowMark()
    {
        WriteCharBytes('\a');
        WriteCharacterFormat(false);
        WriteParagraphFormat();
        OnCharactersWritten(1);
    }

    /// <summary>
    /// Converts a byte offset into a character index by dividing by oms(): with StartPosition 100,
    /// the stream at 120 and oms() returning 2, the result is 10.
    /// </summary>
    internal virtual int GetCharacterPosition()
    {
        int offset = (int)(Output.dus().Position - StartPosition);
        return (offset / Context.GetStyleCache().oms());
    }

    /// <summary>
    /// Watermark settings take PictureId and anything else takes ShapeId; neither counter changes
    /// here.
    /// </summary>
    private void AssignShapeId(PictureSettingsBase settings)
    {
        if (settings is WatermarkSettings)
        {
            settings.hok(PictureId);
            return;
        }

        settings.hok(ShapeId);
    }

    protected FieldCode WriteFieldBegin(WelriTec.FieldType fieldType)
    {
        FieldCode field = new FieldCode();
        field.RawType((byte)19);
        if (fieldType != WelriTec.FieldType.FieldShape)
        {
            field.FieldKind(fieldType);
        }
        else
        {
            field.FieldKind((WelriTec.FieldType)2);
        }

        WriteChunk(WelriTec.Core.WordChunkType.FieldBeginMark);
        return field;
    }

    protected FieldCode WriteFieldSeparatorMark()
    {
        FieldCode field = new FieldCode();
        field.RawType((byte)20);
        field.IsComputed(fieldStack.Count > 1);
        WriteChunk(WelriTec.Core.WordChunkType.FieldSeparator);
        return field;
    }

    protected void WriteFieldEndMark()
    {
        WriteChunk(WelriTec.Core.WordChunkType.FieldEndMark);
    }

    /// <summary>
    /// Writes a binary block into the data stream and points an Image mark at it, with MainCache
    /// disabled during setup. The block is 29 bytes plus two per character of the value plus two
    /// more, so a value "abc" gives 37 bytes, with byte 25 set to 4 and the UTF-16 text copied from
    /// byte 29. A header parsed from space-separated hex numbers is copied from byte 1.
    /// </summary>
    protected void WriteFieldData(WelriTec.Fields.Field field)
    {
        int stringKey = 13;
        GetMainFormat().IsEnabled = false;
        int offset = (int)Output.duu().Position;
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(Output.duu());
        ElementNode node = new ElementNode();
        node.pyt = 29 + (field.Value.Length + 1) * 2 + node.pyu;
        node.qah(Output.duu());
        byte[] data = new byte[(node.pyt - node.pyu)];
        data[0] = System.Convert.ToByte(8);
        string header = Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
        string[] parts = header.Split(new char[] { ' ' });
        byte[] headerBytes = new byte[parts.Length];
        for (int i = 0; i < headerBytes.Length; i++)
        {
            int value = int.Parse(parts[i], System.Globalization.NumberStyles.HexNumber);
            headerBytes[i] = System.Convert.ToByte(value.ToString());
        }

        headerBytes.CopyTo(data, 1);
        data[17] = System.Convert.ToByte(2u);
        data[21] = System.Convert.ToByte(8);
        data[25] = System.Convert.ToByte(field.Value.Length + 1);
        byte[] valueBytes = System.Text.Encoding.Unicode.GetBytes((field.Value + Spire.CompoundFile.Doc.ClipboardData.b(
                            "", stringKey)).ToCharArray());
        valueBytes.CopyTo(data, 29);
        writer.Write(data);
        GetMainFormat().Distributed = true;
        GetMainFormat().Ordinal = offset;
        GetMainFormat().Linked = true;
        GetMainFormat().Visible = true;
        WriteChunk(WelriTec.Core.WordChunkType.Image);
        GetMainFormat().IsEnabled = true;
    }

    /// <summary>
    /// Records the field code under this part's subdocument at the given character position.
    /// </summary>
    protected void AddFieldCode(FieldCode field, int position)
    {
        Context.GetPageBuilder().ffd().hrb(Subdocument, field, position);
    }

    /// <summary>
    /// Gives the format the current ShapeId and a new identifier, writes a new container into the
    /// drawings, then advances ShapeId so the next box gets the next id.
    /// </summary>
    public void RegisterTextBox(WelriTec.Formatting.TextBoxFormat format)
    {
        format.TextBoxShapeID = ShapeId;
        format.TextBoxIdentificator = (float)NextTextBoxIdentifier();
        ShapeContainer shape = new ShapeContainer(format.Document);
        shape.WriteTextBoxShape(format);
        GetDrawings().mey(Subdocument, (DrawingGroupRecord2)shape);
        ShapeId++;
    }

    /// <summary>
    /// Adds the container under the current ShapeId, lets it assign text box ids from the shared
    /// counters, and writes the format's properties into it. A container without an options record
    /// is left unchanged.
    /// </summary>
    internal void ReuseTextBoxShape(ShapeContainer shape, WelriTec.Formatting.TextBoxFormat format)
    {
        TextBoxOffset = 0;
        if (shape.GetOptionsRecord() == null)
        {
            return;
        }

        TryAddShape(shape.GetShapeRecord().uln(), ShapeId, shape);
        shape.GetOptionsRecord().tui().gfi();
        format.TextBoxShapeID = ShapeId;
        shape.AssignTextBoxIds(null, ref ShapeId, ref PictureId, ref textBoxIdentifier, ref TextBoxOffset);
        format.TextBoxIdentificator = (float)textBoxIdentifier;
        shape.WriteTextBoxProperties(format);
    }

    /// <summary>
    /// A new container is built when there is no reusable blip, when a metafile picture meets
    /// ImageData, when gep() is true, or when the document's atv flag is set. Otherwise the
    /// existing blip is registered again and the container is reused. Both paths advance PictureId
    /// once.
    /// </summary>
    internal void RegisterPictureShape(WelriTec.Fields.DocPicture picture, ShapeContainer shape, WatermarkSettings settings)
    {
        bool createNew = shape == null
            || shape.GetImageBlip() == null
            || (picture.IsMetaFile && shape.GetImageBlip().__n5feceb66ffc86f38d952786c() is ImageData)
            || shape.GetImageBlip().__n5feceb66ffc86f38d952786c().gep()
            || picture.Document.atv;

        if (createNew)
        {
            shape = new ShapeContainer(picture.Document);
            shape.WritePicture(picture, settings);
            PictureId++;
            GetDrawings().mey(Subdocument, (DrawingGroupRecord2)shape);
            return;
        }

        GetDrawings().mey((int)shape.GetOptionsRecord().tuh().gfi(), shape.GetImageBlip());
        ReusePictureShape(shape, settings);
    }

    /// <summary>
    /// Adds the container under the current PictureId, writes that id into its shape record, then
    /// advances PictureId.
    /// </summary>
    internal void ReusePictureShape(ShapeContainer shape, WatermarkSettings settings)
    {
        TryAddShape(shape.GetShapeRecord().uln(), PictureId, shape);
        shape.GetShapeRecord().uma(true);
        shape.GetShapeRecord().ull(PictureId);
        PictureId++;
        shape.WritePictureProperties(settings);
    }

    /// <summary>
    /// If Add throws, for instance because the key is already present, the exception is discarded
    /// and the collection keeps its earlier entry.
    /// </summary>
    private void TryAddShape(int oldId, int newId, ShapeContainer shape)
    {
        try
        {
            GetDrawings().mew().Add(newId, shape);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Defaults are size values of 2000 and 2000, column and paragraph origins, in front of text,
    /// and wrapping on both sides.
    /// </summary>
    private ShapeProperties2 CreateWatermarkShapeProperties()
    {
        ShapeProperties2 properties = new ShapeProperties2();
        properties.hpb(2000);
        properties.hpd(2000);
        properties.hov(WelriTec.Documents.HorizontalOrigin.Column);
        properties.hov(WelriTec.Documents.VerticalOrigin.Paragraph);
        properties.hov(WelriTec.Documents.TextWrappingStyle.InFrontOfText);
        properties.hov(WelriTec.Documents.TextWrappingType.Both);
        return properties;
    }

    /// <summary>
    /// A height of -1 means the size is derived from ShapeSize: a size 20 wide by 10 high gives 134
    /// for height and 277 for width (10 * 13.43 and 20 * 13.88, truncated). Otherwise the stored
    /// pixel sizes are used. The shape takes the current ShapeId, which is then advanced.
    /// </summary>
    private ShapeContainer CreateTextWatermarkShape(WelriTec.WatermarkBase watermark, ShapeProperties2 properties, UnitConverter3 converter)
    {
        WelriTec.TextWatermark textWatermark = watermark as WelriTec.TextWatermark;
        ShapeContainer shape = new ShapeContainer(watermark.Document);
        shape.WriteTextWatermark(GetHeaderIndex(), textWatermark);
        if (textWatermark.ShapeHeightInPixels == -1)
        {
            System.Drawing.SizeF size = textWatermark.ShapeSize;
            properties.hpb((int)(size.Height * 13.43f));
            size = textWatermark.ShapeSize;
            properties.hpd((int)(size.Width * 13.88f));
        }
        else
        {
            properties.hpb(textWatermark.ShapeHeightInPixels);
            properties.hpd(textWatermark.ShapeWidthInPixels);
        }

        properties.hok(ShapeId);
        shape.GetShapeRecord().ull(ShapeId);
        ShapeId++;
        shape.SetIsBackgroundFilled(true);
        return shape;
    }

    /// <summary>
    /// Each dimension is converted by iqy to points, multiplied by 15 and scaled by Scaling as a
    /// percentage, so 100 at Scaling 50 gives 100 * 15 / 100 * 50 = 750. The shape takes the
    /// current PictureId, which is then advanced.
    /// </summary>
    private ShapeContainer CreatePictureWatermarkShape(WelriTec.WatermarkBase watermark, ShapeProperties2 properties, UnitConverter3 converter, float maxWidth)
    {
        ShapeContainer shape = new ShapeContainer(watermark.Document);
        WelriTec.PictureWatermark pictureWatermark = watermark as WelriTec.PictureWatermark;
        System.Drawing.SizeF size = GetWatermarkSize(pictureWatermark, maxWidth, converter);
        WritePictureWatermarkData(pictureWatermark, shape);
        System.Drawing.Image picture = pictureWatermark.Picture;
        float factor = 15;
        float height = (converter.iqy(size.Height, Spire.Layouting.PrintUnits.Point)
                    * factor);
        float width = (converter.iqy(size.Width, Spire.Layouting.PrintUnits.Point)
                    * factor);
        properties.hpd((int)((width / 100) * pictureWatermark.Scaling));
        properties.hpb((int)((height / 100) * pictureWatermark.Scaling));
        properties.hok(PictureId);
        shape.GetShapeRecord().ull(PictureId);
        PictureId++;
        shape.SetIsBackgroundFilled(true);
        return shape;
    }

    /// <summary>
    /// Returns the picture's own width and height.
    /// </summary>
    private System.Drawing.SizeF GetWatermarkSize(WelriTec.PictureWatermark watermark, float maxWidth, UnitConverter3 converter)
    {
        float height = watermark.WordPicture.Height;
        float width = watermark.WordPicture.Width;
        System.Drawing.SizeF size = new System.Drawing.SizeF(width, height);
        if (width > maxWidth)
        {
            System.Drawing.Image picture = watermark.Picture;
        }

        return size;
    }

    /// <summary>
    /// A stored OriginalPib that the drawings don't know (mfb false) is replaced by -1 before the
    /// shape is written.
    /// </summary>
    private void WritePictureWatermarkData(WelriTec.PictureWatermark watermark, ShapeContainer shape)
    {
        if (watermark.OriginalPib != -1)
        {
            bool known = GetDrawings().mfb(watermark.OriginalPib);
            watermark.OriginalPib = (known ? watermark.OriginalPib : -1);
        }

        shape.WritePictureWatermark(GetHeaderIndex(), watermark);
        shape.SetPrimaryPropertyValue(watermark.OriginalPib);
    }

    /// <summary>
    /// OddHeader maps to 2, FirstPageHeader to 1, and any other header type to 3.
    /// </summary>
    private int GetHeaderIndex()
    {
        int index;
        WelriTec.Core.HeaderType headerType = (this as HeaderPart).jrl();
        if (headerType == WelriTec.Core.HeaderType.OddHeader)
        {
            index = 2;
        }
        else if (headerType == WelriTec.Core.HeaderType.FirstPageHeader)
        {
            index = 1;
        }
        else
        {
            index = 3;
        }

        return index;
    }
}
