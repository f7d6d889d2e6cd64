internal partial class ChannelDecoder : DecoderState
{
    /// <summary>
    /// Keeps the mask flag, array reference and int as given, unchecked.
    /// </summary>
    public ChannelDecoder(DecodeContext context, bool isMask, int[] _param, int _intent) : base(context)
    {
        loz = isMask;
        lpb = _param;
        lpa = _intent;
    }
}
