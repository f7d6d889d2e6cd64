/// <summary>
/// Walks a sheet's tracks and then each track's cells through a two-level cursor. A rectangular
/// cell range value type orders ranges by their first corner and converts to and from cell
/// addresses. A shape record keeps such a range, a flag byte and an encoded byte payload, and keeps
/// range and payload in step when rows or columns shift, a range changes or the record is placed
/// elsewhere, passing the byte rewriting to SerializerDispatch. A sixteen-point star shape builds
/// its outline from an adjustment value.
/// </summary>
internal class RecordEnumerator2 : IRowCursor
{
    private System.Collections.IEnumerator trackEnumerator;

    private System.Collections.IEnumerator cellEnumerator;

    internal RecordEnumerator2(Worksheet2 sheet)
    {
        trackEnumerator = sheet.Context().aecs().GetEnumerator();
    }

    /// <summary>
    /// Moves the outer enumerator on and restarts cell enumeration on the new track, returning null
    /// once no track is left; Entries yields nothing until this has been called at least once.
    /// </summary>
    public Track NextTrack()
    {
        if (trackEnumerator == null || !trackEnumerator.MoveNext())
        {
            return null;
        }
        Track track = (Track)trackEnumerator.Current;
        cellEnumerator = track.GetEnumerator();
        return track;
    }

    /// <summary>
    /// Returns null both before the first NextTrack and after the current track's last cell, so a
    /// caller loops on this until null and then asks for the next track.
    /// </summary>
    public Cell Entries()
    {
        if (cellEnumerator == null || !cellEnumerator.MoveNext())
        {
            return null;
        }
        return (Cell)cellEnumerator.Current;
    }
}
internal partial struct RangeBounds : System.IComparable
{
    public int FirstX;

    public int LastX;

    public int FirstY;

    public int LastY;

    /// <summary>
    /// Orders by FirstX, then FirstY; the last corner is ignored, so ranges sharing a first corner
    /// compare equal. For example (2,5) against (2,7) gives -1. A non-RangeBounds argument throws
    /// on the cast, and null throws on unboxing.
    /// </summary>
    public int CompareTo(object A_0)
    {
        RangeBounds other = (RangeBounds)A_0;
        if (FirstX > other.FirstX)
        {
            return 1;
        }
        if (FirstX < other.FirstX)
        {
            return -1;
        }
        if (FirstY > other.FirstY)
        {
            return 1;
        }
        if (FirstY < other.FirstY)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Writes both corners as cell addresses and then the four raw coordinates, with the separating
    /// text taken from RecordTableEnumerator.b.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        int num = 15;
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b((num + 108f) * -1f, num));
        stringBuilder.Append(FormatDetector.FormatCellAddress(FirstX, FirstY));
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b((num + 64f) * -1f, num));
        stringBuilder.Append(FormatDetector.FormatCellAddress(LastX, LastY));
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b((num + 9f) * -1f, num));
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(num * -1f, num));
        stringBuilder.Append(FirstX);
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b((num + 125f) * -1f, num));
        stringBuilder.Append(FirstY);
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b((num + 208f) * -1f, num));
        stringBuilder.Append(LastX);
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b((num + 147f) * -1f, num));
        stringBuilder.Append(LastY);
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b((num + 278f) * -1f, num));
        return stringBuilder.ToString();
    }

    internal static RangeBounds Clone(RangeBounds A_0)
    {
        return new RangeBounds
        {
            FirstX = A_0.FirstX,
            FirstY = A_0.FirstY,
            LastX = A_0.LastX,
            LastY = A_0.LastY
        };
    }

    /// <summary>
    /// The argument order is first X, first Y, last X, last Y, which differs from the field
    /// declaration order.
    /// </summary>
    public static RangeBounds Create(int A_0, int A_1, int A_2, int A_3)
    {
        return new RangeBounds
        {
            FirstX = A_0,
            FirstY = A_1,
            LastX = A_2,
            LastY = A_3
        };
    }

    /// <summary>
    /// Each string is decoded by FormatDetector into an X then a Y; A_0 gives the first corner and
    /// A_1 the last, and nothing checks that first is not past last.
    /// </summary>
    public static RangeBounds Parse(string A_0, string A_1)
    {
        RangeBounds result = default(RangeBounds);
        int first;
        int second;
        FormatDetector.ParseCellAddress(A_0, out first, out second);
        result.FirstX = first;
        result.FirstY = second;
        FormatDetector.ParseCellAddress(A_1, out first, out second);
        result.LastX = first;
        result.LastY = second;
        return result;
    }
}
internal class TextStyle3
{
    internal string FontName;

    internal int FontSize;

    internal System.Drawing.FontStyle Style;

    /// <summary>
    /// Starts empty rather than null, and holds untyped entries.
    /// </summary>
    internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
}
internal partial class ShapeRecord
{
    private RangeBounds range;

    private byte[] data;

    /// <summary>
    /// Bit 0x10 is the hidden flag; Category reads the top four bits through mask 0xF0, which
    /// includes that bit.
    /// </summary>
    private byte flags;

    /// <summary>
    /// The payload array is stored by reference, and the hidden bit is set through IsHidden.
    /// </summary>
    internal ShapeRecord(RangeBounds A_0, bool A_1, byte[] A_2)
    {
        range = A_0;
        IsHidden = A_1;
        data = A_2;
    }

    internal ShapeRecord()
    {
    }

    /// <summary>
    /// Converts the payload between the two workbook contexts through CellFormulaCodec, passing -1
    /// and the source's X span, then copies the four range coordinates; source must not be null.
    /// </summary>
    internal void CopyFrom(ShapeRecord source, WorkbookContext sourceContext, WorkbookContext targetContext)
    {
        flags = source.flags;
        data = CellFormulaCodec.ConvertBytesBetweenVersions(sourceContext, targetContext, source.data, -1, source.range.FirstX, source.range.LastX);
        range = default(RangeBounds);
        range.FirstX = source.range.FirstX;
        range.FirstY = source.range.FirstY;
        range.LastX = source.range.LastX;
        range.LastY = source.range.LastY;
    }

    internal RangeBounds Range
    {
        get
        {
            return range;
        }
        set
        {
            range = value;
        }
    }

    internal bool IsHidden
    {
        get
        {
            return (flags & 16) != 0;
        }
        set
        {
            if (value)
            {
                flags |= 16;
                return;
            }
            flags &= 254;
        }
    }

    internal byte Category
    {
        get
        {
            return (byte)(flags & 0xF0);
        }
        set
        {
            flags &= 240;
            flags |= value;
        }
    }

    internal byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    /// <summary>
    /// A zero count (A_4) leaves everything unchanged. When A_1 is true the stored range is resized
    /// by AdjustRowSpan, and the payload is handed to WriteHeader over its whole span in either
    /// case.
    /// </summary>
    internal void ShiftRows(Worksheet2 A_0, bool A_1, int A_2, int A_3, int A_4, int A_5)
    {
        if (A_4 == 0)
        {
            return;
        }
        bool changed = false;
        if (A_1)
        {
            range = RangeUtilities.AdjustRowSpan(range, A_5, A_4, ref changed);
        }
        SerializerDispatch.WriteHeader(A_0, A_1, A_5, A_4, A_2, A_3, -1, data.Length - 1, data);
    }

    /// <summary>
    /// Moves the range by A_3 along X only when A_1 is set, the kind is the default value, and A_2
    /// starts at or before the range's first X and Y and ends at or after its last Y. For example,
    /// A_2 from (1,1) to Y 10 with a range of (3,2)-(4,8) and A_3 = 2 gives X 5..6. The payload is
    /// always passed to WriteStage.
    /// </summary>
    internal void ApplyChange(Worksheet2 A_0, bool A_1, RangeBounds A_2, int A_3, ChangeKind A_4, int A_5, int A_6, int A_7, int A_8)
    {
        if (A_1 && A_4 == default(ChangeKind) && A_2.FirstX <= Range.FirstX && A_2.FirstY <= range.FirstY && A_2.LastY >= range.LastY)
        {
            range.FirstX += A_3;
            range.LastX += A_3;
        }
        SerializerDispatch.WriteStage(A_2, A_3, A_4, A_0, A_1, data, -1, -1, A_5, A_6, A_7, A_8);
    }

    /// <summary>
    /// Works as ShiftRows does, but uses AdjustColumnSpan and WriteBody.
    /// </summary>
    internal void ShiftColumns(Worksheet2 A_0, bool A_1, int A_2, int A_3, int A_4, int A_5)
    {
        if (A_4 == 0)
        {
            return;
        }
        bool changed = false;
        if (A_1)
        {
            range = RangeUtilities.AdjustColumnSpan(range, A_5, A_4, ref changed);
        }
        SerializerDispatch.WriteBody(A_0, A_1, A_5, A_4, A_2, A_3, -1, data.Length - 1, data);
    }

    /// <summary>
    /// Moves the first corner to (A_3, A_4) and keeps A_2's size: A_2 (2,3)-(4,7) placed at (10,20)
    /// gives (10,20)-(12,24). WriteFrame receives the sheet records with the target, offset and
    /// source for each axis.
    /// </summary>
    internal void Place(Worksheet2 A_0, bool A_1, RangeBounds A_2, int A_3, int A_4)
    {
        if (A_1)
        {
            range.FirstX = A_3;
            range.FirstY = A_4;
            range.LastX = A_3 + A_2.LastX - A_2.FirstX;
            range.LastY = A_4 + A_2.LastY - A_2.FirstY;
        }
        SerializerDispatch.WriteFrame(A_0.Records(), A_3, A_3 - A_2.FirstX, A_2.FirstX, A_4, A_4 - A_2.FirstY, A_2.FirstY, data, -1, -1);
    }
}
internal class SpokeStarShape : ShapeRenderer7
{
    internal SpokeStarShape(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Puts sixteen outer points every 22.5 degrees on the ellipse filling the rectangle, and inner
    /// points at the halfway angles on a smaller ellipse of the same aspect.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF A_0)
    {
        float left = A_0.X;
        float top = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        // This default is replaced by the first entry of Shape.aorn.ktl when one exists, and it is
        // read as parts of 100000 of size.
        float adjust = 38542f;
        if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
        {
            adjust = System.Convert.ToSingle(Shape.aorn.ktl[0]);
        }
        // Both branches give height: min(w,h) is h when width is larger, and max(w,h) is h
        // otherwise. For example 200 by 100 gives 100.
        float size = width > height ? System.Math.Min(width, height) : System.Math.Max(width, height);
        float inset = size * adjust / 100000f;
        // innerHeight works out to 2 * inset. With height 100 and the default adjust, inset is
        // 38.542, margin is 11.458 and innerHeight is 77.084, and innerWidth scales that by
        // width/height.
        float margin = A_0.Height / 2f - inset;
        float innerHeight = height - 2f * margin;
        float innerWidth = innerHeight * width / height;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        // Coordinates are truncated to whole numbers. The sine is negated so angles run
        // counterclockwise on screen, where Y grows downward.
        for (int i = 0; i < 16; i++)
        {
            points[0] = new System.Drawing.PointF(
                (int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(i * 22.5)) * width / 2d),
                (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(i * 22.5)) * height / 2d));
            points[2] = new System.Drawing.PointF(
                (int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians((i + 1) * 22.5)) * width / 2d),
                (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians((i + 1) * 22.5)) * height / 2d));
            points[1] = new System.Drawing.PointF(
                (int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(11.25 + i * 22.5)) * innerWidth / 2d),
                (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(11.25 + i * 22.5)) * innerHeight / 2d));
            // Each spoke adds outer-inner-outer lines one after another, and the path is never
            // explicitly closed.
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        return graphicsPath;
    }
}
