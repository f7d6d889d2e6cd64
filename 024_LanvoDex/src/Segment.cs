/*
 * Parses a segment element by reading a flag word, the width and height of one segment, and a
 * four-short header from which the layout derives the last index. It then decodes one strip that
 * holds every segment side by side and crops that strip into equal pieces. Parse must run before
 * GetSegments or SegmentCount return filled values.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using System.IO;
using System.Linq;
using System.Text;

class Segment : Element4
{
    internal int SegmentCount
    {
        get { return segmentCount; }
    }
    public Segment(ElementSource source)
        : base(source)
    {
    }
    public override void Parse()
    {
        int seed = 7;
        ReadFlags();
        segmentWidth = ArrayUtil.ReadShort();
        segmentHeight = ArrayUtil.ReadShort();
        short[] header = new short[4];
        ArrayUtil.ReadShorts(header);
        lastIndex = layout.GetLastIndex(header);
        // The int.MaxValue test keeps lastIndex + 1 from overflowing, and the long product rejects
        // strips too wide for int; for example, 10 segments of width 300,000,000 would need
        // 3,000,000,000.
        if (segmentWidth < 0 || segmentHeight < 0 || lastIndex < 0 || lastIndex == int.MaxValue
            || (long)(lastIndex + 1) * segmentWidth > int.MaxValue)
        {
            throw new InvalidDataException("Invalid segment dimensions or count.");
        }
        bool useMask = flags.GetFlagValue(PdfNamedAction.GetString("", seed)) == 1;
        int mode = flags.GetFlagValue(PdfNamedAction.GetString("", seed));
        if (!useMask)
        {
            Canvas2.Select(mode, null);
            Canvas2.Apply();
        }
        int size = 4;
        short[] offsetsX = new short[size];
        short[] offsetsY = new short[size];
        // The first offset is one segment width to the left.
        offsetsX[0] = (short)(-segmentWidth);
        offsetsY[0] = 0;
        offsetsX[1] = -3;
        offsetsY[1] = -1;
        offsetsX[2] = 2;
        offsetsY[2] = -2;
        offsetsX[3] = -2;
        offsetsY[3] = -2;
        segmentCount = lastIndex + 1;
        // The strip width is count times width, so 3 segments of width 16 give 48.
        BufferSegment buffer = new BufferSegment(segmentCount * segmentWidth, segmentHeight, Canvas2, Brush3, Border2);
        buffer.Initialize(0);
        buffer.Decode(useMask, mode, false, false, null, offsetsX, offsetsY, Clock.GetLevel() - seed);
        BufferSegment[] parts = new BufferSegment[segmentCount];
        int x = 0;
        // Segment i starts at x = i * segmentWidth.
        for (int i = 0; i < segmentCount; ++i)
        {
            parts[i] = buffer.Crop(x, 0, segmentWidth, segmentHeight);
            x += segmentWidth;
        }
        segments = parts;
    }
    internal BufferSegment[] GetSegments()
    {
        return segments;
    }
    private void ReadFlags()
    {
        short value = ArrayUtil.ReadShort();
        flags.setFlags(value);
    }
    private int segmentWidth;
    private int segmentHeight;
    private int lastIndex;
    private BufferSegment[] segments;
    private int segmentCount;
    private FlagSet flags = new FlagSet();
    private Layout3 layout = new Layout3();
}
