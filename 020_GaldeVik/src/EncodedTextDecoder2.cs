/*
 * Reads a length-prefixed byte segment, undoes the Base256 randomizing on each byte by its stream
 * position, and appends the bytes decoded as text.
 */
using System.Text;
using GaldeVik.WebUI;

/// <summary>
/// Decodes a length-prefixed byte segment and appends its text to the result.
/// </summary>
internal class EncodedTextDecoder2 : DecoderBase {
    public int Decode(BitStreamReader stream, ref int index, ref StringBuilder result, int mode) {
        // The randomizer position starts one past the current stream position and grows by one for
        // every byte read.
        int position = (int)(1L + stream.Position);
        int length = 0;
        int first = Base256Randomizer.Unrandomize(stream.ReadBits(8), position++);
        if (first == 0) {
            // A zero length byte means the segment runs to the end of the stream.
            length = (int)(stream.Length - stream.Position);
        } else if (first >= 250) {
            // Two-byte length, for example first 251 and next 10 gives 250*2+10 = 510.
            length = 250 * (first - 249) + Base256Randomizer.Unrandomize(stream.ReadBits(8), position++);
        } else {
            length = first;
        }

        byte[] bytes = new byte[length];
        for (int i = 0; i < length; i++) {
            bytes[i] = Base256Randomizer.Unrandomize(stream.ReadBits(8), position++);
        }

        Encoding encoding = Encoding.GetEncoding(BarCodeHtmlHelper.DecodeString("", 12));
        result.Append(encoding.GetString(bytes, 0, bytes.Length));
        return 0;
    }
}
