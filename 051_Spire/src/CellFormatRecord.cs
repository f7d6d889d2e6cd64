/// <summary>
/// Holds one cell format (font, protection, borders, fill, text alignment, a lock flag and a parent
/// style index) and packs it into a record through bit masks. WriteRecord starts from a copied
/// template, then ORs each part into its own masked bit range, with colors looked up through
/// CellColorTable.brk. MatchesFormat compares every part except FormatIndex, so two records with
/// different indexes can still count as the same format.
/// </summary>
internal class CellFormatRecord
{
    private ushort formatIndex;
    private Spire.DataExport.XLS.CellFont font;
    private CellProtection protection;
    /// <summary>
    /// Borders, fill and alignment start non-null, and their setters ignore null, so WriteRecord
    /// and MatchesFormat dereference them without checks.
    /// </summary>
    private Spire.DataExport.XLS.Borders borders = new Spire.DataExport.XLS.Borders();
    private bool locked;
    private byte parentStyleIndex;
    private Spire.DataExport.XLS.FillType fillPattern = new Spire.DataExport.XLS.FillType();
    private Spire.DataExport.XLS.TextAlignment textAlign = new Spire.DataExport.XLS.TextAlignment();

    /// <summary>
    /// Either argument may be null; WriteRecord then skips that part, and MatchesFormat treats it
    /// as equal only to another null.
    /// </summary>
    public CellFormatRecord(Spire.DataExport.XLS.CellFont font, CellProtection protection)
    {
        this.font = font;
        this.protection = protection;
    }

    public void WriteRecord(RecordVariantC record)
    {
        record.ClearData();
        // Entry 15 of the template table is copied into the record data before any bits are set,
        // so every bit not written below keeps its template value.
        byte[] template = XfTemplates.brn()[15].brv();
        System.Array.Copy((System.Array)template, (System.Array)record.Data(), template.Length);
        record.dj((ushort)(record.dk() | 16384));
        // Masking with -128 keeps all but the low 7 bits, which then take the background color
        // entry from CellColorTable.brk.
        record.dn((ushort)(record.dn() & -128 | CellColorTable.brk[(int)(byte)FillPattern.Background]));
        // 4227858432 is 0xFC000000, so the pattern number shifted left by 26 lands only in bits
        // 26–31; pattern 1 gives 0x04000000.
        record.dk((int)(4227858432L & (byte)FillPattern.Pattern << 26));
        // -16257 clears bits 7–13, and the foreground color entry is shifted left by 7 into them.
        record.dn((ushort)(record.dn() & -16257 | CellColorTable.brk[(int)(byte)FillPattern.Foreground] << 7));
        // The font index is written only when a font is set; otherwise the template value stays.
        if (font != null)
        {
            record.dj((ushort)(record.dk() | 2048));
            record.dg((ushort)font.FontIndex);
        }
        if (protection != null)
        {
            record.di(protection.ajb());
        }
        // Border bits are touched only when at least one of the six sides has a nonzero style;
        // otherwise the template's border bits are left as they are.
        if ((int)borders.Left.Style != 0 || (int)borders.Right.Style != 0 || (int)borders.Top.Style != 0
            || (int)borders.Bottom.Style != 0 || (int)borders.DiagDown.Style != 0 || (int)borders.DiagUp.Style != 0)
        {
            record.dj((ushort)(record.dk() | 8192));
            record.dl((ushort)0);
            if ((int)borders.Left.Style != 0)
            {
                // The left style takes bits 0–3 (mask 15) and its color the low 7 bits of a second
                // value; style 2 adds 2.
                record.dl((ushort)(record.di() | (ushort)(15 & (ushort)(int)borders.Left.Style)));
                record.dm((ushort)(record.dl() | (ushort)(127 & CellColorTable.brk[(int)borders.Left.Color])));
            }
            if ((int)borders.Right.Style != 0)
            {
                // The right style goes to bits 4–7 and its color to bits 7–13; style 2 becomes 2
                // << 4 = 32.
                record.dl((ushort)(record.di() | (ushort)(240 & (ushort)(int)borders.Right.Style << 4)));
                record.dm((ushort)(record.dl() | (ushort)(16256 & CellColorTable.brk[(int)borders.Right.Color] << 7)));
            }
            if ((int)borders.Top.Style != 0)
            {
                // The top and bottom styles fill bits 8–11 and 12–15, and their colors the low 7
                // bits and bits 7–13 of a further value.
                record.dl((ushort)(record.di() | (ushort)(3840 & (ushort)(int)borders.Top.Style << 8)));
                record.dk(record.dm() | 127 & CellColorTable.brk[(int)borders.Top.Color]);
            }
            if ((int)borders.Bottom.Style != 0)
            {
                record.dl((ushort)(record.di() | (ushort)(61440 & (ushort)(int)borders.Bottom.Style << 12)));
                record.dk(record.dm() | 16256 & CellColorTable.brk[(int)borders.Bottom.Color] << 7);
            }
            if ((int)borders.DiagDown.Style != 0)
            {
                // Bits 14 and 15 flag the down and up diagonals separately, so both may be set at
                // once.
                record.dm((ushort)(record.dl() | 16384));
            }
            if ((int)borders.DiagUp.Style != 0)
            {
                record.dm((ushort)(record.dl() | 32768));
            }
            // Only one diagonal's style (bits 21–24) and color (bits 14–20) is written; when both
            // diagonals have a style, DiagDown's values win.
            if ((int)borders.DiagDown.Style != 0)
            {
                record.dk(record.dm() | 31457280 & (ushort)(int)borders.DiagDown.Style << 21);
                record.dk(record.dm() | 2080768 & CellColorTable.brk[(int)borders.DiagDown.Color] << 14);
            }
            else if ((int)borders.DiagUp.Style != 0)
            {
                record.dk(record.dm() | 31457280 & (ushort)(int)borders.DiagUp.Style << 21);
                record.dk(record.dm() | 2080768 & CellColorTable.brk[(int)borders.DiagUp.Color] << 14);
            }
        }
        record.dk((ushort)0);
        record.dj((ushort)(record.dk() | 4096));
        // Horizontal alignment is ORed into the low bits, then 65423 (0xFF8F) clears bits 4–6 for
        // the vertical value shifted left by 4.
        record.dk((ushort)(record.dg() | (byte)(int)textAlign.Horizontal));
        record.dk((ushort)(record.dg() & 65423 | (byte)(int)textAlign.Vertical << 4));
        ushort alignment = record.dg();
        byte lockedMask = 8;
        int lockedBit;
        if (locked)
        {
            lockedBit = 1;
        }
        else
        {
            lockedBit = 0;
        }
        // Locked becomes bit 3 through mask 8: true adds 8, false adds nothing.
        record.dk((ushort)(alignment | (ushort)(lockedMask & (byte)lockedBit << 3)));
        // Keeps the low byte and puts parentStyleIndex in the high byte; index 3 adds 768.
        record.dk((ushort)(record.dg() & 255 | parentStyleIndex << 8));
    }

    public bool MatchesFormat(CellFormatRecord other)
    {
        if (other == null)
        {
            return false;
        }
        // Borders, fill and alignment are compared with their own IsEqual, while font and
        // protection first need matching null states.
        if (!borders.IsEqual(other.BorderSet))
        {
            return false;
        }
        if (font != null)
        {
            if (!font.IsEqual(other.Font))
            {
                return false;
            }
        }
        else if (other.Font != null)
        {
            return false;
        }
        if (protection != null)
        {
            if (!protection.ajb(other.Protection))
            {
                return false;
            }
        }
        else if (other.Protection != null)
        {
            return false;
        }
        if (!fillPattern.IsEqual(other.FillPattern))
        {
            return false;
        }
        if (!textAlign.IsEqual(other.TextAlign))
        {
            return false;
        }
        if (locked != other.Locked)
        {
            return false;
        }
        return parentStyleIndex == other.ParentStyleIndex;
    }

    public ushort FormatIndex
    {
        get
        {
            return formatIndex;
        }
        set
        {
            formatIndex = value;
        }
    }

    public Spire.DataExport.XLS.CellFont Font
    {
        get
        {
            return font;
        }
        // Unlike the other object setters this one accepts null, which stops WriteRecord from
        // writing a font index.
        set
        {
            font = value;
        }
    }

    public CellProtection Protection
    {
        get
        {
            return protection;
        }
        set
        {
            // A null value is ignored, so this setter never clears protection; only the
            // constructor can leave it null.
            if (value != null)
            {
                if ((object)value == protection)
                {
                    return;
                }
                protection = value;
            }
        }
    }

    public Spire.DataExport.XLS.Borders BorderSet
    {
        get
        {
            return borders;
        }
        set
        {
            if (value != null)
            {
                if ((object)value == borders)
                {
                    return;
                }
                borders = value;
            }
        }
    }

    public Spire.DataExport.XLS.FillType FillPattern
    {
        get
        {
            return fillPattern;
        }
        set
        {
            if (value != null)
            {
                if ((object)value == fillPattern)
                {
                    return;
                }
                fillPattern = value;
            }
        }
    }

    public Spire.DataExport.XLS.TextAlignment TextAlign
    {
        get
        {
            return textAlign;
        }
        set
        {
            if (value != null)
            {
                if ((object)value == textAlign)
                {
                    return;
                }
                textAlign = value;
            }
        }
    }

    public bool Locked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }

    public byte ParentStyleIndex
    {
        get
        {
            return parentStyleIndex;
        }
        set
        {
            if (value == parentStyleIndex)
            {
                return;
            }
            parentStyleIndex = value;
        }
    }
}
