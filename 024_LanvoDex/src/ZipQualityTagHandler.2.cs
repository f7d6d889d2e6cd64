/*
 * Handles the ZIPQUALITY tag for a deflate codec and hands all other tags to the base handler.
 * SetField stores values[0] as the quality. When bit 2 of StateFlags is set, it also applies the
 * quality to the stream at once, and a nonzero result reports the stream message and returns
 * false. GetField returns the stored quality.
 */
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal class ZipQualityTagHandler : TagHandlerBase
{
	public override bool SetField(TiffImage2 image, TiffTag tag, TiffValue[] values)
	{
		if (tag != TiffTag.ZIPQUALITY)
		{
			return base.SetField(image, tag, values);
		}
		TiffState state = image.CodecState as TiffState;
		int asInt = values[0].ToInt();
		state.Quality = asInt;
		if ((state.StateFlags & 2) != 0 && state.Stream.DeflateParams(state.Quality, 0) != 0)
		{
			TiffImage2.ErrorExt(image, image.ClientData, StringConstants.ZipSetFieldModule, StringConstants.ZlibErrorFormat, new object[]
			{
				image.FileName,
				state.Stream.Message
			});
			return false;
		}
		return true;
	}

	public override TiffValue[] GetField(TiffImage2 image, TiffTag tag)
	{
		if (tag != TiffTag.ZIPQUALITY)
		{
			return base.GetField(image, tag);
		}
		TiffState state = image.CodecState as TiffState;
		TiffValue[] result = new TiffValue[1];
		result[0].Set(state.Quality);
		return result;
	}
}
