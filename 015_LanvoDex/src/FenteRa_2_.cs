using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Drawing;
using System.Diagnostics;

#region ttf


/// <summary>
/// Supplies font measurements for text layout by reading them from the tables of the wrapped font.
/// Where a table is absent, each member falls back to a fixed value.
/// </summary>
internal class FontMetricsProvider : CostModel
{
    #region Variables And Constructor

    ActionCollection2 font;
    BoundingBox3 bounds;
    AffineMatrix transformMatrix;
    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")] CmapSubtable cmapSubtable;
    private object boundsLock = new object();
    private object matrixLock = new object();

    /// <summary>
    /// Caches the first cmap subtable for platform 3, encoding 1 (Windows Unicode BMP). If the font
    /// has none, GetCharWidth returns 0 for every character.
    /// </summary>
    public FontMetricsProvider(ActionCollection2 source)
    {
        font = source;
        if (source != null)
        {
            if (source.Layout != null)
            {
                CmapSubtable[] subtables =
                    source.Layout.GetEntries((ushort)3, (ushort)1);
                if (subtables != null)
                {
                    if (subtables.Length > 0)
                        cmapSubtable = subtables[0];
                }
            }
        }
    }

    #endregion

    #region GetCharWidth

    [Obsolete("please use TTFFont.Encoding.DecodeToGID(char unicode) => GetGlyphWidth(glyphId) instead")]
    internal double GetCharWidth(char character)
    {
        int glyphId;
        HorizontalMetricsTable.HorizontalMetric glyphMetrix;

        // A zero character, or a font without that subtable, yields a width of 0 rather than an
        // error.
        if (character != 0)
        {
            if (cmapSubtable != null)
            {
                glyphId = cmapSubtable.GetGlyphIndex(character);
                glyphMetrix = font.Border.Metrics().Get(Math.Min(glyphId, font.Border.Metrics().Count() - 1));

                // Divides by the value that UnitsPerEm also returns, so the result is in ems. For
                // example, an advance of 1024 in a 2048-unit font gives 0.5.
                return ((double)(glyphMetrix.AdvanceWidth &
                    0xFFFF)) / font.Next.aiki();
            }
        }

        return 0;
    }

    #endregion

    #region GetAdvanceWidth
    /// <summary>
    /// Gets the advance width of the glyph.
    /// </summary>
    /// <param name="code">The code for the glyph, which
    /// width is to define.</param>
    /// <returns>The advance width of the glyph corresponding
    /// to the specified code in font design units.</returns>
    public override double GetWidth(ValueBase code)
    {
        // Character code.
        ZeroValue charCode = code as ZeroValue;

        if (charCode != null)
        {
            // With a single long metric, every code gets that one advance. This matches the hmtx
            // rule that the last long advance repeats for all later glyphs.
            if (font.Border.Metrics().Count() == 1)
                return font.Border.Metrics().Get(0).AdvanceWidth;

            // Codes beyond the last long metric take a value from Style() instead of indexing past
            // the list.
            if (charCode.GetValue() > font.Border.Metrics().Count() - 1)
                return font.Style.adlb();

            return font.Border.Metrics().Get(
                charCode.GetValue()).AdvanceWidth;
        }
        else
            return base.GetWidth(code);
    }

    #endregion
    #region Vertical metrics
    public override double Weight
    {
        get { return Ascent2(); }
        set { Ascent2(value); }
    }

    public override double Descent
    {
        get { return Descent2(); }
    }

    public double Ascent2()
    {
        if (font.Style != null)
            return font.Style.adlc();

        return 0;
    }

    /// <summary>
    /// The value is cast to short, so fractions are truncated and values outside the short range
    /// wrap.
    /// </summary>
    public void __nd59eced1ded07f84c145592f(double value)
    {
        if (font.Style != null)
            font.Style.adla((short)value);
    }


    public double Descent2()
    {
        if (font.Style != null)
            return font.Style.adld();
        return 0;
    }

    /// <summary>
    /// The value is cast to short, so fractions are truncated and values outside the short range
    /// wrap.
    /// </summary>
    public void Ascent2(double value)
    {
        if (font.Style != null)
            font.Style.adlc((short)value);
    }


    public override double RightSide
    {
        get { return __n31489056e0916d59fe3add79(); }
    }

    public double __n31489056e0916d59fe3add79()
    {
        if (font.Style != null)
            return font.Style.adla();
        return 0;
    }
    #endregion

    #region TopExtent


    public override double Ascent
    {
        get { return TopExtent(); }
    }

    public double TopExtent()
    {
        if (font.Action != null)
            return font.Action.aacz();

        // Without Action() the extent falls back to another metric of this provider rather than to
        // 0.
        return Descent;
    }

    #endregion

    #region BottomExtent
    public override double Spacing
    {
        get { return BottomExtent(); }
    }

    public double BottomExtent()
    {
        if (font.Action != null)
            return font.Action.aada();

        return RightSide;
    }

    #endregion

    #region LeftExtent
    public override double LeftSide
    {
        get { return LeftExtent(); }
    }

    public double LeftExtent()
    {
        if (font.Action != null)
            return font.Action.aacy();

        return Descent;
    }

    #endregion


    #region Bounds5
    /// <summary>
    /// Gets the glyphs' metrics as a
    /// <see cref="T:BoundingBox3"/> instance.
    /// </summary>
    /// <returns>Font's glyphs' metrics.</returns>
    public override BoundingBox3 Bounds
    {
        get { return Bounds5(); }
    }

    public BoundingBox3 Bounds5()
    {
        // Double-checked locking builds the box only once, even when several threads ask for it at
        // the same time.
        if (bounds == null)
        {
            lock (boundsLock)
            {
                if (bounds == null)
                {
                    // Without Next() the box is all zeros.
                    if (font.Next != null)
                        bounds = new BoundingBox3(
                            font.Next.aikm(),
                            font.Next.aikn(),
                            font.Next.aiko(),
                            font.Next.aikp());
                    else
                        bounds = new BoundingBox3(0, 0, 0, 0);
                }
            }
        }

        return bounds;
    }
    #endregion

    #region TransformMatrix

    /// <summary>
    /// Gets the font's matrix used to transform to
    /// the 1000-based space.
    /// </summary>
    /// <returns>The font's matrix.</returns>
    public override AffineMatrix Matrix
    {
        get { return TransformMatrix(); }
    }

    public AffineMatrix TransformMatrix()
    {
        // Double-checked locking builds the matrix only once. The scale is fixed by Count() at its
        // first use and is never recomputed.
        if (transformMatrix == null)
        {
            lock (matrixLock)
            {
                if (transformMatrix == null)
                {
                    transformMatrix = new AffineMatrix(new double[]
                        {
                            1d / this.Count,
                            0, 0,
                            1d / this.Count,
                            0, 0
                        });
                }
            }
        }

        return transformMatrix;
    }

    #endregion

    #region GetKerningValue
    /// <summary>
    /// Gets the kerning amount between a given pair of glyph
    /// codes.
    /// </summary>
    /// <param name="first">The first code.</param>
    /// <param name="second">The second code.</param>
    /// <returns>Kerning amount between the given pair of glyph
    /// codes.</returns>
    public override double Distance(ValueBase first,
        ValueBase second)
    {
        // Kerning pairs held by this instance take precedence. Only when it has none are the pairs
        // of Font().adkj() consulted. A pair found in neither gives 0.
        if (distances.Count > 0)
            return base.Distance(first, second);

        if (font.Font != null)
        {
            if (font.Font.KerningTable.distances.Count > 0)
                return font.Font.KerningTable.
                    Distance(first, second);
        }

        return 0;
    }
    #endregion

    #region UnitsPerEm
    /// <summary>
    /// Gets the font's design units per em value.
    /// This is the height of the em square type
    /// used to design the font.
    /// </summary>
    /// <returns>Font's design units per em value.</returns>
    public override uint Count
    {
        get { return UnitsPerEm(); }
        set { UnitsPerEm(value); }
    }

    public uint UnitsPerEm()
    {
        // Without Next() the value defaults to 1000.
        if (font.Next != null)
            return font.Next.aiki();

        return 1000;
    }

    /// <summary>
    /// Sets the design units per em value.
    /// </summary>
    /// <param name="value">Design units per em value.</param>
    public void UnitsPerEm(uint value)
    {
        if (font.Next != null)
            font.Next.aikj(value);
    }
    #endregion

    #region Hash code
    /// <summary>
    /// Gets the hash code for the specified code
    /// which is to be used in hash algorithms
    /// and data structures such as a hash table.
    /// </summary>
    /// <param name="code">The code.</param>
    /// <returns>A hash code for the specified code,
    /// suitable for use in hashing algorithms and
    /// data structures like a hash table.</returns>
    /// <exception cref="T:System.NullReferenceException">
    /// The code is a null reference.</exception>
    public override int GetKey(
        ValueBase code)
    {
        // Character code.
        ZeroValue charCode = code as ZeroValue;

        // An integer code hashes by its value, so equal codes in separate instances collide as
        // intended. Any other code uses its own hash and throws on null.
        if (charCode != null)
            return charCode.GetValue().GetHashCode();

        return code.GetHashCode();
    }
    #endregion
}

/// <summary>
/// Represents the 'hmtx' table.
/// </summary>
internal class HorizontalMetricsTable : FontTable
{
    #region 'hmtx' table strings

    /// <summary>
    /// The name of the table as it is recorded in the
    /// table directory.
    /// </summary>
    public const string TableTag = "hmtx";

    /// <summary>
    /// The name of the table as it is recorded in
    /// log messages and error messages.
    /// </summary>
    public const string TableName = "hmtx";

    #endregion

    #region Variables

    private HorizontalMetricList metrics;
    private short[] leftSideBearings;

    #endregion

    #region Constructors

    public HorizontalMetricsTable(ActionCollection2 font) : base(font) {}
    public HorizontalMetricsTable(LinkedNode node,
        uint checksum, uint offset, uint length)
        : base(node, checksum, offset, length)
    {}

    #endregion

    #region Metrics
    /// <summary>
    /// Gets the known glyphs' metrics of the font.
    /// </summary>
    public HorizontalMetricList Metrics()
    {
        // Makes sure the table has been parsed.
        EnsureLoaded();

        return metrics;
    }


    #endregion

    #region LeftSideBearings
    /// <summary>
    /// Gets the left side bearings of glyphs
    /// of indices greater then the count of
    /// glyphs custom glyphs in hmtx.
    /// </summary>
    public short[] LeftSideBearings()
    {
        // Makes sure the table has been parsed.
        EnsureLoaded();

        return leftSideBearings;
    }
    #endregion

    #region Load(BigEndianReader reader)

    internal override void ReadTable(BigEndianReader reader)
    {
        base.ReadTable(reader);
    }

    #endregion

    #region Parse(BigEndianReader reader)
    /// <summary>
    /// The table holds one long metric (advance plus left side bearing) for each of the first
    /// adkz() glyphs. After those come bare left side bearings for the remaining glyphs, which
    /// reuse the last advance.
    /// </summary>
    protected override void ReadContent(BigEndianReader reader)
    {
        base.ReadContent(reader);

        // A table created from a font object rather than read from a file starts empty.
        if (SourceOnly)
        {
            metrics = new HorizontalMetricList();
            leftSideBearings = new short[0];
            return;
        }

        // Goes to the position where the glyphs metrics
        // begin.
        reader.Seek(Offset);

        // Gets the count of the long horizontal metrics.
        int longHorzMetricsCount = Source.Style.adkz();

        // The capacity is only a hint. The loop below reads exactly longHorzMetricsCount records
        // of 4 bytes each.
        metrics = new HorizontalMetricList(longHorzMetricsCount);

        int i = 0;

        while (true)
        {
            // Have all glyphs metrics been read?
            if (i >= longHorzMetricsCount)
                break;

            // Reads metrics for the glyph.
            metrics.Add(new HorizontalMetric(
                reader.ReadUInt16(),
                reader.ReadInt16()));

            i++;
        }

        // Gets the number of glyphs without long metrics.
        int numGlyphs = Source.Parent.aiiw() -
            Source.Style.adkz();

        // A glyph count smaller than the long metric count leaves no bearings to read.
        if (numGlyphs < 0)
        {
            leftSideBearings = new short[0];
            return;
        }

        leftSideBearings = new short[numGlyphs];

        int j = 0;

        while (true)
        {
            // Have all left side bearings been read?
            if (j >= numGlyphs)
                break;

            // A table cut short keeps the bearings read so far. The slots that were not read stay
            // 0.
            if (reader.IsAtEnd)
                return;

            leftSideBearings[j] = reader.ReadShort();

            j++;
        }
    }

    #endregion

    #region Write(out byte[] data, out uint offset, out uint length)
    /// <summary>
    /// Gets the raw data of the table.
    /// </summary>
    /// <param name="data">The raw data of the table.</param>
    /// <param name="offset">The offset of the table's data
    /// in the TTF.</param>
    /// <param name="length">The length of the table in the TTF.</param>
    internal override void ReadRawTable(
        out byte[] data,
        out uint offset,
        out uint length)
    {
        // A table that came from a file is copied byte for byte. It is rebuilt only when it was
        // created from a font object.
        if (!SourceOnly)
        {
            base.ReadRawTable(out data, out offset, out length);
            return;
        }

        // Creates the table data from the metrics.
        {
            using (System.IO.MemoryStream ms =
                new System.IO.MemoryStream())
            {
                BigEndianWriter3 bw = new BigEndianWriter3(ms, true);

                // Writes longHorMetrics data.

                int i = 0;

                // Writes the same layout that Parse reads: every long metric first, then the bare
                // bearings. Swapping the two loops would make the table unreadable.
                while (i < metrics.Count())
                {
                    HorizontalMetric item = metrics.Get(i);

                    bw.WriteUInt16(item.AdvanceWidth);
                    bw.WriteInt16(item.LeftSideBearing);

                    i++;
                }

                short[] buffer = leftSideBearings;

                i = 0;

                while (i < buffer.Length)
                {
                    short bearing = buffer[i];

                    bw.WriteShortValue(bearing);

                    i++;
                }

                WriteTable(bw, ms, out data,
                    out offset, out length);
            }
        }
    }
    #endregion

    #region IsSupported
    internal override bool IsSupported()
    {
        // The table can be written only when both lists match the counts that the other tables
        // declare. For example, with 100 glyphs and 90 long metrics it needs exactly 90 metrics
        // and 10 bearings.
        return metrics.Count() !=
            Source.Style.adkz() ||
            leftSideBearings.Length !=
            Source.Parent.aiiw() -
            Source.Style.adkz() ? false : true;
    }
    #endregion

    #region Nested types

    /// <summary> 
    /// Represents a longHorMetric (Long Horizontal Metrics) record
    /// with the advance width and the leftSideBearing
    /// (Left Side Bearing in FUnits).
    /// </summary>
    public struct HorizontalMetric
    {
        #region Variables

        /// <summary>
        /// Gets the advance width in FUnits.
        /// </summary>
        public ushort AdvanceWidth;

        /// <summary>
        /// Gets the LSB in FUnits.
        /// </summary>
        /// <remarks>
        /// The leftSideBearing is the X-coordinate of
        /// the glyph's left-most point.
        /// </remarks>
        public short LeftSideBearing;

        #endregion

        #region Constructors

        /// <summary>
        /// Values are stored as given. Advances are unsigned 16-bit and bearings are signed 16-bit,
        /// as in the file.
        /// </summary>
        public HorizontalMetric(ushort advanceWidth, short leftSideBearing)
        {
            LeftSideBearing = leftSideBearing;
            AdvanceWidth = advanceWidth;
        }

        #endregion
    }

    /// <summary>
    /// A collection of the glyphs's metrics known in the font.
    /// </summary>
    [DefaultMember("Item")]
    internal class HorizontalMetricList
    {
        #region Variables

        private List<HorizontalMetric> items;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:HorizontalMetricList"/>
        /// class with specified capacity.
        /// </summary>
        /// <param name="capacity">The initial capacity.</param>
        public HorizontalMetricList(int capacity)
        {
            items = new List<HorizontalMetric>(capacity);
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:HorizontalMetricList"/> class.
        /// </summary>
        public HorizontalMetricList()
        {
            items = new List<HorizontalMetric>();
        }

        #endregion

        #region Count()
        /// <summary>
        /// Gets the number of glyphs in the collection.
        /// </summary>
        public int Count()
        {
            return items.Count;
        }
        #endregion

        #region Get


        /// <summary>
        /// Gets the glyph's metrix by specified index.
        /// </summary>
        public HorizontalMetric Get(int glyphIndex)
        {
            // The index is not checked. A glyph index past Count() throws from the list.
            return items[glyphIndex];
        }

        #endregion

        #region Set
        /// <summary>
        /// Sets the metrix of the glyph by specified index.
        /// </summary>
        /// <param name="glyphIndex">Index of the glyph.</param>
        /// <param name="glyphMetrics">The glyph's metrics.</param>
        public void Set(int glyphIndex, HorizontalMetric glyphMetrics)
        {
            items[glyphIndex] = glyphMetrics;
        }
        #endregion

        #region Add
        /// <summary>
        /// Adds the glyph's metrix to the collection.
        /// </summary>
        /// <param name="metrix">The glyph's metrix to add.</param>
        public void Add(HorizontalMetric metrix)
        {
            items.Add(metrix);
        }
        #endregion
    }
    #endregion
}
#endregion

/// <summary>
/// Specifies the error messages (ids for the error messages).
/// </summary>
internal class FontErrorMessages
{
    /// <summary>
    /// The TTF font can't be parsed or be subsetted due
    /// to unexpected error.
    /// </summary>
    /// <remarks>
    /// In particular the TTF file format is not supported.
    /// </remarks>
    public const string UnexpectedError =
        "Unexpected TTF font parsing error.";


    /// <summary>
    /// The TTC font can't be parsed due to
    /// incorrect file header.
    /// </summary>
    public const string IncorrectTtcHeader =
        "Incorrect TTC file header.";

    /// <summary>
    /// Parsing of the required table
    /// has failed.
    /// </summary>
    public const string TableParsingFailed =
        "Parsing of table '{0}' has failed.";

    /// <summary>
    /// Failed to find the required table '{0}'.
    /// </summary>
    public const string TableNotFound =
        "The required table '{0}' was not found.";

    /// <summary>
    /// The required table '{0}' is out of the file.
    /// </summary>
    public const string TableOutOfFile =
        "The required table '{0}' is out of file. " +
        "The font file is broken.";

    /// <summary>
    /// The TTF has unexpectedly ended. 
    /// </summary>
    public const string UnexpectedEndOfFile =
        "Unexpected end of file. The font file is cropped.";

    /// <summary>
    /// Using specified encoding is not supported
    /// by this font file.
    /// </summary>
    public const string EncodingNotSupported =
        "The encoding type is not supported by this font.";

    /// <summary>
    /// Impossible writing to the FileStream
    /// opened only for reading.
    /// </summary>
    public const string WritingNotSupported =
        "This writing operation is not supported.";
}

/// <summary>
/// The exception that is thrown when unexpected TTF parsing
/// error occurs.
/// </summary>
internal class FontParsingException : InvalidFontException
{
    /// <summary>
    /// Initializes a new instance of
    /// the <see cref="FontParsingException"/> class.
    /// </summary>
    public FontParsingException()
    { }

    /// <summary>
    /// Initializes a new instance of
    /// the <see cref="FontParsingException"/> class.
    /// </summary>
    /// <param name="message">The exception's message.</param>
    public FontParsingException(string message)
        : base(message)
    { }

    /// <summary>
    /// Initializes a new instance of
    /// the <see cref="FontParsingException"/> class.
    /// </summary>
    /// <param name="message">The exception's message.</param>
    /// <param name="innerException">The inner exception.</param>
    public FontParsingException(string message, Exception innerException)
        : base(message, innerException)
    { }

    /// <summary>
    /// Initializes a new instance of
    /// the <see cref="FontParsingException"/> class with
    /// serialized data.
    /// </summary>
    /// <param name="info">The <see cref="T:SerializationInfo"/> that
    /// holds the serialized object data about the exception being
    /// thrown.</param>
    /// <param name="context">The <see cref="T:StreamingContext"/> that
    /// contains contextual information about the source or destination.
    /// </param>
    public FontParsingException(SerializationInfo info,
        StreamingContext context)
        : base(info, context)
    { }
}


#region outline
/// <summary>
/// Builds the contour points of a glyph from its path elements.
/// </summary>
internal class GlyphDataBuilder
{
    #region Variables

    private int totalPointCount, totalContourCount;
    private GlyphContour glyph = new GlyphContour();

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="T:GlyphDataBuilder"/> class.
    /// </summary>
    public GlyphDataBuilder()
    {}

    #endregion

    #region Result()

    /// <summary>
    /// Gets the built glyph contours.
    /// </summary>
    public GlyphContour Result()
    {
        return glyph;
    }

    #endregion

    #region Path to contours


    /// <summary>
    /// Builds the contours from the path elements of
    /// the specified page.
    /// </summary>
    /// <param name="page">The page to get path elements from.</param>
    public void Build(GlyphPage page)
    {
        if (page == null)
            throw new ArgumentNullException(
                "A reference to a font instance is null.");

        Process(page, true);
        Process(page, false);
    }


    /// <summary>
    /// Counts the points and contours when <paramref name="countOnly"/>
    /// is set, otherwise adds them.
    /// </summary>
    private void Process(GlyphPage page, bool countOnly)
    {
        // Coordinates are truncated to whole units.
        long x = 0;
        long y = 0;
        bool isContourOpen = false;
        // Counting mode adds 1 for the start point of each opened contour, 1 per line and 3 per
        // curve. For example, a move followed by two lines and a close counts 1 contour and 3
        // points.
        foreach (EntryItem pathElem in page.GetElements().scx())
        {
            Point2D moveTo = pathElem as Point2D;
            Vector2 lineTo = pathElem as Vector2;
            TrianglePoints curve = pathElem as TrianglePoints;

            // A move ends any open contour. Only the adding pass records its end and takes the new
            // current point. Counting needs no coordinates.
            if (moveTo != null)
            {
                isContourOpen = false;

                if (!countOnly)
                {
                    CloseContour();
                    x = (long)moveTo.X;
                    y = (long)moveTo.Y;
                }
            }
            else if (lineTo != null)
            {
                // The first drawing element after a move opens a contour whose first point is the
                // current point. This is why counting adds one extra point per contour.
                if (!isContourOpen)
                {
                    isContourOpen = true;

                    if (countOnly)
                    {
                        totalContourCount++;
                        totalPointCount++;
                    }
                    else
                    {
                        StartContour();
                        AddSegment(x, y, 1);
                    }
                }

                if (countOnly)
                    totalPointCount++;
                else
                {
                    x = (long)lineTo.X;
                    y = (long)lineTo.Y;

                    AddSegment(x, y, 1);
                }
            }
            else if (curve != null)
            {
                if (!isContourOpen)
                {
                    isContourOpen = true;

                    if (countOnly)
                    {
                        totalContourCount++;
                        totalPointCount++;
                    }
                    else
                    {
                        StartContour();
                        AddSegment(x, y, 1);
                    }
                }

                // The curve's three points are two off-curve control points followed by an
                // on-curve end point.
                if (countOnly)
                    totalPointCount += 3;
                else
                {
                    x = (long)curve.X1;
                    y = (long)curve.Y1;

                    AddSegment(x, y, 0);

                    x = (long)curve.X2;
                    y = (long)curve.Y2;

                    AddSegment(x, y, 0);

                    x = (long)curve.X3;
                    y = (long)curve.Y3;

                    AddSegment(x, y, 1);
                }
            }
            else if (pathElem is LineSegment4)
            {
                // An explicit close ends the contour. A later drawing element without a move
                // starts a new contour at the last point reached.
                isContourOpen = false;

                if (!countOnly)
                    CloseContour();
            }
        }

        // Records the end of the final contour. Calling it again for an already closed contour
        // rewrites the same index.
        if (!countOnly)
            CloseContour();
    }

    #endregion

    #region AddSegment(long x, long y, byte onCurve)

    /// <summary>
    /// Adds a point to the glyph contours.
    /// </summary>
    public void AddSegment(long x, long y, byte onCurve)
    {
        // The arrays are allocated once, sized by the counting pass. Points beyond totalPointCount
        // throw.
        if (glyph.points == null)
        {
            glyph.points = new Accumulator2D[totalPointCount];
            glyph.flags = new char[totalPointCount];
        }

        glyph.points[glyph.pointCount] = new Accumulator2D();
        glyph.points[glyph.pointCount].X =
            x;
        glyph.points[glyph.pointCount].Y =
            y;

        // The flag is 1 for an on-curve point and 2 for an off-curve point.
        glyph.flags[glyph.pointCount] =
            onCurve != 0 ? (char)1 : (char)2;

        glyph.pointCount++;
    }

    #endregion

    #region Contours

    /// <summary>
    /// Starts a new contour.
    /// </summary>
    private void StartContour()
    {
        // The array is sized by the counting pass. Contours beyond totalContourCount throw when
        // they are closed.
        if (glyph.contourEnds == null)
            glyph.contourEnds = new short[totalContourCount];

        glyph.contourCount++;
    }

    /// <summary>
    /// Records the end point of the current contour.
    /// </summary>
    private void CloseContour()
    {
        // Stores the index of the last point added so far as the end of the current contour. With
        // no contour started it does nothing.
        if (glyph.contourCount > 0)
            glyph.contourEnds[glyph.contourCount - 1] = (short)
                (glyph.pointCount - 1);
    }
    #endregion
}
#endregion
