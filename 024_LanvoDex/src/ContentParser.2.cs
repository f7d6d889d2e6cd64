/*
 * Picks one entry from the input's fof() items, moves a reader to that entry's zpe() position and
 * reads a header plus a directory of tagged records, turning each known tag into a record on an
 * ObjectBuilder. Fifteen table slots are then handled in a fixed order, four of them required. The
 * builder is then wrapped in a Renderer that receives name values from ugn() when it is present.
 * The two public overloads share this path and differ only in where the ConvertOptions reader
 * comes from and who disposes it. FindSourceEntry must run before any reading, since later steps
 * use the sourceEntry it sets.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads a table directory from an input stream and parses the tables it lists.
/// </summary>
internal class ContentParser : IConverter2
{
    /// <summary>
    /// Entry chosen by FindSourceEntry; its zpe() gives the start position and it goes into every
    /// record's ObjectContext.
    /// </summary>
    private ElementInfo sourceEntry;
    /// <summary>
    /// Stream from the last public call; FindSourceEntry searches its fof() items and the Renderer
    /// is built on it.
    /// </summary>
    private InputStream2 typeReader;
    private Renderer _xrefTable;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentParser"/> class.
    /// </summary>
    public ContentParser()
    {
    }
    #endregion

    /// <summary>
    /// Parses the tables of the entry found in the specified input.
    /// </summary>
    public ConvertedValue __n5feceb66ffc86f38d952786c(InputStream2 A_0)
    {
        // This overload builds its own reader from the chosen entry and disposes it. An
        // EndOfStreamException becomes a ParseException unless strictness is Tolerant, in which
        // case the current _xrefTable is returned; any other exception except StreamException is
        // wrapped in a ParseException.
        try
        {
            typeReader = A_0;
            FindSourceEntry();
            InitFromEntry();
        }
        catch (EndOfStreamException ex)
        {
            if (ParserSettings.acwh().acwj() != ParserSettings.ParsingStrictness.Tolerant)
            {
                throw new ParseException("Unexpected end of file parsing a xref table.", ex);
            }
        }
        catch(StreamException)
        {
            // Caught before the general handler so a StreamException keeps its own type instead of
            // being wrapped.
            throw;
        }
        catch (Exception ex)
        {
            throw new ParseException("Failure parsing xref table.", ex);
        }
        return _xrefTable;
    }

    /// <summary>
    /// Parses the tables from the specified stream.
    /// </summary>
    public ConvertedValue __n5feceb66ffc86f38d952786c(InputStream2 A_0, ConvertOptions A_1)
    {
        // Same flow and error handling as the other overload, but the caller supplies A_1 and
        // keeps ownership of it, since Init never disposes it.
        try
        {
            typeReader = A_0;
            FindSourceEntry();
            Init(A_1);
        }
        catch (EndOfStreamException ex)
        {
            if (ParserSettings.acwh().acwj() != ParserSettings.ParsingStrictness.Tolerant)
            {
                throw new ParseException("Unexpected end of file parsing a xref table.", ex);
            }
        }
        catch(StreamException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ParseException("Failure parsing xref table.", ex);
        }
        return _xrefTable;
    }

    /// <summary>
    /// A lone entry whose zpc() is null is taken as is; otherwise the entry must match one of three
    /// NameRegistry values. Throws InvalidDataException without a stream and InvalidStateException
    /// when nothing matches.
    /// </summary>
    private void FindSourceEntry()
    {
        if (typeReader == null)
        {
            throw new InvalidDataException(
                LanvoDex.Annotations.Pdf3DActivation.b("", 8));
        }
        if (typeReader.fof().Length == 1 && typeReader.fof()[0].zpc() == null)
        {
            sourceEntry = typeReader.fof()[0];
        }
        else
        {
            // The loop runs from the last index down and overwrites sourceEntry on every match, so
            // the lowest-index match wins; matches at 1 and 3 leave entry 1.
            for (int i = typeReader.fof().Length - 1; i >= 0; i--)
            {
                if (typeReader.fof()[i].zpc() == NameRegistry.rgv().ufn() ||
                    typeReader.fof()[i].zpc() == NameRegistry.rgv().ufp() ||
                    typeReader.fof()[i].zpc() == NameRegistry.rgv().ufo())
                {
                    sourceEntry = typeReader.fof()[i];
                }
            }
        }
        if (sourceEntry == null)
        {
            throw new InvalidStateException(
                LanvoDex.Annotations.Pdf3DActivation.b("Бьгöе", 8));
        }
    }

    /// <summary>
    /// The ConvertOptions made from the entry's zpd() is owned here; the finally block disposes it
    /// even when ReadTables throws.
    /// </summary>
    private void InitFromEntry()
    {
        ConvertOptions stream = new ConvertOptions(sourceEntry.zpd());
        try
        {
            ReadTables(stream);
        }
        finally
        {
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
    }

    private void Init(ConvertOptions A_0)
    {
        ReadTables(A_0);
    }

    private void ReadTables(ConvertOptions A_0)
    {
        ObjectBuilder xrefTable = ObjectBuilder.ugk();
        ObjectContext trailer = new ObjectContext(sourceEntry, xrefTable);
        // hwb is the call later used to restore a saved hvy() position, so this moves A_0 to the
        // entry's zpe() offset first.
        A_0.hwb(sourceEntry.zpe());
        // Arguments are evaluated left to right, so one hwo() value and then four hwn() values are
        // read from A_0 in that order.
        HeaderInfo subsection = new HeaderInfo(A_0.hwo(), A_0.hwn(),
            A_0.hwn(), A_0.hwn(), A_0.hwn());
        xrefTable.ugk(subsection);

        // The directory size comes from xrefTable.ugl().jul(), read after the header has been
        // handed to the builder.
        for (int i = 0; i < xrefTable.ugl().jul(); i++)
        {
            // All four fields are read before the tag lookup, so an unknown tag is still consumed
            // and the next pass starts at the following entry.
            string type = A_0.hwc(4);
            uint size = A_0.hwo();
            uint idxRoot = A_0.hwo();
            uint idxPrev = A_0.hwo();

            string lowerToken = type.ToLower().Trim();
            // The static tag table is built once, on the first directory entry any instance reads;
            // it maps keys to cases 0 to 14.
            if (OperatorTable.aeuy == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(15);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 0);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 1);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 2);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 3);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 4);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 5);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 6);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 7);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 8);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 9);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 10);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 11);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 12);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 13);
                keys.Add(LanvoDex.Annotations.Pdf3DActivation.b("", 10), 14);
                OperatorTable.aeuy = keys;
            }

            int index;
            if (!OperatorTable.aeuy.TryGetValue(lowerToken, out index))
            {
                continue;
            }

            // Each case builds one record type from the shared trailer context and this entry's
            // size, idxRoot and idxPrev, then hands it to xrefTable.ugk.
            switch (index)
            {
                case 0:
                    xrefTable.ugk(new NameRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 1:
                    xrefTable.ugk(new GlyphRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 2:
                    xrefTable.ugk(new MatrixRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 3:
                    xrefTable.ugk(new SpacingRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 4:
                    xrefTable.ugk(new ShadingRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 5:
                    xrefTable.ugk(new ClipRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 6:
                    xrefTable.ugk(new BlendRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 7:
                    xrefTable.ugk(new OffsetRecord2(trailer, size, idxRoot, idxPrev));
                    break;

                case 8:
                    xrefTable.ugk(new ImageRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 9:
                    xrefTable.ugk(new MaskRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 10:
                    xrefTable.ugk(new FontRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 11:
                    xrefTable.ugk(new ColorStopRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 12:
                    xrefTable.ugk(new PathRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 13:
                    xrefTable.ugk(new TextRecord(trailer, size, idxRoot, idxPrev));
                    break;

                case 14:
                    xrefTable.ugk(new LinkRecord(trailer, size, idxRoot, idxPrev));
                    break;
            }
        }

        // Fixed order; the four calls without a false argument (ugm, ugo, ugs, ugt) throw when
        // their table is absent, the other eleven are skipped.
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugm(), A_0);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugn(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugo(), A_0);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugp(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugr(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugs(), A_0);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugt(), A_0);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugu(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugq(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugv(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugw(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugx(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugy(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.ugz(), A_0, false);
        ParsePrimitiveObjects(LanvoDex.Annotations.Pdf3DActivation.b("", 10), xrefTable.uha(), A_0, false);

        _xrefTable = new Renderer(typeReader, xrefTable);

        // Name values are copied only when ugn() is non-null; __n7f2253d7e228b22a08bda1f0 gets the
        // FullName value and then the PostScriptName value, so their order decides which it keeps
        // if it stores one.
        if (_xrefTable.__nbdd2d3af3a5a1213497d4f1f().ugn() != null)
        {
            _xrefTable.__n7f2253d7e228b22a08bda1f0(_xrefTable.__nbdd2d3af3a5a1213497d4f1f().ugn().__nbdd2d3af3a5a1213497d4f1f(NameRecord.NameID.FullName));
            _xrefTable.rex(_xrefTable.__nbdd2d3af3a5a1213497d4f1f().ugn().acvk(NameRecord.NameID.FullName));
            _xrefTable.__n7f2253d7e228b22a08bda1f0(_xrefTable.__nbdd2d3af3a5a1213497d4f1f().ugn().acvk(NameRecord.NameID.PostScriptName));
            _xrefTable.__n8722616204217eddb39e7df9(_xrefTable.__nbdd2d3af3a5a1213497d4f1f().ugn().__nbdd2d3af3a5a1213497d4f1f(NameRecord.NameID.FontFamily));
            _xrefTable.__n96061e92f58e4bdcdee73df3(_xrefTable.__nbdd2d3af3a5a1213497d4f1f().ugn().__nbdd2d3af3a5a1213497d4f1f(NameRecord.NameID.FontSubfamily));
        }
    }

    private void ParsePrimitiveObjects(string A_0, EntryBase A_1, ConvertOptions A_2)
    {
        ParsePrimitiveObjects(A_0, A_1, A_2, true);
    }

    /// <summary>
    /// A_0 is the name used in error messages and A_3 marks the table as required. A null table, or
    /// one whose fnd() is at or past A_2.hvz(), returns silently when A_3 is false and throws
    /// ContentException when true.
    /// </summary>
    private void ParsePrimitiveObjects(string A_0, EntryBase A_1, ConvertOptions A_2, bool A_3)
    {
        if (A_1 == null || A_1.fnd() >= A_2.hvz())
        {
            if (!A_3)
                return;

            if (A_1 != null)
            {
                throw new ContentException(string.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 10), A_0));
            }
            throw new ContentException(string.Format(LanvoDex.Annotations.Pdf3DActivation.b("", 10), A_0));
        }

        try
        {
            // The position is saved before fnc and restored after it, so each table's parse leaves
            // A_2 where the caller had it.
            long oldPos = A_2.hvy();
            A_1.fnc(A_2);
            A_2.hwb(oldPos);
        }
        catch (EndOfStreamException ex)
        {
            if (ParserSettings.acwh().acwj() != ParserSettings.ParsingStrictness.Tolerant)
            {
                throw new ParseException("Unexpected end of file parsing a table.", ex);
            }
        }
        catch (Exception ex)
        {
            // Any other failure becomes a ContentException carrying the table name and the
            // original exception.
            throw new ContentException(string.Format(LanvoDex.Annotations.Pdf3DActivation.b("Молз", 10),
                A_0), ex);
        }
    }
}
