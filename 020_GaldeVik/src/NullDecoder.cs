/// <summary>
/// DecodeSegment ignores all its arguments, leaves every ref parameter unchanged, and always
/// returns 0.
/// </summary>
internal class NullDecoder : BaseEncoder {
    public int DecodeSegment(BitStreamReader reader, ref int position, ref System.Text.StringBuilder output, int mode, int count, ref bool finished, ref System.Collections.ArrayList segments)
    {
        return 0;
    }
}
