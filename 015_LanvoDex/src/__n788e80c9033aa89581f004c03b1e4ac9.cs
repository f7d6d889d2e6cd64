using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
#if LANVODEX_015_JBIG2_COPY
using LanvoDex.General.Render.Decode.JBIG2;
#endif

internal class TruncateOperation : ArgumentConverterBase, IStackVisitor
{
#region IStackVisitor Members
    public override void ProcessStack(Stack<object> stack)
    {
        stack.Push(Math.Truncate(ConvertNumeric(stack.Pop())));
    }
#endregion
}

internal class ModuloOperation : ArgumentConverterBase, IStackVisitor
{
#region IStackVisitor Members

    ///<summary>
    ///Executes the operation.
    /// <para>
    /// Pops the divisor and the dividend and pushes the remainder of their division.
    /// </para>
    /// </summary>
    /// <param name="stack">The operand stack.</param>
    public override void ProcessStack(Stack<object> stack)
    {
        double divisor = ConvertNumeric(stack.Pop());
        double dividend = ConvertNumeric(stack.Pop());
        stack.Push(dividend % divisor);
    }
    #endregion
}

#if LANVODEX_015_JBIG2_COPY
// Out: the JBIG2 generic-region segment of an outside JBIG2 decoder copy (JBIG2 decodes through PdfPig.Filters.Jbig2.PdfboxJbig2); no compiled file names it.
internal class GenericRegionDecoder : RegionSegmentBase
{
    private GenericRegionFlags flags;
    private bool typicalPrediction;
    private bool finished;

    /// <summary>Initializes a new instance of the <see cref="GenericRegionDecoder" /> class.</summary>
    public GenericRegionDecoder(Jbig2Decoder decoder, bool typicalPrediction) : base(decoder)
    {
        flags = new GenericRegionFlags();
        this.typicalPrediction = typicalPrediction;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        ReadRegionFlags();
        bool useMmr = flags.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int template = flags.GetFlagValue(PdfNamedAction.b("", 13));
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        if (!useMmr)
        {
            if (template == 0)
            {
                adaptiveX[0] = ReadInt16Value();
                adaptiveY[0] = ReadInt16Value();
                adaptiveX[1] = ReadInt16Value();
                adaptiveY[1] = ReadInt16Value();
                adaptiveX[2] = ReadInt16Value();
                adaptiveY[2] = ReadInt16Value();
                adaptiveX[3] = ReadInt16Value();
                adaptiveY[3] = ReadInt16Value();
            }
            else
            {
                adaptiveX[0] = ReadInt16Value();
                adaptiveY[0] = ReadInt16Value();
            }
            Buffer.zcq(template, (LockInfo)null);
            Buffer.zcr();
        }
        bool typical = flags.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int dataLength = Primary.mkl();
        if (dataLength == -1)
        {
            finished = true;
            short firstMarker;
            short secondMarker;
            if (useMmr)
            {
                firstMarker = 0;
                secondMarker = 0;
            }
            else
            {
                firstMarker = 255;
                secondMarker = 172;
            }
            int count = 0;
            short value;
            do
            {
                do
                {
                    value = Source.ReadShort();
                    count++;
                }
                while (value != firstMarker);
                value = Source.ReadShort();
                count++;
            }
            while (value != secondMarker);
            dataLength = count - 2;
            Source.SkipBits(-count);
        }
        ByteImage image = new ByteImage(owt, owu, Buffer, Cursor, Table);
        image.ajkn(0);
        image.ajkn(useMmr, template, typical, false, (ByteImage)null, adaptiveX, adaptiveY, useMmr ? 0 : dataLength - 18);
        if (!typicalPrediction)
        {
            image.ajkl = Primary.mkk();
            Source.AddSegment(image);
        }
        else
        {
            StreamHeader2 header = Source.GetPageSegment(Primary.mkq());
            ByteImage page = header.Segment;
            int combination = owx.GetFlagValue(PdfNamedAction.b("", 13));
            if (header.PageWidth == -1 && oww + owu > page.ajkn())
            {
                page.ajkm(oww + owu, header.Flags3.GetFlagValue(PdfNamedAction.b("", 13)));
            }
            page.ajkn(image, owv, oww, (long)combination);
        }
        if (finished)
        {
            Source.SkipBits(4);
        }
    }

    /// <summary>Reads the generic region segment flags.</summary>
    private void ReadRegionFlags()
    {
        short value = Source.ReadShort();
        flags.setFlags(value);
    }
}
#endif

internal partial class RowCollection : ContentNode2
{
    private float currentY;
    private static readonly float unsetY;

    static RowCollection()
    {
        unsetY = -1f;
    }

#region RowCollection Members
    /// <summary>Initializes a new instance of the <see
    /// cref="RowCollection"/> class.</summary>
    internal RowCollection()
        : base()
    {
        currentY = unsetY;
    }
    /// <summary>Initializes a new instance of the <see
    /// cref="RowCollection"/> class.<para /></summary>
    /// <param name="points">The points.</param>
    internal RowCollection(ArrayList points)
    {
        currentY = unsetY;
        items.AddItems(points);
    }
    /// <summary>Initializes a new instance of the <see
    /// cref="RowCollection"/> class.<para /></summary>
    /// <param name="element">The element.</param>
    internal RowCollection(LayoutElement element)
    {
        currentY = unsetY;
        RowCollection val = element as RowCollection;
        if (val != null)
        {
            for (int i = 0; i < val.FlatCount(); i++)
            {
                Add(val[i]);
            }
        }
        else
        {
            Add(element);
        }
    }
    /// <summary>Gets the location of the given line.</summary>
    /// <param name="line">The line.</param>
    /// <returns>The item location.</returns>
    internal ItemLocation GetLine(int line)
    {
        return new ItemLocation(0, line, items);
    }
#endregion
#region Overrides
    /// <summary>Adds the specified element.<para /></summary>
    /// <param name="element">The element.</param>
    /// <returns>The System.Boolean.</returns>
    internal override bool Add(LayoutElement element)
    {
        PageElementSequence sequence = element as PageElementSequence;
        if (sequence != null)
        {
            AlignToLine(sequence);
        }
        return base.Add(element);
    }
    /// <summary>Aligns the element with the current line.</summary>
    /// <param name="element">The element.</param>
    private void AlignToLine(PageElementSequence element)
    {
        if (currentY == unsetY)
        {
            currentY = element.IsEnabled().Y;
            return;
        }
        PointF location = element.IsEnabled();
        if (location.Y == currentY)
        {
            return;
        }
        PointF current = element.IsEnabled();
        element.SetPosition(new PointF(current.X, currentY));
    }
    /// <summary>Moves all elements.
    /// <para /></summary>
    /// <param name="offset">The offset.</param>
    internal void Offset(PointF offset)
    {
        for (int i = 0; i < FlatCount(); i++)
        {
            PointF pointF = this[i].IsEnabled();
            this[i].SetPosition(new PointF(pointF.X + offset.X, pointF.Y + offset.Y));
        }
    }
    /// <summary>Gets the average length.
    /// <para />
    /// </summary>
    /// <value>The average length.</value>
    internal override float Width()
    {
        float num = FlatCount() > 0 ? this[FlatCount() - 1].Width() : 0f;
        for (int i = 0; i < FlatCount() - 1; i++)
        {
            num += (float)LayoutGeometry.GetHorizontalGap(this[i], this[i + 1]);
            num += this[i].Width();
        }
        if (FlatCount() > 0)
        {
            return num / (2 * FlatCount() - 1);
        }
        return 0f;
    }
    /// <summary>Gets the rectangle.
    /// <para />
    /// </summary>
    /// <value>The rectangle.</value>
    internal RectangleF Bounds4()
    {
        return base.GetArea();
    }
    /// <summary>Gets the element at the index.<para /></summary>
    /// <param name="index">The index.</param>
    internal LayoutElement this[int index]
    {
        get
        {
            if (Count3() == 1)
            {
                if (index >= 0 && index < items[0].Count)
                {
                    return (LayoutElement)items[0][index];
                }
                throw new InvalidOperationException("Spire-ExceptionID-343");
            }
            if (Count3() <= 1)
            {
                throw new InvalidOperationException("Spire-ExceptionID-343");
            }
            for (int i = 0; i < items.GetLineCount(); i++)
            {
                if (index < 0)
                {
                    throw new InvalidOperationException("Spire-ExceptionID-343");
                }
                if (index < items[i].Count)
                {
                    return (LayoutElement)items[i][index];
                }
                index -= items[i].Count;
            }
            throw new InvalidOperationException("Spire-ExceptionID-343");
        }
    }
    /// <summary>Gets the length.<para /></summary>
    /// <value>The length.</value>
    internal override float Weight()
    {
        float num = 0f;
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ItemLocation location = (ItemLocation)enumerator.Current;
                num += location.Item.Weight();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return num;
    }
    /// <summary>
    /// Gets the number of lines.
    /// </summary>
    /// <value>The number of lines.</value>
    internal int Count3()
    {
        return Count();
    }
    /// <summary>Gets the first position.<para /></summary>
    /// <value>The first position.</value>
    internal override PointF IsEnabled()
    {
        return this[0].IsEnabled();
    }
    /// <summary>Sets the first position.<para /></summary>
    /// <param name="value">The value.</param>
    internal override void SetPosition(PointF value)
    {
        base.SetPosition(value);
    }
    /// <summary>Gets the number of elements over all lines.
    /// <para />
    /// </summary>
    /// <value>The number of elements.</value>
    internal int FlatCount()
    {
        if (items.GetLineCount() == 1)
        {
            return items[0].Count;
        }
        int num = 0;
        for (int i = 0; i < items.GetLineCount(); i++)
        {
            num += items[i].Count;
        }
        return num;
    }
    #endregion
}

internal class NameTableRecord : SerializableBase
{
    string[] names;
    /// <summary>
    /// Gets the names.
    /// </summary>
    /// <value>The names.</value>
    internal string[] Names()
    {
        return names;
    }
    internal void Names(string[] value)
    {
        names = value;
    }
    protected override void SerializeBody(BinaryReader reader)
    {
        if (BinaryHelper.ReadUInt16Value(reader) != 65535
            || BinaryHelper.ReadUInt16Value(reader) != 18
            || BinaryHelper.ReadUInt16Value(reader) != 0)
        {
            throw new Exception("Spire-ExceptionID-428");
        }
        for (int i = 0; i < 18; i++)
        {
            int length = BinaryHelper.ReadUInt16Value(reader);
            if (length != 0)
            {
                byte[] bytes = reader.ReadBytes(length * 2);
                names[i] = Encoding.Unicode.GetString(bytes);
            }
        }
    }
    protected override void SerializeBody(BinaryWriter writer)
    {
        BinaryHelper.WriteInt16FromInt(writer, 65535);
        BinaryHelper.WriteInt16FromInt(writer, 18);
        BinaryHelper.WriteInt16FromInt(writer, 0);
        names[6] = PdfNamedAction.b("", 12);
        names[7] = PdfNamedAction.b("", 12);
        for (int i = 0; i < 18; i++)
        {
            if (names[i] == null)
            {
                BinaryHelper.WriteInt16FromInt(writer, 0);
            }
            else
            {
                BinaryHelper.WriteInt16FromInt(writer, names[i].Length);
                writer.Write(Encoding.Unicode.GetBytes(names[i]));
            }
        }
    }
#region SerializableBase Members
    /// <summary>
    /// Initializes a new instance of the NameTableRecord class
    /// </summary>
    public NameTableRecord()
    {
        this.names = new string[18];
    }
    #endregion
}

internal class MetadataRecord : SerializableBase
{
    int version;
    int primaryCode;
    int secondaryCode;
    long tagValue;
    internal int Version()
    {
        return version;
    }
    internal void Version(int value)
    {
        version = value;
    }
    #region Overrides
    protected override void SerializeBody(BinaryReader reader)
    {
        primaryCode = BinaryHelper.ReadUInt16Value(reader);
        Version(reader.ReadInt32());
        secondaryCode = BinaryHelper.ReadUInt16Value(reader);
        tagValue = BinaryHelper.ReadUInt32AsLong(reader);
    }
    protected override void SerializeBody(BinaryWriter writer)
    {
        BinaryHelper.WriteInt16FromInt(writer, primaryCode);
        writer.Write(Version());
        BinaryHelper.WriteInt16FromInt(writer, secondaryCode);
        BinaryHelper.WriteInt32FromLong(writer, tagValue);
    }
    #endregion
}

// The Word property-modifier list record (Sprm2 items) and its one-byte-marker wrapper belong to the Word model (CSS/Word group,
// LanvoDex.Layout.props); nothing compiled reaches them (the record reader HandlerAwareReader and ObjectListComparer are out).
#if LANVODEX_CSS_WORD_GROUP
internal class EntryListRecord : SerializableBase
{
    ArrayList children;

    #region SerializableBase Members

    /// <summary>
    /// Holds all the detail records
    /// </summary>
    internal ArrayList Children()
    {
        return children;
    }
    internal EntryListRecord()
    {
        this.children = new ArrayList();
    }
    #endregion
    #region Overrides
    protected override void SerializeBody(BinaryReader reader)
    {
        short length = reader.ReadInt16();
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end)
        {
            Sprm2 record = new Sprm2();
            record.__n5feceb66ffc86f38d952786c(reader);
            Children().Add(record);
        }
    }
    protected override void SerializeBody(BinaryWriter writer)
    {
        long start = writer.BaseStream.Position;
        writer.Write((short)0);
        foreach (Sprm2 record in Children())
        {
            record.Write(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        writer.Write((short)(end - start - 2L));
        writer.BaseStream.Position = end;
    }
    #endregion
}

internal class WrapperRecord : SerializableBase
{
    EntryListRecord payload;
    internal EntryListRecord Payload()
    {
        return payload;
    }
    internal void Payload(EntryListRecord value)
    {
        this.payload = value;
    }
    protected override void SerializeBody(BinaryReader reader)
    {
        if (1 != reader.ReadByte())
        {
            throw new Exception(PdfNamedAction.b("", 12));
        }
        Payload().__n5feceb66ffc86f38d952786c(reader);
    }
    protected override void SerializeBody(BinaryWriter writer)
    {
        if (Payload() == null)
        {
            throw new Exception(PdfNamedAction.b("", 5));
        }
        writer.Write((byte)1);
        Payload().Write(writer);
    }
    public bool TryReadMarker(BinaryReader reader)
    {
        if (1 != reader.ReadByte())
        {
            reader.BaseStream.Position -= 1L;
            return false;
        }
        return true;
    }
    public WrapperRecord()
    {
        this.payload = new EntryListRecord();
    }
}
#endif
