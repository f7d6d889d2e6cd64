/*
 * Checks pixel coordinates against the current directory, sizes tile grids and I/O buffers, and
 * walks or edits the chain of image directories through AdvanceDirectory, ReadDirectory and
 * WriteDirectory. All methods share the instance state (Directory, Flags, Mode, Buffer and the
 * directory-position fields), so each result depends on which directory was last read or reset.
 * Writing uses a fixed order: BeginWrite validates the directory and allocates strip arrays,
 * ReadNextStrip or FinishRead write directory data, and TryReadStrip or Reset discard the current
 * directory and return the position fields to their start values.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal partial class TiffTagReader : IDisposable
{
    /// <summary>
    /// Returns true only when x, y and z are each below the matching image extent and, for separate
    /// planes, sample is below SamplesPerPixel; on the first failure it reports the bad value with
    /// the largest allowed index (extent minus one) and stops. Negative values pass these checks.
    /// </summary>
    public bool ValidateCoordinates(int x, int y, int z, short sample)
    {
        int num = 15;
        if (x >= this.Directory.ImageWidth)
        {
            ReportError(this, this.Target, this.ContentName, PdfNamedAction.b("3XZxzCxhRX|mR4pG6I\u007fsl\u007f\u0002F\u007f\u0001A-aS~0vXbqri4b\u007fc~%cukgi~", num), new object[]
            {
                x,
                this.Directory.ImageWidth - 1
            });
            return false;
        }
        if (y >= this.Directory.ImageLength)
        {
            ReportError(this, this.Target, this.ContentName, PdfNamedAction.b("", num), new object[]
            {
                y,
                this.Directory.ImageLength - 1
            });
            return false;
        }
        if (z >= this.Directory.ImageDepth)
        {
            ReportError(this, this.Target, this.ContentName, PdfNamedAction.b("3XZxzCxhRX|mR4pG6I\u007fsl\u007f\u0002F\u007f\u0001A-aS~0vXbqri4qg|~jg!`\u007fc~TXZcs}u\u0003", num), new object[]
            {
                z,
                this.Directory.ImageDepth - 1
            });
            return false;
        }
        // With contiguous planes every sample sits in one pixel, so the sample index is not
        // checked.
        if (this.Directory.PlanarConfiguration == PlanarConfig.SEPARATE && sample >= this.Directory.SamplesPerPixel)
        {
            ReportError(this, this.Target, this.ContentName, PdfNamedAction.b("3XZxzCxhRX|mR4pG6I\u007fsl\u007f\u0002F\u007f\u0001A-aS~0vXbqri4b[\u007f/jXjxtw={L}", num), new object[]
            {
                sample,
                this.Directory.SamplesPerPixel - 1
            });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Multiplies the per-dimension counts from HowMany (image extent against tile extent) through
    /// Multiply, which also receives a message string for reporting. For example, counts of 4, 3
    /// and 1 give 12, and separate planes with 3 samples give 36.
    /// </summary>
    public int ComputeBufferSize()
    {
        int num = 0;
        int tileWidth = this.Directory.TileWidth;
        // A tile extent of -1 falls back to the full image extent, so an untiled dimension counts
        // as one tile.
        if (tileWidth == -1)
        {
            tileWidth = this.Directory.ImageWidth;
        }
        int tileLength = this.Directory.TileLength;
        if (tileLength == -1)
        {
            tileLength = this.Directory.ImageLength;
        }
        int tileDepth = this.Directory.TileDepth;
        if (tileDepth == -1)
        {
            tileDepth = this.Directory.ImageDepth;
        }
        int result;
        // Any zero tile extent yields 0 instead of reaching HowMany.
        if (tileWidth == 0 || tileLength == 0 || tileDepth == 0)
        {
            result = 0;
        }
        else
        {
            result = this.Multiply(this.Multiply(HowMany(this.Directory.ImageWidth, tileWidth), HowMany(this.Directory.ImageLength, tileLength), PdfNamedAction.b("3XZxzCxhRX|mR4pG6I\u007fsl\u007f\u0002F\u007f\u0001A-aS~0vXbqri4qg|~jg!`\u007fc~TXZcs}u\u0003", num)), HowMany(this.Directory.ImageDepth, tileDepth), PdfNamedAction.b("3XZxzCxhRX|mR4pG6I\u007fsl\u007f\u0002F\u007f\u0001A-aS~0vXbqri4qg|~jg!`\u007fc~TXZcs}u\u0003", num));
        }
        // Separate planes store each sample in its own tiles, so the count is scaled by
        // SamplesPerPixel.
        if (this.Directory.PlanarConfiguration == PlanarConfig.SEPARATE)
        {
            result = this.Multiply(result, (int)this.Directory.SamplesPerPixel, PdfNamedAction.b("3XZxzCxhRX|mR4pG6I\u007fsl\u007f\u0002F\u007f\u0001A-aS~0vXbqri4qg|~jg!`\u007fc~TXZcs}u\u0003", num));
        }
        return result;
    }

    public object GetTarget()
    {
        return this.Target;
    }

    /// <summary>
    /// ExchangeTarget and SetMode both store the new value and return the previous one, so callers
    /// can restore it later.
    /// </summary>
    public object ExchangeTarget(object target)
    {
        object result = this.Target;
        this.Target = target;
        return result;
    }

    public int GetMode()
    {
        return this.Mode;
    }

    public int SetMode(int mode)
    {
        int result = this.Mode;
        this.Mode = mode;
        return result;
    }

    /// <summary>
    /// Each flag test masks Flags and compares with the same bit, so a bit is reported only when it
    /// is set.
    /// </summary>
    public bool IsTiled()
    {
        return (this.Flags & TiffFlags.ISTILED) == TiffFlags.ISTILED;
    }

    public bool IsByteSwapped()
    {
        return (this.Flags & TiffFlags.SWAB) == TiffFlags.SWAB;
    }

    public bool IsUpsampled()
    {
        return (this.Flags & TiffFlags.UPSAMPLED) == TiffFlags.UPSAMPLED;
    }

    public bool IsMsbFillOrder()
    {
        return this.IsFillOrder(FillOrder.MSB2LSB);
    }

    public bool IsBigEndian()
    {
        return this.gju.Magic == 19789;
    }

    public TiffStream GetReader()
    {
        return this.ᝈ;
    }

    public int GetDirectoryIndex()
    {
        return this.DirectoryIndex;
    }

    public short GetTrailingBits()
    {
        return this.gjx;
    }

    /// <summary>
    /// Counts directories by following offsets from the header until a zero offset or a failed
    /// AdvanceDirectory; the count is a short, so more than 32767 entries would wrap.
    /// </summary>
    public short ReadBitCount()
    {
        uint offset = this.gju.DirectoryOffset;
        short count = 0;
        long position;
        while (offset != 0u && this.AdvanceDirectory(ref offset, out position))
        {
            count++;
        }
        return count;
    }

    public long GetOffset()
    {
        return this.Offset;
    }

    public int GetPrevDirectoryIndex()
    {
        return this.PrevDirectoryIndex;
    }

    public int GetPosition()
    {
        return this.Position;
    }

    /// <summary>
    /// A caller-supplied buffer is used at the given size and is not marked as owned. Without one,
    /// the size is passed through RoundUp with 1024 and a new array is allocated; a non-positive
    /// result is reported and leaves Buffer null with length 0.
    /// </summary>
    public void SetBuffer(byte[] buffer, int size)
    {
        int num = 1;
        this.Buffer = null;
        if (buffer != null)
        {
            this.BufferLength = size;
            this.Buffer = buffer;
            this.Flags &= ~TiffFlags.MYBUFFER;
            return;
        }
        this.BufferLength = RoundUp(size, 1024);
        if (this.BufferLength <= 0)
        {
            ReportError(this, this.Target, PdfNamedAction.b("VFLVQD_Dd\u007fn}rd\u007ffd|za", num), PdfNamedAction.b("5US\u007f~{k~", num), new object[]
            {
                this.ContentName,
                this.DirectoryIndex
            });
            this.BufferLength = 0;
        }
        else
        {
            this.Buffer = new byte[this.BufferLength];
        }
        // MYBUFFER is set on both allocation paths, including the failed one.
        this.Flags |= TiffFlags.MYBUFFER;
    }

    /// <summary>
    /// Drops any existing buffer first, then installs either the caller's array (not owned) or a
    /// new owned one, and resets both positions to 0 and marks the buffer as set up.
    /// </summary>
    public void EnsureBuffer(byte[] buffer, int size)
    {
        if (this.Buffer != null)
        {
            if ((this.Flags & TiffFlags.MYBUFFER) == TiffFlags.MYBUFFER)
            {
                this.Flags &= ~TiffFlags.MYBUFFER;
            }
            this.Buffer = null;
        }
        // A size of -1 uses the tile size or strip size with a minimum of 8192, and ignores any
        // buffer passed in. For example, a strip size of 3000 becomes 8192.
        if (size == -1)
        {
            size = this.IsTiled() ? this.BufferSize : this.GetStripSize();
            if (size < 8192)
            {
                size = 8192;
            }
            buffer = null;
        }
        if (buffer == null)
        {
            buffer = new byte[size];
            this.Flags |= TiffFlags.MYBUFFER;
        }
        else
        {
            this.Flags &= ~TiffFlags.MYBUFFER;
        }
        this.Buffer = buffer;
        this.BufferLength = size;
        this.BufferPosition = 0;
        this.ReadIndex = 0;
        this.Flags |= TiffFlags.BUFFERSETUP;
    }

    /// <summary>
    /// Computes StripsPerImage from field 2 or 17 being unspecified (SamplesPerPixel), or else the
    /// tile or strip count, and copies it into StripCount before any per-plane division.
    /// </summary>
    public bool AllocateStripArrays()
    {
        if (this.IsTiled())
        {
            this.Directory.StripsPerImage = this.IsUnspecified(2) ? this.Directory.SamplesPerPixel : this.ComputeBufferSize();
        }
        else
        {
            this.Directory.StripsPerImage = this.IsUnspecified(17) ? this.Directory.SamplesPerPixel : this.GetStripCount();
        }
        this.Directory.StripCount = this.Directory.StripsPerImage;
        // For separate planes StripsPerImage becomes the count for one plane, while StripCount
        // keeps the total that sizes both arrays. For example, 36 strips with 3 samples give 12
        // per image.
        if (this.Directory.PlanarConfiguration == PlanarConfig.SEPARATE)
        {
            this.Directory.StripsPerImage /= this.Directory.SamplesPerPixel;
        }
        this.Directory.StripOffsets = new uint[this.Directory.StripCount];
        this.Directory.StripByteCounts = new uint[this.Directory.StripCount];
        // Fields 25 and 24 are marked as set after both arrays exist.
        this.SetFieldBit(25);
        this.SetFieldBit(24);
        return true;
    }

    /// <summary>
    /// Runs its checks in order and returns false at the first one that fails: Mode must be
    /// nonzero, the tiles argument must match the tiled flag, field 1 must be set, and a
    /// multi-sample image must have field 20 set. Success records BufferSize, Pending and
    /// BEENWRITING.
    /// </summary>
    public bool BeginWrite(bool tiles, string module)
    {
        int num = 10;
        if (this.Mode == 0)
        {
            ReportError(this, this.Target, module, PdfNamedAction.b("rWmk=xj=+}aR4", num), new object[]
            {
                this.ContentName
            });
            return false;
        }
        if (tiles ^ this.IsTiled())
        {
            ReportError(this, this.Target, this.ContentName, tiles ? PdfNamedAction.b("qq{%t~~kvrt\u007fwu!}pF@uOis|SBtwzAPsb", num) : PdfNamedAction.b("3XZxzCxhRX|mR4pG6I\u007fsl\u007f\u0002F\u007f\u0001A-aS~0vXbqri4c\u007fqxubq#G\u007ffj}cZZ", num), new object[0]);
            return false;
        }
        if (!this.IsFieldSet(1))
        {
            ReportError(this, this.Target, module, PdfNamedAction.b("c}lx)gcjzP|~5", num), new object[]
            {
                this.ContentName
            });
            return false;
        }
        // With one sample, planar layout cannot matter, so a missing field 20 defaults to
        // contiguous instead of being an error.
        if (this.Directory.SamplesPerPixel == 1)
        {
            if (!this.IsFieldSet(20))
            {
                this.Directory.PlanarConfiguration = PlanarConfig.CONTIG;
            }
        }
        else if (!this.IsFieldSet(20))
        {
            ReportError(this, this.Target, module, PdfNamedAction.b(";NqyyjCo}2L]dbC`pvy", num), new object[]
            {
                this.ContentName
            });
            return false;
        }
        // Strip arrays are allocated only when missing, so arrays already present in the directory
        // are kept.
        if (this.Directory.StripOffsets == null && !this.AllocateStripArrays())
        {
            this.Directory.StripCount = 0;
            ReportError(this, this.Target, module, PdfNamedAction.b("Vb@iv~j5+%", num), new object[]
            {
                this.ContentName,
                this.IsTiled() ? PdfNamedAction.b("ZgmlKiy", num) : PdfNamedAction.b("ZgmlKiy", num)
            });
            return false;
        }
        // BufferSize is -1 for strip images; EnsureBuffer uses that same value as its request to
        // compute a size.
        this.BufferSize = (this.IsTiled() ? this.GetTileSize() : -1);
        this.Pending = this.GetScanlineSize();
        this.Flags |= TiffFlags.BEENWRITING;
        return true;
    }

    /// <summary>
    /// Clears fields 39 and 40 before dropping the directory, and does nothing when no directory is
    /// loaded.
    /// </summary>
    public void ReleaseDirectory()
    {
        if (this.Directory != null)
        {
            this.ClearFieldBit(39);
            this.ClearFieldBit(40);
            this.Directory = null;
        }
    }

    /// <summary>
    /// Installs a default directory and sets the index fields to -1, so a later read starts from no
    /// current directory.
    /// </summary>
    public void Reset()
    {
        this.SetDefaultDirectory();
        this.Offset = 0u;
        this.ᜱ = 0u;
        this.gjy = 0u;
        this.DirectoryIndex = -1;
        this.PrevDirectoryIndex = -1;
    }

    public bool IsAtEnd()
    {
        return this.ᜱ == 0u;
    }

    /// <summary>
    /// Follows up to index links from the header, stopping early at a zero offset, then reads the
    /// directory reached. The short field set here is index minus remaining minus one: index 3 with
    /// a long enough chain gives 2, while a chain ending after one step gives 0.
    /// </summary>
    public bool SeekBytes(short index)
    {
        uint offset = this.gju.DirectoryOffset;
        short remaining;
        for (remaining = index; remaining > 0 && offset != 0u; remaining--)
        {
            long position;
            if (!this.AdvanceDirectory(ref offset, out position))
            {
                return false;
            }
        }
        this.ᜱ = offset;
        this.gjx = (short)(index - remaining - 1);
        this.gjt = 0;
        return this.ReadDirectory();
    }

    /// <summary>
    /// The offset is stored as a uint, so only its low 32 bits are kept.
    /// </summary>
    public bool SeekOffset(long offset)
    {
        this.ᜱ = (uint)offset;
        this.gjt = 0;
        return this.ReadDirectory();
    }

    /// <summary>
    /// Requires a nonzero Mode. It follows number minus one links, keeping in linkOffset the
    /// position AdvanceDirectory returns for each step (starting at 4), then advances once more and
    /// writes the resulting offset at linkOffset. It then clears the encoder, buffer and write
    /// flags and resets the position fields as Reset does.
    /// </summary>
    public bool TryReadStrip(short number)
    {
        int num = 13;
        if (this.Mode == 0)
        {
            ReportError(this, this.Target, PdfNamedAction.b("MSV6C", num), PdfNamedAction.b(",gmtj&epnA1rniuA", num), new object[0]);
            return false;
        }
        uint nextOffset = this.gju.DirectoryOffset;
        long linkOffset = 4L;
        int remaining = number - 1;
        while (remaining > 0)
        {
            // A zero offset before enough steps means the requested number is past the end of the
            // chain, so it is reported.
            if (nextOffset == 0u)
            {
                ReportError(this, this.Target, PdfNamedAction.b("MSV6C", num), PdfNamedAction.b("TY[~zm[~x", num), new object[]
                {
                    number
                });
                return false;
            }
            if (!this.AdvanceDirectory(ref nextOffset, out linkOffset))
            {
                return false;
            }
            remaining--;
        }
        long position;
        if (!this.AdvanceDirectory(ref nextOffset, out position))
        {
            return false;
        }
        this.Seek(linkOffset, SeekOrigin.Begin);
        // When the byte-swap flag is set, the offset is swapped before writing so it is stored in
        // the file's byte order.
        if ((this.Flags & TiffFlags.SWAB) == TiffFlags.SWAB)
        {
            SwapBytes(ref nextOffset);
        }
        if (!this.WriteInt32((int)nextOffset))
        {
            ReportError(this, this.Target, PdfNamedAction.b("MSV6C", num), PdfNamedAction.b("seo}Cx|", num), new object[0]);
            return false;
        }
        this.Encoder.Cleanup();
        if ((this.Flags & TiffFlags.MYBUFFER) == TiffFlags.MYBUFFER && this.Buffer != null)
        {
            this.Buffer = null;
            this.BufferPosition = 0;
        }
        // Clearing these flags together means the next write must go through setup again.
        this.Flags &= ~(TiffFlags.BEENWRITING | TiffFlags.BUFFERSETUP | TiffFlags.POSTENCODE);
        this.ReleaseDirectory();
        this.SetDefaultDirectory();
        this.Offset = 0u;
        this.ᜱ = 0u;
        this.gjy = 0u;
        this.DirectoryIndex = -1;
        this.PrevDirectoryIndex = -1;
        return true;
    }

    /// <summary>
    /// The tag is passed to Tags.SetField only after CanChangeTag accepts it, so a refused tag
    /// leaves the field unchanged.
    /// </summary>
    public bool SetTag(TiffTag tag, params object[] values)
    {
        return this.CanChangeTag(tag) && this.Tags.SetField(this, tag, TiffValue.Create(values));
    }

    public bool ReadNextStrip()
    {
        return this.WriteDirectory(true);
    }

    /// <summary>
    /// Allocates strip arrays when missing so WriteDirectory has offsets to write, then records the
    /// stream end through SetWriteOffset, so later data is placed after everything written so far.
    /// </summary>
    public bool FinishRead()
    {
        if (this.Directory.StripOffsets == null)
        {
            this.AllocateStripArrays();
        }
        bool result = this.WriteDirectory(false);
        this.SetWriteOffset(this.Seek(0L, SeekOrigin.End));
        return result;
    }
}
