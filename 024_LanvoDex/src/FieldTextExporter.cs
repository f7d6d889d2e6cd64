/*
 * Turns a span of document text into paragraph writer content. FindFieldEnd scans from a start
 * position to the next carriage return or limit. ProcessFieldRange applies paragraph formatting
 * and splits the span into character runs, and EmitTextRun wraps each run in a ContentWriter2.
 * WriteFieldCharacters then sorts each character into breaks, field marks, symbols, embedded
 * objects or text. The field mode held in type carries over between calls, so a field opened in
 * one run keeps sending its text to the instruction property in later runs until its end mark;
 * Document must be set before any call, and CurrentWriter is handed on to FieldWriter.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class FieldTextExporter
{
    /// <summary>
    /// Selects which ContentWriter2 property receives printable characters in WriteFieldCharacters:
    /// Text goes to Segment, Instr to Text, Del to Label and DelInstr to Caption.
    /// </summary>
    internal enum TextType
    {
        Text=0,
        Instr=1,
        Del=2,
        DelInstr=3
    }

    internal int SpareCount;

    private WordDocument wordDoc;
    private TextType type = TextType.Text;
    private ApplyContext context;
    /// <summary>
    /// While this is above zero, EmitTextRun drops each run it is given and counts down by one
    /// instead of writing it.
    /// </summary>
    private int skipCount;

    public ApplyContext CurrentWriter
    {
        get
        {
            return context;
        }
        set
        {
            context = value;
        }
    }

    public WordDocument Document
    {
        get
        {
            return wordDoc;
        }
        set
        {
            wordDoc = value;
        }
    }

    /// <summary>
    /// Searches the end of the paragraph (carriage return or limit) and processes the range.
    /// </summary>
    internal int FindFieldEnd(ParagraphWriter2 word, int start, long end, bool fillHole)
    {
        // Walks forward from start until it reaches end or a '\r'; for example, start 10 with '\r'
        // at 15 gives processed 15, and ProcessFieldRange then returns 16 unless a run began with
        // character 8. An empty span (start equal to end) is passed as paragEnd, so only
        // formatting is applied.
        int processed = start;
        bool isEmpty = processed == end;
        ArrayList dp = new ArrayList();

        while (processed != end && wordDoc.GetTextStream().Text[processed] != '\r')
        {
            ++processed;
        }
        return ProcessFieldRange(word, start, processed, isEmpty, dp);
    }

    /// <summary>
    /// Applies the paragraph properties and writes every run of the range.
    /// </summary>
    protected int ProcessFieldRange(ParagraphWriter2 word, int start, int end, bool paragEnd, ArrayList lists)
    {
        bool hasPictureRun = false;
        int position = start;
        // Paragraph properties come from the start position only, while runs and bounds cover the
        // whole span; GetRunBounds must give one more bound than there are runs, since the loop
        // reads CPs[iIndex + 1].
        ItemList2 paragraphs = wordDoc.GetParagraphTable().FindAt((long)position);
        RecordBatch[] runs = wordDoc.GetCharacterTable().GetRuns((long)position, (long)end);
        long[] CPs = wordDoc.GetCharacterTable().GetRunBounds((long)position, (long)end);

        RecordBatch lastRun;
        if (runs.Length > 0)
        {
            lastRun = runs[runs.Length - 1];
        }
        else
        {
            lastRun = null;
        }
        // A fresh FontProperties replaces any format left on word and takes the last run's records
        // along with the paragraph items.
        word.Format = new FontProperties();

        // In this case no runs are written: the bookmark found at end is applied with the format
        // and end is returned unchanged.
        if (paragEnd)
        {
            if (paragraphs != null)
            {
                word.Format.Apply(wordDoc, paragraphs.GetItems(), paragraphs.GetCount(), lastRun, wordDoc.GetBookmarkTable().FindAt((long)end), -1);
            }
            return end;
        }

        if (paragraphs != null)
        {
            word.Format.Apply(wordDoc, paragraphs.GetItems(), paragraphs.GetCount(), lastRun, null, -1);
        }

        for (int iIndex = 0; iIndex < runs.Length; iIndex++)
        {
            long runStart = CPs[iIndex];
            long runEnd = CPs[iIndex + 1];
            // Run bounds may reach outside the span, so the first run is clipped to position and
            // the last to end; runs bounded at 5, 12 and 20 for a span 8..18 yield characters
            // 8..12 and 12..18.
            if (iIndex == 0 && runStart < position)
            {
                runStart = position;
            }
            if (iIndex == runs.Length - 1 && runEnd > end)
            {
                runEnd = end;
            }
            char[] chars = wordDoc.GetTextStream().Text.ToCharArray((int)runStart, (int)(runEnd - runStart));
            if (chars.Length > 0)
            {
                if (chars[0] == 8)
                {
                    hasPictureRun = true;
                }
                // position advances by each run's length whether the run is written or skipped, so
                // it always equals the character position of the next run.
                position = EmitTextRun(word, chars, runs[iIndex], position, paragraphs != null ? paragraphs.GetCount() : 0);
            }
        }

        // The result steps past the last character (the '\r' found by FindFieldEnd) unless some
        // run started with character 8, in which case end itself is returned.
        if (!hasPictureRun)
        {
            end++;
        }
        return end;
    }

    /// <summary>
    /// Creates a content item for the run and writes its characters.
    /// </summary>
    protected int EmitTextRun(ParagraphWriter2 word, char[] chars, RecordBatch run, int position, int paragraphCount)
    {
        // Either condition skips the run and decrements skipCount; position still advances by the
        // run's length below.
        if (skipCount > 0 || chars.Length <= 0)
        {
            skipCount--;
        }
        else
        {
            ContentWriter2 ccp = new ContentWriter2();
            word.Children.Add(ccp);
            ccp.Destination = new BandStyle();
            // The band style is built from the run's character records, with the paragraph count
            // cast to ushort.
            ccp.Destination.Apply(wordDoc, run.Records, false, (ushort)paragraphCount);
            WriteFieldCharacters(ccp, chars, position, run);
        }
        return position + chars.Length;
    }

    /// <summary>
    /// Looks up a font entry by its index in the character table's font list; the as cast gives
    /// null when that entry is not a KeyedEntry.
    /// </summary>
    private KeyedEntry GetFontFace(short index)
    {
        return wordDoc.GetCharacterTable().FontTable.Fonts.GetItems()[index] as KeyedEntry;
    }

    /// <summary>
    /// Uses the first record with opcode 27145: bytes 0-1 of its argument index the font table and
    /// bytes 2-3 give the character code. Without such a record, name stays empty and symbol stays
    /// 0.
    /// </summary>
    protected void ReadSymbol(RecordBatch run, out String name, out short symbol)
    {
        name = "";
        symbol = 0;

        foreach (SprmProperty prop in run.Records)
        {
            if (prop.Sprm.OpCode == 27145)
            {
                short nameIndex = BitConverter.ToInt16(prop.Argument, 0);
                short charCode = BitConverter.ToInt16(prop.Argument, 2);

                KeyedEntry fontFace = GetFontFace(nameIndex);
                name = fontFace.Name;
                symbol = charCode;
                break;
            }
        }
    }

    /// <summary>
    /// The first record matching one of the four checked sprms decides the answer, so a sprmCFSpec
    /// with argument 0 returns false even if a sprmCSymbol follows it. Symbol, picture-location and
    /// sprmCHsp records return true.
    /// </summary>
    private static bool ContainsExtendedCharacter(RecordBatch run)
    {
        foreach (SprmProperty prop in run.Records)
        {
            LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)prop.Sprm.OpCode;
            if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCSymbol)
            {
                return true;
            }
            else if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFSpec)
            {
                return (prop.Argument[0] == 1);
            }
            else if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCPicLocation)
            {
                return true;
            }
            else if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHsp)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether any bookmark position equals position + 1; for example, position 9 matches a
    /// bookmark at 10.
    /// </summary>
    protected bool HasBookmarkAt(int position)
    {
        bool found = false;
        int target = position + 1;
        for (int i = 0; i < wordDoc.GetBookmarkTable().GetPositions().Count; i++)
        {
            if ((long)wordDoc.GetBookmarkTable().GetPositions()[i] == target)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Writes the characters of a run, handling field marks, breaks, symbols and embedded objects.
    /// </summary>
    protected void WriteFieldCharacters(ContentWriter2 ccp, char[] ch, int start, RecordBatch run)
    {
        // a holds the document position of ch[i], starting at the run's start, and is used to find
        // the field header for character 8.
        int a = start;
        bool special = ContainsExtendedCharacter(run);

        // Each character sets at most one property on ccp, so a later break, field mark or symbol
        // in the same run replaces an earlier one of the same kind.
        for (int i = 0; i < ch.Length; i++)
        {
            char c = ch[i];
            if (c == 0x0B)
            {
                ccp.LineBreak = new BreakProperties();
            }
            else if (c == 0x0E)
            {
                ccp.LineBreak = new BreakProperties();
                ccp.LineBreak.SetWrapType(BreakProperties.WbrType.Column);
            }
            else if (c == 0x13)
            {
                type = TextType.Instr;
            }
            else if (c == 0x14)
            {
                ccp.Layout = new FieldRunBuilder();
                ccp.Layout.CharType = FieldRunBuilder.WfldCharTypeProperty.Separate;
            }
            else if (c == 0x15)
            {
                ccp.Layout = new FieldRunBuilder();
                ccp.Layout.CharType = FieldRunBuilder.WfldCharTypeProperty.End;
                type = TextType.Text;
            }
            else if (c == '(' && special)
            {
                string fontName;
                short symbol;
                ReadSymbol(run, out fontName, out symbol);
                ccp.Container = new FieldInstruction();
                ccp.Container.FontName = fontName;
                ccp.Container.Symbol = new NamedActionItem(symbol);
            }
            else if (c == 0x08)
            {
                if (special)
                {
                    FieldHeader header = wordDoc.GetFieldTable().Headers.FindAt((long)a);
                    if (header != null)
                    {
                        object data = wordDoc.GetFieldTable().Data.FindAt(header.GetDataPosition());
                        if (data != null)
                        {
                            FieldWriter.Write(wordDoc, header, data, ccp, context);
                        }
                    }
                }
            }
            else if (c == 0x01)
            {
                if (special)
                {
                    FieldWriter.Write(wordDoc, ccp, run, context);
                }
            }
            else if ((c > 0x1F && c != 0xFFFF) || c == '\t')
            {
                switch (type)
                {
                    case TextType.Text:
                        {
                            // Segment is created only when text arrives, so a run without text
                            // leaves it null.
                            if (ccp.Segment == null)
                            {
                                ccp.Segment = new TextSplitter();
                            }
                            TextSplitter segment = ccp.Segment;
                            segment.Text = segment.Text + c;
                            break;
                        }
                    case TextType.Instr:
                        {
                            ccp.Text = ccp.Text + c;
                            break;
                        }
                    case TextType.Del:
                        {
                            ccp.Label = ccp.Label + c;
                            break;
                        }
                    case TextType.DelInstr:
                        {
                            ccp.Caption = ccp.Caption + c;
                            break;
                        }
                }
            }
            a++;
        }
    }
}
