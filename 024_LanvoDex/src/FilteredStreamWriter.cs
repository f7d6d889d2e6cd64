using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

// The CFF reader's stream writer: only 024 DocumentSerializer (out with its maker 024 DocumentReader.cs) names it.
#if LANVODEX_024_CFF_SERIALIZER
internal class FilteredStreamWriter
{
    private OffsetStreamReader reader;

    private DocumentSerializer serializer;

    private RangeWriter rangeWriter;

    public FilteredStreamWriter(DocumentSerializer serializer, OffsetStreamReader reader)
    {
        this.reader = reader;
        this.serializer = serializer;
        rangeWriter = new RangeWriter(reader);
    }

    internal void WriteRange(FontContext context, byte[] data, int offset, int count)
    {
        StreamDecoder decoder = new StreamDecoder();
        DecodeFilter filter = new DecodeFilter(decoder, context.amyu(), false);
        decoder.__n2c624232cdd221771294dfbb(filter);
        decoder.__n7902699be42c8a8e46fbbb45(new SegmentedByteBuffer(data, offset, count));
        if (context.amyu().aara > 0 && context.amyu().aaqz > 0)
        {
            reader.Seek(context.amyu().aara);
            byte[] array = new byte[context.amyu().aaqz];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = reader.ReadByte();
            }
            ContentDecoder contentDecoder = new ContentDecoder();
            NamedActionHandler2 handler = new NamedActionHandler2(contentDecoder, context.amyv());
            contentDecoder.__n2c624232cdd221771294dfbb(handler);
            contentDecoder.__n7902699be42c8a8e46fbbb45(new SegmentedByteBuffer(array));
            if (context.amyv().Anchor != long.MinValue)
            {
                reader.Seek(context.amyu().aara + context.amyv().Anchor);
                rangeWriter.asyu(context.amyx());
            }
        }
        context.amyw().amyp(serializer.ComputeSize((ushort)context.amyx().aqdh()));
    }
}
#endif
internal class RenderMetrics
{
    public double Start;

    public double End;

    public long Anchor = long.MinValue;
}
#if LANVODEX_024_FONT_KIND_COPY // LabelProvider: a font-format kind on 024's key base KeyedItem (= 015 NamedItem, RenamedTypes.Front.cs; the built kinds are 015 NamedActionKeys/TrueTypeActions/NamedEntry); named by nothing built
internal class LabelProvider : KeyedItem
{
    [SpecialName]
    public override string Key()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
    }
}
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // PageStreamAdapter: the font-program view (hidden flag, data length) over a TrueTypeFont held nowhere; named by no compiled file (only comments name it: 024 PairLoader, IEncoding.cs)
internal class PageStreamAdapter : PropertyHolderBase
{
    private TrueTypeFont font;

    internal PageStreamAdapter(TrueTypeFont font)
    {
        this.font = font;
    }

    [SpecialName]
    public bool IsHidden()
    {
        return font.SourceFont().amyu().aaqd;
    }

    [SpecialName]
    public long Length()
    {
        return font.CharMap().aapz().aqdh();
    }
}
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // ActionHelper: a copy of 015 WordDoc_.cs EmptyChecks (IsZeroSize/HasContent under other names), named by no compiled file
internal class ActionHelper
{
    public static bool IsEmptyAction(IPageSource source)
    {
        if (IsUnresolvedReference(source))
        {
            return true;
        }
        if (HasNonEmptyEntries(source))
        {
            return true;
        }
        LineShape line = source as LineShape;
        if (line == null)
        {
            return false;
        }
        return HasNonEmptyEntries(line);
    }

    public static bool IsUnresolvedReference(IPageSource source)
    {
        if (TransformMatrix2.alhe(source.Page(), null))
        {
            return !source.Page().algv();
        }
        return false;
    }

    public static bool HasNonEmptyEntries(IPageSource source)
    {
        if (source.__n4e07408562bedb8b60ce05c1() != null)
        {
            return source.__n4e07408562bedb8b60ce05c1().izh() != 0;
        }
        return false;
    }

    public static bool HasNonEmptyEntries(LineShape line)
    {
        if (line.izq() == null)
        {
            return line.izs() != null;
        }
        return true;
    }
}
#endif
internal struct BezierSegment2
{
    private PointF firstControl;

    private PointF secondControl;

    private PointF endPoint;

    private PointF startPoint;

    public BezierSegment2(PointF start, PointF control, PointF end)
    {
        startPoint = start;
        firstControl = new PointF(ControlCoordinate(start.X, control.X), ControlCoordinate(start.Y, control.Y));
        secondControl = new PointF(ControlCoordinate(end.X, control.X), ControlCoordinate(end.Y, control.Y));
        endPoint = end;
    }

    [SpecialName]
    public PointF StartPoint()
    {
        return startPoint;
    }

    [SpecialName]
    public void StartPoint(PointF value)
    {
        startPoint = value;
    }

    [SpecialName]
    public PointF FirstControl()
    {
        return firstControl;
    }

    [SpecialName]
    public void FirstControl(PointF value)
    {
        firstControl = value;
    }

    [SpecialName]
    public PointF SecondControl()
    {
        return secondControl;
    }

    [SpecialName]
    public void SecondControl(PointF value)
    {
        secondControl = value;
    }

    [SpecialName]
    public PointF EndPoint()
    {
        return endPoint;
    }

    [SpecialName]
    public void EndPoint(PointF value)
    {
        endPoint = value;
    }

    private static float ControlCoordinate(float point, float control)
    {
        return (point + 2f * control) / 3f;
    }

    public QuadraticCurve[] ToCurves()
    {
        return BuildCurves(this);
    }

    private static QuadraticCurve[] BuildCurves(BezierSegment2 segment)
    {
        ArrayList arrayList = new ArrayList();
        Subdivide(segment, 4, arrayList);
        QuadraticCurve[] result = new QuadraticCurve[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            result[i] = ToCurve((BezierSegment2)arrayList[i]);
        }
        return result;
    }

    private static QuadraticCurve ToCurve(BezierSegment2 segment)
    {
        QuadraticCurve result = default(QuadraticCurve);
        result.StartPoint = segment.StartPoint();
        result.ControlPoint = Midpoint(segment.FirstControl(), segment.SecondControl());
        result.EndPoint = segment.EndPoint();
        return result;
    }

    private static void Subdivide(BezierSegment2 segment, int depth, ArrayList list)
    {
        BezierSegment2[] halves = Split(segment);
        if (depth > 2)
        {
            int nextDepth = depth / 2;
            for (int i = 0; i < halves.Length; i++)
            {
                Subdivide(halves[i], nextDepth, list);
            }
        }
        else
        {
            for (int j = 0; j < halves.Length; j++)
            {
                list.Add(halves[j]);
            }
        }
    }

    private static BezierSegment2[] Split(BezierSegment2 segment)
    {
        BezierSegment2[] array = new BezierSegment2[2];
        PointF pointF = Midpoint(segment.StartPoint(), segment.FirstControl());
        PointF pointF2 = Midpoint(segment.FirstControl(), segment.SecondControl());
        PointF pointF3 = Midpoint(segment.SecondControl(), segment.EndPoint());
        PointF pointF4 = Midpoint(pointF, pointF2);
        PointF pointF5 = Midpoint(pointF2, pointF3);
        PointF pointF6 = Midpoint(pointF4, pointF5);
        array[0] = default(BezierSegment2);
        array[0].StartPoint(segment.StartPoint());
        array[0].FirstControl(pointF);
        array[0].SecondControl(pointF4);
        array[0].EndPoint(pointF6);
        array[1] = default(BezierSegment2);
        array[1].StartPoint(pointF6);
        array[1].FirstControl(pointF5);
        array[1].SecondControl(pointF3);
        array[1].EndPoint(segment.EndPoint());
        return array;
    }

    private static PointF Midpoint(PointF first, PointF second)
    {
        return new PointF((first.X + second.X) / 2f, (first.Y + second.Y) / 2f);
    }
}
