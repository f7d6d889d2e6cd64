/*
 * Holds the query, setup and bookkeeping steps for a TIFF-style image handle. They check
 * coordinates against image extents, count chunks per plane, and track buffer ownership through
 * the MYBUFFER flag. They also walk the linked directory chain that starts at header.Data.
 * StartWriting relies on PrepareDirectory to size the per-chunk arrays when they are still null.
 * ReadBytes ends by restoring the same position and row counters that ResetState sets. The
 * swap-style setters return the previous value so a caller can restore it.
 */
using System;

internal partial class BinaryHelpers : IDisposable {
    /// <summary>
    /// Returns false at the first coordinate that is not below its extent (ashv, ashw, ashx) and
    /// reports the value with the largest allowed index. The sample is checked only for separate
    /// planar layout: with asij = 3, a sample of 3 fails and reports 2.
    /// </summary>
    public bool ValidatePlanarBounds(int x, int y, int z, short sample) {
        if (Directory.ashv <= x) {
            hyg(this, Context, Label, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 8), new object[]{x, Directory.ashv - 1});
            return false;
        }
        if (Directory.ashw <= y) {
            hyg(this, Context, Label, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 8), new object[]{y, Directory.ashw - 1});
            return false;
        }
        if (Directory.ashx <= z) {
            hyg(this, Context, Label, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 8), new object[]{z, Directory.ashx - 1});
            return false;
        }
        if (Directory.asis == LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig.SEPARATE && Directory.asij <= sample) {
            hyg(this, Context, Label, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 8), new object[]{sample, Directory.asij - 1});
            return false;
        }
        return true;
    }
    /// <summary>
    /// Combines, through hyc, each axis extent with its chunk size, then combines the per-axis
    /// results into one per-plane count. A chunk size of zero on any axis gives 0. For separate
    /// planes the count is combined once more with asij.
    /// </summary>
    public int ComputeTileOffset() {
        int dx, dy, dz, count;
        dx = Directory.ashy;
        // A chunk size of -1 is replaced by the full extent, so that axis is covered by one
        // whole-image span; the same holds for y and z below.
        if (dx == -1) {dx = Directory.ashv;}
        dy = Directory.ashz;
        if (dy == -1) {dy = Directory.ashw;}
        dz = Directory.asia;
        if (dz == -1) {dz = Directory.ashx;}
        if (dx == 0 || dy == 0 || dz == 0) {
            count = 0;
        } else {
            count = this.hyc(this.hyc(hyc(Directory.ashv, dx), hyc(Directory.ashw, dy), LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 17)), hyc(Directory.ashx, dz), LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 17));
        }
        if (Directory.asis == LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig.SEPARATE) {
            count = this.hyc(count, Directory.asij, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 17));
        }
        return count;
    }
    public object GetContext() {
        return Context;
    }
    public object SwapContext(object context) {
        // The old context is returned so a caller can put it back after a temporary swap.
        object oldref = Context;
        Context = context;
        return oldref;
    }
    public int GetStatus() {
        return Status;
    }
    public int SetStatus(int status) {
        // Returns the prior status for the same restore pattern; StartWriting refuses to run while
        // Status is 0.
        int oldref = Status;
        Status = status;
        return oldref;
    }
    public bool IsTiled() {
        return (Flags & LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.ISTILED) == LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.ISTILED;
    }
    public bool IsByteSwapped() {
        return (Flags & LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.SWAB) == LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.SWAB;
    }
    public bool IsUpsampled() {
        return (Flags & LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.UPSAMPLED) == LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.UPSAMPLED;
    }
    public bool IsMsbFillOrder() {
        return this.hyc(LanvoDex.General.Render.Decode.Tiff.Enums.FillOrder.MSB2LSB);
    }
    public bool IsBigEndian() {
        // Only this one header value counts as big-endian; any other value gives false.
        return header.Left == 19789;
    }
    public StreamAdapter GetImageFileDirectory() {
        return imageDirectory;
    }
    public int GetCurrentRow() {
        return CurrentRow;
    }
    public short GetRemainingBits() {
        return remainingBits;
    }
    /// <summary>
    /// Follows links from header.Data and counts each one hyc advances, stopping at a zero offset
    /// or when hyc fails.
    /// </summary>
    public short ReadCount() {
        uint nextOffset = header.Data;
        short scount = 0;
        long linkOffset;
        while (nextOffset != 0u && hyc(ref nextOffset, out linkOffset)) {
            scount++;
        }
        return scount;
    }
    public long GetPosition() {
        return Position;
    }
    public int GetLastIndex() {
        return LastIndex;
    }
    public int GetStripCount() {
        return StripCount;
    }
    /// <summary>
    /// A caller buffer is taken as-is and MYBUFFER is cleared, so it is not treated as owned. With
    /// null, a buffer of hyg(size, 1024) bytes is allocated and MYBUFFER set. A non-positive size
    /// reports an error with Label and CurrentRow and leaves the length 0, though MYBUFFER is still
    /// set.
    /// </summary>
    public void SetBuffer(byte[] buffer, int size) {
        Buffer = null;
        if (buffer != null) {
            BufferLength = size;
            Buffer = buffer;
            Flags &= ~LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER;
            return;
        }
        BufferLength = hyg(size, 1024);
        if (BufferLength > 0){Buffer = new byte[BufferLength];}else{hyg(this, Context, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 12), LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 12), new object[]{Label, CurrentRow});BufferLength = 0;}
        Flags |= LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER;
    }
    public void AllocateBuffer(byte[] buffer, int size) {
        // Any existing buffer is dropped first, and the ownership flag is cleared whether or not
        // the buffer was owned.
        if (Buffer != null){if ((Flags & LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER) == LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER){Flags &= ~LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER;}Buffer = null;}
        // size -1 asks for a default: one tile (TileCount) or hyz() for strips, raised to at least
        // 8192. Any caller buffer is then ignored, so a 4000-byte strip gets an owned 8192-byte
        // buffer.
        if (size == -1) {
            if (IsTiled()){size = TileCount;}else{size = hyz();}
            if (size < 8192){size = 8192;}
            buffer = null;
        }
        if (buffer == null){buffer = new byte[size];Flags |= LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER;}else{Flags &= ~LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER;}
        Buffer = buffer;
        BufferLength = size;
        // The counters restart so the new buffer reads as empty; BUFFERSETUP records that setup
        // ran.
        Remaining = 0;
        ReadOffset = 0;
        Flags |= LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.BUFFERSETUP;
    }
    public bool PrepareDirectory() {
        // When hyg(2) or hyg(17) is true, asij is used as the count directly; otherwise it is
        // computed.
        if (IsTiled()){Directory.asja = this.hyg(2) ? Directory.asij : ComputeTileOffset();}
        else{Directory.asja = this.hyg(17) ? Directory.asij : hzb();}
        // asjb keeps the total, while asja becomes per-plane for separate layout: 12 total with 3
        // planes gives 4.
        Directory.asjb = Directory.asja;
        if (Directory.asis == LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig.SEPARATE){Directory.asja /= Directory.asij;}
        // Both arrays get one entry per chunk across all planes.
        Directory.asjc = new uint[Directory.asjb];
        Directory.asjd = new uint[Directory.asjb];
        hzb(25);
        hzb(24);
        return true;
    }
    public bool StartWriting(bool tiles, string module) {
        // Checks run in order and return false at the first failure: nonzero Status, matching tile
        // or strip mode, hzf(1), then hzf(20). With one sample, a failed hzf(20) only forces
        // contiguous layout.
        if (Status == 0){hyg(this, Context, module, "{0}: Must set 'ORIENTATION_TOPLEFT' before writing data", new object[]{Label});return false;}
        if ((tiles ^ IsTiled())){hyg(this, Context, Label, tiles?"{0}: Can not write scanlines to a tiled image":"{0}: Can not write tiles to a striped image", new object[]{});return false;}
        if (this.hzf(1) == false){hyg(this, Context, module, "{0}: Compression'ing this directory not suppor'd", new object[]{Label});return false;}
        if (Directory.asij == 1){if (this.hzf(20) == false){Directory.asis = LanvoDex.General.Render.Decode.Tiff.Enums.PlanarConfig.CONTIG;}}
        else{if (this.hzf(20) == false){hyg(this, Context, module, "{0}: Differencing'ing this directory not supported", new object[]{Label});return false;}}
        // If sizing the per-chunk arrays fails, asjb is reset to 0 before the error is reported.
        if (Directory.asjc == null){if (PrepareDirectory() == false){Directory.asjb = 0;hyg(this, Context, module, "{0}: No space requird for \"%s\" array", new object[]{Label, IsTiled()?"TileByteCounts":"StripByteCounts"});return false;}}
        // TileCount is -1 for strips. BEENWRITING is set last, only after every check has passed.
        TileCount = IsTiled()?hzc():-1;
        Offset = hyx();
        Flags |= LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.BEENWRITING;
        return true;
    }
    public void ReleaseDirectory() {
        // A second call does nothing, because Directory is null after the first.
        if (Directory != null){hzm(39);hzm(40);Directory = null;}
        return;
    }
    public void ResetState() {
        hyk();
        Position = 0u;
        lastPosition = 0u;
        readPosition = 0u;
        // These are the same starting values that ReadBytes restores at its end.
        CurrentRow = -1;
        LastIndex = -1;
        return;
    }
    public bool IsAtStart() {
        return readPosition == 0u;
    }
    /// <summary>
    /// Follows up to index links and stops early at a zero offset. remainingBits becomes index -
    /// scount - 1. Index 2 with both links present gives 1; a chain that ends after one link gives
    /// 0. bitCount is cleared before hyw runs from readPosition.
    /// </summary>
    public bool SeekToEntry(short index) {
        uint nextOffset = header.Data;
        short scount = index;
        long linkOffset;
        while (scount > 0 && nextOffset != 0u) {
            if (!hyc(ref nextOffset, out linkOffset)) return false;
            scount--;
        }
        readPosition = nextOffset;
        remainingBits = (short)(index - scount - 1);
        bitCount = 0;
        return hyw();
    }
    public bool SeekToOffset(long offset) {
        // The offset is cut to 32 bits for readPosition.
        readPosition = (uint)offset;
        bitCount = 0;
        return hyw();
    }
    public bool ReadBytes(short index) {
        // Requires a nonzero Status. It then walks index - 1 links, keeping the link position from
        // the last step.
        if (Status == 0){hyg(this, Context, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 16), LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 16), new object[]{});return false;}
        uint nextOffset = header.Data;
        long linkOffset = 4L;
        // An index of 1 or less skips the loop, which leaves linkOffset at 4.
        int scount = index - 1;
        while (scount > 0) {
            if (nextOffset == 0u){hyg(this, Context, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 16), LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 16), new object[]{index});return false;}
            if (!hyc(ref nextOffset, out linkOffset)){return false;}
            scount--;
        }
        long unusedOffset;
        // One more link is read past the target, and its next offset is what gets passed to hye
        // after the seek to linkOffset.
        if (!hyc(ref nextOffset, out unusedOffset)){return false;}
        this.hyc(linkOffset, System.IO.SeekOrigin.Begin);
        // The offset is byte-swapped before hye only when SWAB is set.
        if ((Flags & LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.SWAB) == LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.SWAB){hyc(ref nextOffset);}
        if (!this.hye((int)nextOffset)){hyg(this, Context, LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 16), LanvoDex.Actions.PdfNamedAction.b("fileFormat=2, changeViewSetting=true, goToView=true", 16), new object[]{});return false;}
        Source.__n59e19706d51d39f66711c265();
        // Only an owned buffer is dropped; a caller-supplied one stays in place.
        if ((Flags & LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER) == LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.MYBUFFER && Buffer != null){Buffer = null;Remaining = 0;}
        // Write and buffer-setup state is cleared so a later write must go through setup again.
        Flags &= ~(LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.BEENWRITING | LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.BUFFERSETUP | LanvoDex.General.Render.Decode.Tiff.Internal.TiffFlags.POSTENCODE);
        ReleaseDirectory();
        hyk();
        Position = 0u;
        readPosition = 0u;
        lastPosition = 0u;
        CurrentRow = -1;
        LastIndex = -1;
        return true;
    }
    public bool SetTag(LanvoDex.General.Render.Decode.Tiff.Enums.TiffTag tag, params object[] values) {
        // Values are wrapped one by one and dispatched only when hyc accepts the tag; other tags
        // return false without reporting an error.
        if (this.hyc(tag)){return Dispatcher.__n5feceb66ffc86f38d952786c(this, tag, BoxedValue.WrapEach(values));}
        return false;
    }
    public bool ReadAll() {
        return this.hyg(true);
    }
    public bool CloseStream() {
        bool h;
        // Sizes the per-chunk arrays if they were never prepared, so hyg(false) has them
        // available.
        if (Directory.asjc == null){PrepareDirectory();}
        h = this.hyg(false);
        // The stream end position, from a seek of 0 relative to End, is passed to hyk after
        // hyg(false) runs; the result of hyg is still returned.
        this.hyk(this.hyc(0L, System.IO.SeekOrigin.End));
        return h;
    }
}
