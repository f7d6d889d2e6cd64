/*
 * Collects small internal helpers for barcode output and scanning. BarcodeEncoder3 turns filtered
 * digit text, plus optional check digits, into one pattern string by looking up a stored entry per
 * digit, and CodeJoiner glues two strings around a fixed separator. RegionFiller runs a
 * breadth-first flood fill over a 2D grid level by level, marking zero cells reachable from seed
 * points and reporting each level to an optional observer. AnchoredPoint adds a position to a
 * graph node, ResultSink forwards scan results for validation, and ScannerSettingsWrapper passes
 * each of its calls through to a ScannerSettingsBase implementation.
 */
using System;
using System.Collections;
using System.Drawing;
using GaldeVik.WebUI;

internal class BarcodeEncoder3 : EncoderBase
{
    internal const string ShortPattern = "110";

    internal const string LongPattern = "1001";

    /// <summary>
    /// Ten entries, one per decimal digit, filled once by the static constructor before any
    /// instance is used; Decode indexes it by the digit's value.
    /// </summary>
    private static string[] DigitPatterns;

    static BarcodeEncoder3()
    {
        DigitPatterns = new string[]
        {
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11),
            BarCodeHtmlHelper.DecodeString("", 11)
        };
    }

    internal BarcodeEncoder3(BarcodeControl control) : base(control)
    {
    }

    /// <summary>
    /// Output is the leading string, then one DigitPatterns entry per character of the data (check
    /// digits included), then the trailing string.
    /// </summary>
    internal override string Decode(string text)
    {
        // Only characters found in EncodingTables.StartPattern survive; the lookup below subtracts
        // '0', so any surviving character outside '0' to '9' gives an index outside the table and
        // throws.
        string data = EncodingTables.KeepCharsIn(text, EncodingTables.StartPattern);
        // The data text is recorded before check digits are appended, so it holds only the
        // filtered input; the check digits are recorded separately below.
        this.SetDataText(data);
        string result = BarCodeHtmlHelper.DecodeString("", 0);
        // Check digits are added only when Theme is Enable; a null segment or a null value leaves
        // the data unchanged.
        if (this.Theme == TokenKind.Enable)
        {
            EncodedSegment checkSegment = new CheckDigitCalculator().Calculate(this.Source.Symbology, data);
            if (checkSegment != null)
            {
                string checkDigits = checkSegment.GetValue();
                if (checkDigits != null)
                {
                    this.SetCheckSumText(checkDigits);
                    data += checkDigits;
                }
            }
        }
        for (int index = 0; index < data.Length; index++)
        {
            // For example, the character '7' minus '0' gives index 7, the entry for seven.
            result += DigitPatterns[data[index] - '0'];
        }
        result += BarCodeHtmlHelper.DecodeString("", 0);
        return result;
    }
}

internal class CodeJoiner : PatternEncoder
{
    internal CodeJoiner(BarcodeControl control) : base(control)
    {
    }

    /// <summary>
    /// The separator sits between the two parts, so the order of first and second is kept in the
    /// result.
    /// </summary>
    internal override string Combine(string first, string second)
    {
        return first + BarCodeHtmlHelper.DecodeString("", 7) + second;
    }
}

internal class RegionFiller
{
    /// <summary>
    /// Square-grid shortcut: size is used for both width and height, with no list of filled points,
    /// no cap and no observer.
    /// </summary>
    public static int FillRegion(int[,] grid, int size, ArrayList seeds, int fillValue, bool excludeDiagonals)
    {
        return RegionFiller.FillRegion(grid, size, size, seeds, fillValue, excludeDiagonals, null, int.MaxValue, null);
    }

    public static int FillRegion(int[,] grid, int width, int height, ArrayList seeds, int fillValue, bool excludeDiagonals)
    {
        return RegionFiller.FillRegion(grid, width, height, seeds, fillValue, excludeDiagonals, null, int.MaxValue, null);
    }

    public static int FillRegion(int[,] grid, int width, int height, ArrayList seeds, int fillValue, bool excludeDiagonals, ArrayList filledPoints, int maxFilledPoints)
    {
        return RegionFiller.FillRegion(grid, width, height, seeds, fillValue, excludeDiagonals, filledPoints, maxFilledPoints, null);
    }

    /// <summary>
    /// Each pass of the loop is one breadth-first level: the current points are counted, optionally
    /// recorded and shown to the observer, then every zero neighbour is set to fillValue and
    /// becomes part of the next level. The return value is the sum of all level sizes, seeds
    /// included. fillValue must be nonzero, since a cell left at 0 passes the test again on later
    /// levels and the loop would not end. The grid is indexed [x, y], so its first dimension must
    /// be at least width and its second at least height.
    /// </summary>
    public static int FillRegion(int[,] grid, int width, int height, ArrayList seeds, int fillValue, bool excludeDiagonals, ArrayList filledPoints, int maxFilledPoints, IFillObserver observer)
    {
        // The seed list is cloned, so the caller's list is not changed when the loop replaces
        // current with each new level.
        ArrayList current = (ArrayList)seeds.Clone();
        int total = 0;
        while (0 < current.Count)
        {
            total += current.Count;
            // The cap is checked before a whole level is added, so the list can end up holding
            // more than maxFilledPoints once the last added level is large.
            if (filledPoints != null && filledPoints.Count <= maxFilledPoints)
            {
                filledPoints.AddRange(current);
            }
            if (observer != null)
            {
                observer.BeginLevel(current);
            }
            ArrayList next = new ArrayList();
            foreach (Point point in current)
            {
                // The offset range is clipped at the grid edges so neighbours never fall outside
                // 0..width-1 or 0..height-1; for a point at X = 0 in a grid of width 5, offsetX
                // runs only from 0 to 1.
                int minX = -1;
                if (point.X == 0)
                {
                    minX = 0;
                }
                int maxX = 1;
                if (width - 1 == point.X)
                {
                    maxX = 0;
                }
                int minY = -1;
                if (point.Y == 0)
                {
                    minY = 0;
                }
                int maxY = 1;
                if (height - 1 == point.Y)
                {
                    maxY = 0;
                }
                for (int offsetX = minX; offsetX <= maxX; offsetX++)
                {
                    for (int offsetY = minY; offsetY <= maxY; offsetY++)
                    {
                        // Equal absolute offsets mean the four diagonals and the (0, 0) offset of
                        // the point itself, so this leaves only the four edge neighbours; without
                        // it all eight neighbours and the point itself are tested.
                        if (excludeDiagonals && Math.Abs(offsetY) == Math.Abs(offsetX))
                        {
                            continue;
                        }
                        int y = point.Y + offsetY;
                        int x = point.X + offsetX;
                        // Only cells holding 0 count as unfilled; writing the value before adding
                        // the point stops a cell shared by two points on the same level from
                        // entering the next level twice.
                        if (grid[x, y] == 0)
                        {
                            grid[x, y] = fillValue;
                            next.Add(new Point(x, y));
                        }
                    }
                }
            }
            if (observer != null)
            {
                // The observer gets the cells newly filled on this level, which are also the
                // points the next pass starts from.
                observer.EndLevel(next);
            }
            current = next;
        }
        return total;
    }

    public static int FillRegion(sbyte[,] grid, int width, int height, ArrayList seeds, int fillValue, bool excludeDiagonals, ArrayList filledPoints, int maxFilledPoints)
    {
        return RegionFiller.FillRegion(grid, width, height, seeds, fillValue, excludeDiagonals, filledPoints, maxFilledPoints, null);
    }

    /// <summary>
    /// Same level-by-level fill as the int overload, for sbyte grids; here a reached cell is always
    /// written as 1, whatever fillValue holds.
    /// </summary>
    public static int FillRegion(sbyte[,] grid, int width, int height, ArrayList seeds, int fillValue, bool excludeDiagonals, ArrayList filledPoints, int maxFilledPoints, IFillObserver observer)
    {
        ArrayList current = (ArrayList)seeds.Clone();
        int total = 0;
        while (0 < current.Count)
        {
            total += current.Count;
            if (filledPoints != null && filledPoints.Count <= maxFilledPoints)
            {
                filledPoints.AddRange(current);
            }
            if (observer != null)
            {
                observer.BeginLevel(current);
            }
            ArrayList next = new ArrayList();
            foreach (Point point in current)
            {
                int minX = -1;
                if (point.X == 0)
                {
                    minX = 0;
                }
                int maxX = 1;
                if (width - 1 == point.X)
                {
                    maxX = 0;
                }
                int minY = -1;
                if (point.Y == 0)
                {
                    minY = 0;
                }
                int maxY = 1;
                if (height - 1 == point.Y)
                {
                    maxY = 0;
                }
                for (int offsetX = minX; offsetX <= maxX; offsetX++)
                {
                    for (int offsetY = minY; offsetY <= maxY; offsetY++)
                    {
                        if (excludeDiagonals && Math.Abs(offsetY) == Math.Abs(offsetX))
                        {
                            continue;
                        }
                        int y = point.Y + offsetY;
                        int x = point.X + offsetX;
                        if (grid[x, y] == 0)
                        {
                            grid[x, y] = 1;
                            next.Add(new Point(x, y));
                        }
                    }
                }
            }
            if (observer != null)
            {
                observer.EndLevel(next);
            }
            current = next;
        }
        return total;
    }
}

internal class AnchoredPoint : GraphNode
{
    protected Point anchor = new Point(0, 0);

    public Point Position
    {
        get
        {
            return this.anchor;
        }
        set
        {
            this.anchor = value;
        }
    }

    /// <summary>
    /// Copy constructor; Point is a value type, so the copy keeps its own position, and a later
    /// change to one object's Position does not affect the other.
    /// </summary>
    public AnchoredPoint(AnchoredPoint other) : base(other)
    {
        this.anchor = other.anchor;
    }

    public AnchoredPoint(int value, Point position) : base(value)
    {
        this.anchor = position;
    }
}

internal class ResultSink : HandlerBase, IHandler
{
    /// <summary>
    /// The handler takes no action of its own: it passes the result carried by the event arguments
    /// to Dispatcher.ValidateAll.
    /// </summary>
    public override void Handle(object sender, ScanEventArgs args)
    {
        Dispatcher.ValidateAll(args.GetResult());
    }

    public void Register(ElementNode node)
    {
        // A fresh ResultSink is handed to the node instead of this instance, so each registration
        // gets its own handler object.
        node.Dispatch(new ResultSink());
    }
}

/// <summary>
/// Abstract contract for scanner settings: layout sizes, options, limits and four settable scan
/// properties that concrete settings must supply.
/// </summary>
internal abstract class ScannerSettingsBase
{
    internal abstract ScanOptions.Orientation Orientation { get; set; }

    internal abstract ScanOptions.ScanFlags ScanMode { get; set; }

    internal abstract ScanOptions.ScanStrength Strength { get; set; }

    internal abstract ScanOptions.Threshold ThresholdLevel { get; set; }

    internal abstract EncodingMode GetProfile();

    internal abstract Brush2 GetSession();

    internal abstract int Width();

    internal abstract int Height();

    internal abstract int Margin();

    internal abstract OptionSet GetOptions();

    internal abstract ScanMode GetLimits();

    internal abstract bool IsEnabled();

    internal abstract int Count();

    protected ScannerSettingsBase()
    {
    }
}

internal class ScannerSettingsWrapper
{
    /// <summary>
    /// Every member of the wrapper reads or writes through this reference, so setting a property
    /// here changes the wrapped settings object, and anyone else holding it sees the change.
    /// </summary>
    private ScannerSettingsBase settings;

    /// <summary>
    /// The reference is stored as given and not checked; each member then calls through it.
    /// </summary>
    internal ScannerSettingsWrapper(ScannerSettingsBase settings)
    {
        this.settings = settings;
    }

    internal Brush2 GetSession()
    {
        return this.settings.GetSession();
    }

    internal EncodingMode GetProfile()
    {
        return this.settings.GetProfile();
    }

    internal int Width()
    {
        return this.settings.Width();
    }

    internal int Height()
    {
        return this.settings.Height();
    }

    internal int Margin()
    {
        return this.settings.Margin();
    }

    internal OptionSet GetOptions()
    {
        return this.settings.GetOptions();
    }

    internal bool IsEnabled()
    {
        return this.settings.IsEnabled();
    }

    internal ScanMode GetLimits()
    {
        return this.settings.GetLimits();
    }

    internal int Count()
    {
        return this.settings.Count();
    }

    internal ScanOptions.Orientation Orientation
    {
        get
        {
            return this.settings.Orientation;
        }
        set
        {
            this.settings.Orientation = value;
        }
    }

    internal ScanOptions.Threshold ThresholdLevel
    {
        get
        {
            return this.settings.ThresholdLevel;
        }
        set
        {
            this.settings.ThresholdLevel = value;
        }
    }

    internal ScanOptions.ScanStrength Strength
    {
        get
        {
            return this.settings.Strength;
        }
        set
        {
            this.settings.Strength = value;
        }
    }

    internal ScanOptions.ScanFlags ScanMode
    {
        get
        {
            return this.settings.ScanMode;
        }
        set
        {
            this.settings.ScanMode = value;
        }
    }
}
