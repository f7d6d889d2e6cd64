/*
 * Computes tile indexes and counts, checks coordinates against the extents held in gkl, sets up
 * read and write buffers, and moves between directories, all through state shared on one instance.
 * A tile size of -1 falls back to the matching extent in both ComputeTile and NumberOfTiles.
 * WriteCheck must succeed before writing, because it lazily calls SetupStrips and sets gkp, which
 * WriteBufferSetup reads for its default size on tiled files. Directory navigation walks a chain
 * of offsets starting at glc.ᜆ, taking one step per call to the ref-taking helper, until the chain
 * yields 0 or a step fails.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal partial class TiffFile : System.IDisposable
{
    public int ComputeTile(int x, int y, int z, short plane)
    {
        // With gkl.ᜃ equal to 1, any z is treated as 0, so the depth term below contributes
        // nothing.
        if (gkl.ᜃ == 1)
        {
            z = 0;
        }

        int tileWidth = gkl.ᜄ;
        if (tileWidth == -1)
        {
            tileWidth = gkl.ᜁ;
        }

        int tileLength = gkl.ᜅ;
        if (tileLength == -1)
        {
            tileLength = gkl.ᜂ;
        }

        int tileDepth = gkl.ᜆ;
        if (tileDepth == -1)
        {
            tileDepth = gkl.ᜃ;
        }

        // If any tile dimension is 0, the index is not computed and stays 1.
        int tile = 1;
        if (tileWidth != 0 && tileLength != 0 && tileDepth != 0)
        {
            int tilesAcross = ᜀ(gkl.ᜁ, tileWidth);
            int tilesDown = ᜀ(gkl.ᜂ, tileLength);
            int tilesDeep = ᜀ(gkl.ᜃ, tileDepth);

            // Integer division maps the coordinates to tile positions, and SEPARATE layout adds
            // one whole block of tiles per plane. Example with tilesAcross 4, tilesDown 3,
            // tilesDeep 1 and 16x16x1 tiles: x 40, y 20, z 0 gives 4*(20/16) + 40/16 = 4 + 2 = 6,
            // and plane 1 in SEPARATE layout adds 4*3*1*1 = 12, giving 18.
            if (gkl.vjw == PlanarConfig.SEPARATE)
            {
                tile = tilesAcross * tilesDown * tilesDeep * plane + tilesAcross * tilesDown * (z / tileDepth) + tilesAcross * (y / tileLength) + x / tileWidth;
            }
            else
            {
                tile = tilesAcross * tilesDown * (z / tileDepth) + tilesAcross * (y / tileLength) + x / tileWidth;
            }
        }

        return tile;
    }

    public bool CheckTile(int x, int y, int z, short plane)
    {
        // Each failed check reports the offending value and the largest allowed index (extent
        // minus 1), then returns false at the first failure.
        int messageKey = 11;

        if (x >= gkl.ᜁ)
        {
            ᜁ(this, gkw, gkh, PdfNamedAction.b("", messageKey), new object[] { x, gkl.ᜁ - 1 });
            return false;
        }

        if (y >= gkl.ᜂ)
        {
            ᜁ(this, gkw, gkh, PdfNamedAction.b("", messageKey), new object[] { y, gkl.ᜂ - 1 });
            return false;
        }

        if (z >= gkl.ᜃ)
        {
            ᜁ(this, gkw, gkh, PdfNamedAction.b("", messageKey), new object[] { z, gkl.ᜃ - 1 });
            return false;
        }

        // The plane index is checked only for SEPARATE layout, so for contiguous data any plane
        // passes.
        if (gkl.vjw == PlanarConfig.SEPARATE && plane >= gkl.ᜏ)
        {
            ᜁ(this, gkw, gkh, PdfNamedAction.b("", messageKey), new object[] { plane, gkl.ᜏ - 1 });
            return false;
        }

        return true;
    }

    public int NumberOfTiles()
    {
        int messageKey = 6;

        int tileWidth = gkl.ᜄ;
        if (tileWidth == -1)
        {
            tileWidth = gkl.ᜁ;
        }

        int tileLength = gkl.ᜅ;
        if (tileLength == -1)
        {
            tileLength = gkl.ᜂ;
        }

        int tileDepth = gkl.ᜆ;
        if (tileDepth == -1)
        {
            tileDepth = gkl.ᜃ;
        }

        int tiles;
        // A zero tile dimension yields 0 tiles. Otherwise the across, down and deep counts are
        // combined pairwise through the three-argument helper, which also receives message key 6.
        if (tileWidth == 0 || tileLength == 0 || tileDepth == 0)
        {
            tiles = 0;
        }
        else
        {
            tiles = this.ᜀ(this.ᜀ(ᜀ(gkl.ᜁ, tileWidth), ᜀ(gkl.ᜂ, tileLength), PdfNamedAction.b("", messageKey)), ᜀ(gkl.ᜃ, tileDepth), PdfNamedAction.b("", messageKey));
        }

        // For SEPARATE layout the count is further combined with gkl.ᜏ, even when it was set to 0
        // above.
        if (gkl.vjw == PlanarConfig.SEPARATE)
        {
            tiles = this.ᜀ(tiles, (int)gkl.ᜏ, PdfNamedAction.b("", messageKey));
        }

        return tiles;
    }

    public object GetClientData()
    {
        return gkw;
    }

    public object SetClientData(object data)
    {
        object previous = gkw;
        gkw = data;
        return previous;
    }

    public int GetMode()
    {
        return gki;
    }

    public int SetMode(int mode)
    {
        int previous = gki;
        gki = mode;
        return previous;
    }

    public bool IsTiled()
    {
        return (gkj & TiffFlags.ISTILED) == TiffFlags.ISTILED;
    }

    public bool IsByteSwapped()
    {
        return (gkj & TiffFlags.SWAB) == TiffFlags.SWAB;
    }

    public bool IsUpSampled()
    {
        return (gkj & TiffFlags.UPSAMPLED) == TiffFlags.UPSAMPLED;
    }

    public bool IsMSB2LSB()
    {
        return this.ᜀ(FillOrder.MSB2LSB);
    }

    public bool IsBigEndian()
    {
        // "MM" byte order mark
        return glc.ᜄ == 0x4D4D;
    }

    public sprᴎ GetTagMethods()
    {
        return ᝈ;
    }

    public int CurrentRow()
    {
        return gkm;
    }

    public short CurrentDirectory()
    {
        return glf;
    }

    public short NumberOfDirectories()
    {
        uint nextDirectory = glc.ᜆ;
        short count = 0;
        long offset;
        // Each successful helper call advances nextDirectory along the chain. Counting stops at a
        // zero link or at the first failed step, so a broken chain yields the number of
        // directories read so far.
        while (nextDirectory != 0u && this.ᜀ(ref nextDirectory, out offset))
        {
            count++;
        }

        return count;
    }

    public long CurrentDirOffset()
    {
        return gkk;
    }

    public int CurrentStrip()
    {
        return gkn;
    }

    public int CurrentTile()
    {
        return gko;
    }

    public void ReadBufferSetup(byte[] buffer, int size)
    {
        int messageKey = 9;

        gks = null;

        // A caller-supplied buffer is used as is, with the given size, and is marked as not owned
        // by clearing MYBUFFER.
        if (buffer != null)
        {
            gkt = size;
            gks = buffer;
            gkj &= ~TiffFlags.MYBUFFER;
            return;
        }

        // Otherwise the size passes through ᜁ with 1024, and a buffer is allocated only when the
        // result is positive. On zero or less an error is reported and the size is reset to 0, yet
        // MYBUFFER is still set below.
        gkt = ᜁ(size, 1024);
        if (gkt > 0)
        {
            gks = new byte[gkt];
        }
        else
        {
            ᜁ(this, gkw, PdfNamedAction.b("", messageKey), PdfNamedAction.b("", messageKey), new object[] { gkh, gkm });
            gkt = 0;
        }

        gkj |= TiffFlags.MYBUFFER;
    }

    public void WriteBufferSetup(byte[] buffer, int size)
    {
        if (gks != null)
        {
            if ((gkj & TiffFlags.MYBUFFER) == TiffFlags.MYBUFFER)
            {
                gkj &= ~TiffFlags.MYBUFFER;
            }

            gks = null;
        }

        // A size of -1 selects a default: gkp (set by WriteCheck) for tiled files or gls()
        // otherwise, raised to at least 8192. Any passed buffer is then ignored and a new one is
        // allocated.
        if (size == -1)
        {
            size = IsTiled() ? gkp : gls();
            if (size < 8192)
            {
                size = 8192;
            }

            buffer = null;
        }

        if (buffer == null)
        {
            buffer = new byte[size];
            gkj |= TiffFlags.MYBUFFER;
        }
        else
        {
            gkj &= ~TiffFlags.MYBUFFER;
        }

        gks = buffer;
        gkt = size;
        // Both buffer positions restart at 0, and BUFFERSETUP is set after the buffer and size are
        // stored.
        gkv = 0;
        gku = 0;
        gkj |= TiffFlags.BUFFERSETUP;
    }

    public bool SetupStrips()
    {
        if (IsTiled())
        {
            // When this.ᜁ(2) holds, the count is taken from gkl.ᜏ instead of NumberOfTiles; the
            // strip path uses this.ᜁ(17) and ᜎ() the same way.
            gkl.ᜠ = this.ᜁ(2) ? gkl.ᜏ : NumberOfTiles();
        }
        else
        {
            gkl.ᜠ = this.ᜁ(17) ? gkl.ᜏ : ᜎ();
        }

        // gkl.ᜡ keeps the total across all planes and sizes both arrays. For SEPARATE layout gkl.ᜠ
        // becomes the per-plane count, so a total of 12 with gkl.ᜏ 3 gives 4.
        gkl.ᜡ = gkl.ᜠ;
        if (gkl.vjw == PlanarConfig.SEPARATE)
        {
            gkl.ᜠ /= gkl.ᜏ;
        }

        gkl.ᜢ = new uint[gkl.ᜡ];
        gkl.ᜣ = new uint[gkl.ᜡ];
        ᜐ(25);
        ᜐ(24);
        return true;
    }

    public bool WriteCheck(bool tiles, string module)
    {
        int messageKey = 19;

        // Checks run in a fixed order and stop at the first failure: gki must be nonzero, the
        // requested kind must match IsTiled, and glr(1) must hold.
        if (gki == 0)
        {
            ᜁ(this, gkw, module, PdfNamedAction.b("", messageKey), new object[] { gkh });
            return false;
        }

        // XOR is true exactly when tile writing is requested for a file that is not tiled, or the
        // reverse.
        if (tiles ^ IsTiled())
        {
            ᜁ(this, gkw, gkh, tiles ? PdfNamedAction.b("", messageKey) : PdfNamedAction.b("", messageKey), new object[0]);
            return false;
        }

        if (!glr(1))
        {
            ᜁ(this, gkw, module, PdfNamedAction.b("", messageKey), new object[] { gkh });
            return false;
        }

        // With gkl.ᜏ equal to 1, a false glr(20) is tolerated by forcing CONTIG layout; with any
        // other value it is an error.
        if (gkl.ᜏ == 1)
        {
            if (!glr(20))
            {
                gkl.vjw = PlanarConfig.CONTIG;
            }
        }
        else if (!glr(20))
        {
            ᜁ(this, gkw, module, PdfNamedAction.b("", messageKey), new object[] { gkh });
            return false;
        }

        // SetupStrips runs only while gkl.ᜢ is still null, so repeated checks keep the existing
        // arrays.
        if (gkl.ᜢ == null && !SetupStrips())
        {
            gkl.ᜡ = 0;
            ᜁ(this, gkw, module, PdfNamedAction.b("", messageKey), new object[] { gkh, IsTiled() ? PdfNamedAction.b("", messageKey) : PdfNamedAction.b("", messageKey) });
            return false;
        }

        // gkp is -1 for files that are not tiled; WriteBufferSetup reads it for its default size
        // only when the file is tiled.
        gkp = IsTiled() ? ᜋ() : -1;
        gkr = ᜮ();
        gkj |= TiffFlags.BEENWRITING;
        return true;
    }

    public void CreateDirectory()
    {
        this.ᜃ();
        // After this.ᜃ(), the offsets are reset to 0, including the value LastDirectory tests, and
        // the row and strip positions are reset to -1.
        gkk = 0u;
        ᜱ = 0u;
        glg = 0u;
        gkm = -1;
        gkn = -1;
    }

    public bool LastDirectory()
    {
        return ᜱ == 0u;
    }

    public bool SetDirectory(short number)
    {
        uint nextDirectory = glc.ᜆ;
        short remaining = number;
        long offset;
        // Steps forward up to number links and stops early at a zero link; a failed step returns
        // false before any field is changed.
        while (remaining > 0 && nextDirectory != 0u)
        {
            if (!this.ᜀ(ref nextDirectory, out offset))
            {
                return false;
            }

            remaining--;
        }

        ᜱ = nextDirectory;
        // Example: number 2 with a long enough chain leaves remaining 0 and glf 1, while a chain
        // that ends after one step leaves remaining 1 and glf 0.
        glf = (short)(number - remaining - 1);
        glb = 0;
        return ᜐ();
    }

    public bool SetSubDirectory(long offset)
    {
        // The offset is cast to uint and used directly, and glf is left unchanged.
        ᜱ = (uint)offset;
        glb = 0;
        return ᜐ();
    }
}
