/*
 * Parses a table of values keyed by pairs from a DataReader into a Hashtable that Map2 exposes.
 * Read skips one header value and takes a subtable count. It then walks each subtable by its
 * stated size, so subtables it does not parse are stepped over. Only subtables whose flag passes
 * the format and bit tests are handed to ReadPairs, which fills the one shared Hashtable.
 */
using System.Collections;

/// <summary>
/// Table of kerning pairs.
/// </summary>
internal class CmapTable2
{
    #region Constants

    private const int HorizontalFlag = 1;
    private const int MinimumFlag = 2;
    private const int CrossStreamFlag = 4;

    #endregion

    #region Fields

    private readonly Hashtable m_widths;

    #endregion

    #region Constructors

    public CmapTable2(Hashtable A_0)
    {
        m_widths = A_0;
    }

    public CmapTable2() : this(new Hashtable())
    {

    }

    #endregion

    #region Properties

    public Hashtable Map2
    {
        get { return m_widths; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads the table from the data.
    /// </summary>
    /// <param name="reader">Reader for the data.</param>
    /// <returns>Instance of the table.</returns>
    public static CmapTable2 Read(DataReader reader)
    {
        int entries;
        int flag;
        Hashtable entryHash;
        int currentEntry;

        long currentOffset = 0;
        int sizeOfEntry = 0;


        bool isX;
        bool isY;
        bool is2;

        int precText;

        reader.yjn();
        entries = reader.yjn();
        entryHash = new Hashtable();

        for (currentEntry = 0; currentEntry < entries; ++currentEntry)
        {
            // Position is saved before the subtable header is read, so sizeOfEntry is measured
            // from the subtable start.
            currentOffset = reader.yji().Position;
            reader.yjn();
            sizeOfEntry = reader.yjn();
            flag = reader.yjn();
            isX = EndianConverter.yja(flag, HorizontalFlag);
            isY = EndianConverter.yja(flag, MinimumFlag);
            is2 = EndianConverter.yja(flag, CrossStreamFlag);
            // The high byte of the flag is a format number. Flag 0x0001 gives format 0 with only
            // the horizontal bit set and is parsed, while 0x0101 (format 1) or 0x0003 (minimum bit
            // also set) is skipped.
            precText = (flag & 0xFF00) >> 8;

            if (precText == 0 && isX && !isY && !is2)
            {
                ReadPairs(reader, entryHash);
            }

            // Seeking from the saved start, rather than relying on where ReadPairs stopped, keeps
            // the reader aligned: a subtable at position 100 with size 30 puts the next one at
            // 130, whether it was parsed or not.
            reader.yji().Position = currentOffset + sizeOfEntry;
        }

        return new CmapTable2(entryHash);
    }

    private static void ReadPairs(DataReader reader, Hashtable pairs)
    {
        int count;
        int index;
        int left;
        int right;
        int value;

        // A pair count is followed by three header values that are read and discarded before the
        // pairs begin.
        count = reader.yjn();
        reader.yjn();
        reader.yjn();
        reader.yjn();
        for (index = 0; index < count; ++index)
        {
            left = reader.yjn();
            right = reader.yjn();
            value = reader.yjm();
            // Pairs from every accepted subtable share one Hashtable, so a repeated (left, right)
            // key keeps the last value read.
            pairs[new Coordinate(left, right)] = value;
        }
    }

    #endregion
}
