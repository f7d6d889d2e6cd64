using System;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal class ZipQualityTagHandler : TagDispatcher
{
    /// <summary>
    /// Stores the ZIP quality tag and applies it to an encoder that is already running.
    /// </summary>
    public override bool SetField(BinaryHelpers tiff, TiffTag tag, BoxedValue[] values)
    {
        TiffState state = tiff.Source as TiffState;
        if (tag != TiffTag.ZIPQUALITY)
        {
            return base.SetField(tiff, tag, values);
        }

        state.Quality = values[0].ToInt32();
        if ((state.Flags & 2) == 0)
        {
            return true;
        }
        if (state.Codec.SetParams(state.Quality, 0) == 0)
        {
            return true;
        }

        BinaryHelpers.ReportError(tiff, tiff.Context, "", "", new object[] { tiff.Label, state.Codec.Message });
        return false;
    }

    /// <summary>
    /// Returns the ZIP quality tag value.
    /// </summary>
    public override BoxedValue[] GetField(BinaryHelpers tiff, TiffTag tag)
    {
        TiffState state = tiff.Source as TiffState;
        if (tag == TiffTag.ZIPQUALITY)
        {
            BoxedValue[] result = new BoxedValue[1];
            result[0].SetValue(state.Quality);
            return result;
        }
        return base.GetField(tiff, tag);
    }
}
