using System;
using System.Collections;
abstract partial class RecordKinds
{
    public const byte Kind03 = 3;
    public const byte Kind04 = 4;
    public const byte Kind05 = 5;
    public const byte Kind06 = 6;
    public const byte Kind07 = 7;
    public const byte Kind08 = 8;
    public const byte Kind09 = 9;
    public const byte Kind10 = 0x0A;
    public const byte Kind11 = 0x0B;
    public const byte Kind12 = 0x0C;
    public const byte Kind13 = 0x0D;
    public const byte Kind14 = 0x0E;
    public const byte Kind15 = 0x0F;
    public const byte Kind16 = 0x10;
    public const byte Kind17 = 0x11;
    public const byte Kind18 = 0x12;
    public const byte Kind19 = 0x13;
    public const byte Kind20 = 0x14;
    public const byte Kind21 = 0x15;
    public const byte Kind22 = 0x16;
}
partial class FixedPointMath
{
    internal static int FixedMultiply(int A_0, int A_1)
    {
        int product;
        int a_1 = A_1;
        int sign = 1;   
        if((A_0^a_1) < 0)
            sign =-1;
        if(a_1 < 0)
            a_1 = -a_1;
        if(A_0 < 0)
            A_0 = -A_0;
        product = (int)(((long)A_0 * a_1 + 0x00008000) >> 16);
        if(sign < 0)
            product = -product;
        return product;
    }

    internal static int FixedDivide(int A_0, int A_1)
    {
        uint Q;
        int sign =1;
        int a_1 = A_1;
        if((A_0 ^ A_1) < 0)
            sign =-1;
        if(a_1 < 0)
            a_1 = -a_1;
        if(A_0 < 0)
            A_0 = -A_0;
        if(a_1 == 0)
            Q = Int32.MaxValue;
        else
            Q = (uint)(((((long)A_0 << 16) + (a_1 >> 1)) / (a_1)));
        return sign>0 ? (int)Q : -(int)Q;
    }

    internal static int AlignDown64(int A_0)
    {
        return (A_0 & (~(64-1)));
    }

    internal static int RoundTo64(int A_0)
    {
        return ((A_0 + (64>>1)) &(~(64-1)));
    }

    internal static int CeilTo64(int A_0)
    {
        return ((A_0 + 64-1) &(~(64-1)));
    }
}
#if MELLARIO_UNSETTLED_IPAINTER // GraphicsTextMeasurer: the measuring painter of the out exporter chain (ImageExporter2.2, MetafileExporter); IPainter is held nowhere
class GraphicsTextMeasurer: IPainter
{
    private System.Drawing.Bitmap bitmap;
    private System.Drawing.Graphics graphics;
    internal GraphicsTextMeasurer()
    {
        this.bitmap = new System.Drawing.Bitmap(1, 1);
        this.graphics = System.Drawing.Graphics.FromImage(this.bitmap);
    }
    internal GraphicsTextMeasurer(System.Drawing.Graphics A_0)
    {
        this.graphics = A_0;
    }
    public System.Drawing.GraphicsUnit PageUnit()
    {
        return this.graphics.PageUnit;
    }
    public void SetPageUnit(System.Drawing.GraphicsUnit A_0)
    {
        this.graphics.PageUnit = A_0;
        return;
    }
    public System.Drawing.Drawing2D.Matrix Transform()
    {
        return this.graphics.Transform;
    }
    public void SetTransform(System.Drawing.Drawing2D.Matrix A_0)
    {
        this.graphics.Transform = A_0;
        return;
    }
    public System.Drawing.RectangleF GetBounds(System.Drawing.Region A_0)
    {
        return A_0.GetBounds(this.graphics);
    }
    public bool IsEmpty(System.Drawing.Region A_0)
    {
        return A_0.IsEmpty(this.graphics);
    }
    public float GetFontHeight(System.Drawing.Font A_0)
    {
        return A_0.GetHeight(this.graphics);
    }
    public System.Drawing.Region[] MeasureCharacterRanges(string A_0, System.Drawing.Font A_1, System.Drawing.RectangleF A_2, System.Drawing.StringFormat A_3)
    {
        return this.graphics.MeasureCharacterRanges(A_0, A_1, A_2, A_3);
    }
    public System.Drawing.SizeF MeasureString(string A_0, System.Drawing.Font A_1)
    {
        return this.graphics.MeasureString(A_0, A_1);
    }
    public System.Drawing.SizeF MeasureString(string A_0, System.Drawing.Font A_1, System.Drawing.SizeF A_2)
    {
        return this.graphics.MeasureString(A_0, A_1, A_2);
    }
    public System.Drawing.SizeF MeasureString(string A_0, System.Drawing.Font A_1, int A_2)
    {
        return this.graphics.MeasureString(A_0, A_1, A_2);
    }
    public System.Drawing.SizeF MeasureString(string A_0, System.Drawing.Font A_1, System.Drawing.PointF A_2, System.Drawing.StringFormat A_3)
    {
        return this.graphics.MeasureString(A_0, A_1, A_2, A_3);
    }
    public System.Drawing.SizeF MeasureString(string A_0, System.Drawing.Font A_1, System.Drawing.SizeF A_2, System.Drawing.StringFormat A_3)
    {
        return this.graphics.MeasureString(A_0, A_1, A_2, A_3);
    }
    public System.Drawing.SizeF MeasureString(string A_0, System.Drawing.Font A_1, int A_2, System.Drawing.StringFormat A_3)
    {
        return this.graphics.MeasureString(A_0, A_1, A_2, A_3);
    }
    public System.Drawing.SizeF MeasureString(string A_0, System.Drawing.Font A_1, System.Drawing.SizeF A_2, System.Drawing.StringFormat A_3, out int A_4, out int A_5)
    {
        return this.graphics.MeasureString(A_0, A_1, A_2, A_3, out A_4, out A_5);
    }
    public float GetFontAscent(System.Drawing.Font A_0)
    {
        return 0f;
    }
    public float GetFontDescent(System.Drawing.Font A_0)
    {
        return 0f;
    }
    public void Dispose()
    {
        if (this.bitmap != null)
        {
            this.bitmap.Dispose();
            this.bitmap = null;
        }
        if (this.graphics != null)
        {
            this.graphics.Dispose();
            this.graphics = null;
        }
    }
}
#endif
#if MELLARIO_EXPRNODE_TREE // OwnershipLink: named by nothing built, over the ExprNode tree
class OwnershipLink
{
    private Expression owner;
    private bool attached;
    public bool IsAttachedTo(ParseContext A_0)
    {
        return this.attached;
    }
    public Expression Owner()
    {
        return this.owner;
    }
    internal void Owner(Expression A_0)
    {
        this.owner = A_0;
    }
    public void Attach(ParseContext A_0, Expression A_1)
    {
        this.attached = true;
        this.owner = A_1;
    }
}
#endif
class DirtyTracker
{
    internal bool isDirty;
    public void MarkDirty()
    {
        this.isDirty = true;
    }
}
// NameRecordCollection left out: another rendering of the defined-name list NamedRangeCollection (NamedRangeCollection.cs,
// the one WorkbookContext holds) over Workbook2 and NameRecord; NameRecordCollection is an alias of NamedRangeCollection
// (a global alias).
#if MELLARIO_NAMERECORDCOLLECTION_COPY
partial class NameRecordCollection: System.Collections.CollectionBase
{
    private Workbook2 workbook;
    private System.Collections.Hashtable nameTable;
    internal Workbook2 Workbook(){return this.workbook;}
    internal NameRecordCollection(Workbook2 A_0)
    {
        this.workbook = A_0;
    }
    internal CellRange2[] SelectRecords(Workbook2 A_0)
    {
        System.Collections.ArrayList array = new System.Collections.ArrayList();
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            NameRecord name = (NameRecord) this.InnerList[i];
            if ((name.xut() == 0x0))
            {
                continue;
            }
            CellRange2 range = name.xuy();
            if (range == null)
            {
                continue;
            }
            array.Add(range);
        }
        if (array.Count != 0)
        {
            CellRange2[] result = new CellRange2[array.Count];
            array.CopyTo(result);
            return result;
        }
        return null;
    }
    public int IndexOfName(string A_0)
    {
        int num = -1;
        A_0 = this.orz(A_0, out num);
        return this.EnsureName(num, A_0);
    }
    internal int EnsureName(int A_0, string A_1)
    {
        int num = this.FindNameIndex(A_1, A_0, false);
        if (num != -1)
        {
            return num;
        }
        NameRecord record = new NameRecord(this.workbook, A_1);
        record.xtw(A_0 + 1);
        return this.AddRecord(record, true);
    }
    internal int EnsureNameAt(int A_0, string A_1)
    {
        int num = this.FindNameIndex(A_1, A_0, true);
        if (num != -1)
        {
            return num;
        }
        NameRecord record = new NameRecord(this.workbook, A_1);
        record.xtw(A_0 + 1);
        return this.AddRecord(record, true);
    }
    internal int AddRecord(NameRecord A_0, bool A_1)
    {
        int num = this.Count;
        if (A_1)
        {
            string aKey = BuildKey(A_0.xuu() - 0x1, A_0.xui());
            this.osb()[aKey] = num;
        }
        InnerList.Add(A_0);
        return num;
    }
    public NameRecord this[int A_0]
    {
        get
        {
            return (NameRecord) this.InnerList[A_0];
        }
    }
    public void RebuildNameIndex(string[] A_0)
    {
        System.Collections.SortedList ordered1 = new System.Collections.SortedList();
        for (int ci = 0x0; (ci < A_0.Length); ci++)
        {
            string name1 = A_0[ci];
            int num = -1;
            name1 = this.orz(name1, out num);
            int index = this.FindNameIndex(name1, num, false);
            if ((index != -1))
            {
                ordered1.Add(index, false);
            }
        }
        this.orz(ordered1);
        return;
    }
    public void RemoveName(string A_0)
    {
        int A_1 = -1;
        A_0 = this.orz(A_0, out A_1);
        int index = this.FindNameIndex(A_0, A_1, false);
        if ((index != -1))
        {
            this.orz(index);
        }
    }
    internal void Reset()
    {
        this.InnerList.Clear();
        this.nameTable = null;    
    }
    public void RefreshNames()
    {
        this.osa();
        this.nameTable = null;
        System.Collections.Hashtable nameToIndex = NameTableBuilder.axpf(this.workbook);
        this.orz(nameToIndex);
    }
    static private string BuildKey(int A_0, string A_1)
    {
        A_1 = A_1.ToUpper();
        if (A_0 < 0)
        {
            return A_1;
        }
        return A_0 +    "\0" + A_1;
    }
    internal int FindNameIndex(string A_0, int A_1, bool A_2)
    {
        A_0 = A_0.ToUpper();
        object num = this.osb()[BuildKey(A_1, A_0)];
        if ((num != null))
        {
            return (int) num;
        }
        num = this.osb()[A_0];
        if ((num != null))
        {
            if (!A_2)
            {
                return -1;
            }
        }
        if ((num != null))
        {
            return (int) num;
        }
        return -1;
    }
    internal int LookupIndex(string A_0, int A_1)
    {
        return this.FindNameIndex(A_0, A_1, false);
    }
    internal void SetRecordFlag(int A_0, byte A_1)
    {
        for (int ci = 0; (ci < this.InnerList.Count); ci++)
        {
            NameRecord name = (NameRecord) this.InnerList[ci];
            if (name.xuu() != (A_0 + 1))
            {
                continue;
            }
            if (name.xut() != 0)
            {
                continue;
            }
            if (name.xuw() != A_1)
            {
                continue;
            }
            name.xua(true);
            name.xvb();
            return;        
        }
    }
    internal void GatherRowRecords(int A_0)
    {
        System.Collections.SortedList ordered = new System.Collections.SortedList();
        for (int ci = 0; (ci < this.InnerList.Count); ci++)
        {
            NameRecord name = (NameRecord) this.InnerList[ci];
            if (name.xuu() == (A_0 + 1))
            {
                ordered.Add(ci, false);
                continue;
            }
            if (name.xuu() <= A_0 + 0x1)
            {
                continue;
            }
            name.xuo();
        }
        this.orz(ordered);
    }
    internal void ShiftRecordsDown(int A_0)
    {
        A_0 = (A_0 + 1);
        this.nameTable = null;
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            NameRecord name = (NameRecord) this.InnerList[i];
            if (name.xuu() < A_0)
            {
                continue;
            }
            name.xtw(name.xuu() + 0x1);
        }
    }
    internal void ShiftRecordRange(int A_0, int A_1)
    {
        this.nameTable = null;
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            NameRecord name = (NameRecord) this.InnerList[i];
            if (name.xuu() == (A_0 + 1))
            {
                name.xtw(A_1 + 0x1);
                continue;
            }
            if ((name.xuu() > A_0))
            {
                continue;
            }
            if ((name.xuu() <= A_1))
            {
                continue;
            }
            name.xtw((name.xuu() + 0x1));
        }
    }
    internal void CopyFrom(NameRecordCollection A_0)
    {
        this.InnerList.Clear();
        this.nameTable = null;
        for (int i = 0; i < A_0.Count; i++)
        {
            NameRecord name = (NameRecord) A_0.InnerList[i];
            NameRecord name2 = new NameRecord(this.workbook);
            name2.xtw(name);
            this.AddRecord(name2, false);
            name = null;
            name2 = null;
        }
    }
    internal void RenameRecord(NameRecord A_0, string A_1)
    {
        if (this.nameTable == null)
        {
            return;
        }
        string aKey = BuildKey(A_0.xuu() - 1, A_0.xui());
        string a_1 = BuildKey(A_0.xuu() - 1, A_1);
        if (this.nameTable[a_1] != null)
        {
            throw new RecordException(ErrorCode.DuplicateName, "Lookup failed for name \'" + A_1 + "\'");
        }
        object aObject = this.nameTable[aKey];
        if ((aObject == null))
        {
            return;
        }
        this.nameTable.Remove(aKey);
        this.nameTable[a_1] = aObject;
    }
}
#endif
