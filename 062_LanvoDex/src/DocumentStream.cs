/*
 * Parses and rebuilds a whole document as a fixed sequence of sub-records behind a preamble
 * header. Reading first checks the stream against the CreateDefaults criteria. It then loads the
 * preamble and summary unconditionally, and each optional part only when its own signature check
 * matches, in a set order. Writing emits the non-null parts in the same order, then goes back to
 * patch the preamble with the byte length of what follows it. The properties carry state between
 * the two passes, and a part left null is skipped on write.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class DocumentStream : BinaryRecord
{
    private TableFactory styles;
    private FontListRecord fonts;
    private SizedRecord sheets;
    private BodyRecord theme;
    private ExtensionRecord colors;
    private MarginRecord margins;
    private TableEntry cells;
    private RowRecord rows;
    private TrailerRecord protection;
    private BodyRecord tail;
    private ExtensionRecord extensions;
    /// <summary>
    /// Preamble and Summary are created up front because both passes use them without a null check;
    /// the other parts stay null until they are read or assigned.
    /// </summary>
    private RecordHeader preamble = new RecordHeader();
    private ShapeTextBox summary = new ShapeTextBox();

    public RecordHeader Preamble
    {
        get { return preamble; }
        set { preamble = value; }
    }

    public TableFactory Styles
    {
        get { return styles; }
        set { styles = value; }
    }

    public ShapeTextBox Summary
    {
        get { return summary; }
        set { summary = value; }
    }

    public FontListRecord Fonts
    {
        get { return fonts; }
        set { fonts = value; }
    }

    public SizedRecord Sheets
    {
        get { return sheets; }
        set { sheets = value; }
    }

    public BodyRecord Theme
    {
        get { return theme; }
        set { theme = value; }
    }

    public ExtensionRecord Colors
    {
        get { return colors; }
        set { colors = value; }
    }

    public MarginRecord Margins
    {
        get { return margins; }
        set { margins = value; }
    }

    public TableEntry Cells
    {
        get { return cells; }
        set { cells = value; }
    }

    public RowRecord Rows
    {
        get { return rows; }
        set { rows = value; }
    }

    public TrailerRecord Protection
    {
        get { return protection; }
        set { protection = value; }
    }

    public BodyRecord Tail
    {
        get { return tail; }
        set { tail = value; }
    }

    public ExtensionRecord Extensions
    {
        get { return extensions; }
        set { extensions = value; }
    }

    /// <summary>
    /// Builds the criteria for this stream's header: flag 15, code 0 and id 61444. ReadContent
    /// checks the stream against these, and WriteContent turns them into the preamble, so both
    /// sides share one definition.
    /// </summary>
    public static MatchCriteria CreateDefaults()
    {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortFlag(15);
        criteria.SetShortCode((short)0);
        criteria.SetIntId(61444);
        return criteria;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        // Input whose header doesn't match the defaults aborts the whole read with an exception.
        if (!MatchCriteria.Matches(CreateDefaults(), reader))
        {
            throw new Exception(PdfNamedAction.DecryptString("", 15));
        }

        Preamble.Deserialize(reader);

        // Each optional part is read only when its signature matches, so an absent part leaves its
        // property null.
        if (MatchCriteria.Matches(TableFactory.CreateHeader(), reader))
        {
            Styles = new TableFactory();
            Styles.Deserialize(reader);
        }

        Summary.Deserialize(reader);

        // Fonts have no signature check. Their presence is decided by two flags from the summary,
        // so Summary must be deserialized before this test.
        if (Summary.HasFonts && !Summary.SkipsFonts)
        {
            Fonts = new FontListRecord();
            Fonts.Deserialize(reader);
        }

        if (MatchCriteria.Matches(SizedRecord.CreateDefault(), reader))
        {
            Sheets = new SizedRecord();
            Sheets.Deserialize(reader);
        }

        // The BodyRecord and ExtensionRecord signatures are each tested twice. An early match
        // fills Theme or Colors, and a match after Protection fills Tail or Extensions, so the
        // order of checks decides which property gets which record.
        if (MatchCriteria.Matches(BodyRecord.CreateSignature(), reader))
        {
            Theme = new BodyRecord();
            Theme.Deserialize(reader);
        }

        if (MatchCriteria.Matches(ExtensionRecord.CreateSignature(), reader))
        {
            Colors = new ExtensionRecord();
            Colors.Deserialize(reader);
        }

        if (MatchCriteria.Matches(MarginRecord.CreateSignature(), reader))
        {
            Margins = new MarginRecord();
            Margins.Deserialize(reader);
        }

        if (MatchCriteria.Matches(TableEntry.CreateSignature(), reader))
        {
            Cells = new TableEntry();
            Cells.Deserialize(reader);
        }

        if (MatchCriteria.Matches(RowRecord.CreateSignature(), reader))
        {
            Rows = new RowRecord();
            Rows.Deserialize(reader);
        }

        if (MatchCriteria.Matches(TrailerRecord.CreateTrailer(), reader))
        {
            Protection = new TrailerRecord();
            Protection.Deserialize(reader);
        }

        if (MatchCriteria.Matches(BodyRecord.CreateSignature(), reader))
        {
            Tail = new BodyRecord();
            Tail.Deserialize(reader);
        }

        if (MatchCriteria.Matches(ExtensionRecord.CreateSignature(), reader))
        {
            Extensions = new ExtensionRecord();
            Extensions.Deserialize(reader);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        // The preamble is rebuilt from the defaults on every write, replacing whatever was read.
        // Its start position is saved for the patch at the end.
        Preamble = CreateDefaults().BuildEntry();
        long start = writer.BaseStream.Position;
        Preamble.Serialize(writer);

        // Parts follow the order ReadContent checks for them, and each null part is left out
        // entirely.
        if (Styles != null)
        {
            Styles.Serialize(writer);
        }

        Summary.Serialize(writer);

        if (Fonts != null)
        {
            Fonts.Serialize(writer);
        }

        if (Sheets != null)
        {
            Sheets.Serialize(writer);
        }

        if (Theme != null)
        {
            Theme.Serialize(writer);
        }

        if (Colors != null)
        {
            Colors.Serialize(writer);
        }

        if (Margins != null)
        {
            Margins.Serialize(writer);
        }

        if (Cells != null)
        {
            Cells.Serialize(writer);
        }

        if (Rows != null)
        {
            Rows.Serialize(writer);
        }

        if (Protection != null)
        {
            Protection.Serialize(writer);
        }

        if (Tail != null)
        {
            Tail.Serialize(writer);
        }

        if (Extensions != null)
        {
            Extensions.Serialize(writer);
        }

        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // Offset becomes the byte count after the first 8 bytes from start; for example, start 100
        // and end 260 give 152. Rewriting in place relies on the preamble serializing to the same
        // size both times. Restoring the position to end lets later writes append after the
        // document.
        Preamble.Offset = end - start - 8L;
        Preamble.Serialize(writer);
        writer.BaseStream.Position = end;
    }

    public DocumentStream()
    {
    }
}
