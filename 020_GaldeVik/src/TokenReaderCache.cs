/// <summary>
/// The Code 93 pattern table, which no folder holds: the 47 character patterns of the standard
/// (0-9, A-Z, - . space $ / + % and the four shift characters), each six bars and spaces over nine
/// modules, with the start pattern 111141 and the stop pattern 1111411. Like the other tables,
/// patterns are stored as the hash the pattern matcher computes, in ascending order, each paired
/// with its character value 0..46 (start 128, stop 129).
/// </summary>
internal class TokenReaderCache : PatternBase
{
    private static TokenReaderCache instance;

    private readonly PathList ranges;

    internal static TokenReaderCache ᜁ()
    {
        if (instance == null)
        {
            instance = new TokenReaderCache();
        }
        return instance;
    }

    internal override PathList RangeSet()
    {
        return ranges;
    }

    private TokenReaderCache()
    {
        int[][] tables = new int[7][]
        {
            new int[8] { 25, 6, 1, 5, 1, 5, 1, 6 },
            new int[47]
            {
                -1913203678, -1913138143, -1913138111, -1911106526, -1898523614, -1898130366, -1898130332, -1898064863, -1898064831, -1507899203,
                -1140635459, -1140569924, -1140569892, -1138538307, -1125955395, -1125562173, -1125562113, -1125496644, -1125496612, 43176994,
                58184737, 58184769, 58250274, 425448481, 425448513, 425514024, 425514050, 425514084, 425907234, 427545633,
                427545665, 427611170, 429839394, 440128545, 440128577, 440194082, 440521799, 440521827, 440587330, 440587364,
                815745213, 830752956, 830752988, 830818493, 1588313432, 1603321175, 2014499874
            },
            new int[47]
            {
                5, 43, 14, 8, 1, 29, 38, 22, 11, 18, 19, 34, 31, 20, 16, 40, 44, 32, 26, 6,
                23, 12, 2, 24, 13, 36, 30, 39, 4, 25, 15, 0, 9, 21, 10, 7, 42, 45, 28, 37,
                46, 33, 27, 17, 35, 41, 3
            },
            new int[1] { 440521767 },
            new int[1] { 128 },
            new int[1] { -1227080453 },
            new int[1] { 129 }
        };
        ranges = new PathList();
        for (int index = 0; index < 7; index++)
        {
            ranges.Add(new IntList());
            ranges.GetAt(index).AddRange(tables[index]);
        }
        Load(ranges.GetAt(0), 5.0f, 1.8f, 4.3f);
    }

    internal override int Revision()
    {
        return 0;
    }

    internal override EncodingMode Orientation()
    {
        return EncodingMode.Code93;
    }

    /// <summary>The stop pattern has seven widths, the others six.</summary>
    internal override int ModuleWidth()
    {
        return 7;
    }

    internal override int MeasureChar(char symbol)
    {
        return symbol == '\u0081' ? 7 : 6;
    }
}
