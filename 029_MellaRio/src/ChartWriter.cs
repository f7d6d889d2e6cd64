/*
 * Computes sizes and writes the binary header bytes for a drawing container, with GlowFormat
 * holding glow color, tint and alpha settings. ChartWriter keeps a cursor, a shape collection and
 * a chunk set. Prepare or Save advances the cursor and copies its End into the shape's format
 * width. ComputeSize and ComputeLength estimate byte sizes, and WriteHeader emits nested records
 * using the cursor's Column, Start and End plus the block base from CountBlocks. Payload and cache
 * are created lazily; the Peek and Get forms read them without creating them.
 */
using System.Collections;
using System;
using System.IO;

/// <summary>
/// Represents Msofbt_dg container
/// </summary>
internal class ChartWriter
{
    #region  Fields
    /// <summary>
    /// Created by the constructor; Column, Start, End and Size feed the header, the size and the
    /// block lookup.
    /// </summary>
    private ColumnCursor cursor;
    private BinaryPayload2 payload;
    private ChunkSet chunks;
    private ShapeCollection shapes;
    private BinaryBlob cache;
    #endregion
    /// <summary>
    /// Initializes a new instance of <see cref="ChartWriter" /> class.
    /// </summary>
    /// <param name="objSpGrContainer">spgr container.</param>
    /// <param name="objWorkbook">workbook.</param>
    /// <param name="currentCount">MsofbtDggContainer  current count.</param>
    internal ChartWriter(ShapeCollection objSpGrContainer, ChunkSet objWorkbook, int currentCount)
    {
        // The chunk set is also the source of the block list and index mapping used by CountBlocks
        // and WriteCount.
        chunks = objWorkbook;
        shapes = objSpGrContainer;
        cursor = new ColumnCursor(currentCount);
    }
    /// <summary>
    /// Initializes a new instance of <see cref="ChartWriter" /> class.
    /// </summary>
    /// <param name="objSpGrContainer">spgr container.</param>
    /// <param name="objWorkbook">workbook.</param>
    /// <param name="currentCount">MsofbtDggContainer  current count.</param>
    /// <param name="clusterCount">second value passed to the cursor.</param>
    internal ChartWriter(ShapeCollection objSpGrContainer, ChunkSet objWorkbook, int currentCount, int clusterCount)
    {
        chunks = objWorkbook;
        shapes = objSpGrContainer;
        cursor = new ColumnCursor(currentCount, clusterCount);
    }
    internal ChunkSet Writer()
    {
        return chunks;
    }
    internal WorkbookContext Root()
    {
        return shapes.Workbook;
    }
    internal int Save(DrawingObject objShape, System.IO.Stream objStream)
    {
        // Same steps as Prepare, then optionally loading from the stream; returns the load result,
        // or 0 when the stream is null.
        FormatInfo().Shift(Writer(), 1);
        objShape.get_Context().GetFormat().Width = FormatInfo().End;
        if (objStream != null)
        {
            return chunks.LoadFrom(objStream);
        }
        return 0;
    }
    /// <summary>
    /// Advances the cursor and stores its end value for the shape.
    /// </summary>
    /// <param name="objShape">shape being saved.</param>
    internal void Prepare(DrawingObject objShape)
    {
        FormatInfo().Shift(Writer(), 1);
        objShape.get_Context().GetFormat().Width = FormatInfo().End;
    }
    /// <summary>
    /// Gets the cursor of the container.
    /// </summary>
    internal ColumnCursor FormatInfo()
    {
        return cursor;
    }
    /// <summary>
    /// Gets the payload, creating it on first use.
    /// </summary>
    internal BinaryPayload2 Payload()
    {
        if (payload == null)
        {
            payload = new BinaryPayload2();
        }
        return payload;
    }

    /// <summary>
    /// Gets the current Msofbt_dg_container object size.
    /// </summary>
    internal uint ComputeSize()
    {
        object objSPContainer = null;
        ShapeKind shp_ID = ShapeKind.Line;

        // Every container starts at 48 bytes; each shape then adds its own estimate.
        const long b = 48;
        long size = b;
        // Shapes without a text frame add GetMaxWidth; text shapes of any mode but Line add 90;
        // Line text shapes add 90 per unit of their source. Example: one plain shape of width 20
        // plus a CellRangeState of Extent 3 gives 48 + 20 + 270 = 338.
        foreach (DrawingObject objBase in shapes)
        {
            if (!objBase.HasTextFrame())
            {
                size += objBase.GetMaxWidth();
                continue;
            }
            shp_ID = objBase.Mode();
            if (shp_ID != ShapeKind.Line)
            {
                size += 90;
                continue;
            }
            objSPContainer = ((SharedString)(object)objBase).Source();

            if (objSPContainer is CellRangeState objTBox)
            {
                size += objTBox.Extent * 90;
            }
            else if (objSPContainer is CellRangeScanner hlink)
            {
                size += hlink.Names().Count() * 90;
            }
            else
            {
                size += 90;
            }
        }
        return (uint)size;
    }
    /// <summary>
    /// Gets the current Msofbt_spgr_container object size.
    /// </summary>
    internal int ComputeLength()
    {
        // The cursor size plus two 8-byte headers, plus payload bytes when a payload exists.
        // Example: Size 100 and a 40-byte payload give 156.
        int iterator = FormatInfo().Size + 8 + 8;
        if (payload != null)
        {
            iterator += payload.DataLength();
        }
        return iterator;
    }
    /// <summary>
    /// Gets the cache, creating it on first use.
    /// </summary>
    internal BinaryBlob Cache()
    {
        if (cache == null)
        {
            cache = new BinaryBlob();
        }
        return cache;
    }
    /// <summary>
    /// Gets the cache without creating it.
    /// </summary>
    internal BinaryBlob PeekCache()
    {
        // Returns null until Cache has been called once.
        return cache;
    }
    /// <summary>
    /// Gets the shape id base of the cluster that belongs to this container.
    /// </summary>
    internal int CountBlocks()
    {
        GridPosition IDClusterData;
        int RequiredClustersNumber = 0;
        // Entries are scanned in order and the first whose Row equals the cursor Column wins,
        // giving (index + 1) * 1024. Example: a match at index 1 returns 2048; a match at index 0
        // and no match both return 1024.
        System.Collections.ArrayList IDClusters = chunks.Resolver().Blocks2;
        while (RequiredClustersNumber < IDClusters.Count)
        {
            IDClusterData = (GridPosition)IDClusters[RequiredClustersNumber];

            if (IDClusterData.Row == FormatInfo().Column)
            {
                return (RequiredClustersNumber + 1) * 1024;
            }
            RequiredClustersNumber++;
        }
        return 1024;
    }
    /// <summary>
    /// Gets Msofbt_dg_container id.
    /// </summary>
    internal int WriteCount()
    {
        // Maps the cursor Column to an index through the chunk set.
        return chunks.ResolveIndex(FormatInfo().Column);
    }
    /// <summary>
    /// Writes seven consecutive records and returns the offset just past them, 80 bytes beyond the
    /// start. The buffer must have that room. Bytes not assigned here keep whatever the buffer
    /// already held. Each header uses two bytes of flags and instance, two bytes of type and four
    /// bytes of length.
    /// </summary>
    internal int WriteHeader(byte[] buffer, int offset, int containerLength, int groupLength)
    {
        // MsofbtDgContainer
        buffer[offset] = 15;
        buffer[offset + 2] = 2;
        buffer[offset + 3] = 0xF0;
        // The caller-supplied total container length goes into the length field.
        Array.Copy(BitConverter.GetBytes(containerLength), 0, buffer, offset + 4, 4);
        offset += 8;
        // MsofbtDg
        const ushort TInstance = 0;
        ushort TempInstance = TInstance;
        // The cursor Column is shifted into the instance bits. Example: Column 3 makes the first
        // two bytes 0x0030.
        TempInstance |= (ushort)(FormatInfo().Column << 4);
        Array.Copy(BitConverter.GetBytes(TempInstance), 0, buffer, offset, 2);
        buffer[offset + 2] = 8;
        buffer[offset + 3] = 0xF0;
        buffer[offset + 4] = 8;
        offset += 8;
        // The 8-byte body carries the cursor Start and End as two little-endian ints.
        Array.Copy(BitConverter.GetBytes(FormatInfo().Start), 0, buffer, offset, 4);
        Array.Copy(BitConverter.GetBytes(FormatInfo().End), 0, buffer, offset + 4, 4);
        offset += 8;
        // MsofbtSpgrContainer
        buffer[offset] = 0x0F;
        buffer[offset + 2] = 0x03;
        buffer[offset + 3] = 0xF0;
        // The group length is caller-supplied, like the container length.
        Array.Copy(BitConverter.GetBytes(groupLength), 0, buffer, offset + 4, 4);
        offset += 8;
        // MsofbtSpContainer
        buffer[offset] = 0x0F;
        buffer[offset + 2] = 0x04;
        buffer[offset + 3] = 0xF0;
        buffer[offset + 4] = 0x28;
        offset += 8;
        // MsofbtSpgr
        buffer[offset] = 0x01;
        buffer[offset + 2] = 0x09;
        buffer[offset + 3] = 0xF0;
        buffer[offset + 4] = 16;
        // Skips the 8-byte header plus a 16-byte body that is left unwritten.
        offset += 24;
        // MsofbtSp
        buffer[offset] = 0x02;
        buffer[offset + 2] = 0x0A;
        buffer[offset + 3] = 0xF0;
        buffer[offset + 4] = 0x08;
        offset += 8;
        // FSPID
        Array.Copy(BitConverter.GetBytes(CountBlocks()), 0, buffer, offset, 4);
        buffer[offset + 4] = 0x05;
        offset += 8;
        return offset;
    }
}
internal class BinaryPayload2
{
    #region Methods
    internal byte[] data;
    /// <summary>
    /// Not read by anything in ChartWriter or BinaryPayload2.
    /// </summary>
    internal static ushort Marker = 61728;

    internal int DataLength()
    {
        // A missing data array counts as zero bytes, so ComputeLength works before data is set.
        return data != null ? data.Length : 0;
    }
    #endregion
}
/// <exclude />
internal class GlowFormat
{
    #region Fields
    private ChartFillFormat format;
    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color;
    private BindingCollection extraProps;
    internal int tintLevel;
    #endregion

    #region Constructors
    internal GlowFormat(ChartFillFormat A_0)
    {
        format = A_0;
    }
    #endregion

    #region Methods
    internal bool HasTint()
    {
        // A color or a nonzero tint level counts as set; only both absent returns false.
        if (color == null && tintLevel == 0)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the color, creating it on first use.
    /// </summary>
    public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor Color()
    {
        if (color == null)
        {
            // A new color is built from the fill format's owner.
            color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(format.Owner);
        }
        return color;
    }

    /// <summary>
    /// Sets the color; a null value is ignored.
    /// </summary>
    public void Color(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        color = A_0;
    }

    /// <summary>
    /// Gets the color without creating it.
    /// </summary>
    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetColor()
    {
        return color;
    }

    /// <summary>
    /// Unlike the Color setter, this accepts null and can clear the color.
    /// </summary>
    internal void SetColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor A_0)
    {
        color = A_0;
    }

    internal BindingCollection GetExtraProps()
    {
        return extraProps;
    }

    /// <summary>
    /// Gets the extra properties, creating them on first use.
    /// </summary>
    internal BindingCollection ExtraProps()
    {
        if (extraProps == null)
        {
            extraProps = new BindingCollection();
        }
        return extraProps;
    }

    internal int Alpha()
    {
        // The stored value is a thousandfold scale of the returned one. Example: a stored 50000
        // returns 50; an absent entry returns 100.
        object obj = ExtraProps().Lookup(PropertyKey.Line);
        if (obj != null)
        {
            return (int)obj / 1000;
        }
        else
        {
            return 100;
        }
    }

    internal void Alpha(int A_0)
    {
        // Stores the thousandfold value, so Alpha(50) stores 50000.
        ExtraProps().Upsert(PropertyKey.Line, A_0 * 1000);
    }

    internal int RawAlpha()
    {
        object obj = ExtraProps().Lookup(PropertyKey.Line);
        if (obj != null)
        {
            return (int)obj;
        }
        else
        {
            // The default 100 is returned unscaled here, unlike Alpha.
            return 100;
        }
    }

    internal void RawAlpha(int A_0)
    {
        // An existing slot is updated in place; otherwise a new entry is inserted.
        StyleSlot objValue = ExtraProps().Find(PropertyKey.Line);
        if (objValue == null)
        {
            ExtraProps().Upsert(PropertyKey.Line, A_0);
        }
        else
        {
            objValue.Value = A_0;
        }
    }

    public double AlphaRatio()
    {
        // Converts the stored value on a 100000 scale to a rounded ratio. Example: a raw 25000
        // gives 0.75; the absent-entry default 100 gives 0.999, rounded to 1.
        return Math.Round(1 - RawAlpha() / 100000.0, 2);
    }
    public void AlphaRatio(double A_0)
    {
        // Only values from 0 to 1 inclusive are accepted. Example: 0.75 stores a raw 25000.
        if (A_0 > 1)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, "");
        }
        if (A_0 < 0)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, "");
        }
        RawAlpha((int)((1 - A_0) * 100000));
    }

    internal int FontSize()
    {
        CacheSlot styleBorderData = null;
        // Returns 100000 when there is no color, no effects or no matching entry; otherwise it
        // returns the entry's Index.
        if (color == null)
        {
            return 100000;
        }
        if (color.bagm.GetEffects() == null)
        {
            return 100000;
        }
        styleBorderData = color.bagm.GetEffects().FindEntry(OptionKind2.ImageFontsStyle);
        if (styleBorderData != null)
        {
            return styleBorderData.Index;
        }
        return 100000;
    }

    internal void FontSize(int A_0)
    {
        // Color() creates the color when it is missing, so the setter always has a target.
        Color().bagm.Effects.SetValue(OptionKind2.ImageFontsStyle, A_0);
    }

    public double Scale()
    {
        return this.tintLevel / ExcelConstants.EmusPerPoint;
    }
    public void Scale(double A_0)
    {
        // The product is truncated toward zero when cast to int.
        this.tintLevel = (int)(A_0 * ExcelConstants.EmusPerPoint);
    }

    #endregion

    internal void CopyFrom(GlowFormat A_0)
    {
        // The extra properties are copied into a fresh collection, or cleared when the source has
        // none.
        if (A_0.extraProps != null)
        {
            extraProps = new BindingCollection();
            extraProps.CopyFrom(A_0.extraProps);
        }
        else
        {
            extraProps = null;
        }
        tintLevel = A_0.tintLevel;
        // When the source has a color, a new color is built from this instance's owner and takes
        // the source's bagm by assignment. When the source has no color, this instance's color is
        // left unchanged.
        if (A_0.color != null)
        {
            color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(format.Owner);
            color.bagm = A_0.color.bagm;
        }
    }
}
