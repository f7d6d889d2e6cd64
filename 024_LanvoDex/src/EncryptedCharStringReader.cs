/// <summary>
/// Runs one glyph's charstring slice through a DecryptionStage built from glyph.amze(). When amze()
/// has a positive aard and aarc, it also reads aarc bytes with ypw after reader.yps(aard) and feeds
/// them to a CipherStage built from amzf(). The last step passes owner.wly's result for the glyph
/// to glyph.amzg(), whether or not that second stage ran.
/// </summary>
internal class EncryptedCharStringReader
{
    private DataReader reader;

    private CharStringOwner owner;

    private StreamBinder binder;

    public EncryptedCharStringReader(CharStringOwner charStringOwner, DataReader dataReader)
    {
        reader = dataReader;
        owner = charStringOwner;
        binder = new StreamBinder(dataReader);
    }

    internal void ProcessEncryptedBlock(GlyphInfo2 glyph, byte[] data, int offset, int count)
    {
        DecryptionStage obj = new DecryptionStage();
        DecryptionReader stream = new DecryptionReader(obj, glyph.amze(), false);
        obj.__n2c624232cdd221771294dfbb(stream);
        obj.Attach(new SegmentedByteBuffer(data, offset, count));
        if (glyph.amze().aard > 0 && glyph.amze().aarc > 0)
        {
            reader.yps(glyph.amze().aard);
            byte[] array = new byte[glyph.amze().aarc];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = reader.ypw();
            }
            CipherStage obj3 = new CipherStage();
            CipherReader stream3 = new CipherReader(obj3, glyph.amzf());
            obj3.__n2c624232cdd221771294dfbb(stream3);
            obj3.Attach(new SegmentedByteBuffer(array));
            if (glyph.amzf().aszl != long.MinValue)
            {
                // This is skipped when aszl is long.MinValue. Otherwise yps gets the offset aard +
                // aszl before binder.aszi receives glyph.amzh().
                reader.yps(glyph.amze().aard + glyph.amzf().aszl);
                binder.aszi(glyph.amzh());
            }
        }
        // The cast keeps only the low 16 bits of aqdv(), so values above 65535 wrap.
        glyph.amzg().amyz(owner.wly((ushort)glyph.amzh().aqdv()));
    }
}
