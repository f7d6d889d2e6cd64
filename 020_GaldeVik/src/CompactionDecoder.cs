/*
 * Decodes byte pairs: each pair goes to sprេ.ᜀ with a three-slot array, and the three values are
 * then run through a shift state machine that appends characters to strBuilder. shift and
 * upperShift live outside the loop, so a shift set by the last value of one pair applies to the
 * first value of the next. Every exit returns 0.
 */
using System.Text;
using GaldeVik.WebUI;

internal class CompactionDecoder : DecoderBase
{
    public int Decode(BitStreamReader dataBits, ref int dataLength, ref StringBuilder strBuilder, int totalDataLength)
    {
        bool upperShift = false;
        int shift = 0;
        int[] values = new int[3];
        do
        {
            // A lone trailing byte cannot form a pair, so decoding stops there.
            if (dataBits.RemainingBits() == 8)
            {
                return 0;
            }
            int firstByte = dataBits.ReadBits(8);
            // 254 as the first byte of a pair ends this mode before the second byte is read.
            if (firstByte == 254)
            {
                return 0;
            }
            sprេ.ᜀ(firstByte, dataBits.ReadBits(8), values);
            for (int i = 0; i < 3; i++)
            {
                int value = values[i];
                switch (shift)
                {
                    case 0:
                        // Values 0 to 2 only pick the set for the next value: 1 sets shift to 2,
                        // so the following value goes through case 2.
                        if (value < 3)
                        {
                            shift = value + 1;
                        }
                        else if (upperShift)
                        {
                            // Characters come from the table DecodeString returns for 12; an upper
                            // shift adds 128 to the next appended character and is then cleared.
                            strBuilder.Append((char)(BarCodeHtmlHelper.DecodeString("", 12)[value] + 128));
                            upperShift = false;
                        }
                        else
                        {
                            strBuilder.Append(BarCodeHtmlHelper.DecodeString("", 12)[value]);
                        }
                        break;
                    case 1:
                        if (upperShift)
                        {
                            strBuilder.Append((char)(value + 128));
                            upperShift = false;
                        }
                        else
                        {
                            strBuilder.Append((char)value);
                        }
                        shift = 0;
                        break;
                    case 2:
                        // Besides table entries, only 30 has an effect here; 27 to 29 and larger
                        // values append nothing but still return to shift 0. Values 1, 30, 5
                        // append table entry 5 plus 128.
                        if (value < 27)
                        {
                            if (upperShift)
                            {
                                strBuilder.Append((char)(BarCodeHtmlHelper.DecodeString("", 12)[value] + 128));
                                upperShift = false;
                            }
                            else
                            {
                                strBuilder.Append(BarCodeHtmlHelper.DecodeString("", 12)[value]);
                            }
                        }
                        else if (value == 30)
                        {
                            upperShift = true;
                        }
                        shift = 0;
                        break;
                    case 3:
                        if (upperShift)
                        {
                            strBuilder.Append((char)(BarCodeHtmlHelper.DecodeString("", 12)[value] + 128));
                            upperShift = false;
                        }
                        else
                        {
                            strBuilder.Append(BarCodeHtmlHelper.DecodeString("", 12)[value]);
                        }
                        shift = 0;
                        break;
                }
            }
        }
        while (dataBits.RemainingBits() > 0);
        return 0;
    }
}
