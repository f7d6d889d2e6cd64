/*
 * Holds several unrelated pieces. Two stack operators pop numbers and push either a truncated
 * value or a remainder. A region decoder reads a flag word, optional offset pairs and a data
 * length. When that length is -1, it scans for an end marker instead. It then builds a Block and
 * either stores it or composites it onto a page block. A layout list snaps each added path element
 * to one shared baseline Y and answers index, count, length and height queries across its
 * segments. Two binary records read and write fixed-order fields through BinaryHelper.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Pops one operand, converts it with hdg and pushes its integer part rounded toward zero. For
/// example, 3.7 gives 3 and -3.7 gives -3.
/// </summary>
internal class TruncateOperator : OperationBase, IOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        A_0.Push((object)System.Math.Truncate(hdg(A_0.Pop())));
    }
}

internal class ModuloOperator : OperationBase, IOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        // The divisor was pushed last, so it is popped first. For operands 7 then 3 the result is
        // 7 % 3 = 1. The C# remainder keeps the dividend's sign, so -7 and 3 give -1, and a zero
        // divisor gives NaN for doubles.
        double real2 = hdg(A_0.Pop());
        double real1 = hdg(A_0.Pop());

        A_0.Push((object)(real1 % real2));
    }
}

internal partial class GenericRegionDecoder : FilterBase {
    /// <summary>
    /// A_1 is kept in xmd. It later decides whether the decoded region is stored as its own record
    /// or composited onto a page block.
    /// </summary>
    public GenericRegionDecoder(DocumentReader A_0, bool A_1)
        : base(A_0) {
        xmc = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
        xmd = A_1;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        base.__n5feceb66ffc86f38d952786c();
        // ReadFlags loads xmc from the stream, so it has to run before any GetFlagValue call in
        // this method.
        ReadFlags();
        bool flagValue = !(xmc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) == 0);
        int pps = xmc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15));
        short[] gbats = new short[4];
        short[] gbats2 = new short[4];
        // When the flag is clear, one pair of offsets is read into slot 0. When pps is also 0,
        // three more pairs fill slots 1 to 3; otherwise those slots stay 0.
        if (!flagValue) {
            gbats[0] = kpj();
            gbats2[0] = kpj();
            if (pps == 0) {
                gbats[1] = kpj();
                gbats2[1] = kpj();
                gbats[2] = kpj();
                gbats2[2] = kpj();
                gbats[3] = kpj();
                gbats2[3] = kpj();
            }
            kpe.abos(pps, (ImageSink)null);
            kpe.abot();
        }
        bool tmpl0Thirteen = !(xmc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) == 0);
        int n32 = kpc.ndn();
        // A length of -1 means the data length is not given. Shorts are then read until endMarker1
        // is directly followed by endMarker2, counting every read. xme is set so that four bits
        // are skipped once the region is placed.
        if (n32 == -1) {
            xme = true;
            short endMarker1;
            short endMarker2;
            if (flagValue) {
                endMarker1 = 0;
                endMarker2 = 0;
            } else {
                endMarker1 = 255;
                endMarker2 = 172;
            }
            int bytesRead = 0;
            while (true) {
                short bi = kpg.ReadShort();
                bytesRead++;
                if (bi != endMarker1) {
                    continue;
                }
                short bp = kpg.ReadShort();
                bytesRead++;
                if (bp == endMarker2) {
                    break;
                }
            }
            // The count minus the two marker reads is the data length. For example, markers found
            // at reads 10 and 11 give bytesRead 11 and n32 9.
            n32 = bytesRead - 2;
            kpg.ReadBits(-bytesRead);
        }
        Block region = new Block(pyu, pyv, kpe, kpd, kpf);
        region.anhu(0);
        // The last argument is 0 when the flag is set and n32 - 18 otherwise, so a length of 50
        // passes 32.
        region.anhu(flagValue, pps, tmpl0Thirteen, false, null, gbats, gbats2, flagValue ? 0 : n32 - 18);
        // Without xmd, the region gets the number from kpc.ndm and is added as a record. With xmd,
        // it is composited at pyw, pyx onto the block of the section found through kpc.nds, using
        // the combination flag.
        if (!xmd) {
            region.anhs = kpc.ndm();
            kpg.AddRecord(region);
        } else {
            Processor pageInfo = kpg.FindSection(kpc.nds());
            Block pageRegion = pageInfo.tec();
            int combination = pyy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15));
            // When ted returns -1 and pyx + pyv exceeds the page block's anhu value, anht is
            // called with that sum before compositing. For example, pyx 100 and pyv 40 against 120
            // passes 140.
            if (pageInfo.ted() == -1 && pyx + pyv > pageRegion.anhu()) {
                pageRegion.anht(pyx + pyv, pageInfo.teb().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15)));
            }
            pageRegion.anhu(region, pyw, pyx, combination);
        }
        if (xme) {
            kpg.ReadBits(4);
        }
    }

    /// <summary>
    /// Reads one short and hands it to xmc as the flag word.
    /// </summary>
    private void ReadFlags() {
        short n = kpg.ReadShort();
        xmc.setFlags(n);
    }
}

[DefaultMember("Item")]
internal partial class SegmentList2 : ObjectCollection {
    /// <summary>
    /// xmg starts at xmh, the -1 set by the static constructor, which marks that no baseline has
    /// been taken yet.
    /// </summary>
    internal SegmentList2() {
        xmg = xmh;
    }

    internal SegmentList2(ArrayList A_0) {
        xmg = xmh;
        kpz.arxe(A_0);
    }

    /// <summary>
    /// Another SegmentList2 is flattened by adding its items one by one, so each passes through
    /// baseline alignment. Any other element is added as a single item.
    /// </summary>
    internal SegmentList2(LayoutElement A_0) {
        xmg = xmh;
        SegmentList2 list = A_0 as SegmentList2;
        if (list != null) {
            for (int i = 0; i < list.CountPoints(); i++) {
                Add(list.GetItem(i));
            }
        } else {
            Add(A_0);
        }
    }

    internal ChildNode CreateView(int A_0) {
        return new ChildNode(0, A_0, kpz);
    }

    internal override bool Add(LayoutElement A_0) {
        if (A_0 is PathElement text) {
            AlignBaseline(text);
        }
        return base.Add(A_0);
    }

    /// <summary>
    /// The first path element's first-point Y becomes the baseline. Each later one whose Y differs
    /// is moved to its own X and that Y, so after (5,12) sets 12, an element at (30,14) moves to
    /// (30,12). A first Y of exactly -1 is treated as no baseline yet.
    /// </summary>
    private void AlignBaseline(PathElement A_0) {
        if (xmg == xmh) {
            SegmentList2 obj = this;
            PointF pointF = A_0.GetFirstPoint();
            obj.xmg = pointF.Y;
        } else {
            PointF pointF = A_0.GetFirstPoint();
            if (pointF.Y != xmg) {
                PathElement obj2 = A_0;
                PointF pointF2 = A_0.GetFirstPoint();
                PointF location = new PointF(pointF2.X, xmg);
                obj2.__n5feceb66ffc86f38d952786c(location);
            }
        }
    }

    /// <summary>
    /// Shifts each item's first point by A_0, so (2,3) with offset (1,-1) moves to (3,2).
    /// </summary>
    internal void OffsetAll(PointF A_0) {
        for (int i = 0; i < CountPoints(); i++) {
            PointF pointF = this.GetItem(i).GetFirstPoint();
            this.GetItem(i).__n5feceb66ffc86f38d952786c(new PointF(pointF.X + A_0.X, pointF.Y + A_0.Y));
        }
    }

    [SpecialName]
    internal override float TotalLength() {
        // Sums every item's TotalLength plus the anjm value between each neighbouring pair, then
        // divides by the term count 2n-1. Three items give three lengths and two gaps over 5. An
        // empty list gives 0.
        float num = (CountPoints() > 0) ? this.GetItem(CountPoints() - 1).TotalLength() : 0f;
        for (int i = 0; i < CountPoints() - 1; i++) {
            num += (float)ElementMath.anjm(this.GetItem(i), this.GetItem(i + 1));
            num += this.GetItem(i).TotalLength();
        }
        if (CountPoints() > 0) {
            return num / (float)(2 * CountPoints() - 1);
        }
        return 0f;
    }

    [SpecialName]
    internal RectangleF GetBounds() {
        return base.kqf();
    }

    [SpecialName]
    internal LayoutElement GetItem(int A_0) {
        // With one segment, the index is checked against that segment alone. With several, the
        // index walks the segments, subtracting each Count until it falls inside one; index 5 with
        // sizes 3 and 4 returns item 2 of the second segment. A negative or too-large index, or
        // zero segments, throws.
        if (SegmentCount() != 1) {
            if (SegmentCount() > 1) {
                int num = 0;
                if (A_0 >= 0) {
                    while (num < kpz.arxn()) {
                        if (A_0 < kpz.arxe(num).Count) {
                            return (LayoutElement)kpz.arxe(num)[A_0];
                        }
                        A_0 -= kpz.arxe(num).Count;
                        num++;
                    }
                }
            }
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        if (A_0 < 0 || A_0 >= kpz.arxe(0).Count) {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        return (LayoutElement)kpz.arxe(0)[A_0];
    }

    [SpecialName]
    internal override float TotalMeasure() {
        // Adds the TotalMeasure of the node behind each enumerated ChildNode; an empty list gives
        // 0.
        float num = 0f;
        IEnumerator enumerator = GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ChildNode node = (ChildNode)enumerator.Current;
                num += node.nfb().TotalMeasure();
            }
        } finally {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        return num;
    }

    [SpecialName]
    internal int SegmentCount() {
        return kqt();
    }

    [SpecialName]
    internal override PointF GetFirstPoint() {
        // Goes through GetItem, so an empty list throws here.
        return this.GetItem(0).GetFirstPoint();
    }

    [SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(PointF A_0) {
        base.kqc(A_0);
    }

    [SpecialName]
    internal int CountPoints() {
        // Counts items across all segments. With exactly one segment it returns that segment's
        // Count directly.
        int num = kpz.arxn();
        if (num != 1) {
            num = 0;
            for (int i = 0; i < kpz.arxn(); i++) {
                num += kpz.arxe(i).Count;
            }
            return num;
        }
        return kpz.arxe(0).Count;
    }

    [SpecialName]
    internal float MeasureMaxHeight() {
        // Tracks the largest height from path.apbu().yic over each path's text. For a TextGroup,
        // both its own enumeration and its Elements collection are scanned. Other node types are
        // skipped, and the result is 0 if no path is found.
        float num = 0f;
        IEnumerator enumerator = GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ChildNode node = (ChildNode)enumerator.Current;
                if (node.nfb() is PathElement path) {
                    float num2 = num;
                    SizeF sizeF = path.apbu().yic(path.Text());
                    num = System.Math.Max(num2, sizeF.Height);
                } else if (node.nfb() is TextGroup group) {
                    IEnumerator groupEnumerator = group.GetEnumerator();
                    try {
                        while (groupEnumerator.MoveNext()) {
                            ChildNode child = (ChildNode)groupEnumerator.Current;
                            num = MaxTextHeight(num, child);
                        }
                    } finally {
                        IDisposable groupDisposable = groupEnumerator as IDisposable;
                        if (groupDisposable != null) {
                            groupDisposable.Dispose();
                        }
                    }
                    ElementCollection2 elements = group.Elements();
                    IEnumerator enumerator2 = elements.GetEnumerator();
                    try {
                        while (enumerator2.MoveNext()) {
                            ChildNode element = (ChildNode)enumerator2.Current;
                            num = MaxTextHeight(num, element);
                        }
                    } finally {
                        IDisposable disposable = enumerator2 as IDisposable;
                        if (disposable != null) {
                            disposable.Dispose();
                        }
                    }
                }
            }
        } finally {
            IDisposable disposable2 = enumerator as IDisposable;
            if (disposable2 != null) {
                disposable2.Dispose();
            }
        }
        return num;
    }

    /// <summary>
    /// Returns the larger of A_0 and the child's measured height when the child is a path element;
    /// otherwise A_0 is returned unchanged.
    /// </summary>
    private static float MaxTextHeight(float A_0, ChildNode A_1) {
        if (A_1.nfb() is PathElement path) {
            float num = A_0;
            SizeF sizeF = path.apbu().yic(path.Text());
            A_0 = System.Math.Max(num, sizeF.Height);
        }
        return A_0;
    }

    static SegmentList2() {
        xmh = -1f;
    }
}

internal partial class NameTableRecord : RecordBase {
    [SpecialName]
    internal string[] GetNames() {
        return xrd;
    }

    [SpecialName]
    internal void SetNames(string[] A_0) {
        xrd = A_0;
    }

    /// <summary>
    /// The header must read 65535, 18 and 0 in order, or an exception is thrown; the check stops
    /// reading at the first mismatch. Then 18 entries follow, each a character count and that many
    /// two-byte UTF-16 units. A count of 0 leaves the slot as it was.
    /// </summary>
    protected override void ReadRecord(BinaryReader A_0) {
        if (BinaryHelper.hyh(A_0) != 65535 || BinaryHelper.hyh(A_0) != 18 || BinaryHelper.hyh(A_0) != 0) {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        int num = 0;
        while (num < 18) {
            int num2 = BinaryHelper.hyh(A_0);
            if (num2 != 0) {
                byte[] bytes = A_0.ReadBytes(num2 * 2);
                xrd[num] = Encoding.Unicode.GetString(bytes);
            }
            num++;
        }
    }

    protected override void WriteRecord(BinaryWriter A_0) {
        // Writes the same header that ReadRecord checks, so written output passes that check when
        // read back.
        BinaryHelper.hyf(A_0, 65535);
        BinaryHelper.hyf(A_0, 18);
        BinaryHelper.hyf(A_0, 0);
        // Slots 6 and 7 are overwritten on every write, replacing whatever SetNames supplied.
        xrd[6] = LanvoDex.Actions.PdfNamedAction.b("", 19);
        xrd[7] = LanvoDex.Actions.PdfNamedAction.b("", 19);
        int num = 0;
        while (num < 18) {
            if (xrd[num] != null) {
                // The length is written in characters, matching the reader's num2 * 2 byte count.
                // A null entry is written as length 0.
                BinaryHelper.hyf(A_0, xrd[num].Length);
                A_0.Write(Encoding.Unicode.GetBytes(xrd[num]));
            } else {
                BinaryHelper.hyf(A_0, 0);
            }
            num++;
        }
    }

    /// <summary>
    /// Eighteen slots match the fixed bound used by both loops above.
    /// </summary>
    public NameTableRecord() {
        xrd = new string[18];
    }
}

internal partial class HeaderRecord2 : RecordBase {
    [SpecialName]
    internal int GetRevision() {
        return xrf;
    }

    [SpecialName]
    internal void SetRevision(int A_0) {
        xrf = A_0;
    }

    /// <summary>
    /// Fields are read as xrg, the revision as a 32-bit int, xrh, then xri. WriteRecord emits them
    /// in the same order, so any change must be made in both methods.
    /// </summary>
    protected override void ReadRecord(BinaryReader A_0) {
        xrg = BinaryHelper.hyh(A_0);
        SetRevision(A_0.ReadInt32());
        xrh = BinaryHelper.hyh(A_0);
        xri = BinaryHelper.hyg(A_0);
    }

    protected override void WriteRecord(BinaryWriter A_0) {
        BinaryHelper.hyf(A_0, xrg);
        A_0.Write(GetRevision());
        BinaryHelper.hyf(A_0, xrh);
        BinaryHelper.hyf(A_0, xri);
    }
}
