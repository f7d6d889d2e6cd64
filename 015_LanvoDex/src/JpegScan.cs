/*
 * Hands out a list of BlockSet entries one at a time as flat byte arrays, together with the
 * colorspace it was given. ResetIndex must be called before the first ReadNextBlock, because the
 * index starts at -1. Each read then takes the next entry and moves the index on by one.
 */
using System.Collections.Generic;

/*
Reads block data of a scan.
*/
class JpegScan : IScanWriter
{
    private System.Collections.Generic.List<BlockSet> _mcusRawCb;
    private LanvoDex.General.Render.Decode.Jpeg.Colorspace _colorspace;
    private int _currentMcuIndex = -1;

    internal JpegScan(System.Collections.Generic.List<BlockSet> mcusRawCb, LanvoDex.General.Render.Decode.Jpeg.Colorspace colorspace)
    {
        _mcusRawCb = mcusRawCb;
        _colorspace = colorspace;
    }

    /// <summary>
    /// Gets the number of blocks in the first segment.
    /// </summary>
    /// <value>The number of blocks in the first segment.</value>
    public int FirstSegmentSize
    {
        // The properties read element 0, so they need a non-empty list and a first set with at
        // least one block.
        get {
            return _mcusRawCb[0].GetCount();
        }
    }

    public int ImageCount
    {
        get {
            return _mcusRawCb.Count;
        }
    }

    public LanvoDex.General.Render.Decode.Jpeg.Colorspace ColorSpace
    {
        get {
            return _colorspace;
        }
    }

    public int FirstBlockSize
    {
        get {
            return _mcusRawCb[0].GetBlockAt(0).NumberOfComponents;
        }
    }

    public void ResetIndex()
    {
        _currentMcuIndex = 0;
    }

    public byte[] ReadNextBlock()
    {
        byte[] data;
        // Before ResetIndex has run, the index is -1 and the list indexer throws. Past the last
        // entry it also throws.
        var quadyMcu = _mcusRawCb[_currentMcuIndex];
        List<byte> datalist = new List<byte>();
        // Components are appended block by block, so 4 blocks of 3 components give 12 bytes. Each
        // value is narrowed by the byte cast.
        for (int mcusindex = 0; mcusindex < quadyMcu.GetCount(); mcusindex++)
        {
            var mcu = quadyMcu.GetBlockAt(mcusindex);
            for (int pixelrowindex = 0; pixelrowindex < mcu.NumberOfComponents; pixelrowindex++)
            {
                datalist.Add((byte)mcu.GetComponent(pixelrowindex));
            }
        }
        _currentMcuIndex++;
        data = datalist.ToArray();
        return data;
    }

    public void Finish()
    {
        return;
    }
}
