/// <summary>
/// Decodes one stream. The given byte range runs through a compression filter chain. When ajqn()
/// gives positive yss and ysr values, ysr more bytes read at offset yss run through a predictor
/// filter chain. The last step hands the result of codec.uzx to the stream's ajqp().
/// </summary>
internal class StreamDecoder {
    private SubStreamReader reader;
    private ImageCodec codec;
    private OutputBuffer output;

    public StreamDecoder(ImageCodec codec, SubStreamReader reader) {
        this.reader = reader;
        this.codec = codec;
        output = new OutputBuffer(reader);
    }

    internal void DecodeStream(PdfStreamReader stream, byte[] data, int offset, int count) {
        FilterChain chain = new FilterChain();
        CompressionStream compression = new CompressionStream(chain, stream.ajqn(), false);
        chain.__n2c624232cdd221771294dfbb(compression);
        chain.__n7902699be42c8a8e46fbbb45(new ItemSequence(data, offset, count));
        if (stream.ajqn().yss > 0L) {
            if (stream.ajqn().ysr > 0L) {
                reader.Seek(stream.ajqn().yss);
                // Bytes are read one at a time from yss onward, and ysr sets how many are read.
                byte[] buffer = new byte[stream.ajqn().ysr];
                int index = 0;
                while (index < buffer.Length) {
                    buffer[index] = reader.ReadUInt8();
                    index++;
                }

                SecondaryFilterChain secondary = new SecondaryFilterChain();
                PredictorFilter predictor = new PredictorFilter(secondary, stream.ajqo());
                secondary.__n2c624232cdd221771294dfbb(predictor);
                secondary.__n7902699be42c8a8e46fbbb45(new ItemSequence(buffer));
                // long.MinValue marks a missing aoxm. Otherwise the reader moves to yss + aoxm
                // before output.aoxj is called.
                if (stream.ajqo().aoxm != long.MinValue) {
                    reader.Seek(stream.ajqn().yss + stream.ajqo().aoxm);
                    output.aoxj(stream.ajqq());
                }
            }
        }

        // amgs() is narrowed to ushort before it goes to uzx.
        stream.ajqp().ajqi(codec.uzx((ushort) stream.ajqq().amgs()));
    }
}
