/// <summary>
/// Builds a TrueTypeFont2 from a NamePair2. It picks one of the NamePair2's items, reads the font's
/// header and table directory, and creates one table object per recognised tag, each in a slot of
/// an ActionCollection2. Both Parse overloads run SelectEntry first, because ReadTables depends on
/// entry. One overload opens the chosen item's own stream and the other reads from a reader the
/// caller supplies. Tables are then loaded in a fixed order, with the Next and Parent slots before
/// Child; this matters because LocaTable reads Source.Next and Source.Parent while reading its
/// content. The strictness from ParserSettings.kih().kij() decides whether running off the end of
/// the data is fatal.
/// </summary>
internal class TrueTypeParser : FontParserBase
{
    #region Private Fields

    /// <summary>
    /// Item of source chosen by SelectEntry; ReadTables uses it for the LinkedNode and for the
    /// starting position.
    /// </summary>
    private FileEntry entry;
    private NamePair2 source;
    /// <summary>
    /// Assigned only near the end of ReadTables; both Parse overloads return it.
    /// </summary>
    private TrueTypeFont2 font;

    #endregion

    #region Constructor

    public TrueTypeParser()
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// FontException2 passes through unchanged, EndOfStreamException is swallowed only in Tolerant
    /// mode, and any other exception is wrapped in FontParsingException.
    /// </summary>
    public ITextRun Parse(NamePair2 source)
    {
        try
        {
            this.source = source;
            this.SelectEntry();
            this.LoadEntry();
        }
        catch (System.IO.EndOfStreamException ex)
        {
            switch (ParserSettings.kih().kij())
            {
                default:
                    throw new FontParsingException(spr4380.mrp(29777), ex);
                case ParserSettings.ParsingStrictness.Tolerant:
                    // In Tolerant mode parsing stops quietly and the font field is returned as it
                    // stands, which may be null if the data ran out before the font was created.
                    break;
            }
        }
        catch (FontException2)
        {
            throw;
        }
        catch (System.Exception ex)
        {
            throw new FontParsingException(spr4380.mrp(29777), ex);
        }
        return this.font;
    }

    /// <summary>
    /// Same flow as Parse(source), except that the caller owns the reader, so it is not disposed
    /// here.
    /// </summary>
    public ITextRun Parse(NamePair2 source, BigEndianReader reader)
    {
        try
        {
            this.source = source;
            this.SelectEntry();
            this.ReadFont(reader);
        }
        catch (System.IO.EndOfStreamException ex)
        {
            switch (ParserSettings.kih().kij())
            {
                default:
                    throw new FontParsingException(spr4380.mrp(29752), ex);
                case ParserSettings.ParsingStrictness.Tolerant:
                    break;
            }
        }
        catch (FontException2)
        {
            throw;
        }
        catch (System.Exception ex)
        {
            throw new FontParsingException(spr4380.mrp(29752), ex);
        }
        return this.font;
    }

    #endregion

    #region Private Methods

    private void SelectEntry()
    {
        if (this.source == null)
        {
            throw new FontDataException(spr4380.mrp(29752));
        }
        // A single item without an extension is taken as is; otherwise an item is accepted only if
        // its extension equals one of three values from SharedServices.
        if (this.source.Items().Length == 1 && this.source.Items()[0].Extension() == null)
        {
            this.entry = this.source.Items()[0];
        }
        else
        {
            // The scan runs from the last item down and overwrites entry on each match, so the
            // lowest-index match wins; with matches at 1 and 3, item 1 is chosen.
            int num = this.source.Items().Length - 1;
            while (num >= 0)
            {
                if (this.source.Items()[num].Extension() == SharedServices.mui().alcx()
                    || this.source.Items()[num].Extension() == SharedServices.mui().alcz()
                    || this.source.Items()[num].Extension() == SharedServices.mui().alcy())
                {
                    this.entry = this.source.Items()[num];
                }
                num--;
            }
        }
        // With no usable item an InvalidFontException is thrown, so ReadTables never runs with a
        // null entry.
        if (this.entry == null)
        {
            throw new InvalidFontException(spr4380.mrp(29777));
        }
    }

    private void LoadEntry()
    {
        using (BigEndianReader reader = new BigEndianReader(this.entry.Source()))
        {
            this.ReadFont(reader);
        }
    }

    private void ReadFont(BigEndianReader reader)
    {
        this.ReadTables(reader);
    }

    private void ReadTables(BigEndianReader reader)
    {
        ActionCollection2 tables = ActionCollection2.Create();
        LinkedNode node = new LinkedNode(this.entry, tables);
        // Starts at the position given by entry.Size() and reads one uint32 and four uint16 values
        // into the record held by the Primary slot.
        reader.Seek(this.entry.Size());
        tables.Primary(new MetricsRecord2(reader.ReadUInt32(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16()));
        int num = 0;
        // The loop count is Primary().GetWidth(); each directory entry is 16 bytes: a 4-character
        // ASCII tag, then checksum, offset and length as uint32.
        while (num < tables.Primary().GetWidth())
        {
            string text = reader.ReadAscii(4);
            uint checksum = reader.ReadUInt32();
            uint offset = reader.ReadUInt32();
            uint length = reader.ReadUInt32();
            string key;
            // Tags are lower-cased and trimmed before lookup, so case and padding spaces do not
            // affect the match; tags missing from the dictionary are skipped.
            if ((key = text.ToLower().Trim()) != null)
            {
                // The tag-to-index dictionary is built once and kept in the static
                // SymbolTables.NameIndex91 for later parsers; each of the 15 indices picks a slot
                // in the switch below.
                if (SymbolTables.NameIndex91 == null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(15);
                    dictionary.Add(spr4380.mrp(29783), 0);
                    dictionary.Add(spr4380.mrp(29778), 1);
                    dictionary.Add(spr4380.mrp(29777), 2);
                    dictionary.Add(spr4380.mrp(29800), 3);
                    dictionary.Add(spr4380.mrp(29795), 4);
                    dictionary.Add(spr4380.mrp(29790), 5);
                    dictionary.Add(spr4380.mrp(29761), 6);
                    dictionary.Add(spr4380.mrp(29772), 7);
                    dictionary.Add(spr4380.mrp(29771), 8);
                    dictionary.Add(spr4380.mrp(29766), 9);
                    dictionary.Add(spr4380.mrp(29785), 10);
                    dictionary.Add(spr4380.mrp(29780), 11);
                    dictionary.Add(spr4380.mrp(29763), 12);
                    dictionary.Add(spr4380.mrp(29762), 13);
                    dictionary.Add(spr4380.mrp(29757), 14);
                    SymbolTables.NameIndex91 = dictionary;
                }
                int index;
                if (SymbolTables.NameIndex91.TryGetValue(key, out index))
                {
                    // Each index creates its table over the same node with the directory's
                    // checksum, offset and length; a repeated tag calls the same slot's setter
                    // again.
                    switch (index)
                    {
                        case 0:
                            tables.Previous(new NameTable3(node, checksum, offset, length));
                            break;
                        case 1:
                            tables.Parent(new MaxpTable(node, checksum, offset, length));
                            break;
                        case 2:
                            tables.Next(new FontHeaderTable2(node, checksum, offset, length));
                            break;
                        case 3:
                            tables.Sibling(new GlyfTable(node, checksum, offset, length));
                            break;
                        case 4:
                            tables.Child(new LocaTable(node, checksum, offset, length));
                            break;
                        case 5:
                            tables.Layout(new CMapSerializer(node, checksum, offset, length));
                            break;
                        case 6:
                            tables.Style(new HheaTableReader(node, checksum, offset, length));
                            break;
                        case 7:
                            tables.Border(new HorizontalMetricsTable(node, checksum, offset, length));
                            break;
                        case 8:
                            tables.Color(new PostScriptTable(node, checksum, offset, length));
                            break;
                        case 9:
                            tables.Font(new KerningTableReader(node, checksum, offset, length));
                            break;
                        case 10:
                            tables.Size(new CffTable(node, checksum, offset, length));
                            break;
                        case 11:
                            tables.Width(new CvtTableLoader(node, checksum, offset, length));
                            break;
                        case 12:
                            tables.Height(new FpgmTableReader(node, checksum, offset, length));
                            break;
                        case 13:
                            tables.Align(new PrepProgram(node, checksum, offset, length));
                            break;
                        case 14:
                            tables.Action(new Os2Table(node, checksum, offset, length));
                            break;
                    }
                }
            }
            num++;
        }
        // Only the Next, Parent, Style and Border slots are required; a missing or out-of-range
        // required table throws, while the others are skipped silently.
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Next(), reader);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Previous(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Parent(), reader);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Child(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Layout(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Style(), reader);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Border(), reader);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Color(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Sibling(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Font(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Size(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Width(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Height(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Align(), reader, false);
        this.LoadTable(LanvoDex.Actions.PdfNamedAction.b("", 10), tables.Action(), reader, false);
        this.font = new TrueTypeFont2(this.source, tables);
        // Name lookups by NameTable3.NameID run only when __nbbb965ab0c80d6538cf2184b().Previous()
        // is not null; otherwise the font receives no names here.
        if (this.font.__nbbb965ab0c80d6538cf2184b().Previous() != null)
        {
            this.font.__neb624dbe56eb6620ae62080c(this.font.__nbbb965ab0c80d6538cf2184b().Previous().GetName(NameTable3.NameID.FontName));
            this.font.scc(this.font.__nbbb965ab0c80d6538cf2184b().Previous().GetLocalizedNames(NameTable3.NameID.FontName));
            this.font.__n7f2253d7e228b22a08bda1f0(this.font.__nbbb965ab0c80d6538cf2184b().Previous().GetLocalizedNames(NameTable3.NameID.PostScriptName));
            this.font.__n96061e92f58e4bdcdee73df3(this.font.__nbbb965ab0c80d6538cf2184b().Previous().GetName(NameTable3.NameID.FontFamilyName));
            this.font.__n7f2253d7e228b22a08bda1f0(this.font.__nbbb965ab0c80d6538cf2184b().Previous().GetName(NameTable3.NameID.FontSubfamilyName));
        }
    }

    private void LoadTable(string name, FontTable table, BigEndianReader reader)
    {
        this.LoadTable(name, table, reader, true);
    }

    private void LoadTable(string name, FontTable table, BigEndianReader reader, bool required)
    {
        // A table is read only if it exists and its offset lies before the end of the reader; an
        // offset equal to Length counts as out of range.
        if (table != null && table.Offset() < reader.Length())
        {
            try
            {
                // The position is saved and restored so that reading one table does not move the
                // reader for the next; after an end-of-stream error in Tolerant mode the restore
                // is skipped.
                long position = reader.Position();
                table.ReadTable(reader);
                reader.Seek(position);
            }
            catch (System.IO.EndOfStreamException ex)
            {
                // Outside Tolerant mode a truncated table aborts the whole parse; any other
                // failure is wrapped in an EncodingException formatted with the table's name.
                if (ParserSettings.kih().kij() != ParserSettings.ParsingStrictness.Tolerant)
                {
                    throw new FontParsingException(spr4380.mrp(29752), ex);
                }
            }
            catch (System.Exception ex2)
            {
                throw new EncodingException(string.Format(spr4380.mrp(29752), name), ex2);
            }
            return;
        }
        // Optional tables that are absent or out of range are skipped without error.
        if (required)
        {
            if (table != null)
            {
                throw new EncodingException(string.Format(spr4380.mrp(29752), name));
            }
            throw new EncodingException(string.Format(spr4380.mrp(29752), name));
        }
    }

    #endregion
}
