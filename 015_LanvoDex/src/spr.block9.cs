using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

internal class ListCursor
{
    private TextFlow m_flow;
    private static readonly int m_invalidIndex;
    private int m_rowIndex = m_invalidIndex;

    private int m_columnIndex = m_invalidIndex;
    internal ListCursor(int rowIndex, int columnIndex, TextFlow flow)
    {
        m_rowIndex = rowIndex;
        m_columnIndex = columnIndex;
        m_flow = flow;
    }
    internal void Initialize()
    {
        Current = new EmptyCell();
        Current.PropagateToParent();
    }
    internal void Advance()
    {
        while (Current is ElementGroup2)
        {
            ElementGroup2 group = (ElementGroup2)Current;
            if (group.ItemCount() != 0)
            {
                break;
            }
            Initialize();
        }
    }
    internal bool HasMore()
    {
        if (m_columnIndex >= 0)
        {
            while (IsRowValid())
            {
                return m_columnIndex < m_flow[m_rowIndex].Count;
            }
            return false;
        }
        return false;
    }
    internal bool IsRowValid()
    {
        if (m_rowIndex >= 0)
        {
            return m_rowIndex < m_flow.GetLineCount();
        }
        return false;
    }
    internal LayoutElement Current
    {
        get { return (LayoutElement)m_flow[m_rowIndex][m_columnIndex]; }
        set { m_flow[m_rowIndex][m_columnIndex] = value; }
    }
    internal PolylinePath GetRowView()
    {
        return new PolylinePath(m_flow[m_rowIndex]);
    }
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        ListCursor other = obj as ListCursor;
        if (object.ReferenceEquals(other, null))
        {
            return false;
        }
        if (RowIndex != other.RowIndex)
        {
            return false;
        }
        if (ColumnIndex != other.ColumnIndex)
        {
            return false;
        }
        if (this.m_flow != other.m_flow)
        {
            return false;
        }
        return true;
    }
    public override int GetHashCode()
    {
        int rowIndex = this.RowIndex;
        int result = rowIndex.GetHashCode() ^ this.ColumnIndex.GetHashCode() ^ this.m_flow.GetHashCode();
        return result;
    }
    public static bool operator ==(ListCursor left, ListCursor right)
    {
        if (!object.ReferenceEquals(left, null))
        {
            return left.Equals(right);
        }
        return object.ReferenceEquals(right, null);
    }
    public static bool operator !=(ListCursor left, ListCursor right)
    {
        return !(left == right);
    }
    internal int RowIndex
    {
        get { return m_rowIndex; }
    }
    internal int ColumnIndex
    {
        get { return m_columnIndex; }
    }
    static ListCursor()
    {
        m_invalidIndex = -1;
    }
}
#if LANVODEX_015_BLOCK9_COPIES
internal class BoundsCalculator3 : ElementVisitor2
{
    private float m_minX;
    private float m_maxX;
    private float m_minY;
    private float m_maxY;
    private bool m_hasBounds;
    /// <summary>
    ///     Determine bound of the graph.
    /// </summary>
    /// <value>The bounds.</value>
    public RectangleF Bounds
    {
        get { return new RectangleF(m_minX, m_minY, m_maxX - m_minX, m_maxY - m_minY); }
    }
    public override void Include(TextRun5 run)
    {
        IncludeRect(run.hwr().X, run.hwr().Y, run.hwr().X + run.hwy().Width, run.hwr().Y + run.hwy().Height);
        base.__n6f4b6612125fb3a0daecd279(run);
    }
    public override void IncludePoints(PointSequence points)
    {
        foreach (object item in points.aaao())
        {
            PointF point = (PointF)item;
            IncludeRect(point.X, point.Y, point.X, point.Y);
        }
        base.__n6f4b6612125fb3a0daecd279(points);
    }
    public override void IncludeQuad(BezierSegment segment)
    {
        PointF point = segment.albd().ansd();
        IncludeRect(point.X, point.Y, point.X, point.Y);
        point = segment.albd().ansh();
        IncludeRect(point.X, point.Y, point.X, point.Y);
        point = segment.albd().ansf();
        IncludeRect(point.X, point.Y, point.X, point.Y);
        point = segment.albd().ansg();
        IncludeRect(point.X, point.Y, point.X, point.Y);
        base.__n6f4b6612125fb3a0daecd279(segment);
    }
    private void IncludeRect(float left, float top, float right, float bottom)
    {
        if (!m_hasBounds)
        {
            m_minX = left;
            m_maxX = right;
            m_minY = top;
            m_maxY = bottom;
            m_hasBounds = true;
            return;
        }
        m_minX = Math.Min(m_minX, left);
        m_maxX = Math.Max(m_maxX, right);
        m_minY = Math.Min(m_minY, top);
        m_maxY = Math.Max(m_maxY, bottom);
    }
}
internal class BidiHelper
{
    public static bool ContainsRightToLeft(string text)
    {
        int i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            if ((c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\u0590' && c <= '\u05FF') || (c >= '\uFE70' && c <= '\uFEFF') || (c >= '\uFB50' && c <= '\uFDFF'))
            {
                return true;
            }
            i++;
        }
        return false;
    }
    /// <summary>
    ///     Pops all strings of the stack into one string.
    /// </summary>
    /// <param name="stack">The stack.</param>
    /// <returns></returns>
    private static string PopAll(Stack stack)
    {
        StringBuilder builder = new StringBuilder();
        while (stack.Count > 0)
        {
            builder.Append((string)stack.Pop());
        }

        return builder.ToString();
    }
    /// <summary>
    ///     Splits the text into segments, reversing right-to-left words.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns>ArrayList.</returns>
    internal static ArrayList ReverseRtlRuns(string text)
    {
        ArrayList result = new ArrayList();
        if (!ContainsRightToLeft(text))
        {
            result.Add(new BidiSegment(text, false));
            return result;
        }
        Stack stack = new Stack();
        string[] words = text.Split(new char[] {
                ' '
            });
        bool isRightToLeft = false;
        for (int i = 0; i < words.Length; i++)
        {
            StringBuilder builder = new StringBuilder();
            if (ContainsRightToLeft(words[i]))
            {
                isRightToLeft = true;
                if (i != words.Length - 1)
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                }
                int j = words[i].Length - 1;
                while (j >= 0)
                {
                    builder.Append(words[i][j]);
                    j--;
                }
                stack.Push(builder.ToString());
            }
            else
            {
                builder.Append(words[i]);
                if (i != words.Length - 1)
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
                }
                isRightToLeft = false;
            }

            if (!isRightToLeft)
            {
                if (stack.Count > 0)
                {
                    result.Add(new BidiSegment(PopAll(stack), true));
                }
                result.Add(new BidiSegment(builder.ToString(), false));
            }
        }

        if (stack.Count > 0)
        {
            result.Add(new BidiSegment(PopAll(stack), true));
        }

        return result;
    }
    internal class BidiSegment
    {
        private string m_text;

        private bool m_reversed;
        /// <summary>
        ///     Gets or sets the string.
        /// </summary>
        /// <value>The string.</value>
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }
        /// <summary>
        ///     Gets or sets a value indicating whether the text is reversed right-to-left text.
        /// </summary>
        /// <value><c>true</c> if the text is reversed; otherwise, <c>false</c>.</value>
        public bool Reversed
        {
            get { return m_reversed; }
            set { m_reversed = value; }
        }
        internal BidiSegment(string text, bool reversed)
        {
            m_text = text;
            m_reversed = reversed;
        }
    }
}
internal abstract partial class ContainerBox : RecordBase
{
    private ArrayList m_children;
    protected abstract void ReadHeader(BinaryReader reader);
    protected abstract RecordBase CreateChild();
    internal ArrayList Children
    {
        get { return m_children; }
    }
    internal PackedHeader Header
    {
        get { return mnc; }
        set { mnc = value; }
    }
    internal ContainerBox()
    {
        mnc = new PackedHeader();
        m_children = new ArrayList();
    }
    protected override void ReadContent(BinaryReader reader)
    {
        ReadHeader(reader);
        Header.__n5feceb66ffc86f38d952786c(reader);
        long end = reader.BaseStream.Position + Header.Offset();
        while (reader.BaseStream.Position < end)
        {
            RecordBase child = CreateChild();
            child.__n5feceb66ffc86f38d952786c(reader);
            Children.Add(child);
        }
    }
    protected override void WriteContent(BinaryWriter writer)
    {
        Header = mnf();
        long position = writer.BaseStream.Position;
        Header.__nf747870ae666c39b589f5778(writer);
        foreach (object item in Children)
        {
            RecordBase child = (RecordBase)item;
            child.__nf747870ae666c39b589f5778(writer);
        }
        long position2 = writer.BaseStream.Position;
        writer.BaseStream.Position = position;
        Header.Offset(position2 - position - 8);
        Header.__nf747870ae666c39b589f5778(writer);
        writer.BaseStream.Position = position2;
    }
}
#endif
