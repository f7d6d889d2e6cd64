/*
 * Holds three separate pieces: static colors with a helper that draws a filled rectangle into a
 * Block, a run table that maps sorted character positions to shared property sets, and a shear
 * transform built from two angles. The run table keeps keys, indexes and values as parallel lists.
 * Keys are run boundaries, indexes say which value each run uses, and values hold each distinct
 * Sprm2 once. Save packs the runs into 512-byte pages together with their property bytes and
 * records each page in a PageTable. Load walks those pages to rebuild the three lists.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ColorPalette2
{
	// Fields
	internal static Color LightGreen;
	internal static Color DarkSeaGreen;
	internal static Color LightSeaGreen;
	internal static Color BlueColor;
	internal static Color RedColor;
	internal static Color GreenColor;

	static ColorPalette2()
	{
		LightGreen = Color.LightGreen;
		DarkSeaGreen = Color.DarkSeaGreen;
		LightSeaGreen = Color.LightSeaGreen;
		BlueColor = Color.Blue;
		RedColor = Color.Red;
		GreenColor = Color.Green;
	}

	internal static void FillRectangle(Block document, RectangleF rectangle, Color color)
	{
		GraphicsPath2 shapeRectangle = GraphicsPath2.hvq(rectangle);
		shapeRectangle.hvo(new Pen2(ColorConverter.FromColor(color)));
		document.hvf(shapeRectangle);
	}
}
internal partial class PropertyTable : StructureBase
{
    /// <summary>
    /// Sorted boundaries stored as boxed longs. After Load there is one more key than there are
    /// indexes, and the last key closes the final run.
    /// </summary>
    private readonly ArrayList keys;
    /// <summary>
    /// For each run, the position in values of its property set, aligned with keys by list
    /// position.
    /// </summary>
    private readonly ArrayList indexes;
    /// <summary>
    /// Distinct property sets, kept in insertion order, which runs with the same settings share.
    /// </summary>
    private readonly ArrayList values;
    private readonly DocumentContext2 context;
    internal SprmResolver sprmResolver;
    /// <summary>
    /// Makes the first Append overwrite Values()[0] and Keys()[1] instead of adding entries.
    /// </summary>
    internal bool isFirstBlock;

    public PropertyTable(DocumentContext2 winWord)
    {
        sprmResolver = new SprmResolver();
        aiaz = new StringTableRecord();
        isFirstBlock = true;
        keys = new ArrayList();
        indexes = new ArrayList();
        values = new ArrayList();
        context = winWord;
        winWord.acxu().Add(this);
    }

    internal ArrayList Keys()
    {
        return keys;
    }

    internal ArrayList Indexes()
    {
        return indexes;
    }

    internal ArrayList Values()
    {
        return values;
    }

    internal Sprm2 FindProperty(int cp)
    {
        int i;

        // The cast to long matters because keys are boxed longs, and comparing one with a boxed
        // int makes the default comparer throw. On a miss, ~i - 1 is the last key below cp: keys
        // 0, 10, 20 with cp 15 give run 1. A cp below the first key makes i -1.
        if ((i = Keys().BinarySearch((long)cp)) < 0)
            i = ~i - 1;

        return (Sprm2)values[(int)indexes[i]];
    }

    internal Sprm2[] GetPropertiesInRange(long startCp, long endCp)
    {
        long i;
        ArrayList index;
        long fileIndex;

        // The start maps to the run containing startCp. The end is exclusive: it is the first key
        // above endCp, or endCp's own index when endCp is a key. With keys 0, 10, 20, 30, the
        // range 5 to 25 gives runs 0 to 2, and an end of 20 gives only runs 0 and 1.
        if ((i = Keys().BinarySearch(startCp)) < 0)
            i = ~i - 1;
        if ((fileIndex = Keys().BinarySearch(endCp)) < 0)
            fileIndex = ~fileIndex;
        index = new ArrayList();
        for (long j = i; j < fileIndex; j++)
            index.Add(values[(int)indexes[(int)j]]);

        return (Sprm2[])index.ToArray(typeof(Sprm2));
    }

    internal long[] GetKeysInRange(long startCp, long endCp)
    {
        long i;
        ArrayList index;
        long fileIndex;

        if ((i = Keys().BinarySearch(startCp)) < 0)
            i = ~i - 1;
        if ((fileIndex = Keys().BinarySearch(endCp)) < 0)
            fileIndex = ~fileIndex;
        index = new ArrayList();
        // Here the end is inclusive, so the result has one more boundary than there are runs: 5 to
        // 25 over keys 0, 10, 20, 30 yields all four keys.
        for (long j = i; j <= fileIndex; j++)
            index.Add(Keys()[(int)j]);

        return (long[])index.ToArray(typeof(long));
    }

    private void Clear()
    {
        Keys().Clear();
        this.Indexes().Clear();
        Values().Clear();
    }

    public ArrayList GetKeys()
    {
        return Keys();
    }

    public override bool Equals3(object obj)
    {
        int i, index;
        long temp;
        int tempFPos;
        PropertyTable compare;

        compare = obj as PropertyTable;
        if (compare == null)
            return false;

        // All three lists must match entry by entry and in the same order, so tables whose values
        // were stored in a different order compare unequal.
        if (compare.Keys().Count != Keys().Count || compare.Values().Count != Values().Count || compare.Indexes().Count != this.Indexes().Count)
            return false;

        for (i = 0; i < Keys().Count; i++)
        {
            if ((temp = (long)Keys()[i]).Equals(compare.Keys()[i]) == false)
                return false;
        }

        for (index = 0; index < Values().Count; index++)
        {
            if (Values()[index].Equals(compare.Values()[index]) == false)
                return false;
        }

        for (i = 0; i < this.Indexes().Count; i++)
        {
            if ((tempFPos = (int)this.Indexes()[i]).Equals(compare.Indexes()[i]) == false)
                return false;
        }

        return true;
    }

    public static short GetEntrySize(SprmEntry obj)
    {
        return (short)(obj.OperandData().Length + 2);
    }

    public static short GetTotalSize(Sprm2 props)
    {
        short sz;

        // The total starts at 1. Entries with one and two operand bytes give 1 + 3 + 4 = 8.
        sz = 1;
        foreach (SprmEntry prl in props.zri())
            sz += GetEntrySize(prl);

        return sz;
    }

    internal Sprm2 GetLast()
    {
        // This is the most recently added distinct set, not necessarily the set used by the last
        // run.
        return (Sprm2)Values()[Values().Count - 1];
    }

    private int FindOrAddProperty(Sprm2 prop)
    {
        int index;
        int i;

        index = -1;

        for (i = 0; i < Values().Count; i++)
        {
            if (prop.Equals(Values()[i]))
                index = i;
        }

        if (index == -1)
            index = Values().Add(prop);

        return index;
    }

    public void Set(long cp, Sprm2 props)
    {
        // An existing key only has its run repointed. A new key goes in at its sorted place, and
        // its index goes in at the same position, which keeps the lists aligned.
        int index = Keys().BinarySearch(cp);
        if (index < 0)
        {
            index = ~index;
            Keys().Insert(index, cp);
            this.Indexes().Insert(index, this.FindOrAddProperty(props));
            return;
        }
        this.Indexes()[index] = this.FindOrAddProperty(props);
    }

    internal void SetLastKey(long endCp)
    {
        Keys()[Keys().Count - 1] = endCp;
    }

    public short ResolveSprm(string name, string value)
    {
        return (short)sprmResolver.akvy(name, value);
    }

    public short ResolveSprm(FontMetrics2 font)
    {
        return (short)sprmResolver.akvy(font);
    }

    public void Append(Sprm2 props, long endCp)
    {
        int index;

        // Before the first call, Values must hold at least one entry and Keys at least two,
        // because these slots are overwritten.
        if (isFirstBlock)
        {
            // The first block has been created in the constructor
            Values()[0] = props;
            Keys()[1] = endCp;
            isFirstBlock = false;
            return;
        }
        else
        {
            // Equal sets are reused, so appending the same properties again adds only a new key
            // and index.
            index = this.IndexOfProperty(props);
            if (index == -1)
                index = Values().Add(props);
        }

        this.Indexes().Add(index);
        Keys().Add(endCp);
    }

    public void Save(DocumentFile document)
    {
        PageTable pnFkp;
        Hashtable property;
        ArrayList offset;
        short size;
        MemoryStream ms;
        BinTable2 bTable;
        int i;
        short propSize;
        short entrySize;
        BinaryWriter writer;
        long startOffset;

        document.vor(aiaz);

        pnFkp = new PageTable(0);
        property = new Hashtable();
        offset = new ArrayList();
        size = 0;
        ms = new MemoryStream();
        bTable = new BinTable2();
        // Page state is reset on each flush. ms collects the property bytes, and property maps a
        // value index to its offset in ms, so that runs in one page share bytes.
        for (i = 0; i < this.Indexes().Count; i++)
        {
            propSize = 0;
            // A set already written to this page costs only the 17 bytes of its run entry.
            if (!property.Contains(this.Indexes()[i]))
                propSize = GetTotalSize((Sprm2)Values()[(int)this.Indexes()[i]]);

            entrySize = 17;
            entrySize += propSize;
            // When the run does not fit, this run's key closes the page and the page is flushed.
            // The state is then reset, and i-- replays the same run in a fresh page.
            if (size + entrySize + 5 > 511)
            {
                bTable.tni().Add(context.acxy((long)Keys()[i]));
                AddFkp(document.vou(), pnFkp, property, offset, ms, bTable);

                offset.Clear();
                property.Clear();
                size = 0;
                ms = new MemoryStream();
                bTable = new BinTable2();
                i--;
                continue;
            }

            if (propSize != 0)
            {
                writer = new BinaryWriter(ms);
                // Pads to an even offset because AddFkp stores offsets halved.
                if (ms.Position % 2 != 0)
                    BinaryHelper.hme(writer, (short)0);

                startOffset = ms.Position;
                ((Sprm2)Values()[(int)this.Indexes()[i]]).__nf747870ae666c39b589f5778(writer);

                property[this.Indexes()[i]] = startOffset;
            }

            bTable.tni().Add(context.acxy((long)Keys()[i]));

            offset.Add(this.Indexes()[i]);

            // For example, a first run with an 8-byte set gives 17 + 8 + 1 = 26. A second run
            // reusing that set gives 34 + 8 + 1 = 43.
            size = (short)(offset.Count * 17 + ms.Length + 1);
        }

        if (size < 511)
        {
            bTable.tni().Add(context.acxy((long)Keys()[Keys().Count - 1]));
            AddFkp(document.vou(), pnFkp, property, offset, ms, bTable);
        }

        document.vor(pnFkp);
    }

    private static void AddFkp(BinaryWriter file, PageTable pnFkp, Hashtable property, ArrayList offset, MemoryStream ms, BinTable2 bTable)
    {
        long fkpStartIndex;
        int size;
        int i;
        PageDescriptor pnPage;

        // The page starts at the writer's position. This position must be a multiple of 512 for
        // the page number below to be exact.
        fkpStartIndex = file.BaseStream.Position;

        bTable.tni((short)offset.Count);
        // Property bytes begin after this area, rounded up to an even size: 3 runs give 55, which
        // is padded to 56.
        size = offset.Count * 17 + 4;
        if (size % 2 != 0)
            size++;

        for (i = 0; i < offset.Count; i++)
        {
            // Each run stores its set's page offset in two-byte units. A set at ms offset 8 with
            // size 56 stores (8 + 56) / 2 = 32.
            bTable.tnh().Add((short)(((long)property[offset[i]] + size) / 2));
        }

        bTable.__nf747870ae666c39b589f5778(file);

        file.BaseStream.Position = fkpStartIndex + size;
        file.Write(ms.ToArray());
        // Leaves the writer on the next 512-byte boundary, however many bytes the page used.
        file.BaseStream.Position = fkpStartIndex + 512;

        pnPage = new PageDescriptor();
        // The byte offset divided by 512 gives the page number, for example 1536 >> 9 = 3.
        pnPage.acvk((int)(fkpStartIndex >> 9));
        pnFkp.hku().Add(pnPage);

        // The boundary list receives the first page's opening boundary once and then the closing
        // boundary of every page.
        if (pnFkp.hkt().Count == 0)
            pnFkp.hkt().Add(bTable.tni()[0]);
        pnFkp.hkt().Add(bTable.tni()[bTable.tni().Count - 1]);
    }

    internal static void DumpSprm(SprmEntry papx)
    {
        const int tabSpace = 9;
        // Casting to SprmEnum prints the member name when one is defined and otherwise the number.
        // BitConverter prints the operands as dash-separated hex pairs.
        Trace.WriteLine(spr3732.s(tabSpace) + (SprmEnum)papx.Sprm().wze());
        Trace.WriteLine(spr3732.s(tabSpace) + BitConverter.ToString(papx.OperandData()));
    }

    private int IndexOfProperty(Sprm2 prop)
    {
        int i;

        for (i = 0; i < Values().Count; i++)
        {
            if (Values()[i].Equals(prop))
                return i;
        }
        return -1;
    }

    internal void LoadHeader(DocumentFile document)
    {
        document.vor().BaseStream.Seek(document.vow().zew, SeekOrigin.Begin);

        ItemListRecord fib = new ItemListRecord();
        fib.__n5feceb66ffc86f38d952786c(document.vor());
    }

    public void Load(DocumentFile document)
    {
        long pos;
        BinTable2 binaryTable;
        Hashtable property;
        int i;
        long offset;
        Sprm2 prop;
        int propIndex;
        long lastKey;

        document.vor().BaseStream.Position = document.vow().zge;
        aiaz.__n5feceb66ffc86f38d952786c(document.vor());
        sprmResolver.akvy(document);

        // Clearing before any page is read makes Load replace the table rather than extend it.
        Clear();

        document.vor().BaseStream.Seek(document.vow().zeq, SeekOrigin.Begin);
        PageTable pnFkp = new PageTable(document.vow().zer);
        pnFkp.__n5feceb66ffc86f38d952786c(document.vor());
        lastKey = 0;
        foreach (PageDescriptor pn in pnFkp.hku())
        {
            offset = pn.acvk() * 512;
            pos = offset;
            document.vos().BaseStream.Position = offset;
            binaryTable = new BinTable2();
            binaryTable.__n5feceb66ffc86f38d952786c(document.vos());
            property = new Hashtable();
            // Each page's last boundary is skipped here. Only the final page's last boundary is
            // appended, after the loop.
            for (i = 0; i < binaryTable.tni().Count - 1; i++)
            {
                try
                {
                    Keys().Add(context.acxx((long)binaryTable.tni()[i]));
                }
                catch (ArgumentException)
                {
                    // A boundary that acxx rejects skips the whole run, adding neither a key nor
                    // an index, so the lists stay aligned.
                    continue;
                }
                // Reverses the halving done in AddFkp: a stored 32 points to byte 64 of the page.
                offset = pos + (short)binaryTable.tnh()[i] * 2;
                // Runs in one page that point at the same bytes reuse the first index without
                // reading the bytes again.
                if (property.ContainsKey(offset))
                {
                    this.Indexes().Add(property[offset]);
                    continue;
                }

                document.vos().BaseStream.Position = offset;
                prop = new Sprm2();
                prop.__n5feceb66ffc86f38d952786c(document.vos());

                // Also merges sets that equal one read from an earlier page.
                propIndex = IndexOfProperty(prop);
                if (propIndex == -1)
                {
                    propIndex = Values().Add(prop);
                }

                property.Add(offset, propIndex);
                this.Indexes().Add(propIndex);
            }
            lastKey = (long)binaryTable.tni()[binaryTable.tni().Count - 1];
        }
        Keys().Add(context.acxx(lastKey));
    }
}
internal class ShearTransform : TransformBase
{
    private float shearX;
    private float shearY;

    public ShearTransform(float x, float y)
    {
        SetShearX(x);
        SetShearY(y);
    }

    internal override Matrix GetMatrix()
    {
        Matrix matrix = new Matrix();
        // Each angle in degrees is converted to radians, and its tangent becomes the shear factor.
        // 45 degrees gives 1, so x' = x + y, and 0 degrees gives no shear.
        matrix.Shear((float)Math.Tan(this.ShearX() / 180 * Math.PI), (float)Math.Tan(this.ShearY() / 180 * Math.PI));
        return matrix;
    }

    public float ShearX()
    {
        return this.shearX;
    }

    public void SetShearX(float A_0)
    {
        this.shearX = A_0;
    }

    public float ShearY()
    {
        return this.shearY;
    }

    public void SetShearY(float A_0)
    {
        this.shearY = A_0;
    }
}
