/*
 * Handles the ZIPQUALITY tag for a codec whose codecData is a DeflateState, and passes every other
 * tag to the base handler. Setting the tag stores the quality and, if the stream is already
 * active, applies it at once. Reading the tag returns the stored quality.
 */
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal class DeflateTagHandler : TagHandlerBase
{
    public override bool ValidateTag(ByteCodec codec, TiffTag tag, ObjectValue[] values)
    {
        DeflateState obj = codec.codecData as DeflateState;
        TiffTag tiffTag = tag;
        if (tiffTag == TiffTag.ZIPQUALITY)
        {
            obj.quality = values[0].ToInt32();
            // The stream is updated at once only when bit 2 of state is set. Otherwise only the
            // stored quality changes, to be used later. A nonzero result from SetParameters is
            // reported and turns into a false result.
            if ((obj.state & 2) != 0)
            {
                if (obj.stream.SetParameters(obj.quality, 0) != 0)
                {
                    ByteCodec.ReportError(codec, codec.callTarget, "", "", new object[] { codec.methodName, obj.stream.message });
                    return false;
                }
            }

            return true;
        }

        return base.ValidateTag(codec, tag, values);
    }

    public override ObjectValue[] GetTagValues(ByteCodec codec, TiffTag tag)
    {
        DeflateState obj = codec.codecData as DeflateState;
        TiffTag tiffTag = tag;
        if (tiffTag == TiffTag.ZIPQUALITY)
        {
            // The result is always one element holding the current quality.
            ObjectValue[] array = new ObjectValue[1];
            array[0].SetValue(obj.quality);
            return array;
        }

        return base.GetTagValues(codec, tag);
    }
}
