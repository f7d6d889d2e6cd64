using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Permissions;

class PointList2 : List<System.Drawing.PointF>
{
    internal PointList2()
        : base()
    { }

    internal PointList2(int capacity)
        : base(capacity)
    { }

    internal System.Drawing.PointF[] ToPoints()
    {
        return ToArray();
    }

    internal new System.Drawing.PointF this[int index]
    {
        get { return base[index]; }
        set { base[index] = value; }
    }
}

class Mod10CheckDigit : EncodedSegment
{
    readonly string data;
    public Mod10CheckDigit(string content)
    {
        data = content;
    }

    public string GetMod10Digit()
    {
        if (data == null || data.Trim() == "")
        {
            return null;
        }

        return Compute(data);
    }

    private string Compute(string content)
    {
        int[] paridad = new int[content.Length];

        int suma = 0;

        for (int i = 0; i < paridad.Length; i++)
        {
            if (i % 2 == 0)
                paridad[i] = 2;
            else
                paridad[i] = 1;
        }

        for (int j = 0; j < content.Length; ++j)
        {
            char a = content[j].ToString()[0];
            int b = int.Parse(a.ToString());

            int c = b * paridad[j];

            if (c >= 10)
                suma += (c % 10 + 1);
            else
                suma += c;
        }

        int k = suma % 10;

        if (k == 0)
            k = 0;
        else
            k = 10 - k;

        return k.ToString();
    }
}

class WeightedMod10CheckDigit : EncodedSegment
{
    readonly string data;
    public WeightedMod10CheckDigit(string content)
        : base()
    {
        data = content;
    }

    public string GetWeightedDigit()
    {
        if (data == null || data.Trim() == "")
        {
            return null;
        }

        return Compute(data);
    }

    private string Compute(string content)
    {
        int[] paridad = new int[content.Length];
        int suma = 0;

        for (int i = 0; i < paridad.Length; i++)
        {
            paridad[i] =

                (i % 2 == 0) ? 4 : 9;
        }

        for (int j = 0; j < content.Length; ++j)
        {
            char a = content[j].ToString()[0];
            int b = int.Parse(a.ToString());

            int c = b * paridad[j];

            suma += c;
        }

        int k = suma % 10;
        if (k == 0)
            return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 2);
        k = 10 - k;

        return k.ToString();
    }
}

class Mod43CheckDigit : EncodedSegment
{
    readonly string data;
    public Mod43CheckDigit(string content)
    {
        data = content;
    }

    public string GetMod43Digit()
    {
        if (data == null || data.Trim() == "")
        {
            return null;
        }

        return Compute(data);
    }

    private string Compute(string content)
    {
        int n = 0;
        int i = 0;
        int estado = 1;

        while (true)
        {
            if (estado == 1)
            {
                i = 0;
                n = 0;
                estado = 2;
            }
            else if (estado == 2)
            {
                if (i < content.Length)
                    estado = 3;
                else
                    estado = 0;
            }
            else if (estado == 3)
            {
                n += "0123456789-. *$/+%".IndexOf(content[i]);
                ++i;
                estado = 2;
            }
            else if (estado == 0)
            {
                break;
            }
        }

        return "0123456789-. *$/+%".Substring(n % 43, 1);
    }
}

class EntryMerger : ScanOptions2
{
    private sprោ reader;

    internal EntryMerger(sprោ reader)
    {
        this.reader = reader;
    }

    public void MergeEntry(BarcodeItem item)
    {
        PathBuilderList ac = null;

        ac = (reader.ᜅ(item.Category) as PathBuilderList);

        if (ac == null)
        {
            ac = new PathBuilderList();
            reader.ᜁ(item.Category, ac);
        }

        MergeInto(ac, item);
    }

    public void MergeInto(PathBuilderList collection, BarcodeItem item)
    {
        bool found = false;
        foreach(BarcodeItem o in collection)
        {
            bool sameEntry = string.CompareOrdinal(o.Text(), item.Text()) == 0 && o.Category == item.Category;
            bool sameRank = o.Rank() <= 0 || item.Rank() <= 0 || o.Rank() == item.Rank();
            if (sameEntry && sameRank)
            {
                found = true;

                o.AddText(item.Text());
                o.ApplyRank(item.Rank());
                break;
            }
        }

        if (!found)
        {
            collection.Add(item);
        }
    }
}

abstract class sprᤠ : IDisposable
{
    internal abstract int ᜀ(System.Drawing.Rectangle roi);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract sprᡳ aeq();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int ᜐ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int ᜀ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract PathBuilderList aeo();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract ElementNode ᜅ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract spr᤺ ᜎ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜀ(spr᤺ value);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract long[] ᜌ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜀ(long[] value);
    internal abstract at ᜍ();
    internal abstract EncodingMode aep();
    internal abstract byte ᜀ(int x, int y);
    internal abstract int ᜁ(int x, int y);
    internal abstract int ᜀ(sprᣜ shape);

    internal abstract float ᜀ(float x, float y);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract System.Drawing.Rectangle ᜋ();
    internal abstract void ᜀ(spr᤺ rgb, int channel, int channelIndex);
    internal abstract bool aer();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int ᜆ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜂ(int value);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int nm();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜀ(int value);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int aem();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜄ(int value);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int ᜄ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜃ(int value);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract long ᜇ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜀ(long value);

    internal abstract void ᜀ(string value);
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int[] ᜃ();
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract void ᜀ(int[] value);
    internal abstract int ᜁ();
    internal abstract int ᜈ();

    public abstract void Dispose();

    internal abstract int ᜁ(int index);

    internal abstract bool ᜑ();

    internal abstract bool ael();

    internal abstract void ᜏ();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract hu.ScanStrength aen();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int ᜉ();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int nc();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract sprំ ᜂ();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract bool ᜊ();
}

class SymbolVisitor : HandlerBase, IHandler
{
    public void Visit(object previous, spr៎ next)
    {
        BarcodeItemProcessor.ProcessItems(next.ᜀ());
    }

    public void Accept(ElementNode context)
    {
        context.Dispatch(new SymbolVisitor());
    }
}

class WriterVisitor : HandlerBase, IHandler
{
    public void Visit(object previous, spr៎ next)
    {
        Code93Encoder2.CollectSegments(next.ᜀ());
    }

    public void Accept(ElementNode context)
    {
        context.Dispatch(new WriterVisitor());
    }
}

class SinkVisitor : HandlerBase, IHandler
{
    public void Visit(object previous, spr៎ next)
    {
        CheckSink.CountSymbols(next.ᜀ());
    }

    public void Accept(ElementNode context)
    {
        context.Dispatch(new SinkVisitor());
    }
}

class sprៅ : BaseEncoder
{
    public int Encode(BitStreamReader reader, ref int position, ref StringBuilder result, int count, int version, ref bool flag, ref System.Collections.ArrayList segments)
    {
        int cs;
        int cp;
        
        char[] c;

        cp = reader.ReadBits(sprិ.ᜀ(8, version));
        c = new char[2 * cp];
        int i = 0;

        while (cp > 0)
        {
            int cp2 = reader.ReadBits(13);
            cs = (cp2 / 0xc0) << 8 | cp2 % 0xc0;

            if (cs >= 0x1F00)
            {
                cs += 0xC140;
            }
            else
            {
                cs += 0x8140;
            }

            c[i] = (char)(byte)(cs >> 8);
            c[i + 1] = (char)(byte)cs;
            i += 2;
            --cp;
        }

        result.Append(new string(c));
        return 0;
    }
}


class FlagEncoder : BaseEncoder
{
    public int Encode(BitStreamReader reader, ref int position, ref StringBuilder result, int count, int version, ref bool flag, ref System.Collections.ArrayList segments)
    {
        flag = true;
        return 0;
    }
}

class ComponentBuilder : AsyncOperation
{
    internal ComponentBuilder()
    {
    }

    static private PathBuilderList CollectItems(sprᤠ binary)
    {
        PathBuilderList coll = new PathBuilderList();

        PathBuilderList coll_a = null;
        coll_a = BarcodeScanner.ExtractShapes(binary);
        if (coll_a != null && coll_a.Count > 0)
        {
            coll.AddRange(coll_a);
        }
        return coll;
    }

    internal override void Invoke(sprᤠ problemBinary)
    {
        EncodingMode flags = problemBinary.aep();
        bool postExists = (flags & EncodingMode.Y_POSTAL) != 0;
        bool prePostExists = (flags & EncodingMode.Y_PREPOST) != 0;
        bool prepmmExists = (flags & EncodingMode.Y_PREPMM) != 0;
        bool preppExists = (flags & EncodingMode.Y_PREPP) != 0;
        bool postOnly = (flags & EncodingMode.Y_POST_ONLY) != 0;

        if (postExists || prePostExists || prepmmExists || preppExists || postOnly)
        {
            PathBuilderList col = CollectItems(problemBinary);
            problemBinary.aeo().AddRange(col);
        }
    }

    internal override AsyncOperationBase Clone()
    {
        return new PageCache();
    }

}

class Code93Encoder4 : spr៌
{
    static private Code93Encoder4 instance;

    static internal Code93Encoder4 Instance()
    {
        if (instance == null)
        {
            instance = new Code93Encoder4();
        }
        return instance;
    }

    internal override EncodingMode Flags
    {
        get { return EncodingMode.Y_POST; }
    }

    internal override int ModuleCount
    {
        get { return 3; }
    }

    internal override int CheckModulus
    {
        get { return 16; }
    }

    internal override int Overhead
    {
        get { return 7; }
    }

    internal override string EncodeText(string text)
    {
        string pattern = ᜁ(text);
        if (pattern == null)
        {
            return null;
        }
        char[] reversed = pattern.ToCharArray();
        System.Array.Reverse(reversed);
        pattern = new string(reversed);
        long total = 0;
        int j = 0;
        while (j < pattern.Length)
        {
            bool after = pattern[j] == 'N';
            int i = j + 1;
            int value = after ?
                          1 << (i - 1)
                        : 1 << i;
            total += value;
            ++j;
        }
        return total.ToString();
    }
}
