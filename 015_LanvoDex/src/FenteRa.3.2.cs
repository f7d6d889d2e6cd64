/// <summary>
/// Collects small, mostly independent types that share no state with one another. A division step
/// pops two operands from a value stack and pushes their quotient. Plain holders carry codec,
/// packet and flag data, and ControlFlags unpacks a short into a mode and two bits. LineGroup sorts
/// lines into three buckets by direction and widens one bounding rectangle as lines arrive.
/// BidiText splits text on spaces into runs, reversing right-to-left words, and the two record
/// types read and write their fields in the same order.
/// </summary>
internal class DivOperator : sprᶆ, sprḑ
{
    public override void ᜌ(System.Collections.Generic.Stack<object> stack)
    {
        // The top of the stack is the divisor and the value under it is the dividend. Pushing 6
        // and then 3 leaves 2. A zero divisor follows double rules and gives infinity or NaN
        // rather than throwing.
        double d = ᜀ(stack.Pop());
        double d2 = ᜀ(stack.Pop());
        stack.Push(d2 / d);
    }

    /// <summary>
    /// Forwards the interface call to the class's own virtual method, so both entry points do the
    /// same work.
    /// </summary>
    void sprḑ.ᜌ(System.Collections.Generic.Stack<object> stack)
    {
        ((sprᶆ)this).ᜌ(stack);
    }
}

/// <summary>
/// Abstract base whose constructor sets nothing, so Source and Blocks start null and Position
/// starts at 0 until a subclass assigns them.
/// </summary>
internal abstract class StreamCodec
{
    public System.IO.Stream Source;

    public byte[][] Blocks;

    public int Position;

    public abstract void Reset();

    public abstract void Seek(int offset);

    public abstract void Flush();

    protected StreamCodec()
    {
    }
}

internal class PacketHeader
{
    public int Version;

    public int Flags;

    public int Checksum;

    public int Reserved;

    public int Length;

    /// <summary>
    /// Starts as a fresh four-element array for each instance.
    /// </summary>
    public int[] Slots = new int[4];
}

internal class ControlFlags
{
    private int size;

    private int mode;

    private bool isWide;

    private bool isFinal;

    private int count;

    private short[] table;

    private int[] indices;

    private int kind;

    private int tag;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Size()
    {
        return size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Size(int value)
    {
        size = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Mode()
    {
        return mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Mode(int value)
    {
        mode = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsWide()
    {
        return isWide;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Count()
    {
        return count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Count(int value)
    {
        count = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Tag()
    {
        return tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Tag(int value)
    {
        tag = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Kind()
    {
        return kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Kind(int value)
    {
        kind = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short[] Table()
    {
        return table;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Table(short[] value)
    {
        table = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFinal()
    {
        return isFinal;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int[] Indices()
    {
        return indices;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Indices(int[] value)
    {
        indices = value;
    }

    /// <summary>
    /// The low six bits become the mode. isWide tests bit 0x40 alone. isFinal is true only when
    /// both 0x40 and 0x10 are set. For example, 0x55 gives mode 21 with both flags true, and 0x15
    /// gives mode 21 with both flags false.
    /// </summary>
    public void SetFlags(short flags)
    {
        mode = flags & 0x3F;
        isWide = (flags & 0x40) == 64;
        isFinal = (flags & 0x50) == 80;
    }
}

internal class LineGroup : cg
{
    /// <summary>
    /// Starts as RectangleF.Empty. A rectangle with zero width and height counts as no bounds yet,
    /// both in ComputeBounds and in HitTest.
    /// </summary>
    private System.Drawing.RectangleF bounds;

    private readonly baa primary;

    private readonly baa secondary;

    private readonly baa tertiary;

    internal System.Drawing.Color HighlightColor = System.Drawing.Color.OrangeRed;

    internal LineGroup()
    {
        bounds = System.Drawing.RectangleF.Empty;
        primary = new baa(this);
        secondary = new baa(this);
        tertiary = new baa(this);
    }

    internal override void Draw(System.Drawing.Graphics graphics, System.Drawing.PointF offset)
    {
        Primary().ᜀ(graphics, offset);
        Secondary().ᜀ(graphics, offset);
        Tertiary().ᜀ(graphics, offset);
    }

    /// <summary>
    /// Each item of the other group is passed back through Arrange. Its bucket here therefore comes
    /// from the line's own direction, not from the bucket it held in the source, and the bounds
    /// grow with every item.
    /// </summary>
    internal void CopyFrom(LineGroup other)
    {
        AddItems(other.Secondary());
        AddItems(other.Primary());
        AddItems(other.Tertiary());
    }

    internal void AddItems(baa items)
    {
        for (int i = 0; i < items.ᜁ(); i++)
        {
            Arrange(items.ᜀ(i));
        }
    }

    /// <summary>
    /// While no bounds have been recorded, every line counts as a hit. After that, the test is
    /// delegated to the line's own intersection check.
    /// </summary>
    internal bool HitTest(sprẙ line)
    {
        if (Bounds().Width == 0f && Bounds().Height == 0f)
        {
            return true;
        }

        return line.IntersectsBounds(Bounds());
    }

    /// <summary>
    /// Horizontal is tested before vertical, so a line meeting both tests goes to the secondary
    /// bucket. The bounds are widened after the line is stored.
    /// </summary>
    internal void Arrange(sprẙ line)
    {
        if (line.IsHorizontal())
        {
            Secondary().ᜂ(line);
        }
        else if (line.IsVertical())
        {
            Primary().ᜂ(line);
        }
        else
        {
            Tertiary().ᜂ(line);
        }

        ComputeBounds(line);
    }

    /// <summary>
    /// Pads the line's extent by its width. A horizontal line from (10,5) to (30,5) with width 2
    /// gives a rectangle at (8,3) of size 22 by 2. Vertical lines are padded the same way on the
    /// other axis. Any other line is padded by the width on all four sides.
    /// </summary>
    internal void ComputeBounds(sprẙ line)
    {
        System.Drawing.RectangleF rect = default(System.Drawing.RectangleF);
        if (line.IsHorizontal())
        {
            rect = new System.Drawing.RectangleF(line.Left().X - line.Width(), line.Top().Y - line.Width(), line.Right().X - line.Left().X + line.Width(), line.Width());
        }
        else if (line.IsVertical())
        {
            rect = new System.Drawing.RectangleF(line.Left().X - line.Width(), line.Top().Y - line.Width(), line.Width(), line.Bottom().Y - line.Top().Y + line.Width());
        }
        else
        {
            rect = System.Drawing.RectangleF.FromLTRB(line.Left().X - line.Width(), line.Top().Y - line.Width(), line.Right().X + line.Width(), line.Bottom().Y + line.Width());
        }

        // The first non-empty rectangle replaces the empty bounds, and later rectangles are
        // unioned in, so the bounds only ever grow.
        bounds = ((bounds.Width == 0f && bounds.Height == 0f) ? rect : System.Drawing.RectangleF.Union(bounds, rect));
    }

    internal void Connect()
    {
        // Secondary gets the primary bucket with true, then primary gets the secondary bucket with
        // false. Disconnect uses the same flags in the same order.
        secondary.ᜁ(true, primary);
        primary.ᜁ(false, secondary);
    }

    internal void Disconnect()
    {
        secondary.ᜀ(true);
        primary.ᜀ(false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal baa Primary()
    {
        return primary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal baa Secondary()
    {
        return secondary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal baa Tertiary()
    {
        return tertiary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.RectangleF Bounds()
    {
        return bounds;
    }
}

internal class BidiText
{
    internal class Segment
    {
        private string text;

        private bool isRtl;

        [System.Runtime.CompilerServices.SpecialName]
        public string Text()
        {
            return text;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Text(string value)
        {
            text = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsRtl()
        {
            return isRtl;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void IsRtl(bool value)
        {
            isRtl = value;
        }

        internal Segment(string text, bool isRtl)
        {
            this.text = text;
            this.isRtl = isRtl;
        }
    }

    public static bool ContainsRtlChar(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // Covers the Hebrew, Arabic and Arabic Supplement blocks and both Arabic
            // presentation-form ranges. A null string throws on its Length.
            if ((c >= '\u0590' && c <= '\u05FF') || (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Empties the stack as it appends, so the last string pushed comes first in the result.
    /// </summary>
    private static string PopAll(System.Collections.Stack stack)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (stack.Count > 0)
        {
            stringBuilder.Append(stack.Pop());
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Text with no right-to-left character comes back whole as one left-to-right segment, which
    /// includes the empty string.
    /// </summary>
    internal static System.Collections.ArrayList SplitRtlRuns(string text)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (!ContainsRtlChar(text))
        {
            arrayList.Add(new Segment(text, false));
            return arrayList;
        }

        System.Collections.Stack stack = new System.Collections.Stack();
        // Splitting on single spaces means that doubled spaces produce empty words. These take the
        // left-to-right path.
        string[] array = text.Split(' ');
        char key = '\u0010';
        for (int i = 0; i < array.Length; i++)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (ContainsRtlChar(array[i]))
            {
                if (i != array.Length - 1)
                {
                    // The separator goes before the characters are reversed into place. In display
                    // order it therefore ends up after the word, just as it follows a
                    // left-to-right word.
                    stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                }

                for (int num = array[i].Length - 1; num >= 0; num--)
                {
                    stringBuilder.Append(array[i][num]);
                }

                // Right-to-left words wait on the stack until a left-to-right word or the end of
                // the text flushes them. Because the stack pops last-in first, the word order is
                // reversed along with the characters.
                stack.Push(stringBuilder.ToString());
                continue;
            }

            stringBuilder.Append(array[i]);
            if (i != array.Length - 1)
            {
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
            }

            // Flushes pending right-to-left words as one segment before the current left-to-right
            // word. For words a, R1, R2, b, this yields a, then R2 and R1 reversed together, then
            // b.
            if (stack.Count > 0)
            {
                arrayList.Add(new Segment(PopAll(stack), true));
            }

            arrayList.Add(new Segment(stringBuilder.ToString(), false));
        }

        // Flushes a run of right-to-left words that ends the text.
        if (stack.Count > 0)
        {
            arrayList.Add(new Segment(PopAll(stack), true));
        }

        return arrayList;
    }
}

internal class TitledRecord : BinaryRecord
{
    private HeaderedRecord header = new HeaderedRecord();

    private string title = "";

    private anr info = new anr();

    [System.Runtime.CompilerServices.SpecialName]
    internal HeaderedRecord Header()
    {
        return header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Header(HeaderedRecord value)
    {
        header = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Title()
    {
        return title;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Title(string value)
    {
        title = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal anr Info()
    {
        return info;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Info(anr value)
    {
        info = value;
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        Header().ᜉ(reader);
        // The title field exists only when the header's value is 102. In that case it is a short
        // length followed by that many ASCII bytes. Write uses the same test, so a record written
        // and read back keeps the same layout.
        if (Header().Header().ᜀ() == 102)
        {
            short num = spr᳘.ᜀ(reader);
            // ReadBytes can return fewer bytes than asked for at the end of the stream, which
            // gives a shorter title.
            Title(System.Text.Encoding.ASCII.GetString(reader.ReadBytes(num)));
        }

        Info().ᜉ(reader);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        Header().ᜉ(writer);
        if (Header().Header().ᜀ() == 102)
        {
            // ASCII encoding turns any non-ASCII character into a question mark, so such titles do
            // not survive a round trip unchanged.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(Title());
            spr᳘.ᜀ(writer, (short)bytes.Length);
            writer.Write(bytes);
        }

        Info().ᜉ(writer);
    }
}

internal class RangeRecord : BinaryRecord
{
    private long offset;

    private long length;

    [System.Runtime.CompilerServices.SpecialName]
    internal long Offset()
    {
        return offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Offset(long value)
    {
        offset = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long Length()
    {
        return length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Length(long value)
    {
        length = value;
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        // Length is stored before Offset on disk, and Write keeps the same order.
        Length(spr᳘.ᜂ(reader));
        Offset(spr᳘.ᜂ(reader));
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        spr᳘.ᜀ(writer, Length());
        spr᳘.ᜀ(writer, Offset());
    }
}
