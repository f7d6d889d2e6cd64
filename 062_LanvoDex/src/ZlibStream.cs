/*
 * Holds the buffer state shared with one compression engine at a time: the input and output arrays
 * with their offsets, available counts and running totals, which the engine reads and advances.
 * Deflater and Inflater are exclusive, since initializing one throws while the other is set, and
 * the End methods clear their field so the other can be started. Inflate, Deflate and the other
 * operations throw until their engine is initialized. Level and WindowBits, stored by the init
 * methods, persist for later initializations.
 */
using System;
using tp = System.IO;
using pru = LanvoDex.Actions.PdfNamedAction;

using LanvoDex.General.Paper.Base.Zip;

internal sealed class ZlibStream {
    public byte[] InputBuffer;
    public int InputOffset;
    public int InputAvailable;
    public long TotalIn;
    public byte[] OutputBuffer;
    public int OutputOffset;
    public int OutputAvailable;
    public long TotalOut;
    public string Comment;
    internal sprἫ Deflater;
    internal InflateEngine Inflater;
    internal long Checksum;
    public CompressionStrategy Strategy;
    public long GetChecksum() { return Checksum; }
    public CompressionLevel Level = CompressionLevel.Default;
    public int WindowBits = 15;
    public ZlibStream() {
    }
    /// <summary>
    /// Only Compress and Decompress are accepted, and any other mode, or a nonzero result from
    /// initialization, throws.
    /// </summary>
    public ZlibStream(CompressionMode mode) {
        if (mode != CompressionMode.Compress) {
            if (mode != CompressionMode.Decompress) throw new sprᮡ(pru.DecryptString("綞ꌓ퍬", 6));
            if (InitializeInflater() != 0) {
                throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 6));
            }
        } else {
            if (InitializeDeflater() != 0) {
                throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 6));
            }
        }
    }
    public int InitializeInflater() {
        return SetWindowBitsAndInitialize(WindowBits);
    }
    public int InitializeInflaterNoWrap(bool expectRfc1950Header) {
        return InitializeInflaterWithWindowBits(WindowBits, expectRfc1950Header);
    }
    /// <summary>
    /// Stores windowBits and always expects the header, unlike InitializeInflaterNoWrap, which lets
    /// the caller choose.
    /// </summary>
    public int SetWindowBitsAndInitialize(int windowBits) {
        WindowBits = windowBits;
        return InitializeInflaterWithWindowBits(windowBits, true);
    }
    public int InitializeInflaterWithWindowBits(int windowBits, bool expectRfc1950Header) {
        WindowBits = windowBits;
        if (Deflater != null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 8));
        }
        Inflater = new InflateEngine(expectRfc1950Header);
        return Inflater.ᜀ(this, windowBits);
    }
    public int Inflate(FlushType flush) {
        if (Inflater == null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 5));
        }
        return Inflater.ᜀ(flush);
    }
    public int EndInflate() {
        int rv;
        if (Inflater == null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 17));
        }
        rv = Inflater.ᜁ();
        Inflater = null;
        return rv;
    }
    public int SyncInflater() {
        if (Inflater == null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 9));
        }
        return Inflater.ᜃ();
    }
    public int InitializeDeflater() {
        return InitializeDeflaterCore(true);
    }
    public int InitializeDeflaterWithLevel(CompressionLevel level) {
        Level = level;
        return InitializeDeflaterCore(true);
    }
    public int InitializeDeflaterWithLevelAndWrap(CompressionLevel level, bool wantRfc1950Header) {
        Level = level;
        return InitializeDeflaterCore(wantRfc1950Header);
    }
    public int InitializeDeflaterWithWindowBits(CompressionLevel level, int windowBits) {
        Level = level;
        WindowBits = windowBits;
        return InitializeDeflaterCore(true);
    }
    public int InitializeDeflaterFull(CompressionLevel level, int windowBits, bool wantRfc1950Header) {
        Level = level;
        WindowBits = windowBits;
        return InitializeDeflaterCore(wantRfc1950Header);
    }
    /// <summary>
    /// Every deflater init variant ends here, using whatever was last stored in Level and
    /// WindowBits, which default to Default and 15.
    /// </summary>
    private int InitializeDeflaterCore(bool wantRfc1950Header) {
        if (Inflater != null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 15));
        }
        Deflater = new sprἫ();
        Deflater.ᜀ(wantRfc1950Header);
        return Deflater.ᜀ(this, Level, WindowBits, Strategy);
    }
    public int Deflate(FlushType flush) {
        if (Deflater == null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 19));
        }
        return Deflater.ᜁ(flush);
    }
    public int EndDeflate() {
        int rv;
        if (Deflater == null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 8));
        }
        rv = Deflater.ᜄ();
        Deflater = null;
        return rv;
    }
    public void ResetDeflater() {
        if (Deflater == null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 6));
        }
        Deflater.ᜇ();
    }
    public int SetDeflateParams(CompressionLevel level, CompressionStrategy strategy) {
        if (Deflater == null) {
            throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 5));
        }
        return Deflater.ᜀ(level, strategy);
    }
    /// <summary>
    /// Forwards to whichever engine is set, checking Inflater first, and throws when neither is.
    /// </summary>
    public int SetDictionary(byte[] dictionary) {
        if (Inflater != null) {
            return Inflater.ᜀ(dictionary);
        }
        if (Deflater != null) {
            return Deflater.ᜀ(dictionary);
        }
        throw new sprᮡ(pru.DecryptString("絨ꌩ퍢튧蒺哥촧뼯䩫睏舞唙焎̺噞ẼԠ谻魽鏄繓餋蠑", 16));
    }
    /// <summary>
    /// Copies pending deflater output into OutputBuffer, limited to the space left. With 100 bytes
    /// pending and OutputAvailable 40, 40 bytes are copied, leaving 60 pending and no space, so the
    /// next call returns early.
    /// </summary>
    internal void FlushPendingOutput() {
        int num;
        num = Deflater.ᝇ;
        if (num > OutputAvailable) {
            num = OutputAvailable;
        }
        if (num == 0) {
            return;
        }
        // Throws when the source or destination range would run past the end of its array.
        if (Deflater.ᝆ.Length <= Deflater.ᝄ || OutputBuffer.Length <= OutputOffset
            || Deflater.ᝆ.Length < Deflater.ᝄ + num || OutputBuffer.Length < OutputOffset + num) {
            throw new sprᮡ(string.Format(pru.DecryptString("綞ꌓ퍬튬蒩哝총뼞䩎睑舠啚焏錯麭袴⤨嶩Ԯ贶鬸鍜緗饾苌", 13), Deflater.ᝆ.Length, Deflater.ᝇ));
        }
        System.Array.Copy(Deflater.ᝆ, Deflater.ᝄ, OutputBuffer, OutputOffset, num);
        OutputOffset += num;
        Deflater.ᝄ += num;
        TotalOut += num;
        OutputAvailable -= num;
        Deflater.ᝇ -= num;
        // Once everything pending is drained, the read position rewinds to the start of the
        // pending buffer.
        if (Deflater.ᝇ == 0) {
            Deflater.ᝄ = 0;
        }
    }
    /// <summary>
    /// Moves up to count bytes from InputBuffer into buffer, advancing InputOffset and TotalIn.
    /// With 10 bytes available and count 4, it copies 4 and leaves 6. It reads Deflater, so a
    /// deflater must be initialized first.
    /// </summary>
    internal int ReadDecompressed(byte[] buffer, int offset, int count) {
        int num = InputAvailable;
        if (num > count) {
            num = count;
        }
        if (num == 0) {
            return 0;
        }
        InputAvailable -= num;
        // The checksum covers the bytes at the current InputOffset, before that offset is
        // advanced.
        if (Deflater.ᜉ()) {
            Checksum = sprᭀ.ᜀ(Checksum, InputBuffer, InputOffset, num);
        }
        System.Array.Copy(InputBuffer, InputOffset, buffer, offset, num);
        InputOffset += num;
        TotalIn += num;
        return num;
    }
}
