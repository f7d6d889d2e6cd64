// Written from its callers, declared in no copy: the RTF tokenizer's character-code helpers (RtfTokenizer, BlockDecoder,
// UrlRequestWriter call them by coded names). Partial, so each caller side adds the members it calls in its own file.
// Here the member RtfTokenizer.ReadControlSymbol calls for the \'hh escape: two hex digit bytes -> the byte value 0..255;
// a value above 255 when either byte is not a hex digit (the caller then emits the escape as text).
internal static partial class CharCodes
{
    internal static int hce(byte high, byte low)
    {
        int h = HexDigit(high);
        int l = HexDigit(low);
        if (h < 0 || l < 0)
        {
            return 256;
        }
        return (h << 4) | l;
    }

    private static int HexDigit(byte b)
    {
        if (b >= '0' && b <= '9')
        {
            return b - '0';
        }
        if (b >= 'a' && b <= 'f')
        {
            return b - 'a' + 10;
        }
        if (b >= 'A' && b <= 'F')
        {
            return b - 'A' + 10;
        }
        return -1;
    }
}
