/*
 * Holds several small internal helpers that share no state and do not call one another. The
 * serializer writes an optional payload into a memory stream and then hands off to an inherited
 * step. The packed one-bit raster is sized from a point size and a resolution. Other helpers build
 * text for an entry and its action items, keep the two end points of a curve segment, drop
 * duplicate list items by key, map chart types to renderer objects, run a request filter, and hold
 * two plain value types.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class StreamSerializer : sprᴌ
{
    internal byte[] Payload;
    public const string PrepMarker = "prep";
    public const string PrepToken = "prep";
    public StreamSerializer(sprἪ source)
        : base(source)
    {
        
    }

    public StreamSerializer(RangeSource source, uint first, uint second, uint third)
        : base(source, first, second, third)
    {
        
    }

    internal override void Serialize(out byte[] data, out uint offset, out uint length)
    {
        // When this check returns false, serialization falls back to the base class, and the
        // payload and stream code below are skipped entirely.
        if (!this.ᜣ())
        {
            base.Serialize(out data, out offset, out length);
            return;
        }

        using (MemoryStream stream = new MemoryStream())
        {
            using (sprᴄ writer = new sprᴄ(stream, true))
            {
                // A null payload writes nothing, so the stream starts with whatever the call below
                // writes.
                if (this.Payload != null)
                {
                    writer.ᜀ(this.Payload);
                }

                // This call must assign all three out values, because the language requires it
                // before Serialize returns; it runs while the writer and stream are still open.
                this.ᜀ(writer, stream, out data, out offset, out length);
            }
        }
    }
}

/// <summary>
/// One-bit raster packed eight pixels per byte along the first index, with offsets subtracted from
/// incoming coordinates before a bit is set.
/// </summary>
internal class BitMatrix
{
    private byte[,] bitmap;
    private double dpi;
    private int points;
    private double pixelSize;
    private int offsetX;
    private int offsetY;
    /// <summary>
    /// Never set by the constructor, so it stays 0 until the Margin setter is called.
    /// </summary>
    private int margin;

    public BitMatrix(int points, double dpi)
    {
        this.dpi = dpi;
        this.points = points;
        // Example: 10 points at 144 dpi gives 144 * 10 / 72 = 20 pixels, so the bitmap is 3 by 20
        // bytes (ceil(20 / 8) = 3).
        this.pixelSize = (double)dpi * points / 72.0;
        int rows = (int)Math.Ceiling(this.pixelSize / 8.0);
        int columns = (int)Math.Ceiling(this.pixelSize);
        this.bitmap = new byte[rows, columns];
        this.offsetX = 0;
        this.offsetY = 0;
    }

    public byte[,] Bitmap()
    {
        return this.bitmap;
    }

    public double Dpi()
    {
        return this.dpi;
    }

    public double PixelSize()
    {
        return this.pixelSize;
    }

    public int Points()
    {
        return this.points;
    }

    public int OffsetX()
    {
        return this.offsetX;
    }

    public void OffsetX(int value)
    {
        this.offsetX = value;
    }

    public int OffsetY()
    {
        return this.offsetY;
    }

    public void OffsetY(int value)
    {
        this.offsetY = value;
    }

    public int Margin()
    {
        return this.margin;
    }

    public void Margin(int value)
    {
        this.margin = value;
    }

    public void SetPixel(int x, int y)
    {
        int row = 0;
        int bit = x - this.offsetX;
        int column = y - this.offsetY;
        // The loop body runs at most once because of the break below; any negative coordinate left
        // after the offsets sets nothing.
        while (bit >= 0 && column >= 0)
        {
            // Turns the x offset into a byte index and a bit within it; for example x = 13 with
            // offset 0 ends as bit 5 of byte index 1.
            while (bit >= 8)
            {
                bit -= 8;
                row++;
            }

            // Coordinates beyond the bitmap raise IndexOutOfRangeException, which is caught, so
            // those pixels are dropped without error.
            try
            {
                this.Bitmap()[row, column] |= (byte)(1 << bit);
            }
            catch (IndexOutOfRangeException)
            {
            }
            break;
        }
    }
}

internal class ActionTextBuilder
{
    public static string BuildText(FileEntry entry)
    {
        // Two formatted pieces come from the entry itself. After them comes either a header with
        // three pieces per action item, or one alternative piece when the entry has no items.
        StringBuilder builder = new StringBuilder();
        int stringKey = 16;
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), entry.ᜀ());
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), entry.ᜁ());
        if (entry.ᜅ() != null && entry.ᜅ().Length > 0)
        {
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new object[0]);
            ActionItem[] items = entry.ᜅ();
            for (int index = 0; index < items.Length; index++)
            {
                ActionItem item = items[index];
                builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), item.ᜄ());
                builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), item.ᜂ());
                // The third piece for each item is chosen by whether the item's value is an
                // ActionTarget.
                builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), (item.ᜁ() is ActionTarget) ? LanvoDex.Actions.PdfNamedAction.b("", stringKey) : LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            }
        } else
        {
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), new object[0]);
        }

        return builder.ToString();
    }
}

internal class CurveHandler : HandlerBase
{
    private ShapePoint start;
    private ShapePoint end;
    internal ShapePoint Start()
    {
        return this.start;
    }

    internal void Start(ShapePoint value)
    {
        this.start = value;
    }

    internal ShapePoint End()
    {
        return this.end;
    }

    internal void End(ShapePoint value)
    {
        this.end = value;
    }

    /// <summary>
    /// A null points array throws NullReferenceException. A null element becomes a new ShapePoint.
    /// With fewer than two elements, the missing end point stays null.
    /// </summary>
    internal CurveHandler(ShapePoint[] points)
    {
        if (points.Length > 0)
        {
            ShapePoint startPoint = points[0] ?? new ShapePoint();

            this.Start(startPoint);
        }

        if (points.Length > 1)
        {
            ShapePoint endPoint = points[1] ?? new ShapePoint();
            this.End(endPoint);
        }
    }

    /// <summary>
    /// Both stored points pass through the context before a BezierSegment is built and added to the
    /// target. The converted end point is then handed back to the context.
    /// </summary>
    public void Render(GraphicsContext context, sprὕ target)
    {
        PointF startPoint = context.ᜀ(this.Start());
        PointF endPoint = context.ᜀ(this.End());
        BezierSegment segment = new BezierSegment(context.ᜀ(), startPoint, endPoint);
        ((Collection)target).ᜁ(segment);
        context.ᜀ(endPoint);
    }
}

internal class ListItemHelper
{
    /// <summary>
    /// Null and empty input both return a new empty ArrayList. Otherwise the result is ordered by
    /// ascending key, because it is the Values view of a SortedList.
    /// </summary>
    internal static ICollection RemoveDuplicates(ArrayList items)
    {
        if (items == null)
        {
            return new ArrayList(0);
        }

        if (items.Count == 0)
        {
            return new ArrayList(0);
        }

        SortedList sorted = new SortedList();
        IEnumerator enumerator = items.GetEnumerator();

        using (enumerator as IDisposable)
        {
            while (enumerator.MoveNext())
            {
                // Any element that is not a ListItem throws InvalidCastException here.
                ListItem item = (ListItem)enumerator.Current;

                // Items whose key is 0 are left out of the result.
                if ((int)item.ᜀ() == 0)
                {
                    continue;
                }

                // On a repeated key, the earlier item is kept unless the new one is a MarkerItem,
                // which replaces it. Example: keys 3 (plain A), 1, 3 (marker B), 3 (plain C) give
                // [1, B].
                if (sorted.ContainsKey(item.ᜀ()))
                {
                    if (ListItemHelper.IsNotMarker(item))
                    {
                        continue;
                    }

                    sorted.Remove(item.ᜀ());
                }

                sorted.Add(item.ᜀ(), item);
            }
        }

        return sorted.Values;
    }

    private static bool IsNotMarker(ListItem item)
    {
        bool isMarker = item is MarkerItem;

        return !isMarker;
    }
}

internal class ChartRendererFactory
{
    /// <summary>
    /// The private constructor allows only the static Create method to be used.
    /// </summary>
    private ChartRendererFactory()
    {
        
    }

    /// <summary>
    /// Returns a new instance on every call, so callers never share a renderer.
    /// </summary>
    internal static sprṊ Create(DmlChartType chartType)
    {
        switch (chartType)
        {
        case DmlChartType.AreaChart:
            return new iv();

        case DmlChartType.Area3DChart:
            return new sprℕ();

        case DmlChartType.LineChart:
            return new spr᥎();

        case DmlChartType.Line3DChart:
            return new amo();

        case DmlChartType.StockChart:
            return new asf();

        case DmlChartType.RadarChart:
            return new aiv();

        case DmlChartType.ScatterChart:
            return new spr᳨();

        case DmlChartType.PieChart:
            return new sprឈ();

        case DmlChartType.Pie3DChart:
            return new qg();

        case DmlChartType.DoughnutChart:
            return new sprἷ();

        case DmlChartType.BarChart:
            return new sprṾ();

        case DmlChartType.Bar3DChart:
            return new sprὗ();

        case DmlChartType.OfPieChart:
            return new spr᭐();

        case DmlChartType.SurfaceChart:
            return new sprῸ();

        case DmlChartType.Surface3DChart:
            return new sprᥰ();

        case DmlChartType.BubbleChart:
            return new sprᴚ();

        }

        // Any chart type not listed above ends here with an ArgumentException.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }
}

internal class NameMatchFilter : sprṁ
{
    public NameMatchFilter(TokenReader reader)
        : base(reader)
    {
        
    }

    /// <summary>
    /// The checks run in order and the first failing one returns false. The last step lowercases a
    /// value read from the request and accepts it if it equals either of two strings.
    /// </summary>
    internal override bool Matches(ActionRequest request)
    {
        int stringKey = 15;
        if (!request.ᜁ().ᜄ().Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            return false;
        }

        if (!sprᮁ.ᜃ(request.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            return false;
        }

        if (!sprᮁ.ᜀ(request.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            && !sprᮁ.ᜀ(request.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            return false;
        }

        if (!sprᮁ.ᜃ(request.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            return false;
        }

        string text = sprᮁ.ᜀ(request.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", stringKey)).ToLower();
        if (text.Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            return true;
        }

        return text.Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }
}

internal class CodeEntry
{
    public string Name;
    public ushort Code;

    public CodeEntry(string name, ushort code)
    {
        this.Code = code;
        this.Name = name;
    }
}

/// <summary>
/// Immutable row and column pair with value equality, so it can serve as a dictionary or hash set
/// key.
/// </summary>
internal class GridPosition
{
    private readonly int row;
    private readonly int column;

    public GridPosition(int row, int column)
    {
        this.column = column;
        this.row = row;
    }

    public int Row()
    {
        return this.row;
    }

    public int Column()
    {
        return this.column;
    }

    public bool Equals(GridPosition other)
    {
        if (ReferenceEquals(null, other))
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other.column != this.column)
        {
            return false;
        }

        return other.row == this.row;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // The exact type must match, so an instance of a derived type never equals a GridPosition.
        if (obj.GetType() != typeof(GridPosition))
        {
            return false;
        }

        return this.Equals((GridPosition)obj);
    }

    public override int GetHashCode()
    {
        // Multiplication binds tighter than XOR. For example, column 1 and row 2 give 397 ^ 2 =
        // 399. Large columns wrap around in the default unchecked context.
        return this.column * 397 ^ this.row;
    }
}
